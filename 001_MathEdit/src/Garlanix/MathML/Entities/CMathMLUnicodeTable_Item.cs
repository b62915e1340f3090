/*
 * Holds one entity row: strings and flags read from an entity element's attributes, plus the
 * category and font item the caller matched to it. Nothing is parsed or normalized here, so values
 * stay as written and a missing attribute reads as "".
 */
namespace Garlanix.MathML.Entities
{
	using System;
	using System.Xml;

	/// <summary>
	/// One row of the entity table: an entity element joined with its Unicode category and the
	/// font table item that draws its code point.
	/// </summary>
	public class CMathMLUnicodeTable_Item
	{
		private string m_Name = "";
		private string m_Code = "";
		private string m_CodeAlias = "";
		private string m_Description = "";
		private string m_LaTeX = "";
		/// <summary>
		/// These defaults match an element that has neither attribute.
		/// </summary>
		private bool m_Visible = true;
		private bool m_VirtualEntity = false;
		private CUnicodeCategory_Item m_UnicodeCategory = null;
		private CFontTable_Item m_FontItem = null;
		private string m_FontFamily = "";
		private string m_FontDescription = "";

		/// <summary>
		/// category and fontItem may be null when the caller found no match. The font family and
		/// description are stored only when there is a font item, so otherwise they stay "" even if
		/// the caller passes text.
		/// </summary>
		public CMathMLUnicodeTable_Item(XmlNode node, CUnicodeCategory_Item category, string fontFamily, CFontTable_Item fontItem, string fontDescription)
		{
			m_Name = attribute(node, "name");
			// The code stays as written, so "x3B1" stays "x3B1". The manager formats codes itself
			// when it looks them up by code point.
			m_Code = attribute(node, "unicode");
			m_CodeAlias = attribute(node, "alias");
			m_Description = attribute(node, "desc");
			m_LaTeX = attribute(node, "latex");
			// Only the exact text "false" hides an entry, so "False", "0" or a missing attribute
			// leave it visible. In the same way, only an exact "true" marks the entry as virtual.
			m_Visible = attribute(node, "visible") != "false";
			m_VirtualEntity = attribute(node, "virtual") == "true";
			m_UnicodeCategory = category;
			m_FontItem = fontItem;
			if (fontItem != null)
			{
				m_FontFamily = fontFamily;
				m_FontDescription = fontDescription;
			}
		}

		/// <summary>
		/// GetNamedItem gives null for an absent attribute, and that null becomes "". This keeps
		/// every string field non-null.
		/// </summary>
		private static string attribute(XmlNode node, string name)
		{
			XmlAttribute a = (XmlAttribute)node.Attributes.GetNamedItem(name);
			if (a == null)
				return "";
			return a.Value;
		}

		public string Name
		{
			get { return m_Name; }
		}

		public string Code
		{
			get { return m_Code; }
		}

		public string CodeAlias
		{
			get { return m_CodeAlias; }
		}

		public string Description
		{
			get { return m_Description; }
		}

		public string FontDescription
		{
			get { return m_FontDescription; }
		}

		/// <summary>
		/// True only when the latex attribute is present and non-empty.
		/// </summary>
		public bool HasLaTeX
		{
			get { return m_LaTeX.Length > 0; }
		}

		public string LaTeX
		{
			get { return m_LaTeX; }
		}

		public bool Visible
		{
			get { return m_Visible; }
		}

		public bool VirtualEntity
		{
			get { return m_VirtualEntity; }
		}

		public CUnicodeCategory_Item UnicodeCategory
		{
			get { return m_UnicodeCategory; }
		}

		/// <summary>
		/// The family that draws the entity, or "" when no font table holds its code point.
		/// </summary>
		public string FontFamily
		{
			get { return m_FontFamily; }
		}

		/// <summary>
		/// The position code of the font item that draws the entity, or "" when there is none.
		/// </summary>
		public string FontCharPos
		{
			get
			{
				if (m_FontItem == null)
					return "";
				return m_FontItem.PosCode;
			}
		}
	}
}
