/*
 * Builds an editable model of a table node: the rows, the cells and an optional label cell per
 * row, with each cell placed in a column slot that takes colspan and rowspan into account. The
 * CMatrix constructor reads the table, row and cell attributes through AM.CAttributeManager. It
 * then pads the column property arrays, places the label cells, shifts cells under row spans,
 * resolves every cell's alignment to a concrete value and links vertically adjacent cell nodes for
 * navigation. The select methods record a current selection that the set methods act on. save
 * first turns alignments that match their row or table back into inherited values, then collapses
 * repeated values and writes everything back to the nodes.
 */
using System;
using System.Collections;

using MathEdit.Node;

namespace Matrix
{
	public partial class CMatrix
	{
		/// <summary>
		/// Number of column slots in the widest row, counting colspan but not the label cell; set
		/// only by the constructor.
		/// </summary>
		private int								m_colCount = 0;
		
		/// <summary>
		/// Per-column and per-row layout sizes in the same slot numbering as CCell.m_index;
		/// getColSpanWidth and getRowSpanHeight index them from a start column or row.
		/// </summary>
		public int[]							m_ColPos;
		public int[]							m_ColWidth;
		public int[]							m_ColSpace;
		public int[]							m_RowHeight;
		public int[]							m_RowBase;
		public int[]							m_RowSpace;
		public int								m_Width = 0;
		public int								m_Width_total = 0;
		public int								m_MinLabelDist = 30;

		public int								m_Height = 0;
		public int								m_Base = 0;

		public int								m_Framespace_H = 0;
		public int								m_Framespace_V = 0;

		public int								m_LabelWidth = 0;

		public bool								m_Displaystyle = false;

        /// <summary>
        /// The selected row and column indexes are meaningful only for the kinds of selection that
        /// m_selection names; the set methods read them according to that kind.
        /// </summary>
        public int                              m_selectedRowIndex = 0;
        public int                              m_selectedColIndex = 0;
        public enum_selection                   m_selection = enum_selection.table;
        public bool                             m_selected = false;

        public bool								m_EqualRows = false;
        public bool								m_EqualColumns = false;

        public CNode							m_node;
		public AM.enum_align					m_frameAlign = AM.enum_align.axis;
		public AM.enum_lines					m_frameLines = AM.enum_lines.none;
        /// <summary>
        /// Per-column table values; where a column index runs past the end of an array, the last
        /// entry applies to it, as in getColLines and CCell.getColAlign.
        /// </summary>
        public AM.enum_rowalign[]				m_rowalign;
        public AM.enum_colalign[]				m_colalign;
        public AM.enum_lines[]					m_colLines;
		public string							m_frameSpacing = "0.4em 0.5ex";
		public string[]							m_colSpacing;
        public AM.enum_labelside				m_labelside = AM.enum_labelside.right;
        public string							m_minlabelspacing = "0.8em";
  
        /// <summary>
        /// Holds CRow objects in document order; a row's position here equals its m_index.
        /// </summary>
        public ArrayList						m_rows;
		public AM.CTableAttributes				m_Attributes;

        /// <summary>
        /// Starts with one-entry defaults for the column arrays, so later lookups have a last entry
        /// to fall back on, unless the table attributes replace them.
        /// </summary>
        public CMatrix(CNode node)
		{
            m_colLines = new AM.enum_lines[1];
            m_colLines[0] = AM.enum_lines.none;
            m_colSpacing = new string[1];
            m_colSpacing[0] = "0.8em";

            m_colalign = new AM.enum_colalign[1];
            m_colalign[0] = AM.enum_colalign.center;
            m_rowalign = new AM.enum_rowalign[1];
            m_rowalign[0] = AM.enum_rowalign.baseline;
			m_node = node;

			m_Attributes = AM.CAttributeManager.readTableAttributes(node);
			if (m_Attributes != null)
			{
				m_rowalign = m_Attributes.rowalign;
				m_colalign = m_Attributes.colalign;
				m_colLines = m_Attributes.columnlines;
				m_colSpacing = m_Attributes.columnspacing;
				m_Displaystyle = m_Attributes.displaystyle;
				m_EqualRows = m_Attributes.equalrows;
				m_EqualColumns = m_Attributes.equalcolumns;
				m_frameAlign = m_Attributes.align;
				m_frameLines = m_Attributes.frame;
				m_frameSpacing = m_Attributes.framespacing;
				m_labelside = m_Attributes.labelside;
				m_minlabelspacing = m_Attributes.minlabelspacing;
			}

			m_rows = new ArrayList();
			if (node.hasChildNodes())
			{
				CNodeList children = node.getChildNodes();
				CNode row = children.getNextNode();
				int i=0;
				
				while (row != null)
				{
					// i is the row position, which CRow keeps as m_index and which getRowAlign
					// uses to look up the table's rowalign entry.
					CRow cRow = addRow(row, i);

					if (m_Attributes != null)
					{
						// A row past the end of the rowspacing list takes the last entry: with
						// ["1ex","2ex"] and four rows, rows 2 and 3 get "2ex". If the list is
						// empty, the row keeps its own default.
						if (i < m_Attributes.rowspacing.Length)
							cRow.m_rowspacing = m_Attributes.rowspacing[i];
						else if (m_Attributes.rowspacing.Length > 0)
							cRow.m_rowspacing = m_Attributes.rowspacing[m_Attributes.rowspacing.Length-1];

						if (i < m_Attributes.rowlines.Length)
							cRow.m_rowlines = m_Attributes.rowlines[i];
						else if (m_Attributes.rowlines.Length > 0)
							cRow.m_rowlines = m_Attributes.rowlines[m_Attributes.rowlines.Length-1];
					}

					if (cRow.m_Attributes != null)
					{
						cRow.m_colalign = cRow.m_Attributes.colalign;
						cRow.m_rowalign = cRow.m_Attributes.rowalign;
					}

					if (row.hasChildNodes())
					{
						CNodeList cells = row.getChildNodes();
						CNode cell = cells.getNextNode();
						int j=0;
						
						// In a labeled row the first child is the label. It is kept apart from
						// m_cells and gets a placeholder index, which is replaced with colCount
						// once all rows are read. The cell after it becomes column 0.
						if (row.mType.MathML_Type == MathEdit.Types.enumType.m_labeledtr)
						{
							cRow.m_label = true;
							CCell labelcell = cRow.addLabelCell(cell, row.childCount-1);
							if (labelcell.m_Attributes != null)
							{
								labelcell.m_rowalign = labelcell.m_Attributes.rowalign;
								labelcell.m_colalign = labelcell.m_Attributes.colalign;
								labelcell.m_colspan = labelcell.m_Attributes.colspan;
								labelcell.m_rowspan = labelcell.m_Attributes.rowspan;
							}
							cell = cells.getNextNode();
						}

						while (cell != null)
						{
							CCell cCell = cRow.addCell(cell, j);

							if (cCell.m_Attributes != null)
							{
								cCell.m_rowalign = cCell.m_Attributes.rowalign;
								cCell.m_colalign = cCell.m_Attributes.colalign;
								cCell.m_colspan = cCell.m_Attributes.colspan;
								cCell.m_rowspan = cCell.m_Attributes.rowspan;
					        }
					
							cell = cells.getNextNode();
							// The next column slot skips the whole span: cells with colspan 2 and
							// 1 get indexes 0 and 2, and j ends at 3.
							if (cCell.m_Attributes != null
								&& cCell.m_Attributes.colspan > 1)
							{
								j += cCell.m_Attributes.colspan;
							}
							else
							{
								j ++;
							}
						}

						// Row spans are not counted here; correctRowspan shifts the cells under
						// them later.
						if (j > m_colCount)
							m_colCount = j;
					}
					
					row = children.getNextNode();
					i++;
				}
			}

			// Adapt column properties
			if (m_colLines.Length < m_colCount)
			{
				// Pads the column lines to one entry per column, repeating the last entry (or none
				// if the array is empty), so setColLines and the border preset can index any
				// column below colCount. For example, [solid] with three columns becomes [solid,
				// solid, solid].
				AM.enum_lines[] cols = new AM.enum_lines[m_colCount];
				for (int c=0; c<m_colCount; c++)
				{
					if (c < m_colLines.Length)
						cols[c] = m_colLines[c];
					else if (m_colLines.Length > 0)
						cols[c] = m_colLines[m_colLines.Length-1];
					else
						cols[c] = AM.enum_lines.none;
				}
				m_colLines = cols;
			}

			// Adapt column properties
			if (m_colSpacing.Length < m_colCount)
			{
				// Same padding for column spacing, with "0.8em" as the fallback when there is no
				// entry to repeat.
				string[] cols = new string[m_colCount];
				for (int c=0; c<m_colCount; c++)
				{
					if (c < m_colSpacing.Length)
						cols[c] = m_colSpacing[c];
					else if (m_colSpacing.Length > 0)
						cols[c] = m_colSpacing[m_colSpacing.Length-1];
					else
						cols[c] = "0.8em";
				}
				m_colSpacing = cols;
			}

			// Label cells take the slot just past the last normal column, which is the column
			// number selectCell treats as the label.
			for (int r=0; r<rowCount; r++)
			{
				CRow cRow = getRow(r);
				if (cRow.m_label && cRow.m_labelCell != null)
				{
					cRow.m_labelCell.m_index = colCount;
				}
			}

			// Parse rowspan
			correctRowspan();

			// Parse ColumnAlign
			enherit_ColAlign();

			// Parse RowAlign
			enherit_RowAlign();
			
			// Set Node Navigation
			setNodeNavigation();

			// The calls above run in a fixed order. Cells must be shifted by correctRowspan before
			// alignment is resolved and before navigation looks up cells by column index.
			if (node.mType.MathML_Type == MathEdit.Types.enumType.h_table)
			{
				// In case of type="h_table", search for border-attribute - presets border
				string sBorder = "";
				// A border value that is not a number is caught and leaves nBorder at 0, so no
				// lines are forced.
				sBorder = node.getNamedAttribute("border");
				int nBorder = 0;

				if (sBorder.Length > 0)
				{
					try
					{
						nBorder = System.Convert.ToInt32(sBorder);
					}
					catch {}
				}

				// Correct attributes
				if (nBorder > 0)
				{
					// A positive border turns on a solid frame, solid lines under every row and
					// solid lines between every column, overriding the values read from the
					// attributes.
					m_frameLines = AM.enum_lines.solid;
					for (int r=0; r<rowCount; r++)
					{
						CRow cRow = getRow(r);
						cRow.m_rowlines = AM.enum_lines.solid;
					}
					for (int c=0; c<colCount; c++)
					{
						m_colLines[c] = AM.enum_lines.solid;
					}
				}
			}
		}
		/// <summary>
		/// Makes room for cells that extend down into later rows. For each cell with rowspan above
		/// 1, in each further row it covers, every cell whose index is at or right of the spanning
		/// cell's index moves right by that cell's colspan. Example: a cell at 0 with rowspan 2
		/// pushes the next row's cells at 0 and 1 to 1 and 2. Rows are handled top down, so shifts
		/// caused by earlier rows are already in place when later rows are checked.
		/// </summary>
		private void correctRowspan()
		{
			for (int r=0; r<m_rows.Count; r++)
			{
				for (int c=0; c<((CRow)m_rows[r]).m_cells.Count; c++)
				{
					if (((CCell)((CRow)m_rows[r]).m_cells[c]).m_Attributes != null
						&& ((CCell)((CRow)m_rows[r]).m_cells[c]).m_Attributes.rowspan > 1)
					{
						CCell current = ((CCell)((CRow)m_rows[r]).m_cells[c]);
						if (current.m_rowspan > 1)
						{
							int index = current.m_index;

							// Only cells whose index is below colCount before the shift are found
							// and moved.
							for (int row = 1; row < current.m_rowspan; row++)
							{
								int index2 = 0;
								bool flag_break = false;
								int spanning_cells = 0;

								// First pass counts the matching cells to size the array. If the
								// covered row lies past the last row, getCell throws and
								// flag_break stops both passes, so nothing is moved.
								while ((((index + index2) < colCount) && (!flag_break)))
								{ 
									try
									{
										CCell cell = getCell((r+row), (index+index2));
										if (cell != null) spanning_cells++;
										index2++;
									}
									catch
									{
										flag_break = true;
									}
								}

								// Cells are collected before any is moved: moving a cell during
								// the scan would let the scan find it again at its new index and
								// move it twice.
								CCell[] tempcells = new CCell[spanning_cells];

								// get spanning cells
								index2 = 0;
								int filled = 0;
								while ((((index + index2) < colCount) && (!flag_break)))
								{ 
									try
									{
										CCell cell = getCell((r+row), (index+index2));
										if (cell != null) tempcells[filled++] = cell;
										index2++;
									}
									catch
									{
										flag_break = true;
									}
								}
						
								// Correct Index
								for (int marker = 0; marker < spanning_cells; marker++)
								{
									tempcells[marker].m_index += current.m_colspan;
								}
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Replaces each cell's rowalign, including the label cell's, with the value getRowAlign
		/// resolves through the cell, row, table and default. After this, cells hold concrete
		/// values until normalizeRowAlign runs.
		/// </summary>
		public void enherit_RowAlign()
		{
			for (int r=0; r<rowCount; r++)
			{
				CRow cRow = (CRow)m_rows[r];
				if (cRow.m_label && cRow.m_labelCell != null)
				{
					cRow.m_labelCell.m_rowalign = cRow.m_labelCell.getRowAlign();
				}
				for (int i=0; i<cRow.cellCount; i++)
				{
					CCell cCell = (CCell)cRow.m_cells[i];
					cCell.m_rowalign = cCell.getRowAlign();
				}
			}
		}
		/// <summary>
		/// Column counterpart of enherit_RowAlign: each cell, label included, gets the concrete
		/// value from getColAlign.
		/// </summary>
		public void enherit_ColAlign()
		{
			for (int r=0; r<rowCount; r++)
			{
				CRow cRow = (CRow)m_rows[r];
				if (cRow.m_label && cRow.m_labelCell != null)
				{
					cRow.m_labelCell.m_colalign = cRow.m_labelCell.getColAlign();
				}
				for (int i=0; i<cRow.cellCount; i++)
				{
					CCell cCell = (CCell)cRow.m_cells[i];
					cCell.m_colalign = cCell.getColAlign();
				}
			}
		}
		/// <summary>
		/// Links each cell's node to the node of the cell directly below it, in both directions.
		/// The last row is skipped because nothing lies below it. The target row is r plus the
		/// cell's rowspan, so a cell at row 0 with rowspan 2 links to the cell in row 2 at the same
		/// index. Label cells are not linked, and any exception only skips that one cell.
		/// </summary>
		public void setNodeNavigation()
		{
			for (int r=0; r<m_rows.Count-1; r++)
			{					
				CRow cRow = getRow(r);
				for (int i=0; i<cRow.cellCount; i++)
				{
					try
					{
						CCell cCell = (CCell)cRow.m_cells[i];
						int nCol = cCell.m_index;
						int lower = (r+cCell.m_rowspan);
						if (lower < m_rows.Count)
						{
							CCell cLower = getCell(lower, nCol);
							if (cLower != null)
							{
								cLower.m_node.upNode = cCell.m_node;
								cCell.m_node.downNode = cLower.m_node;
							}
						}
					}
					catch{}
				}
			}
		}

		/// <summary>
		/// Writes the model back to the nodes in this order: normalize the alignments, copy the
		/// table fields into the attribute object, collapse uniform column arrays, write each row,
		/// label and cell, collapse uniform row arrays, then write the table. Any exception ends
		/// the save without being reported.
		/// </summary>
		public void save()
		{
			try
			{
				normalizeColAlign();
				normalizeRowAlign();

				// Reuses the attribute object read at construction when there is one, so any of
				// its fields not set below keep their read values.
				AM.CTableAttributes attr;
				if (m_Attributes != null)
					attr = m_Attributes;
				else
					attr = new AM.CTableAttributes();

				attr.colalign = m_colalign;
				attr.rowalign = m_rowalign;
				attr.rowspacing = new string[m_rows.Count];
				attr.rowlines = new AM.enum_lines[m_rows.Count];
				attr.columnspacing = m_colSpacing;
				attr.columnlines = m_colLines;

				attr.displaystyle = m_Displaystyle;

				attr.equalcolumns = m_EqualColumns;
				attr.equalrows = m_EqualRows;

				attr.align = m_frameAlign;
				attr.frame = m_frameLines;
				attr.framespacing = m_frameSpacing;

				attr.labelside = m_labelside;
				attr.minlabelspacing = m_minlabelspacing;

				// An array whose entries all match collapses to a single entry: [solid, solid,
				// solid] becomes [solid]. An empty array becomes a single default entry. The
				// collapsed array is a new array, so m_colLines itself stays padded.
				bool same;
				AM.enum_lines lastColLines = AM.enum_lines.none;
				same = true;
				
				for (int i=0; i<attr.columnlines.Length; i++)
				{
					if (i>0 && attr.columnlines[i] != lastColLines)
					{
						same = false;
					}
					lastColLines = attr.columnlines[i];
				}

				if (same)
				{
					attr.columnlines = new AM.enum_lines[1];
					attr.columnlines[0] = lastColLines;
				}
				
				// "0.8em" is the starting value, so an empty spacing array collapses to ["0.8em"].
				string lastColSpace = "0.8em";
				same = true;
				for (int i=0; i<attr.columnspacing.Length; i++)
				{
					if (i>0 && attr.columnspacing[i] != lastColSpace)
					{
						same = false;
					}
					lastColSpace = attr.columnspacing[i];
				}

				if (same)
				{
					attr.columnspacing = new string[1];
					attr.columnspacing[0] = lastColSpace;
				}

				// Copies each row's spacing and lines into the per-row arrays, which are collapsed
				// once every row has been stored.
				for (int j=0; j<m_rows.Count; j++)
				{
					CRow cRow = getRow(j);
					attr.rowspacing[j] = cRow.m_rowspacing;
					attr.rowlines[j] = cRow.m_rowlines;
					CNode rowNode = cRow.m_node;

					// Every row gets its alignments written, with a fresh attribute object when
					// none was read, so values made inherited by the normalizers are written as
					// well.
					AM.CTableRowAttributes rowattr = cRow.m_Attributes;
					if (rowattr != null)
					{
						rowattr.colalign = cRow.m_colalign;
						rowattr.rowalign = cRow.m_rowalign;
						AM.CAttributeManager.saveAttributes_TableRow(rowNode, rowattr);
					}
					else
					{
						rowattr = new AM.CTableRowAttributes();
						rowattr.colalign = cRow.m_colalign;
						rowattr.rowalign = cRow.m_rowalign;
						AM.CAttributeManager.saveAttributes_TableRow(rowNode, rowattr);
					}
					// The label cell is not in m_cells, so it is written separately here, and only
					// when it has a node.
					if (cRow.m_label && cRow.m_labelCell != null
						&& cRow.m_labelCell.m_node != null)
					{
						AM.CTableCellAttributes attrlabel = cRow.m_labelCell.m_Attributes;
						CNode labelNode = cRow.m_labelCell.m_node;
						if (attrlabel != null)
						{
							attrlabel.colalign = cRow.m_labelCell.m_colalign;
							attrlabel.rowalign = cRow.m_labelCell.m_rowalign;
							AM.CAttributeManager.saveAttributes_TableCell(labelNode, attrlabel);
						}
						else
						{
							attrlabel = new AM.CTableCellAttributes();
							attrlabel.colalign = cRow.m_labelCell.m_colalign;
							attrlabel.rowalign = cRow.m_labelCell.m_rowalign;
							AM.CAttributeManager.saveAttributes_TableCell(labelNode, attrlabel);
						}
					}

					for (int i=0; i<((CRow)m_rows[j]).m_cells.Count; i++)
					{
						CNode tableNode = ((CCell)((CRow)m_rows[j]).m_cells[i]).m_node;
						AM.CTableCellAttributes cellattr = ((CCell)((CRow)m_rows[j]).m_cells[i]).m_Attributes;

						// Save cell attributes
						if (cellattr != null)
						{
							cellattr.colalign = ((CCell)((CRow)m_rows[j]).m_cells[i]).m_colalign;
							cellattr.rowalign = ((CCell)((CRow)m_rows[j]).m_cells[i]).m_rowalign;
							AM.CAttributeManager.saveAttributes_TableCell(tableNode, cellattr);
						}
						else
						{
							cellattr = new AM.CTableCellAttributes();
							cellattr.colalign = ((CCell)((CRow)m_rows[j]).m_cells[i]).m_colalign;
							cellattr.rowalign = ((CCell)((CRow)m_rows[j]).m_cells[i]).m_rowalign;
							AM.CAttributeManager.saveAttributes_TableCell(tableNode, cellattr);
						}
					}
				}
			
				// Normalize rowlines
				lastColLines = AM.enum_lines.none;
				// Row lines collapse the same way; with zero rows the result is [none].
				same = true;
				
				for (int i=0; i<attr.rowlines.Length; i++)
				{
					if (i>0 && attr.rowlines[i] != lastColLines)
					{
						same = false;
					}
					lastColLines = attr.rowlines[i];
				}

				if (same)
				{
					attr.rowlines = new AM.enum_lines[1];
					attr.rowlines[0] = lastColLines;
				}

				// Normalize rowspacing
				lastColSpace = "0.5ex";
				// Starts from "0.5ex", the same as CRow's default spacing, which is also what zero
				// rows collapse to.
				same = true;
				for (int i=0; i<attr.rowspacing.Length; i++)
				{
					if (i>0 && attr.rowspacing[i] != lastColSpace)
					{
						same = false;
					}
					lastColSpace = attr.rowspacing[i];
				}

				if (same)
				{
					attr.rowspacing = new string[1];
					attr.rowspacing[0] = lastColSpace;
				}

				// Written last, after the collapsed row arrays are in place.
				AM.CAttributeManager.saveAttributes_Table(m_node, attr);
			}
			catch{}
		}

		/// <summary>
		/// Turns resolved column alignments back into inherited ones wherever a higher level
		/// already gives the same value, working in three steps. Within a row, matching cells hand
		/// their common value to the row. A cell matching the row's entry for its column, or the
		/// table's entry when the row's entry is inherited, becomes inherited. Then, if all rows
		/// share one value, it moves to the table. Example: two rows of all-left cells end with the
		/// table at [left], the rows at [enherited] and the cells at enherited.
		/// </summary>
		public void normalizeColAlign()
		{
			// last carries the alignment of the most recently examined cell from one loop to the
			// next.
			AM.enum_colalign last = AM.enum_colalign.center;
			bool flag_unify = true;
			for (int r=0; r<rowCount; r++)
			{
				CRow cRow = (CRow)m_rows[r];
				flag_unify = true;
				for (int i=0; i<cRow.cellCount; i++)
				{
					CCell cCell = (CCell)cRow.m_cells[i];
					if (i>0 && cCell.m_colalign != last)
					{
						flag_unify = false;
					}
					last = cCell.m_colalign;
				}
				// Only a uniform, concrete value is lifted. The row's array is replaced by a
				// single entry, so it then covers every column through the last-entry rule.
				if (flag_unify && last != AM.enum_colalign.enherited)
				{
					cRow.m_colalign = new AM.enum_colalign[1];
					cRow.m_colalign[0] = last;
					for (int i=0; i<cRow.cellCount; i++)
					{
						CCell cCell = (CCell)cRow.m_cells[i];
						cCell.m_colalign = AM.enum_colalign.enherited;
					}
				}

				// A column past the end of the row's array is compared with the row's last entry,
				// which is the value that getColAlign would fall back to.
				for (int i=0; i<cRow.cellCount; i++)
				{
					CCell cCell = (CCell)cRow.m_cells[i];
					if (cCell.m_index < cRow.m_colalign.Length)
					{
						if (cRow.m_colalign[cCell.m_index] != AM.enum_colalign.enherited)
						{
							if (cCell.m_colalign == cRow.m_colalign[cCell.m_index])
							{
								cCell.m_colalign = AM.enum_colalign.enherited;
							}
						}
						else
						{
							// When the row gives no concrete value, the comparison goes to the
							// table's entry for that column, or to its last entry.
							if (cCell.m_index < m_colalign.Length)
							{
								if (cCell.m_colalign == m_colalign[cCell.m_index])
									cCell.m_colalign = AM.enum_colalign.enherited;
							}
							else if (m_colalign.Length > 0
								&& cCell.m_colalign == m_colalign[m_colalign.Length-1])
							{
								cCell.m_colalign = AM.enum_colalign.enherited;
							}
						}
					}
					else if (cRow.m_colalign.Length > 0)
					{
						if (cRow.m_colalign[cRow.m_colalign.Length-1] != AM.enum_colalign.enherited)
						{
							if (cCell.m_colalign == cRow.m_colalign[cRow.m_colalign.Length-1])
							{
								cCell.m_colalign = AM.enum_colalign.enherited;
							}
						}
						else
						{
							if (cCell.m_index < m_colalign.Length)
							{
								if (cCell.m_colalign == m_colalign[cCell.m_index])
									cCell.m_colalign = AM.enum_colalign.enherited;
							}
							else if (m_colalign.Length > 0
								&& cCell.m_colalign == m_colalign[m_colalign.Length-1])
							{
								cCell.m_colalign = AM.enum_colalign.enherited;
							}
						}
					}
				}
			}
		
			// Check, wether ColAlign ist the same in all rows
			flag_unify = true;
			// A row with anything other than a single entry stops the check. Otherwise every row's
			// single value must equal the first row's.
			for (int r=0; (r<rowCount && flag_unify != false); r++)
			{
				CRow cRow = (CRow)m_rows[r];
				if (cRow.m_colalign.Length != 1)
				{
					flag_unify = false;
				}
				if (r>0)
				{
					if (flag_unify
						&& cRow.m_colalign[0] != last)
					{
						flag_unify = false;
					}
				}
				if (flag_unify)
					last = cRow.m_colalign[0];
			}

			// The table takes the shared value and every row drops to a single inherited entry.
			if (flag_unify)
			{
				m_colalign = new AM.enum_colalign[1];
				m_colalign[0] = last;
				for (int r=0; r<rowCount; r++)
				{
					CRow cRow = (CRow)m_rows[r];
					cRow.m_colalign = new AM.enum_colalign[1];
					cRow.m_colalign[0] = AM.enum_colalign.enherited;
				}
			}

			// A row whose array equals the table's array entry for entry adds nothing, so it is
			// reset to a single inherited entry.
			for (int r=0; r<rowCount; r++)
			{
				CRow cRow = (CRow)m_rows[r];
				if (cRow.m_colalign.Length == m_colalign.Length)
				{
					bool isEqual = true;
					for (int c=0; c<cRow.m_colalign.Length; c++)
					{
						if (cRow.m_colalign[c] != m_colalign[c])
						{
							isEqual = false;
						}
					}

					if (isEqual)
					{
						cRow.m_colalign = new AM.enum_colalign[1];
						cRow.m_colalign[0] = AM.enum_colalign.enherited;
					}
				}
			}
		}
		/// <summary>
		/// Row counterpart of normalizeColAlign. A row holds one alignment rather than one per
		/// column, and the table's entries are indexed by row number, with the last entry covering
		/// any further rows.
		/// </summary>
		public void normalizeRowAlign()
		{
			AM.enum_rowalign last = AM.enum_rowalign.baseline;
			bool flag_unify = true;
			for (int r=0; r<rowCount; r++)
			{
				CRow cRow = (CRow)m_rows[r];
				flag_unify = true;
				for (int i=0; i<cRow.cellCount; i++)
				{
					CCell cCell = (CCell)cRow.m_cells[i];
					if (i>0 && cCell.m_rowalign != last)
					{
						flag_unify = false;
					}
					last = cCell.m_rowalign;
				}
				// A row whose cells all share a concrete alignment takes it, and its cells become
				// inherited.
				if (flag_unify && last != AM.enum_rowalign.enherited)
				{
					cRow.m_rowalign = last;
					for (int i=0; i<cRow.cellCount; i++)
					{
						CCell cCell = (CCell)cRow.m_cells[i];
						cCell.m_rowalign = AM.enum_rowalign.enherited;
					}
				}

				// Cells matching the row's concrete value, or the table's value for this row when
				// the row inherits, become inherited.
				for (int i=0; i<cRow.cellCount; i++)
				{
					CCell cCell = (CCell)cRow.m_cells[i];
					if (cRow.m_rowalign != AM.enum_rowalign.enherited)
					{
						if (cCell.m_rowalign == cRow.m_rowalign)
						{
							cCell.m_rowalign = AM.enum_rowalign.enherited;
						}
					}
					else
					{
						if (r < m_rowalign.Length)
						{
							if (cCell.m_rowalign == m_rowalign[r])
								cCell.m_rowalign = AM.enum_rowalign.enherited;
						}
						else if (m_rowalign.Length > 0
							&& cCell.m_rowalign == m_rowalign[m_rowalign.Length-1])
						{
							cCell.m_rowalign = AM.enum_rowalign.enherited;
						}
					}
				}
			}
		
			// Check, wether RowAlign ist the same in all rows
			flag_unify = true;
			// If every row has the same value, even enherited, the table's array becomes that
			// single value and the rows inherit.
			for (int r=0; (r<rowCount && flag_unify != false); r++)
			{
				CRow cRow = (CRow)m_rows[r];
				if (r>0 && cRow.m_rowalign != last)
				{
					flag_unify = false;
				}
				last = cRow.m_rowalign;
			}

			if (flag_unify)
			{
				m_rowalign = new AM.enum_rowalign[1];
				m_rowalign[0] = last;
				for (int r=0; r<rowCount; r++)
				{
					CRow cRow = (CRow)m_rows[r];
					cRow.m_rowalign = AM.enum_rowalign.enherited;
				}
			}

			// Rows matching the table's entry for their position, or its last entry, inherit it.
			for (int r=0; r<rowCount; r++)
			{
				CRow cRow = (CRow)m_rows[r];
				if (r < m_rowalign.Length)
				{
					if (cRow.m_rowalign == m_rowalign[r])
						cRow.m_rowalign = AM.enum_rowalign.enherited;
				}
				else if (m_rowalign.Length > 0
					&& cRow.m_rowalign == m_rowalign[m_rowalign.Length-1])
				{
					cRow.m_rowalign = AM.enum_rowalign.enherited;
				}
			}
		}

        public int rowCount
        {
            get { return m_rows.Count; }
        }
        public int colCount
        {
            get { return m_colCount; }
        }
		/// <summary>
		/// Adds the column widths plus the spaces between them, not the space after the last
		/// column. nCol 1 with span 2 gives width[1] + space[1] + width[2]. A start column at or
		/// beyond colCount gives 0.
		/// </summary>
		public int getColSpanWidth(int nCol, int nColSpan)
		{
			int width = 0;
			if (nCol < colCount)
			{
				for (int i=0; i<nColSpan; i++)
				{
					width += m_ColWidth[nCol+i];
					if (i<nColSpan-1)
					{
						width += m_ColSpace[nCol+i];
					}
				}
			}
			return width;
		}
		/// <summary>
		/// Same sum for rows: heights plus the spaces between the spanned rows, or 0 when nRow is
		/// at or beyond rowCount.
		/// </summary>
		public int getRowSpanHeight(int nRow, int nRowSpan)
		{
			int height = 0;
			if (nRow < rowCount)
			{
				for (int i=0; i<nRowSpan; i++)
				{
					height += m_RowHeight[nRow+i];
					if (i<nRowSpan-1)
					{
						height += m_RowSpace[nRow+i];
					}
				}
			}
			return height;
		}
		/// <summary>
		/// Returns null for an index at or past rowCount; a negative index is passed on to
		/// ArrayList.
		/// </summary>
		public CRow getRow(int index)
		{
			if (index < rowCount)
			{
				return (CRow)m_rows[index];
			}
			return null;
		}
		private CRow addRow(CNode node, int index)
		{
			CRow row = new CRow(this, node, index);

			m_rows.Add(row);
			return row;
		}

        #region Selection subs
        /// <summary>
        /// clearSelection resets m_selected, so the flag is set only after clearing.
        /// </summary>
        public void selectTable()
        {
            try
            {
                m_selection = enum_selection.table;
                clearSelection();
                m_selected = true;
            }
            catch { }
        }
        /// <summary>
        /// Out-of-range rows make the indexer throw, and the exception is swallowed after the
        /// selection mode and index have already been recorded.
        /// </summary>
        public void selectRow(int nRow)
        {
            try
            {
                m_selection = enum_selection.row;
                m_selectedRowIndex = nRow;
                clearSelection();
                ((CRow)m_rows[nRow]).m_selected = true;
            }
            catch { }
        }
        /// <summary>
        /// Marks the cell whose index equals nCol in each row; a row with no cell starting at that
        /// column contributes nothing.
        /// </summary>
        public void selectCol(int nCol)
        {
            try
            {
                m_selection = enum_selection.col;
                m_selectedColIndex = nCol;
                clearSelection();
                for (int r = 0; r < m_rows.Count; r++)
                {
                    CCell cell = getCell(r, nCol);
                    if (cell != null) cell.m_selected = true;
                }
            }
            catch { }
        }
        /// <summary>
        /// Column indexes below colCount address normal cells. Exactly colCount addresses the row's
        /// label cell and switches the mode to label, so later setColAlign and setRowAlign calls
        /// act on the label.
        /// </summary>
        public void selectCell(int nRow, int nCol)
        {
            try
            {
                m_selection = enum_selection.cell;
                m_selectedRowIndex = nRow;
                m_selectedColIndex = nCol;
                clearSelection();

                /// First: try to select a normal cell
                if (nCol < colCount)
                {
                    CCell cell = getCell(nRow, nCol);
                    if (cell != null)
                    {
                        cell.m_selected = true;
                    }
                }
                /// Second: try to select the label cell
                else if (nCol == colCount)
                {
                    CRow row = getRow(nRow);
                    if (row.m_label && row.m_labelCell != null)
                    {
                        m_selection = enum_selection.label;
                        row.m_labelCell.m_selected = true;
                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// Clears the table flag, each row flag and each cell flag, including label cells.
        /// </summary>
        public void clearSelection()
        {
            try
            {
                m_selected = false;
                for (int r = 0; r < m_rows.Count; r++)
                {
                    CRow cRow = getRow(r);
                    if (cRow.m_label && cRow.m_labelCell != null)
                    {
                        cRow.m_labelCell.m_selected = false;
                    }
                    cRow.m_selected = false;
                    for (int i = 0; i < cRow.m_cells.Count; i++)
                    {
                        CCell cCell = (CCell)cRow.m_cells[i];
                        cCell.m_selected = false;
                    }
                }
            }
            catch { }
        }
        #endregion

        /// <summary>
        /// Matches on column slot (m_index), not on position in the row, so a cell spanning several
        /// columns is found only at its starting column, and a slot covered by a span returns null.
        /// An out-of-range row throws, which correctRowspan and setNodeNavigation catch.
        /// </summary>
        public CCell getCell(int nRow, int nCol)
		{
			int count = ((CRow)m_rows[nRow]).m_cells.Count;
			for (int i=0; i<count; i++)
			{
				if (((CCell)((CRow)m_rows[nRow]).m_cells[i]).m_index == nCol)
				{
					return (CCell)((CRow)m_rows[nRow]).m_cells[i];
				}
			}
			return null;

		}

		#region Table Alignment subs
        /// <summary>
        /// Applies to the cells of the selected column, the selected cell or the selected label; a
        /// table or row selection leaves everything unchanged.
        /// </summary>
        public void setColAlign(AM.enum_colalign colalign)
        {
            CCell cell;
            switch (m_selection)
            {
                case enum_selection.col:
                    int col = m_selectedColIndex;
                    for (int r = 0; r < rowCount; r++)
                    {
                        cell = getCell(r, col);
                        if (cell != null) cell.m_colalign = colalign;
                    }
                    break;
                case enum_selection.cell:
                    cell = getCell(m_selectedRowIndex, m_selectedColIndex);
                    cell.m_colalign = colalign;
                    break;
                case enum_selection.label:
                    CRow cRow = getRow(m_selectedRowIndex);
                    if (cRow.m_label && cRow.m_labelCell != null)
                    {
                        cRow.m_labelCell.m_colalign = colalign;
                    }
                    break;
            }
        }
        /// <summary>
        /// Applies to every cell of the selected row, the selected cell or the selected label; a
        /// column or table selection changes nothing.
        /// </summary>
        public void setRowAlign(AM.enum_rowalign rowalign)
        {
            int r;
            CRow cRow;
            int c;
            CCell cell;
            switch (m_selection)
            {
                case enum_selection.row:
                    r = m_selectedRowIndex;
                    cRow = getRow(r);
                    for (c = 0; c < cRow.m_cells.Count; c++)
                    {
                        cell = (CCell)cRow.m_cells[c];
                        if (cell != null) cell.m_rowalign = rowalign;
                    }
                    break;
                case enum_selection.cell:
                    cell = getCell(m_selectedRowIndex, m_selectedColIndex);
                    if (cell != null) cell.m_rowalign = rowalign;
                    break;
                case enum_selection.label:
                    CRow cRow2 = getRow(m_selectedRowIndex);
                    if (cRow2.m_label && cRow2.m_labelCell != null)
                    {
                        cRow2.m_labelCell.m_rowalign = rowalign;
                    }
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Only a row selection has an effect; the value is kept on the row until save writes it
        /// into the table's rowspacing list.
        /// </summary>
        public void setRowSpacing(string sRowSpacing)
        {
            switch (m_selection)
            {
                case enum_selection.row:
                    CRow cRow = getRow(m_selectedRowIndex);
                    cRow.m_rowspacing = sRowSpacing;
                    break;
            }
        }
		public void setRowLines(AM.enum_lines rowlines)
		{
			switch (m_selection)
			{
				case enum_selection.row:
					CRow cRow = getRow(m_selectedRowIndex);
					cRow.m_rowlines = rowlines;
					break;
			}
		}

		/// <summary>
		/// A column past the end takes the last entry; an empty array gives none.
		/// </summary>
		public AM.enum_lines getColLines(int nCol)
		{
			if (nCol < m_colLines.Length)
			{
				return m_colLines[nCol];
			}
			else if (m_colLines.Length > 0)
			{
				return m_colLines[m_colLines.Length - 1];
			}
			return AM.enum_lines.none;
		}
		/// <summary>
		/// Same lookup as getColLines, with "0.8em" for an empty array.
		/// </summary>
		public string getColSpacing(int nCol)
		{
			if (nCol < m_colSpacing.Length)
			{
				return m_colSpacing[nCol];
			}
			else if (m_colSpacing.Length > 0)
			{
				return m_colSpacing[m_colSpacing.Length - 1];
			}
			return "0.8em";
		}

        /// <summary>
        /// Writes straight into the array, which the constructor padded to colCount entries, so any
        /// column below colCount has its own slot.
        /// </summary>
        public void setColSpacing(string sColSpacing)
        {
            switch (m_selection)
            {
                case enum_selection.col:
                    m_colSpacing[m_selectedColIndex] = sColSpacing;
                    break;
            }
        }
		public void setColLines(AM.enum_lines colLines)
		{
			switch (m_selection)
			{
				case enum_selection.col:
					m_colLines[m_selectedColIndex] = colLines;
					break;
			}
		}
    }

	/// <summary>
	/// One table row. It holds its normal cells in m_cells in document order and keeps the label
	/// cell apart from them.
	/// </summary>
	public class CRow
	{
		public CCell				m_labelCell;
		public CNode				m_node;
		public CMatrix				m_matrix;
		public AM.enum_colalign[]	m_colalign;
		public ArrayList			m_cells;
		public AM.CTableRowAttributes	m_Attributes;

		public bool					m_label = false;
		public bool					m_selected = false;
		public int					m_index = 0;
		public AM.enum_rowalign		m_rowalign = AM.enum_rowalign.enherited;
		public string				m_rowspacing = "0.5ex";
		public AM.enum_lines		m_rowlines = AM.enum_lines.none;

		/// <summary>
		/// The row starts with a single inherited column alignment and an inherited row alignment,
		/// so cells fall through to the table until something more specific is set.
		/// </summary>
		public CRow(CMatrix matrix, CNode node, int index)
		{
			m_index = index;
			m_Attributes = AM.CAttributeManager.readTableRowAttributes(node);
			m_colalign = new AM.enum_colalign[1];
			m_colalign[0] = AM.enum_colalign.enherited;
			m_matrix = matrix;
			m_node = node;
			m_cells = new ArrayList();
		}

		/// <summary>
		/// Looks up by list position, unlike CMatrix.getCell, which looks up by column slot.
		/// </summary>
		public CCell getCell(int index)
		{
			if (index < cellCount)
			{
				return (CCell)m_cells[index];
			}
			return null;
		}

		public CCell addCell(CNode node, int index)
		{
			CCell cell = new CCell(this, node, index);
			m_cells.Add(cell);
			return cell;
		}
		/// <summary>
		/// Replaces any previous label cell and is not counted in cellCount.
		/// </summary>
		public CCell addLabelCell(CNode node, int index)
		{
			m_labelCell = new CCell(this, node, index);
			return m_labelCell;
		}
		
		public int cellCount
		{
			get { return m_cells.Count; }
		}
	}

	/// <summary>
	/// One cell: its node, its attributes read at creation, its span and its resolved or inherited
	/// alignments.
	/// </summary>
	public class CCell
	{
		public CNode				m_node;
		public CRow					m_row;
		public AM.CTableCellAttributes		m_Attributes;

		public bool					m_selected = false;
		public AM.enum_rowalign		m_rowalign = AM.enum_rowalign.enherited;
		public AM.enum_colalign		m_colalign = AM.enum_colalign.enherited;
		public int					m_colspan = 1;
		public int					m_rowspan = 1;
		/// <summary>
		/// Column slot after colspan and rowspan adjustments; label cells hold colCount.
		/// </summary>
		public int					m_index = 0;

		public CCell(CRow row, CNode node, int index)
		{
			m_Attributes = AM.CAttributeManager.readTableCellAttributes(node);
			m_row = row;
			m_node = node;
			m_index = index;
		}
		/// <summary>
		/// Resolves the cell's column alignment from the most specific level that gives a concrete
		/// value: the cell, the row's entry at m_index, the row's last entry, the table's entry at
		/// m_index, the table's last entry, then center. Example: with the row at [enherited], the
		/// table at [left, right] and m_index 3, both row checks fall through, index 3 is past the
		/// table array, and the result is right.
		/// </summary>
		public AM.enum_colalign getColAlign()
		{
			if (m_colalign != AM.enum_colalign.enherited)
			{
				return m_colalign;
			}
			else
			{
				if (m_index < m_row.m_colalign.Length
					&& m_row.m_colalign[m_index] != AM.enum_colalign.enherited)
				{
					return m_row.m_colalign[m_index];
				}
				else
				{
					if (m_row.m_colalign.Length > 0
						 && m_row.m_colalign[m_row.m_colalign.Length-1] != AM.enum_colalign.enherited)
					{
						return m_row.m_colalign[m_row.m_colalign.Length-1];
					}
					else if (m_index < m_row.m_matrix.m_colalign.Length)
					{
						return m_row.m_matrix.m_colalign[m_index];
					}
					else if (m_row.m_matrix.m_colalign.Length > 0)
					{
						return m_row.m_matrix.m_colalign[m_row.m_matrix.m_colalign.Length-1];
					}
				}
			}
			return AM.enum_colalign.center;
		}

		/// <summary>
		/// Row alignment lookup: the cell's own value, then the row's, then the table's entry at
		/// the row's index or its last entry, then baseline.
		/// </summary>
		public AM.enum_rowalign getRowAlign()
		{
			if (m_rowalign != AM.enum_rowalign.enherited)
			{
				return m_rowalign;
			}
			else if (m_row.m_rowalign != AM.enum_rowalign.enherited)
			{
				return m_row.m_rowalign;
			}
			else
			{
				if (m_row.m_index < m_row.m_matrix.m_rowalign.Length)
				{
					return m_row.m_matrix.m_rowalign[m_row.m_index];
				}
				else if (m_row.m_matrix.m_rowalign.Length > 0)
				{
					return m_row.m_matrix.m_rowalign[m_row.m_matrix.m_rowalign.Length-1];
				}
			}
			return AM.enum_rowalign.baseline;
		}
	}
}
