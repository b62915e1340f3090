/*
 * Models one cell of an HTML table grid. The cell holds its table node, its owning row, a column
 * index and the span, width, colour and border settings read from the node's attributes. Its two
 * alignment getters resolve the inherited value by checking the cell first, then the row, then a
 * fixed default.
 */
using SciWriter;

namespace HTMLMatrix
{
	/// <summary>
	/// Zusammenfassung für CHTMLCell.
	/// </summary>
	public class CHTMLCell
	{
		#region outer properties
		/// <summary>
		/// Column index of the cell in the grid. The matrix may shift it to the right when a
		/// rowspan from a row above covers a column, so it can differ from the cell's position in
		/// the row.
		/// </summary>
		public int           m_index=0;
		public MathEdit.Node.CNode m_node;
		public CHTMLRow      m_row;
		public bool          m_selected = false;
        		
		public AM.CHTMLTableCellAttributes m_Attributes;
		public int nDefinedWidth_Percentage = 0;
		public string sDefinedWidth = "";
		public AM.enum_rowalign m_rowalign = AM.enum_rowalign.enherited;
		public AM.enum_colalign m_colalign = AM.enum_colalign.enherited;
		public int m_colspan = 1;
		public int m_rowspan = 1;	
		public SciWriter.CBackgroundColorAttribute m_BackgroundColor = new CBackgroundColorAttribute();
		public CHTMLCell_BoderStyle m_borderStyle = null;
        
        #endregion

		#region constructors
		/// <summary>
		/// Copies the background colour and a clone of the border style from the parsed attributes.
		/// Span, alignment and width values are filled in later by the matrix constructor.
		/// </summary>
		public CHTMLCell(CHTMLRow row, MathEdit.Node.CNode node, int index)
		{
			this.m_Attributes = AM.CAttributeManager.readHTMLTableCellAttributes(node);
			if (m_Attributes!=null)
			{
				this.m_BackgroundColor.Value = m_Attributes.background_color;
				if (m_Attributes.borderStyle!=null)
				{
					this.m_borderStyle = (m_Attributes.borderStyle).clone();
				}
			}
			this.m_row = row;
			this.m_node = node;
			this.m_index = index;
		}
		#endregion

		#region outer functions
		/// <summary>
		/// Order of lookup: the cell's own value, then the row's entry at this column, then the
		/// row's last entry, then left. Example: with row colalign [center, right] and an inherited
		/// cell at index 3, index 3 is out of range, so the cell gets right.
		/// </summary>
		public AM.enum_colalign getColAlign()
		{
			if (m_colalign != AM.enum_colalign.enherited)
			{
				return m_colalign;
			}
			if (m_index < m_row.m_colalign.Length && m_row.m_colalign[m_index] != AM.enum_colalign.enherited)
			{
				return m_row.m_colalign[m_index];
			}
			else
			{
				if (m_row.m_colalign.Length > 0 && m_row.m_colalign[m_row.m_colalign.Length - 1] != AM.enum_colalign.enherited)
				{
					return m_row.m_colalign[m_row.m_colalign.Length - 1];
				}
				else
				{
					return AM.enum_colalign.left;
				}
			}
		}

		/// <summary>
		/// Lookup order is cell, then row, then center.
		/// </summary>
		public AM.enum_rowalign getRowAlign()
		{
			if (m_rowalign != AM.enum_rowalign.enherited)
			{
				return m_rowalign;
			}
			if (m_row.m_rowalign != AM.enum_rowalign.enherited)
			{
				return m_row.m_rowalign;
			}
			else
			{
				return AM.enum_rowalign.center;
			}
		}
		#endregion
	}
}
