using System.Drawing;
using MathEdit.Node;
using MathEdit.Graphics;

namespace MathEdit.Layout
{
	/// <summary>
	/// Lays out an entity: the character of its font table in the entity's font, sized like its
	/// parent token. A large operator in display style is drawn 1.4 times as big; a bracket
	/// that its operator stretches is drawn by the operator.
	/// </summary>
	public class CEntity : BCLayout
	{
		private AM.CStyleAttributes m_Style = null;

		public CEntity(CGraphics g) : base(g)
		{
			outerBox = new CBox(0, 0, 0);
		}

		public override void getSize(CNode containerNode)
		{
			m_Style = containerNode.styleAttributes;
			CNode parent = containerNode.parentNode;
			if (parent != null && parent.mathML_DisplayStyle && COperator.IsLargeOperator(parent))
			{
				m_Style = new AM.CStyleAttributes();
				if (parent.styleAttributes != null)
					parent.styleAttributes.copyTo(m_Style);
				m_Style.fontSizeFactor *= 1.4;
			}
			m_Graphics.MeasureString(containerNode, m_Style, containerNode.text);
		}

		public override void print(CNode node, enum_printMode printMode, Color color)
		{
			if (printMode == enum_printMode.background || printMode == enum_printMode.background_printer)
			{
				m_Graphics.DrawBackground(node);
				return;
			}
			CNode parent = node.parentNode;
			if (parent != null)
			{
				COperator op = parent.layout as COperator;
				if (op != null && op.IsStretched)
					return;
				if (parent.isColor())
					color = parent.styleAttributes.color;
			}
			m_Graphics.DrawString(node, m_Style, color);
		}
	}
}
