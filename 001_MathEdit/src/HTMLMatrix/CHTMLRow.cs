/*
 * Models one row of an HTML table grid. The row holds its owning matrix, its row index, the table
 * row node, its cells in the order they were added, and the background colour and alignments read
 * from the row's attributes. Cells look up this row's alignments when their own are inherited.
 */
using System.Collections;
using SciWriter;
using MathEdit.Node;

namespace HTMLMatrix
{
	/// <summary>
	/// Zusammenfassung für CHTMLRow.
	/// </summary>
	public class CHTMLRow
	{
		#region outer properties
		public CHTMLMatrix           m_matrix;
		public int                   m_index = 0;
		public ArrayList             m_cells;
		public bool                  m_selected = false;
		
		public AM.CHTMLTableRowAttributes m_Attributes;
		public AM.enum_rowalign m_rowalign = AM.enum_rowalign.enherited;
		/// <summary>
		/// Starts as a single inherited entry. Unless the matrix constructor replaces it with the
		/// row attribute's colalign, the cell lookup falls through to left.
		/// </summary>
		public AM.enum_colalign[] m_colalign;
		public CBackgroundColorAttribute m_BackgroundColor = new CBackgroundColorAttribute();
		public MathEdit.Node.CNode m_node;
		#endregion
	
		#region constructors
		public CHTMLRow(CHTMLMatrix matrix, MathEdit.Node.CNode node, int index)
		{
			m_index = index;

			// Row alignment and background colour come from the parsed attributes; column
			// alignment is assigned later by the matrix.
			m_Attributes = AM.CAttributeManager.readHTMLTableRowAttributes(node);
			if (m_Attributes!=null)
			{
				this.m_BackgroundColor.Value = m_Attributes.background_color;
				this.m_rowalign = m_Attributes.rowalign;
			}
			this.m_colalign = new AM.enum_colalign[1];
			this.m_colalign[0] = AM.enum_colalign.enherited;
			this.m_matrix = matrix;
			this.m_node = node;
			
			m_cells = new ArrayList();

		}
		#endregion

		#region outer functions
		///<summary>
		/// Always adds on the last poition and does not check whether it already exists
		///</summary>
		public CHTMLCell addCell(CNode node, int index)
		{
			CHTMLCell cell = new CHTMLCell(this, node, index);
			m_cells.Add(cell);			
			return cell;
		}
		#endregion

		#region supporting functions
		public int cellCount
		{
			get
			{
				return m_cells.Count;
			}
		}
		#endregion
	}
}
