/*
 * Sizes and draws a token whose box joins its own text with child nodes placed after it on one
 * baseline. Children report through setChildSize, which sums their widths and keeps the largest
 * ascent and descent. getSize merges those with the measured text, getChildPos places the children
 * left to right, and print draws only the text or the empty placeholder.
 */
using System.Drawing;
using MathEdit.Node;
using MathEdit.Graphics;

namespace MathEdit.Layout
{
	/// <summary>
	/// Lays out a token (mi, mn, mtext, merror): its own text, then its entity children in a row
	/// on the same baseline. An empty token is a place holder the size of an "X" in edit mode.
	/// </summary>
	public class CSymbol : BCLayout
	{
		/// <summary>
		/// Space before and after the content; CSymbol leaves both at zero, and COperator sets them
		/// before it calls getSize.
		/// </summary>
		protected int m_LSpace = 0;
		protected int m_RSpace = 0;
		protected int m_TextW = 0;
		protected int m_TextB = 0;
		private int m_ChildW = 0;
		private int m_ChildB = 0;
		private int m_ChildDeep = 0;

		public CSymbol(CGraphics g) : base(g)
		{
			outerBox = new CBox(0, 0, 0);
		}

		public override void setChildSize(CNode childNode)
		{
			m_ChildW += childNode.layout.w();
			m_ChildB = max(m_ChildB, childNode.layout.b());
			m_ChildDeep = max(m_ChildDeep, childNode.layout.h() - childNode.layout.b());
		}

		public override void getSize(CNode containerNode)
		{
			bool bText = containerNode.text != null && containerNode.text.Length > 0;
			int deep = 0;
			m_TextW = 0;
			m_TextB = 0;
			if (bText || containerNode.firstChild == null)
			{
				m_Graphics.MeasureString(containerNode, containerNode.styleAttributes, bText ? containerNode.text : "X");
				m_TextB = outerBox.b;
				deep = outerBox.h - outerBox.b;
				// Without text there are no children either, so the measured "X" keeps its height;
				// its width stays as a placeholder in edit mode and shrinks to 1 otherwise.
				if (bText)
					m_TextW = outerBox.w;
				else if (!Garlanix.MCoreLib.CApplicationMode.EditMode)
					outerBox.w = 1;
			}
			if (containerNode.firstChild != null)
			{
				outerBox.w = m_TextW + m_ChildW;
				outerBox.b = max(m_TextB, m_ChildB);
				// Example: text with ascent 10 and descent 3, and children with ascent 12 and
				// descent 2, give baseline 12 and height 12 + 3 = 15.
				outerBox.h = outerBox.b + max(deep, m_ChildDeep);
			}
			outerBox.w += m_LSpace + m_RSpace;
		}

		public override void getChildPos(CNode childNode)
		{
			if (childNode.previousSibling != null)
				childNode.layout.x(childNode.previousSibling.layout.x() + childNode.previousSibling.layout.w());
			else
				childNode.layout.x(outerBox.x + m_LSpace + m_TextW);
			// The top is chosen so that the child's baseline lands on the token's baseline.
			childNode.layout.y(outerBox.y + outerBox.b - childNode.layout.b());
		}

		public override void print(CNode node, enum_printMode printMode, Color color)
		{
			if (printMode == enum_printMode.background || printMode == enum_printMode.background_printer)
			{
				m_Graphics.DrawBackground(node);
				return;
			}
			if (node.isColor())
				color = node.styleAttributes.color;
			if (m_TextW > 0)
			{
				// The top is shifted so the text's own baseline meets the shared one.
				m_Graphics.DrawString(node, node.styleAttributes, outerBox.x + m_LSpace, outerBox.y + outerBox.b - m_TextB,
					m_TextW, outerBox.h, node.text, color);
			}
			else if (node.firstChild == null && Garlanix.MCoreLib.CApplicationMode.EditMode)
			{
				m_Graphics.DrawRectangleLight(node);
			}
		}
	}
}
