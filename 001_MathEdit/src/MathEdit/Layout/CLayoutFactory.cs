/*
 * Chooses and attaches the layout object for one document node by its type, and sets the node's
 * visibility, behavior, skip and virtual-child flags to match. It does not walk the tree: a node
 * copies its visibility from its parent, so parents must be handled before their children for
 * hiding to spread down. Over, under and underover nodes whose base is a limit-style symbol
 * outside display style get the script layout CTerm instead of their own. Tables without a class
 * of their own may be tagged as figures before their layout is picked.
 */
using System;
using System.Xml;

using MathEdit.Types;
using MathEdit.Layout;
using MathEdit.Node;
using MathEdit.Graphics;

namespace MathEdit.Layout{
	public class CLayoutFactory{

		public static void LayoutFactory(CNode node, CGraphics g, int width, string path){
			CreateLayout(node,g,width,path);
		}

		/// <summary>
		/// Passes a width of 0 to the layout objects that take one.
		/// </summary>
		public static void LayoutFactory(CNode node, CGraphics g, string path){
			CreateLayout(node,g,0,path);
		}

		/// <summary>
		/// Adds class "bradato-figure" to a table that has no class of its own and is a one-cell
		/// image, or an image cell followed by a cell of class "bradato-figure-numbered".
		/// </summary>
		private static void Check_FigureClass(CNode node){
			bool bCheck = true;
			// A non-empty class attribute leaves the table as it is; a missing or empty one lets
			// the figure check run.
			if(node.mAttributes != null)
			{
				CAttribute styleAtt = null;

				styleAtt = node.mAttributes.getNamedAttribute("class");
				if(styleAtt != null){
					string styleval = "";
					styleval = styleAtt.val;
					if(styleval.Length > 0)
					{
						bCheck = false;
					}
				}
			}

			if(bCheck)
			{
				CNode n_Temp = null;
				CNode n_1st_TR = null;
				CNode n_2nd_TR = null;
				CNode n_1st_TD = null;
				CNode n_2nd_TD = null;
				bool b_Figure = false;
				bool b_Inner_Figure = false;

				// Only a table whose single child is a tbody is examined; any other shape keeps
				// both flags false.
				if(node.childCount == 1 && node.firstChild.mType.MathML_Type == enumType.h_tbody){
					n_Temp = node.firstChild;

					// Two rows: the first must hold one cell containing one img, and the second
					// one cell whose class is exactly bradato-figure-numbered.
					if(n_Temp.childCount == 2){
						if(n_Temp.firstChild.mType.MathML_Type == enumType.h_tr){
							n_1st_TR = n_Temp.firstChild;
						}

						if(n_Temp.lastChild.mType.MathML_Type == enumType.h_tr){
							n_2nd_TR = n_Temp.lastChild;
						}


						if(n_1st_TR != null && n_2nd_TR != null){
							if(n_1st_TR.childCount == 1 && n_1st_TR.firstChild.mType.MathML_Type == enumType.h_td){
								n_1st_TD = n_1st_TR.firstChild;
							}
							if(n_2nd_TR.childCount == 1 && n_2nd_TR.firstChild.mType.MathML_Type == enumType.h_td){
								n_2nd_TD = n_2nd_TR.firstChild;
							}

							if(n_1st_TD != null && n_2nd_TD != null){
								if(n_1st_TD.childCount == 1 && n_1st_TD.firstChild.mType.MathML_Type == enumType.h_img){
									if(n_2nd_TD.mAttributes != null){
										CAttribute clazz = null;
										clazz = n_2nd_TD.mAttributes.getNamedAttribute("class");
										if(clazz != null){
											if(clazz.val == "bradato-figure-numbered"){
												b_Figure = true;
											}
										}
									}

								}
							}
						}
					}else if(n_Temp.childCount == 1){
						if(n_Temp.firstChild.mType.MathML_Type == enumType.h_tr){
							n_1st_TR = n_Temp.firstChild;
						}
						if(n_1st_TR != null){
							if(n_1st_TR.childCount == 1 && n_1st_TR.firstChild.mType.MathML_Type == enumType.h_td){
								n_1st_TD = n_1st_TR.firstChild;
							}
							if(n_1st_TD != null){
								if(n_1st_TD.childCount == 1 && n_1st_TD.firstChild.mType.MathML_Type == enumType.h_img){
									b_Inner_Figure = true;
								}
							}
						}
					}
				}

				if(b_Inner_Figure || b_Figure){
					// The attribute list is created when it is missing so the class can be set.
					if(node.mAttributes == null)
					{
						node.mAttributes = new CAttributeList();
					}
					node.mAttributes.setAttribute("class", "bradato-figure");
				}
			}
		}

		/// <summary>
		/// Display style always keeps the under or over layout; otherwise the base decides, or the
		/// first child of an mrow base. Any exception counts as false.
		/// </summary>
		private static bool MovLimits(CNode node){
			try{
				if(node.mathML_DisplayStyle)
					return false;
				if(node.firstChild != null && IsMovLimitsSymbol(node.firstChild))
					return true;
				if(node.firstChild != null && node.firstChild.mType.MathML_Type == enumType.m_row && node.firstChild.firstChild != null && IsMovLimitsSymbol(node.firstChild.firstChild))
					return true;
			}
			catch{
			}
			return false;
		}

		private static bool IsMovLimitsSymbol(CNode node){
			bool bReturn = false;
			// Sonderfälle Text, auf welche der under-Layouter etc. reagieren soll.
			try{
				// Text nodes match only the exact strings lim, max and min; otherwise the first
				// child's entity Unicode must be one of the listed codes.
				if(node.text != null && node.text.Length > 0)
				{
					if(node.text == "lim" || node.text == "max" || node.text == "min")
					{
						bReturn = true;
					}
				}else if (node.firstChild != null && node.firstChild.m_Entity != null){
					string unicode = node.firstChild.m_Entity.Unicode;

					switch(unicode)
					{
						case "0222B":
						case "0222C":
						case "0222D":
						case "0222E":
						case "0222F":
						case "02232":
						case "02233":
						case "02230":
						case "022C1":
						case "02296":
						case "02211":
						case "022C3":
						case "02A04":
						case "022C0":
						case "02210":
						case "0220F":
						case "022C2":
						case "02A00":
						case "02A01":
						case "02A02":
							bReturn = true;
							break;

						default:
							break;
					}
				}
				// A matching symbol can still be vetoed. The node and its ancestors are checked
				// while their parent is in the MathML namespace, and a movablelimits attribute
				// that XmlConvert reads as false, such as "false" or "0", returns false. A value
				// it cannot parse throws, is caught, and that node is passed over.
				if(bReturn)
				{
					CNode n_parent = null;
					CAttribute att = null;

					n_parent = node;
					while(n_parent != null && n_parent.parentNode != null && n_parent.parentNode.mType.Namespace == enumNamespace.mathML)
					{
						try{
							if(n_parent.mAttributes != null){
								bool bVal = false;
								att = null;
								att = n_parent.mAttributes.getNamedAttribute("movablelimits");
								if(att != null){
									bVal = true;

									bVal = System.Xml.XmlConvert.ToBoolean(att.val);
									if(bVal == false){
										return false;
									}
								}
							}
						}catch{}	

						n_parent = n_parent.parentNode;
					}

					return true;
				}
			}catch{
			}

			return false;
		}

		private static void CreateLayout(CNode node, CGraphics g, int width, string path){
			// A node without a parent keeps its current bVisible value.
			if (node.parentNode != null)
				node.bVisible = node.parentNode.bVisible;

			// A node with no type gets no layout object, only the inherited visibility.
			if (node.mType != null)
			{
				// A hidden parent hides every descendant, whatever its type, because each child
				// copies the parent's bVisible and lands here.
				if (node.parentNode != null && node.parentNode.bVisible == false)
				{
					//no layouter-object
					//used as entry for head or script or meta or style ...
					node.layout = new CNotEditable(g);
					node.bVisible = false;
				}else switch(node.mType.MathML_Type)
				{
					case enumType.m_prescripts:
					case enumType.h_head: 
					case enumType.h_title:
					case enumType.h_style:
					case enumType.h_script:
					case enumType.h_meta:
					case enumType.h_link:
						// no layouter-object used as entry for head or script
						node.layout = new CNotEditable(g);
						node.bVisible = false;
						break;

					case enumType.m_none:
						// keine Ausgabe, ist nur statt einer leeren Zeichenkette vorhanden
						node.layout = new CNotEditable(g);
						node.bVisible = false;
						break;

					case enumType.h_hr:
						node.layout = new CHTMLHoricontalRule(node, width, g);
						break;

					case enumType.m_style:
						node.layout = new CStyle(g);
						break;

					case enumType.m_phantom:
						node.layout = new CPhantom(g);
						break;

					case enumType.m_num:
						node.layout = new CSymbol(g);
						node.behavior = enumBehavior.number;
						break;

					case enumType.h_img:
						node.layout = new CImage(node, path, g);
						break;

					case enumType.m_error:
						node.layout = new CSymbol(g);
						break;

					case enumType.m_sym:
						node.layout = new CSymbol(g);
						// Behavior follows the trimmed text length: "sin" gives text, "x" gives
						// identifier, and null, empty or blank text keeps standard.
						node.behavior = enumBehavior.standard;
						if(node.text != null){
							string strTrim = node.text.Trim();
							if(strTrim.Length > 1)
								node.behavior = enumBehavior.text;
							else if(strTrim.Length == 1)
								node.behavior = enumBehavior.identifier;
						}
						break;

					case enumType.m_literal:
						node.layout = new CStringLiteral(g);
						node.behavior = enumBehavior.text;
						break;

					case enumType.m_text:
						node.layout = new CSymbol(g);
						node.behavior = enumBehavior.text;
						break;

					case enumType.bradato_word:
						node.layout = new CHTMLWord(g);
						node.behavior = enumBehavior.text;
						break;

					case enumType.bradato_entity:
						node.layout = new CEntity(g);

                        //it is not possible to select with keyboard or mouse, so disable it! because of character formation
						node.bVirtualChild = true;
						break;

					case enumType.m_space:
						// MathML 2   6.4.3
						node.layout = new CMSpace(g);
						break;

					case enumType.bradato_whiteSpace:
					case enumType.bradato_whiteSpace_nbsp:
					case enumType.bradato_newLine:
						// MathML 2   6.4.3
						node.layout = new CWhiteSpace(g);
						break;

					case enumType.m_op:

						node.layout = new COperator(g);
						break;

					case enumType.m_glyph:
						node.layout = new CGlyph(g);
						node.bVirtualChild = true;
						break;

					case enumType.m_sup:
					case enumType.m_sub:
					case enumType.m_subsup:
						node.layout = new CTerm(g);
						break;

					case enumType.m_multiscripts:
						node.layout = new CMultiscripts(g);
						break;

					// With movable limits the node gets the same CTerm layout as msub, msup and
					// msubsup. For example, an munder on lim outside display style gets CTerm
					// instead of CUnder.
					case enumType.m_over:
						bool bMovLimits = false;
						
						if(MovLimits(node))
							bMovLimits = true;

						if (bMovLimits)
							node.layout = new CTerm(g);
						else
							node.layout = new COver(g);
						break;

					case enumType.m_under:
						bool bMovLimits3 = false;
						
						if(MovLimits(node))
							bMovLimits3 = true;

						if (bMovLimits3)
							node.layout = new CTerm(g);
						else
							node.layout = new CUnder(g);
						break;

					case enumType.m_underover:
						bool bMovLimits2 = false;
						
						if(MovLimits(node))
							bMovLimits2 = true;

						if (bMovLimits2)
							node.layout = new CTerm(g);
						else
							node.layout = new CUnderOver(g);
						break;
			
					case enumType.m_sqrt:
						node.layout = new CSquareRoot(g);
						break;
					
					case enumType.m_fenced:
						node.layout = new CFenced(g);
						break;

					case enumType.m_root:
						node.layout = new CRoot(g);
						break;

					case enumType.h_html:
						node.layout = new CHTML(g);
						break;

					case enumType.h_body:
						// Body and table layouts receive the width passed in, which is 0 through
						// the three-argument overload.
						node.layout = new CHTMLBody(width, g);
						break;

					case enumType.h_tbody:
					case enumType.h_thead:
					case enumType.h_tfoot:

						// A table section with bradato_show false is hidden; a value
						// Convert.ToBoolean cannot parse keeps it shown.
						bool bShow = true;
						if(node.mAttributes != null){
							CAttribute bradato_att = null;
							bradato_att = node.mAttributes.getNamedAttribute("bradato_show");
							if(bradato_att != null){
								try{
									bShow = System.Convert.ToBoolean(bradato_att.val);
								}catch{}
							}
						}

						// Only a shown section is marked bSkip. A hidden one gets CNotEditable,
						// and its descendants are hidden through the parent check above.
						if(bShow){
							node.layout = new CHTMLTable(width, g);
							node.bSkip = true;
						}else{
							//no layouter-object					
							node.layout = new CNotEditable(g);
							node.bVisible = false;
						}
						break;

					case enumType.h_table:
						// The figure class is added before the layout is chosen, and only when the
						// table has no class.
						Check_FigureClass(node);

						// A table whose first child is a row is laid out as rows directly; an
						// empty table, or one starting with tbody, caption or another element,
						// gets the container layout.
						if(node.hasChildNodes() && node.firstChild.mType.MathML_Type == enumType.h_tr){
							node.layout = new CHTMLTable(width, g);
						}else{
							node.layout = new CHTMLTableContainer(node, width, g);
						}
						break;

					case enumType.m_table:
						node.layout = new CTable(g);
						break;

					// Rows and cells are marked bSkip here, the same flag CTerm.setChildSize sets
					// through setRowSkip.
					case enumType.m_tr:
						node.layout = new CTableRow(g);
						node.bSkip = true;
						break;
					
					case enumType.h_tr:
						node.layout = new CHTMLTableRow(g);
						node.bSkip = true; // (XML temporär aktiviert)
						break;
							
					case enumType.m_labeledtr:
						node.layout = new CTableLabelRow(g);
						node.bSkip = true; // (XML temporär aktiviert)
						break;

					case enumType.m_td:
						node.layout = new CTableCell(g);
						node.bSkip = true;
						break;

					// Cells use the paragraph layout built with the h_td kind instead of a width.
					case enumType.h_td:
						node.layout = new CHTMLParagraph(node, enum_Paragraph.h_td, g);
						node.bSkip = true;
						break;

					case enumType.m_frac:
						node.layout = new CFraction(g);
						break;

					case enumType.m_action:
						node.layout = new CAction(g);
						break;

					case enumType.h_h1:
					case enumType.h_h2:
					case enumType.h_h3:
					case enumType.h_h4:
					case enumType.h_h5:
					case enumType.h_h6:
					case enumType.h_p:
					case enumType.h_li:
						node.layout = new CHTMLParagraph(node, width, g);
						break;

					// The caption follows the same bradato_show rule as table sections, but is
					// marked bSkip whether shown or hidden.
					case enumType.h_caption:
						bool bShow2 = true;
						if(node.mAttributes != null){
							CAttribute bradato_att = null;
							bradato_att = node.mAttributes.getNamedAttribute("bradato_show");
							if(bradato_att != null){
								try{
									bShow2 = System.Convert.ToBoolean(bradato_att.val);
								}catch{}
							}
						}
						if(bShow2)
							node.layout = new CHTMLParagraph(node, width, g);
						else{
							node.layout = new CNotEditable(g);
							node.bVisible = false;
						}
						node.bSkip = true;
						break;

					case enumType.h_pre:
						node.layout = new CHTMLPre(node, width, g);
						break;

					case enumType.m_math:
						node.layout = new CContainerH(g);
						break;

					case enumType.m_row:
						node.layout = new CContainerH(g);
						break;

					case enumType.m_enclose:
						node.layout = new CEnclose(g);
						break;

					// These types get the same horizontal container as the default case.
					case enumType.m_padded:
					case enumType.m_aligngroup:
					case enumType.m_alignmark:

					case enumType.h_b:
					case enumType.h_i:
					case enumType.h_strong:
					case enumType.h_em:
					case enumType.h_a:
					case enumType.h_span:	
                    case enumType.h_ul:
                    case enumType.h_ol:
                        node.layout = new CContainerH(g);
						break;

					// Any type not listed above is laid out as a horizontal container.
					default:
                        node.layout = new CContainerH(g);
						break ;
				}
			}
		}		// end LayoutFactory
	}
}
