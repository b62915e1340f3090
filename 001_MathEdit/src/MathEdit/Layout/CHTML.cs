/*
 * Stacks the root's children vertically. setChildSize widens the box to the widest child and adds
 * each child's height. getSize puts the baseline at the bottom, and getChildPos places each child
 * just below its previous sibling.
 */
using System.Drawing;
using MathEdit.Node;
using MathEdit.Graphics;

namespace MathEdit.Layout
{
	/// <summary>
	/// Lays out the html root: its children (the hidden head and the body) one below the other.
	/// </summary>
	public class CHTML : BCLayout
	{
		public CHTML(CGraphics g) : base(g)
		{
			outerBox = new CBox(0, 0, 0);
		}

		public override void setChildSize(CNode childNode)
		{
			outerBox.w = max(outerBox.w, childNode.layout.w());
			outerBox.h += childNode.layout.h();
		}

		public override void getSize(CNode containerNode)
		{
			outerBox.b = outerBox.h;
		}

		public override void getChildPos(CNode childNode)
		{
			childNode.layout.x(outerBox.x);
			// Each child's y comes from its previous sibling's y and height, so siblings must be
			// positioned in order.
			if (childNode.previousSibling != null)
				childNode.layout.y(childNode.previousSibling.layout.y() + childNode.previousSibling.layout.h());
			else
				childNode.layout.y(outerBox.y);
		}

		public override void print(CNode node, enum_printMode printMode, Color color)
		{
			if (printMode == enum_printMode.background || printMode == enum_printMode.background_printer)
				m_Graphics.DrawBackground(node);
		}
	}
}
