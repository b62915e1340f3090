/*
 * Lays out table rows as a grid. getSize reads border, spacing and padding from a CHTMLMatrix and
 * maps each cell to its column and span. It sizes columns from single-span cells and shrinks them
 * to the width, then lets paragraph cells rewrap and takes row heights from the cells. It then
 * computes column and row positions, copies the sizes to the matrix and sets each row's size.
 * getChildPos places rows and cells at these positions, and print draws the border and cell
 * frames.
 */
using System.Collections;
using System.Drawing;
using MathEdit.Node;
using MathEdit.Graphics;
using MathEdit.Types;

namespace MathEdit.Layout
{
	/// <summary>
	/// Lays out the rows of an HTML table (a tbody, thead or tfoot, or a table of rows) as a
	/// grid: columns as wide as their widest cell, rows as high as their highest, with the
	/// table's border, cell spacing and padding. The column and row sizes are kept in m_Matrix
	/// for hit testing.
	/// </summary>
	public class CHTMLTable : BCLayout
	{
		public HTMLMatrix.CHTMLMatrix m_Matrix = null;
		public AM.enum_colalign align = AM.enum_colalign.left;
		public int nMaxWidth = 0;
		public int nMinWidth = 0;
		private int m_Width = 0;
		private int m_Border = 0;
		/// <summary>
		/// These are the defaults when the matrix cannot be built, since spacing and padding are
		/// then not read.
		/// </summary>
		private int m_Spacing = 2;
		private int m_Padding = 2;
		private int[] m_ColPos = new int[0];
		private int[] m_RowPos = new int[0];
		/// <summary>
		/// Maps each cell node to an array of its grid column and its column span.
		/// </summary>
		private Hashtable m_Cells = new Hashtable();

		public CHTMLTable(int width, CGraphics g) : base(g)
		{
			m_Width = width;
			outerBox = new CBox(0, 0, 0);
		}

		public override void setChildSize(CNode childNode)
		{
			setRowSkip(childNode, true);
		}

		public override void getSize(CNode containerNode)
		{
			try
			{
				m_Matrix = new HTMLMatrix.CHTMLMatrix(containerNode, m_Width);
				align = m_Matrix.m_align;
				m_Border = m_Matrix.m_border;
				m_Spacing = m_Matrix.m_cellspacing;
				m_Padding = m_Matrix.m_cellpadding;
			}
			catch
			{
				// Without a matrix, layout continues with the current border, spacing and padding
				// values, and no hit-test sizes are stored.
				m_Matrix = null;
			}

			// Grid column of each cell, counting column spans.
			ArrayList rows = new ArrayList();
			int cols = 0;
			for (CNode row = containerNode.firstChild; row != null; row = row.nextSibling)
			{
				// Only tr children count as rows; other children get no grid row.
				if (row.mType == null || row.mType.MathML_Type != enumType.h_tr)
					continue;
				rows.Add(row);
				int col = 0;
				for (CNode cell = row.firstChild; cell != null; cell = cell.nextSibling)
				{
					int span = System.Math.Max(1, readInt(cell, "colspan"));
					m_Cells[cell] = new int[]{col, span};
					col += span;
				}
				cols = max(cols, col);
			}

			// A column is as wide as the longest cell content in one line; when the columns do not
			// fit the width, they shrink in proportion and the cells break their lines again.
			int[] colW = new int[cols];
			int[] rowH = new int[rows.Count];
			for (int r = 0; r < rows.Count; r++)
			{
				for (CNode cell = ((CNode)rows[r]).firstChild; cell != null; cell = cell.nextSibling)
				{
					int[] c = (int[])m_Cells[cell];
					int content = 0;
					for (CNode n = cell.firstChild; n != null; n = n.nextSibling)
						content += n.layout.w();
					// Cells spanning several columns widen no column, so a column that no cell
					// fills alone keeps width 0.
					if (c[1] == 1)
						colW[c[0]] = max(colW[c[0]], max(content, cell.layout.w(), 1));
				}
			}
			int sum = 0;
			foreach (int w in colW)
				sum += w;
			// This is the width left for content; for example, width 400, border 1, spacing 2,
			// padding 2 and 3 columns give 400 - 2 - 8 - 12 = 378.
			int available = m_Width - 2 * m_Border - (cols + 1) * m_Spacing - 2 * cols * m_Padding;
			if (available > 0 && sum > available)
			{
				for (int c = 0; c < cols; c++)
					colW[c] = max(1, colW[c] * available / sum);
			}
			for (int r = 0; r < rows.Count; r++)
			{
				for (CNode cell = ((CNode)rows[r]).firstChild; cell != null; cell = cell.nextSibling)
				{
					int[] c = (int[])m_Cells[cell];
					// A spanned cell also covers the padding and spacing between its columns; with
					// padding 2 and spacing 2, a span over columns of 100 and 50 gets -6 + 106 +
					// 56 = 156.
					int width = -2 * m_Padding - m_Spacing;
					for (int i = c[0]; i < c[0] + c[1] && i < cols; i++)
						width += colW[i] + 2 * m_Padding + m_Spacing;
					if (cell.layout is CHTMLParagraph)
					{
						((CHTMLParagraph)cell.layout).m_TextWidth = width;
						// A paragraph cell is measured again at its new width, so the row height
						// reflects its rewrapped lines.
						cell.layout.getSize(cell);
					}
					rowH[r] = max(rowH[r], cell.layout.h());
				}
			}

			m_ColPos = new int[cols + 1];
			int x = m_Border + m_Spacing;
			for (int c = 0; c < cols; c++)
			{
				m_ColPos[c] = x + m_Padding;
				x += colW[c] + 2 * m_Padding + m_Spacing;
			}
			// The extra last entry marks the edge after the last column; m_RowPos likewise gets
			// one entry past the last row.
			m_ColPos[cols] = x + m_Padding;
			m_RowPos = new int[rows.Count + 1];
			int y = m_Border + m_Spacing;
			for (int r = 0; r < rows.Count; r++)
			{
				m_RowPos[r] = y + m_Padding;
				y += rowH[r] + 2 * m_Padding + m_Spacing;
			}
			m_RowPos[rows.Count] = y + m_Padding;

			outerBox.w = x + m_Border;
			outerBox.h = y + m_Border;
			outerBox.b = outerBox.h / 2;
			nMaxWidth = outerBox.w;
			nMinWidth = 0;
			foreach (int w in colW)
				nMinWidth = max(nMinWidth, w);

			if (m_Matrix != null)
			{
				m_Matrix.m_ColPos = new int[cols];
				m_Matrix.m_ColWidth = colW;
				m_Matrix.m_ColSpace = new int[cols];
				m_Matrix.m_RowHeight = rowH;
				m_Matrix.m_RowBase = new int[rows.Count];
				m_Matrix.m_RowSpace = new int[rows.Count];
				for (int c = 0; c < cols; c++)
				{
					m_Matrix.m_ColPos[c] = m_ColPos[c];
					m_Matrix.m_ColSpace[c] = 2 * m_Padding + m_Spacing;
				}
				for (int r = 0; r < rows.Count; r++)
				{
					m_Matrix.m_RowBase[r] = rowH[r] / 2;
					m_Matrix.m_RowSpace[r] = 2 * m_Padding + m_Spacing;
				}
				m_Matrix.m_Width = outerBox.w;
				m_Matrix.m_Height = outerBox.h;
			}

			for (int r = 0; r < rows.Count; r++)
			{
				CNode row = (CNode)rows[r];
				// Rows take the full inner width and their common height, which print uses as the
				// height of every cell frame in the row.
				row.layout.w(outerBox.w - 2 * m_Border);
				row.layout.h(rowH[r]);
			}
		}

		private static int readInt(CNode node, string name)
		{
			try
			{
				string val = node.getNamedAttribute(name);
				if (val.Length > 0)
					return System.Convert.ToInt32(val);
			}
			catch {}
			// An empty or unparsable attribute reads as 1.
			return 1;
		}

		/// <summary>
		/// Places the row and its cells on the grid.
		/// </summary>
		public override void getChildPos(CNode childNode)
		{
			// The row's grid index is the number of tr siblings before it; an index beyond the
			// grid is clamped to the last position.
			int r = 0;
			for (CNode n = childNode.previousSibling; n != null; n = n.previousSibling)
			{
				if (n.mType != null && n.mType.MathML_Type == enumType.h_tr)
					r++;
			}
			if (r >= m_RowPos.Length)
				r = m_RowPos.Length - 1;
			childNode.layout.x(outerBox.x + m_Border);
			childNode.layout.y(outerBox.y + m_RowPos[r]);
			for (CNode cell = childNode.firstChild; cell != null; cell = cell.nextSibling)
			{
				object c = m_Cells[cell];
				// A cell that is not mapped in m_Cells is placed at the table's left edge.
				cell.layout.x(outerBox.x + (c != null ? m_ColPos[((int[])c)[0]] : 0));
				cell.layout.y(outerBox.y + m_RowPos[r]);
			}
		}

		public override void print(CNode node, enum_printMode printMode, Color color)
		{
			if (printMode == enum_printMode.background || printMode == enum_printMode.background_printer)
			{
				m_Graphics.DrawBackground(node);
				return;
			}
			if (m_Border <= 0)
				return;
			for (int i = 0; i < m_Border; i++)
				m_Graphics.DrawRectangle(outerBox.x + i, outerBox.y + i, outerBox.w - 1 - 2 * i, outerBox.h - 1 - 2 * i, Color.Black);
			for (CNode row = node.firstChild; row != null; row = row.nextSibling)
			{
				for (CNode cell = row.firstChild; cell != null; cell = cell.nextSibling)
				{
					// Each cell frame extends by the padding on all sides and uses the row height,
					// so the frames in one row line up.
					m_Graphics.DrawRectangle(cell.layout.x() - m_Padding, cell.layout.y() - m_Padding,
						cell.layout.w() + 2 * m_Padding, row.layout.h() + 2 * m_Padding, Color.Gray);
				}
			}
		}
	}
}
