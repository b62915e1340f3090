/*
 * Contract for an editor mode that takes mouse events, composes the display image, manages
 * functions, images and shapes, and exports SVG; SelectMode implements it by forwarding to the
 * holders.
 */
using System.Windows.Forms;
using System.Drawing;
namespace Calc
{
	internal interface OperationMode
	{
		void OnMouseDown(MouseEventArgs e);
		void OnMouseUp(MouseEventArgs e);
		void OnMouseMove(MouseEventArgs e);
		bool DrawPictureEnable();
		void SetGraphImage(int ImageWidth, int ImageHeight, PointF BasePoint, float Step, ref Bitmap[] BitmapArray, ref int BitmapNumber);
		Image GetDrawImage();
		bool DeleteObject();
		void AddMathML(MathML mathML);
		void AddImage(ImageInfo imageInfo);
		void DeleteMathML(int index);
		void AddShape(ShapeDrawer sd);
		void SetCoordinate(CoordinateMode coordinate);
		Image GetGraphImage();
		void SetCurrentShape(ShapeDrawer currentShapeDrawer);
		void ExportSVGFile(string fileName);
	}
}
