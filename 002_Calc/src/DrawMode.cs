/*
 * Provides a drawing mode in which mouse input builds shapes over a plotted graph, and exports the
 * scene to SVG. The graph bitmap comes from the MathML holder, and a copy with the held images
 * drawn onto it is cached as the graph-text image. Each mouse-down feeds a point to the current
 * shape drawer, and finished shapes move into the shape holder. Rendering layers the cached image,
 * the stored shapes and the shape still in progress.
 */
namespace Calc
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Xml;
	using MathMLControl;
	using Microsoft.VisualBasic;
	
	public class DrawMode:OperationMode
	{
		private ImageHolder imageHolder;
		private MathMLHolder mathMLHolder;
		private Image GraphImage;
		private Image GraphTextImage;
		private ShapeHolder shapeHolder;
		/// <summary>
		/// Counts mouse-move events so that only every other one repositions the cursor.
		/// </summary>
		private int count=0;
		private int SizeWidth,SizeHeight;
		private PointF basePoint;
		private ShapeDrawer currentShape;
		private Form parentForm;
		
		public DrawMode(ImageHolder imaHolder,MathMLHolder mathHolder,ShapeHolder shapeHolder,PointF baseP,int Width,int Height,Image graphImage,Form parent)
		{
			imageHolder=imaHolder;
			mathMLHolder=mathHolder;
			basePoint=baseP;
			SizeWidth=Width;
			SizeHeight=Height;
			GraphImage=graphImage;
			imageHolder.SetNoSelect();
			this.shapeHolder=shapeHolder;
			currentShape=new FreeLineDrawer();
			// Needs GraphImage and imageHolder to be assigned first, because it copies the graph
			// and draws the held images onto it.
			SetGraphTextImage();
			parentForm=parent;
		}
		
		public void  OnMouseDown(MouseEventArgs e)
		{
			// A shape may need several clicks. Once it reports completion it is stored, and
			// drawing continues with a new drawer obtained from the finished one.
			currentShape.NextPoint(e.X,e.Y);
			if(currentShape.HasCompleted())
			{
				shapeHolder.addShape(currentShape);
				currentShape = currentShape.NewShapeDrawer();
			}
		}
		
		public void  OnMouseUp(MouseEventArgs e)
		{
		}
		
		public void  OnMouseMove(MouseEventArgs e)
		{
			count++;
			// Only odd-numbered moves (1st, 3rd, 5th…) move the cursor, to the adjusted point plus
			// a fixed offset in screen coordinates. The in-progress point is updated on every
			// move.
			if(count%2 != 0)
			{
				Point pt=currentShape.ModifyPoint(e.X,e.Y);
				Point p=parentForm.PointToScreen(new Point(pt.X+8,pt.Y+368));
				System.Windows.Forms.Cursor.Position=p;
			}
			currentShape.CurrentPoint(e.X,e.Y);
		}
		
		public bool DrawPictureEnable()
		{
			return false;
		}
		
		public void SetGraphTextImage()
		{
			// Caches the graph with the held images already drawn on it, so GetDrawImage does not
			// redraw those images each time.
			Bitmap TextImage=new Bitmap(GraphImage);
			imageHolder.DrawedImageBitmap(ref TextImage);
			GraphTextImage=TextImage;
		}
		
        public void SetGraphImage(int ImageWidth, int ImageHeight, PointF BasePoint, float Step, ref Bitmap[] BitmapArray, ref int BitmapNumber)
		{
			GraphImage = mathMLHolder.GetDrawImage(ImageWidth, ImageHeight, BasePoint, Step, ref BitmapArray, ref BitmapNumber);
			// Refreshes the cache, since the old one still shows the previous graph.
			SetGraphTextImage();
		}

        public Image GetDrawImage()
		{			
			// Works on a copy so the cache stays free of shapes. The unfinished shape is drawn
			// last, on top.
			Bitmap DrawImage = new Bitmap(GraphTextImage);
			shapeHolder.DrawShape(ref DrawImage);
			Graphics grp = Graphics.FromImage(DrawImage);
			currentShape.DrawShape(ref grp);
			return DrawImage;
		}
		
		public bool DeleteObject()
		{
			return true;
		}

		public void AddMathML(MathML mathML)
		{
			mathMLHolder.AddMathML(mathML);
		}

		public void AddImage(ImageInfo imageInfo)
		{
			imageHolder.addImage(imageInfo);
		}

		public void DeleteMathML(int index)
		{
			mathMLHolder.DeleteMathML(index);
		}
		
		public void SetCoordinate(CoordinateMode coordinate)
		{
			mathMLHolder.SetOrdinate(coordinate);
		}
		
		public Image GetGraphImage()
		{
			return GraphImage;
		}
		
		public void SetCurrentShape(ShapeDrawer currentShapeDrawer){
			currentShape = currentShapeDrawer;
			return;
		}
		
		public void ExportSVGFile(string fileName)
		{

			XmlTextWriter xmlWriter=new XmlTextWriter(fileName,System.Text.Encoding.UTF8);
			xmlWriter.Formatting=Formatting.Indented;
			xmlWriter.WriteStartDocument();

			xmlWriter.WriteStartElement("svg",null);
			xmlWriter.WriteAttributeString("width",SizeWidth.ToString());
			xmlWriter.WriteAttributeString("height",SizeHeight.ToString());
			xmlWriter.WriteAttributeString("xmlns","http://www.w3.org/2000/svg");	
			xmlWriter.WriteAttributeString("xmlns:xlink","http://www.w3.org/1999/xlink");

			mathMLHolder.SaveToSVG(xmlWriter);

			string	del	=	"\\";
			// Keeps the text after the last backslash and then the text before the first dot. For
			// example, "C:\out\plot.svg" gives "plot", and "my.plot.svg" gives "my".
			string[]	sText	=	Strings.Split(fileName,del,-1,CompareMethod.Binary);//トークン化
			string	name;
			string	textImageFileName;
			if(sText.Length>=1)
				textImageFileName=sText[sText.Length-1];
			else
				textImageFileName="default";

	        del	=	".";
			sText	=	Strings.Split(textImageFileName,del,-1,CompareMethod.Binary);//トークン化

			if(sText.Length>=1)
				name = sText[0];
			else
				name = "default";

			// Must run before imageHolder.SaveToSVG. The SVG body is written as MathML, then
			// images, then shapes.
			imageHolder.SetFileName(name);
			imageHolder.SaveToSVG(xmlWriter);	

			shapeHolder.SaveToSVG(xmlWriter);

			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndDocument();
			xmlWriter.Close();

		}

		public void AddShape(ShapeDrawer sd){
			shapeHolder.addShape(sd);
		}

	}
}
