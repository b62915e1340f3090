/*
 * Lays out an HTML table as a vertical stack of its child sections (head, body, foot and caption)
 * and places that stack within the available text width. The constructor resolves the table's
 * width attribute against the text width. getSize measures the widest section, re-sizes each
 * caption against that width and then sums the child heights. getChildPos reads m_MaxChildWidth,
 * which getSize computes, so getSize must run before children are positioned. print draws the
 * closing proof square of a proof theorem and debug outlines, and draws a collapsed placeholder
 * when a table-of-contents table has no visible content.
 */
namespace MathEdit.Layout
{
	using System;
	using System.Drawing;
	using AttributeManager = AM;
	using Garlanix.MCoreLib;
	using MathEdit.Node;
	using MathEdit.Types;
	using MathEdit.Graphics;


	/// <summary>
	/// Summary description for CHTMLContainer.
	/// </summary>
	public class CHTMLTableContainer: BCLayout
	{
		/// <summary>
		/// Width available to the table, taken from the constructor; it caps m_Width and is the
		/// reference width for aligning a level-2 table.
		/// </summary>
		public int m_TextWidth;
		/// <summary>
		/// Resolved table width; stays 0 if calcUnit throws.
		/// </summary>
		public int m_Width;
		/// <summary>
		/// The top and bottom margins are added to the height in getSize; the top margin also
		/// shifts the baseline and the first child's y.
		/// </summary>
		public int m_Margin_Top = 0;
		public int m_Margin_Bottom = 0;
		/// <summary>
		/// Widest thead, tbody or tfoot child, recomputed by each getSize call; getChildPos aligns
		/// children within this width.
		/// </summary>
		private int m_MaxChildWidth = 0;

		public AM.CHTMLTableAttributes tableAttributes = null;

		/// <summary>
		/// Constructor
		/// </summary>
		public CHTMLTableContainer(CNode node, int width, CGraphics g): base(g)
		{
			m_TextWidth = width;
			m_Width = 0;
			// When no attributes can be read, a default set is used, so tableAttributes is never
			// null once construction ends.
			tableAttributes = AttributeManager.CAttributeManager.readHTMLTableAttributes(node);
			if (tableAttributes == null)
				tableAttributes = new AttributeManager.CHTMLTableAttributes();
			if (tableAttributes.width.Length > 0)
			{
				// Fallbacks of a 10 px em height and 96 dpi are used when the graphics queries
				// throw.
				float height = 10;
				float dpi = 96;
				try {
					height = m_Graphics.GetEMHeight_in_Pixel(node, node.styleAttributes);
				}
				catch{}
				try
				{
					dpi = m_Graphics.GetDPI();
				}
				catch{}
				try
				{
					// The computed width is capped at the text width: if calcUnit yields 800 and
					// the text width is 600, m_Width becomes 600.
					m_Width = Math.Min(AttributeManager.CAttributeManager.calcUnit(height, dpi, tableAttributes.width, (double)width), m_TextWidth);
				}
				catch{}
			}
			else
				m_Width = m_TextWidth;

			outerBox = new CBox(0, 0, 0);
		}

		// Called when a childNode size is set.
		public override void setChildSize(CNode childNode)
		{
			if (childNode.bVisible == true)
			{
				// Children stack vertically, so their heights add while the width is the widest
				// child; the baseline is kept at half the height.
				outerBox.h += childNode.layout.h();
				if (childNode.layout.w() > outerBox.w)
				{
					outerBox.w = childNode.layout.w();
				}
				outerBox.b = outerBox.h/2;
				setRowSkip(childNode, true);
			}
		}

		// Get Size of the Container
		public override void getSize(CNode node)
		{
			if ((node.firstChild != null) && (node.firstChild.bVisible == true))
			{
				if (node.level == 2)
				{
					// A table at level 2 takes the full text width; the child passes below do not
					// change outerBox.w.
					outerBox.w = m_TextWidth;
				}
				CNode pNext = null;
				if (node.hasChildNodes() == true)
				{
					CNodeList nodeList = node.getChildNodes();
					CNode p = nodeList.getNextNode();
					// First pass: find the widest section. max and m_MaxChildWidth rise together
					// and end equal; resetting m_MaxChildWidth drops a value from an earlier
					// layout.
					int max = 0;
					m_MaxChildWidth = 0;
					while (p != null)
					{
						if ((p.mType.MathML_Type == enumType.h_tbody) || 
							(p.mType.MathML_Type == enumType.h_thead) ||
							(p.mType.MathML_Type == enumType.h_tfoot))
						{
							// pNext keeps the first cell of the first row, and a later matching
							// section overwrites it, so the last such section wins.
							if ((p.firstChild != null) && (p.firstChild.mType.MathML_Type == enumType.h_tr) && (p.firstChild.firstChild != null) && (p.firstChild.firstChild.mType.MathML_Type == enumType.h_td))
							{
								pNext = p.firstChild.firstChild;
							}
							if (p.layout.w() > max)
							{
								max = p.layout.w();
								if (max > m_MaxChildWidth)
								{
									m_MaxChildWidth = max;
								}
							}
						}
						p = nodeList.getNextNode();
					}
					// Second pass over the same list, for captions, which need the section width
					// found in the first pass.
					nodeList.reset();
					p = nodeList.getNextNode();
					while (p != null)
					{
						if (p.mType.MathML_Type == enumType.h_caption)
						{
							int captionMinWidth = 0;
							try
							{
								captionMinWidth = Get_Caption_MinWidth(p);
							}
							catch{}
							// The caption wraps at the larger of the widest section and its own
							// minimum width: sections 300 wide and a caption minimum of 350 give
							// 350. A layout that is not a CHTMLParagraph is skipped silently.
							try{((CHTMLParagraph)p.layout).m_TextWidth = Math.Max(max, captionMinWidth);}catch{}
							if (pNext != null)
							{
								CNode pTmp = null;
								pTmp = pNext;
								// Links the caption with the first row for up/down navigation:
								// every td in that row gets the caption as upNode, and the
								// caption's downNode is the first cell.
								while (pTmp != null)
								{
									if (pTmp.mType.MathML_Type == enumType.h_td)
									{
										pTmp.upNode = p;
									}
									pTmp = pTmp.nextSibling;
								}
								p.downNode = pNext;
							}
							// Re-measures the caption, because its wrap width has just changed.
							p.layout.getSize(p);
						}
						p = nodeList.getNextNode();
					}
					// Third pass: the height is summed again from scratch because caption heights
					// may have changed; the baseline goes back to half the height.
					outerBox.h = 0;
					outerBox.b = 0;
					nodeList.reset();
					p = nodeList.getNextNode();
					while (p != null)
					{
						outerBox.h += p.layout.h();
						p = nodeList.getNextNode();
					}
					outerBox.b = outerBox.h / 2;
				}
				else
				{
					// Placeholder size for a visible first child when the node reports no child
					// list.
					outerBox.w = 20;
					outerBox.h = 20;
					outerBox.b = outerBox.h/2;
				}
				// Both margins add to the height, but only the top margin moves the baseline down.
				outerBox.h += m_Margin_Top;
				outerBox.h += m_Margin_Bottom;
				outerBox.b += m_Margin_Top;
			}
			else
			{
				// With no visible content, a table-of-contents table is as wide as its label plus
				// 30, and any other table gets a 20x20 placeholder.
				if (node.Class == "bradato-toc-table")
				{
					// The label is measured in bold Courier New; in this branch only the width is
					// set, and the height is whatever the box held plus the margins.
					AM.CStyleAttributes attributes = new AM.CStyleAttributes();
					attributes.fontFamily = "Courier New";
					attributes.bBold = true;
					SizeF size = m_Graphics.MeasureString(node, attributes, "Table of Contents");
					outerBox.w = (int)Math.Ceiling(size.Width) + 30;
				}
				else
				{
					outerBox.w = 20;
					outerBox.h = 20;
					outerBox.b = outerBox.h/2;
				}
				outerBox.h += m_Margin_Top;
				outerBox.h += m_Margin_Bottom;
				outerBox.b += m_Margin_Top;
			}
		}

		/// <summary>
		/// Berechnet die kleinste maximale Breite einer Caption. Falls sie kleiner als die Breite der Tabelle ist, wird sie verwendet. Nimmt man die Minimalbreite der Tabelle,dann wird "große"  keine Zeilen umgebrochen.
		/// D.h. wir testen ob sich die Caption mit einer breiten Spaltenzahl verträgt
		/// Nodes können ein SectionNumberContainer sein, was eine Spezialbehandlung erfordert
		/// </summary>
		private int Get_Caption_MinWidth(CNode node)
		{
			// Returns the widest caption child, with the section number width added to the first
			// child only. A section number 20 wide and children 100 and 110 wide give max(120,
			// 110) = 120. With no children the result is at least 10, and a failing child is
			// skipped.
			int iMaxWidth = 0;
			int iSectionNumberWidth = 0;
			try
			{
				iSectionNumberWidth = ((CHTMLParagraph) node.layout).SectionNumberWidth;
			}
			catch{}
			try
			{
				if (node.hasChildNodes() == true)
				{
					CNode p = node.firstChild;
					int index = 0;
					while (p != null)
					{
						int iWidth =0;
						try
						{
							if (index == 0)
							{
								iWidth = iSectionNumberWidth + p.layout.w();
							}
							else
							{
								iWidth = p.layout.w();
							}
							if (iWidth > iMaxWidth)
							{
								iMaxWidth = iWidth;
							}
						}
						catch{}
						p = p.nextSibling;
						index++;
					}
				}
				else
				{
					iMaxWidth = Math.Max(10, iSectionNumberWidth);
				}
			}
			catch{}
			return iMaxWidth;
		}
	

		// Called after the size of the box is known.
		public override void getChildPos(CNode childNode)
		{
			if (childNode.bVisible == true)
			{
				// center_offset shifts the whole block of sections within the text width, for
				// tables at level 2 only. A text width of 600 and widest section of 400 give 100
				// when centered and 200 when right-aligned.
				int center_offset = 0;
				if (childNode.parentNode.level == 2)
				{
					if (m_TextWidth > 0)
					{
						if (this.tableAttributes.align == AttributeManager.enum_colalign.center)
										
						{
							if (m_MaxChildWidth < m_TextWidth)
							{
								center_offset = (m_TextWidth - m_MaxChildWidth) / 2;
							}
						}
						else if (this.tableAttributes.align == AttributeManager.enum_colalign.right)
						{
							if (m_MaxChildWidth < m_TextWidth)
							{
								center_offset = (m_TextWidth - m_MaxChildWidth);
							}
						}
					}
				}

				// Each child sits directly below its previous sibling; the first child starts
				// below the top margin.
				if (childNode.previousSibling != null)
				{
					childNode.layout.y(childNode.previousSibling.layout.y() + childNode.previousSibling.layout.h());
				}
				else
				{
					childNode.layout.y(outerBox.y + m_Margin_Top);
				}

				// A tbody aligns itself within m_MaxChildWidth by its own align value: with a
				// width of 400 and a body of 300, center adds 50 and right adds 100. Other
				// children are always centered. A tbody with any other align value gets no x here.
				if (childNode.mType.MathML_Type == enumType.h_tbody)
				{
					if (((CHTMLTable)childNode.layout).align == AttributeManager.enum_colalign.left)
					{
						childNode.layout.x(outerBox.x + center_offset);
					}
					else if (((CHTMLTable)childNode.layout).align == AttributeManager.enum_colalign.center)
					{
						childNode.layout.x(outerBox.x + center_offset + (m_MaxChildWidth - childNode.layout.w())/2);
					}
					else if (((CHTMLTable)childNode.layout).align == AttributeManager.enum_colalign.right)
					{
						childNode.layout.x(outerBox.x + center_offset + (m_MaxChildWidth - childNode.layout.w()));
					}
				}
				else
				{
					childNode.layout.x(outerBox.x + center_offset + (m_MaxChildWidth - childNode.layout.w())/2);
				}
			}
		}

		public override void print(CNode node, enum_printMode printMode, Color color)
		{
			if ((node.firstChild != null) && (node.firstChild.bVisible == true))
			{
				if (printMode == enum_printMode.background)
				{
					// In the background pass, a table-of-contents table with content gets a 12x12
					// box with a minus sign and a bracket line running down its left edge to the
					// bottom.
					if (node.Class == "bradato-toc-table")
					{
						m_Graphics.DrawRectangle_relativ(node, 0, 0, 12, 12, Color.DarkGray);
						m_Graphics.DrawLine_relativ(node, 3, 6, 9, 6, 1, Color.DarkGray);
						m_Graphics.DrawLine_relativ(node, 3, 12, 3, node.layout.h(), 1, Color.DarkGray);
						m_Graphics.DrawLine_relativ(node, 3, node.layout.h(), 6, node.layout.h(), 1, Color.DarkGray);
					}
				}
				else if (printMode == enum_printMode.foreground)
				{
					if (node.isTheorem == true)
					{
						// The 10x10 square goes in the bottom-right corner only on the last node
						// of a theorem whose type is "proof", compared case-insensitively.
						if (CTheorem.isLastTheorem(node))
						{
							if (node.Theorem.Type.ToUpper() == "PROOF")
							{
								//Zeichen Proof-Quadrat.
								int pos_x = 0;
								int pos_y = 0;
								pos_x = node.layout.x() + node.layout.w() - 10;
								pos_y = node.layout.y() + node.layout.h() - 10;
								m_Graphics.DrawRectangle(pos_x, pos_y, 10, 10, Color.Black);
							}
						}
					}
					// Debug mode outlines the box in red and marks the baseline with a short tick
					// to its left.
					if (Debug.CDebug.bDebug == true)
					{
						m_Graphics.DrawRectangle(node, Color.Red);
						m_Graphics.DrawLineStrong(node.layout.x() - 2, node.layout.y() + node.layout.b(), node.layout.x(), node.layout.y() + node.layout.b());
					}
				}
				else if (printMode == enum_printMode.background_printer)
				{
				}
				else if (printMode == enum_printMode.foreground_printer)
				{
					if (node.isTheorem == true)
					{
						if (CTheorem.isLastTheorem(node))
						{
							if (node.Theorem.Type.ToUpper() == "PROOF")
							{
								//Zeichen Proof-Quadrat.
								int pos_x = 0;
								int pos_y = 0;
								pos_x = node.layout.x() + node.layout.w() - 10;
								pos_y = node.layout.y() + node.layout.h() - 10;
								m_Graphics.DrawRectangle(pos_x, pos_y, 10, 10, Color.Black);
							}
						}
					}
					if (Debug.CDebug.bDebug == true)
					{
						m_Graphics.DrawRectangle(node, Color.Red);
						m_Graphics.DrawLineStrong(node.layout.x() - 2, node.layout.y() + node.layout.b(), node.layout.x(), node.layout.y() + node.layout.b());
					}
				}
			}
			else
			{
				//Hier nur Divs behandeln.
				if (node.Class == "bradato-toc-table")
				{
					//EntryBody
					int height = node.layout.h() - (m_Margin_Top + m_Margin_Bottom);
					// The collapsed placeholder draws a frame starting at x = 20 and a 12x12 box
					// with a plus sign, centered vertically in the height inside the margins.
					if (printMode == enum_printMode.background)
					{
						m_Graphics.DrawRectangle_relativ(node, 20, (int)m_Margin_Top, node.layout.w() - 20, height, Color.DarkGray);
						m_Graphics.DrawRectangle_relativ(node, 0, m_Margin_Top + height/2 - 6, 12, 12, Color.DarkGray);
						m_Graphics.DrawLine_relativ(node, 3, m_Margin_Top + height/2, 9, m_Margin_Top + height/2, 1, Color.DarkGray);
						m_Graphics.DrawLine_relativ(node, 6, m_Margin_Top + height/2 - 3, 6, m_Margin_Top + height/2 + 3, 1, Color.DarkGray);
					}
					else if (printMode == enum_printMode.foreground)
					{
						AM.CStyleAttributes attributes = new AM.CStyleAttributes();
						attributes.fontFamily = "Courier New";
						attributes.bBold = true;
						attributes.color = Color.DarkGray;
						// The label is drawn 25 px from the left edge, beside the plus box.
						m_Graphics.DrawString(node, attributes, node.layout.x() + 25, node.layout.y() + m_Margin_Top, 0, 0, "Table of Contents", color);
					}
				}
			}
		}
	}
}
