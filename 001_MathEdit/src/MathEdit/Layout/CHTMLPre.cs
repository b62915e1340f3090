/*
 * Lays out preformatted text in lines that break only after new-line children. While getSize
 * builds the lines and sizes the box, it stores each child's offset in m_Pos. getChildPos later
 * adds these offsets to the box's position, below the top margin.
 */
using System.Collections;
using System.Drawing;
using MathEdit.Node;
using MathEdit.Graphics;
using MathEdit.Types;

namespace MathEdit.Layout
{
	/// <summary>
	/// Lays out preformatted text: its words and white space in lines that break only at its
	/// new lines, below the top margin. The block is at least as wide as the text width.
	/// </summary>
	public class CHTMLPre : BCLayout
	{
		public int m_Margin_Top = 0;
		private int m_TextWidth = 0;
		/// <summary>
		/// Holds each child's offset inside the block, below the margin; getSize fills it and
		/// getChildPos reads it.
		/// </summary>
		private Hashtable m_Pos = new Hashtable();

		public CHTMLPre(CNode node, int width, CGraphics g) : base(g)
		{
			m_TextWidth = width;
			outerBox = new CBox(0, 0, 0);
		}

		public override void getSize(CNode containerNode)
		{
			m_Pos.Clear();
			int lineTop = 0;
			int x = 0;
			int lineB = 0;
			int lineDeep = 0;
			int width = 0;
			ArrayList line = new ArrayList();
			for (CNode child = containerNode.firstChild; child != null; child = child.nextSibling)
			{
				line.Add(child);
				x += child.layout.w();
				lineB = max(lineB, child.layout.b());
				lineDeep = max(lineDeep, child.layout.h() - child.layout.b());
				// A new-line child ends its line and stays on that line; the last child also
				// closes the final line.
				bool bNewLine = child.mType != null && (child.mType.MathML_Type == enumType.bradato_newLine || child.mType.MathML_Type == enumType.s4s_newLine);
				if (bNewLine || child.nextSibling == null)
				{
					int lx = 0;
					foreach (CNode n in line)
					{
						// Children in a line share its baseline; for example, with lineB 12, a
						// child with baseline 8 sits 4 pixels below the line top.
						m_Pos[n] = new Point(lx, lineTop + lineB - n.layout.b());
						lx += n.layout.w();
					}
					width = max(width, x);
					lineTop += lineB + lineDeep;
					line.Clear();
					x = 0;
					lineB = 0;
					lineDeep = 0;
				}
			}
			// An empty block uses the height measured for an X as its one line.
			if (containerNode.firstChild == null)
			{
				m_Graphics.MeasureString(containerNode, containerNode.styleAttributes, "X");
				lineTop = outerBox.h;
			}
			outerBox.w = max(m_TextWidth, width);
			outerBox.h = m_Margin_Top + lineTop;
			outerBox.b = m_Margin_Top + lineTop / 2;
		}

		public override void getChildPos(CNode childNode)
		{
			object pos = m_Pos[childNode];
			Point p = pos != null ? (Point)pos : new Point(0, 0);
			childNode.layout.x(outerBox.x + p.X);
			childNode.layout.y(outerBox.y + m_Margin_Top + p.Y);
		}

		public override void print(CNode node, enum_printMode printMode, Color color)
		{
			if (printMode == enum_printMode.background || printMode == enum_printMode.background_printer)
				m_Graphics.DrawBackground(node);
		}
	}
}
