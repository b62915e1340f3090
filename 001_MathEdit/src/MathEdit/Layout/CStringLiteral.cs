/*
 * Measures and draws an ms literal as three side-by-side pieces: left quote, text, right quote.
 * getSize measures each piece on its own, so print can give each one its own x and width. The
 * quotes come from the lquote and rquote attributes, or else from the defaults of
 * CStringLiteralAttributes. print reads the widths and box that getSize stores, so getSize has to
 * run first.
 */
using System.Drawing;
using MathEdit.Node;
using MathEdit.Graphics;

namespace MathEdit.Layout
{
	/// <summary>
	/// Lays out an ms string literal: the text between its lquote and rquote (a double quote
	/// by default). lquote_w is the width of the opening quote, which the caret skips.
	/// </summary>
	public class CStringLiteral : BCLayout
	{
		public int lquote_w = 0;
		private int m_TextW = 0;
		private string m_LQuote = "\"";
		private string m_RQuote = "\"";

		public CStringLiteral(CGraphics g) : base(g)
		{
			outerBox = new CBox(0, 0, 0);
		}

		/// <summary>
		/// An attribute on the node replaces def, and the result then goes through
		/// WebUtility.HtmlDecode, so an entity reference written in the attribute becomes its
		/// character.
		/// </summary>
		private static string quote(CNode node, string name, string def)
		{
			if (node.mAttributes != null && node.mAttributes.getNamedAttribute(name) != null)
				def = node.getNamedAttribute(name);
			return System.Net.WebUtility.HtmlDecode(def);
		}

		public override void getSize(CNode containerNode)
		{
			AM.CStringLiteralAttributes defaults = new AM.CStringLiteralAttributes();
			m_LQuote = quote(containerNode, "lquote", defaults.lquote);
			m_RQuote = quote(containerNode, "rquote", defaults.rquote);
			lquote_w = m_Graphics.MeasureStringWidth(containerNode, containerNode.styleAttributes, m_LQuote);
			m_TextW = m_Graphics.MeasureStringWidth(containerNode, containerNode.styleAttributes, containerNode.text);
			// Called for the height and baseline it leaves in the box, as CSymbol reads them after
			// the same call; the width is replaced on the next line by the sum of the three parts,
			// e.g. 5 + 30 + 5 = 40.
			m_Graphics.MeasureString(containerNode, containerNode.styleAttributes, m_LQuote + containerNode.text + m_RQuote);
			outerBox.w = lquote_w + m_TextW + m_Graphics.MeasureStringWidth(containerNode, containerNode.styleAttributes, m_RQuote);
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
			m_Graphics.DrawString(node, node.styleAttributes, outerBox.x, outerBox.y, lquote_w, outerBox.h, m_LQuote, color);
			m_Graphics.DrawString(node, node.styleAttributes, outerBox.x + lquote_w, outerBox.y, m_TextW, outerBox.h, node.text, color);
			m_Graphics.DrawString(node, node.styleAttributes, outerBox.x + lquote_w + m_TextW, outerBox.y, outerBox.w - lquote_w - m_TextW, outerBox.h, m_RQuote, color);
		}
	}
}
