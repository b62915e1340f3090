using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Xml;

namespace Garlanix.WebEQ_Entities
{
	/// <summary>
	/// The entity names a WebEQ-compliant document may use: the entities of the entity table
	/// whose code point is a plain character of the basic plane, outside the private use area.
	/// </summary>
	public class CWebEQ_Entities
	{
		private Hashtable m_Names = new Hashtable();

		public CWebEQ_Entities()
		{
			XmlDocument doc = new XmlDocument();
			using (System.IO.Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Garlanix.MathML.Entities.MathMLEntities.xml"))
			{
				doc.Load(stream);
			}
			foreach (XmlNode node in doc.DocumentElement.SelectNodes("entities/entity"))
			{
				int code = int.Parse(node.Attributes["unicode"].Value, NumberStyles.HexNumber);
				if (code <= 0xFFFF && (code < 0xE000 || code > 0xF8FF))
					m_Names[node.Attributes["name"].Value] = code;
			}
		}

		public bool Contains(string entityName)
		{
			return m_Names.ContainsKey(entityName);
		}

		public int Count
		{
			get { return m_Names.Count; }
		}
	}
}
