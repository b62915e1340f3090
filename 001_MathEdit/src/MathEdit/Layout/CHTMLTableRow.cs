using System.Drawing;
using MathEdit.Node;
using MathEdit.Graphics;

namespace MathEdit.Layout
{
	/// <summary>
	/// Lays out an HTML table row. The row sums its cells; the table (CHTMLTable) gives the row
	/// and its cells their final places and sizes.
	/// </summary>
	public class CHTMLTableRow : BCLayout
	{
		public CHTMLTableRow(CGraphics g) : base(g)
		{
			outerBox = new CBox(0, 0, 0);
		}

		public override void setChildSize(CNode childNode)
		{
			outerBox.w += childNode.layout.w();
			outerBox.h = max(outerBox.h, childNode.layout.h());
			outerBox.b = outerBox.h / 2;
			setRowSkip(childNode, true);
		}

		public override void print(CNode node, enum_printMode printMode, Color color)
		{
			if (printMode == enum_printMode.background || printMode == enum_printMode.background_printer)
				m_Graphics.DrawBackground(node);
		}
	}
}
