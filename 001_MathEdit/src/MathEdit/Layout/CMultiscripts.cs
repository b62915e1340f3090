/*
 * setChildSize sorts the children into the base, the scripts after it and, once a prescripts
 * marker appears, the scripts before it. getSize relies on these lists: it finds shared
 * superscript and subscript baselines and stores each child's offset in m_Pos. getChildPos adds
 * the box position to these offsets. In each list, even positions are subscripts and odd positions
 * are superscripts.
 */
using System.Collections;
using System.Drawing;
using MathEdit.Node;
using MathEdit.Graphics;
using MathEdit.Types;

namespace MathEdit.Layout
{
	/// <summary>
	/// Lays out mmultiscripts: the base, then pairs of subscript and superscript after it, and
	/// after mprescripts the pairs written before it. Each pair is one column; all subscripts
	/// share one baseline below the base's, all superscripts one above it.
	/// </summary>
	public class CMultiscripts : BCLayout
	{
		private CNode m_Base = null;
		private ArrayList m_Post = new ArrayList();
		private ArrayList m_Pre = new ArrayList();
		/// <summary>
		/// Becomes true at the prescripts marker, which sends every later child to m_Pre.
		/// </summary>
		private bool m_bPre = false;
		private Hashtable m_Pos = new Hashtable();

		public CMultiscripts(CGraphics g) : base(g)
		{
			outerBox = new CBox(0, 0, 0);
		}

		public override void setChildSize(CNode childNode)
		{
			if (childNode.index == 0)
				m_Base = childNode;
			else if (childNode.mType != null && childNode.mType.MathML_Type == enumType.m_prescripts)
				m_bPre = true;
			else if (m_bPre)
				m_Pre.Add(childNode);
			else
				m_Post.Add(childNode);
			setRowSkip(childNode, true);
		}

		private static int w(ArrayList list, int i)
		{
			return i < list.Count ? ((CNode)list[i]).layout.w() : 0;
		}

		/// <summary>
		/// Places the columns of a script list from x on and returns the width they take.
		/// </summary>
		private int place(ArrayList list, int x, int supY, int subY, bool bRight)
		{
			int width = 0;
			for (int i = 0; i < list.Count; i += 2)
			{
				// A column is as wide as the wider script of its pair plus one pixel; a lone last
				// script forms a column by itself.
				int col = max(w(list, i), w(list, i + 1)) + 1;
				for (int j = i; j < i + 2 && j < list.Count; j++)
				{
					CNode n = (CNode)list[j];
					// Prescripts (bRight) are right-aligned in their column so that they sit
					// against the base; postscripts are left-aligned.
					int dx = bRight ? col - n.layout.w() : 0;
					int y = (j == i ? subY : supY) - n.layout.b();
					m_Pos[n] = new Point(x + width + dx, y);
				}
				width += col;
			}
			return width;
		}

		public override void getSize(CNode containerNode)
		{
			if (m_Base == null)
			{
				m_Graphics.MeasureString(containerNode, containerNode.styleAttributes, "X");
				return;
			}
			int baseB = m_Base.layout.b();
			int baseDeep = m_Base.layout.h() - baseB;
			int supB = 0, supDeep = 0, subB = 0, subDeep = 0;
			ArrayList all = new ArrayList(m_Post);
			all.AddRange(m_Pre);
			foreach (CNode n in all)
			{
				// A script's position in its own list decides its role: positions 0, 2 and so on
				// are subscripts, and 1, 3 and so on are superscripts.
				bool bSub = (m_Post.Contains(n) ? m_Post.IndexOf(n) : m_Pre.IndexOf(n)) % 2 == 0;
				if (bSub)
				{
					subB = max(subB, n.layout.b());
					subDeep = max(subDeep, n.layout.h() - n.layout.b());
				}
				else
				{
					supB = max(supB, n.layout.b());
					supDeep = max(supDeep, n.layout.h() - n.layout.b());
				}
			}
			// Superscripts rise at least half the base's baseline height, and more when their
			// depth needs it; base baseline 12 and superscript depth 4 give max(6, 4 + 3) = 7.
			// Subscripts drop at least a quarter of it.
			int raise = max(baseB / 2, supDeep + baseB / 4);
			int drop = max(baseB / 4, subB - baseB / 2);
			outerBox.b = max(baseB, raise + supB);
			outerBox.h = outerBox.b + max(baseDeep, drop + subDeep);
			int supY = outerBox.b - raise;
			int subY = outerBox.b + drop;

			m_Pos.Clear();
			// Prescripts start at x 0, so the base follows their total width.
			int x = place(m_Pre, 0, supY, subY, true);
			m_Pos[m_Base] = new Point(x, outerBox.b - baseB);
			x += m_Base.layout.w();
			x += place(m_Post, x, supY, subY, false);
			outerBox.w = x;
		}

		public override void getChildPos(CNode childNode)
		{
			object pos = m_Pos[childNode];
			Point p = pos != null ? (Point)pos : new Point(0, 0);
			childNode.layout.x(outerBox.x + p.X);
			childNode.layout.y(outerBox.y + p.Y);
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
