using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using Garlanix.FontCollection;

namespace Garlanix.MathML.Entities
{
	/// <summary>
	/// The MathML entities, read from the entity table in the assembly: lookup by name and by
	/// code point, the Unicode category filters of the symbol dialog, and the conversions between
	/// entity names, numeric references and the entity declarations a parser needs.
	/// </summary>
	public class CMathMLEntityManager
	{
		private const string m_Resource = "Garlanix.MathML.Entities.MathMLEntities.xml";

		public CUnicodeCategories_Filter m_UnicodeCategories_Filter_mi = new CUnicodeCategories_Filter();
		public CUnicodeCategories_Filter m_UnicodeCategories_Filter_mo = new CUnicodeCategories_Filter();

		private CFontCollection m_FontCollection = null;
		private Hashtable m_ByName = new Hashtable();
		private Hashtable m_ByUnicode = new Hashtable();
		private ArrayList m_Entities = new ArrayList();
		private Hashtable m_OperatorCategories = new Hashtable();

		public CMathMLEntityManager(CFontCollection fontCollection)
		{
			m_FontCollection = fontCollection;
			load();
		}

		/// <summary>
		/// Reads the categories, the font tables and the entities. The first entity listed for a
		/// code point is the one found by code.
		/// </summary>
		private void load()
		{
			XmlDocument doc = new XmlDocument();
			using (System.IO.Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(m_Resource))
			{
				doc.Load(stream);
			}

			ArrayList categories = new ArrayList();
			foreach (XmlNode node in doc.DocumentElement.SelectNodes("categories/category"))
			{
				string type = node.Attributes["type"].Value;
				CUnicodeCategory_Item category = new CUnicodeCategory_Item(node.Attributes["id"].Value, node.Attributes["name"].Value,
					type, node.Attributes["desc"].Value, node.Attributes["min"].Value, node.Attributes["max"].Value);
				categories.Add(category);
				if (type == "mi")
				{
					m_UnicodeCategories_Filter_mi.Add(category.ID, category.Name, true);
				}
				else
				{
					m_UnicodeCategories_Filter_mo.Add(category.ID, category.Name, true);
					m_OperatorCategories[category.ID] = category;
				}
			}

			Hashtable fontItems = new Hashtable();
			int index = 0;
			foreach (XmlNode font in doc.DocumentElement.SelectNodes("fonts/font"))
			{
				string family = font.Attributes["family"].Value;
				foreach (XmlNode node in font.ChildNodes)
				{
					if (node.NodeType != XmlNodeType.Element)
						continue;
					CFontTable_Item item = new CFontTable_Item(index++, node);
					XmlAttribute desc = node.Attributes["desc"];
					if (!fontItems.ContainsKey(item.UniCode))
						fontItems[item.UniCode] = new object[]{family, item, desc == null ? "" : desc.Value};
				}
			}

			foreach (XmlNode node in doc.DocumentElement.SelectNodes("entities/entity"))
			{
				string code = FormatUnicode(node.Attributes["unicode"].Value, 5);
				int value = int.Parse(code, NumberStyles.HexNumber);
				CUnicodeCategory_Item category = null;
				foreach (CUnicodeCategory_Item c in categories)
				{
					if (c.Min <= value && value <= c.Max)
					{
						category = c;
						break;
					}
				}
				object[] font = (object[])fontItems[code];
				CMathMLUnicodeTable_Item item = font == null
					? new CMathMLUnicodeTable_Item(node, category, "", null, "")
					: new CMathMLUnicodeTable_Item(node, category, (string)font[0], (CFontTable_Item)font[1], (string)font[2]);
				CMathMLEntity entity = new CMathMLEntity(item);
				m_Entities.Add(entity);
				m_ByName[entity.Name] = entity;
				if (!m_ByUnicode.ContainsKey(entity.Unicode))
					m_ByUnicode[entity.Unicode] = entity;
				if (category != null)
				{
					CUnicodeCategories_Filter filter = m_OperatorCategories.ContainsKey(category.ID) ? m_UnicodeCategories_Filter_mo : m_UnicodeCategories_Filter_mi;
					filter.SetCount(category.ID, true);
					if (m_FontCollection != null && m_FontCollection.getFontFamily(entity.FontFamily) != null)
						filter.SetCount(category.ID, false);
				}
			}
		}

		/// <summary>
		/// A code point as upper-case hex of the given number of digits: "3b1", "x3B1" and "U+03B1"
		/// all give "003B1" for 5 digits. Longer codes lose leading zeros down to that length.
		/// </summary>
		public static string FormatUnicode(string code, int digits)
		{
			string s = code.Trim().ToUpper();
			if (s.StartsWith("&#X"))
				s = s.Substring(3);
			else if (s.StartsWith("U+") || s.StartsWith("0X") || s.StartsWith("#X"))
				s = s.Substring(2);
			else if (s.StartsWith("X"))
				s = s.Substring(1);
			s = s.TrimEnd(';');
			while (s.Length > digits && s[0] == '0')
				s = s.Substring(1);
			return s.PadLeft(digits, '0');
		}

		/// <summary>
		/// All entities (CMathMLEntity) in table order.
		/// </summary>
		public ArrayList Entities
		{
			get { return m_Entities; }
		}

		public CMathMLEntity getEntity_ByEntityName(string name)
		{
			return (CMathMLEntity)m_ByName[name];
		}

		public CMathMLEntity getEntity_ByUnicode(string code)
		{
			return (CMathMLEntity)m_ByUnicode[FormatUnicode(code, 5)];
		}

		private static bool isPredefined(string name)
		{
			return name == "lt" || name == "gt" || name == "amp" || name == "quot" || name == "apos";
		}

		/// <summary>
		/// Applies convert to the text between the tags of xml; tags, comments and CDATA stay as
		/// they are. convert gets the text and the name of the element it is in.
		/// </summary>
		private static string convertText(string xml, Func<string, string, string> convert)
		{
			StringBuilder result = new StringBuilder(xml.Length);
			string element = "";
			int pos = 0;
			while (pos < xml.Length)
			{
				int tag = xml.IndexOf('<', pos);
				if (tag == -1)
					tag = xml.Length;
				result.Append(convert(xml.Substring(pos, tag - pos), element));
				if (tag == xml.Length)
					break;
				string close = string.CompareOrdinal(xml, tag, "<!--", 0, 4) == 0 ? "-->" : string.CompareOrdinal(xml, tag, "<![CDATA[", 0, 9) == 0 ? "]]>" : ">";
				int end = xml.IndexOf(close, tag);
				end = end == -1 ? xml.Length : end + close.Length;
				string markup = xml.Substring(tag, end - tag);
				result.Append(markup);
				if (close == ">" && markup.Length > 2 && char.IsLetter(markup[1]) && !markup.EndsWith("/>"))
				{
					string name = markup.Substring(1).Split(' ', '\t', '\r', '\n', '>', '/')[0];
					element = name.Substring(name.IndexOf(':') + 1);
				}
				else if (markup.StartsWith("</") || markup.EndsWith("/>"))
				{
					element = "";
				}
				pos = end;
			}
			return result.ToString();
		}

		/// <summary>
		/// Writes the operator characters of mo elements as entity references, so they are drawn
		/// from the entity's font: "&lt;mo&gt;×&lt;/mo&gt;" becomes "&lt;mo&gt;&amp;times;&lt;/mo&gt;".
		/// </summary>
		public bool convertBasicOperators(string xml, ref string result)
		{
			try
			{
				result = convertText(xml, delegate(string text, string element)
				{
					if (element != "mo")
						return text;
					StringBuilder sb = new StringBuilder();
					foreach (char c in text)
					{
						CMathMLEntity entity = null;
						if (c > 0x7F && !char.IsSurrogate(c))
							entity = getEntity_ByUnicode(((int)c).ToString("X"));
						if (entity != null && entity.Visible && entity.UnicodeCategory != null
							&& m_OperatorCategories.ContainsKey(entity.UnicodeCategory.ID))
							sb.Append("&" + entity.Name + ";");
						else
							sb.Append(c);
					}
					return sb.ToString();
				});
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Numeric character references of known entities become named references:
		/// "&amp;#x003B1;" and "&amp;#945;" become "&amp;alpha;". The five predefined XML entities
		/// stay numeric.
		/// </summary>
		public bool convertEntityCodeToName(string xml, ref string result)
		{
			try
			{
				result = convertText(xml, delegate(string text, string element)
				{
					return Regex.Replace(text, "&#(x[0-9A-Fa-f]+|[0-9]+);", delegate(Match m)
					{
						string value = m.Groups[1].Value;
						int code = value[0] == 'x' ? int.Parse(value.Substring(1), NumberStyles.HexNumber) : int.Parse(value);
						CMathMLEntity entity = getEntity_ByUnicode(code.ToString("X"));
						if (entity == null || isPredefined(entity.Name))
							return m.Value;
						return "&" + entity.Name + ";";
					});
				});
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Named references of known entities become numeric ones with five hex digits:
		/// "&amp;plus;" becomes "&amp;#x0002B;".
		/// </summary>
		public bool convertEntityNameToCode(string xml, ref string result)
		{
			try
			{
				result = Regex.Replace(xml, "&([A-Za-z][A-Za-z0-9]*);", delegate(Match m)
				{
					CMathMLEntity entity = getEntity_ByEntityName(m.Groups[1].Value);
					if (entity == null || isPredefined(entity.Name))
						return m.Value;
					return "&#x" + entity.Unicode + ";";
				});
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// A document type declaration for the root element of xml that declares each named
		/// entity xml refers to, or "" when it refers to none. Unknown names are declared empty.
		/// </summary>
		public string getEntityDeclarations(string xml)
		{
			Hashtable declared = new Hashtable();
			StringBuilder sb = new StringBuilder();
			foreach (Match m in Regex.Matches(xml, "&([A-Za-z][A-Za-z0-9]*);"))
			{
				string name = m.Groups[1].Value;
				if (isPredefined(name) || declared.ContainsKey(name))
					continue;
				declared[name] = name;
				CMathMLEntity entity = getEntity_ByEntityName(name);
				string value = entity == null ? "" : "&#x" + entity.Unicode + ";";
				sb.Append("<!ENTITY " + name + " \"" + value + "\">\n");
			}
			if (sb.Length == 0)
				return "";
			Match root = Regex.Match(xml, "<([A-Za-z_][A-Za-z0-9_.:-]*)");
			return "<!DOCTYPE " + root.Groups[1].Value + " [\n" + sb.ToString() + "]>\n";
		}
	}
}
