/*
 * Lays out a horizontal row of child nodes side by side on one shared baseline. setChildSize is
 * called once per child and grows the outer box: widths add up, while the ascent and the descent
 * each keep their maximum. getSize then handles an empty row. When a fence child was seen, it also
 * stretches the stretchy fence children to the row's size and corrects the box. getChildPos places
 * each child just right of its previous sibling with the baselines aligned, and print draws either
 * the background pass or the foreground pass.
 */
using System.Windows.Forms;
using MathEdit.Graphics;
using MathEdit.Node;
using System.Drawing;

namespace MathEdit.Layout
{
	public class CContainerH : BCLayout
	{
		bool bFence_Operator = false;						/*	Handelt es sich um einen Klammer-Operator	*/

		public CContainerH (CGraphics g) : base (g)
		{
			outerBox = new CBox (0, 0, 0);
		}

		public override void setChildSize (CNode childNode)
		{
			// The flag is cleared at the first child, so it only reflects the children measured
			// since then.
			if (childNode.index == 0)
			{
				bFence_Operator = false;
			}
			if (m_Graphics.FENCE_HasFenceEntity (childNode))
			{
				bFence_Operator = true;
			}

			// Example: children with (b=12, h=16) and (b=20, h=22) give b=20 and deep=max(4,2)=4,
			// so h becomes 24.
			outerBox.w += childNode.layout.w ();

			if (childNode.layout.b () > outerBox.b)
			{
				outerBox.b = childNode.layout.b ();
			}
			if (childNode.layout.h () - childNode.layout.b () > outerBox.deep)
			{
				outerBox.deep = childNode.layout.h () - childNode.layout.b ();
			}

			setRowSkip (childNode, false);

			// h is recomputed after every child, so it always equals b + deep.
			outerBox.h = outerBox.b + outerBox.deep;

			childNode.bSkip = false;
		}

		public override void getSize (CNode containerNode)
		{
			if (containerNode.firstChild == null)
			{
				m_Graphics.MeasureString (containerNode, containerNode.styleAttributes, "X");
				// Outside edit mode an empty row is forced to width 1, so it takes almost no
				// horizontal space.
				if (!Garlanix.MCoreLib.CApplicationMode.EditMode)
				{
					outerBox.w = 1;
				}
			}
			else if (bFence_Operator)
			{
				int n_b = containerNode.layout.b ();
				int n_h = containerNode.layout.h () ;

				int nNormBase = m_Graphics.MeasureStringBase (containerNode, containerNode.styleAttributes, "X");
				int nShiftStretchHeight = m_Graphics.get_BaseLine_Shift (containerNode);
				
				// Stretching only happens when IsNormSize reports that the accumulated height and
				// baseline differ from the normal size measured from "X".
				if (!m_Graphics.IsNormSize (outerBox.h, outerBox.b, nNormBase))
				{
					MathEdit.Node.CNodeList l = containerNode.getChildNodes ();
					for (int n = 0; n < l.Length; n++)
					{
						CNode child = l.getNodebyIndex (n);
						// Children whose stretchy attribute is "false" keep their size. If the
						// cast to COperator or the Stretch call throws, the exception is
						// swallowed, the child keeps its old size and the deltas below are zero.
						if (m_Graphics.FENCE_HasFenceEntity (child) && child.getNamedAttribute ("stretchy") != "false")
						{
							int w_er = child.layout.w ();
							int h_er = child.layout.h ();
							int b_er = child.layout.b ();

							try
							{
								((MathEdit.Layout.COperator) child.layout).Stretch (child, n_h, n_b, nShiftStretchHeight);
							}
							catch
							{
							}

							int w_n = child.layout.w ();
							int h_n = child.layout.h ();
							int b_n = child.layout.b ();

							// The width is corrected by the child's width change. For example, a
							// fence 6 wide stretched to 9 gives w_er - w_n = -3, so outerBox.w
							// grows by 3. h and b can only grow here.
							outerBox.w -= w_er - w_n;
							if (h_n > outerBox.h)
							{
								outerBox.h = h_n;
							}
							if (b_n > outerBox.b)
							{
								outerBox.b = b_n;
							}
						}
					}
				}
			}
		}

		public override void getChildPos (CNode childNode)
		{
			// Children must be positioned in sibling order, because each x is read from the
			// previous sibling's right edge.
			if (childNode.previousSibling != null)
			{
				childNode.layout.x (childNode.previousSibling.layout.x () + childNode.previousSibling.layout.w ());
			}
			else
			{
				childNode.layout.x (outerBox.x);
			}
			// This puts every child's baseline at outerBox.y + outerBox.b.
			childNode.layout.y (outerBox.y + outerBox.b - childNode.layout.b ());
		}

		public override void print (	CNode node, 
										enum_printMode printMode, 
										System.Drawing.Color color)
		{
			if ((printMode == enum_printMode.background) || 
				(printMode == enum_printMode.background_printer) )
			{
				m_Graphics.DrawBackground (node);
			}
			else if ((printMode == enum_printMode.perfect) || 
				(printMode == enum_printMode.foreground_printer) )
			{
				if (Debug.CDebug.bDebug) 
				{
					m_Graphics.DrawRectangle (node);
					m_Graphics.DrawLineStrong (node.layout.x () - 2, node.layout.y () + node.layout.b (), 
						node.layout.x (), node.layout.y () + node.layout.b ());
				}

				/*  HORIZONTAL-Container als ein Empty-Box behandeln				*/
				/*	Für ein leere Element <Container-Row> bauen wir eine Empty-Box	*/
				if (	Garlanix.MCoreLib.CApplicationMode.EditMode	)
				{
					if (node.firstChild == null)
					{
						m_Graphics.DrawRectangleLight (node);
					}
				}
			}

		}
	}
}
