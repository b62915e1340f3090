/*
 * Lays out children left to right on a shared baseline, like a row of inline content. print fills
 * the background with the node's style color and, in edit mode, outlines an empty node lightly so
 * it stays visible. An empty node gets a fixed 20x20 size with baseline 10.
 */
namespace MathEdit.Layout
{
	using System.Drawing;
	using Garlanix.MCoreLib;
	using MathEdit.Node;
	using MathEdit.Graphics;


	/// <summary>
	/// Summary description for CStyle.
	/// </summary>
	public class CStyle: BCLayout
	{


		public AM.CStyleAttributes styleAttributes;
		/// <summary>
		/// Constructor
		/// </summary>
		public CStyle(CGraphics g): base(g)
		{
			outerBox = new CBox(0, 0, 0);
		}

		// Called when a childNode size is set.
		public override void setChildSize(CNode childNode)
		{
			outerBox.w += childNode.layout.w();
			// The ascent grows before the depth is checked, so the depth test uses the updated
			// baseline. A box h=10, b=6 and a child h=12, b=9: h becomes 13 and b becomes 9, then
			// the depth 3 does not exceed 4.
			if (childNode.layout.b() > outerBox.b)
			{
				outerBox.h += childNode.layout.b() - outerBox.b;
				outerBox.b = childNode.layout.b();
			}
			if ((childNode.layout.h() - childNode.layout.b()) > (outerBox.h - outerBox.b))
			{
				outerBox.h = outerBox.b + (childNode.layout.h() - childNode.layout.b());
			}
		}

		// Get Size of the Container
		public override void getSize(CNode containerNode)
		{
			if (containerNode.firstChild == null)
			{
				containerNode.layout.w(20);
				containerNode.layout.h(20);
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
			// Each child's baseline is lined up with the container's baseline.
			childNode.layout.y(outerBox.y + outerBox.b - childNode.layout.b());
		}

		public override void print(CNode node, enum_printMode printMode, Color color)
		{
			if (printMode == enum_printMode.background)
			{
				// Nodes without style attributes get no background fill.
				if (node.styleAttributes != null)
				{
					m_Graphics.DrawBackground(node, node.styleAttributes.bkgcolor);
				}
			}
			else if (printMode == enum_printMode.foreground) 
			{
				// An empty styled node is invisible outside edit mode; in edit mode it gets a
				// light placeholder rectangle.
				if (Garlanix.MCoreLib.CApplicationMode.EditMode)
				{
					if (node.firstChild == null)
					{
						m_Graphics.DrawRectangleLight(node);
					}
				}
			}
			else if (printMode == enum_printMode.background_printer)
			{
			}
			else if (printMode == enum_printMode.foreground_printer)
			{
				if (Garlanix.MCoreLib.CApplicationMode.EditMode)
				{
					if (node.firstChild == null)
					{
						m_Graphics.DrawRectangleLight(node);
					}
				}
			}

		}

	}
}
