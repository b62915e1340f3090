using System;

namespace MathEdit
{
	/// <summary>
	/// Settings the host hands to the editor. The preferences object is kept by reference, so
	/// later changes the host makes to it take effect at once.
	/// </summary>
	public class Configuration
	{
		public CMathMLPreferences m_MathMLPreferences = new CMathMLPreferences();

		public void setMathMLPreferences(CMathMLPreferences MathMLPreferences)
		{
			m_MathMLPreferences = MathMLPreferences;
		}
	}

	/// <summary>
	/// How MathML is written: file encoding, and entities as names or as numeric codes for files
	/// and for the clipboard.
	/// </summary>
	public class CMathMLPreferences
	{
		public string	m_XMLEncoding					= "UTF-8";
		public bool		m_SaveEntitiesAsCodes			= false;
		public bool		m_Clipboard_SaveEntitiesAsCodes	= false;
	}
}
