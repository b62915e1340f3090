/*
 * A line shape held vertical: once the first point is placed, every later point keeps that point's
 * X. Point storage and drawing come from LineDrawer, and this class writes its own SVG group
 * tagged perpendicularline.
 */
using System;
using System.Drawing;
using System.Xml;
namespace Calc
{
	public class PerpendicularLineDrawer:LineDrawer
	{
		public PerpendicularLineDrawer() : base()
		{			
		}

		public PerpendicularLineDrawer(Point p1, Point p2) : base(p1,p2){
		}
		/// <summary>
		/// A count of 1 means one point is placed. For example, with the first point at (40,10) and
		/// the mouse at (90,70), the result is (40,70).
		/// </summary>
		public override Point ModifyPoint(int x, int y){
			if(count==1){
				return new Point(points[0].X,y);
			}else{
				return new Point(x,y);
			}
		}
		public override Calc.ShapeDrawer NewShapeDrawer(){
			return new PerpendicularLineDrawer();		
		}

		/// <summary>
		/// The selection box is 10 pixels wide, from X-5 to X+5, and as tall as the vertical span;
		/// minX is clamped so that X=3 gives a box starting at 0.
		/// </summary>
		public override Rectangle GetDrawArea(){	
			int minX = Math.Min(points[0].X, points[1].X)-5;	
			int minY = Math.Min(points[0].Y, points[1].Y);
			int width = 10;
			int height = Math.Abs(points[0].Y-points[1].Y);

			if(minX<0){
				minX=0;
			}
			return new Rectangle(minX, minY, width, height);
		}

		/// <summary>
		/// The defs hold both endpoints, base.SaveToSVG writes its own output inside the same g,
		/// and the last WriteEndElement closes the group.
		/// </summary>
		public override void SaveToSVG(XmlWriter SVGWriter){
			SVGWriter.WriteStartElement("g");			
			SVGWriter.WriteStartElement("defs");
			SVGWriter.WriteStartElement("type");
			SVGWriter.WriteString("perpendicularline");
			SVGWriter.WriteEndElement();
			SVGWriter.WriteStartElement("FirstPoint");
				SVGWriter.WriteStartElement("x");
					SVGWriter.WriteString(this.points[0].X.ToString());
				SVGWriter.WriteEndElement();
				SVGWriter.WriteStartElement("y");
					SVGWriter.WriteString(this.points[0].Y.ToString());
				SVGWriter.WriteEndElement();
			SVGWriter.WriteEndElement();
			SVGWriter.WriteStartElement("SecondPoint");
				SVGWriter.WriteStartElement("x");
					SVGWriter.WriteString(this.points[1].X.ToString());
				SVGWriter.WriteEndElement();
				SVGWriter.WriteStartElement("y");
					SVGWriter.WriteString(this.points[1].Y.ToString());
				SVGWriter.WriteEndElement();
			SVGWriter.WriteEndElement();
			SVGWriter.WriteEndElement();
			base.SaveToSVG(SVGWriter);
			SVGWriter.WriteEndElement();
		}
	}
}
