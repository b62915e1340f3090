using System.Collections;
using System.Xml;

namespace Garlanix.Operator_Dictionary
{
	/// <summary>
	/// The operator dictionary read from the data file in the assembly, keyed by code point and
	/// by text, each with and without the form.
	/// </summary>
	public class _COperatorDictionary
	{
		private Hashtable m_ByUnicode = new Hashtable();
		private Hashtable m_ByText = new Hashtable();

		public _COperatorDictionary()
		{
		}

		/// <summary>
		/// The first entry listed for an operator is the one found without a form.
		/// </summary>
		public void load()
		{
			XmlDocument doc = new XmlDocument();
			using (System.IO.Stream stream = Garlanix.Tools.Resources.CResourceLoader.load("Garlanix.Operator_Dictionary", "OperatorDictionary.xml"))
			{
				doc.Load(stream);
			}
			foreach (XmlNode node in doc.DocumentElement.SelectNodes("operator"))
			{
				COperatorDictionary_Entry entry = new COperatorDictionary_Entry(node);
				add(m_ByText, entry.Text, entry);
				if (entry.Unicode.Length > 0)
					add(m_ByUnicode, unicodeKey(entry.Unicode), entry);
			}
		}

		private static void add(Hashtable table, string key, COperatorDictionary_Entry entry)
		{
			string formKey = key + "|" + entry.Form.ToString();
			if (!table.ContainsKey(formKey))
				table[formKey] = entry;
			if (!table.ContainsKey(key))
				table[key] = entry;
		}

		/// <summary>
		/// The operator given as its character ("\x2200") or as hex digits ("2200").
		/// </summary>
		private static string unicodeKey(string sUnicode)
		{
			if (sUnicode.Length == 1)
				sUnicode = ((int)sUnicode[0]).ToString("X");
			return Garlanix.MathML.Entities.CMathMLEntityManager.FormatUnicode(sUnicode, 5);
		}

		public COperatorDictionary_Entry getEntry_ByUnicode(string sUnicode, enum_form form)
		{
			return (COperatorDictionary_Entry)m_ByUnicode[unicodeKey(sUnicode) + "|" + form.ToString()];
		}

		public COperatorDictionary_Entry getEntry_ByUnicode(string sUnicode)
		{
			return (COperatorDictionary_Entry)m_ByUnicode[unicodeKey(sUnicode)];
		}

		public COperatorDictionary_Entry getEntry_ByText(string sText, enum_form form)
		{
			return (COperatorDictionary_Entry)m_ByText[sText + "|" + form.ToString()];
		}

		public COperatorDictionary_Entry getEntry_ByText(string sText)
		{
			return (COperatorDictionary_Entry)m_ByText[sText];
		}
	}
}
