/*
 * Selection mode. Mouse events go to the image and shape holders so that a picked object can be
 * moved. A cached graph bitmap from the MathML holder is composited with the images and shapes for
 * display. ExportSVGFile builds one svg document by asking each holder in turn: functions, then
 * images, then shapes.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Text;
using System.Xml;
namespace Calc
{
	public class SelectMode : OperationMode
	{
		private ImageHolder imageHolder;
		private MathMLHolder mathMLHolder;		
		private ShapeHolder shapeHolder;		
		private Image GraphImage;
		private int SizeWidth;
		private int SizeHeight;
		private PointF basePoint;

		public SelectMode(ImageHolder imaHolder, MathMLHolder mathHolder, ShapeHolder shape,PointF baseP,int Width, int Height,Image graphImage){
			imageHolder = imaHolder;
			mathMLHolder = mathHolder;			
			shapeHolder = shape;
			basePoint = baseP;
			SizeWidth = Width;
			SizeHeight = Height;
			GraphImage = graphImage;
			
		}
		/// <summary>
		/// Images get the first hit test. An image hit clears the shape selection; otherwise shapes
		/// are tested, and a selected shape clears the image selection. This way an image and a
		/// shape are never left selected together.
		/// </summary>
		public void OnMouseDown(MouseEventArgs e){
			
			imageHolder.MouseDown(e.X, e.Y);
			if(imageHolder.ImageSelecting()){
				shapeHolder.FreeSelectShape();
			}else{
				shapeHolder.MouseDown(e.X, e.Y);
				if(shapeHolder.ShapeSelected()){
					imageHolder.SetNoSelect();
				}
			}			
		}
		public void OnMouseUp(MouseEventArgs e){
			imageHolder.MouseUp();		
			shapeHolder.MouseUp(e.X, e.Y);
		}

		public void OnMouseMove(MouseEventArgs e){
			imageHolder.MouseMove(e.X, e.Y);
			shapeHolder.MouseMove(e.X, e.Y);
		}
		public bool DrawPictureEnable(){
			return true;
		}
		public void SetGraphImage(int ImageWidth, int ImageHeight, PointF BasePoint, float Step, ref Bitmap[] BitmapArray,ref int BitmapNumber){
			GraphImage = mathMLHolder.GetDrawImage(ImageWidth, ImageHeight, BasePoint, Step, ref BitmapArray,ref BitmapNumber);		
		}

		/// <summary>
		/// Drawing onto a copy keeps GraphImage free of images and shapes, so it can be reused for
		/// every redraw.
		/// </summary>
		public Image GetDrawImage(){
			Bitmap newGraphImage = new Bitmap(GraphImage);

			imageHolder.DrawedImageBitmap(ref newGraphImage);		
			shapeHolder.DrawShape(ref newGraphImage);
			return newGraphImage;
		}
		/// <summary>
		/// A selected image is deleted in preference to a shape; the shape holder is asked only
		/// when no image was removed.
		/// </summary>
		public bool DeleteObject(){
			bool detetedImage = imageHolder.DeleteImage();
			if(detetedImage){
				return true;
			}
			return shapeHolder.DeleteShape();			
		}

		public void AddMathML(MathML mathML){
			mathMLHolder.AddMathML(mathML);
		}
		public void AddImage(ImageInfo imageInfo){
			imageHolder.addImage(imageInfo);
		}

		public void DeleteMathML(int index){
			mathMLHolder.DeleteMathML(index);
		}
		public void SetCoordinate(CoordinateMode coordinate){
			mathMLHolder.SetOrdinate(coordinate);
		}
		public Image GetGraphImage(){
			return this.GraphImage;
		}
		/// <summary>
		/// Intentionally does nothing in this mode.
		/// </summary>
		public void SetCurrentShape(ShapeDrawer currentShapeDrawer){
		}
		public void ExportSVGFile(string fileName){
			XmlTextWriter SVGWriter = new XmlTextWriter(fileName,Encoding.UTF8);
			SVGWriter.Formatting = Formatting.Indented;
			SVGWriter.WriteStartDocument();
			// The root svg element takes its width and height from the size given to the
			// constructor.
			SVGWriter.WriteStartElement("svg",null);			
			SVGWriter.WriteAttributeString("width",SizeWidth.ToString());
			SVGWriter.WriteAttributeString("height",SizeHeight.ToString());
			SVGWriter.WriteAttributeString("xmlns","http://www.w3.org/2000/svg");
			SVGWriter.WriteAttributeString("xmlns:xlink","http://www.w3.org/1999/xlink");
			mathMLHolder.SaveToSVG(SVGWriter);
			// The base name is the last backslash segment cut at its first dot; for example,
			// C:\out\plot.v2.svg gives "plot". It is passed to the image holder before that holder
			// saves.
			string[] strSplit = fileName.Split('\\');
			string fileN;
			if(strSplit.Length>=1){
				fileN=strSplit[strSplit.Length-1];
			}else{
				fileN="default";
			}

			string[] fileNSplit = fileN.Split('.');
			if(fileNSplit.Length>=1){
				fileN=fileNSplit[0];
			}else{
				fileN="default";
			}
			imageHolder.SetFileName(fileN);
			imageHolder.SaveToSVG(SVGWriter);
			shapeHolder.SaveToSVG(SVGWriter);
			SVGWriter.WriteEndElement();
			SVGWriter.WriteEndDocument();
			SVGWriter.Close();
		}
		public void AddShape(ShapeDrawer sd){
			shapeHolder.addShape(sd);
		}

	}
}
