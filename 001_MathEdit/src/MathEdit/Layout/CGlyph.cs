/*
 * Measures and draws a glyph element. getSize builds a copy of the node's style with the
 * fontfamily attribute as its font and picks the text. print draws that text in the box that
 * getSize measured.
 */
using System.Drawing;
using MathEdit.Node;
using MathEdit.Graphics;

namespace MathEdit.Layout
{
	/// <summary>
	/// Lays out an mglyph: the character at position index of the font fontfamily, or the alt
	/// text when no index is given.
	/// </summary>
	public class CGlyph : BCLayout
	{
		private AM.CStyleAttributes m_Style = null;
		private string m_Text = "";

		public CGlyph(CGraphics g) : base(g)
		{
			outerBox = new CBox(0, 0, 0);
		}

		public override void getSize(CNode containerNode)
		{
			m_Style = new AM.CStyleAttributes();
			if (containerNode.styleAttributes != null)
				containerNode.styleAttributes.copyTo(m_Style);
			m_Style.fontFamily = containerNode.getNamedAttribute("fontfamily");
			m_Text = containerNode.getNamedAttribute("alt");
			// A number in index replaces the alt text with the character of that code; a value
			// that does not parse leaves the alt text in place.
			try
			{
				string index = containerNode.getNamedAttribute("index");
				if (index.Length > 0)
					m_Text = ((char)System.Convert.ToInt32(index)).ToString();
			}
			catch {}
			// With no text at all, the box is measured as for an X, so the glyph still gets a
			// size.
			m_Graphics.MeasureString(containerNode, m_Style, m_Text.Length > 0 ? m_Text : "X");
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
			m_Graphics.DrawString(node, m_Style, outerBox.x, outerBox.y, outerBox.w, outerBox.h, m_Text, color);
		}
	}
}
