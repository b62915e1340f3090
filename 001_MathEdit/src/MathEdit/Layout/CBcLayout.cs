/*
 * Provides the base layout object, which keeps a node's outer box and the graphics device used for
 * drawing. The x, y, w, h, b, dx and dy getters and setters forward to that box, and the virtual
 * hooks for sizing, child placement and printing are left empty. CTerm overrides the hooks for
 * script terms: getSize has CSupSubTerm compute positions relative to (0, 0) and write them to the
 * nodes, and getChildPos then shifts each child by the outer box origin.
 */
using System.Drawing;
using MathEdit.Types;
using MathEdit.Node;
using MathEdit.Graphics;

namespace MathEdit.Layout{
	/// <summary>
	/// outerBox is not created here; a subclass must assign it before any accessor or setPos runs,
	/// as CTerm does in its constructor.
	/// </summary>
	public class BCLayout:ILayout{
		public CGraphics m_Graphics;
		public CBox outerBox;

		public int x(){return outerBox.x;}
		public int y(){return outerBox.y;}
		public int w(){return outerBox.w;}
		public int h(){return outerBox.h;}
		public int b(){return outerBox.b;}

		public int dx(){return outerBox.dx;}
		public int dy(){return outerBox.dy;}

		public void x(int x){outerBox.x = x;}
		public void y(int y){outerBox.y = y;}
		public void w(int w){outerBox.w = w;}
		public void h(int h){outerBox.h = h;}
		public void b(int b){outerBox.b = b;}

		public void dx(int dx){outerBox.dx = dx;}
		public void dy(int dy){outerBox.dy = dy;}

		public void setGraphicsDevice(CGraphics g){
			m_Graphics = g;
		}

		public enumFormat format = enumFormat.center;
		public Color bkgcolor = Color.White;	// Hintergrundfarbe
		public Color color    = Color.Black;	// Schriftfarbe

		public BCLayout(CGraphics g){
			m_Graphics = g;
		}

		public virtual void setPos(CNode node){

			this.outerBox.x = node.layout.x();
			this.outerBox.y = node.layout.y();

		}

		public virtual void setChildSize(CNode childNode){
			
		}

		public virtual void getSize(CNode node){
		
		}

		public virtual void getChildPos(CNode childNode)
		{
		}

		public virtual void print(CNode node, enum_printMode printMode, Color color)
		{
		}

		/// <summary>
		/// Berechnung des Maximums zweier ints
		/// </summary>
		protected int max(int num1, int num2){
			if (num1 >= num2)
				return num1;
			else if(num2 >= num1)
				return num2;
			else
				return num1;
		}

		/// <summary>
		/// Berechnung des Maximums dreier ints
		/// </summary>
		protected int max(int num1, int num2, int num3){
			// Returns the largest of the three values, preferring the earliest argument on ties.
			if(num1 >= num2 && num1 >= num3)
				return num1;
			else if(num2 >= num1 && num2 >= num3)
				return num2;
			else if(num3 >= num1 && num3 >= num1)
				return num3;
			else
				return num1;
		}

		
		/// <summary>
		/// Skip flag (for all types which may contain lines(rows)); should be set to true by layouters for tr, td, mrow etc.;
		/// </summary>
		protected void setRowSkip(CNode node, bool skip){
			// setze bSkip für alle Typen, welche Zeilen (Rows) enthalten können
			if (node.mType.MathML_Type == enumType.m_row || node.mType.MathML_Type == enumType.m_td || node.mType.MathML_Type == enumType.m_tr)
				node.bSkip = skip;
		}
	}
	
	public class CTerm : BCLayout
	{
		private MathEdit.SubSupTerm.CSupSubTerm SubSupTerm = null;

		public CTerm(CGraphics g): base(g)
		{
			this.outerBox = new CBox(0,0,0);
		}
		
		public override void setChildSize(CNode childNode)
		{
			//selfAcessing via children
			if (childNode.mType != null){
				// Only mrow, mtd and mtr children have bSkip set to true; children of other types
				// are left unchanged.
				setRowSkip(childNode, true);
			}			
		}


		public override void getSize(CNode node)
		{
			this.SubSupTerm = new MathEdit.SubSupTerm.CSupSubTerm(node, m_Graphics);
			this.SubSupTerm.calcPos(0,0);
			this.SubSupTerm.asignToNodes();
			this.SubSupTerm = null;
		}
		/// <summary>
		/// This procedure adjusts the (relative) box position of a child to its absolute position.
		/// </summary>
		public override void getChildPos(CNode childNode)
		{
			// The offset is added, so each child must be shifted exactly once after getSize. For
			// an outer box at (50, 20), a child at (5, -8) ends at (55, 12).
			childNode.layout.x(this.outerBox.x + childNode.layout.x());
			childNode.layout.y(this.outerBox.y + childNode.layout.y());
		}
			
		public override void print(CNode node,enum_printMode printMode, Color color)
		{
			// Background modes draw only the background. Otherwise nothing is drawn unless
			// debugging is on; then the box outline is drawn, along with a 2-pixel tick left of
			// the box at its baseline y + b.
			if(printMode == enum_printMode.background || printMode == enum_printMode.background_printer){
				m_Graphics.DrawBackground(node);
				return;
			}
			if (Debug.CDebug.bDebug == true)
			{
				m_Graphics.DrawRectangle(node);
				m_Graphics.DrawLineStrong(node.layout.x()-2, node.layout.y()+node.layout.b(), node.layout.x(), node.layout.y()+node.layout.b());
			}
		}
	}
}
