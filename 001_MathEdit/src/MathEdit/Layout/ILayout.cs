using System.Drawing;
using MathEdit.Node;
using MathEdit.Graphics;

namespace MathEdit.Layout{
	/// <summary>
	/// What a node needs from its layout: the box, and the size, position and print hooks.
	/// </summary>
	public interface ILayout{
		int x();
		int y();
		int w();
		int h();
		int b();
		int dx();
		int dy();

		void x(int x);
		void y(int y);
		void w(int w);
		void h(int h);
		void b(int b);
		void dx(int dx);
		void dy(int dy);

		void setGraphicsDevice(CGraphics g);
		void setPos(CNode node);
		void setChildSize(CNode childNode);
		void getSize(CNode node);
		void getChildPos(CNode childNode);
		void print(CNode node, enum_printMode printMode, Color color);
	}
}
