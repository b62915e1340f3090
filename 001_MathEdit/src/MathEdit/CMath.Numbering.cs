/*
 * Keeps numbering in a document-mode node tree in step with itself: Update_SectionNumbering resets
 * the theorem counters, walks every child of the root with fresh counters, then
 * DocumentStructure_SendEvent compares the collected structure nodes against the previous snapshot
 * and raises the structure-changed event. Update_CrossReferences walks the HTML body and rewrites
 * the text of link words from the numbers stored on the nodes they point to. When a text changes
 * length, the enclosing level-2 block is marked for re-rendering. Update_TableOfContents adds one
 * table row per numbered header. The fields m_StructureNodes, m_StructureNodes_Old and
 * m_StructureNumbers_Old carry the structure snapshot from one numbering run to the next.
 */
using System;
using System.Collections;
using System.Drawing.Drawing2D;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.XPath;

using MathEdit;
using MathEdit.Layout;
using MathEdit.Types;
using MathEdit.Node;
using Microsoft.Win32;

using AM;

namespace MathEdit
{
	/// <summary>
	/// Math Engine Class for Editing the displayed Mathematical Formulas.
	/// All changes in the formula where be placed in this class.
	/// </summary>
	public partial class CMath : CMath_Core
	{
		/// <summary>
		/// Updates the section numbers in the HTML table of contents.
		/// </summary>
		/// <param name="node">Rekursiv processed node starting with the root node.</param>
		/// <param name="tbodyNode">Generated table of contents.</param>
		/// <param name="nsmgr">Required for XPath expressions.</param>		
		public void Update_TableOfContents(CNode node, CNode tbodyNode, XmlNamespaceManager nsmgr)
		{
			string sSectionNumber = "";
			int nHeaderLevel = 0;
			
			bool bInsert = false;

			// Only h1 to h6 nodes that already carry an s4s_section_number attribute get a row;
			// any other node only passes the recursion on.
			if (node.mType.MathML_Type == enumType.h_h1 || 
				node.mType.MathML_Type == enumType.h_h2 ||
				node.mType.MathML_Type == enumType.h_h3 ||
				node.mType.MathML_Type == enumType.h_h4 ||
				node.mType.MathML_Type == enumType.h_h5 ||
				node.mType.MathML_Type == enumType.h_h6)
			{
				if (node.mAttributes != null)
				{
					CAttribute Att = node.mAttributes.getNamedAttribute("s4s_section_number");
					if (Att != null)
					{
						sSectionNumber = Att.val;
                        // The header level drives both the indentation below and the XPath tag
                        // name (h1 to h6) used to find the header again.
                        nHeaderLevel = node.HTML_HeaderLevel;

                        bInsert = true;
					}
				}
			}

			if (bInsert)
			{
				
				string s = "";
				string sSpaces = "";

				/* use four spaces for one section level */
				for (int i = 1; i < nHeaderLevel; i++)
				{
					// Character 160 is a non-breaking space, so the indent survives HTML
					// whitespace collapsing. A level-3 header with number "1.2.1" gets 8 of them,
					// then the number, then 2 more.
					sSpaces += Convert.ToChar(160);
					sSpaces += Convert.ToChar(160);
					sSpaces += Convert.ToChar(160);
					sSpaces += Convert.ToChar(160);
				}

				sSpaces += sSectionNumber;
				/* two additional spaces after the section number */
				sSpaces += Convert.ToChar(160);
				sSpaces += Convert.ToChar(160);

				string sID = getSectionID(node);
				

				CNode tdNode = null;
				// Despite the name, tdNode is a "tr" node; the cell built below is loaded into it
				// and the row is then appended to tbodyNode.
				tdNode = CreateNode("tr");
				
				
				CreateNode("td");
				
				s = "";
				// The wrapper root puts the serialized header into the XHTML namespace. The XPath
				// below uses the prefix "ns" from nsmgr, which must map to this same namespace or
				// no header is found.
				s += "<html xmlns=\"http://www.w3.org/1999/xhtml\">";
				s += "</html>";

				XmlDocument xmldoc = new XmlDocument();
				xmldoc.LoadXml(s);

				bool b = false;
				XmlNode n = xmldoc.DocumentElement;
				// Serializes the header node into xmldoc so that its children can be copied as XML
				// into the link.
				node.saveToXML(xmldoc, n, CORE_Entities, "UTF-8", "", ref b);
				
				

				XmlNode _td = xmldoc.CreateNode(XmlNodeType.Element, "td", CORE_HTMLNamespace);
				
				
				XmlText _tdSpaceTextNode = xmldoc.CreateTextNode(sSpaces);
				_td.AppendChild(_tdSpaceTextNode);

				XmlNode _tdLink = xmldoc.CreateNode(XmlNodeType.Element, "a", CORE_HTMLNamespace);
				
				
				sID = getSectionID(node);
				
				XmlAttribute _newAttr = xmldoc.CreateAttribute("href");
				_newAttr.Value = "#" + sID;
				_tdLink.Attributes.Append(_newAttr);
				
				/*** Delete the last section number span tag here ***/
				String sXPath = "";
				// For level 2 and id "sec3" this gives //ns:h2[@id='sec3'], the header just
				// serialized.
				sXPath = "//ns:h" + nHeaderLevel.ToString() + "[@id='" + sID + "']";
				XmlNode _section = xmldoc.SelectSingleNode(sXPath, nsmgr);
				if (_section != null)
				{
					if (_section.HasChildNodes)
					{
						// Each child is deep-cloned so the header in xmldoc stays intact. Any span
						// with class s4s-section-number is left out, because the number already
						// sits in the spaces text in front of the link.
						for (int i = _section.ChildNodes.Count, j = 0; j < i; j++)
						{
							XmlNode _child = _section.ChildNodes[j].CloneNode(true);
							bool m = true;
							if (_child.NodeType == XmlNodeType.Element && _child.Name == "span")
							{
								XmlNode _class = ((XmlElement) _child).Attributes.GetNamedItem("class", "");
								if (_class != null)
								{
									if (_class.Value == "s4s-section-number")
									{
										m = false;
									}
								}
							}

							if (m)
							{
								_tdLink.AppendChild(_child);
							}
						}
					}
				}
				
				/* Add the link to the table cell */
				_td.AppendChild(_tdLink);
				
				/* save the table node in the node tree */
				s = "";
				s += "<html xmlns=\"http://www.w3.org/1999/xhtml\">";
				s += "</html>";

				// LoadXml replaces the document content, but _td was created by xmldoc and still
				// belongs to it, so it can be appended without importing.
				xmldoc.LoadXml(s);
				xmldoc.DocumentElement.AppendChild(_td);
				
				// The td under the html wrapper becomes the content of the tr node and is
				// registered with the core type and ID tables.
				tdNode.loadFromXMLNode(xmldoc.DocumentElement, CORE_Types, CORE_IDList, CORE_MathMLEntityManager, true, null);
				tbodyNode.appendChild(tdNode);
			}
			
			
			/* No need to scan node if not a section */
			if (node.level < 2)
			{
				if (node.hasChildNodes())
				{
					CNodeList childList = node.getChildNodes();
					for (int i = 0; i < childList.Length; i++)
					{
						CNode _child = childList.getNodebyIndex(i);
						Update_TableOfContents(_child, tbodyNode, nsmgr);
					}
				}
			}
		}

		/// <summary>
		/// Auto numbering of sections and theorem environments.
		/// </summary>
		/// <returns>true when at least one number has been changed.</returns>
		public bool Update_CrossReferences()
		{
			bool bChanges = false;
			try
			{
				// Outside document mode nothing happens and false is returned. Because bChanges is
				// passed by ref, changes found before a swallowed exception are still reported.
				if (applicationMode == enumApplicationMode.Document)
				{
					CNode bodyNode = null;
					bodyNode = getHTMLBodyNode();
					if (bodyNode != null)
					{
						Update_CrossReferences(bodyNode, ref bChanges);
					}
				}
			}
			catch
			{
			}

			return bChanges;
		}

		/// <summary>
		/// Rewrites link texts depth-first. Numbers are read from attributes or from Theorem.Number
		/// on the linked node, and bChanges is set when any rewritten text changes length.
		/// </summary>
		private void Update_CrossReferences(CNode node, ref bool bChanges)
		{
			if (node != null)
			{
				bool bNumberChanged = false;

				try
				{
					/* Take care of links (references to other section, equations, theorem environments etc.) */
					if ((node.styleAttributes != null) &&
						(node.styleAttributes.link != null))
					{
						// Only these seven link kinds carry a number as their visible text; other
						// links are left alone but their children are still visited.
						if (node.styleAttributes.link.LinkType == enum_LinkType.equation_link ||
							node.styleAttributes.link.LinkType == enum_LinkType.section_link || 
							node.styleAttributes.link.LinkType == enum_LinkType.figure_link || 
							node.styleAttributes.link.LinkType == enum_LinkType.table_link || 
							node.styleAttributes.link.LinkType == enum_LinkType.bibitem_link || 
							node.styleAttributes.link.LinkType == enum_LinkType.footnote_link || 
							node.styleAttributes.link.LinkType == enum_LinkType.theorem_link)
						{
							string id = "";
							id = node.styleAttributes.link.href;
							if (id.Length > 0)
							{
								// Drops the leading character of the href, which is expected to be
								// "#", so "#eq5" becomes the ID "eq5".
								id = id.Substring(1, id.Length - 1);

								if (CORE_IDList.exists(id))
								{
									CNode refNode = null;
									refNode = CORE_IDList.getNode(id);

									if (refNode != null)
									{
										try
										{
											String sreplace = "";
											if (node.styleAttributes.link.LinkType == enum_LinkType.section_link)
											{
												if (refNode.mAttributes != null)
												{
													CAttribute att = null;
													att = refNode.mAttributes.getNamedAttribute("s4s_section_number");
													
													if (att != null)
													{
														sreplace = att.val;
														// The text is replaced only on s4s_word nodes and
														// only with a non-empty number. bNumberChanged, and
														// with it the re-render, is set only when the length
														// differs: "1.2" to "1.3" updates the text silently,
														// while "1.9" to "1.10" marks the block.
														if (node.mType.MathML_Type == enumType.s4s_word &&
															sreplace.Length > 0 &&
															sreplace != node.text &&
															node.text != sreplace)
														{
															if (node.text.Length != sreplace.Length)
															{
																bNumberChanged = true;
															}
															node.text = sreplace;
															Update_CrossReferences_SetBlockNode_RenderState(node, bNumberChanged);
														}
													}
												}
											}
											else if (node.styleAttributes.link.LinkType == enum_LinkType.bibitem_link)
											{
												// Bibliography entries are found as theorem-like
												// nodes; their number is used trimmed of surrounding
												// whitespace.
												if (refNode.isTheorem && refNode.Theorem != null)
												{
													string sNumber = "";
													sNumber = refNode.Theorem.Number;
													sNumber = sNumber.Trim();

													if (node.text != sNumber)
													{
														if (node.text.Length != sNumber.Length)
														{
															bNumberChanged = true;
														}
														node.text = sNumber;
														Update_CrossReferences_SetBlockNode_RenderState(node, bNumberChanged);
													}
												}
											}
											else if (node.styleAttributes.link.LinkType == enum_LinkType.footnote_link)
											{
												// Footnote targets are handled like bibliography
												// entries: the trimmed Theorem.Number becomes the
												// link text.
												if (refNode.isTheorem && refNode.Theorem != null)
												{
													string sNumber = "";
													sNumber = refNode.Theorem.Number;
													sNumber = sNumber.Trim();

													if (node.text != sNumber)
													{
														if (node.text.Length != sNumber.Length)
														{
															bNumberChanged = true;
														}
														node.text = sNumber;
														Update_CrossReferences_SetBlockNode_RenderState(node, bNumberChanged);
													}
												}
											}

											else if (node.styleAttributes.link.LinkType == enum_LinkType.theorem_link)
											{
												if (refNode.isTheorem && refNode.Theorem != null)
												{
													string sNumber = "";
																										
													sNumber = refNode.Theorem.Number;
													if (sNumber.Length > 0)
													{
														// One trailing non-digit is cut, so "3.2." becomes
														// "3.2"; an empty number shows as "?" so the link
														// never becomes empty.
														if (!Char.IsDigit(sNumber[sNumber.Length-1]))
														{
															sNumber = sNumber.Substring(0, sNumber.Length - 1);																
														}												
													}
													else  sNumber = "?";
													

													if (node.text != sNumber)
													{
														if (node.text.Length != sNumber.Length)
														{
															bNumberChanged = true;
														}
														node.text = sNumber;
														Update_CrossReferences_SetBlockNode_RenderState(node, bNumberChanged);
													}
												}
											}
											else if (node.styleAttributes.link.LinkType == enum_LinkType.table_link)
											{
												if (refNode.mAttributes != null)
												{
													CAttribute att = null;
													att = refNode.mAttributes.getNamedAttribute("s4s_table_number");
													if (att != null)
													{
														sreplace = att.val;
														int j = 0;
														j = sreplace.Length - 1;
														// Scans back from the end over digits and
														// punctuation, stopping at index 0. For "Table 2.1:"
														// it stops at the space, the substring is "2.1:",
														// and removing ":" leaves "2.1". For an empty value
														// j is -1, the substring is skipped, and the empty
														// result is rejected below.
														while ((j > 0) && (Char.IsDigit(sreplace[j]) || Char.IsPunctuation(sreplace[j])))
														{
															j--;
														}
														if (j >= 0 && j < sreplace.Length)
														{
															sreplace = sreplace.Substring(j+1, sreplace.Length - j - 1);
														}
														sreplace = sreplace.Replace(":", "");
														
														
														if (node.mType.MathML_Type == enumType.s4s_word &&
															sreplace.Length > 0 &&
															sreplace != node.text)
														{
															if (node.text.Length != sreplace.Length)
															{
																bNumberChanged = true;
															}
															node.text = sreplace;
															Update_CrossReferences_SetBlockNode_RenderState(node, bNumberChanged);
														}
													}
												}
											}
											else if (node.styleAttributes.link.LinkType == enum_LinkType.figure_link)
											{
												if (refNode.mAttributes != null)
												{
													CAttribute att = null;
													att = refNode.mAttributes.getNamedAttribute("s4s_figure_number");
													if (att != null)
													{
														sreplace = att.val;
														
														int j = 0;
														j = sreplace.Length - 1;
														// Same trailing-number extraction as for tables:
														// "Figure 4:" yields "4".
														while ((j > 0) && (Char.IsDigit(sreplace[j]) || Char.IsPunctuation(sreplace[j])))
														{
															j--;
														}
														if (j >= 0 && j < sreplace.Length)
														{
															sreplace = sreplace.Substring(j+1, sreplace.Length - j - 1);
														}
														sreplace = sreplace.Replace(":", "");

														if (node.mType.MathML_Type == enumType.s4s_word &&
															sreplace.Length > 0 &&
															sreplace != node.text)
														{
															if (node.text.Length != sreplace.Length)
															{
																bNumberChanged = true;
															}
															node.text = sreplace;
															Update_CrossReferences_SetBlockNode_RenderState(node, bNumberChanged);
														}
													}
												}
											}
											else if ((node.styleAttributes.link.LinkType == enum_LinkType.equation_link))
											{												
												if (refNode.mAttributes != null)
												{
													CAttribute att = null;
													att = refNode.mAttributes.getNamedAttribute("s4s_equation_number");

													if (att != null)
													{
														// Equation numbers are taken from the attribute
														// unchanged, with no trimming or trailing-text
														// extraction.
														sreplace = att.val;
														if (node.mType.MathML_Type == enumType.s4s_word &&
															sreplace.Length > 0 &&
															sreplace != node.text)
														{
															if (node.text.Length != sreplace.Length)
															{
																bNumberChanged = true;
															}
															node.text = sreplace;
															Update_CrossReferences_SetBlockNode_RenderState(node, bNumberChanged);
														}
													}											
												}
											}
										}
										catch
										{
										}
									}
								}
							}
						}
					}
				}
				catch
				{
				}

				// Sets bChanges only on a length change, matching the re-render rule; it is never
				// reset to false here.
				if (bNumberChanged) 
				{
					// Refer s4s_word node numbers changed
					bChanges = true;
				}
				
				// MathML subtrees and the generated table of contents are not entered, so links
				// inside the TOC keep their text.
				if (node.mType.Namespace != enumNamespace.mathML &&
					node.Class != "s4s-toc-table" && 
					node.hasChildNodes())
				{
					CNodeList childList = node.getChildNodes();
					for (int i = 0; i < childList.Length; i++)
					{
						CNode _child = null;
						_child = childList.getNodebyIndex(i);
						if (_child != null && _child.mType.Namespace != enumNamespace.mathML)
						{
							Update_CrossReferences(_child, ref bChanges);
						}
					}
				}
			}
		}

		/// <summary>
		/// Finds the level-2 block that contains the node by walking parent links, and marks that
		/// block changed only when bRerender is true. Nodes above level 2 find no block and are
		/// ignored.
		/// </summary>
		private void Update_CrossReferences_SetBlockNode_RenderState(CNode node, bool bRerender)
		{
			try
			{
				if (CORE_ApplicationMode == enumApplicationMode.Document && node != null)
				{	
					CNode _blockNode = null;
					if (node.level == 2)
					{
						_blockNode = node;
					}
					else if (node.level > 2)
					{
						CNode _parentNode = node;
						// Assumes each node above level 2 has a parent chain down to level 2; a
						// null parent throws and is swallowed.
						while (_parentNode.level > 2)
						{
							_parentNode = _parentNode.parentNode;
						}
						if (_parentNode.level == 2)
						{
							_blockNode = _parentNode;
						}
					}

					if (_blockNode != null && _blockNode.level == 2)
					{
						if (bRerender) 
						{	
							SetRenderState_Changed(_blockNode);
						}
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Holds the numbers of the previous snapshot, in the same order as m_StructureNodes_Old.
		/// </summary>
		private ArrayList m_StructureNumbers_Old = null;

		/// <summary>
		/// Headers yield their section-number attribute and theorem nodes yield Theorem.Number. Any
		/// other node, or null, yields an empty string, so the snapshot comparison can use plain
		/// string equality.
		/// </summary>
		private string DocumentStructure_GetNumber(CNode node)
		{
			if (node == null)
			{
				return "";
			}
			if (node.HTML_HeaderLevel > 0)
			{
				return Update_SectionNumbering_GetAttribute(node, "s4s_section_number");
			}
			if (node.isTheorem && node.Theorem != null)
			{
				return node.Theorem.Number;
			}
			return "";
		}

		/// <summary>
		/// Starts a fresh list for DocumentStructure_AddNode in document mode; in other modes the
		/// previous list is kept.
		/// </summary>
		private void DocumentStructure_Init()
		{
			try
			{
				if (applicationMode == enumApplicationMode.Document)
				{
					m_StructureNodes = new ArrayList();			
				}
			}
			catch
			{
			}
		}
		
		private void DocumentStructure_AddNode(CNode node)
		{
			try
			{
				// If DocumentStructure_Init has not run in document mode, the list is null and the
				// exception is swallowed, so the node is not recorded.
				if (applicationMode == enumApplicationMode.Document)
				{
					m_StructureNodes.Add(node);
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Decides whether the structure differs from the last call, stores the new snapshot, and
		/// raises the event if so. The first call, or a change in node count, always sends.
		/// </summary>
		private void DocumentStructure_SendEvent()
		{
			try
			{
				if (applicationMode == enumApplicationMode.Document)
				{
					bool bSend = false;

					if (m_StructureNodes_Old == null)
					{
						bSend = true;
					}
					else if (m_StructureNodes_Old.Count != m_StructureNodes.Count)
					{
						bSend = true;
					}
					else
					{
						try
						{
							// The loop stops at the first difference. Checks that run later in the
							// same pass only set bSend again.
							for (int i = 0; !bSend && i < m_StructureNodes.Count; i++)
							{
								CNode _node = null;
								CNode _node_old = null;

								_node = (CNode)m_StructureNodes[i];
								_node_old = (CNode)m_StructureNodes_Old[i];

								// ArrayList.Clone is shallow, so old and new entries may be the
								// same node objects. In that case only this string comparison can
								// see a number changed in place.
								if (m_StructureNumbers_Old != null && i < m_StructureNumbers_Old.Count &&
									DocumentStructure_GetNumber(_node) != (string)m_StructureNumbers_Old[i])
								{
									bSend = true;
								}

								if (_node == null || _node_old == null)
								{
									bSend = true;
								}

								// A null entry from the check above reaches this dereference,
								// throws, and is handled by the catch, which sends.
								if (_node.mType != _node_old.mType)
								{
									bSend = true;
								}

								if (_node.isTheorem && ! _node_old.isTheorem)
								{	
									bSend = true;
								}

								if (_node.HTML_HeaderLevel != _node_old.HTML_HeaderLevel)
								{
									bSend = true;
								}
								else
								{
									if (_node.HTML_HeaderLevel > 0)
									{
										string s = "";
										string s_old = "";

										CAttribute att = null;
										CAttribute att_old = null;

										att = _node.mAttributes.getNamedAttribute("s4s_section_number");
										att_old = _node_old.mAttributes.getNamedAttribute("s4s_section_number");

										if (att != null)
										{
											s = att.val;
										}
										if (att_old != null)
										{
											s_old = att_old.val;
										}
										if (s != s_old)
										{				
											bSend = true;
										}
									}
									else
									{
										// Theorem numbers are compared only when the current
										// number is non-empty; a number that became empty is
										// caught only by the string snapshot.
										if (_node.isTheorem &&	_node.Theorem != null && _node.Theorem.Number.Length > 0)
										{
											if  (_node.Theorem.Number != _node_old.Theorem.Number)
											{
												bSend = true;
											}
										}
									}
								}
							}

						}
						catch
						{
							// Any failure while comparing is treated as a change, so the event
							// errs toward being sent.
							bSend = true;
						}
					}
					
					m_StructureNodes_Old = new ArrayList();
					// The snapshot is refreshed whether or not the event is sent, so the next call
					// compares against this state.
					m_StructureNodes_Old = (ArrayList)m_StructureNodes.Clone();
					// The numbers are copied separately, because the shared nodes are updated in place.
					m_StructureNumbers_Old = new ArrayList();
					foreach (object o in m_StructureNodes)
					{
						m_StructureNumbers_Old.Add(DocumentStructure_GetNumber(o as CNode));
					}
					if (bSend)
					{
						// The event receives the live node list and RowNode.
						m_DocumentStructureChanged(this, new DocumentStructure_EventArgs(m_StructureNodes, RowNode));
					}
				}
			}
			catch
			{
			}
		}
		
		/// <summary>
		/// Auto numbering of sections.
		/// </summary>
		/// <returns>true when at least one section number has been changed.</returns>
		public bool Update_SectionNumbering()
		{
			bool bSectionChanged = false;

			try
			{
				// The structure list is reset before the walk so that it holds only nodes found in
				// this run.
				DocumentStructure_Init();

				CNode rootNode = null;
				rootNode = CORE_RootNode;
				if (CORE_DocumentProperties != null)
				{
					// Theorem counters are reset once per run, so numbering starts from the
					// beginning each time.
					CORE_DocumentProperties.TheoremEnvironments.Reset_Counters();
				}
				if (rootNode != null)
				{
					if (rootNode.hasChildNodes())
					{
						CNodeList childList = rootNode.getChildNodes();
						for (int i = 0; i < childList.Length; i++)
						{
							CNode _child = childList.getNodebyIndex(i);
							if (_child != null)
							{
								// All section and theorem counters start at zero for each
								// top-level child of the root, so numbering restarts per child.
								int nSectionLevel1 = 0;
								int nSectionLevel2 = 0;
								int nSectionLevel3 = 0;
								int nSectionLevel4 = 0;
								int nSectionLevel5 = 0;
								int nSectionLevel6 = 0;

								int nTheoremEnvironmentCounter0 = 0;
								int nTheoremEnvironmentCounter1 = 0;
								int nTheoremEnvironmentCounter2 = 0;
								int nTheoremEnvironmentCounter3 = 0;

								Update_SectionNumbering(_child, ref nSectionLevel1, ref nSectionLevel2, ref nSectionLevel3, ref nSectionLevel4, ref nSectionLevel5, ref nSectionLevel6, ref nTheoremEnvironmentCounter0, ref nTheoremEnvironmentCounter1, ref nTheoremEnvironmentCounter2, ref nTheoremEnvironmentCounter3, ref bSectionChanged);
							}
						}
					}
				}	
			
				// The event check runs after the whole walk, when every structure node and number
				// is current.
				DocumentStructure_SendEvent();
			}
			catch
			{
			}

			return bSectionChanged;
		}

		/// <summary>
		/// Returns the attribute value, or an empty string when the node has no attributes, lacks
		/// the attribute, or the lookup throws.
		/// </summary>
		private string Update_SectionNumbering_GetAttribute(CNode node, string sAttName)
		{	
			string s = "";
			try
			{
				if (node.mAttributes != null)
				{
					CAttribute att = null;
					att = node.mAttributes.getNamedAttribute(sAttName);
					if (att != null)
					{
						s = att.val;
					}
				}
			}
			catch
			{
			}

			return s;
		}

		/// <summary>
		/// Like the cross-reference variant, this finds the enclosing level-2 block. It also asks
		/// the node's paragraph layout to recompute its displayed section number, even when
		/// bRerender is false.
		/// </summary>
		private void Update_SectionNumbering_SetBlockNode_RenderState(CNode node, bool bRerender)
		{
			try
			{
				if (CORE_ApplicationMode == enumApplicationMode.Document && node != null)
				{	
					CNode _blockNode = null;
					if (node.level == 2)
					{
						_blockNode = node;
					}
					else if (node.level > 2)
					{
						CNode _parentNode = node;
						while (_parentNode.level > 2)
						{
							_parentNode = _parentNode.parentNode;
						}
						if (_parentNode.level == 2)
						{
							_blockNode = _parentNode;
						}
					}

					if (_blockNode != null && _blockNode.level == 2)
					{
						if (node.layout != null)
						{
							// A layout that is not a CHTMLParagraph fails the cast; the exception
							// is swallowed and the block is still marked below when requested.
							try
							{
								((CHTMLParagraph)node.layout).CalcSectionNumber(node);
							}
							catch
							{
							}
						}

						if (bRerender) 
						{	
							SetRenderState_Changed(_blockNode);
						}
					}
				}
			}
			catch
			{
			}
		}
	}
}
