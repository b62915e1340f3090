/*
 * Holds the heading typography of a document (a main font, a comma-separated list of fallback
 * fonts, a colour and six relative sizes for H1 to H6) and moves it to and from one Headings XML
 * element. get_Xml writes a full snapshot when given no reference object, or only the values that
 * differ from a reference object. The Xml setter merges attributes back into the current values.
 * Public setters report each change to the owning document-properties object through FireEvent
 * with the Headings flag. Font_Families_CSS joins the two font strings into a CSS font-family
 * list.
 */
using System;
using System.Diagnostics;
using System.Xml;
using System.Drawing;


namespace Garlanix.SciWriter_DocumentProperties
{
	public class CHeadings 
	{
        /// <summary>
        /// Each public setter calls FireEvent on this object, so it must be non-null before any
        /// setter runs, including the ones the Xml setter uses.
        /// </summary>
        private CSciWriter_DocumentProperties m_DocumentProperties;

        

        string		m_Font				= "Times New Roman";
        string      m_Font_Alternative  = "times";//alternatives of fonts to be used if Font-Name in inaccessible 
        Color		m_Color				= Color.SteelBlue;
		/// <summary>
		/// Heading sizes in percent, falling by 10 from H1 to H6; the size setters keep them at 100
		/// or more, but the Xml setter writes these fields directly.
		/// </summary>
		int			m_H1_RelSize			= 160;
		int			m_H2_RelSize			= 150;
		int			m_H3_RelSize			= 140;
		int			m_H4_RelSize			= 130;
		int			m_H5_RelSize			= 120;
		int			m_H6_RelSize			= 110;

		
		
        public CHeadings(CSciWriter_DocumentProperties DocumentProperties)
        {
            m_DocumentProperties = DocumentProperties;

        }

        /// <summary>
        /// Passes straight to get_Xml, so stored output follows the same full-or-difference rule.
        /// </summary>
        public string get_Xml_for_Storage(CHeadings Headings_REF)
        {
            return get_Xml(Headings_REF);
        }

        /// <summary>
        /// A null reference writes every attribute; a non-null reference writes only values that
        /// differ from it, and the result is "" when nothing differs or when an exception occurs.
        /// </summary>
        public string get_Xml(CHeadings Headings_REF)
        {
            string XmlString="";
            try
            {
                XmlDocument Doc = new XmlDocument();
                XmlNode Parent = Doc.CreateNode(XmlNodeType.Element, "Headings", "");
                XmlAttribute Attribute;

                // A null reference forces each block to write its attribute, which is how the Xml
                // getter gets a full snapshot.
                if (Headings_REF == null || Headings_REF.Font_Family != Font_Family)
                {
                    Attribute = Doc.CreateAttribute("", "fontFamily", "");
                    Attribute.Value = Font_Family;
                    Parent.Attributes.Append(Attribute);
                }

                if (Headings_REF == null || Headings_REF.Font_Family_Alternatives != Font_Family_Alternatives)
                {
                    Attribute = Doc.CreateAttribute("", "fontFamily_alt", "");
                    Attribute.Value = m_Font_Alternative;
                    Parent.Attributes.Append(Attribute);
                }

                // Example: a reference still at 160 and this object at 170 gives
                // fontSize_H1="170", while blocks whose values match stay silent.
                if (Headings_REF == null || Headings_REF.Font_Size_H1 != Font_Size_H1)
                {
                    Attribute = Doc.CreateAttribute("", "fontSize_H1", "");
                    Attribute.Value = Font_Size_H1.ToString();
                    Parent.Attributes.Append(Attribute);
                }

                if (Headings_REF == null || Headings_REF.Font_Size_H2 != Font_Size_H2)
                {
                    Attribute = Doc.CreateAttribute("", "fontSize_H2", "");
                    Attribute.Value = Font_Size_H2.ToString();
                    Parent.Attributes.Append(Attribute);
                }

                if (Headings_REF == null || Headings_REF.Font_Size_H3 != Font_Size_H3)
                {
                    Attribute = Doc.CreateAttribute("", "fontSize_H3", "");
                    Attribute.Value = Font_Size_H3.ToString();
                    Parent.Attributes.Append(Attribute);
                }

                if (Headings_REF == null || Headings_REF.Font_Size_H4 != Font_Size_H4)
                {
                    Attribute = Doc.CreateAttribute("", "fontSize_H4", "");
                    Attribute.Value = Font_Size_H4.ToString();
                    Parent.Attributes.Append(Attribute);
                }

                if (Headings_REF == null || Headings_REF.Font_Size_H5 != Font_Size_H5)
                {
                    Attribute = Doc.CreateAttribute("", "fontSize_H5", "");
                    Attribute.Value = Font_Size_H5.ToString();
                    Parent.Attributes.Append(Attribute);
                }

                if (Headings_REF == null || Headings_REF.Font_Size_H6 != Font_Size_H6)
                {
                    Attribute = Doc.CreateAttribute("", "fontSize_H6", "");
                    Attribute.Value = Font_Size_H6.ToString();
                    Parent.Attributes.Append(Attribute);
                }

                // System.Drawing.Color equality also compares name and known-colour state, so a
                // named colour and the same ARGB value built another way count as different and
                // are written.
                if (Headings_REF == null || Headings_REF.Text_Color != Text_Color)
                {
                    Attribute = Doc.CreateAttribute("", "color", "");
                    // The HTML colour string is read back with ColorTranslator.FromHtml in the Xml
                    // setter.
                    Attribute.Value = ColorTranslator.ToHtml(Text_Color);
                    Parent.Attributes.Append(Attribute);
                }

                // An element with no attributes still serializes as an empty Headings element,
                // which the next check drops in difference mode.
                Doc.AppendChild(Parent);
                XmlString = Doc.OuterXml;

                //if we are subtracting (Headings_REF!=null) and nothing is changed - dont save this block
                if (Headings_REF != null && Doc.DocumentElement!=null && Doc.DocumentElement.Attributes.Count == 0)
                    XmlString = "";
            }
            catch { }

            return XmlString;
        }

        /// <summary>
        /// The getter gives the full snapshot; the setter changes only the values whose attributes
        /// are present and keeps the rest.
        /// </summary>
        public string Xml
        {
            get
            {
                return get_Xml(null);
            }
            set
            {
                string Content = "";
                Content = value;
                try
                {
                    XmlDocument Doc = new XmlDocument();
                    // With no resolver, DTDs or external references in the input are not fetched.
                    Doc.XmlResolver = null;
                    // Malformed input throws here, and the catch leaves every value unchanged.
                    Doc.LoadXml(Content);

                    // The root element name is not checked; attributes are read from whatever root
                    // the string has.
                    XmlNode Parent = Doc.DocumentElement;
                    XmlNode Attribute;

                    Attribute = Parent.Attributes.GetNamedItem("fontFamily", "");
                    if (Attribute != null)
                    {
                        // Goes through the property, so this fires a Headings change event.
                        Font_Family = Attribute.Value;
                    }

                    Attribute = Parent.Attributes.GetNamedItem("fontFamily_alt", "");
                    if (Attribute != null)
                    {
                        m_Font_Alternative = Attribute.Value;
                    }

                    Attribute = Parent.Attributes.GetNamedItem("fontSize_H1", "");
                    if (Attribute != null)
                    {
                        // Sizes go straight to the fields, so values under 100 are accepted here
                        // and no event fires for them; non-numeric text makes Convert.ToInt32
                        // throw, and the catch then skips every later attribute while earlier ones
                        // stay applied.
                        m_H1_RelSize = Convert.ToInt32(Attribute.Value);
                    }

                    Attribute = Parent.Attributes.GetNamedItem("fontSize_H2", "");
                    if (Attribute != null)
                    {
                        m_H2_RelSize = Convert.ToInt32(Attribute.Value);
                    }

                    Attribute = Parent.Attributes.GetNamedItem("fontSize_H3", "");
                    if (Attribute != null)
                    {
                        m_H3_RelSize = Convert.ToInt32(Attribute.Value);
                    }

                    Attribute = Parent.Attributes.GetNamedItem("fontSize_H4", "");
                    if (Attribute != null)
                    {
                        m_H4_RelSize = Convert.ToInt32(Attribute.Value);
                    }

                    Attribute = Parent.Attributes.GetNamedItem("fontSize_H5", "");
                    if (Attribute != null)
                    {
                        m_H5_RelSize = Convert.ToInt32(Attribute.Value);
                    }

                    Attribute = Parent.Attributes.GetNamedItem("fontSize_H6", "");
                    if (Attribute != null)
                    {
                        m_H6_RelSize = Convert.ToInt32(Attribute.Value);
                    }

                    Attribute = Parent.Attributes.GetNamedItem("color", "");
                    if (Attribute != null)
                    {
                        // Goes through the property, so a further event may fire; an unparsable
                        // colour string ends the load at this point.
                        Text_Color = ColorTranslator.FromHtml(Attribute.Value);
                    }
                }
                catch { }
            }
        }
		#region Properties

        /// <summary>
        /// The setter fires the change event on every assignment, even when the value is the same.
        /// </summary>
        public string Font_Family
		{
			get
			{
				return m_Font;
			}
			set
			{
				m_Font = value;
                m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.Headings);
			}
		}


        public string Font_Family_Alternatives
        {
            get
            {
                return m_Font_Alternative;
            }
            set
            {
                m_Font_Alternative = value;
                m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.Headings);
            }
        }

        /// <summary>
        /// Returns the main font followed by each non-empty alternative, joined by commas, and
        /// wraps any name containing a space in double quotes; the defaults give "Times New Roman"
        /// in quotes, then a comma, then times.
        /// </summary>
        public string Font_Families_CSS
        {
            get
            {
                string Families="";
                try
                {
                    //Get Names
                    string F1 = Font_Family;
                    string F2 = Font_Family_Alternatives;

                    //Process first name
                    F1 = F1.Trim();
                    if (F1.IndexOf(" ", 0, F1.Length) != -1) F1 = "\"" + F1 + "\"";
                    Families = F1;

                    //Process all alternatives
                    string Temp = "";
                    F2 = F2.Trim();
                    if (F2.Length > 0)
                    {
                        // A count of 10 yields at most ten pieces; any commas after the ninth stay
                        // inside the last piece, which is then quoted whole if it holds a space.
                        string[] Names = F2.Split(",".ToCharArray(),10);
                        foreach (string Name in Names)
                        {
                            Temp = Name;
                            Temp = Temp.Trim();
                            // Quoting before the length check does no harm, because a trimmed
                            // empty piece has no space and is skipped below.
                            if (Temp.IndexOf(" ", 0, Temp.Length) != -1) Temp = "\"" + Temp + "\""; 

                            if (Temp.Length > 0)
                            {
                                Families += ",";
                                Families += Temp;
                            }
                        }
                    }
                }
                catch
                {
                }
                return Families;
            }
        }

		public Color Text_Color
		{
			get
			{
				return m_Color;
			}
			set
			{
				m_Color = value;
                m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.Headings);
			}
		}

		
		// Font-Size: <n>%;

		
		public int Font_Size_H1
		{
			get
			{
				return m_H1_RelSize;  
			}
			set
			{
                // Values under 100 are dropped silently with no event, so through this setter a
                // heading size never goes below 100.
                if (value >= 100)
                {
                    m_H1_RelSize = value;
                    m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.Headings);
                }
			}
		}

		
		public int Font_Size_H2
		{
			get
			{
				return m_H2_RelSize;
			}
			set
			{
                // Same floor of 100 as H1; the H3 to H6 setters repeat it.
                if (value >= 100)
                {
                    m_H2_RelSize = value;
                    m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.Headings);
                }
			}
		}

		
		public int Font_Size_H3
		{
			get
			{
				return m_H3_RelSize;
			}
			set
			{
                if (value >= 100)
                {
                    m_H3_RelSize = value;
                    m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.Headings);
                }
			}
		}

		
		public int Font_Size_H4
		{
			get
			{
				return m_H4_RelSize;
			}
			set
			{
                if (value >= 100)
                {
                    m_H4_RelSize = value;
                    m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.Headings);
                }
			}
		}

		
		public int Font_Size_H5
		{
			get
			{
				return m_H5_RelSize;
			}
			set
			{
                if (value >= 100)
                {
                    m_H5_RelSize = value;
                    m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.Headings);
                }
			}
		}

		
		public int Font_Size_H6
		{
			get
			{
				return m_H6_RelSize;
			}
			set
			{
                if (value >= 100)
                {
                    m_H6_RelSize = value;
                    m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.Headings);
                }
			}
		}
        #endregion Properties		
	}
}
