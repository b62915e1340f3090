/*
 * Reads the style settings block embedded in a document string and copies them into public fields:
 * body font size, text and heading fonts, heading color and sizes, numbering options for sections,
 * equations, figures and tables, and per-element paragraph margins. The constructor creates the
 * numbering and page-layout objects that parse writes into. parse cuts out the text from
 * <s4s_style> through </s4s_style>, loads it as XML and walks the root's direct children by name.
 * An absent attribute leaves the current value unchanged. Any exception ends parsing silently, and
 * whatever was already assigned stays.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.Collections;
using System.Xml;

namespace CSS
{
    public class C_CSS_Style_Manager
    {
	    /// <summary>
	    /// Numbering options for sections, equations, figures and tables. The constructor creates
	    /// it, and parse sets its members from the children of the numbering element.
	    /// </summary>
	    public CNumberingSettings NumberingSettings;
	    /// <summary>
	    /// Body font size, replaced by the s attribute of the body element. A value written with a
	    /// dot as decimal point is accepted under any culture, because parse swaps the dot for the
	    /// current separator first.
	    /// </summary>
	    public float Font_Size = 12;
	    /// <summary>
	    /// Receives the paragraph_margins definitions and the heading color. It is created in the
	    /// constructor so that parse can write into its members directly.
	    /// </summary>
	    public MathEdit.CPageLayout m_PageLayout;
	    /// <summary>
	    /// parse leaves this field untouched.
	    /// </summary>
	    public bool SectionNumbering = true;
	    /// <summary>
	    /// Heading sizes for h1 through h6, each replaced by the matching attribute of the headings
	    /// element. A value that is not an integer throws, and the catch in parse then stops all
	    /// remaining parsing.
	    /// </summary>
	    public int H1_Size = 140;
	    public int H2_Size = 130;
	    public int H3_Size = 120;
	    public int H4_Size = 110;
	    public int H5_Size = 100;
	    public int H6_Size = 100;
	    /// <summary>
	    /// Font lists in CSS font-family form. Text_Font and Heading_Font are replaced by the f
	    /// attribute of the text and headings elements. parse leaves Math_Fonts as declared.
	    /// </summary>
	    public string Text_Font = "Verdana, Arial, Helvetica, sans-serif";
	    public string Heading_Font = "Verdana, Arial, Helvetica, sans-serif";
	    public string Math_Fonts = "\"Times New Roman\",times,CMSY10, CMEX10, Symbol";
        /// <summary>
        /// Creates the two objects that parse writes into. parse dereferences both without checking
        /// for null.
        /// </summary>
        public C_CSS_Style_Manager()
        {
            NumberingSettings = new CNumberingSettings();
            m_PageLayout = new MathEdit.CPageLayout();
        }

        /// <summary>
        /// Only the first start tag and the first end tag in data are used, and text outside them
        /// is ignored. If either tag is missing, no field changes. The method returns nothing; all
        /// results land in the fields.
        /// </summary>
        public void parse(string data)
        {
            // Maps margin type names to the case labels of the switch below: type "H2" gives 3 and
            // updates m_H2. The lookup is case-sensitive, so "h2" finds nothing and that def is
            // skipped. Capacity 22 with load factor 0.5 fits these 11 keys.
            Hashtable table = new Hashtable(22,(float) 0.5f  );
            table.Add("P",0);
            table.Add("LI",1);
            table.Add("H1",2);
            table.Add("H2",3);
            table.Add("H3",4);
            table.Add("H4",5);
            table.Add("H5",6);
            table.Add("H6",7);
            table.Add("TABLE",8);
            table.Add("PRE",9);
            table.Add("HR",10);
            string sData = "";
            XmlDocument doc;
            int indice_inicio = 0;
            int indice_fin = 0;
            try
            {
                // If the end tag comes before the start tag, the length computed below is
                // negative. Substring then throws, and the catch ends parsing with no change.
                indice_inicio = data.IndexOf("<s4s_style>",0,data.Length);
                indice_fin = data.IndexOf("</s4s_style>",0,data.Length);
                if(indice_inicio != -1 && indice_fin != -1 )
                {
                    // 12 is the length of "</s4s_style>", so the cut includes the closing tag and
                    // LoadXml gets a complete element. Example: a start at 5 and an end tag at 40
                    // give Substring(5, 47).
                    indice_fin+=12;
                    sData = data.Substring( indice_inicio , indice_fin-indice_inicio );
                    
                    doc = new XmlDocument();
                    // With no resolver, LoadXml does not fetch external DTDs or entities that the
                    // fragment references.
                    doc.XmlResolver = null;
                    doc.LoadXml(sData);

                    // The root is the s4s_style element itself. Only its direct children are
                    // examined, by exact, case-sensitive name, and unknown names are ignored. A
                    // later child with the same name overwrites the results of an earlier one.
                    XmlNode doc_Root = doc.DocumentElement;
                    if(doc_Root.HasChildNodes)
                    {
                        XmlNodeList doc1_ChildNodes = doc_Root.ChildNodes;
                        int iNodes = doc1_ChildNodes.Count;

                        for (int i = 0; i < iNodes; i++)
                        {
                            XmlNode node = doc1_ChildNodes.Item(i);
                            XmlNode attribute;
                            if(node.Name == "body")
                            {			
						        // GetNamedItem with an empty namespace URI matches only an
						        // attribute that has no namespace.
						        attribute = node.Attributes.GetNamedItem("s","");

						        if(attribute!=null)
						        {
                                    string caux = "";
							        caux = attribute.Value;
							        caux = caux.Replace(".",System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
                                    // A value that still fails to parse throws, and the catch then
                                    // stops all later children from being read.
                                    Font_Size = (float) Convert.ToDouble( caux );
						        }
                            }
                            else if (node.Name == "numbering")
                            {
                                // Each child of numbering is tested against all four names in
                                // turn. A child with any other name is skipped.
                                if(node.HasChildNodes)
                                {
                                    for (int k = 0; k < node.ChildNodes.Count; k++)
                                    {
                                        XmlNode attr_numbering;
                                        XmlNode node1 = node.ChildNodes[k];

                                        if(node1 != null)
                                        {
                                            if(node1.Name == "sections")
                                            {
                                                if(node1.Attributes != null)
												{
													attr_numbering = (XmlNode) node1.Attributes.GetNamedItem("active");
                                                 
                                                    if(attr_numbering != null)
                                                        NumberingSettings.Sections.m_Active = Convert.ToBoolean(attr_numbering.Value);
												}
											}
						
											if(node1.Name == "equations")
											{
												if(node1.Attributes != null)
												{
													// For equations only the schema attribute is read;
													// active and label are not read here.
													attr_numbering = (XmlNode) node1.Attributes.GetNamedItem("schema");
                                                            
                                                    if(attr_numbering != null)
                                                    {
                                                        string Schema = "";
                                                        Schema = attr_numbering.Value;

                                                        // Only a value that Trim and ToUpper turn into
                                                        // "SECTION" selects section numbering. Any other
                                                        // value, including an empty one, falls back to
                                                        // simple.
                                                        if(Schema.Trim().ToUpper() == "SECTION")
                                                        {
                                                            NumberingSettings.Equations.m_NumberSchema = enum_NumberingSchema.section;
                                                        }
                                                        else
                                                        {
                                                            NumberingSettings.Equations.m_NumberSchema = enum_NumberingSchema.simple;
                                                        }
                                                    }
												}
						
											}
					
											if(node1.Name == "figures")
											{
												if(node1.Attributes != null)
												{
													// Figures read active, label and schema
													// independently, so a missing attribute leaves only
													// its own setting unchanged.
													attr_numbering = (XmlNode) node1.Attributes.GetNamedItem("active");
                                                    if(attr_numbering != null)
                                                        NumberingSettings.Figures.m_Active = Convert.ToBoolean(attr_numbering.Value);            

                                                    attr_numbering = (XmlNode) node1.Attributes.GetNamedItem("label");
                                                    if(attr_numbering != null)
                                                        NumberingSettings.Figures.m_Label = attr_numbering.Value;
             
                                                    attr_numbering = (XmlNode) node1.Attributes.GetNamedItem("schema");
                                                            
                                                    if(attr_numbering != null)
                                                    {
                                                        string Schema = "";
                                                        Schema = attr_numbering.Value;

                                                        if(Schema.Trim().ToUpper() == "SECTION")
                                                        {
                                                            NumberingSettings.Figures.m_NumberSchema = enum_NumberingSchema.section;
                                                        }
                                                        else
                                                        {
                                                            NumberingSettings.Figures.m_NumberSchema = enum_NumberingSchema.simple;
                                                        }
                                                    }
												}						
											}	
					
											// Tables follow the same three-attribute rules as
											// figures.
											if(node1.Name == "tables")
											{
												if(node1.Attributes != null)
												{
													attr_numbering = (XmlNode) node1.Attributes.GetNamedItem("active");
                                                    if(attr_numbering != null)
                                                        NumberingSettings.Tables.m_Active = Convert.ToBoolean(attr_numbering.Value);            

                                                    attr_numbering = (XmlNode) node1.Attributes.GetNamedItem("label");
                                                    if(attr_numbering != null)
                                                        NumberingSettings.Tables.m_Label = attr_numbering.Value;
             
                                                    attr_numbering = (XmlNode) node1.Attributes.GetNamedItem("schema");
                                                            
                                                    if(attr_numbering != null)
                                                    {
                                                        string Schema = "";
                                                        Schema = attr_numbering.Value;

                                                        if(Schema.Trim().ToUpper() == "SECTION")
                                                        {
                                                            NumberingSettings.Tables.m_NumberSchema = enum_NumberingSchema.section;
                                                        }
                                                        else
                                                        {
                                                            NumberingSettings.Tables.m_NumberSchema = enum_NumberingSchema.simple;
                                                        }
                                                    }
												}						
											}	
                                            
                                        }
                                    }
                                }
                            }
                             else if(node.Name == "text")
					        {			
						        // The f attribute replaces the whole text font list as one string.
						        attribute=node.Attributes.GetNamedItem("f","");

						        if(attribute!=null)
						        {
							        Text_Font=attribute.Value;
						        }
					        }
                            else if(node.Name == "paragraph_margins")
					        {
                                // Each def child sets the top and bottom margins for one element
                                // type. Children with other names, and text nodes (whose
                                // Attributes is null), are skipped.
                                for (int j = 0; j < node.ChildNodes.Count; j++)
						        {
							        // These are reset for every def. A def lacking t or b
							        // therefore writes an empty string over that margin instead of
							        // keeping the old value.
							        string cType="",cTop="",cBottom="";
                                    XmlNode node1 = node.ChildNodes[j];
							        if ((node1 != null) && (node1.Name == "def") && (node1.Attributes != null))
							        {
                                        // A def counts only when it has exactly three attributes.
                                        // One with an extra attribute or a missing one is skipped
                                        // whole.
                                        if(node1.Attributes.Count == 3)
									    {
                                            attribute = node1.Attributes.GetNamedItem("type");
											// An absent or empty type skips the def; t and b are
											// read only once the type is known.
											if(attribute != null)
												if (attribute.Value.Length >0)
												{	cType=attribute.Value;
													attribute = node1.Attributes.GetNamedItem("t");
													if(attribute != null)
														if (attribute.Value.Length >0)
															cTop=attribute.Value;

													attribute = node1.Attributes.GetNamedItem("b");
													if(attribute != null)
														if (attribute.Value.Length >0)
															cBottom=attribute.Value;

													// The Hashtable returns null for a type not in the
													// table, such as lower-case "p". The def is then
													// skipped instead of the int cast throwing.
													object value = table[cType];
													if (value != null)
													switch((int) value)
													{
														// Margins are kept as the raw attribute strings; no
														// unit or number check is made here.
														case 0: m_PageLayout.m_Paragraph.sMargin_Top=cTop;	
															m_PageLayout.m_Paragraph.sMargin_Bottom=cBottom;
															break;
														case 1: m_PageLayout.m_ListItem.sMargin_Top=cTop;	
															m_PageLayout.m_ListItem.sMargin_Bottom=cBottom;
															break;
														case 2: m_PageLayout.m_H1.sMargin_Top=cTop;	
															m_PageLayout.m_H1.sMargin_Bottom=cBottom;
															break;
														case 3: m_PageLayout.m_H2.sMargin_Top=cTop;	
															m_PageLayout.m_H2.sMargin_Bottom=cBottom;
															break;
														case 4: m_PageLayout.m_H3.sMargin_Top=cTop;	
															m_PageLayout.m_H3.sMargin_Bottom=cBottom;
															break;
														case 5: m_PageLayout.m_H4.sMargin_Top=cTop;	
															m_PageLayout.m_H4.sMargin_Bottom=cBottom;
															break;
														case 6: m_PageLayout.m_H5.sMargin_Top=cTop;	
															m_PageLayout.m_H5.sMargin_Bottom=cBottom;
															break;
														case 7: m_PageLayout.m_H6.sMargin_Top=cTop;	
															m_PageLayout.m_H6.sMargin_Bottom=cBottom;
															break;
														case 8: m_PageLayout.m_TABLE.sMargin_Top=cTop;	
															m_PageLayout.m_TABLE.sMargin_Bottom=cBottom;
															break;
														case 9: m_PageLayout.m_PRE.sMargin_Top=cTop;	
															m_PageLayout.m_PRE.sMargin_Bottom=cBottom;
															break;
														case 10: m_PageLayout.m_HR.sMargin_Top=cTop;	
															m_PageLayout.m_HR.sMargin_Bottom=cBottom;
															break;

													}
                                                }
							        }
						        } 
                            }
                                }
                            else if(node.Name == "headings")
					        {			
						        // The headings attributes are read in order f, c, h1 to h6. Each
						        // absent attribute keeps its current value.
						        attribute=node.Attributes.GetNamedItem("f","");
						        if(attribute!=null)
						        {
							        Heading_Font=attribute.Value;
						        }
						
						    // The c value is copied as given into the page layout's heading color.
						    attribute=node.Attributes.GetNamedItem("c","");
						        if(attribute!=null)
						        {
							        m_PageLayout.sSectionHeading_Color=  attribute.Value ;
						        }

						        // If h3 fails to convert, h1 and h2 keep their new values while h3
						        // to h6 keep their old ones, because the exception leaves this
						        // loop.
						        attribute=node.Attributes.GetNamedItem("h1","");
						        if(attribute!=null)
						        {
							        H1_Size= Convert.ToInt32( attribute.Value );
						        }

						        attribute=node.Attributes.GetNamedItem("h2","");
						        if(attribute!=null)
						        {
                                    H2_Size = Convert.ToInt32(attribute.Value);
						        }

						        attribute=node.Attributes.GetNamedItem("h3","");
						        if(attribute!=null)
						        {
							        H3_Size= Convert.ToInt32( attribute.Value );
						        }

						        attribute=node.Attributes.GetNamedItem("h4","");
						        if(attribute!=null)
						        {
							        H4_Size= Convert.ToInt32( attribute.Value );
						        }

						        attribute=node.Attributes.GetNamedItem("h5","");
						        if(attribute!=null)
						        {
                                    H5_Size = Convert.ToInt32(attribute.Value);
						        }

						        attribute=node.Attributes.GetNamedItem("h6","");
						        if(attribute!=null)
						        {
							        H6_Size= Convert.ToInt32( attribute.Value );
						        }

					        } 
                        }
                    }
                }
                 } catch
            {
            }
        }
    }
}
