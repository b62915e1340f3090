/*
 * Builds a math entity from one Unicode table item, normalising its text fields along the way. The
 * constructor assigns through the property setters, so Name and Description are trimmed and both
 * code strings are passed through CMathMLEntityManager.FormatUnicode with width 5. Char turns
 * FontCharPos into a character by reading it as hex.
 */
using System;

namespace Garlanix.MathML.Entities
{
	public class CMathMLEntity
	{
		#region Miembros privados
		private string m_name = "";			// private
		private CUnicodeCategory_Item m_unicodeCategory;
		private string m_FontFamily = "";
		private string m_code = "";
		private string m_codeAlias = "";
        private string m_charPos = "";
		private string m_description = "";
		private bool m_visible;
		private bool m_virtualEntity = false;
		private bool m_bLaTeX = false; 
		private string m_LaTeX = "";
		#endregion

		#region Constructor
		public CMathMLEntity(CMathMLUnicodeTable_Item item)
		{
			Name = item.Name;
			HasLaTeX = item.HasLaTeX;
			LaTeX = item.LaTeX;

			Unicode = item.Code;
			UnicodeAlias = item.CodeAlias;
			// A non-empty FontDescription takes priority over the item's plain Description.
			if (item.FontDescription.Length > 0) {
				Description = item.FontDescription;
			} else {
				Description = item.Description;
			}
				
			UnicodeCategory = item.UnicodeCategory;
			FontFamily = item.FontFamily;
			FontCharPos = item.FontCharPos;
			Visible = item.Visible;
			VirtualEntity = item.VirtualEntity;

		}
		
		#endregion

		#region Privadas
		/// <summary>
		/// Convierte de Hexadecimal a Char
		/// </summary>
		private char HexToChar(string hex)
		{
			char ch = ' ';
			try
			{
                string hex1 = "";
                hex1 = hex;
				// Leading zeros are stripped, but at least one digit is kept, so "0000" stays "0".
				// For example, "0041" becomes "41".
				while (hex1.Length > 1 && hex1.Substring(0, 1) == "0")
				{
				    hex1 = hex1.Substring(1, hex1.Length - 1);	
				}

				// Only values of four or fewer significant hex digits are converted. "41" is
				// padded back to "0041" and parsed as 0x41, giving 'A'. A value such as "1D400" is
				// skipped, and a parse failure falls into the empty catch; both return a space.
				if (hex1.Length <= 4)
				{
					hex1 = hex1.PadLeft(4, '0');
					int iChar = int.Parse(hex1, System.Globalization.NumberStyles.AllowHexSpecifier | System.Globalization.NumberStyles.HexNumber);
					ch = System.Convert.ToChar(iChar);
				}
			}
			catch
			{
			}
			return ch;
		}
		#endregion

		#region Propiedades

		public string Name {
			get { return m_name; }
			set { m_name = value.Trim(); }
		}

		public string LaTeX {	//Latex equivalence
			get { return m_LaTeX; }
			set { m_LaTeX = value; }
		}

		public bool HasLaTeX {	//Has LaTeX equivalence?
			get { return m_bLaTeX; }
			set { m_bLaTeX = value; }
		}

		public string FontFamily {
			get { return m_FontFamily; }
			set { m_FontFamily = value; }
		}

		public bool Visible{
			get { return m_visible; }
			set{m_visible = value;}
		}

		public bool VirtualEntity{
			get {return m_virtualEntity;}
			set{m_virtualEntity = value;}
		}

		public string FontCharPos {
			get { return m_charPos; }
			set { m_charPos = value; }
		}

		/// <summary>
		/// Returns a space when FontCharPos is empty or cannot be converted.
		/// </summary>
		public char Char {
			get {
				char charTemp = ' ';
				try {
					if (FontCharPos.Length > 0) {
						charTemp = HexToChar(FontCharPos);
					}
				} catch {
					
				}
				return charTemp;
			}
		}

		
		public string Unicode {
			get { return m_code; }
			set {
				string strTemp = CMathMLEntityManager.FormatUnicode(value.Trim(), 5);
				m_code = strTemp;
			}
		}

		/// <summary>
		/// Write-only. An empty value stores "" without formatting, and anything else is trimmed
		/// and formatted.
		/// </summary>
		public string UnicodeAlias {
			set { 
				if (value.Length > 0){
					string strTemp = CMathMLEntityManager.FormatUnicode(value.Trim(), 5);
					m_codeAlias = strTemp;
				} else {
					m_codeAlias = "";
				}
			}
		}

		public string Description {
			get { return m_description; }
			set { m_description = value.Trim(); }
		}

		public CUnicodeCategory_Item UnicodeCategory{
			get{return m_unicodeCategory;}
			set{m_unicodeCategory = value;}
		}
		#endregion
	}
}
