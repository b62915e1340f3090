/*
 * A Windows Forms button that carries public row and column numbers, both zero by default.
 */
using System.Windows.Forms;

namespace MatrixButton
{
	public class CMatrixButton:Button {
	
	public int m_row = 0;
	public int m_col = 0;

		public CMatrixButton() {
      }		
	}
}
