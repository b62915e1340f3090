using System.Drawing;
using MathEdit.Node;
using MathEdit.Graphics;

namespace MathEdit.Layout
{
	/// <summary>
	/// Lays out an hr: a grey line across the text width, below the top margin and half an em
	/// above the bottom.
	/// </summary>
	public class CHTMLHoricontalRule : BCLayout
	{
		public int m_Margin_Top = 0;
		private int m_TextWidth = 0;
		private int m_Line = 1;

		public CHTMLHoricontalRule(CNode node, int width, CGraphics g) : base(g)
		{
			m_TextWidth = width;
			outerBox = new CBox(0, 0, 0);
		}

		public override void getSize(CNode containerNode)
		{
			int em = (int)m_Graphics.GetEMHeight_in_Pixel(containerNode, containerNode.styleAttributes);
			m_Line = m_Graphics.getLineHeight(containerNode);
			outerBox.w = m_TextWidth;
			outerBox.h = m_Margin_Top + m_Line + em / 2;
			outerBox.b = outerBox.h;
		}

		public override void print(CNode node, enum_printMode printMode, Color color)
		{
			if (printMode == enum_printMode.background || printMode == enum_printMode.background_printer)
				m_Graphics.DrawBackground(node);
			else
				m_Graphics.DrawLine(outerBox.x, outerBox.y + m_Margin_Top, outerBox.x + outerBox.w, outerBox.y + m_Margin_Top, m_Line, Color.Gray);
		}
	}
}
