using System.Drawing;
using MathEdit.Node;
using MathEdit.Graphics;
using MathEdit.Types;

namespace MathEdit.Layout
{
	/// <summary>
	/// Lays out munderover (and, through COver and CUnder, mover and munder): the over script
	/// above the base, the under script below it, all centred on the widest. A stretchy arrow,
	/// bar or brace in a script (or as the base) is stretched to that width. The baseline is the
	/// base's; an accent sits closer to the base.
	/// </summary>
	public class CUnderOver : BCLayout
	{
		private CNode m_Base = null;
		private CNode m_Over = null;
		private CNode m_Under = null;
		private int m_Gap = 0;
		private int m_OverGap = 0;

		public CUnderOver(CGraphics g) : base(g)
		{
			outerBox = new CBox(0, 0, 0);
		}

		public override void setChildSize(CNode childNode)
		{
			enumType type = childNode.parentNode.mType.MathML_Type;
			if (childNode.index == 0)
				m_Base = childNode;
			else if (childNode.index == 1 && type == enumType.m_over)
				m_Over = childNode;
			else if (childNode.index == 1)
				m_Under = childNode;
			else if (childNode.index == 2)
				m_Over = childNode;
			// Links the scripts to the base for up and down cursor moves.
			if (childNode.index > 0 && m_Base != null)
			{
				if (childNode == m_Over)
				{
					m_Base.upNode = childNode;
					childNode.downNode = m_Base;
				}
				else
				{
					m_Base.downNode = childNode;
					childNode.upNode = m_Base;
				}
			}
			setRowSkip(childNode, true);
		}

		private static int width(CNode node)
		{
			return node == null ? 0 : node.layout.w();
		}

		private static int height(CNode node)
		{
			return node == null ? 0 : node.layout.h();
		}

		private static void stretch(CNode node, int width)
		{
			if (node != null && node.layout is COperator)
				((COperator)node.layout).StretchWidth(node, width);
		}

		private static bool isAccent(CNode parent, string name)
		{
			string accent = parent.getNamedAttribute(name);
			return accent == "true";
		}

		public override void getSize(CNode containerNode)
		{
			if (m_Base == null)
			{
				m_Graphics.MeasureString(containerNode, containerNode.styleAttributes, "X");
				return;
			}
			stretch(m_Over, width(m_Base));
			stretch(m_Under, width(m_Base));
			stretch(m_Base, max(width(m_Over), width(m_Under)));

			m_Gap = max(1, (int)(m_Graphics.GetEMHeight_in_Pixel(containerNode, containerNode.styleAttributes) / 10));
			m_OverGap = isAccent(containerNode, "accent") ? 1 : m_Gap;
			int underGap = isAccent(containerNode, "accentunder") ? 1 : m_Gap;

			outerBox.w = max(width(m_Base), width(m_Over), width(m_Under));
			int top = m_Over != null ? height(m_Over) + m_OverGap : 0;
			outerBox.b = top + m_Base.layout.b();
			outerBox.h = top + height(m_Base) + (m_Under != null ? underGap + height(m_Under) : 0);
		}

		public override void getChildPos(CNode childNode)
		{
			childNode.layout.x(outerBox.x + (outerBox.w - childNode.layout.w()) / 2);
			if (childNode == m_Over)
				childNode.layout.y(outerBox.y);
			else if (childNode == m_Base)
				childNode.layout.y(outerBox.y + outerBox.b - childNode.layout.b());
			else
				childNode.layout.y(outerBox.y + outerBox.h - childNode.layout.h());
		}

		public override void print(CNode node, enum_printMode printMode, Color color)
		{
			if (printMode == enum_printMode.background || printMode == enum_printMode.background_printer)
				m_Graphics.DrawBackground(node);
			else if (Debug.CDebug.bDebug)
				m_Graphics.DrawRectangle(node);
		}
	}
}
