/*
 * Keeps four page margins, each 50 by default, and serializes them as the left, right, top and
 * bottom attributes of a PageMargins element. get_Xml writes all four when given no reference, or
 * only those that differ from a reference object, returning "" when none differ. The Xml setter
 * reads the attributes back through the properties. Every setter notifies the owning
 * document-properties object with the PageMargins flag.
 */
using System;
using System.Xml;


namespace Garlanix.SciWriter_DocumentProperties
{
	public class CPageMargins 
	{
        /// <summary>
        /// Each setter calls FireEvent on this object, so it must be non-null before any setter or
        /// the Xml setter runs.
        /// </summary>
        private CSciWriter_DocumentProperties m_DocumentProperties;

        /// <summary>
        /// Defaults only; difference output compares against the reference object's current values,
        /// not these numbers.
        /// </summary>
        int m_Margin_Left = 50;
        int m_Margin_Right = 50;
        int m_Margin_Top = 50;
        int m_Margin_Bottom = 50;

        public CPageMargins(CSciWriter_DocumentProperties DocumentProperties)
        {
            m_DocumentProperties = DocumentProperties;

        }

        public string get_Xml_for_Storage(CPageMargins PageMargins_REF)
        {
            return get_Xml(PageMargins_REF);
        }

        /// <summary>
        /// Example: a reference with all margins at 50 and this object with top at 80 gives a
        /// PageMargins element with only top="80"; if all four match, or an exception occurs, the
        /// result is "".
        /// </summary>
        public string get_Xml(CPageMargins PageMargins_REF)
        {
            string XmlString = "";
            try
            {
                XmlDocument Doc = new XmlDocument();
                XmlNode Parent = Doc.CreateNode(XmlNodeType.Element, "PageMargins", "");
                XmlAttribute Attribute;

                if (PageMargins_REF == null || PageMargins_REF.Margin_Left != Margin_Left)
                {
                    Attribute = Doc.CreateAttribute("", "left", "");
                    Attribute.Value = Margin_Left.ToString();
                    Parent.Attributes.Append(Attribute);
                }

                if (PageMargins_REF == null || PageMargins_REF.Margin_Right != Margin_Right)
                {
                    Attribute = Doc.CreateAttribute("", "right", "");
                    Attribute.Value = Margin_Right.ToString();
                    Parent.Attributes.Append(Attribute);
                }

                if (PageMargins_REF == null || PageMargins_REF.Margin_Top != Margin_Top)
                {
                    Attribute = Doc.CreateAttribute("", "top", "");
                    Attribute.Value = Margin_Top.ToString();
                    Parent.Attributes.Append(Attribute);
                }

                if (PageMargins_REF == null || PageMargins_REF.Margin_Bottom != Margin_Bottom)
                {
                    Attribute = Doc.CreateAttribute("", "bottom", "");
                    Attribute.Value = Margin_Bottom.ToString();
                    Parent.Attributes.Append(Attribute);
                }

                Doc.AppendChild(Parent);
                XmlString = Doc.OuterXml;

                //if we are subtracting (PageMargins_REF!=null) and nothing is changed - dont save this block
                if (PageMargins_REF != null && Doc.DocumentElement != null && Doc.DocumentElement.Attributes.Count == 0)
                    XmlString = "";
            }
            catch { }

            return XmlString;
        }

        /// <summary>
        /// The setter keeps current values for missing attributes, and each applied attribute goes
        /// through its property, so a load can fire up to four PageMargins events; there is no
        /// range check, so negatives are accepted.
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
                    Doc.XmlResolver = null;
                    // Malformed XML throws here and the catch leaves all margins unchanged; the
                    // null resolver stops external references from being fetched.
                    Doc.LoadXml(Content);

                    XmlNode Parent = Doc.DocumentElement;
                    XmlNode Attribute;

                    Attribute = Parent.Attributes.GetNamedItem("left", "");
                    if (Attribute != null)
                    {
                        // Attributes are read in the order left, right, top, bottom; non-numeric
                        // text makes Convert.ToInt32 throw, so margins already read stay applied
                        // and later ones are skipped.
                        Margin_Left = Convert.ToInt32(Attribute.Value);
                    }

                    Attribute = Parent.Attributes.GetNamedItem("right", "");
                    if (Attribute != null)
                    {
                        Margin_Right = Convert.ToInt32(Attribute.Value);
                    }

                    Attribute = Parent.Attributes.GetNamedItem("top", "");
                    if (Attribute != null)
                    {
                        Margin_Top = Convert.ToInt32(Attribute.Value);
                    }

                    Attribute = Parent.Attributes.GetNamedItem("bottom", "");
                    if (Attribute != null)
                    {
                        Margin_Bottom = Convert.ToInt32(Attribute.Value);
                    }
                }
                catch { }
            }
        }
		#region Properties

        /// <summary>
        /// The setter fires the change event on every assignment, even when the value is unchanged.
        /// </summary>
        public int Margin_Left
		{
			get
			{
				return m_Margin_Left;
			}
			set
			{
                m_Margin_Left = value;
                m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.PageMargins);
			}
		}

        public int Margin_Top
        {
            get
            {
                return m_Margin_Top;
            }
            set
            {
                m_Margin_Top = value;
                m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.PageMargins);
            }
        }

        public int Margin_Right
        {
            get
            {
                return m_Margin_Right;
            }
            set
            {
                m_Margin_Right = value;
                m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.PageMargins);
            }
        }

        public int Margin_Bottom
        {
            get
            {
                return m_Margin_Bottom;
            }
            set
            {
                m_Margin_Bottom = value;
                m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.PageMargins);
            }
        }


        #endregion Properties		
	}
}
