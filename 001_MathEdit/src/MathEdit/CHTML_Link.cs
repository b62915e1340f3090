/*
 * Holds the attributes of an HTML hyperlink or link target and classifies the link. The XML
 * constructor copies the node's attributes, turning a target="_blank" into an onclick handler that
 * opens a new window. The href, name and LinkType accessors read the "href" and "id" entries of
 * that list. clone copies the attribute list into a new link object.
 */
using System;
using System.Xml;

namespace MathEdit
{
	///<summary>
	/// Unterstützung für HTML Hyperlinks in Stil des HTML-Tags:
	/// <![CDATA[  <a href="this.srcElement.rel">this.selectedChildNoDeep.value</a> ]]>
	/// Beim Schreiben in die RTF-Datei dürfen keine weiteren Klammern verwendet werden
	/// wie z.B. (,{, etc. Dieses Problem wird durch ein Codieren und anschliessend 
	/// durch ein Decodieren gelöst.
	///</summary>
	public class CHTML_Link
	{
		public Node.CAttributeList m_attributes = null;

		///<summary>
		/// Initialisiert ein Hyperlink-Objekt
		///</summary>
		public CHTML_Link(System.Xml.XmlNode XMLNode)
		{
			if (XMLNode != null)
			{
				if (XMLNode.Attributes != null)
				{							
					int nAttributes = XMLNode.Attributes.Count;
					if( nAttributes > 0 )
					{
						m_attributes = new Node.CAttributeList();
					}															
					for(int j=0; j<nAttributes; j++)  
					{
						try
						{
							string attName = "";
							string attVal = "";
							attName = XMLNode.Attributes[j].Name.ToString();
							attVal = XMLNode.Attributes[j].Value.ToString();
							if (attName.Length > 0 && attName.Trim().ToUpper() == "TARGET")
							{
								try
								{
									if (attVal.Trim().ToUpper()=="_BLANK")
									{
										m_attributes.setAttribute("onclick", "window.open(this.href,'_blank');return false;");
									}
								}
								catch{}
							}
							else
							{
								m_attributes.setAttribute(attName, attVal);
							}
						}
						catch{}
					}
				}
			}
		}

		///<summary>
		/// Initialisiert ein Hyperlink-Objekt
		///</summary>
		public CHTML_Link()
		{
		}

		///<summary>
		/// Liefert true wenn ein Linktarget vorliegt
		/// d.h. Attribut "id" vorhanden
		/// sonst false
		///</summary>
		public bool isTarget()
		{
			try
			{
				if (m_attributes != null)
				{
					Node.CAttribute attribute = m_attributes.getNamedAttribute("id");
					if (attribute != null)
					{
						string val = "";
						val = attribute.val;
						if (val.Length > 0)
						{
							return true;
						}
					}
				}
			}
			catch{}
			return false;
		}

		///<summary>
		/// Liefert den String des Attributes "href"
		///</summary>
		public string href
		{
			get
			{
				string val = "";
				try
				{
					if (m_attributes!=null)
					{
						Node.CAttribute attribute = null;
						attribute = m_attributes.getNamedAttribute("href");
						if (attribute!=null)
						{
							val = attribute.val;
						}
					}
				}
				catch
				{
					val = "";
				}
				return val;
			}
		}

		///<summary>
		/// Liefert oder setzt das Attribut "id"
		///</summary>
		public string name
		{
			get
			{
				string name = "";
				try
				{
					if (m_attributes!=null)
					{
						Node.CAttribute attribute = null;
						attribute = m_attributes.getNamedAttribute("id");
						if (attribute!=null)
						{
							name = attribute.val;
						}
					}
				}
				catch
				{
					name = "";
				}
				return name;
			}
			// A non-empty value creates the list if needed and sets "id". An empty value removes
			// "id". A null value throws on Length, which is caught, so nothing changes.
			set
			{
				try
				{
					string name = "";
					name = value;
					if (name.Length > 0)
					{					
						if (m_attributes==null)
						{
							m_attributes = new Node.CAttributeList();
						}
						m_attributes.setAttribute("id", name);
					}
					else
					{
						if (m_attributes!=null)
						{
							Node.CAttribute attribute = null;
							attribute = m_attributes.getNamedAttribute("id");
							if (attribute!=null)
							{
								m_attributes.deleteAttribute(attribute);
							}
						}
					}
				}
				catch{}
			}
		}
		
		///<summary>
		/// Liefert den Typ des Hyperlinks
		///</summary>
		public enum_LinkType LinkType
		{
			// A non-empty id wins over href. An href that is empty or does not start with '#' is a
			// plain hyperlink.
			get
			{
				enum_LinkType l = enum_LinkType.hyperlink;
				if (isTarget())
				{
					l = enum_LinkType.linktarget;
				}
				else
				{
					string s = "";
					s = href;
					if (s.Length > 0)
					{
						if (s[0] != '#')
						{
							l = enum_LinkType.hyperlink;
						}
						else
						{
							// A '#' link counts as extended only when its first dot is past index
							// 4 and every character between '#' and the dot is uppercase. Example:
							// "#SECTION.2" has its dot at 8 with an all-uppercase prefix, so it
							// becomes section_link. "#ABC.1" has its dot at 4, so it becomes
							// document_link.
							bool bExtendedHashLink = false;
							int iDot = 0;
							iDot = s.IndexOf(".");
							if (iDot>4)
							{
								bExtendedHashLink = true;
								for (int i = 1; i < iDot; i ++)
								{
									if (!Char.IsUpper(s[i]))
									{
										bExtendedHashLink = false;
									}
								}
							}										
							if (bExtendedHashLink)
							{
								if (s.StartsWith("#SECTION.", StringComparison.Ordinal))
								{
									l = enum_LinkType.section_link;
								}
								else if (s.StartsWith("#BIBITEM.", StringComparison.Ordinal))
								{
									l = enum_LinkType.bibitem_link;
								}
								else if (s.StartsWith("#FOOTNOTE.", StringComparison.Ordinal))
								{
									l = enum_LinkType.footnote_link;
								}
								else if (s.StartsWith("#TABLE.", StringComparison.Ordinal))
								{
									l = enum_LinkType.table_link;
								}
								else if (s.StartsWith("#FIGURE.", StringComparison.Ordinal))
								{
									l = enum_LinkType.figure_link;
								}
								else if (s.StartsWith("#EQUATION.", StringComparison.Ordinal))
								{
									l = enum_LinkType.equation_link;
								}
								else if (s.StartsWith("#MARKER.", StringComparison.Ordinal))
								{
									l = enum_LinkType.document_link;
								}
								else
								{
									// Any other all-uppercase prefix, such as "#THEOREM.3", is
									// classed as a theorem link.
									l = enum_LinkType.theorem_link;
								}
							}
							else
							{
								l = enum_LinkType.document_link;
							}
						}
					}
				}
				return l;
			}
		}

		///<summary>
		/// Erstellt ein untiefen-Kopie dieses Objektes mit Instanzierung der 
		/// Attribute-Liste
		///</summary>
		public CHTML_Link clone()
		{
			CHTML_Link link = new CHTML_Link();
			if (m_attributes!=null)
			{
				link.m_attributes = new Node.CAttributeList();
				m_attributes.copyTo(link.m_attributes);
			}
			return link;
		}
	}
}
