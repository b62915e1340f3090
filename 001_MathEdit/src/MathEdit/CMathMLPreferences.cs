using System;

namespace MathEdit
{
	/// <summary>
	/// How MathML is written to files and to the clipboard.
	/// </summary>
	public class CMathMLPreferences
	{
		// encoding of the xml declaration of saved files
		public string m_XMLEncoding = "UTF-8";
		// files: entities as character codes (true) or as entity names (false)
		public bool m_SaveEntitiesAsCodes = true;
		// clipboard: entities as character codes (true) or as entity names (false)
		public bool m_Clipboard_SaveEntitiesAsCodes = true;
	}
}
