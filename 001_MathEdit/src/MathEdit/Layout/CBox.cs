/*
 * Holds a layout rectangle: position x, y, size w, h, and b, which CTerm's debug drawing treats as
 * the baseline offset below y. Both constructors leave the position at (0, 0) and active false.
 */
using MathEdit.Types;
using MathEdit.Node;

namespace MathEdit.Layout{
	public class CBox{

		// Bound flag, bound size and bound pos:
		public bool active;
		public int x = 0;
		public int y = 0;
		public int w = 0; // Abmessungen umschliessende Box
		public int h = 0;
		public int b = 0;
	
		public int deep = 0;
	
	
		public int dx = 0;
		public int dy = 0;

		public CBox(){
			this.x = 0;	
			this.y = 0;	
			this.w = 0;	
			this.h = 0;	
			this.b = 0;	
			this.active = false;
		}
	
		public CBox(int W, int H, int B)
		{
			this.x = 0;	
			this.y = 0;	
			this.w = W;	
			this.h = H;	
			this.b = B;	
			this.active = false;
		}
	}

}
