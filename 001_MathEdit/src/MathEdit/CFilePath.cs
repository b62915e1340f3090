/*
 * Splits a file path once, at construction, into directory, bare file name and extension, and
 * checks whether the path can be used for saving or loading. The extension loses its leading dot:
 * C:\docs\eq.mml gives path C:\docs, fileName eq and ext mml.
 */
using System;
using System.IO;

namespace MathEdit
{
    public class CFilePath
    {
        private String m_FileCompletePath = "";
        private String m_FilePath = "";
        private String m_FileName = "";
        private String m_FileExtension = "";

        public CFilePath(String filePath)
        {
            m_FileCompletePath = filePath;
            m_FilePath = Path.GetDirectoryName(filePath);
            m_FileExtension = Path.GetExtension(filePath);
            if (m_FileExtension.Length > 0)
            {
                // Path.GetExtension returns the dot with the extension, such as .mml, so the first
                // character is dropped; a path without an extension yields an empty string and
                // skips this step.
                if (m_FileExtension[0] == '.')
                    m_FileExtension = m_FileExtension.Substring(1, m_FileExtension.Length - 1);
            }
            m_FileName = Path.GetFileNameWithoutExtension(filePath);
        }

        // validate file path, it must exist
        // this used to validate file path for Save command
        public bool validateForSave()
        {
            bool bIsValid = false;
            try
            {
                // Saving needs only the directory to exist; if the check throws, the catch leads
                // to a false result.
                return Directory.Exists(m_FilePath);
            }
            catch
            {
            }
            return bIsValid;
        }

        // validate file path
        // this used to validate file path for Load (Open) command
        public bool validateForLoad()
        {
            bool bIsValid = false;
            try
            {
                // Loading needs the full file itself to exist, not just its directory.
                return File.Exists(m_FileCompletePath);
            }
            catch
            {
            }
            return bIsValid;
        }

        public String path { get { return m_FilePath; } }
        public String fileName { get { return m_FileName; } }
        public String ext { get { return m_FileExtension; } }
    }
}
