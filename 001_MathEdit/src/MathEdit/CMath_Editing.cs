/*
 * Inserts or pastes a MathML or HTML fragment, given as XML text, into the editor's node tree at
 * the current selection. When a single-range math selection is pasted over with marked math, the
 * selection is first serialized into a math string, which a later recursive call reinserts for
 * reselection. The text is then parsed. In HTML paste mode an html/head/body wrapper is unwrapped,
 * and a context meta entry in head marks the content as paragraph, preformatted or multi-block.
 * Both the fragment and the destination are classified with getCP_Case, pairs that don't fit are
 * rejected, and the selection is adjusted by splitting text or parent nodes or stepping into math
 * rows. One of several insertion paths then runs: inline fragment, single equation, multiline
 * table rows, after the caret or before the caret, all reading and moving the shared selection
 * state (CORE_SelectedNode, m_SelectedRowNode, m_MultiSelectNode).
 */
using System;
using System.Windows.Forms;
using System.Xml;

using MathEdit.Node;
// *******************************************************
// *******************************************************
// *******************************************************
namespace MathEdit
{
	public partial class CMath : MathEdit.CMath_Core
	{
		/// <summary>
		/// bOnInsert raises OnInsert before any tree change, and bPaste turns on the clipboard
		/// handling (HTML wrapper unwrapping, loading a whole math element at once).
		/// bUpdateNumbering is set true only on the path that inserts non-math HTML blocks, so the
		/// caller knows to renumber. Every rejection or caught exception ends the method with a
		/// plain return, raising nothing to the caller, so a failed paste is silent.
		/// </summary>
		private void _insertXMLFragment(bool bOnInsert, string sXML, bool bPaste, ref bool bUpdateNumbering)
		{
			// *******************************************************
			string			sMath = "";
			// Set only when the current selection was serialized into sMath at the start; it gates
			// the reselect step at the end of the method.
			bool			bIsClipboardMath = false;

			// Set when an insertion path has already selected the last loaded node on its own
			// caret side; the final reselect step runs only then.
			bool			bSelectedAfter = false;
			// True only when the pasted html root has a head followed directly by a body; only
			// then is body content lifted out or replaced.
			bool			bInsertHTMLInHTML_A = false;
			bool			bIsCodeInHTML = false;
			// Filled from the context meta content. It later moves the caret into the following
			// paragraph and marks the first and last pasted paragraphs for insertXMLFragment_Node.
			bool			bIsMultiBlockClipboard = false;
			bool			bIsClipboard_MultiLine = false;
			bool			bIsThm = false;
			bool			bIsHTML_Pre_Clipboard = false;
			// Marks an empty mrow destination. The mrow is counted out of the child-limit check
			// and deleted after the content is inserted, so the paste takes its place.
			bool			bLastWrapLine = false;

			// Classification of the destination node. It stays none until the selection has been
			// settled further down; eXMLCase holds the classification of the parsed fragment.
			enumCP_Cases	cpCaseCopySelection = enumCP_Cases.none;
			enumCP_Cases	eXMLCase = enumCP_Cases.none;

			CNode			NodeToInsertInto;
			// Copy of the row node taken before selectNode calls move the selection, so
			// insertXMLFragment_Node still gets the row the paste started in.
			CNode			m_SelectedRowNode_Backup = null;

			// Only HTML-mode pastes take the context path; the flag is passed on to
			// loadFromXMLNode and insertXMLFragment_Node.
			bool			bDoContextInsert = false;

			// *******************************************************
			if(bPaste == true)
			{
				if(CORE_ApplicationMode == enumApplicationMode.HTML)
				{
					bDoContextInsert = true;
				}
			}

			// *******************************************************
			CSelection_Collection	SC;
			XmlDocument				XMLDoc;
			bool					bConvert;
			string					sConvertedText;
			int						iStart;

			try
			{
				// Only a single-range selection (neither multi-block nor multi-line) is serialized
				// here, and only when the pasted text is math carrying a selection marker.
				if((MultiSelect == true) && (MultiBlockSelection == false) && (MultiLineSelection == false))
				{
					sXML = sXML.Trim();
					// With start 0 and count 5 the search covers only the first five characters,
					// so the trimmed text must begin with the math start tag: "<math>…" matches,
					// but "<p><math>…" does not.
					if(sXML.IndexOf("<"+"math", 0, 5) != -1)
					{
						// A select or selectRight attribute, in either quote style, is taken to
						// mean the text carries a selection marker.
						if(((sXML.IndexOf(" select=\"") != -1) ||
							(sXML.IndexOf(" select=" + "\'") != -1) ||
							(sXML.IndexOf(" selectRight=\"") != -1) ||
							(sXML.IndexOf(" selectRight=" + "\'") != -1)))
						{
							SC = null;
							// getSelectedNodes collects the current selection, and only a
							// selection in the MathML namespace is serialized.
							SC = getSelectedNodes();

							if(SC != null)
							{
								if(SC.m_namespace == Types.enumNamespace.mathML)
								{
									XMLDoc = null;
									XMLDoc = new XmlDocument();

									bConvert = false;
									// copy_from_SelectionCollection writes the selection into
									// XMLDoc and reports success. The bConvert flag it sets is not
									// read here.
									if(copy_from_SelectionCollection(XMLDoc, SC, false, ref bConvert) == true)
									{
										sConvertedText = "";
										sConvertedText = XMLDoc.OuterXml;

										iStart = 0;
										// Drops anything in front of the math element, such as an
										// XML declaration, so sMath starts at the math start tag.
										iStart = sConvertedText.IndexOf("<"+"math");
										if(iStart != -1)
										{
											sConvertedText = sConvertedText.Substring(iStart, sConvertedText.Length - iStart);
											sConvertedText = sConvertedText.Trim();

											if(sConvertedText.IndexOf("<"+"math", 0, 5) != -1)
											{
												// The last seven characters must be the closing math
												// tag, seven being its length. Text shorter than
												// seven characters makes Substring throw, which the
												// empty catch turns into bIsClipboardMath staying
												// false.
												if(sConvertedText.Substring(sConvertedText.Length - 7, 7) == "</"+"math>")
												{
													sMath = sConvertedText;
													bIsClipboardMath = true;
												}
											}
										}
									}
								}
							}
						}
					} // if(sXML.IndexOf("<"+"math", 0, 5) != -1)
				}
			}
			catch{}

			// *********
			XmlNode		node = null;
			XmlDocument xmlDoc = null;
			try
			{
				xmlDoc = new XmlDocument();
				// Whitespace between elements is kept as text nodes, so the whitespace-handling
				// branches of the insertion paths below can see it.
				xmlDoc.PreserveWhitespace = true;
				// loadXMLNode returns the root to work on. A parse exception or a null root ends
				// the method before anything is changed.
				node = loadXMLNode(sXML, xmlDoc);
			}
			catch
			{
				return;
			}

			if(node == null)
			{
				return;
			}
			// *********

			XmlNode nodeOrginal = node;

			XmlNode node_Head = null;
			XmlNode node_Body = null;
			// This cursor walks html, then head, then body. node itself is set back to the root
			// afterwards.
			XmlNode node_NEW__Head_Body_Content = node;

			if(bPaste == true)
			{
				// *********
				//  EXTRACT CONTEXT DATA
				if(applicationMode == enumApplicationMode.HTML)
				{
					try
					{
						if(node_NEW__Head_Body_Content != null)
						{
							if(node_NEW__Head_Body_Content.NodeType == XmlNodeType.Element)
							{
								// Unwrapping starts only for a root element named html whose first
								// child is an element named head.
								if(node_NEW__Head_Body_Content.Name == "html")
								{
									if(node_NEW__Head_Body_Content.HasChildNodes == true)
									{
										node_NEW__Head_Body_Content = node_NEW__Head_Body_Content.FirstChild;
										// *********
										if(node_NEW__Head_Body_Content.NodeType == XmlNodeType.Element)
										{
											if(node_NEW__Head_Body_Content.Name == "head")
											{
												node_Head = node_NEW__Head_Body_Content;
												if(node_NEW__Head_Body_Content.HasChildNodes == true)
												{
													XmlNode node_Meta;
													XmlNode node_Meta_Attribute_NAME;
													string	sNODE_Meta_NAME;
													XmlNode node_Meta_Attribute_Content;
													string	sNODE_Meta_Content;

													// Scans the head children for meta elements whose
													// name attribute, trimmed and upper-cased, equals
													// the context key. The comparison ignores case.
													// iStart is reused here as the loop counter.
													for(iStart = 0; iStart < node_NEW__Head_Body_Content.ChildNodes.Count; iStart++)
													{
														node_Meta = node_NEW__Head_Body_Content.ChildNodes[iStart];
														if(node_Meta != null)
														{
															if(node_Meta.Name == "meta")
															{
																node_Meta_Attribute_NAME = node_Meta.Attributes.GetNamedItem("name");
																if(node_Meta_Attribute_NAME != null)
																{
																	sNODE_Meta_NAME = "";
																	sNODE_Meta_NAME = node_Meta_Attribute_NAME.Value.ToString();
																	sNODE_Meta_NAME = sNODE_Meta_NAME.Trim().ToUpper();

																	if(sNODE_Meta_NAME == "SCIWRITER_CONTEXT")
																	{
																		node_Meta_Attribute_Content = node_Meta.Attributes.GetNamedItem("content");
																		if(node_Meta_Attribute_Content != null)
																		{
																			sNODE_Meta_Content = "";
																			sNODE_Meta_Content = node_Meta_Attribute_Content.Value.ToString();
																			sNODE_Meta_Content = sNODE_Meta_Content.Trim().ToUpper();

																			// Content is compared upper-cased: "P" marks
																			// paragraph code, "PRE" preformatted text, and
																			// "MULTIBLOCKSELECTION" a multi-block copy. Several
																			// meta entries can each set a flag.
																			if(sNODE_Meta_Content == "P")
																			{
																				bIsCodeInHTML = true;
																			}
																			if(sNODE_Meta_Content == "PRE")
																			{
																				bIsHTML_Pre_Clipboard = true;
																			}
																			else if(sNODE_Meta_Content == "MULTIBLOCKSELECTION")
																			{
																				bIsMultiBlockClipboard = true;
																			}
																		}
																	}
																}
															}
														}
													}
												}
												// *********
												if(node_NEW__Head_Body_Content.NextSibling != null)
												{
													// body must be head's very next sibling. Because
													// whitespace is preserved, a whitespace text node
													// between the two makes NextSibling a text node and
													// leaves bInsertHTMLInHTML_A false.
													node_NEW__Head_Body_Content = node_NEW__Head_Body_Content.NextSibling;
													if(node_NEW__Head_Body_Content != null)
													{
														if(node_NEW__Head_Body_Content.NodeType == XmlNodeType.Element)
														{
															if(node_NEW__Head_Body_Content.Name == "body")
															{
																node_Body = node_NEW__Head_Body_Content;
																bInsertHTMLInHTML_A = true;
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
					catch
					{
						return;
					}

					// node goes back to the root; the unwrapping below decides what node finally
					// refers to.
					node = nodeOrginal;

					if(bInsertHTMLInHTML_A == true)
					{
						try
						{
							if(node_Body != null)
							{
								if(node_Body.HasChildNodes == true)
								{
									// For P or PRE context, body's first child becomes the
									// fragment and must be a pre or p element. For example, a body
									// starting with <p>x</p> gives node = that p, while one
									// starting with a div ends the paste.
									if((bIsCodeInHTML == true) || (bIsHTML_Pre_Clipboard == true))
									{
										if(node_Body.HasChildNodes == true)
										{
											try
											{
												XmlNode node_Replace = null;
												node_Replace = node_Body.FirstChild;
												if(node_Replace.Name != "pre")
												{
													if(node_Replace.Name == "p")
													{
														node = node_Replace;
													}
													else
													{
														return;
													}
												}
												else
												{
													node = node_Replace;
												}
											}
											catch
											{
												return;
											}
										}
										else
										{
											return;
										}
									}
									else
									{
										try
										{
											int				iLoopEnd;
											int				iLoopIndex;
											XmlNode			NODE_Clone = null;

											// The children are counted once before the loop. The
											// clones are appended to the html root rather than to
											// body, so body's child count does not change while it
											// is being iterated.
											iLoopEnd = node_Body.ChildNodes.Count;
											for(iLoopIndex = 0; iLoopIndex < iLoopEnd; iLoopIndex++)
											{
												NODE_Clone = null;
												NODE_Clone = node_Body.ChildNodes[iLoopIndex].CloneNode(true);

												nodeOrginal.AppendChild(NODE_Clone);
											}

											// Once the clones are in place, head and body are
											// removed, leaving the lifted body content as direct
											// children of the html root.
											nodeOrginal.RemoveChild(node_Head);
											nodeOrginal.RemoveChild(node_Body);
										}
										catch
										{
											return;
										}
									}
								}
								else
								{
									// A body with no children ends the paste.
									return;
								}
							}
						}
						catch
						{
							return;
						}
					}
				} // if(applicationMode == enumApplicationMode.HTML)
				else
				{
					// In MathML mode the parsed root is used unchanged.
					node = nodeOrginal;
				}
			}
			// *********

			// *********
			eXMLCase = getCP_Case(node);
			// *********

			bool			bIs_Single_or_Multi_FragmentPaste = true;

			// Flags chosen by the compatibility switch further down: bSplitParentNode records a
			// split paragraph, bIs_Clipboard_FRAGMENT selects the inline fragment path, and
			// bIsClipboard_SINGLE_EQN selects the standalone-equation path.
			bool			bSplitParentNode;
			bool			bSplitTextNode;
			bool			bIs_Clipboard_FRAGMENT;
			bool			bIsClipboard_SINGLE_EQN;

			// *********************
			if((applicationMode == enumApplicationMode.HTML) && (MultiSelect == true))
			{
				// Decides whether an HTML multi-selection paste counts as a single or multi
				// fragment, which is reported to OnInsert. It starts false and becomes true when
				// the fragment kind fits the selection: a math fragment with both ends under the
				// same MathML or paragraph-like parent, block kinds under a multi-block selection
				// or the same paragraph, a paragraph fragment likewise, or a pre fragment within
				// the same pre.
				bIs_Single_or_Multi_FragmentPaste = false;

				try
				{
					getCP_Case(CORE_SelectedNode);

					switch(eXMLCase)
					{
						// *******
						case enumCP_Cases.math_frag:
							if(MultiBlockSelection == true)
							{
								bIs_Single_or_Multi_FragmentPaste = false;
							}
							else if((CORE_SelectedNode.parentNode != null) && (m_MultiSelectNode.parentNode != null))
							{
								if((CORE_SelectedNode.parentNode == m_MultiSelectNode.parentNode) && (m_MultiSelectNode.parentNode.mType.Namespace == Types.enumNamespace.mathML))
								{
									bIs_Single_or_Multi_FragmentPaste = true;
								}
								else if((CORE_SelectedNode.parentNode == m_MultiSelectNode.parentNode) && (IsHTMLParagraphLikeNode_or_TD(m_MultiSelectNode.parentNode) == true))
								{
									bIs_Single_or_Multi_FragmentPaste = true;
								}
							}
							break;
						// *******
						case enumCP_Cases.para_block:
						case enumCP_Cases.pre_block:
						case enumCP_Cases.table_block:
						case enumCP_Cases.block:
							if(MultiBlockSelection == true)
							{
								bIs_Single_or_Multi_FragmentPaste = true;
							}
							else if((CORE_SelectedNode.parentNode != null) && (m_MultiSelectNode.parentNode != null))
							{
								if((CORE_SelectedNode.parentNode == m_MultiSelectNode.parentNode) && (IsHTMLParagraphLikeNode(m_MultiSelectNode.parentNode) == true))
								{
									bIs_Single_or_Multi_FragmentPaste = true;
								}
							}
							break;
						// *******
						case enumCP_Cases.para_frag:
							if(MultiBlockSelection == true)
							{
								bIs_Single_or_Multi_FragmentPaste = true;
							}
							else if((CORE_SelectedNode.parentNode != null) && (m_MultiSelectNode.parentNode != null))
							{
								if((CORE_SelectedNode.parentNode == m_MultiSelectNode.parentNode) && (IsHTMLParagraphLikeNode_or_TD(m_MultiSelectNode.parentNode) == true))
								{
									bIs_Single_or_Multi_FragmentPaste = true;
								}
							}
							break;
						// *******
						case enumCP_Cases.pre_frag:
							if(MultiBlockSelection == true)
							{
								bIs_Single_or_Multi_FragmentPaste = false;
							}
							else if((CORE_SelectedNode.parentNode != null) && (m_MultiSelectNode.parentNode != null))
							{
								if((CORE_SelectedNode.parentNode == m_MultiSelectNode.parentNode) && (m_MultiSelectNode.parentNode.mType.MathML_Type == Types.enumType.h_pre))
								{
									bIs_Single_or_Multi_FragmentPaste = true;
								}
							}
							break;
						// *******
						case enumCP_Cases.TD_frag:
							break;
						// *******
						case enumCP_Cases.TD_elem:
							break;
						// *******
						case enumCP_Cases.image:
							break;
					}
				}
				catch{}
			}
			// *********************

			if(bOnInsert == true)
			{
				// Runs before the multi-selection is cleared and before any node is inserted.
				OnInsert(enumInsert.XML_Fragment, bIs_Single_or_Multi_FragmentPaste);
			}

			if((bIsHTML_Pre_Clipboard == true) && (m_SelectedRowNode != null) && (m_SelectedRowNode.mType != null))
			{
				if((cpCaseCopySelection == enumCP_Cases.para_frag) && (m_SelectedRowNode.mType.MathML_Type != Types.enumType.h_pre))
				{
					return;
				}
			}
			// *********************

			if(CORE_ApplicationMode == enumApplicationMode.HTML)
			{
				// From here on HTML mode works on the single caret node, because the
				// multi-selection flag is dropped.
				MultiSelect = false;
			}

			bSplitParentNode = false;
			// The caret node is the insertion target. The row backup is taken at the same moment
			// so the two agree.
			NodeToInsertInto = getSelectedNode();
			m_SelectedRowNode_Backup = m_SelectedRowNode;

			if(NodeToInsertInto == null)
			{
				return;
			}
			else
			{
				if(NodeToInsertInto.mType == null)
				{
					return;
				}
			}

			if(applicationMode == enumApplicationMode.HTML)
			{
				// The html and body nodes themselves cannot receive pasted content.
				if((NodeToInsertInto.mType.MathML_Type == Types.enumType.h_html) ||
					(NodeToInsertInto.mType.MathML_Type == Types.enumType.h_body))
				{
					return;
				}

				// SET TheoremNumber
				try
				{
					// Pasted elements get the current row's theorem, except when the caret sits at
					// position 0 of the row itself and the previous row exists but has no theorem
					// or one with a different ID. If there is no previous row, the flag stays
					// true.
					if(m_SelectedRowNode.Theorem != null)
					{
						bIsThm = true;

						if(CORE_SelectedNode == m_SelectedRowNode)
						{
							if(CORE_SelectedNode.caret == 0)
							{
								if(m_SelectedRowNode.previousSibling != null)
								{
									if(m_SelectedRowNode.previousSibling.Theorem != null)
									{
										if(m_SelectedRowNode.previousSibling.Theorem.ID != m_SelectedRowNode.Theorem.ID)
										{
											bIsThm = false;
										}
									}
									else
									{
										bIsThm = false;
									}
								}
							}
						}
					}
				}
				catch{}

				// *********************
				CNode Node_HTML_IMAGE_inside_TableData;
				string sNode_TABLE_Attr_Class;
				if(((NodeToInsertInto.parentNode != null) && (NodeToInsertInto.parentNode.mType.MathML_Type == Types.enumType.h_td)) || (NodeToInsertInto.mType.MathML_Type == Types.enumType.h_td))
				{
					if(NodeToInsertInto.mType.MathML_Type == Types.enumType.h_img)
					{
						Node_HTML_IMAGE_inside_TableData = null;
						// Only an img whose parent is a td gets this far. The table is found from
						// that td and its class is compared.
						Node_HTML_IMAGE_inside_TableData = HTMLTable_GetTABLENode_from_TDNode(NodeToInsertInto.parentNode);
						if(Node_HTML_IMAGE_inside_TableData != null)
						{
							sNode_TABLE_Attr_Class = "";
							sNode_TABLE_Attr_Class = get_Class(Node_HTML_IMAGE_inside_TableData);
							// An image inside a table with the "bradato-figure" class is not a
							// valid paste target, so the paste is refused.
							if(sNode_TABLE_Attr_Class == "bradato-figure")
							{
								return;
							}
						}
					}
				}

				// Only nodes at level 2 or deeper are accepted; the paragraph-split step below
				// climbs back to level 2 for block pastes.
				if(NodeToInsertInto.level < 2)
				{
					return;
				}
			} // if(applicationMode == enumApplicationMode.HTML)
			else if(CheckInsert_MathMLMode() == false)
			{
				return;
			}

			// *********************
			cpCaseCopySelection = getCP_Case(NodeToInsertInto);

			// The selection is read again because the checks above may have changed it.
			NodeToInsertInto = getSelectedNode();
			// *********************************************
			bSplitTextNode = false;
			// splitTextNode may split the caret's text node and return the piece to insert at.
			// Selecting that piece keeps the caret and the target the same node.
			NodeToInsertInto = splitTextNode(NodeToInsertInto, ref bSplitTextNode);
			if(bSplitTextNode == true)
			{
				selectNode(NodeToInsertInto, false);
			}
			// *********************************************

			// SET TheoremNumber
			if(applicationMode == enumApplicationMode.HTML)
			{
				try
				{
					// Walks the top-level elements of the html root and marks each with the row's
					// theorem. The walk stops at the first heading or table-of-contents table, so
					// that element and every later sibling stay unmarked. It acts only while node
					// is still the html root, not after node was replaced by a p or pre.
					if(bIsThm == true)
					{
						// **********************
						try
						{
							XmlNode			NODE_A_HTML = null;
							CTheorem		Thrm_Current = null;
							XmlNode			Attr_Class;
							bool			bGoOn;
							bool			bResult;

							if(node != null)
							{
								if(node.NodeType == XmlNodeType.Element)		// HTML
								{
									if(node.Name == "html")
									{
										if(node.HasChildNodes == true)
										{
											NODE_A_HTML = null;
											NODE_A_HTML = node.FirstChild;

											bGoOn = true;
											while((bGoOn == true) && (NODE_A_HTML != null))
											{
												if(NODE_A_HTML.NodeType == XmlNodeType.Element)
												{
													Thrm_Current = null;
													Thrm_Current = m_SelectedRowNode.Theorem;

													if(Thrm_Current != null)
													{
														if(	(NODE_A_HTML.Name == "h1") ||
															(NODE_A_HTML.Name == "h2") ||
															(NODE_A_HTML.Name == "h3") ||
															(NODE_A_HTML.Name == "h4") ||
															(NODE_A_HTML.Name == "h5") ||
															(NODE_A_HTML.Name == "h6")		)
														{
															bGoOn = false;

															// Do Not insert Header Elements !!!
														}
														else if(	(NODE_A_HTML.Name == "table"))
														{
															bResult = false;
															try
															{
																Attr_Class = null;
																Attr_Class = NODE_A_HTML.Attributes.GetNamedItem("class");
																if((Attr_Class != null) && (Attr_Class.Value == "bradato-toc-table"))
																{
																	bResult = true;
																}
															}
															catch{}

															if(bResult == true)
															{
																bGoOn = false;

																// Do Not insert Table of Contents InSide Theorem Node !!!!
															}
															else
															{
																// The attribute is written into the parsed XML
																// through xmlDoc, so it is present when the element
																// is loaded into nodes later.
																_insertXMLFragment_Paste_SetTheoremAttribute(xmlDoc, NODE_A_HTML, Thrm_Current);
															}
														} // if((NODE_A_HTML.Name == "table"))
														else
														{
															_insertXMLFragment_Paste_SetTheoremAttribute(xmlDoc, NODE_A_HTML, Thrm_Current);
														}
													} // if(Thrm_Current != null)
												} // if(NODE_A_HTML.NodeType == XmlNodeType.Element)

												// CONTINUE :::::::::::::
												NODE_A_HTML = NODE_A_HTML.NextSibling;
											} // while(NODE_A_HTML != null)
										} // if(node.HasChildNodes == true)
									} // if(node.Name == "html")
								} // if(node.NodeType == XmlNodeType.Element)		// HTML
							} // if(node != null)
						}
						catch{}
					} // if(bIsThm == true)
				}
				catch{}
			} // if(applicationMode == enumApplicationMode.HTML)

			// *********************
			if(CORE_ApplicationMode == enumApplicationMode.MathML)
			{
				// In MathML mode, multiline content pasted into math that is not yet multiline
				// first wraps the current math in a multiline table. The paste ends if wrapping
				// fails or the selected node changes.
				if((eXMLCase == enumCP_Cases.math_multiline_copy) ||
					(eXMLCase == enumCP_Cases.math_multiline_copyL) ||
					(eXMLCase == enumCP_Cases.math_multiline_copyLP) ||
					(eXMLCase == enumCP_Cases.math_multiline_copyP))
				{
					if(IsMathMultiline == false)
					{
						CNode NodeSelected_Old = NodeToInsertInto;
						if(Math_Wrap_Current_Math_in_MultiLine() == false)
						{
							return;
						}

						// The destination is classified again because wrapping changed the
						// structure around the target.
						cpCaseCopySelection = getCP_Case(NodeToInsertInto);

						NodeToInsertInto = getSelectedNode();
						if (NodeToInsertInto != NodeSelected_Old)
						{
							return;
						}
					}
				}
			}
			// *********************

			if((cpCaseCopySelection == enumCP_Cases.none) || (eXMLCase == enumCP_Cases.none))
			{
				// An unclassifiable fragment or destination ends the paste.
				return;
			}

			// *********************
			if(applicationMode == enumApplicationMode.HTML)
			{
				// A multi-block paste with the caret after the last character of the last child of
				// a paragraph that has a following sibling moves to the start of that sibling. The
				// blocks then go between the two paragraphs. For example, caret at the end of
				// paragraph A followed by B means the paste starts at B.
				if((bIsMultiBlockClipboard == true) && (NodeToInsertInto.parentNode != null) && (IsHTMLParagraphLikeNode(NodeToInsertInto.parentNode) == true) && (NodeToInsertInto.nextSibling == null) && (NodeToInsertInto.caret == NodeToInsertInto.caretMax) && (NodeToInsertInto.parentNode.nextSibling != null))
				{
					selectNode(NodeToInsertInto.parentNode.nextSibling, false);
					NodeToInsertInto = getSelectedNode();
					m_SelectedRowNode_Backup = m_SelectedRowNode;
					cpCaseCopySelection = getCP_Case(NodeToInsertInto);
				}
			}
			else
			{
				// MathML mode accepts only multiline-math and math-fragment sources; every other
				// kind returns here.
				switch(eXMLCase)
				{
					case enumCP_Cases.math_multiline_copy:
					case enumCP_Cases.math_multiline_copyLP:
					case enumCP_Cases.math_multiline_copyL:
					case enumCP_Cases.math_multiline_copyP:
					case enumCP_Cases.math_frag:
						break;
					default:
						return;
				}
			}
			// *********************
			bIs_Clipboard_FRAGMENT = false;
			bIsClipboard_SINGLE_EQN = false;

			// Compatibility matrix, with the fragment kind in the outer switch and the destination
			// kind in the inner one. Each pair either returns, sets a path flag, steps the
			// selection into the first child of a math element, or drops the fragment's outer
			// element so only its content is inserted.
			switch (eXMLCase)
			{
				case enumCP_Cases.math_multiline_copy:
				case enumCP_Cases.math_multiline_copyLP:
				case enumCP_Cases.math_multiline_copyL:
				case enumCP_Cases.math_multiline_copyP:
					// Multiline into multiline takes the table-row path. Into a math block or
					// inline math, the selection first moves to the math's first child.
					switch (cpCaseCopySelection) // MultiLine is the selected node destination
					{
						case enumCP_Cases.math_frag:
							break;
						case enumCP_Cases.math_multiline:
							bIs_Clipboard_FRAGMENT = false;
							bIsClipboard_SINGLE_EQN = false;
							bIsClipboard_MultiLine = true;
							break;
						case enumCP_Cases.math_block:
						case enumCP_Cases.math_inline:
							if (NodeToInsertInto.firstChild != null)
							{
								selectNode(NodeToInsertInto.firstChild, false);
								NodeToInsertInto = getSelectedNode();
							}
							else
							{
								return;
							}
							break;
						default:
							return;
					}
					break;
				// A math block into a math block outside HTML mode inserts the math's content at
				// the target's first child. HTML block destinations are accepted only in HTML mode
				// and receive the math element whole.
				case enumCP_Cases.math_block:
					switch (cpCaseCopySelection)
					{
						case enumCP_Cases.math_block:
							if (applicationMode != enumApplicationMode.HTML)
							{
								node = node.FirstChild;
								if (node == null)
								{
									return;
								}
								if (NodeToInsertInto.firstChild == null)
								{
									return;
								}
								selectNode(NodeToInsertInto.firstChild, false);
								NodeToInsertInto = getSelectedNode();
							}
							break;
						case enumCP_Cases.para_block:
						case enumCP_Cases.pre_block:
						case enumCP_Cases.table_block:
						case enumCP_Cases.block:
						case enumCP_Cases.para_frag:
						case enumCP_Cases.TD_frag:
							if (applicationMode != enumApplicationMode.HTML)
							{
								return;
							}
							break;
						case enumCP_Cases.math_inline:
							node = node.FirstChild;
							if (node == null)
							{
								return;
							}
							if (NodeToInsertInto.firstChild == null)
							{
								return;
							}
							selectNode(NodeToInsertInto.firstChild, false);
							NodeToInsertInto = getSelectedNode();
							break;
						case enumCP_Cases.math_frag:
							node = node.FirstChild;
							if (node == null)
							{
								return;
							}
							break;
						default:
							return;
					}
					break;
				// A math fragment dropped into a paragraph or table cell in HTML mode takes the
				// single-equation path and becomes its own math element there.
				case enumCP_Cases.math_frag:
					switch (cpCaseCopySelection)
					{
						case enumCP_Cases.math_multiline:
						case enumCP_Cases.math_frag:
							break;
						case enumCP_Cases.math_block:
						case enumCP_Cases.math_inline:
							if (NodeToInsertInto.firstChild != null)
							{
								selectNode(NodeToInsertInto.firstChild, false);
								NodeToInsertInto = getSelectedNode();
							}
							else
							{
								return;
							}
							break;
						case enumCP_Cases.para_block:
						case enumCP_Cases.TD_elem:
							if (applicationMode != enumApplicationMode.HTML)
							{
								return;
							}
							bIsClipboard_SINGLE_EQN = true;
							break;
						case enumCP_Cases.para_frag:
						case enumCP_Cases.TD_frag:
							if (applicationMode != enumApplicationMode.HTML)
							{
								return;
							}
							bIsClipboard_SINGLE_EQN = true;
							break;
						default:
							return;
					}
					break;
				case enumCP_Cases.para_block:
				case enumCP_Cases.pre_block:
				case enumCP_Cases.table_block:
				case enumCP_Cases.block:
					// Block sources are HTML-only. Into a paragraph or pre fragment, the paragraph
					// is split at the caret so the blocks land between its two halves.
					if (applicationMode != enumApplicationMode.HTML)
					{
						return;
					}
					switch (cpCaseCopySelection)
					{
						case enumCP_Cases.para_block:
						case enumCP_Cases.pre_block:
						case enumCP_Cases.table_block:
						case enumCP_Cases.math_block:
						case enumCP_Cases.block:
							break;
						case enumCP_Cases.para_frag:
						case enumCP_Cases.pre_frag:
							try
							{
								NodeToInsertInto = splitParentNode(NodeToInsertInto, ref bSplitParentNode);
								if (NodeToInsertInto == null)
								{
									return;
								}
								// This empty loop walks parentNode upward until the level drops to
								// 2 or below; the check after it rejects anything that stopped
								// other than at level 2.
								for (; NodeToInsertInto.level > 2; NodeToInsertInto = NodeToInsertInto.parentNode)
								{
								}
								// splitParentNode() does not set m_SelectedRowNode, so the node is selected here
								if (NodeToInsertInto.level != 2)
								{
									return;
								}
								selectNode(NodeToInsertInto, false);
							}
							catch
							{
								return;
							}
							break;
						default:
							return;
					}
					break;
				// A paragraph fragment is inserted inline into cells, paragraphs and pre. Into
				// math it is accepted only when the p wraps exactly one math element, which is
				// then unwrapped: <p><math>…</math></p> becomes node = that math element.
				case enumCP_Cases.para_frag:
					if (applicationMode != enumApplicationMode.HTML)
					{
						return;
					}
					switch (cpCaseCopySelection)
					{
						case enumCP_Cases.TD_frag:
						case enumCP_Cases.TD_elem:
							bIs_Clipboard_FRAGMENT = true;
							break;
						case enumCP_Cases.para_block:
						case enumCP_Cases.para_frag:
						case enumCP_Cases.pre_frag:
							bIs_Clipboard_FRAGMENT = true;
							break;
						case enumCP_Cases.math_frag:
							if ((node.Name == "p") && (node.ChildNodes.Count == 1) && (node.FirstChild.NodeType == XmlNodeType.Element) && (node.FirstChild.Name == "math"))
							{
								node = node.FirstChild;
							}
							else
							{
								return;
							}
							break;
						case enumCP_Cases.math_inline:
							if (node.Name == "p")
							{
								if ((node.ChildNodes.Count == 1) && (node.FirstChild.NodeType == XmlNodeType.Element) && (node.FirstChild.Name == "math"))
								{
									if (NodeToInsertInto.firstChild != null)
									{
										node = node.FirstChild;
										selectNode(NodeToInsertInto.firstChild, false);
										NodeToInsertInto = getSelectedNode();
										break;
									}
									return;
								}
								// Into inline math, a p that is not a lone math wrapper is still
								// accepted as an inline fragment, but only when the selected node
								// is an HTML p.
								if ((CORE_SelectedNode != null) && (CORE_SelectedNode.mType.MathML_Type == Types.enumType.h_p))
								{
									bIs_Clipboard_FRAGMENT = true;
									break;
								}
							}
							return;
						case enumCP_Cases.math_block:
							if ((node.Name == "p") && (node.ChildNodes.Count == 1) && (node.FirstChild.NodeType == XmlNodeType.Element) && (node.FirstChild.Name == "math") && (NodeToInsertInto.firstChild != null))
							{
								node = node.FirstChild;
								selectNode(NodeToInsertInto.firstChild, false);
								NodeToInsertInto = getSelectedNode();
								break;
							}
							return;
						default:
							return;
					}
					break;
				case enumCP_Cases.pre_frag:
					// A pre fragment is accepted only into another pre fragment.
					if (cpCaseCopySelection != enumCP_Cases.pre_frag)
					{
						return;
					}
					bIs_Clipboard_FRAGMENT = true;
					break;
			} // switch(eXMLCase)

			// *********************
			CNode			NODE_mi;
			CNode			NODE_Loaded;
			CNode			Temp_Node;
			bool			bPasting_Single_Node;
			CNode			Node_SC;
			CNodeList		m_node_list;
			CNode			m_inserted;
			bool			bEnd_Node;
			bool			bEnd_Node_HTML_CaretRight;
			int				iTRY_EXCEPTION;
			CNode			m_n;

			// Inline fragment path. The fragment is loaded into the detached holder NODE_mi and
			// its children are then placed into the document one by one. If loadFromXMLNode
			// returns an img, that image alone is selected afterwards.
			if (bIs_Clipboard_FRAGMENT == true)
			{
				NODE_mi = new CNode();
				Temp_Node = null;
				bPasting_Single_Node = false;
				NODE_Loaded = null;
				NODE_Loaded = NODE_mi.loadFromXMLNode(node, CORE_Types, CORE_IDList, CORE_MathMLEntityManager, true, null, bDoContextInsert);
				try
				{
					if ((NODE_Loaded != null) && (NODE_Loaded.mType != null) && (NODE_Loaded.mType.MathML_Type == Types.enumType.h_img))
					{
						Temp_Node = NODE_Loaded;
						bPasting_Single_Node = true;
					}
				}
				catch{}

				Node_SC = NodeToInsertInto;
				// When the target is itself a paragraph-like node or cell, the children are
				// appended at its end. A leading whitespace child is skipped if the target is
				// empty or already ends with whitespace, so no doubled space is created.
				if (IsHTMLParagraphLikeNode_or_TD(Node_SC) == true)
				{
					if ((NODE_mi != null) && (NODE_mi.mType != null))
					{
						m_node_list = NODE_mi.getChildNodes();
						m_inserted = m_node_list.getNextNode();
						iTRY_EXCEPTION = 0;
						while (m_inserted != null)
						{
							bEnd_Node = true;

							// iTRY_EXCEPTION counts iterations, so only the very first child gets
							// the whitespace check.
							if ((iTRY_EXCEPTION == 0) && (m_inserted.mType.MathML_Type == Types.enumType.bradato_whiteSpace))
							{
								if (Node_SC.lastChild == null)
								{
									bEnd_Node = false;
								}
								else if ((Node_SC.lastChild != null) && (Node_SC.lastChild.mType.MathML_Type == Types.enumType.bradato_whiteSpace))
								{
									bEnd_Node = false;
								}
							}
							// ****************************************
							if (bEnd_Node == true)
							{
								Node_SC.appendChild(m_inserted);
								// Temp_Node tracks the last appended node so the caret can be
								// placed after it.
								Temp_Node = m_inserted;
							}
							// ****************************************
							m_inserted = m_node_list.getNextNode();
							iTRY_EXCEPTION++;
						}

						// The caret goes to the start of the node following the last inserted one,
						// or to the right side of the last inserted node when nothing follows it.
						if (Temp_Node != null)
						{
							if (Temp_Node.nextSibling != null)
							{
								selectNode(Temp_Node.nextSibling, false);
							}
							else
							{
								selectNode(Temp_Node, true);
							}
						}
					}
				}
				else
				{
					if ((NODE_mi != null) && (NODE_mi.mType != null))
					{
						m_node_list = NODE_mi.getChildNodes();

						m_inserted = m_node_list.getNextNode();
						iTRY_EXCEPTION = 0;
						while (m_inserted != null)
						{
							// While the anchor is still the original target with its caret on the
							// left, the node goes before the target and becomes the anchor. Later
							// nodes take the else branch and go after the previous one, keeping
							// their order. For example, target X with children [a, b, c] gives a b
							// c X, and the caret ends on X's left side.
							if ((Node_SC == NodeToInsertInto) && (NodeToInsertInto.caretRight == false))
							{
								// A leading whitespace child is dropped when the target is first
								// in its parent, so the paragraph does not start with a space.
								if ((iTRY_EXCEPTION == 0) && (m_inserted.mType.MathML_Type == Types.enumType.bradato_whiteSpace))
								{
									if (Node_SC.previousSibling != null)
									{
										Node_SC.insertBefore(m_inserted);
										Node_SC = m_inserted;
									}
								}
								else
								{
									Node_SC.insertBefore(m_inserted);
									Node_SC = m_inserted;
								}
							}
							else
							{
								if ((iTRY_EXCEPTION == 0) && (m_inserted.mType.MathML_Type == Types.enumType.bradato_whiteSpace))
								{
									// In the after-anchor branch a leading whitespace child is
									// dropped when the anchor is already whitespace.
									if (Node_SC.mType.MathML_Type != Types.enumType.bradato_whiteSpace)
									{
										Node_SC.insertAfter(m_inserted);
										Temp_Node = m_inserted;
										Node_SC = m_inserted;
									}
								}
								else
								{
									Node_SC.insertAfter(m_inserted);
									Temp_Node = m_inserted;
									Node_SC = m_inserted;
								}
							}

							m_inserted = m_node_list.getNextNode();
							iTRY_EXCEPTION++;
						}

						if (Temp_Node != null)
						{
							// A single pasted image is selected itself with the caret on its left;
							// otherwise the caret goes just after the last inserted node.
							if (bPasting_Single_Node == true)
							{
								selectNode(Temp_Node, false);
							}
							else
							{
								if (Temp_Node.nextSibling != null)
								{
									selectNode(Temp_Node.nextSibling, false);
								}
								else
								{
									selectNode(Temp_Node, true);
								}
							}
						}
					}
				}
				return;
			}

			if (bIsClipboard_SINGLE_EQN == true)
			{
				// Runs when the target or its parent is a paragraph-like node or table cell;
				// otherwise the method returns without inserting.
				if ((NodeToInsertInto.parentNode != null) && (IsHTMLParagraphLikeNode_or_TD(NodeToInsertInto.parentNode) == true) || ((NodeToInsertInto != null) && IsHTMLParagraphLikeNode_or_TD(NodeToInsertInto)))
				{
					m_n = new CNode();
					bEnd_Node = false;
					bEnd_Node_HTML_CaretRight = false;

					// The equation is placed at the start of the target when the target is the
					// paragraph or cell itself, after the target when its caret is on the right,
					// and before it otherwise.
					if ((NodeToInsertInto != null) && IsHTMLParagraphLikeNode_or_TD(NodeToInsertInto))
					{
						bEnd_Node_HTML_CaretRight = true;
					}
					else if (NodeToInsertInto.caretRight == true)
					{
						bEnd_Node = true;
					}

					// The equation is loaded twice: once with the flag false before it is placed
					// in the tree, and once with true after placement. The node returned by the
					// second call is the one selected.
					m_n.loadFromXMLNode(node, CORE_Types, CORE_IDList, CORE_MathMLEntityManager, false, null);

					if (bEnd_Node_HTML_CaretRight == true)
					{
						if (NodeToInsertInto.firstChild == null)
						{
							NodeToInsertInto.appendChild(m_n);
						}
						else
						{
							// Into a non-empty paragraph the equation goes before the paragraph's
							// first child.
							NodeToInsertInto = NodeToInsertInto.firstChild;
							NodeToInsertInto.insertBefore(m_n);
						}
					}
					else if (bEnd_Node == true)
					{
						NodeToInsertInto.insertAfter(m_n);
					}
					else
					{
						NodeToInsertInto.insertBefore(m_n);
					}

					m_inserted = m_n.loadFromXMLNode(node, CORE_Types, CORE_IDList, CORE_MathMLEntityManager, true, null);

					// mathML_DisplayStyle is cleared after the second load, so the equation is not
					// left in display style.
					m_n.mathML_DisplayStyle = false;

					if (m_inserted != null)
					{
						selectNode(m_inserted, m_inserted.caretRight);
					}
				}

				return;
			}  // if(bIsClipboard_SINGLE_EQN == true)

			// *********************
			bool			bNewLineEnd;
			CNode			NODE_LastInserted;
			CNode			NodeToInsertAt;
			int				iU;
			int				iMathoidx;
			int				i;

			bNewLineEnd = false;
			NODE_LastInserted = null;

			// General path. It needs a fragment with children; iU holds how many top-level
			// children there are.
			if((node != null) && (node.HasChildNodes == true))
			{
				NodeToInsertAt = NodeToInsertInto;

				iU = 0;
				iU = node.ChildNodes.Count;

				iMathoidx = 0;

				// An empty mrow target is counted out of the parent's children (iMathoidx = 1) and
				// removed once the content is in.
				if ((NodeToInsertAt.mType != null) && (NodeToInsertAt.mType.MathML_Type == Types.enumType.m_row) && (NodeToInsertAt.hasChildNodes() == false))
				{
					bLastWrapLine = true;
					iMathoidx = 1;
				}

				// Wraps the target in an mrow when adding the fragment would reach the parent's
				// child limit (-1 means no limit), or when the parent is multiscripts or action.
				// For example, with maxChilds 2, childCount 2, a non-empty target and iU 1: 2 - 0
				// + 1 = 3 ≥ 2, so the target is wrapped.
				if (((NodeToInsertAt.mType.Namespace == Types.enumNamespace.mathML) && (NodeToInsertAt.parentNode != null) && (NodeToInsertAt.parentNode.mType.maxChilds != -1) && (NodeToInsertAt.parentNode.childCount - iMathoidx + iU >= NodeToInsertAt.parentNode.mType.maxChilds)) || ((NodeToInsertAt.parentNode.mType.MathML_Type == Types.enumType.m_multiscripts) || (NodeToInsertAt.parentNode.mType.MathML_Type == Types.enumType.m_action)))
				{
					NodeToInsertAt = wrapNodeInMRowElement(NodeToInsertAt);
				}

				// Multiline table insert. The target must sit in an mtd inside an mtr, and the
				// fragment must be a single mtable whose mtr rows each start with an mtd.
				if (bIsClipboard_MultiLine == true)
				{
					// MULTILINE TABLE INSERT
					CNode			SC_STARTTABLE;
					CNode			SC_TD;
					CNode			SC_TR;
					XmlNode			XML_Node_MTABLE;
					int				iMLoopEnd;
					bool			SC_GET_Insert_FIRST;
					bool			SC_GET_Insert_LAST;
					CNode			SC_Selection;
					CNode			SC_NewTR;
					CNode			SC_NewTD;
					CNode			SC_mrow;
					CNode			SC_after_Selection;
					CNode			SC_NewTR_LAST;
					CNode			SC_NewTD_LAST;
					CNode			SC_mrow_LAST;
					XmlNode			node_child;
					XmlNode			node_child_The_Next;
					XmlNode			node_temp;
					CNode			NODE_MathEntity;
					CNode			m_nMML;
					bool			bIntoFrame;

					SC_STARTTABLE = null;
					SC_TD = null;
					SC_TR = null;

					if ((NodeToInsertAt.parentNode != null) && (NodeToInsertAt.parentNode.mType.MathML_Type == Types.enumType.m_td))
					{
						SC_TD = NodeToInsertAt.parentNode;
						if ((SC_TD.parentNode != null) && (SC_TD.parentNode.mType.MathML_Type == Types.enumType.m_tr))
						{
							SC_TR = SC_TD.parentNode;
						}
					}

					if ((SC_TD != null) && (SC_TR != null))
					{
						SC_STARTTABLE = SC_TR.parentNode;

						XML_Node_MTABLE = null;
						if((node.ChildNodes != null) && (node.ChildNodes.Count == 1) && (node.FirstChild != null) && (node.FirstChild.NodeType == XmlNodeType.Element) && (node.FirstChild.Name == "mtable"))
						{
							XML_Node_MTABLE = node.FirstChild;
							iMLoopEnd = XML_Node_MTABLE.ChildNodes.Count;

							if (iMLoopEnd > 0)
							{
								SC_GET_Insert_FIRST = false;
								SC_GET_Insert_LAST = false;

								SC_Selection = null;
								// Reads the caret position. At the start of a node, that node is
								// the split point, and FIRST mode applies when it is also first in
								// its cell. At the right of the last node, LAST mode applies; at
								// the right of any other node, the next sibling is the split
								// point.
								if (NodeToInsertAt.caret == 0)
								{
									SC_Selection = NodeToInsertAt;
									if (NodeToInsertAt.previousSibling == null)
									{
										SC_GET_Insert_FIRST = true;
									}
								}

								if (NodeToInsertAt.caretRight == true)
								{
									if (NodeToInsertAt.nextSibling == null)
									{
										SC_GET_Insert_LAST = true;
									}
									else
									{
										SC_Selection = NodeToInsertAt.nextSibling;
									}
								}

								// The L variants (copyL, copyLP) insert an empty row before the
								// current row, ahead of the pasted rows that FIRST mode also puts
								// before that row.
								if (SC_GET_Insert_FIRST == true)
								{
									if ((eXMLCase == enumCP_Cases.math_multiline_copyL) || (eXMLCase == enumCP_Cases.math_multiline_copyLP))
									{
										SC_NewTR = CreateNode("mtr");
										SC_NewTD = CreateNode("mtd");
										SC_mrow = CreateNode("mrow");

										SC_NewTD.appendChild(SC_mrow);
										SC_NewTR.appendChild(SC_NewTD);
										SC_TR.insertBefore(SC_NewTR);
									}
								}

								// A caret in the middle of a cell splits the row. A new row is
								// inserted after the current one, and every node from the split
								// point on moves into its cell. For example, cell "a b | c d"
								// keeps a b, and the new row gets c d.
								if ((SC_Selection != null) && (SC_Selection.previousSibling != null) && (SC_GET_Insert_FIRST == false) && (SC_GET_Insert_LAST == false))
								{
									SC_NewTR = CreateNode("mtr");
									SC_NewTD = CreateNode("mtd");
									SC_mrow = CreateNode("mrow");

									SC_NewTR.appendChild(SC_NewTD);

									SC_after_Selection = SC_Selection.previousSibling;
									if ((SC_after_Selection != null) && (SC_TR.insertAfter(SC_NewTR) == true))
									{
										while (SC_after_Selection.nextSibling != null)
										{
											MoveNode_to_Parent_as_last_Child(SC_after_Selection.nextSibling, SC_NewTD);
										}
									}

									if ((SC_NewTD != null) && (SC_NewTD.childCount == 0))
									{
										// If nothing moved into the new cell, an empty mrow keeps
										// it from being empty.
										SC_NewTD.appendChild(SC_mrow);
									}

									// After a split, L variants paste in FIRST mode before the new
									// row's content. Other variants paste in LAST mode after the
									// node in front of the split point.
									if (((eXMLCase == enumCP_Cases.math_multiline_copyL) || (eXMLCase == enumCP_Cases.math_multiline_copyLP)) && (SC_NewTD.firstChild != null))
									{
										SC_GET_Insert_FIRST = true;
										NodeToInsertAt = SC_NewTD.firstChild;
										SC_TR = SC_NewTR;
										SC_TD = SC_TR.firstChild;
									}
									else
									{
										NodeToInsertAt = SC_after_Selection;
										SC_GET_Insert_LAST = true;
									}
								}

								// Each mtr of the pasted table is loaded into a complete row node
								// m_n; rows not starting with an mtd are skipped.
								for (i = 0; i < iMLoopEnd; i++)
								{
									node_child = null;
									node_child = XML_Node_MTABLE.ChildNodes[i];

									if ((node_child != null) && (node_child.NodeType == XmlNodeType.Element) && (node_child.Name == "mtr"))
									{
										node_child_The_Next = null;
										node_child_The_Next = node_child;
										if ((node_child_The_Next.FirstChild != null) && (node_child_The_Next.FirstChild.NodeType == XmlNodeType.Element) && (node_child_The_Next.FirstChild.Name == "mtd"))
										{
											node_temp = null;
											node_temp = node_child_The_Next.FirstChild;
											if (node_temp != null)
											{
												m_n = new CNode();
												m_n.loadFromXMLNode(node_child_The_Next, CORE_Types, CORE_IDList, CORE_MathMLEntityManager, true, null);

												if (SC_GET_Insert_FIRST == true)
												{
													// In FIRST mode, the last pasted row of a non-P
													// variant with a split point is not added as a row.
													// Its cell content is merged in front of the split
													// point, joining the row with the text after the
													// caret. Every other row goes before the current
													// row.
													if ((i == iMLoopEnd - 1) && (SC_Selection != null) && (eXMLCase != enumCP_Cases.math_multiline_copyLP) && (eXMLCase != enumCP_Cases.math_multiline_copyP))
													{
														if ((m_n.firstChild != null) && (m_n.firstChild.mType != null) && (m_n.firstChild.mType.MathML_Type == Types.enumType.m_td))
														{
															m_node_list = null;
															m_node_list = m_n.firstChild.getChildNodes();
															for (iMathoidx = 0; iMathoidx < m_node_list.Length; iMathoidx++)
															{
																NODE_MathEntity = null;
																NODE_MathEntity = m_node_list.getNodebyIndex(iMathoidx);
																if (NODE_MathEntity != null)
																{
																	SC_Selection.insertBefore(NODE_MathEntity);
																}
															}
														}
													}
													else if ((m_n != null) && (m_n.mType != null))
													{
														SC_TR.insertBefore(m_n);
													}
												}
												else if (SC_GET_Insert_LAST == true)
												{
													// In LAST mode the first pasted row becomes a new
													// row after the current one for L variants.
													// Otherwise its cell content is appended after the
													// insertion node in order, with m_nMML tracking the
													// last node placed.
													if (i == 0)
													{
														if ((eXMLCase == enumCP_Cases.math_multiline_copyL) || (eXMLCase == enumCP_Cases.math_multiline_copyLP))
														{
															if ((m_n != null) && (m_n.mType != null))
															{
																SC_TR.insertAfter(m_n);
																SC_TR = m_n;
																SC_TD = SC_TR.firstChild;
															}
														}
														else if ((m_n.firstChild != null) && (m_n.firstChild.mType != null) && (m_n.firstChild.mType.MathML_Type == Types.enumType.m_td))
														{
															m_node_list = null;
															m_node_list = m_n.firstChild.getChildNodes();
															m_nMML = null;
															for (iMathoidx = 0; iMathoidx < m_node_list.Length; iMathoidx++)
															{
																NODE_MathEntity = null;
																NODE_MathEntity = m_node_list.getNodebyIndex(iMathoidx);
																if (NODE_MathEntity != null)
																{
																	if (iMathoidx == 0)
																	{
																		m_nMML = null;
																		NodeToInsertAt.insertAfter(NODE_MathEntity);
																		m_nMML = NodeToInsertAt.nextSibling;
																	}
																	else if (m_nMML != null)
																	{
																		m_nMML.insertAfter(NODE_MathEntity);
																		m_nMML = m_nMML.nextSibling;
																	}
																}
															}
														}
													}
													else if (i == iMLoopEnd - 1)
													{
														// For the last pasted row of a non-P variant, when a
														// row follows, the content is merged into the start
														// of that row's first cell. It goes before that
														// cell's first child, which is selected, or is
														// appended to the cell when the cell has no
														// children.
														if ((SC_TR.nextSibling != null) && (eXMLCase != enumCP_Cases.math_multiline_copyLP) && (eXMLCase != enumCP_Cases.math_multiline_copyP))
														{
															if ((m_n.firstChild != null) && (m_n.firstChild.mType != null) && (m_n.firstChild.mType.MathML_Type == Types.enumType.m_td))
															{
																m_node_list = null;
																m_node_list = m_n.firstChild.getChildNodes();
																bIntoFrame = false;
																m_nMML = null;

																if ((SC_TR.nextSibling.firstChild != null) && (SC_TR.nextSibling.firstChild.firstChild != null))
																{
																	NodeToInsertAt = SC_TR.nextSibling.firstChild.firstChild;

																	_selectNode(NodeToInsertAt, false, false, true);

																	bIntoFrame = true;
																}
																else
																{
																	m_nMML = SC_TR.nextSibling.firstChild;
																}

																for (iMathoidx = 0; iMathoidx < m_node_list.Length; iMathoidx++)
																{
																	NODE_MathEntity = null;
																	NODE_MathEntity = m_node_list.getNodebyIndex(iMathoidx);
																	if (NODE_MathEntity != null)
																	{
																		if (bIntoFrame == true)
																		{
																			NodeToInsertAt.insertBefore(NODE_MathEntity);
																		}
																		else if (m_nMML != null)
																		{
																			m_nMML.appendChild(NODE_MathEntity);
																		}
																	}
																}
															}
														}
														else
														{
															if ((m_n != null) && (m_n.mType != null))
															{
																// Otherwise the last row is appended as a row. A P
																// variant with no split point also adds an empty
																// trailing row and puts the caret in it.
																SC_TR.insertAfter(m_n);
																SC_TR = m_n;
																SC_TD = SC_TR.firstChild;
															}

															if ((SC_Selection == null) && ((eXMLCase == enumCP_Cases.math_multiline_copyLP) || (eXMLCase == enumCP_Cases.math_multiline_copyP)))
															{
																SC_NewTR_LAST = CreateNode("mtr");
																SC_NewTD_LAST = CreateNode("mtd");
																SC_mrow_LAST = CreateNode("mrow");

																SC_NewTR_LAST.appendChild(SC_NewTD_LAST);
																SC_NewTD_LAST.appendChild(SC_mrow_LAST);

																if (SC_TR.insertAfter(SC_NewTR_LAST) == true)
																{
																	_selectNode(SC_mrow_LAST, false, false, true);
																	bNewLineEnd = true;
																}
															}
														}
													}
													else if ((m_n != null) && (m_n.mType != null))
													{
														// Middle rows are appended after SC_TR, which then
														// advances to the row just added so the order is
														// kept.
														SC_TR.insertAfter(m_n);
														SC_TR = m_n;
														SC_TD = SC_TR.firstChild;
													}
												} // if(SC_GET_Insert_LAST == true)
											} // if(node_temp != null)
										}
									}
								} // for(i=0; i < iMLoopEnd; i++)

								try
								{
									if (SC_STARTTABLE != null)
									{
										// Levels in the whole table are recomputed after its rows
										// and cells have been changed.
										SC_STARTTABLE.setNodeLevels();
									}
								}
								catch{}
							}
						}
					}
				}
				else if (NodeToInsertAt.caretRight == true)
				{
					CNode			m_AfterNode;
					CNode			m_nMML_Last;
					CNode			NODE_tempX;
					CNodeList		m_nl_MML;
					CNode			node_array;
					XmlNode			node_child;

					m_AfterNode = NodeToInsertAt;
					m_nMML_Last = null;

					if ((bPaste == true) && (node.Name == "math"))
					{
						NODE_tempX = new CNode();
						NODE_tempX.loadFromXMLNode(node, CORE_Types, CORE_IDList, CORE_MathMLEntityManager, true, null);

						if ((NODE_tempX.mType != null) && (NODE_tempX.hasChildNodes()))
						{
							m_nl_MML = NODE_tempX.getChildNodes();

							node_array = m_nl_MML.getNextNode();

							NODE_LastInserted = m_AfterNode;
							i = 0;

							while ((m_AfterNode != null) && (node_array != null))
							{
								m_AfterNode.insertAfter(node_array);
								m_nMML_Last = node_array;

								node_array = m_nl_MML.getNextNode();
								m_AfterNode = m_AfterNode.nextSibling;

								i++;
							}

							// The caret goes to the start of the node after the last inserted one,
							// or to the right of that node when it is last.
							if (m_nMML_Last != null)
							{
								if (m_nMML_Last.nextSibling != null)
								{
									selectNode(m_nMML_Last.nextSibling, false);
								}
								else
								{
									selectNode(m_nMML_Last, true);
								}

								bNewLineEnd = true;
							}
						}
					}
					else if (bIsMultiBlockClipboard == false)
					{
						// Otherwise each top-level child is loaded and inserted on its own. This
						// is skipped for a multi-block clipboard, which places no nodes on this
						// path.
						for (i = 0; i < iU; i++)
						{
							node_child = node.ChildNodes[i];

							// A top-level mstyle is not kept as a node, as when it is loaded: its
							// content, loaded with its style, goes in its place.
							if (node_child.Name == "mstyle")
							{
								string sCSS = "";
								NODE_tempX = CreateNode("mrow");
								m_nMML_Last = NODE_tempX.loadFromXMLNode_mStyle(node_child, CORE_Types, CORE_IDList, CORE_MathMLEntityManager, true, null, ref sCSS, ref sCSS, 0);
								// The anchor advances to each node after it is inserted, so the
								// loaded mstyle content keeps its order.
								for (m_nl_MML = NODE_tempX.getChildNodes(); (node_array = m_nl_MML.getNextNode()) != null; m_AfterNode = node_array)
								{
									m_AfterNode.insertAfter(node_array);
								}
								if (m_nMML_Last != null)
								{
									selectNode(m_nMML_Last, m_nMML_Last.caretRight);
									bNewLineEnd = true;
									bSelectedAfter = true;
								}
								continue;
							}

							m_n = new CNode();
							// Loaded as a node with the flag false before insertion and reloaded
							// with true afterwards. The node returned by the reload is the one
							// selected.
							m_n.loadFromXMLNode(node_child, CORE_Types, CORE_IDList, CORE_MathMLEntityManager, false, null);

							// ORIGINAL INSERT PASTE **************************************
							if (m_n.mType != null)
							{
								m_AfterNode.insertAfter(m_n);

								if ((applicationMode == enumApplicationMode.HTML) && (m_n.level == 2))
								{
									// Nodes inserted at level 2 in HTML mode are marked as added
									// through SetRenderState_Added.
									SetRenderState_Added(m_n);
								}

								m_nMML_Last = m_n.loadFromXMLNode(node_child, CORE_Types, CORE_IDList, CORE_MathMLEntityManager, true, null);

								if (m_nMML_Last != null)
								{
									selectNode(m_nMML_Last, m_nMML_Last.caretRight);

									bNewLineEnd = true;
									bSelectedAfter = true;
								}
								else if (i == 0)
								{
									// When the reload returns nothing for the first child, that
									// node is remembered so the caret can be placed on it after
									// the loop.
									NODE_LastInserted = m_n;
								}
							}

							// The anchor moves to the node just inserted, so the next child
							// follows it.
							m_AfterNode = m_n;
						}
					}
				}
				else
				{
					CNode			m_nMML;
					CNode			NODE_tempX;
					CNode			node_array;
					XmlNode			node_child;
					CNodeList		XMLFragmentNodes;
					CNode			NODE_Fragment;
					int				iMLoopIndex;
					bool			bIs_FirstNode;
					bool			bIs_LastNode;
					bool			bIs_FirstNode_IN_LIST;
					bool			bIs_LastNode_IN_LIST;

					m_nMML = null;

					// Before-caret path. Each node goes immediately before the same fixed target,
					// so order is kept: target X with children [a, b] gives a b X, and the caret
					// stays on X's left side.
					if ((bPaste == true) && (node.Name == "math"))
					{
						NODE_tempX = new CNode();
						NODE_tempX.loadFromXMLNode(node, CORE_Types, CORE_IDList, CORE_MathMLEntityManager, true, null);

						if ((NODE_tempX.mType != null) && (NODE_tempX.hasChildNodes()))
						{
							m_node_list = NODE_tempX.getChildNodes();

							node_array = m_node_list.getNextNode();

							i = 0;

							while ((NodeToInsertAt != null) && (node_array != null))
							{
								NodeToInsertAt.insertBefore(node_array);

								node_array = m_node_list.getNextNode();

								i++;
							}

							selectNode(NodeToInsertAt, false);

							bNewLineEnd = true;
						}
					}
					else if (node.Name == "math")
					{
						// Non-clipboard math: each top-level child is loaded in two steps and
						// placed before the target, in the same way as in the after-caret branch.
						for (i = 0; i < iU; i++)
						{
							node_child = node.ChildNodes[i];

							// A top-level mstyle is loaded as in the branch above.
							if (node_child.Name == "mstyle")
							{
								string sCSS = "";
								NODE_tempX = CreateNode("mrow");
								m_nMML = NODE_tempX.loadFromXMLNode_mStyle(node_child, CORE_Types, CORE_IDList, CORE_MathMLEntityManager, true, null, ref sCSS, ref sCSS, 0);
								for (m_node_list = NODE_tempX.getChildNodes(); (node_array = m_node_list.getNextNode()) != null; )
								{
									NodeToInsertAt.insertBefore(node_array);
								}
								if (m_nMML != null)
								{
									selectNode(m_nMML, m_nMML.caretRight);
									bSelectedAfter = true;
									bNewLineEnd = true;
								}
								continue;
							}

							m_n = new CNode();
							m_n.loadFromXMLNode(node_child, CORE_Types, CORE_IDList, CORE_MathMLEntityManager, false, null);

							if (m_n.mType != null)
							{
								// ORIGINAL INSERT PASTE **************************************
								m_n.mType.MathML_Type = m_n.mType.MathML_Type;

								NodeToInsertAt.insertBefore(m_n);

								if ((applicationMode == enumApplicationMode.HTML) && (m_n.level == 2))
								{
									SetRenderState_Added(m_n);
								}

								m_nMML = m_n.loadFromXMLNode(node_child, CORE_Types, CORE_IDList, CORE_MathMLEntityManager, true, null);
								if (m_nMML != null)
								{
									selectNode(m_nMML, m_nMML.caretRight);

									bSelectedAfter = true;
									bNewLineEnd = true;
								}
							}
						}   // EXIT LOOP ***********************
					} //  pasting MATH **************************
					else
					{
						// Non-math HTML content goes through insertXMLFragment_Node, and the
						// caller is told to renumber.
						bUpdateNumbering = true;

						for (i = 0; i < iU; i++)
						{
							node_child = node.ChildNodes[i];

							bIs_FirstNode_IN_LIST = false;
							bIs_LastNode_IN_LIST = false;
							bIs_FirstNode = false;
							bIs_LastNode = false;

							if (i == 0)
							{
								bIs_FirstNode = true;
							}
							// A node is marked last only when there is more than one child, so a
							// lone child counts as first but not last.
							if ((iU > 1) && (i == iU - 1))
							{
								bIs_LastNode = true;
							}

							if ((node_child.Name == "ul") || (node_child.Name == "ol"))
							{
								XMLFragmentNodes = null;
								// ul and ol lists are broken into their paragraphs by
								// GetItemListPatagraphs. Each paragraph is inserted on its own
								// with the list argument true and no XML node, and the first and
								// last markers are recomputed over the flattened sequence.
								XMLFragmentNodes = GetItemListPatagraphs(node_child);

								if (XMLFragmentNodes != null)
								{
									for (iMLoopIndex = 0; iMLoopIndex < XMLFragmentNodes.Length; iMLoopIndex++)
									{
										if ((i == 0) && (iMLoopIndex == 0))
										{
											bIs_FirstNode = true;
										}
										else
										{
											bIs_FirstNode = false;
										}
										if ((iU > 1) && (i == iU - 1) && (iMLoopIndex == XMLFragmentNodes.Length - 1))
										{
											bIs_LastNode = true;
										}
										else
										{
											bIs_LastNode = false;
										}
										NODE_Fragment = XMLFragmentNodes.getNodebyIndex(iMLoopIndex);

										insertXMLFragment_Node(NodeToInsertAt, m_SelectedRowNode_Backup,
											null, NODE_Fragment, bIs_FirstNode,
											bIs_FirstNode_IN_LIST, bIs_LastNode_IN_LIST, true,
											ref NODE_LastInserted, ref m_nMML,
											ref bNewLineEnd, bDoContextInsert);
									}
								}
							}
							else
							{
								NODE_Fragment = new CNode();
								// The first-in-list flag is set only for the first node of a
								// multi-block para_block paste into a split paragraph whose
								// backed-up row is a paragraph-like node with children.
								if ((bIs_FirstNode == true) && (eXMLCase == enumCP_Cases.para_block) && (cpCaseCopySelection == enumCP_Cases.para_frag) && (bIsMultiBlockClipboard == true)
									&& (m_SelectedRowNode_Backup != null)
									&& (m_SelectedRowNode_Backup.lastChild != null)
									&& (IsHTMLParagraphLikeNode(m_SelectedRowNode_Backup) == true)
									&& (bSplitParentNode == true))
								{
									bIs_FirstNode_IN_LIST = true;
								}
								else if ((bIs_LastNode == true) && (eXMLCase == enumCP_Cases.para_block) && (cpCaseCopySelection == enumCP_Cases.para_frag))
								{
									// The last-in-list flag is set for the last node of a
									// multi-block para_block paste into a split paragraph when the
									// target is a paragraph-like node with children.
									if ((bIsMultiBlockClipboard == true) && (NodeToInsertAt != null) && (NodeToInsertAt.firstChild != null) && (IsHTMLParagraphLikeNode(NodeToInsertAt) == true))
									{
										if (bSplitParentNode == true)
										{
											bIs_LastNode_IN_LIST = true;
										}
									}
								}

								insertXMLFragment_Node(NodeToInsertAt, m_SelectedRowNode_Backup,
									node_child, NODE_Fragment, bIs_FirstNode, bIs_FirstNode_IN_LIST,
									bIs_LastNode_IN_LIST, false, ref NODE_LastInserted,
									ref m_nMML, ref bNewLineEnd, bDoContextInsert);
							}
						} // for (i = 0; i < iU; i++)
					} // NOT MathPaste
				} // caret = next char

				// ::::::::::::::::::::
				if ((bNewLineEnd == false) && (NODE_LastInserted != null))
				{
					// When no path placed the caret, the node remembered during insertion is
					// selected with the caret on its left side.
					selectNode(NODE_LastInserted, false);
				}
				// ::::::::::::::::::::

				if (bLastWrapLine == true)
				{
					// The placeholder mrow is deleted after the paste. If it is still selected,
					// selectBeforeDelete moves the selection first so the caret does not stay on a
					// deleted node.
					if (NodeToInsertAt == CORE_SelectedNode)
					{
						selectBeforeDelete(NodeToInsertAt);
					}
					deleteNode(NodeToInsertAt);
				}
			} // if((node != null) && (node.HasChildNodes == true))

			// *********************
			// RESELECT THE PASTED MATH
			if (bIsClipboardMath == true)
			{
				// Reselect step. It runs only when the paste ended on an empty mrow and the
				// original selection was captured in sMath.
				if ((bSelectedAfter == true) && (CORE_SelectedNode.mType.MathML_Type == Types.enumType.m_row))
				{
					CNode		NODE_Reselect = null;

					if (CORE_SelectedNode.childCount == 0)
					{
						CNode		NODE_SelectFirst = null;
						CNode		NODE_SelectLast = null;
						CNode		NODE_RowParent = null;

						try
						{
							CNode		NODE_RowPrevious = null;
							CNode		NODE_RowNext = null;
							CNode		NODE_EmptyRow = null;
							int			iRowIndex;
							bool		bUpdateNumbering_Math;

							NODE_EmptyRow = CORE_SelectedNode;
							NODE_EmptyRow.caret = 0;
							NODE_RowPrevious = NODE_EmptyRow.previousSibling;
							NODE_RowNext = NODE_EmptyRow.nextSibling;
							NODE_RowParent = NODE_EmptyRow.parentNode;
							// The neighbours, parent and index of the empty row are saved, so the
							// inserted content can be found by position once the recursive insert
							// has changed the tree.
							iRowIndex = CORE_SelectedNode.index;

							bUpdateNumbering_Math = false;
							// Recursive insert of the captured math text, without an OnInsert
							// notification, into the empty row.
							_insertXMLFragment(false, sMath, true, ref bUpdateNumbering_Math);

							try
							{
								// The node now at the saved index in the parent is taken as the
								// inserted content; a bad index is swallowed, leaving it null.
								NODE_Reselect = NODE_RowParent.getChildNodes().getNodebyIndex(iRowIndex);
							}
							catch{}

							if (NODE_Reselect != null)
							{
								// The selection range covers the whole cell inside an mtd, or all
								// children of an mrow. Inside mfenced it runs between the saved
								// previous and next neighbours that are not deleted, or out to the
								// parent's first or last child.
								if ((NODE_Reselect.parentNode != null) && (NODE_Reselect.parentNode.mType.MathML_Type == Types.enumType.m_td))
								{
									NODE_SelectFirst = NODE_Reselect.parentNode.firstChild;
									NODE_SelectLast = NODE_Reselect.parentNode.lastChild;
								}
								else if ((NODE_Reselect.mType.MathML_Type == Types.enumType.m_row) && (NODE_Reselect.firstChild != null))
								{
									NODE_EmptyRow = NODE_Reselect;
									if ((NODE_EmptyRow.firstChild != null) && (NODE_EmptyRow.lastChild != null))
									{
										NODE_SelectFirst = NODE_EmptyRow.firstChild;
										NODE_SelectLast = NODE_EmptyRow.lastChild;
									}
									else
									{
										NODE_SelectFirst = NODE_EmptyRow;
										NODE_SelectLast = NODE_EmptyRow;
									}
								}
								else if ((NODE_Reselect.parentNode != null) && (NODE_Reselect.parentNode.mType.MathML_Type == Types.enumType.m_fenced))
								{
									if ((NODE_RowPrevious != null) && (NODE_RowPrevious.bDeleted == false) && (NODE_RowNext != null) && (NODE_RowNext.bDeleted == false))
									{
										NODE_SelectFirst = NODE_RowPrevious.nextSibling;
										NODE_SelectLast = NODE_RowNext.previousSibling;
									}
									else if ((NODE_RowPrevious != null) && (NODE_RowPrevious.bDeleted == false))
									{
										NODE_SelectFirst = NODE_RowPrevious.nextSibling;
										NODE_SelectLast = NODE_RowParent.lastChild;
									}
									else if ((NODE_RowNext != null) && (NODE_RowNext.bDeleted == false))
									{
										NODE_SelectFirst = NODE_RowParent.firstChild;
										NODE_SelectLast = NODE_RowNext.previousSibling;
									}
								}
							}
						}
						catch{}

						if ((NODE_SelectFirst != null) && (NODE_SelectLast != null))
						{
							// Builds a multi-selection with the caret on the right of the last
							// node and the anchor at caret 0 of the first node, then returns.
							selectNode(NODE_SelectLast, true);
							m_MultiSelectNode = NODE_SelectFirst;
							MultiSelectNode_Caret = 0;
							MultiSelectNode_CaretPix = -9999;
							m_bMultiSelect = true;
							return;
						}

						if (NODE_RowParent != null)
						{
							// Without a range, the multi-selection is dropped and a single caret
							// goes on the left of the reselected node.
							MultiSelect = false;
							selectNode(NODE_Reselect, false);
						}
					}
				}
			}
		}
	}

	// *******************************************************
	// *******************************************************
	// *******************************************************
}
