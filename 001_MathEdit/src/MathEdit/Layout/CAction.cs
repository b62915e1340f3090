/*
 * Shows one child of an action element and hides the others. setChildSize reads the selection when
 * it reaches the first child, marks each child visible or hidden, and copies the visible child's
 * box. getChildPos puts the child at the box's left edge, aligned on the shared baseline.
 */
using System.Drawing;
using MathEdit.Node;
using MathEdit.Graphics;

namespace MathEdit.Layout
{
	/// <summary>
	/// Lays out maction: only the selected child is shown (the selection attribute, first child
	/// by default); the others are hidden. The box is the shown child's.
	/// </summary>
	public class CAction : BCLayout
	{
		private int m_Selection = 1;

		public CAction(CGraphics g) : base(g)
		{
			outerBox = new CBox(0, 0, 0);
		}

		public override void setChildSize(CNode childNode)
		{
			// The selection is read only at the first child, so the later children of the same
			// parent reuse that value.
			if (childNode.index == 0)
			{
				AM.CActionAttributes attributes = AM.CAttributeManager.readActionAttributes(childNode.parentNode);
				m_Selection = attributes != null ? attributes.selection : 1;
				// An out-of-range selection falls back to the first child; for example, selection
				// 5 with three children shows the child at index 0.
				if (m_Selection < 1 || m_Selection > childNode.parentNode.childCount)
					m_Selection = 1;
			}
			// index counts from 0 and the selection from 1, so selection 2 shows the child at
			// index 1.
			childNode.bVisible = childNode.index == m_Selection - 1;
			if (childNode.bVisible)
			{
				outerBox.w = childNode.layout.w();
				outerBox.h = childNode.layout.h();
				outerBox.b = childNode.layout.b();
			}
			setRowSkip(childNode, true);
		}

		public override void getSize(CNode containerNode)
		{
			if (containerNode.firstChild == null)
				m_Graphics.MeasureString(containerNode, containerNode.styleAttributes, "X");
		}

		public override void getChildPos(CNode childNode)
		{
			childNode.layout.x(outerBox.x);
			childNode.layout.y(outerBox.y + outerBox.b - childNode.layout.b());
		}

		public override void print(CNode node, enum_printMode printMode, Color color)
		{
			if (printMode == enum_printMode.background || printMode == enum_printMode.background_printer)
				m_Graphics.DrawBackground(node);
			else if (Garlanix.MCoreLib.CApplicationMode.EditMode && node.firstChild == null)
				m_Graphics.DrawRectangleLight(node);
		}
	}
}
