/*
 * Holds the drawn shapes, tracks one selected shape, and drags it by the mouse's movement.
 * SelectMode forwards its mouse events here and calls DrawShape on a copy of the graph bitmap.
 */
using System.Collections;
using System.Drawing;
using System.Xml;
namespace Calc
{
	public class ShapeHolder : ObjectHolder
	{
		private ArrayList ShapeList;
		private ShapeDrawer SelectedShape;
		private Point BeforePoint;
		private bool MoveFlag;
		public ShapeHolder(){
			ShapeList = new ArrayList();
		}

		public bool ShapeSelected(){
			if(SelectedShape != null){
				return true;
			}else{
				return false;
			}
		}
		public void MouseDown(int x, int y){
			MoveFlag = false;
			// The loop does not stop at a hit, so when shapes overlap the last one added wins. A
			// miss keeps the previous selection but disables moving.
			foreach(ShapeDrawer sd in ShapeList){
				if(sd.IsIncluded(x,y)){
					SelectedShape = sd;							
					MoveFlag = true;
				}
			}
			BeforePoint = new Point(x,y);
		}
		public void MouseUp(int x, int y){
			MoveFlag = false;
		}
		public void MouseMove(int x, int y){
			// A drag that started on the selected line moves it by the mouse's step.
			if(MoveFlag && SelectedShape != null){
				SelectedShape.SetPos(x-BeforePoint.X, y-BeforePoint.Y);
				BeforePoint = new Point(x,y);
			}
		}
		public void FreeSelectShape(){
			SelectedShape = null;
		}
		public void addShape(ShapeDrawer newShape){
			ShapeList.Add(newShape);
		}
		public void DrawShape(ref Bitmap ImageDraw){
			Graphics drawedImage = Graphics.FromImage(ImageDraw);
			foreach(ShapeDrawer sd in ShapeList){
				sd.DrawShape(ref drawedImage);
			}

			// The selected shape is outlined in red around the area its GetDrawArea reports.
			if(SelectedShape!=null){
				
				Rectangle drawedP = SelectedShape.GetDrawArea();										
				drawedImage.DrawRectangle(new Pen(Color.Red),drawedP);
			}
		}
		/// <summary>
		/// Clears the selection before removing, so nothing stays selected after a delete; returns
		/// false when nothing was selected.
		/// </summary>
		public bool DeleteShape(){
			if(SelectedShape!=null){
				ShapeDrawer sd = SelectedShape;
				SelectedShape = null;
				ShapeList.Remove(sd); 
				return true;
			}
			return false;
		}

		public void SaveToSVG(XmlWriter SVGWriter){
			foreach(ShapeDrawer sd in ShapeList){
				sd.SaveToSVG(SVGWriter);
			}
		}
	}
}
