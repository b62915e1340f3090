/*
 * Appends text lines to a log file, but only when that file already exists at construction; each
 * write reopens and closes the file, and errors are ignored.
 */
using System.IO;
namespace MathEdit
{
	/// <summary>
	/// Summary description for LogFile.
	/// </summary>
	public class CLogFile
	{
		#region constructors and destructors

		public CLogFile(string file)
		{
			m_File = file;
			//check if the logfunctionality shall be on
			try
			{
				if(System.IO.File.Exists(m_File))
				{
					m_bLogOn = true;
					// Four empty lines separate this session's entries from earlier ones.
					Add("");
					Add("");
					Add("");
					Add("");
				}
			}
			catch{}
		}

		#endregion
		#region member variables

		private string m_File = "";
		private bool m_bLogOn = false;
	
		#endregion
		#region methods

		public void Add(string text)
		{
			try
			{	if(m_bLogOn)
				{
					StreamWriter sw = File.AppendText(m_File);
					sw.Write(text);
					sw.Write(sw.NewLine);
					sw.Close();
				}
			}
			catch{}
		}
		#endregion
	}
}
