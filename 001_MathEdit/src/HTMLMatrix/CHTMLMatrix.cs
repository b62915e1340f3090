/*
 * Builds a grid model of an HTML table from a tbody node whose parent is the table element. The
 * constructor reads the table attributes, creates a CHTMLRow per child row and a CHTMLCell per row
 * child, and takes the column count from the widest row, counting colspans. It then pads the
 * column-line and column-spacing arrays, shifts cell column indices past rowspans, resolves
 * inherited alignments into each cell and links vertical up/down navigation between cells. The
 * column and row measurement arrays are public and feed the span-width and span-height helpers.
 * The width helpers derive minimum, maximum and percentage-defined column widths from the nodes'
 * layouts.
 */
using System;
using System.Collections;
using SciWriter;
using Matrix;

namespace HTMLMatrix
{
	/// <summary>
	/// Zusammenfassung für CHTMLMatrix.
	/// </summary>
	public class CHTMLMatrix
	{		
		/// <summary>
		/// Maximum width passed to the constructor.
		/// </summary>
		private int m_MaxWidth = 0;
		private int m_MinColWidth = 1;
		private int m_MaxColWidth = 0;
		/// <summary>
		/// Largest column count reached by any row, where a cell with colspan n takes n columns.
		/// Exposed through colCount.
		/// </summary>
		private int m_colCount = 0;
		/// <summary>
		/// Raw "width" attribute of the table element, kept only when non-empty.
		/// </summary>
		private string m_WidthAttribute = "";
		private int m_WidthAttribute_Value = 0;
		private string m_WidthAttribute_Unit = "";

		#region outer-Properties
		public int m_LeftDist = 0;
		public int m_Width = 0;
		public int m_Width_Max = 0;
		public int m_Width_Min = 0;
		public int m_ColWidthSum = 0;
		public int m_Width_total = 0;
		public int m_Height = 0;
		public int m_Base = 0;
		public int m_Framespace_H = 0;
		public int m_Framespace_V = 0;
		public int m_LabelWidth = 0;
		public int m_border = 0;
		public int m_cellspacing = 2;
		public int m_cellpadding = 2;
		public int m_selectedRowIndex = 0;
		public int m_selectedColIndex = 0;
		public Garlanix.CTableWidth m_TableWidth;
		public enum_selection m_selection = enum_selection.table;
		public bool m_selected = false;
		public AM.enum_colalign m_align = AM.enum_colalign.left;
		public bool m_EqualRows = false;
		public bool m_EqualColumns = false;
		public AM.enum_lines m_frameLines = AM.enum_lines.none;
		public string m_frameSpacing = "0.0em 0.0ex";
		public int[] m_ColPos;
		public int[] m_ColWidth;
		public int[] m_ColMinWidth;
		public int[] m_ColDefWidth_Percentage;
		public int[] m_ColDefWidth;
		public bool[] m_bColDefWidth;
		public int[] m_ColMaxWidth;
		public int[] m_ColSpace;

		public int[] m_RowHeight;
		public int[] m_RowBase;
		public int[] m_RowSpace;
		public MathEdit.Node.CNode m_node;
		public System.Collections.ArrayList m_rows;
		public AM.CHTMLTableAttributes m_Attributes;
		public AM.enum_lines[] m_colLines;
		
		public string[] m_colSpacing;
		public SciWriter.CBackgroundColorAttribute m_BackgroundColor = new CBackgroundColorAttribute();
		#endregion

		#region private helper functions
		/// <summary>
		/// The total is twice the horizontal frame space plus all column widths plus one space
		/// between each adjacent pair. Example: frame 3, widths 40 and 60, space 5 gives 6+40+5+60
		/// = 111. The column sum then removes (colCount+1) cellspacings and two borders: with
		/// cellspacing 2 and border 1 that is 111-6-2 = 103.
		/// </summary>
		private void calcTotalWidth()
		{
			this.m_Width = 2 * this.m_Framespace_H;
			for (int i = 0; i < this.colCount; i++)
			{
				this.m_Width += this.m_ColWidth[i];
				if (i < this.colCount - 1)
				{
					this.m_Width += this.m_ColSpace[i];
				}
			}	
			this.m_Width_total = this.m_Width;
			this.m_ColWidthSum = this.m_Width_total - (this.colCount + 1) * this.m_cellspacing - 2 * this.m_border;
		}

		/// <summary>
		/// Takes min and max width from the layout of the table's tbody child; if several tbody
		/// children have a layout, the last one wins. Both stay 0 when nothing matches, and
		/// exceptions are swallowed.
		/// </summary>
		private void GetMinMaxWidth_Table(MathEdit.Node.CNode node, ref int minWidth, ref int maxWidth)
		{
			minWidth = 0;
			maxWidth = 0;
			try
			{
				if (node.mType.MathML_Type == MathEdit.Types.enumType.h_table && node.hasChildNodes())
				{
					for (MathEdit.Node.CNode n = node.firstChild; n!=null; n = n.nextSibling)
					{
						if (n.mType.MathML_Type == MathEdit.Types.enumType.h_tbody)
						{
							if (n.layout != null)
							{
								maxWidth = ((MathEdit.Layout.CHTMLTable)n.layout).nMaxWidth;
								minWidth = ((MathEdit.Layout.CHTMLTable)n.layout).nMinWidth;
							}
						}
					}
				}
			}
			catch{}
		}

		/// <summary>
		/// For a td, the minimum is the widest single child, or a nested table's minimum. The
		/// maximum is the longest run of consecutive non-table children, summed, or a nested
		/// table's maximum. Example: children 10, 20, table (min 30, max 50), 15 give min 30 and
		/// max 50, because the run 10+20 ends at the table and 15 starts a new run. An empty td
		/// uses its own layout width for both.
		/// </summary>
		private void GetMinMaxWidth(MathEdit.Node.CNode node, ref int minWidth, ref int maxWidth)
		{
			minWidth = 0;
			maxWidth = 0;
			try
			{
				if (node.mType.MathML_Type == MathEdit.Types.enumType.h_td)
				{
					if (node.hasChildNodes())
					{
						int currWidth = 0;
						for (MathEdit.Node.CNode n = node.firstChild; n!=null; n = n.nextSibling)
						{							
							if (n.mType.MathML_Type == MathEdit.Types.enumType.h_table)
							{
								if (currWidth > maxWidth)
								{
									maxWidth = currWidth;
								}
								int cMinWidth_table = 0;
								int cMaxWidth_table = 0;
								GetMinMaxWidth_Table(n,  ref cMinWidth_table, ref cMaxWidth_table);
								if (cMinWidth_table > minWidth)
									minWidth = cMinWidth_table;
								if (cMaxWidth_table > maxWidth)
									maxWidth = cMaxWidth_table;
								currWidth = 0;
							}
							else
							{
								if (n.layout.w() > minWidth)
									minWidth = n.layout.w();
								currWidth += n.layout.w();
							}
						}
						maxWidth = Math.Max(maxWidth, currWidth);
					}
					else
					{
						minWidth = node.layout.w();
						maxWidth = node.layout.w();
					}
				}
				else if (node.mType.MathML_Type == MathEdit.Types.enumType.h_table && node.hasChildNodes())
				{
					for (MathEdit.Node.CNode n = node.firstChild; n!=null; n = n.nextSibling)
					{
						if (n.mType.MathML_Type == MathEdit.Types.enumType.h_tbody)
						{
							if (n.layout != null)
							{
								maxWidth = ((MathEdit.Layout.CHTMLTable)n.layout).nMaxWidth;
								minWidth = ((MathEdit.Layout.CHTMLTable)n.layout).nMinWidth;
							}
						}
					}
				}
			}
			catch{}
		}

		/// <summary>
		/// Each column takes the largest percentage width of its single-column cells. If the sum
		/// leaves less than one percent for each column without a percentage, the percentages are
		/// scaled down. Example: three columns with 80, 40 and none give sum 120 against 100-1 =
		/// 99, so f = 0.825 and the result is 66 and 33. With maxWidth 500 and cellpadding 2 the
		/// widths become 330-4 = 326 and 165-4 = 161. Returns true only when some percentage
		/// exists; on an exception all entries are reset and it returns false.
		/// </summary>
		private bool calcDefinedColWidth(int maxWidth)
		{
			bool retVal = false;
			for (int c = 0; c < this.colCount; c++)
			{
				this.m_ColDefWidth_Percentage[c] = 0;
				this.m_ColDefWidth[c] = 0;
			}
			try
			{
				for (int r = 0; r < this.rowCount; r++)
				{
					CHTMLRow row = getRow(r);
					for (int i = 0; i < row.cellCount; i++)
					{
						CHTMLCell cell = (CHTMLCell)row.m_cells[i];
						MathEdit.Node.CNode node = cell.m_node;
						int col = cell.m_index;
						if (cell.m_colspan == 1 && cell.nDefinedWidth_Percentage > this.m_ColDefWidth_Percentage[col])
						{
							this.m_ColDefWidth_Percentage[col] = cell.nDefinedWidth_Percentage;
						}
					}
				}
				int sum = 0;
				int num = 0;
				for (int c = 0; c < this.colCount; c++)
				{
					if (this.m_ColDefWidth_Percentage[c] > 0)
					{
						sum += this.m_ColDefWidth_Percentage[c];
					}
					else
					{
						num ++;
					}
				}
				if (sum > 0)
				{
					if (sum > 100 - num)
					{
						double f = ((double)100 - (double)num)/(double)sum;
						for (int c = 0; c < this.colCount; c++)
						{
							if (this.m_ColDefWidth_Percentage[c] > 0)
							{
								this.m_ColDefWidth_Percentage[c] = (int)Math.Round((double)this.m_ColDefWidth_Percentage[c] * f);
							}
						}
					}
					for (int c = 0; c < this.colCount; c++)
					{
						if (this.m_ColDefWidth_Percentage[c] > 0)
						{
							this.m_ColDefWidth[c] = (int)Math.Round((double)maxWidth*(double)this.m_ColDefWidth_Percentage[c]/100d) - 2*this.m_cellpadding;
						}
					}
					retVal = true;
				}
			}
			catch
			{
				for (int c = 0; c < this.colCount; c++)
				{
					this.m_ColDefWidth_Percentage[c] = 0;
					this.m_ColDefWidth[c] = 0;
				}
			}
			return retVal;
		}

		/// <summary>
		/// Applies a width to a td's paragraph layout and to any nested table container, then
		/// re-measures from the inside out: the table's children, then each child, then the td
		/// itself.
		/// </summary>
		private void setChildWidth(MathEdit.Node.CNode node, int width)
		{
			if (node.mType.MathML_Type == MathEdit.Types.enumType.h_td)
			{
				((MathEdit.Layout.CHTMLParagraph)node.layout).m_TextWidth = width;
				if (node.hasChildNodes())
				{
					MathEdit.Node.CNodeList cNodeList = node.getChildNodes();
					for (int i = 0; i < cNodeList.Length; i++)
					{
						MathEdit.Node.CNode n = cNodeList.getNodebyIndex(i);
						if (n.mType.MathML_Type == MathEdit.Types.enumType.h_table)
						{
							((MathEdit.Layout.CHTMLTableContainer)n.layout).m_TextWidth = width;
							((MathEdit.Layout.CHTMLTableContainer)n.layout).m_Width = width;
							if (n.hasChildNodes())
							{
								MathEdit.Node.CNodeList cNodeList_Table = n.getChildNodes();
								for (int j = 0; j < cNodeList_Table.Length; j++)
								{
									MathEdit.Node.CNode n_Table = cNodeList_Table.getNodebyIndex(j);
									n_Table.layout.getSize(n_Table);
								}
							}
						}
						n.layout.getSize(n);
					}
				}
				node.layout.getSize(node);
			}

		}
		#endregion
	
		#region outer functions
		/// <summary>
		/// Adds the widths of the spanned columns plus the spaces between them. Example: columns 1
		/// and 2 with widths 60 and 50 and a space of 5 give 115. Returns 0 when nCol is at or past
		/// colCount.
		/// </summary>
		public int getColSpanWidth(int nCol, int nColSpan)
		{
			int m_ColSpanWidth = 0;
			if (nCol < this.colCount)
			{
				for (int i = 0; i < nColSpan; i++)
				{
					m_ColSpanWidth += this.m_ColWidth[nCol + i];
					if (i < nColSpan - 1)
					{
						m_ColSpanWidth += this.m_ColSpace[nCol + i];
					}
				}
			}
			return m_ColSpanWidth;
		}

		/// <summary>
		/// Adds the heights of the spanned rows plus the spaces between them, and skips rows past
		/// the end. Example: heights 20 and 30 with a row space of 4 over a span of 2 give 54.
		/// </summary>
		public int getRowSpanHeight(int nRow, int nRowSpan)
		{
			int rowSpanHeight = 0;
			if (nRow < this.rowCount)
			{
				for (int i = 0; i < nRowSpan; i++)
				{
					if (nRow + i < this.rowCount)
					{
						rowSpanHeight += this.m_RowHeight[nRow + i];
						if (i < nRowSpan - 1)
						{
							rowSpanHeight += this.m_RowSpace[nRow + i];
						}
					}
				}
			}
			return rowSpanHeight;
		}
		#endregion
		#region constructors
		///<summary>
		/// Baut die Matrix auf
		///</summary>
		public CHTMLMatrix(MathEdit.Node.CNode node, int maxWidth)
		{
			this.m_MaxWidth = maxWidth;
			this.m_colLines = new AM.enum_lines[1];
			this.m_colLines[0] = AM.enum_lines.none;
			this.m_colSpacing = new string[1];
			this.m_colSpacing[0] = "0.0em";
			MathEdit.Node.CNode table_element = null;
			MathEdit.Node.CNode tbody_element = null;
			if (node.mType.MathML_Type == MathEdit.Types.enumType.h_tbody)
			{
				tbody_element = node;
			}
			if (node.parentNode.mType.MathML_Type == MathEdit.Types.enumType.h_table)
			{
				table_element = node.parentNode;
			}
			if (table_element != null)
			{
				MathEdit.Node.CAttributeList attributeList;
				attributeList = table_element.mAttributes;
				if (attributeList != null)
				{
					MathEdit.Node.CAttribute attribute;
					attribute = attributeList.getNamedAttribute("width");
					if (attribute != null)
					{
						string s = "";
						s = attribute.val;
						if (s.Length>0)
						{
							this.m_WidthAttribute = s;
						}
					}
				}
			}

			if (tbody_element!=null)
			{
				m_node = tbody_element;
			}
			if (table_element!=null)
			{
				m_Attributes = AM.CAttributeManager.readHTMLTableAttributes(table_element);
				if (m_Attributes!=null)
				{
					m_align = m_Attributes.align;
					m_BackgroundColor.Value = m_Attributes.background_color;

					this.m_border	= m_Attributes.border;
					this.m_cellspacing = m_Attributes.cellspacing;
					this.m_cellpadding = m_Attributes.cellpadding;
				}
			}

			this.m_rows = new ArrayList();
			if (tbody_element.hasChildNodes())
			{				
				MathEdit.Node.CNodeList rows = tbody_element.getChildNodes();
				MathEdit.Node.CNode row = rows.getNextNode();				
				int rowIndex = 0;
				while (row != null)
				{
					CHTMLRow nRow = this.addRow(row, rowIndex);
					if (nRow.m_Attributes != null)
					{
						nRow.m_colalign = nRow.m_Attributes.colalign;
						nRow.m_rowalign = nRow.m_Attributes.rowalign;
					}
					if (row.hasChildNodes())
					{
						MathEdit.Node.CNodeList cells = row.getChildNodes();
						MathEdit.Node.CNode cell = cells.getNextNode();
						int colIndex = 0;
						while (cell != null)
						{
							CHTMLCell nCell = nRow.addCell(cell, colIndex);
							if (nCell.m_Attributes != null)
							{
								nCell.m_rowalign = nCell.m_Attributes.rowalign;
								nCell.m_colalign = nCell.m_Attributes.colalign;
								nCell.m_colspan = nCell.m_Attributes.colspan;
								nCell.m_rowspan = nCell.m_Attributes.rowspan;
								// The width is parsed as a CSS length. A percent value is kept as
								// a truncated integer for calcDefinedColWidth; any other unit is
								// kept as text.
								if (nCell.m_Attributes.width.Length > 0)
								{
									CSS.CMarginLength length = new CSS.CMarginLength(nCell.m_Attributes.width);
									if (length.m_Unit == CSS.CMarginLength.enum_unit.percent)
									{
										nCell.nDefinedWidth_Percentage = (int)length.m_Value;
									}
									else
									{
										nCell.sDefinedWidth = length.m_sValue + length.m_sUnit;
									}
								}
							}
							cell = cells.getNextNode();
							if (nCell.m_Attributes != null && nCell.m_Attributes.colspan > 1)
								colIndex += nCell.m_Attributes.colspan;
							else
								colIndex ++;
						}
						// colCount keeps the maximum over all rows, so shorter rows leave trailing
						// columns empty.
						if (colIndex > this.m_colCount)
						{
							m_colCount = colIndex;
						}
					}
					row = rows.getNextNode();
					rowIndex ++;
				}
			}
			// Pads the column lines to colCount by repeating the last entry. The array starts with
			// a single none entry, so every padded column also gets none.
			if (this.m_colLines.Length < this.m_colCount)
			{
				AM.enum_lines[] l = new AM.enum_lines[this.m_colCount];
				for (int i = 0; i < this.m_colCount; i++)
				{
					if (i < this.m_colLines.Length)
					{
						l[i] = this.m_colLines[i];
					}
					else
					{
						if (this.m_colLines.Length > 0)
						{
							l[i] = this.m_colLines[this.m_colLines.Length - 1];
						}
						else
						{
							l[i] = AM.enum_lines.none;
						}
					}
				}
				this.m_colLines = l;
			}
			// Pads the column spacing the same way, repeating the last entry, which is initially
			// "0.0em".
			if (this.m_colSpacing.Length < this.m_colCount)
			{
				string[] s = new String[this.m_colCount];
				for (int i = 0; i < this.m_colCount; i++)
				{
					if (i < this.m_colSpacing.Length)
					{
						s[i] = this.m_colSpacing[i];
					}
					else
					{
						if (this.m_colSpacing.Length > 0)
						{
							s[i] = this.m_colSpacing[this.m_colSpacing.Length - 1];
						}
						else
						{
							s[i] = "0.8em";
						}
					}
				}
				this.m_colSpacing = s;
			}
			// Rowspan correction has to come before the alignment and navigation steps, because
			// getColAlign and getCell both read the shifted m_index values.
			try
			{
				this.correctRowspan();
			}
			catch{}
			this.enherit_ColAlign();
			this.enherit_RowAlign();
			this.setNodeNavigation();
			// Any positive border turns on solid frame lines.
			if (m_border > 0)
			{
				m_frameLines = AM.enum_lines.solid;
			}
			else
			{
				m_frameLines = AM.enum_lines.none;
			}
		}
		#endregion

		#region navigation functions
		/// <summary>
		/// Set/Übergibt die Navigationsobjekte an die jeweiligen Zellen Inc. Rowspan-
		/// und Colspan-Problem
		/// </summary>
		public void setNodeNavigation()
		{
			for (int i = 0; i < this.m_rows.Count; i ++)
			{
				CHTMLRow row = null;
				row = this.getRow(i);
				if (row!=null)
				{
					for (int j = 0; j < row.cellCount; j ++)
					{
						try
						{
							CHTMLCell cell = null;
							cell = (CHTMLCell)row.m_cells[j];
							if (cell!=null)
							{
								if (i == this.m_rows.Count - 1)
								{
									cell.m_node.downNode = null;
								}
								else
								{
									int col = cell.m_index;
									if (i == 0)
									{
										cell.m_node.upNode = null;
									}
									// Example: a cell in row 0 with rowspan 2 links down to row 2,
									// skipping the row it covers.
									int nextRow = i + cell.m_rowspan;

									CHTMLCell cell_next = null;
									try
									{
										cell_next = this.getCell(nextRow, col);
									}
									catch{}
									if (cell_next!=null)
									{
										cell_next.m_node.upNode = cell.m_node;
										cell.m_node.downNode = cell_next.m_node;
									}
									else
									{
										cell.m_node.downNode = null;
									}
								}
							}
						}
						catch{}
					}
				}
			}
		}

		/// <summary>
		/// Returns null for an index at or past rowCount.
		/// </summary>
		public CHTMLRow getRow(int index)
		{
			if (index < this.rowCount)
			{
				return (CHTMLRow)(this.m_rows[index]);
			}
			return null;
		}

		private CHTMLRow addRow(MathEdit.Node.CNode node, int index)
		{
			CHTMLRow row = new CHTMLRow(this, node, index);
			this.m_rows.Add(row);
			return row;
		}

		/// <summary>
		/// Matches on the cell's column index rather than its position in the row, so colspans and
		/// rowspan shifts are honoured. Returns null when no cell has that index; a row index out
		/// of range throws from the ArrayList.
		/// </summary>
		public CHTMLCell getCell(int nRow, int nCol)
		{
			int nEntries = ((CHTMLRow)this.m_rows[nRow]).m_cells.Count;			
			for (int c = 0; c < nEntries; c ++)
			{
				if (((CHTMLCell)(((CHTMLRow)this.m_rows[nRow]).m_cells[c])).m_index == nCol)
				{
					return ((CHTMLCell)(((CHTMLRow)this.m_rows[nRow]).m_cells[c]));
				}
			}
			return null;
		}
		#endregion

		#region supporting functions
		public int rowCount
		{
			get
			{
				return m_rows.Count;
			}
		}
		
		public int colCount
		{
			get
			{
				return m_colCount;
			}
		}
		#endregion

        #region correct rowspan
		/// <summary>
		/// For each cell with rowspan greater than 1, every following row it covers has its cells
		/// at or right of the cell's column shifted right by the cell's colspan. Example: a row-0
		/// cell at index 0 with rowspan 2 moves row 1's cells from indices 0 and 1 to 1 and 2.
		/// </summary>
		private void correctRowspan()
		{
			for (int i = 0; i < m_rows.Count; i++)
			{
				for (int j = 0; j < ((CHTMLRow)m_rows[i]).m_cells.Count; j++)
				{
					if (((CHTMLCell)((CHTMLRow)m_rows[i]).m_cells[j]).m_Attributes != null
						&& ((CHTMLCell)((CHTMLRow)m_rows[i]).m_cells[j]).m_Attributes.rowspan > 1)
					{
						CHTMLCell cell = (CHTMLCell)((CHTMLRow)m_rows[i]).m_cells[j];
						if (cell.m_rowspan > 1)
						{
							int _index = cell.m_index;
							for (int h = 1; h < cell.m_rowspan; h++)
							{
								// number of the following cells:
								int _x = 0;
								// The first pass counts the cells to shift and the second collects
								// them. Shifting happens only after both passes, so changed
								// indices do not affect the lookups. If the covered row does not
								// exist, getCell throws, the flag ends both passes and nothing is
								// shifted.
								bool continueLoop = false;
								int numberOfCells = 0;
								CHTMLCell checkCell;
								while(_index + _x < colCount	& !continueLoop)
								{
									try
									{
										checkCell = getCell(i + h, _index + _x);
										if (checkCell != null)
										{
											numberOfCells++;
										}
										_x++;
									}
									catch
									{
										continueLoop = true;
									}
								}
								// get the following cells:
								CHTMLCell[] _Cells = new CHTMLCell[numberOfCells];
								_x = 0;
								numberOfCells = 0;
								while(_index + _x < colCount	& !continueLoop)
								{
									try
									{
										checkCell = getCell(i + h, _index + _x);
										if (checkCell != null)
										{
											_Cells[numberOfCells] = checkCell;
											numberOfCells++;
										}
										_x++;
									}
									catch
									{
										continueLoop = true;
									}
								}
								
								for (int m = 0; m < numberOfCells; m++)
								{
									_Cells[m].m_index = _Cells[m].m_index + cell.m_colspan;
								}
							}
						}
					}
				}
			}
		}                
        #endregion

        #region enherit alignments
        ///<summary>
		/// Überträgt die RowAlignments von HTMLRows an alle HTMLCells.
		///</summary>
		public void enherit_RowAlign()
		{
			for (int i = 0; i < rowCount; i ++)
			{
				CHTMLRow row = (CHTMLRow)m_rows[i];
				for (int j = 0; j < row.cellCount; j ++)
				{
					CHTMLCell cell = (CHTMLCell)(row.m_cells[j]);
					cell.m_rowalign = cell.getRowAlign();
				}
			}
		}
		
		/// <summary>
		/// Überträgt die ColAlignments von HTMLRows an alle HTMLCells.
		/// </summary>
		public void enherit_ColAlign()
		{
			for (int i = 0; i < rowCount; i ++)
			{
				CHTMLRow row = (CHTMLRow)m_rows[i];
				for (int j = 0; j < row.cellCount; j ++)
				{
					CHTMLCell cell = (CHTMLCell)(row.m_cells[j]);
					cell.m_colalign = cell.getColAlign();
				}
			}
		}                
        #endregion
	}
}
