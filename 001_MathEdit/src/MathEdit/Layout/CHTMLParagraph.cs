/*
 * Lays out and paints one paragraph-like node by breaking its children into lines within a fixed
 * text width. The constructor reads margins, alignment and list level. CalcSectionNumber picks an
 * optional leading label (section, table, figure or equation number, or theorem caption) and sets
 * the flags that getSize and print share. getSize places the children relative to the paragraph
 * and sizes outerBox, the label and m_LineHeihgts. getChildPos later shifts each child by the
 * paragraph's final origin, and print draws the background, theorem decorations, the label or the
 * list bullet or number from these stored values, so getSize has to run before both.
 */
namespace MathEdit.Layout
{
	using System;
	using System.Collections;
	using System.Drawing;
	using System.Drawing.Text;
	using MathEdit.Node;
	using MathEdit.Graphics;
	using Debug;
	public class CHTMLParagraph : BCLayout
	{
		/// <summary>
		/// Full available width; getSize subtracts margins and list indentation from it for line
		/// breaking and uses it unchanged as the paragraph box width.
		/// </summary>
		public int m_TextWidth;
		public int m_Margin_Left = 0;
		public int m_Margin_Right = 0;
		public int m_Margin_Top = 0;
		public int m_Margin_Bottom = 0;
		public Color m_TheoremTag_Color = Color.Blue;
		public string m_Theorem_Caption = "";
		/// <summary>
		/// First-line indent in em units, e.g. 1.5 with a 16 px em gives a 24 px indent.
		/// </summary>
		public float m_TextIndent = 0.0F;
		public bool m_FirstIndent = false;
		/// <summary>
		/// One boxed int per laid-out line, refilled by each getSize; print reads entry 0 to centre
		/// the list bullet on the first line.
		/// </summary>
		public ArrayList m_LineHeihgts;
		/// <summary>
		/// When set, every line closed by a break is justified by spreading its spare width over
		/// its whitespace children.
		/// </summary>
		bool bRenderSpaces= false;
		public AM.enum_colalign align = AM.enum_colalign.left;
		int m_ItemList_Level = 0;
		int m_ItemList_Number = 0;
		/// <summary>
		/// Horizontal indent per list level; getSize recomputes it from the bullet and label
		/// widths.
		/// </summary>
		int m_ItemList_Margin = 30;
		int m_ItemList_Label_H = 0;
		int m_ItemList_Label_B = 0;
		int m_ItemList_Label_W = 0;
		int m_bulletW = 8;
		/// <summary>
		/// Extra margin added on both sides for an abstract, remembered so the next getSize can
		/// take it off again before recomputing.
		/// </summary>
		int m_AbstractMargin = 0;
		/// <summary>
		/// Works out the label first, then reads the em height and DPI, keeping 10 and 96 if the
		/// graphics calls throw, and uses them to resolve paragraph style attributes.
		/// </summary>
		public CHTMLParagraph(CNode node, int width, CGraphics g) : base(g)
		{
			CalcSectionNumber(node);

			m_LineHeihgts = new ArrayList();
			m_TextWidth = width;
			outerBox = new CBox(0, 0, 0);
			float height = 10;
			float dpi = 96;
			try
			{
				height = m_Graphics.GetEMHeight_in_Pixel(node, node.styleAttributes); 
			}
			catch
			{
			}
			try
			{
				dpi = m_Graphics.GetDPI();
			}
			catch
			{
			}
			AM.CParagraphStyleAttributes attrs = null;
			attrs = AM.CAttributeManager.readParagraphStyleAttributes(node, height, dpi, m_TextWidth);
			// An environment-title theorem is centred and ignores any style margins; the h_caption
			// centring applies only when no style attributes were found.
			if (node.isTheorem && node.Theorem != null && node.Theorem.Class == "s4s-environment-title")
			{
				align = AM.enum_colalign.center;
			}
			else if (attrs != null)
			{
				m_Margin_Left = attrs.leftMargin;
				m_Margin_Right = attrs.rightMargin;
				align = attrs.align;
			}
			else if (node.mType.MathML_Type == Types.enumType.h_caption)
			{
				// default is left align, except for h_caption
				align = AM.enum_colalign.center;
			}
			else
			{
				align = AM.enum_colalign.left;
			}
			// List level and item number come from the node; a number above zero selects a numeric
			// label instead of a bullet.
			m_ItemList_Level = node.itemList;
			m_ItemList_Number = node.itemListNum;
		}
		public override void setChildSize(CNode childNode)
		{
		}
		/// <summary>
		/// Clears all four label fields on every call, so a repeat call reflects only the node's
		/// current attributes; exceptions are swallowed, leaving whatever was set before the
		/// failure.
		/// </summary>
		public void CalcSectionNumber(CNode node)
		{
			bTheoremCaption = false;
			bSectionNumber = false;
			bEquationNumber = false;
			sSectionNumber = "";
			try
			{
				if (node.mType.MathML_Type == Types.enumType.h_h1)
				{
					node.HTML_HeaderLevel = 1;
				}
				else if (node.mType.MathML_Type == Types.enumType.h_h2)
				{
					node.HTML_HeaderLevel = 2;
				}
				else if (node.mType.MathML_Type == Types.enumType.h_h3)
				{
					node.HTML_HeaderLevel = 3;
				}
				else if (node.mType.MathML_Type == Types.enumType.h_h4)
				{
					node.HTML_HeaderLevel = 4;
				}
				else if (node.mType.MathML_Type == Types.enumType.h_h5)
				{
					node.HTML_HeaderLevel = 5;
				}
				else if (node.mType.MathML_Type == Types.enumType.h_h6)
				{
					node.HTML_HeaderLevel = 6;
				}
			}
			catch
			{
			}
			try
			{
				// Section number wins over table number, which wins over figure number; an empty
				// value still blocks the later lookups but leaves bSectionNumber false.
				if (node.mAttributes != null)
				{
					CAttribute attr = null;

					attr = node.mAttributes.getNamedAttribute("s4s_section_number");
					if (attr != null)
					{
						sSectionNumber = attr.val;
					}
					else
					{
						attr = node.mAttributes.getNamedAttribute("s4s_table_number");
						if (attr != null)
						{
							sSectionNumber = attr.val;
						}
						else
						{
							attr = node.mAttributes.getNamedAttribute("s4s_figure_number");
							if (attr != null)
							{
								sSectionNumber = attr.val;
							}
						}
					}
					if (sSectionNumber.Length > 0)
					{
						bSectionNumber = true;
					}
					else if (node.isTheorem && CTheorem.isFirstTheorem(node))
					{
						bool bTheoremCaptionFlag = true;

						if(node.isTheorem)
						{
							CNode next = null;
							next = node.firstChild;
							// The length check guards Substring(0,15); a first child whose span
							// class starts with "s4s-environment" carries the header itself, so no
							// caption label is made.
							if(next != null && next.isSpanClass() && next.Span_Class.Length > 15 && next.Span_Class.Substring(0,15) == "s4s-environment")
							{
								bTheoremCaptionFlag = false;
							}
						}
						if(bTheoremCaptionFlag)
						{
							sSectionNumber = node.Theorem.Caption;
							if (node.Theorem.Number.Length > 0)
							{
								sSectionNumber += Convert.ToChar(160) + node.Theorem.Number;
							}
							bTheoremCaption = true;
						}
					}
					else
					{
						// Equation numbers are only looked up when the node has no section-type
						// number and is not a first theorem node.
						attr = node.mAttributes.getNamedAttribute("s4s_equation_number");
						if (attr != null)
						{
							sSectionNumber = attr.val;
							if (sSectionNumber.Length > 0)
							{
								sSectionNumber = sSectionNumber + "";
								bEquationNumber = true;
							}
						}
					}
				}
			}
			catch
			{
			}
		}
		/// <summary>
		/// Label width from the last measurement; stays 20 until getSize measures a label.
		/// </summary>
		public int SectionNumberWidth
		{
			get
			{
				return nSectionNumber_W;
			}
		}
		bool bTheoremCaption=false;
		bool bSectionNumber=false;
		bool bEquationNumber = false;
		string sSectionNumber = "";
		/// <summary>
		/// The rel* values are relative to the paragraph box; the X/Y values are absolute,
		/// refreshed in getChildPos and print from outerBox.
		/// </summary>
		int nSectionNumber_X=0;
		int nSectionNumber_relX=0;
		int nSectionNumber_Y=0;
		int nSectionNumber_relY=0;
		int nSectionNumber_W=20;
		int nSectionNumber_H=20;
		int nSectionNumber_B=10;
		/// <summary>
		/// Recomputes the label and list metrics each call, then lays out children line by line;
		/// child layouts must already be sized, since their w, h and b drive the breaking.
		/// </summary>
		public override void getSize(CNode containerNode)
		{
			CalcSectionNumber(containerNode);
			Font tmpFont;
			if (m_ItemList_Level > 0)
			{
				tmpFont = m_Graphics.getFont(containerNode, null);
				if (tmpFont != null)
				{
					// Bullet size is 40% of the font height, e.g. a 20 px font gives 8.
					m_bulletW = (int)(tmpFont.GetHeight() * 0.4);
				}
				if (m_ItemList_Number > 0)
				{
					// "99." sizes the numeric label so two-digit numbers fit; margin = 2 bullets +
					// label, e.g. 8 and 20 give 36, while bullets alone give 24.
					m_ItemList_Label_W = m_Graphics.MeasureStringWidth(containerNode, null, "99.");
					m_ItemList_Label_H = m_Graphics.MeasureStringHeight(containerNode, (AM.CStyleAttributes)null, "99.");
					m_ItemList_Label_B = m_Graphics.MeasureStringBase(containerNode, null, "99.");

					m_ItemList_Margin = m_bulletW * 2 + m_ItemList_Label_W;
				}
				else
				{
					m_ItemList_Margin = m_bulletW * 3;
				}
			}
			if (containerNode.mType.MathML_Type == Types.enumType.h_caption)
			{
				string strTmp = "";
				strTmp += "图";
			}
			m_LineHeihgts.Clear();
			outerBox.w = 0;
			outerBox.h = 0;
			outerBox.b = 0;
			int nHeaderH = 0;
			// Removes the previous call's abstract margin first, so calling getSize repeatedly
			// does not keep narrowing the paragraph.
			m_Margin_Left -= m_AbstractMargin;
			m_Margin_Right -= m_AbstractMargin;
			m_AbstractMargin = 0;
			if (containerNode.isTheorem && containerNode.Theorem.Type.ToUpper() == "ABSTRACT")
			{
				// An abstract's width narrows by two em on each side; the amount is kept so the
				// next call to getSize takes it off again first.
				m_AbstractMargin = 2 * (int)(m_Graphics.GetEMHeight_in_Pixel(containerNode, (AM.CStyleAttributes)null));
				m_Margin_Left += m_AbstractMargin;
				m_Margin_Right += m_AbstractMargin;
			}
			// E.g. width 600, margins 10 and 10, level 2 with margin 24: text width 600-20-48 =
			// 532, lines start at x = 10+48 = 58.
			int tmpTextW = m_TextWidth - m_Margin_Left - m_Margin_Right - m_ItemList_Level * m_ItemList_Margin;
			int tmpX = m_Margin_Left + m_ItemList_Level * m_ItemList_Margin;
			// A paragraph without children is only as tall as its label or list label, with the
			// margins added below.
			if (containerNode.firstChild == null)
			{
				if (bEquationNumber || bSectionNumber || bTheoremCaption)
				{
					if (bSectionNumber)
					{
						nSectionNumber_W = m_Graphics.MeasureStringWidth(containerNode, null, sSectionNumber + "jj");
						nSectionNumber_H = m_Graphics.MeasureStringHeight(containerNode, (AM.CStyleAttributes)null, sSectionNumber);
						nSectionNumber_B = m_Graphics.MeasureStringBase(containerNode, null, sSectionNumber);
					}
					// Caption labels are measured with the theorem's bold and italic settings; the
					// "jj" suffix leaves a gap after the label.
					if (bTheoremCaption)
					{
						AM.CStyleAttributes attr = new AM.CStyleAttributes();
						if (containerNode.Theorem != null)
						{
							attr.bBold = containerNode.Theorem.Caption_Bold;
							attr.bItalic = containerNode.Theorem.Caption_Italic;
						}
						nSectionNumber_W = m_Graphics.MeasureStringWidth(containerNode, attr, sSectionNumber + "jj");
						nSectionNumber_H = m_Graphics.MeasureStringHeight(containerNode, attr, sSectionNumber);
						nSectionNumber_B = m_Graphics.MeasureStringBase(containerNode, attr, sSectionNumber);
					}
					else
					{
						nSectionNumber_W = m_Graphics.MeasureStringWidth(containerNode, null, sSectionNumber);
						nSectionNumber_H = m_Graphics.MeasureStringHeight(containerNode, (AM.CStyleAttributes)null, sSectionNumber);
						nSectionNumber_B = m_Graphics.MeasureStringBase(containerNode, null, sSectionNumber);
					}
					nSectionNumber_relY = 0;
					outerBox.w = tmpX + nSectionNumber_W;
					outerBox.h = nSectionNumber_H;
					outerBox.b = nSectionNumber_B;
				}
				else
				{
					// a empty paragraph
					m_Graphics.MeasureString(containerNode, containerNode.styleAttributes, "M");
					outerBox.w += tmpX;
					outerBox.h = Math.Max(outerBox.h, m_ItemList_Label_H);
					outerBox.b = Math.Max(outerBox.b, m_ItemList_Label_B);
				}
				// Both margins add to the height; only the top margin shifts the baseline.
				outerBox.h += m_Margin_Top;
				outerBox.h += m_Margin_Bottom;
				outerBox.b += m_Margin_Top;
				return;
			}
			// strW is the current line's width so far, maxStrW the offset of the next child within
			// it, totalStrH the count of closed lines, maxStrB the line's largest ascent and
			// maxTotalStrH its height.
			int maxStrW = 0;
			int strW = 0;
			int totalStrH = 0;
			int totalStrW = 0;
			int maxStrB = m_ItemList_Label_B;
			int maxTotalStrB = 0;
			int firstLineW = 0;
			int maxTotalStrH = m_ItemList_Label_H;
			bool bIndent = false;
			bool bBibItem = false;
			bool bFootnoteFlag = false;
			bool bAbstract = false;
			// Only top-level h_p paragraphs indent: always when m_FirstIndent is set, otherwise
			// when they follow a non-list h_p and that sibling is not a theorem unless this node
			// is one too.
			if ((containerNode.mType.MathML_Type == Types.enumType.h_p) && (m_ItemList_Level == 0))
			{
				if (m_FirstIndent)
				{
					bIndent = true;
				}
				else
				{
					if ((containerNode.previousSibling != null) && (containerNode.previousSibling.mType.MathML_Type == Types.enumType.h_p) && (containerNode.previousSibling.itemList == 0))
					{
						if (!containerNode.previousSibling.isTheorem || containerNode.isTheorem)
						{
							bIndent = true;
						}
					}
				}
			}
			// The first node of a theorem never indents; bibitems get a hanging indent, footnotes
			// a per-line margin, and abstracts a header band.
			if (containerNode.isTheorem && CTheorem.isFirstTheorem(containerNode))
			{
				if (containerNode.Theorem.Class == "s4s-environment-bibitem")
				{
					bBibItem = true;
				}
				else if (containerNode.Theorem.Class == "s4s-environment-footnote")
				{
					bFootnoteFlag = true;
				}
				else if (containerNode.Theorem.Class == "s4s-environment-title")
				{
				}
				else if (containerNode.Theorem.Class == "s4s-environment-abstract")
				{
					bAbstract = true;
				}
				bIndent = false;
			}
			if (bIndent)
			{
				float em = 0;
				float tmpW = 0;
				em = m_Graphics.GetEMHeight_in_Pixel(containerNode, (AM.CStyleAttributes)null);
				tmpW = em * m_TextIndent;
				strW = Convert.ToInt32(tmpW);
				maxStrW = strW;
			}
			int nFootnoteMargin = 0;
			if (bFootnoteFlag)
			{
				nFootnoteMargin = m_Graphics.GetFootnoteMargin(containerNode);
			}
			if (bAbstract)
			{
				// Abstract text starts below a band one label height plus one em tall, where print
				// centres the caption.
				nHeaderH = nSectionNumber_H + (int)m_Graphics.GetEMHeight_in_Pixel(containerNode, (AM.CStyleAttributes)null);
			}
			CNodeList childList = containerNode.getChildNodes();
			CNode child = childList.getNextNode();
			CNode lastStringNode_inLine = null;
			CNode lastStringNode = null;
			bool bFirstStringOfLine = true;
			int nWhiteSpaces = 0;
			while (child != null)
			{
				bool bNewLineFlag = false;
				// A child directly after a newline marker always starts a new line, except inside
				// table cells.
				if ((child.parentNode.mType.MathML_Type != Types.enumType.h_td) && (child.previousSibling != null) && (child.previousSibling.mType != null) && (child.previousSibling.mType.MathML_Type == Types.enumType.s4s_newLine))
				{
					bNewLineFlag = true;
				}
				// Break on a forced newline, on overflow once the line already holds a child (so
				// an over-wide child sits alone instead of looping), before a table that is not
				// already first on its line, and after a table that opened the line.
				if (bNewLineFlag || ((strW + child.layout.w() > tmpTextW) && (lastStringNode_inLine != null)) || ((child.mType.MathML_Type == Types.enumType.h_table) && (child != lastStringNode_inLine)) || ((child.previousSibling != null) && (child.previousSibling == lastStringNode_inLine) && (child.previousSibling.mType.MathML_Type == Types.enumType.h_table)))
				{
					// Closes the line: right or centre alignment shifts it by the spare width
					// (532-400 centred gives +66), and y = line top + line ascent - own ascent, so
					// baselines line up.
					for (CNode node = lastStringNode_inLine; (node != null) && (node != child); node = node.nextSibling)
					{
						if ((align == AM.enum_colalign.right) && (tmpTextW - strW > 0))
						{
							node.layout.x(node.layout.x() + tmpTextW - strW);
						}
						else if ((align == AM.enum_colalign.center) && (tmpTextW - strW > 0))
						{
							node.layout.x(node.layout.x() + (tmpTextW - strW) / 2);
						}
						node.layout.y(nHeaderH + maxStrB - node.layout.b());
					}
					// A whitespace child that triggers a break, unless it is the last child, keeps
					// the counters, so it joins the closed line and the next child tests the break
					// again.
					if (!child.isWhiteSpace() || (child.nextSibling == null))
					{
						if (bRenderSpaces && (lastStringNode_inLine != null) && (nWhiteSpaces > 0))
						{
							int tmpStrW = strW;
							// Trailing whitespace before the break is not stretched, so its width
							// and count are taken out first.
							if ((child.previousSibling != null) && (child.previousSibling.isWhiteSpace()))
							{
								tmpStrW -= child.previousSibling.layout.w();
								nWhiteSpaces--;
							}
							else if (child.isWhiteSpace())
							{
								tmpStrW -= child.layout.w();
								nWhiteSpaces--;
							}
							// E.g. 532 wide, 500 used, 3 spaces: each gets 10 px and the 2 px
							// remainder goes one pixel each to the first two spaces.
							if ((nWhiteSpaces > 0) && (tmpTextW - tmpStrW > 0))
							{
								int nSpaceFree1In4 = (tmpTextW - tmpStrW) / nWhiteSpaces;
								int nMantissa = tmpTextW - tmpStrW - nSpaceFree1In4 * nWhiteSpaces;
								CNode runner = lastStringNode_inLine;
								int newX = 0;
								while ((runner != null) && (runner != child))
								{
									runner.layout.x(newX);
									newX += runner.layout.w();
									if (runner.isWhiteSpace())
									{
										newX += nSpaceFree1In4;
										if (nMantissa > 0)
										{
											newX++;
											nMantissa--;
										}
									}
									runner = runner.nextSibling;
								}
							}
							// else nothing
						}
						// Records the finished line's height and moves the line top down by it;
						// the first line's width is kept for placing the label.
						m_LineHeihgts.Add(maxTotalStrH);
						nHeaderH += maxTotalStrH;
						if (totalStrH == 0) firstLineW = strW;
						totalStrH++;
						maxTotalStrB = nHeaderH;
						
						totalStrW = 0; 
						strW = 0;
						maxStrW = 0;
						maxStrB = 0;
						maxTotalStrH = 0;
						bFirstStringOfLine = true;
					}
				}
				// Every new line gets the footnote margin; bibitem lines after the first are
				// indented by the label width.
				if (bFirstStringOfLine)
				{
					if (bFootnoteFlag)
					{
						maxStrW += nFootnoteMargin;
						strW += nFootnoteMargin;
					}
					if (bBibItem && totalStrH > 0)
					{
						strW += nSectionNumber_W;
						maxStrW += nSectionNumber_W;
					}
					nWhiteSpaces = 0;
					lastStringNode_inLine = child;
					bFirstStringOfLine = false;
				}
				strW += child.layout.w();
				// Line height is the largest ascent plus the largest descent, e.g. ascent 12 with
				// descent 4 plus a child with b 15 and h 18 gives 15 + 4 = 19.
				int nLineDescent = Math.Max(maxTotalStrH - maxStrB, child.layout.h() - child.layout.b());
				if (child.layout.b() > maxStrB)
				{
					maxStrB = child.layout.b();
				}
				if (maxStrB + nLineDescent > maxTotalStrH)
				{
					maxTotalStrH = maxStrB + nLineDescent;
				}
				// The paragraph's first child reserves the label's height and ascent on line one;
				// its width is added in front of the text except for an abstract, whose caption
				// sits in the header band.
				if (child.previousSibling == null)
				{
					if (bEquationNumber || bSectionNumber || bTheoremCaption)
					{
						if (bSectionNumber)
						{
							nSectionNumber_W = m_Graphics.MeasureStringWidth(child.parentNode, null, sSectionNumber + "jj");
							nSectionNumber_H = m_Graphics.MeasureStringHeight(child.parentNode, (AM.CStyleAttributes)null, sSectionNumber);
							nSectionNumber_B = m_Graphics.MeasureStringBase(child.parentNode, null, sSectionNumber);
						}
						else if (bTheoremCaption)
						{
							AM.CStyleAttributes attr = new AM.CStyleAttributes();
							if (containerNode.Theorem != null)
							{
								attr.bBold = containerNode.Theorem.Caption_Bold;
								attr.bItalic = containerNode.Theorem.Caption_Italic;
							}
							nSectionNumber_W = m_Graphics.MeasureStringWidth(child.parentNode, attr, sSectionNumber + "jj");
							nSectionNumber_H = m_Graphics.MeasureStringHeight(child.parentNode, attr, sSectionNumber + "jj");
							nSectionNumber_B = m_Graphics.MeasureStringBase(child.parentNode, attr, sSectionNumber + "jj");
						}
						else
						{
							nSectionNumber_W = m_Graphics.MeasureStringWidth(child.parentNode, null, sSectionNumber);
							nSectionNumber_H = m_Graphics.MeasureStringHeight(child.parentNode, (AM.CStyleAttributes)null, sSectionNumber);
							nSectionNumber_B = m_Graphics.MeasureStringBase(child.parentNode, null, sSectionNumber);
						}
						maxTotalStrH = Math.Max(maxTotalStrH, nSectionNumber_H);
						maxStrB = Math.Max(maxStrB, nSectionNumber_B);
						if (!bAbstract)
						{
							strW += nSectionNumber_W;
							maxStrW += nSectionNumber_W;
						}
					}
				}
				// While on the first line, the label's offset keeps its baseline on the line's
				// baseline as the line's ascent grows.
				if (totalStrH == 0) 
				{
					nSectionNumber_relY = maxStrB - nSectionNumber_B;
				}
				// The child's x is its offset within the line plus the left inset; the running
				// width then becomes the next child's offset.
				child.layout.x(totalStrW + maxStrW + tmpX); // setChildx
				maxStrW = strW;
				if (child.isWhiteSpace()) nWhiteSpaces++;
				lastStringNode = child;
				child = childList.getNextNode(); 
			}
			// Closes the last line the same way, stopping at the final child, and without
			// justification.
			if ((lastStringNode != null) && (lastStringNode_inLine != null))
			{
				for (CNode node = lastStringNode_inLine; node != null; node = node.nextSibling)
				{
					if ((align == AM.enum_colalign.right) && (tmpTextW - strW > 0))
					{
						node.layout.x(node.layout.x() + tmpTextW - strW);
					}
					else if ((align == AM.enum_colalign.center) && (tmpTextW - strW > 0))
					{
						node.layout.x(node.layout.x() + (tmpTextW - strW) / 2);
					}
					node.layout.y(nHeaderH + maxStrB - node.layout.b());
					if (node == lastStringNode)
					{
						break;
					}
				}
			}
			// For a single-line paragraph the first line's width is the whole width.
			if (totalStrH == 0) firstLineW = strW;
			// The label follows the first line's alignment, e.g. a centred line of 400 in 532 puts
			// it at 58 + 66 = 124.
			if (align == AM.enum_colalign.right)
			{
				if (firstLineW < tmpTextW)
				{
					nSectionNumber_relX = tmpX + (tmpTextW - firstLineW);
				}
				else 
				{
					nSectionNumber_relX = tmpX ;
				}
			}
			else if (align == AM.enum_colalign.center)
			{
				if (firstLineW < tmpTextW)
				{
					nSectionNumber_relX = tmpX + (tmpTextW - firstLineW)/2;
				}
				else
				{
					nSectionNumber_relX = tmpX;
				}
			}
			else 
			{
				nSectionNumber_relX = tmpX;
			}
			m_LineHeihgts.Add(maxTotalStrH);

			// The box is the full text width and tall enough for all lines or the list label; its
			// baseline is half the content height plus the top margin.
			outerBox.h = Math.Max(nHeaderH + maxTotalStrH, m_ItemList_Label_H);
			outerBox.w = m_TextWidth;
			outerBox.b = outerBox.h / 2;
			outerBox.h += m_Margin_Top;
			outerBox.h += m_Margin_Bottom;
			outerBox.b += m_Margin_Top;
		}

		/// <summary>
		/// Moves a child from paragraph-relative to absolute position, also adding the top margin;
		/// the first child also fixes the absolute label y.
		/// </summary>
		public override void getChildPos(CNode childNode)
		{
			childNode.layout.y(childNode.layout.y() + outerBox.y+m_Margin_Top);
			childNode.layout.x(childNode.layout.x() + outerBox.x);
			if (childNode.previousSibling == null)
			{
				if (bSectionNumber)
				{
					nSectionNumber_Y = nSectionNumber_relY + outerBox.y+m_Margin_Top;
				}
			}
		}

		/// <summary>
		/// The background pass skips nodes inside table cells; the foreground pass draws labels and
		/// markers, while the children draw themselves.
		/// </summary>
		public override void print(CNode node, enum_printMode printMode, System.Drawing.Color color)
		{
			if (printMode == enum_printMode.background || printMode == enum_printMode.background_printer)
			{
				if (node.mType.MathML_Type != Types.enumType.h_td)
				{
					m_Graphics.DrawBackground(node);
				}
				return;
			}

			else if (printMode == enum_printMode.foreground || printMode == enum_printMode.foreground_printer)
			{
				if (CDebug.bDebug)
				{
					m_Graphics.DrawRectangle(node);
					m_Graphics.DrawLineStrong(node.layout.x() - 2, node.layout.y() + node.layout.b(),
							node.layout.x(), node.layout.y() + node.layout.b());
				}
				if (node.isTheorem)
				{
					// A proof's last node gets a 10 by 10 box in its bottom-right corner.
					if (CTheorem.isLastTheorem(node))
					{
						if (node.Theorem.Type.ToUpper() == "PROOF")
						{
							string bullet = "";
							bullet = bullet + '\u25A1';
							int tmpX = 0;
							int tmpY = 0;
							tmpX = node.layout.x() + node.layout.w() - 10;
							tmpY = node.layout.y() + node.layout.h() - 10;
							m_Graphics.DrawRectangle(tmpX, tmpY, 10, 10, Color.Black);

						}
					}
					// Consecutive environment-tag spans get light-gray rectangles behind them; an
					// x that jumps back to the left marks a wrapped line and starts a new
					// rectangle.
					if (node.firstChild != null && node.firstChild.isSpanClass() && node.firstChild.Span_Class.Length > 15 && node.firstChild.Span_Class.Substring(0, 15) == "s4s-environment")
					{
						int nLeft = node.firstChild.layout.x();
						int nTop = node.firstChild.layout.y();
						int nHalfBase = node.firstChild.layout.b();
						int nTmpHeaderMaxHalfBase = nHalfBase;
						int nTmpHeaderMaxHalfHeight = node.firstChild.layout.h() - node.firstChild.layout.b();
						int nTmpHeaderLen = 0;
						int nTmpX = nLeft;

						for (CNode runner = node.firstChild;
							runner != null && runner.isSpanClass() && runner.Span_Class == "s4s-environment-tag";
							runner = runner.nextSibling)
						{
							int nNextX = 0;
							nNextX = runner.layout.x();

							if (runner.layout.x() < nTmpX)
							{
								m_Graphics.DrawRectangle(nLeft, nTop + nHalfBase - nTmpHeaderMaxHalfBase,
									nTmpHeaderLen, nTmpHeaderMaxHalfBase + nTmpHeaderMaxHalfHeight, Color.LightGray);
								nLeft = runner.layout.x();
								nTop = runner.layout.y();
								nHalfBase = runner.layout.b();
								nTmpHeaderMaxHalfBase = runner.layout.b();
								nTmpHeaderMaxHalfHeight = runner.layout.h() - runner.layout.b();
								nTmpHeaderLen = 0;
								nTmpX = nLeft;
							}
							if (runner.layout.b() > nTmpHeaderMaxHalfBase)
							{
								nTmpHeaderMaxHalfBase = runner.layout.b();
							}
							if (runner.layout.h() - runner.layout.b() > nTmpHeaderMaxHalfHeight)
							{
								nTmpHeaderMaxHalfHeight = runner.layout.h() - runner.layout.b();
							}
							nTmpHeaderLen += runner.layout.w();
							nTmpX = nLeft + nTmpHeaderLen;
						}
						m_Graphics.DrawRectangle(nLeft, nTop + nHalfBase - nTmpHeaderMaxHalfBase,
							nTmpHeaderLen, nTmpHeaderMaxHalfBase + nTmpHeaderMaxHalfHeight, Color.LightGray);
					}
					else if (bTheoremCaption)
					{
						nSectionNumber_Y = nSectionNumber_relY + outerBox.y+m_Margin_Top;
						nSectionNumber_X = nSectionNumber_relX + outerBox.x;
						AM.CStyleAttributes attr = new AM.CStyleAttributes();
						if (node.Theorem != null)
						{
							attr.bBold = node.Theorem.Caption_Bold;
							attr.bItalic = node.Theorem.Caption_Italic;
						}
						// An abstract caption is centred within the width less four em, but only
						// if more than 2 px would be left over.
						if (node.isTheorem && node.Theorem.Type.ToUpper() == "ABSTRACT" && node.layout.w() - nSectionNumber_W - 4 * (int)m_Graphics.GetEMHeight_in_Pixel(node, (AM.CStyleAttributes)null) > 2)
						{
							try
							{
								m_Graphics.DrawString(node, attr, nSectionNumber_X + (node.layout.w() - 4 * (int)m_Graphics.GetEMHeight_in_Pixel(node, (AM.CStyleAttributes)null) - nSectionNumber_W) / 2, nSectionNumber_Y, 0, 0, sSectionNumber, m_TheoremTag_Color);
							}
							catch
							{
							}
						}
						else
						{
							bool bFooterFlag = false;
							try
							{
								if (node.isTheorem && node.Theorem.Type.ToUpper() == "FOOTNOTE")
								{
									bFooterFlag = true;
								}
							}
							catch
							{
							}
							if (bFooterFlag)
							{
								try
								{
									int nTmpFooterMargin = 0;
									nTmpFooterMargin = m_Graphics.GetFootnoteMargin(node);
									// A footnote label is shifted right by the same footnote
									// margin used in layout.
									m_Graphics.DrawString(node, attr, nSectionNumber_X + nTmpFooterMargin, nSectionNumber_Y, 0, 0, sSectionNumber, m_TheoremTag_Color);
								}
								catch
								{
								}
							}
							else
							{
								m_Graphics.DrawString(node, attr, nSectionNumber_X, nSectionNumber_Y, 0, 0, sSectionNumber, m_TheoremTag_Color);
							}
						}
					}
				}
				// Section and equation labels sit at the label offsets from getSize;
				// bSectionNumber and bTheoremCaption are never both set by CalcSectionNumber.
				if (bSectionNumber)
				{
					nSectionNumber_Y = nSectionNumber_relY + outerBox.y+m_Margin_Top;
					nSectionNumber_X = nSectionNumber_relX + outerBox.x;
					m_Graphics.DrawString(node, node.styleAttributes, nSectionNumber_X, nSectionNumber_Y, 0, 0, sSectionNumber, color);
				}
				else if (bEquationNumber)
				{
					nSectionNumber_Y = nSectionNumber_relY + outerBox.y+m_Margin_Top;
					nSectionNumber_X = nSectionNumber_relX + outerBox.x;
					m_Graphics.DrawString(node, (AM.CStyleAttributes)null, nSectionNumber_X, nSectionNumber_Y, 0, 0, sSectionNumber, color);
				}
				else if (m_ItemList_Level > 0)
				{
					// The list marker is centred on the first line's height; if the line is
					// shorter than the bullet, the bullet field itself shrinks to the line height.
					int tmpH = 10;
					if ((m_LineHeihgts != null) && (m_LineHeihgts.Count > 0))
					{
						tmpH = (int)m_LineHeihgts[0];
					}
					int tmpY = m_Margin_Top;
					if (tmpH > m_bulletW)
					{
						tmpY += (tmpH - m_bulletW) / 2;
					}
					else
					{
						m_bulletW = tmpH;
					}
					if (m_ItemList_Number > 0)
					{
						int strXPos = 0;
						int strYPos = 0;
						int strW = 0;
						int strBase = 0;
						string s = "";
						s = m_ItemList_Number.ToString() + ".";
						strW = m_Graphics.MeasureStringWidth(node, null, s);
						// The number's right edge stops one bullet width before the text, e.g.
						// origin 0, level 1, margin 36, bullet 8, label 14 gives x = 14.
						strXPos = outerBox.x + m_ItemList_Level * m_ItemList_Margin - m_bulletW - strW;
						if (node.firstChild != null)
						{
							// The number's baseline matches the first child's baseline, or the
							// label's own ascent when there is no child.
							strBase = node.firstChild.layout.y() + node.firstChild.layout.b() - outerBox.y;
						}
						else
						{
							strBase = m_ItemList_Label_B;
						}
						strYPos = outerBox.y + strBase - m_ItemList_Label_B;
						m_Graphics.DrawString(node, (AM.CStyleAttributes)null, strXPos, strYPos, 0, 0, s, color);
					}
					else
					{
						// The bullet's left edge sits two bullet widths before where the text
						// starts.
						m_Graphics.DrawBullet(m_ItemList_Level,
							(outerBox.x + (m_ItemList_Level * m_ItemList_Margin - 2 * m_bulletW)),
							(outerBox.y + tmpY),
							m_bulletW, m_bulletW);
					}
				}
			}
		}
	}
}
