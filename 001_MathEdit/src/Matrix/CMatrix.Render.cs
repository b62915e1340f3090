using System;
using MathEdit.Node;

namespace Matrix
{
	public partial class CMatrix
	{
		/// <summary>
		/// Sizes the grid from the measured cells: column widths, row heights and baselines, the
		/// spacing (em-based lengths converted with the em height and dpi), the frame space, the
		/// total size and the table baseline. Each cell box gets its spanned size and a baseline
		/// that puts its content where its row and column alignment say.
		/// </summary>
		public void renderSize(float dpi, float emHeight)
		{
			int rows = rowCount;
			int cols = colCount;
			m_ColWidth = new int[cols];
			m_ColSpace = new int[Math.Max(cols, 1)];
			m_ColPos = new int[cols];
			m_RowHeight = new int[rows];
			m_RowBase = new int[rows];
			m_RowSpace = new int[Math.Max(rows, 1)];
			int[] rowDeep = new int[rows];

			for (int c = 0; c < cols; c++)
				m_ColSpace[c] = AM.CAttributeManager.calcUnit(emHeight, dpi, m_colSpacing[c], emHeight * 0.8);
			for (int r = 0; r < rows; r++)
				m_RowSpace[r] = AM.CAttributeManager.calcUnit(emHeight, dpi, getRow(r).m_rowspacing, emHeight * 0.25);

			// Single cells first: widths of their columns, ascent and depth of their rows.
			m_LabelWidth = 0;
			for (int r = 0; r < rows; r++)
			{
				CRow row = getRow(r);
				for (int i = 0; i < row.cellCount; i++)
				{
					CCell cell = row.getCell(i);
					CNode n = cell.m_node;
					if (cell.m_colspan == 1 && cell.m_index < cols)
						m_ColWidth[cell.m_index] = Math.Max(m_ColWidth[cell.m_index], n.layout.w());
					if (cell.m_rowspan == 1)
					{
						if (cell.m_rowalign == AM.enum_rowalign.baseline || cell.m_rowalign == AM.enum_rowalign.axis)
						{
							m_RowBase[r] = Math.Max(m_RowBase[r], n.layout.b());
							rowDeep[r] = Math.Max(rowDeep[r], n.layout.h() - n.layout.b());
						}
						else
						{
							m_RowHeight[r] = Math.Max(m_RowHeight[r], n.layout.h());
						}
					}
				}
				if (row.m_label && row.m_labelCell != null)
				{
					CNode label = row.m_labelCell.m_node;
					m_LabelWidth = Math.Max(m_LabelWidth, label.layout.w());
					m_RowBase[r] = Math.Max(m_RowBase[r], label.layout.b());
					rowDeep[r] = Math.Max(rowDeep[r], label.layout.h() - label.layout.b());
				}
				if (m_RowBase[r] + rowDeep[r] == 0 && m_RowHeight[r] == 0)
				{
					m_RowBase[r] = (int)(emHeight * 0.75);
					rowDeep[r] = (int)(emHeight * 0.25);
				}
				m_RowHeight[r] = Math.Max(m_RowHeight[r], m_RowBase[r] + rowDeep[r]);
			}

			// Spanning cells widen their last column or deepen their last row when they need more.
			for (int r = 0; r < rows; r++)
			{
				CRow row = getRow(r);
				for (int i = 0; i < row.cellCount; i++)
				{
					CCell cell = row.getCell(i);
					int span = Math.Min(cell.m_colspan, cols - cell.m_index);
					if (cell.m_colspan > 1 && span > 0)
					{
						int missing = cell.m_node.layout.w() - getColSpanWidth(cell.m_index, span);
						if (missing > 0)
							m_ColWidth[cell.m_index + span - 1] += missing;
					}
					int rspan = Math.Min(cell.m_rowspan, rows - r);
					if (cell.m_rowspan > 1 && rspan > 0)
					{
						int missing = cell.m_node.layout.h() - getRowSpanHeight(r, rspan);
						if (missing > 0)
							m_RowHeight[r + rspan - 1] += missing;
					}
				}
			}

			if (m_EqualColumns)
			{
				int max = 0;
				foreach (int w in m_ColWidth)
					max = Math.Max(max, w);
				for (int c = 0; c < cols; c++)
					m_ColWidth[c] = max;
			}
			if (m_EqualRows)
			{
				int max = 0;
				for (int r = 0; r < rows; r++)
					max = Math.Max(max, m_RowHeight[r]);
				for (int r = 0; r < rows; r++)
				{
					m_RowBase[r] += (max - m_RowHeight[r]) / 2;
					m_RowHeight[r] = max;
				}
			}

			m_Framespace_H = 0;
			m_Framespace_V = 0;
			if (m_frameLines != AM.enum_lines.none)
			{
				string[] frame = m_frameSpacing.Split(new char[]{' '}, StringSplitOptions.RemoveEmptyEntries);
				if (frame.Length > 0)
					m_Framespace_H = AM.CAttributeManager.calcUnit(emHeight, dpi, frame[0], emHeight * 0.4);
				if (frame.Length > 1)
					m_Framespace_V = AM.CAttributeManager.calcUnit(emHeight, dpi, frame[1], emHeight * 0.25);
			}

			m_Width = m_Framespace_H;
			for (int c = 0; c < cols; c++)
			{
				m_ColPos[c] = m_Width;
				m_Width += m_ColWidth[c] + (c < cols - 1 ? m_ColSpace[c] : 0);
			}
			m_Width += m_Framespace_H;
			m_Width_total = m_Width;
			if (m_LabelWidth > 0)
			{
				m_MinLabelDist = AM.CAttributeManager.calcUnit(emHeight, dpi, m_minlabelspacing, emHeight * 0.8);
				m_Width_total = m_Width + m_MinLabelDist + m_LabelWidth;
			}

			m_Height = m_Framespace_V;
			for (int r = 0; r < rows; r++)
				m_Height += m_RowHeight[r] + (r < rows - 1 ? m_RowSpace[r] : 0);
			m_Height += m_Framespace_V;

			switch (m_frameAlign)
			{
				case AM.enum_align.top:
					m_Base = rows > 0 ? m_Framespace_V + m_RowBase[0] : 0;
					break;
				case AM.enum_align.bottom:
					m_Base = rows > 0 ? m_Height - m_Framespace_V - (m_RowHeight[rows - 1] - m_RowBase[rows - 1]) : m_Height;
					break;
				default:
					m_Base = m_Height / 2;
					break;
			}

			// Boxes of rows and cells; a cell keeps its content width and is moved inside its
			// columns by renderPos.
			for (int r = 0; r < rows; r++)
			{
				CRow row = getRow(r);
				row.m_node.layout.w(m_Width);
				row.m_node.layout.h(m_RowHeight[r]);
				row.m_node.layout.b(m_RowBase[r]);
				for (int i = 0; i < row.cellCount; i++)
				{
					CCell cell = row.getCell(i);
					int span = Math.Max(Math.Min(cell.m_colspan, cols - cell.m_index), 1);
					int width = cell.m_index < cols ? getColSpanWidth(cell.m_index, span) : cell.m_node.layout.w();
					alignCell(cell, width, getRowSpanHeight(r, Math.Max(Math.Min(cell.m_rowspan, rows - r), 1)), m_RowBase[r]);
				}
				if (row.m_label && row.m_labelCell != null)
					alignCell(row.m_labelCell, m_LabelWidth, m_RowHeight[r], m_RowBase[r]);
			}
		}

		/// <summary>
		/// Gives the cell the height of its rows and a baseline for its row alignment, and keeps
		/// in dx how far its content moves right for its column alignment.
		/// </summary>
		private void alignCell(CCell cell, int width, int height, int rowBase)
		{
			CNode n = cell.m_node;
			int h = n.layout.h();
			int b = n.layout.b();
			switch (cell.m_rowalign)
			{
				case AM.enum_rowalign.top:
					break;
				case AM.enum_rowalign.bottom:
					b = height - (h - b);
					break;
				case AM.enum_rowalign.center:
					b = (height - h) / 2 + b;
					break;
				default:
					b = rowBase;
					break;
			}
			int dx = 0;
			if (cell.m_colalign == AM.enum_colalign.center)
				dx = (width - n.layout.w()) / 2;
			else if (cell.m_colalign == AM.enum_colalign.right)
				dx = width - n.layout.w();
			n.layout.dx(Math.Max(dx, 0));
			n.layout.h(height);
			n.layout.b(b);
		}

		/// <summary>
		/// Places rows and cells from the table's position. The arguments are extra offsets from
		/// the table corner.
		/// </summary>
		public void renderPos(int offsetX, int offsetY)
		{
			int x0 = m_node.layout.x() + offsetX;
			int y = m_node.layout.y() + offsetY + m_Framespace_V;
			for (int r = 0; r < rowCount; r++)
			{
				CRow row = getRow(r);
				row.m_node.layout.x(x0);
				row.m_node.layout.y(y);
				for (int i = 0; i < row.cellCount; i++)
				{
					CCell cell = row.getCell(i);
					int col = Math.Min(cell.m_index, colCount - 1);
					cell.m_node.layout.x(x0 + (col >= 0 ? m_ColPos[col] : 0) + cell.m_node.layout.dx());
					cell.m_node.layout.y(y);
				}
				if (row.m_label && row.m_labelCell != null)
				{
					row.m_labelCell.m_node.layout.x(x0 + m_Width + m_MinLabelDist + row.m_labelCell.m_node.layout.dx());
					row.m_labelCell.m_node.layout.y(y);
				}
				y += m_RowHeight[r] + m_RowSpace[r];
			}
		}
	}
}
