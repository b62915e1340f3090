using System.Drawing;
using MathEdit.Node;
using MathEdit.Graphics;

namespace MathEdit.Layout
{
	/// <summary>
	/// Lays out the body: its blocks one below the other at the left edge, at least as wide as
	/// the text width.
	/// </summary>
	public class CHTMLBody : CHTML
	{
		public CHTMLBody(int width, CGraphics g) : base(g)
		{
			outerBox.w = width;
		}
	}
}
