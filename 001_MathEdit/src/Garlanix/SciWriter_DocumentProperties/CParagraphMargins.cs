/*
 * Holds the vertical spacing above and below each block type (paragraphs, theorems, heading levels
 * one to six, list items, tables, code and rules) and converts it to and from a single
 * ParagraphMargins XML element with 24 possible attributes. Every property setter stores the value
 * and then notifies the owning CSciWriter_DocumentProperties with the ParagraphMargins change
 * kind. The Xml setter assigns through those setters, so loading raises one notification per
 * attribute found. get_Xml writes either all values, for a null reference, or only those differing
 * from a reference instance, and get_Xml_for_Storage simply forwards to it. Numbers pass through
 * CConvert in both directions.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Garlanix.SciWriter_DocumentProperties
{
	public class CParagraphMargins
	{
		/// <summary>
		/// Owner that every property setter calls FireEvent on without a null check, so it has to
		/// be set before any setter, including the Xml setter, runs.
		/// </summary>
		CSciWriter_DocumentProperties m_DocumentProperties = null;

		public CParagraphMargins(CSciWriter_DocumentProperties DocumentProperties)
		{
			m_DocumentProperties = DocumentProperties;
		}


		// Paragraph Spacing
		float m_P_Margin_Top = 0;
		/// <summary>
		/// Field initialisers are the defaults of a new instance and are assigned without firing
		/// events: paragraphs start at 0, headings at 1.5, theorems at 1.25, tables, code and rules
		/// at 1.0, and list items at 0.3.
		/// </summary>
		float m_P_Margin_Bottom = 0;
		// Theorem Environment Spacing
		float m_Theorem_Margin_Top = (float)1.25;
		float m_Theorem_Margin_Bottom = (float)1.25;
		// List Item Spacing
		float m_LI_Margin_Top = (float)0.3;
		float m_LI_Margin_Bottom = (float)0.3;
		// Table Spacing
		float m_TABLE_Margin_Top = (float)1.0;
		float m_TABLE_Margin_Bottom = (float)1.0;
		// Code Spacing
		float m_PRE_Margin_Top = (float)1.0;
		float m_PRE_Margin_Bottom = (float)1.0;
		// Rule Spacing
		float m_HR_Margin_Top = (float)1.0;
		float m_HR_Margin_Bottom = (float)1.0;
		// H1 Spacing
		float m_H1_Margin_Top = (float)1.5;
		float m_H1_Margin_Bottom = (float)1.5;
		// H2 Spacing
		float m_H2_Margin_Top = (float)1.5;
		float m_H2_Margin_Bottom = (float)1.5;
		// H3 Spacing
		float m_H3_Margin_Top = (float)1.5;
		float m_H3_Margin_Bottom = (float)1.5;
		// H4 Spacing
		float m_H4_Margin_Top = (float)1.5;
		float m_H4_Margin_Bottom = (float)1.5;
		// H5 Spacing
		float m_H5_Margin_Top = (float)1.5;
		float m_H5_Margin_Bottom = (float)1.5;
		// H6 Spacing
		float m_H6_Margin_Top = (float)1.5;
		float m_H6_Margin_Bottom = (float)1.5;

		/* Helpful for XML storage of spacing info for document storage. 
         * XML string only contains values that are different when compared to a reference (possibly null) object of the CParagraphMargins class.
         * */
		public string get_Xml_for_Storage(CParagraphMargins ParagraphMargins_REF)
		{
			// Forwards unchanged to get_Xml: with a reference instance only the differences are
			// written, with null every value is.
			return get_Xml(ParagraphMargins_REF);
		}
		// all
		public string get_Xml(CParagraphMargins ParagraphMargins_REF)
		{
			// Starts empty so that an exception below, from CConvert or the XML API, makes the
			// method return an empty string instead of partial XML.
			string ret = "";

			try
			{
				// ref attributes
				XmlDocument xmlDoc = new XmlDocument();
				XmlNode objNode = xmlDoc.CreateNode(XmlNodeType.Element, "ParagraphMargins", "");
				XmlAttribute at;
				// Each attribute is written when there is no reference or when the float differs,
				// and the comparison is exact, so 1.5 against 1.5000001 counts as different.
				// Example: if the reference matches everywhere except h1_top, with 1.5 there and
				// 2.0 here, the element gets the single attribute h1_top.
				if (ParagraphMargins_REF == null || h1_Margin_Bottom != ParagraphMargins_REF.h1_Margin_Bottom)
				{
					at = xmlDoc.CreateAttribute("", "h1_bottom", "");
					at.Value = CConvert.float2string(h1_Margin_Bottom);
					objNode.Attributes.Append(at);
				}
				if (ParagraphMargins_REF == null || h1_Margin_Top != ParagraphMargins_REF.h1_Margin_Top)
				{
					at = xmlDoc.CreateAttribute("", "h1_top", "");
					at.Value = CConvert.float2string(h1_Margin_Top);
					objNode.Attributes.Append(at);
				}
				if (ParagraphMargins_REF == null || h2_Margin_Bottom != ParagraphMargins_REF.h2_Margin_Bottom)
				{
					at = xmlDoc.CreateAttribute("", "h2_bottom", "");
					at.Value = CConvert.float2string(h2_Margin_Bottom);
					objNode.Attributes.Append(at);
				}
				if (ParagraphMargins_REF == null || h2_Margin_Top != ParagraphMargins_REF.h2_Margin_Top)
				{
					at = xmlDoc.CreateAttribute("", "h2_top", "");
					at.Value = CConvert.float2string(h2_Margin_Top);
					objNode.Attributes.Append(at);
				}
				if (ParagraphMargins_REF == null || h3_Margin_Bottom != ParagraphMargins_REF.h3_Margin_Bottom)
				{
					at = xmlDoc.CreateAttribute("", "h3_bottom", "");
					at.Value = CConvert.float2string(h3_Margin_Bottom);
					objNode.Attributes.Append(at);
				}
				if (ParagraphMargins_REF == null || h3_Margin_Top != ParagraphMargins_REF.h3_Margin_Top)
				{
					at = xmlDoc.CreateAttribute("", "h3_top", "");
					at.Value = CConvert.float2string(h3_Margin_Top);
					objNode.Attributes.Append(at);
				}
				if (ParagraphMargins_REF == null || h4_Margin_Bottom != ParagraphMargins_REF.h4_Margin_Bottom)
				{
					at = xmlDoc.CreateAttribute("", "h4_bottom", "");
					at.Value = CConvert.float2string(h4_Margin_Bottom);
					objNode.Attributes.Append(at);
				}
				if (ParagraphMargins_REF == null || h4_Margin_Top != ParagraphMargins_REF.h4_Margin_Top)
				{
					at = xmlDoc.CreateAttribute("", "h4_top", "");
					at.Value = CConvert.float2string(h4_Margin_Top);
					objNode.Attributes.Append(at);
				}
				if (ParagraphMargins_REF == null || h5_Margin_Bottom != ParagraphMargins_REF.h5_Margin_Bottom)
				{
					at = xmlDoc.CreateAttribute("", "h5_bottom", "");
					at.Value = CConvert.float2string(h5_Margin_Bottom);
					objNode.Attributes.Append(at);
				}
				if (ParagraphMargins_REF == null || h5_Margin_Top != ParagraphMargins_REF.h5_Margin_Top)
				{
					at = xmlDoc.CreateAttribute("", "h5_top", "");
					at.Value = CConvert.float2string(h5_Margin_Top);
					objNode.Attributes.Append(at);
				}
				if (ParagraphMargins_REF == null || h6_Margin_Bottom != ParagraphMargins_REF.h6_Margin_Bottom)
				{
					at = xmlDoc.CreateAttribute("", "h6_bottom", "");
					at.Value = CConvert.float2string(h6_Margin_Bottom);
					objNode.Attributes.Append(at);
				}
				if (ParagraphMargins_REF == null || h6_Margin_Top != ParagraphMargins_REF.h6_Margin_Top)
				{
					at = xmlDoc.CreateAttribute("", "h6_top", "");
					at.Value = CConvert.float2string(h6_Margin_Top);
					objNode.Attributes.Append(at);
				}
				if (ParagraphMargins_REF == null || li_Margin_Bottom != ParagraphMargins_REF.li_Margin_Bottom)
				{
					at = xmlDoc.CreateAttribute("", "li_bottom", "");
					at.Value = CConvert.float2string(li_Margin_Bottom);
					objNode.Attributes.Append(at);
				}
				if (ParagraphMargins_REF == null || li_Margin_Top != ParagraphMargins_REF.li_Margin_Top)
				{
					at = xmlDoc.CreateAttribute("", "li_top", "");
					at.Value = CConvert.float2string(li_Margin_Top);
					objNode.Attributes.Append(at);
				}
				if (ParagraphMargins_REF == null || table_Margin_Bottom != ParagraphMargins_REF.table_Margin_Bottom)
				{
					at = xmlDoc.CreateAttribute("", "table_bottom", "");
					at.Value = CConvert.float2string(table_Margin_Bottom);
					objNode.Attributes.Append(at);
				}
				if (ParagraphMargins_REF == null || table_Margin_Top != ParagraphMargins_REF.table_Margin_Top)
				{
					at = xmlDoc.CreateAttribute("", "table_top", "");
					at.Value = CConvert.float2string(table_Margin_Top);
					objNode.Attributes.Append(at);
				}
				if (ParagraphMargins_REF == null || pre_Margin_Bottom != ParagraphMargins_REF.pre_Margin_Bottom)
				{
					at = xmlDoc.CreateAttribute("", "pre_bottom", "");
					at.Value = CConvert.float2string(pre_Margin_Bottom);
					objNode.Attributes.Append(at);
				}
				if (ParagraphMargins_REF == null || pre_Margin_Top != ParagraphMargins_REF.pre_Margin_Top)
				{
					at = xmlDoc.CreateAttribute("", "pre_top", "");
					at.Value = CConvert.float2string(pre_Margin_Top);
					objNode.Attributes.Append(at);
				}
				if (ParagraphMargins_REF == null || p_Margin_Bottom != ParagraphMargins_REF.p_Margin_Bottom)
				{
					at = xmlDoc.CreateAttribute("", "p_bottom", "");
					at.Value = CConvert.float2string(p_Margin_Bottom);
					objNode.Attributes.Append(at);
				}
				if (ParagraphMargins_REF == null || p_Margin_Top != ParagraphMargins_REF.p_Margin_Top)
				{
					at = xmlDoc.CreateAttribute("", "p_top", "");
					at.Value = CConvert.float2string(p_Margin_Top);
					objNode.Attributes.Append(at);
				}
				if (ParagraphMargins_REF == null || theorem_Margin_Bottom != ParagraphMargins_REF.theorem_Margin_Bottom)
				{
					at = xmlDoc.CreateAttribute("", "theorem_bottom", "");
					at.Value = CConvert.float2string(theorem_Margin_Bottom);
					objNode.Attributes.Append(at);
				}
				if (ParagraphMargins_REF == null || theorem_Margin_Top != ParagraphMargins_REF.theorem_Margin_Top)
				{
					at = xmlDoc.CreateAttribute("", "theorem_top", "");
					at.Value = CConvert.float2string(theorem_Margin_Top);
					objNode.Attributes.Append(at);
				}
				if (ParagraphMargins_REF == null || hr_Margin_Bottom != ParagraphMargins_REF.hr_Margin_Bottom)
				{
					at = xmlDoc.CreateAttribute("", "hr_bottom", "");
					at.Value = CConvert.float2string(hr_Margin_Bottom);
					objNode.Attributes.Append(at);
				}
				if (ParagraphMargins_REF == null || hr_Margin_Top != ParagraphMargins_REF.hr_Margin_Top)
				{
					at = xmlDoc.CreateAttribute("", "hr_top", "");
					at.Value = CConvert.float2string(hr_Margin_Top);
					objNode.Attributes.Append(at);
				}


				// set attributes
				xmlDoc.AppendChild(objNode);
				// The full element string is taken first and may be replaced by the empty-case
				// check below.
				ret = xmlDoc.OuterXml;

				// With a reference and no differing value the element has no attributes, so the
				// result becomes an empty string instead of an empty ParagraphMargins element.
				// With a null reference this branch is skipped and all 24 attributes are present.
				if (ParagraphMargins_REF != null && xmlDoc.DocumentElement != null && xmlDoc.DocumentElement.Attributes.Count == 0)
				{
					ret = "";
				}
			}
			catch
			{
			}

			return ret;
		}
		
		// all
		public string Xml
		{
			get
			{
				// Passes null, so all 24 attributes are written whatever their values, and
				// assigning this string back through the setter sets every margin.
				return get_Xml(null);
			}
			set
			{
				string s = "";
				s = value;
				
				// Malformed or empty input throws inside the try and is swallowed. Attributes
				// applied before the throw stay applied and their events have already fired, while
				// later ones keep their old values.
				try
				{
					XmlDocument xmlDoc = new XmlDocument();
					// No resolver is set, so loading cannot fetch external DTDs or entities.
					xmlDoc.XmlResolver = null;
					xmlDoc.LoadXml(s);

					// Only the root element's attributes are read and its name is not checked, so
					// any root carrying these attribute names is accepted.
					XmlNode objNode = xmlDoc.DocumentElement;

					XmlNode objAttr;
					// Each attribute is optional and a missing one leaves the current value alone.
					// Applying a diff string from get_Xml to an instance holding the reference
					// values therefore restores the values the diff was taken from, provided
					// CConvert reads back what it wrote. Assignment goes through the public
					// properties, so each attribute present fires one ParagraphMargins event.
					objAttr = objNode.Attributes.GetNamedItem("h1_bottom", "");
					if (objAttr != null)
					{
						h1_Margin_Bottom = CConvert.string2float(objAttr.Value);
					}
					objAttr = objNode.Attributes.GetNamedItem("h1_top", "");
					if (objAttr != null)
					{
						h1_Margin_Top = CConvert.string2float(objAttr.Value);
					}
					objAttr = objNode.Attributes.GetNamedItem("h2_bottom", "");
					if (objAttr != null)
					{
						h2_Margin_Bottom = CConvert.string2float(objAttr.Value);
					}
					objAttr = objNode.Attributes.GetNamedItem("h2_top", "");
					if (objAttr != null)
					{
						h2_Margin_Top = CConvert.string2float(objAttr.Value);
					}
					objAttr = objNode.Attributes.GetNamedItem("h3_bottom", "");
					if (objAttr != null)
					{
						h3_Margin_Bottom = CConvert.string2float(objAttr.Value);
					}
					objAttr = objNode.Attributes.GetNamedItem("h3_top", "");
					if (objAttr != null)
					{
						h3_Margin_Top = CConvert.string2float(objAttr.Value);
					}
					objAttr = objNode.Attributes.GetNamedItem("h4_bottom", "");
					if (objAttr != null)
					{
						h4_Margin_Bottom = CConvert.string2float(objAttr.Value);
					}
					objAttr = objNode.Attributes.GetNamedItem("h4_top", "");
					if (objAttr != null)
					{
						h4_Margin_Top = CConvert.string2float(objAttr.Value);
					}
					objAttr = objNode.Attributes.GetNamedItem("h5_bottom", "");
					if (objAttr != null)
					{
						h5_Margin_Bottom = CConvert.string2float(objAttr.Value);
					}
					objAttr = objNode.Attributes.GetNamedItem("h5_top", "");
					if (objAttr != null)
					{
						h5_Margin_Top = CConvert.string2float(objAttr.Value);
					}
					objAttr = objNode.Attributes.GetNamedItem("h6_bottom", "");
					if (objAttr != null)
					{
						h6_Margin_Bottom = CConvert.string2float(objAttr.Value);
					}
					objAttr = objNode.Attributes.GetNamedItem("h6_top", "");
					if (objAttr != null)
					{
						h6_Margin_Top = CConvert.string2float(objAttr.Value);
					}
					objAttr = objNode.Attributes.GetNamedItem("li_bottom", "");
					if (objAttr != null)
					{
						li_Margin_Bottom = CConvert.string2float(objAttr.Value);
					}
					objAttr = objNode.Attributes.GetNamedItem("li_top", "");
					if (objAttr != null)
					{
						li_Margin_Top = CConvert.string2float(objAttr.Value);
					}
					objAttr = objNode.Attributes.GetNamedItem("pre_bottom", "");
					if (objAttr != null)
					{
						pre_Margin_Bottom = CConvert.string2float(objAttr.Value);
					}
					objAttr = objNode.Attributes.GetNamedItem("pre_top", "");
					if (objAttr != null)
					{
						pre_Margin_Top = CConvert.string2float(objAttr.Value);
					}
					objAttr = objNode.Attributes.GetNamedItem("p_bottom", "");
					if (objAttr != null)
					{
						p_Margin_Bottom = CConvert.string2float(objAttr.Value);
					}
					objAttr = objNode.Attributes.GetNamedItem("p_top", "");
					if (objAttr != null)
					{
						p_Margin_Top = CConvert.string2float(objAttr.Value);
					}
					objAttr = objNode.Attributes.GetNamedItem("theorem_bottom", "");
					if (objAttr != null)
					{
						theorem_Margin_Bottom = CConvert.string2float(objAttr.Value);
					}
					objAttr = objNode.Attributes.GetNamedItem("theorem_top", "");
					if (objAttr != null)
					{
						theorem_Margin_Top = CConvert.string2float(objAttr.Value);
					}
					objAttr = objNode.Attributes.GetNamedItem("table_bottom", "");
					if (objAttr != null)
					{
						table_Margin_Bottom = CConvert.string2float(objAttr.Value);
					}
					objAttr = objNode.Attributes.GetNamedItem("table_top", "");
					if (objAttr != null)
					{
						table_Margin_Top = CConvert.string2float(objAttr.Value);
					}
					objAttr = objNode.Attributes.GetNamedItem("hr_bottom", "");
					if (objAttr != null)
					{
						hr_Margin_Bottom = CConvert.string2float(objAttr.Value);
					}
					objAttr = objNode.Attributes.GetNamedItem("hr_top", "");
					if (objAttr != null)
					{
						hr_Margin_Top = CConvert.string2float(objAttr.Value);
					}
				}
				catch
				{
				}

			}
		}


		// Paragraph Spacing

		public float p_Margin_Top
		{
			get
			{
				return m_P_Margin_Top;
			}
			set
			{
				m_P_Margin_Top = value;
				// The event fires on every assignment, even when the value is unchanged, and also
				// for each attribute applied by the Xml setter.
				m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.ParagraphMargins);
			}
		}
		public float p_Margin_Bottom
		{
			get
			{
				return m_P_Margin_Bottom;
			}
			set
			{
				m_P_Margin_Bottom = value;
				m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.ParagraphMargins);
			}
		}


		// Theorem Environment Spacing
		public float theorem_Margin_Top
		{
			get
			{
				return m_Theorem_Margin_Top;
			}
			set
			{
				// Defaults to 1.25 from the field initialiser; get_Xml writes it as theorem_top.
				m_Theorem_Margin_Top = value;
				m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.ParagraphMargins);
			}
		}
		public float theorem_Margin_Bottom
		{
			get
			{
				return m_Theorem_Margin_Bottom;
			}
			set
			{
				m_Theorem_Margin_Bottom = value;
				m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.ParagraphMargins);
			}
		}

		// H1 Spacing

		public float h1_Margin_Top
		{
			// Getters have no side effects, so get_Xml can read them on both this instance and the
			// reference without firing events.
			get
			{
				return m_H1_Margin_Top;
			}
			set
			{
				m_H1_Margin_Top = value;
				m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.ParagraphMargins);
			}
		}
		public float h1_Margin_Bottom
		{
			get
			{
				return m_H1_Margin_Bottom;
			}
			set
			{
				m_H1_Margin_Bottom = value;
				m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.ParagraphMargins);
			}
		}

		// H2 Spacing

		public float h2_Margin_Top
		{
			get
			{
				return m_H2_Margin_Top;
			}
			set
			{
				m_H2_Margin_Top = value;
				m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.ParagraphMargins);
			}
		}
		public float h2_Margin_Bottom
		{
			get
			{
				return m_H2_Margin_Bottom;
			}
			set
			{
				m_H2_Margin_Bottom = value;
				m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.ParagraphMargins);
			}
		}


		// H3 Spacing

		public float h3_Margin_Top
		{
			get
			{
				return m_H3_Margin_Top;
			}
			set
			{
				m_H3_Margin_Top = value;
				m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.ParagraphMargins);
			}
		}
		public float h3_Margin_Bottom
		{
			get
			{
				return m_H3_Margin_Bottom;
			}
			set
			{
				m_H3_Margin_Bottom = value;
				m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.ParagraphMargins);
			}
		}


		// H4 Spacing

		public float h4_Margin_Top
		{
			get
			{
				return m_H4_Margin_Top;
			}
			set
			{
				m_H4_Margin_Top = value;
				m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.ParagraphMargins);
			}
		}
		public float h4_Margin_Bottom
		{
			get
			{
				return m_H4_Margin_Bottom;
			}
			set
			{
				m_H4_Margin_Bottom = value;
				m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.ParagraphMargins);
			}
		}


		// H5 Spacing

		public float h5_Margin_Top
		{
			get
			{
				return m_H5_Margin_Top;
			}
			set
			{
				m_H5_Margin_Top = value;
				m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.ParagraphMargins);
			}
		}
		public float h5_Margin_Bottom
		{
			get
			{
				return m_H5_Margin_Bottom;
			}
			set
			{
				m_H5_Margin_Bottom = value;
				m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.ParagraphMargins);
			}
		}


		// H6 Spacing

		public float h6_Margin_Top
		{
			get
			{
				return m_H6_Margin_Top;
			}
			set
			{
				m_H6_Margin_Top = value;
				m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.ParagraphMargins);
			}
		}
		public float h6_Margin_Bottom
		{
			get
			{
				return m_H6_Margin_Bottom;
			}
			set
			{
				m_H6_Margin_Bottom = value;
				m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.ParagraphMargins);
			}
		}


		// List Item Spacing

		public float li_Margin_Top
		{
			get
			{
				return m_LI_Margin_Top;
			}
			set
			{
				// List items default to 0.3, the smallest non-zero default here; the value is
				// stored as li_top.
				m_LI_Margin_Top = value;
				m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.ParagraphMargins);
			}
		}
		public float li_Margin_Bottom
		{
			get
			{
				return m_LI_Margin_Bottom;
			}
			set
			{
				m_LI_Margin_Bottom = value;
				m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.ParagraphMargins);
			}
		}

		// Table Spacing
		public float table_Margin_Top
		{
			get
			{
				return m_TABLE_Margin_Top;
			}
			set
			{
				// Stored as table_top. The Xml setter reads table attributes after the theorem
				// ones, so a throw while applying theorem values leaves table spacing unchanged.
				m_TABLE_Margin_Top = value;
				m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.ParagraphMargins);
			}
		}
		public float table_Margin_Bottom
		{
			get
			{
				return m_TABLE_Margin_Bottom;
			}
			set
			{
				m_TABLE_Margin_Bottom = value;
				m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.ParagraphMargins);
			}
		}

		// Code Spacing
		public float pre_Margin_Top
		{
			get
			{
				return m_PRE_Margin_Top;
			}
			set
			{
				// Code-block spacing is stored under the pre_top and pre_bottom attributes.
				m_PRE_Margin_Top = value;
				m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.ParagraphMargins);
			}
		}
		public float pre_Margin_Bottom
		{
			get
			{
				return m_PRE_Margin_Bottom;
			}
			set
			{
				m_PRE_Margin_Bottom = value;
				m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.ParagraphMargins);
			}
		}

		// Rule Spacing
		public float hr_Margin_Top
		{
			get
			{
				return m_HR_Margin_Top;
			}
			set
			{
				// The Xml setter applies the hr attributes last, so any earlier failure leaves
				// rule spacing untouched.
				m_HR_Margin_Top = value;
				m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.ParagraphMargins);
			}
		}
		public float hr_Margin_Bottom
		{
			get
			{
				return m_HR_Margin_Bottom;
			}
			set
			{
				m_HR_Margin_Bottom = value;
				// As with every setter here, the event carries only the ParagraphMargins kind and
				// not which margin changed, so listeners have to reread the values they depend on.
				m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.ParagraphMargins);
			}
		}

	}
}
