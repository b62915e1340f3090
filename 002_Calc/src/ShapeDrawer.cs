/*
 * Contract for a shape built point by point that can be drawn, picked, moved and written to SVG.
 */
using System.Drawing;
using System.Xml;
namespace Calc
{
	public interface ShapeDrawer
	{
		void NextPoint(int x, int y);
		void CurrentPoint(int x, int y);
		Point ModifyPoint(int x, int y);
		bool HasCompleted();
		ShapeDrawer NewShapeDrawer();
		Rectangle GetDrawArea();
		bool IsIncluded(int x, int y);
		void SetPos(int dx, int dy);
		void DrawShape(ref Graphics DrawedImage);
		void SaveToSVG(XmlWriter SVGWriter);
	}
}
