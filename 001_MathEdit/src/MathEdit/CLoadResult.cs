/*
 * Holds the outcome of loading a document: prolog data, path, file name, temp file, success flag
 * and JPEG fields.
 */
namespace MathEdit
{
	public class CLoadResult
	{
		public CXMLProlog m_XMLProlog;
		public string   m_FilePath = "";
		public string   m_FileName = "";
		public string	m_TempFile = "";
		public bool     m_Result = false;
		public bool		m_JPeg = false;
		public string	m_JPeg_XML = "";

		public CLoadResult()
		{
		}
	}
}
