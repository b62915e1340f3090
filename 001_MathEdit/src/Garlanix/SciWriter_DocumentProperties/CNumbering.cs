/*
 * Holds a document's numbering choices for sections, equations, figures, tables and theorems, plus
 * the label words for tables and figures, and converts them to and from a single Numbering XML
 * element whose attributes carry the values. Each public setter stores its value and then calls
 * FireEvent with the Numbering change kind on the owning document properties, so listeners there
 * hear about every change, including each one made while the Xml setter loads a string. get_Xml
 * writes every attribute when given no reference, and otherwise only the attributes that differ
 * from the reference object; get_Xml_for_Storage uses this to keep just the differences. The owner
 * passed to the constructor must be non-null before any setter runs.
 */
using System;
using System.Windows.Forms;
using System.Xml;


namespace Garlanix.SciWriter_DocumentProperties
{
	public class CNumbering
	{
		/// <summary>
		/// Owner notified through FireEvent by every setter; it is dereferenced without a null
		/// check.
		/// </summary>
		private CSciWriter_DocumentProperties m_DocumentProperties;
		/// <summary>
		/// Starting values for a new object: sections numbered, and equations, tables and figures
		/// numbered within sections, with theorems numbered within sections on a shared counter. A
		/// loaded string leaves any attribute it omits at these values.
		/// </summary>
		private bool m_Numbering_Sections = true;
		private enum_NumberingStyle_Equations m_Numbering_Equations = enum_NumberingStyle_Equations.Within_Sections;
		private enum_NumberingStyle m_Numbering_Tables = enum_NumberingStyle.Within_Sections;
		private enum_NumberingStyle m_Numbering_Figures = enum_NumberingStyle.Within_Sections;
		private enum_NumberingStyle_Theorems m_Numbering_Theorems = enum_NumberingStyle_Theorems.Within_Sections_SharedCounter;

		/// <summary>
		/// Label words. Both label properties strip every colon on read and on write, so "Table:"
		/// is stored and returned as "Table".
		/// </summary>
		private string m_Numbering_Tables_Label = "Table";
		private string m_Numbering_Figures_Label = "Figure";

		public CNumbering(
			CSciWriter_DocumentProperties DocumentProperties)
		{
			m_DocumentProperties = DocumentProperties;
		}


		/// <summary>
		/// Full serialized form with every attribute. Assigning it parses the string and applies
		/// each recognised attribute through the matching property.
		/// </summary>
		public string Xml
		{
			get
			{
				return this.get_Xml(null);
			}
			set
			{
				string str = "";
			
				str = value;
				try
				{
					XmlDocument xmlDocument = new XmlDocument();
					// With no resolver, parsing fetches no external DTDs or entities referenced by
					// the input.
					xmlDocument.XmlResolver = null;
					xmlDocument.LoadXml(str);
					XmlNode rootNode = xmlDocument.DocumentElement;

					// Attributes are looked up in no namespace, and a missing attribute leaves its
					// property as it was. Convert.ToBoolean accepts the "True"/"False" that
					// get_Xml writes, in any letter case. Any other text throws into the outer
					// catch, which skips every later attribute but keeps those already applied.
					XmlNode node = rootNode.Attributes.GetNamedItem("sections", "");
					if(node != null)
						this.Section_Numbering = Convert.ToBoolean(node.Value);

					node = rootNode.Attributes.GetNamedItem("equations", "");
					if(node != null)
					{
						// A value that matches no case leaves the property unchanged.
						switch(node.Value)
						{
							case("within_Sections"):
								this.Equation_Numbering = enum_NumberingStyle_Equations.Within_Sections;
								break;
							case("simple"):
								this.Equation_Numbering = enum_NumberingStyle_Equations.Simple_Numbering;
								break;
						}
					}

					node = rootNode.Attributes.GetNamedItem("figures", "");
					if(node != null)
					{
						switch(node.Value)
						{
							case("none"):
								this.Figure_Numbering = enum_NumberingStyle.None;
								break;
							case("within_Sections"):
								this.Figure_Numbering = enum_NumberingStyle.Within_Sections;
								break;
							case("simple"):
								this.Figure_Numbering = enum_NumberingStyle.Simple_Numbering;
								break;
						}
					}

					// Unlike the other branches, the theorem branch assigns the field directly, so
					// loading it fires no change event of its own. Theorem_Numbering has no
					// setter.
					node = rootNode.Attributes.GetNamedItem("theorems", "");
					if(node != null)
					{
						switch(node.Value)
						{
							case("none"):
								m_Numbering_Theorems = enum_NumberingStyle_Theorems.None;
								break;
							case("within_Sections"):
                                m_Numbering_Theorems = enum_NumberingStyle_Theorems.Within_Sections;
								break;
							case("simple"):
								m_Numbering_Theorems = enum_NumberingStyle_Theorems.Simple;
								break;
							case("simple_sharedCounter"):
								m_Numbering_Theorems = enum_NumberingStyle_Theorems.Simple_SharedCounter;
								break;
							case("within_Sections_sharedCounter"):
                                m_Numbering_Theorems = enum_NumberingStyle_Theorems.Within_Sections_SharedCounter;
								break;
						}
					}

					node = rootNode.Attributes.GetNamedItem("tables", "");
					if(node != null)
					{
						switch(node.Value)
						{
							case("none"):
								this.Table_Numbering = enum_NumberingStyle.None;
								break;
							case("within_Sections"):
								this.Table_Numbering = enum_NumberingStyle.Within_Sections;
								break;
							case("simple"):
								this.Table_Numbering = enum_NumberingStyle.Simple_Numbering;
								break;
						}
					}

					// these might not be in the transfer document!!!
					node = rootNode.Attributes.GetNamedItem("tables_label", "");
					if(node != null)
						this.Table_Label_Text = node.Value;

					node = rootNode.Attributes.GetNamedItem("figures_label", "");
					if(node != null)
						this.Figure_Label_Text = node.Value;
				}
				catch
				{
				}
			}
		}


		/// <summary>
		/// Same as get_Xml. Passing a reference yields only the differences from it, or an empty
		/// string when nothing differs.
		/// </summary>
		public string get_Xml_for_Storage(CNumbering Numbering_REF)
		{
			return this.get_Xml(Numbering_REF);
		}


		/// <summary>
		/// With a null reference every attribute is written. With a reference, each attribute
		/// appears only where this object's value differs from the reference's. Example: if the two
		/// differ only in Figure_Numbering, which is Simple_Numbering here, the result is a
		/// Numbering element with the single attribute figures="simple". Any exception leaves the
		/// result empty.
		/// </summary>
		public string get_Xml(CNumbering Numbering_REF)
		{
			string sxml = "";

			try
			{
				XmlDocument xmlDocument = new XmlDocument();
				XmlNode rootNode = xmlDocument.CreateNode(XmlNodeType.Element, "Numbering", "");

				XmlAttribute attr;

				// sections -----
				if(Numbering_REF == null || Numbering_REF.Section_Numbering != Section_Numbering)
				{
					attr = xmlDocument.CreateAttribute("", "sections", "");
					// bool.ToString gives "True" or "False", which the Xml setter reads back with
					// Convert.ToBoolean.
					attr.Value = Section_Numbering.ToString();
					rootNode.Attributes.Append(attr);
				}


				// equations -----
				if(Numbering_REF == null || Numbering_REF.Equation_Numbering != Equation_Numbering)
				{
					attr = xmlDocument.CreateAttribute("", "equations", "");
					switch(Equation_Numbering)
					{
						case( enum_NumberingStyle_Equations.Within_Sections ):
							attr.Value = "within_Sections";
							break;
						case( enum_NumberingStyle_Equations.Simple_Numbering ):
							attr.Value = "simple";
							break;
					}
					rootNode.Attributes.Append(attr);
				}


				// figures -----
				if(Numbering_REF == null || Numbering_REF.Figure_Numbering != Figure_Numbering)
				{
					attr = xmlDocument.CreateAttribute("", "figures", "");
					switch(Figure_Numbering)
					{
						case(enum_NumberingStyle.None):
							attr.Value = "none";
							break;
						case(enum_NumberingStyle.Within_Sections):
							attr.Value = "within_Sections";
							break;
						case(enum_NumberingStyle.Simple_Numbering):
							attr.Value = "simple";
							break;
					}
					rootNode.Attributes.Append(attr);
				}


				// theorems -----
				if(Numbering_REF == null || Numbering_REF.Theorem_Numbering != Theorem_Numbering)
				{
					attr = xmlDocument.CreateAttribute("", "theorems", "");
					switch(Theorem_Numbering)
					{
						case(enum_NumberingStyle_Theorems.None):
							attr.Value = "none";
							break;
						case(enum_NumberingStyle_Theorems.Within_Sections):
							attr.Value = "within_Sections";
							break;
						case(enum_NumberingStyle_Theorems.Simple):
							attr.Value = "simple";
							break;
						case(enum_NumberingStyle_Theorems.Within_Sections_SharedCounter):
							attr.Value = "within_Sections_sharedCounter";
							break;
						case(enum_NumberingStyle_Theorems.Simple_SharedCounter):
							attr.Value = "simple_sharedCounter";
							break;
					}
					rootNode.Attributes.Append(attr);
				}

				// tables -----
				if(Numbering_REF == null || Numbering_REF.Table_Numbering != Table_Numbering)
				{
					attr = xmlDocument.CreateAttribute("", "tables", "");
					switch(Table_Numbering)
					{
						case(enum_NumberingStyle.None):
							attr.Value = "none";
							break;
						case(enum_NumberingStyle.Within_Sections):
							attr.Value = "within_Sections";
							break;
						case(enum_NumberingStyle.Simple_Numbering):
							attr.Value = "simple";
							break;
					}
					rootNode.Attributes.Append(attr);
				}

				// Label comparisons use the colon-stripped getter values, so two labels that
				// differ only by colons count as equal.
				if(Numbering_REF == null || Numbering_REF.Table_Label_Text != Table_Label_Text)
				{
					attr = xmlDocument.CreateAttribute("", "tables_label", "");
					attr.Value = Table_Label_Text;
					rootNode.Attributes.Append(attr);
				}


				if(Numbering_REF == null || Numbering_REF.Figure_Label_Text != Figure_Label_Text)
				{
					attr = xmlDocument.CreateAttribute("", "figures_label", "");
					attr.Value = Figure_Label_Text;
					rootNode.Attributes.Append(attr);
				}
				// The element becomes the document root only after all its attributes are
				// attached. OuterXml then gives that one element with no XML declaration.
				xmlDocument.AppendChild(rootNode);

			
				sxml = xmlDocument.OuterXml;

				
				// An empty result is produced only when a reference is given and no attribute was
				// added, meaning nothing differs. Callers then get "" rather than a bare Numbering
				// element.
				if(Numbering_REF != null && xmlDocument.DocumentElement != null && xmlDocument.DocumentElement.Attributes.Count == 0)
					sxml = "";
			}
			catch
			{
				
			}

			return sxml;
		}





		/// <summary>
		/// Read-only here; only the Xml setter changes it, by writing the field.
		/// </summary>
		public enum_NumberingStyle_Theorems Theorem_Numbering
		{
			get{ return m_Numbering_Theorems;}
		}


		public bool Section_Numbering
		{
			get
			{
				return m_Numbering_Sections;
			}
			set
			{
				m_Numbering_Sections = value;
				// The event fires after the value is stored, so a listener reading the property
				// sees the new value. It fires even when the value did not change.
				m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.Numbering);
			}
		}



		
		public enum_NumberingStyle_Equations Equation_Numbering
		{
			get
			{
				return m_Numbering_Equations;
			}
			set
			{
				m_Numbering_Equations = value;
				m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.Numbering);
			}
		}
		
		
		public enum_NumberingStyle Table_Numbering
		{
			get
			{
				return m_Numbering_Tables;
			}
			set
			{
				m_Numbering_Tables = value;
				m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.Numbering);
			}
		}


		public string Table_Label_Text
		{
			get
			{
				string str = "";

				str = m_Numbering_Tables_Label;
				str = str.Replace(":", "");
				
				return str;
			}
			set
			{
				string str = "";

				str = value;
				// Every colon anywhere in the text is removed, for example "Tab:le:" becomes
				// "Table".
				str = str.Replace(":", "");

				m_Numbering_Tables_Label = str;
				m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.Numbering);
			}
		}

		
		public enum_NumberingStyle Figure_Numbering
		{
			get
			{
				return m_Numbering_Figures;
			}
			set
			{
				m_Numbering_Figures = value;
				m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.Numbering);
			}
		}


		public string Figure_Label_Text
		{
			get
			{
				string str = "";

				str = m_Numbering_Figures_Label;
				str = str.Replace(":", "");
				
				return str;
			}
			set
			{
				string str = "";

				str = value;
				str = str.Replace(":", "");

				m_Numbering_Figures_Label = str;
				m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.Numbering);
			}
		}			
	}
}
