/*
 * Layouts for a table, its rows, label rows and cells, plus one that hides its content. CTable
 * measures an "X" in the parent style when its first visible child is sized. getSize then builds a
 * CMatrix that supplies the total size and baseline. getChildPos and print read that matrix, so
 * getSize must run before either of them. print draws the frame and the separator lines from the
 * matrix column and row positions. The row and cell layouts grow their box from their children,
 * aligned on a shared baseline, and CNotEditable collapses to zero size.
 */
using MathEdit.Node;
using MathEdit.Graphics;
using Matrix;
using Garlanix.MCoreLib;
using System.Drawing;

namespace MathEdit.Layout
{
	public class CTable : BCLayout
	{
		/// <summary>
		/// Created in getSize; getChildPos and print dereference it.
		/// </summary>
		CMatrix m_Matrix;
		int m_FontHeight = 0;
		int m_FontWidth = 0;
		/// <summary>
		/// Metrics of "X" in the parent's style. They persist between layouts and feed the baseline
		/// offset in getSize.
		/// </summary>
		int nNormBase = 0;
		int nNormHeight = 0;
		int nNormWidth = 0;

		public CTable(CGraphics g) : base(g)
		{
			this.outerBox = new CBox(0, 0, 0);
		}

		public override void setChildSize(CNode childNode) 
		{
			if (childNode.bVisible)
			{
				if (childNode.index == 0)
				{
					// A failed measurement is swallowed and leaves the earlier values; the checks
					// below replace only non-positive ones with fallbacks.
					try
					{
						nNormBase = m_Graphics.MeasureStringBase(childNode.parentNode, childNode.parentNode.styleAttributes, "X");
						nNormHeight = m_Graphics.MeasureStringHeight(childNode.parentNode, childNode.parentNode.styleAttributes, "X");
						nNormWidth = m_Graphics.MeasureStringWidth(childNode.parentNode, childNode.parentNode.styleAttributes, "X");
					}
					catch
					{
					}

					if (nNormHeight <= 0)
					{
						nNormHeight = 20;
					}
					if (nNormBase <= 0)
					{
						nNormBase = 16;
					}
					if (nNormWidth <= 0)
					{
						nNormWidth = 11;
					}
				}

				setRowSkip(childNode, true);

			}
		}

		public override void getSize(CNode tableNode)
		{
			m_Matrix = new CMatrix(tableNode);

			// The em height and DPI drive renderSize, which fills m_Width_total, m_Height and
			// m_Base.
			float fHeightC = m_Graphics.GetEMHeight_in_Pixel(tableNode, tableNode.styleAttributes);
			float fScale = m_Graphics.GetDPI();
			m_Matrix.renderSize(fScale, fHeightC);

			outerBox.w = m_Matrix.m_Width_total;
			outerBox.h = m_Matrix.m_Height;

			// Offsets the baseline by half of (height minus twice the descent). For example,
			// height 20 and base 16 give a descent of 4, so (20 - 8) / 2 = 6 and the baseline is
			// m_Base + 6 (integer division).
			outerBox.b = m_Matrix.m_Base + (nNormHeight - 2 * (nNormHeight - nNormBase)) / 2;
		}

		public override void getChildPos(CNode childNode)
		{
			// The matrix positions all children at once, triggered only by the first child.
			if (childNode.index == 0)
			{
				m_Matrix.renderPos(m_FontWidth, m_FontHeight);
			}
		}




		public override void print(CNode tableNode, enum_printMode printMode, Color color)
		{
			// Umrandung Matrix drucken
			if (printMode == enum_printMode.background || printMode == enum_printMode.background_printer)
			{
				m_Graphics.DrawBackground(tableNode);
			}
			else
			{
				// A node colour overrides the colour passed in for the frame and all lines.
				if (tableNode.isColor())
				{
					color = tableNode.styleAttributes.color;
				}

				// Umrandung zeichnen
				if (m_Matrix.m_frameLines == AM.enum_lines.solid)
				{
					// Narrows the layout width to m_Width so the frame spans only the matrix, then
					// restores the total width set in getSize.
					tableNode.layout.w(m_Matrix.m_Width);
					m_Graphics.DrawRectangle(tableNode, color);
					tableNode.layout.w(m_Matrix.m_Width_total);
				}
				else if (m_Matrix.m_frameLines == AM.enum_lines.dashed)
				{
					tableNode.layout.w(m_Matrix.m_Width);
					m_Graphics.DrawRectangleDashed(tableNode, color);
					tableNode.layout.w(m_Matrix.m_Width_total);
				}

				// horizontalen Linien zeichnen
				for (int i = 0; i < m_Matrix.rowCount; i++)
				{
					CRow row = m_Matrix.getRow(i);
					for (int j = 0; j < row.cellCount; j ++)
					{
						CCell cell = (CCell)row.m_cells[j];
						int rowIndex = 0;
						int columnIndex = 0;

						// rowIndex is the last row the cell spans; no line is drawn below cells
						// that end in the last row.
						rowIndex = i + cell.m_rowspan - 1;
						columnIndex = cell.m_index;

						if (rowIndex < m_Matrix.rowCount - 1)
						{
							int left = 0;
							int right = 0;
							int y = 0;

							if (columnIndex == 0)
							{
								left = outerBox.x;
							}
							else
							{
								// Starts halfway into the gap before the column. For example,
								// ColPos 100 and a gap of 10 give outerBox.x + 95.
								left = outerBox.x + m_Matrix.m_ColPos[columnIndex] - m_Matrix.m_ColSpace[columnIndex - 1] / 2;
							}
							// If the cell's last spanned column is the table's last column, the
							// line runs to the frame edge; otherwise it runs halfway into the
							// following gap.
							if (columnIndex + cell.m_colspan - 1 == m_Matrix.colCount - 1)
							{
								right = outerBox.x + m_Matrix.m_Width;
							}
							else
							{
								right = outerBox.x + m_Matrix.m_ColPos[columnIndex + cell.m_colspan - 1] 
									+ m_Matrix.m_ColWidth[columnIndex + cell.m_colspan - 1]
									+ m_Matrix.m_ColSpace[columnIndex + cell.m_colspan - 1] / 2;
							}
							// The line sits below all spanned rows, in the middle of the gap after
							// the last spanned row.
							y = row.m_node.layout.y() + m_Matrix.getRowSpanHeight(i, cell.m_rowspan) + m_Matrix.m_RowSpace[rowIndex] / 2;
							// The line style comes from the row where the cell starts.
							if (row.m_rowlines == AM.enum_lines.solid)
							{
								m_Graphics.DrawLine(left, y, right, y, color);
							}
							else if (row.m_rowlines == AM.enum_lines.dashed)
							{
								m_Graphics.DrawLineDashed(left, y, right, y, color);
							}
						}
					}
				}

				// vertikalen Linien zeichnen
				for (int i = 0; i < m_Matrix.rowCount; i++)
				{
					CRow row = m_Matrix.getRow(i);
					for (int j = 0; j < row.cellCount; j ++)
					{
						CCell cell = (CCell)row.m_cells[j];
						int columnIndex = 0;

						// The vertical line goes after the cell's last covered column, and is
						// skipped for the table's last column.
						columnIndex = cell.m_index + cell.m_colspan - 1;

						if (columnIndex < m_Matrix.colCount - 1)
						{
							int x = 0;
							int top = 0;
							int bottom = 0;
							int height = 0;
							// Adds the heights of the spanned rows plus the gaps between them, but
							// not the gap after the last row. For example, rowspan 2 gives h0 +
							// space0 + h1.
							for (int ii = 0; ii < cell.m_rowspan; ii ++)
							{
								CRow row1 = m_Matrix.getRow(i + ii);
								height += row1.m_node.layout.h();
								if (ii < cell.m_rowspan - 1)
								{
									height += m_Matrix.m_RowSpace[i + ii];
								}
							}
							x = outerBox.x + m_Matrix.m_ColPos[columnIndex] + m_Matrix.m_ColWidth[columnIndex] + m_Matrix.m_ColSpace[columnIndex] / 2;
							if (i == 0)
							{
								top = outerBox.y;
							}
							else
							{
								// Starts halfway into the gap above the row; the first row starts
								// at the table top instead.
								top = row.m_node.layout.y() - m_Matrix.m_RowSpace[i - 1] / 2;
							}
							if (i + (cell.m_rowspan - 1) == m_Matrix.rowCount - 1)
							{
								bottom = outerBox.y + outerBox.h;
							}
							else
							{
								// Ends halfway into the gap below the spanned rows, or at the
								// table bottom when the span reaches the last row.
								bottom = row.m_node.layout.y() + height + m_Matrix.m_RowSpace[i] / 2;
							}
							if (m_Matrix.m_colLines[columnIndex] == AM.enum_lines.solid)
							{
								m_Graphics.DrawLine(x, top, x, bottom, color);
							}
							else if (m_Matrix.m_colLines[columnIndex] == AM.enum_lines.dashed)
							{
								m_Graphics.DrawLineDashed(x, top, x, bottom, color);
							}
						}
					}
				}

				// Label rows get the full total width after the lines are drawn.
				for (int i = 0; i < m_Matrix.rowCount; i++)
				{
					CRow row = m_Matrix.getRow(i);
					if (row.m_label)
					{
						row.m_node.layout.w(m_Matrix.m_Width_total);
					}
				}
			}
		}
	}

	public class CTableRow : BCLayout
	{
		public CTableRow(CGraphics g) : base(g)
		{
			this.outerBox = new CBox(0, 0, 0);
		}

		/// <summary>
		/// Width adds up; height merges on a common baseline. Example: an empty box with a child (h
		/// 20, b 16) gives b 16, h 20; a second child (h 30, b 10) keeps b 16 and grows h to 16 +
		/// 20 = 36.
		/// </summary>
		public override void setChildSize(CNode childNode) 
		{
			outerBox.w += childNode.layout.w();

			if (childNode.layout.b() > outerBox.b)
			{
				outerBox.h += childNode.layout.b() - outerBox.b;
				outerBox.b = childNode.layout.b();
			}

			if (childNode.layout.h() - childNode.layout.b() > outerBox.h - outerBox.b)
			{
				outerBox.h = outerBox.b + (childNode.layout.h() - childNode.layout.b());
			}

			setRowSkip(childNode, true);
		}

		public override void getSize(CNode containerNode)
		{
		}

		public override void getChildPos(CNode childNode)
		{
		}


		/// <summary>
		/// In edit mode, an empty row shows a light rectangle in both the screen and printer
		/// foreground passes.
		/// </summary>
		public override void print(CNode node, enum_printMode printMode, Color color)
		{
			if (printMode == enum_printMode.foreground || printMode == enum_printMode.foreground_printer)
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

	public class CTableLabelRow : BCLayout
	{
		public CTableLabelRow(CGraphics g) : base(g)
		{
			this.outerBox = new CBox(0, 0, 0);
		}

		public override void setChildSize(CNode childNode) 
		{
			outerBox.w += childNode.layout.w();

			if (childNode.layout.b() > outerBox.b)
			{
				outerBox.h += childNode.layout.b() - outerBox.b;
				outerBox.b = childNode.layout.b();
			}

			if (childNode.layout.h() - childNode.layout.b() > outerBox.h - outerBox.b)
			{
				outerBox.h = outerBox.b + (childNode.layout.h() - childNode.layout.b());
			}

			setRowSkip(childNode, true);
		}

		public override void getSize(CNode containerNode)
		{
		}

		public override void getChildPos(CNode childNode)
		{
		}

		public override void print(CNode node, enum_printMode printMode, Color color)
		{
			// Unlike CTableRow, this draws only in the screen foreground pass, not the printer
			// pass.
			if (printMode == enum_printMode.foreground)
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

	public class CTableCell : BCLayout
	{
		public CTableCell(CGraphics g) : base(g)
		{
			this.outerBox = new CBox(0, 0, 0);
		}

		/// <summary>
		/// Uses the same baseline merge as a row, without calling setRowSkip.
		/// </summary>
		public override void setChildSize(CNode childNode) 
		{
			outerBox.w += childNode.layout.w();

			if (childNode.layout.b() > outerBox.b)
			{
				outerBox.h += childNode.layout.b() - outerBox.b;
				outerBox.b = childNode.layout.b();
			}

			if (childNode.layout.h() - childNode.layout.b() > outerBox.h - outerBox.b)
			{
				outerBox.h = outerBox.b + (childNode.layout.h() - childNode.layout.b());
			}
		}

		public override void getSize(CNode containerNode)
		{
		}

		/// <summary>
		/// Places children left to right, each after the previous sibling's right edge.
		/// </summary>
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
			// Aligns baselines: a child with base 10 in a box with base 16 sits 6 below the box
			// top.
			childNode.layout.y(outerBox.y + outerBox.b - childNode.layout.b());
		}

		public override void print(CNode node, enum_printMode printMode, Color color)
		{
			if (printMode == enum_printMode.background || printMode == enum_printMode.background_printer)
			{
				m_Graphics.DrawBackground(node);
			}
		}
	}

	/// <summary>
	/// Hides every child and reports a zero size; print draws nothing.
	/// </summary>
	public class CNotEditable : BCLayout
	{
		public CNotEditable(CGraphics g) : base(g)
		{
			this.outerBox = new CBox(0, 0, 0);
		}

		public override void setChildSize(CNode childNode) 
		{
			childNode.bVisible = false;
		}

		public override void getSize(CNode containerNode)
		{
			containerNode.layout.w(0);
			containerNode.layout.h(0);
			containerNode.layout.b(0);
		}

		public override void print(CNode node, enum_printMode printMode, Color color)
		{
		}
	}
}
