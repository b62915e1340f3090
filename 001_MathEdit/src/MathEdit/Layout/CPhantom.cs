/*
 * Lays out children left to right on a shared baseline, growing the box as each child's size
 * arrives. An empty node gets a fixed 15x15 size. print fills the node's background gray in every
 * mode.
 */
namespace MathEdit.Layout
{
	using System.Drawing;
	using Garlanix.MCoreLib;
	using MathEdit.Node;
	using MathEdit.Graphics;


	/// <summary>
	/// Summary description for CPhantom.
	/// </summary>
	public class CPhantom: BCLayout
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public CPhantom(CGraphics g): base(g)
		{
			outerBox = new CBox(0, 0, 0);
		}

		// Called when a childNode size is set.
		public override void setChildSize(CNode childNode)
		{
			outerBox.w += childNode.layout.w();
			// The depth below the baseline is checked before the ascent. A box h=10, b=6 and a
			// child h=12, b=9: the depth 3 does not exceed 4, then the ascent 9 > 6 raises h to 13
			// and b to 9.
			if ((childNode.layout.h() - childNode.layout.b()) > (outerBox.h - outerBox.b))
			{
				outerBox.h = outerBox.b + (childNode.layout.h() - childNode.layout.b());
			}
			if (childNode.layout.b() > outerBox.b)
			{
				outerBox.h += childNode.layout.b() - outerBox.b;
				outerBox.b = childNode.layout.b();
			}
		}

		// Get Size of the Container
		public override void getSize(CNode containerNode)
		{
			if (containerNode.firstChild == null)
			{
				containerNode.layout.w(15);
				containerNode.layout.h(15);
				containerNode.layout.b(10);
			}
		}


		// Called after the size of the box is known.
		public override void getChildPos(CNode childNode)
		{
			if (childNode.previousSibling != null)
			{
				childNode.layout.x(childNode.previousSibling.layout.x() + childNode.previousSibling.layout.w());
			}
			else
			{
				childNode.layout.x(outerBox.x);
			}
			// Each child is shifted vertically so its baseline lines up with the container's
			// baseline.
			childNode.layout.y(outerBox.y + outerBox.b - childNode.layout.b());
		}

		public override void print(CNode node, enum_printMode printMode, Color color)
		{
			m_Graphics.DrawBackground(node, Color.Gray);
			if (printMode == enum_printMode.background)
			{
			}
			else if (printMode == enum_printMode.foreground) 
			{
			}
			else if (printMode == enum_printMode.background_printer)
			{
			}
			else if (printMode == enum_printMode.foreground_printer)
			{
			}

		}

	}
}
