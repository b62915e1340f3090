/*
 * Captures one child node's layout width, height and baseline at construction, plus a norm box
 * measured by GetNormBox for the node's style attributes. CSupSubTerm compares the two heights and
 * writes the part's position into x and y.
 */
using System.Drawing;
using Microsoft.Win32;

namespace MathEdit.SubSupTerm
{
	public class CRect
	{
		public MathEdit.Node.CNode node=null;
		MathEdit.Graphics.CGraphics m_Graphics;
		public CBox norm;
		public AM.CStyleAttributes styleAttributes=null;

		#region Inicializacion de Miembros Internos

		public int x=0;

		public int y=0;

		public int w=0;

		public int h=0;

		public int b=0;

		#endregion


		public CRect(MathEdit.Node.CNode _node,MathEdit.Graphics.CGraphics Graphics)
		{
			m_Graphics=Graphics;
			node=_node;

			w=node.layout.w();
			h=node.layout.h();
			b=node.layout.b();

			Rectangle aux=new Rectangle(0,0,0,0);
			aux=m_Graphics.GetNormBox(node,node.styleAttributes);

			this.setNorm(aux.Width,aux.Height);
		}
    public void setNorm(int w , int h)
    {
      norm=new CBox(w,h);
    }
	}
}
