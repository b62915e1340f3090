/*
 * Keeps a line horizontal by pinning its second point to the first point's Y. LineDrawer.NextPoint
 * and CurrentPoint both pass the mouse through ModifyPoint, so the committed second point and the
 * red preview share that Y. Because such a line has no height, the drag hit area is widened into a
 * 10-pixel band. Saving writes a type tag and both points before the base line element.
 */
using System;
using System.Drawing;
using System.Xml;

namespace Calc
{
    /// <summary>
    /// 수평선을 그리기 위한 클래스
    /// </summary>
    public class HorizonLineDrawer:LineDrawer
    {
        public HorizonLineDrawer()
            : base()
        {
        }

        public HorizonLineDrawer(Point p1, Point p2)
            : base(p1, p2)
        {
        }

        //첫 좌표에서 y값은 수정할수 없도록 함
        public override Point ModifyPoint(int x, int y)
        {
            // count is 1 only after the first click. With first point (10,50), the mouse at
            // (80,73) becomes (80,50). At count 0 the first point is taken unchanged.
            if (count == 1)
            {
                return new Point(x,points[0].Y);
            }
            return new Point(x, y);            
        }

        /// <summary>
        /// 객체의 인스턴스를 새롭게 생성
        /// </summary>
        /// <returns>새롭게 생성된 객체의 인스턴스</returns>
        public override ShapeDrawer NewShapeDrawer()
        {
            return new HorizonLineDrawer();
        }


        ////마우스로 드래그할 수 있는 영역을 지정하기 위함
        public override Rectangle GetDrawArea()
        {
            // The base rectangle would be 0 pixels high here, so IsIncluded would hit only the
            // exact row. Points (10,50) and (80,50) give the band (10,45,70,10).
            int X = Math.Min(points[0].X,points[1].X);
            int Y = Math.Min(points[0].Y, points[1].Y)-5;
            int Width = Math.Abs(points[0].X - points[1].X);
            int Height = 10;
            // Near the top, Y=3 gives -2, which clamps to 0; the band then spans rows 0 to 10 and
            // is shifted, not shortened.
            if (Y < 0)
            {
                Y = 0;
            }
            return new Rectangle(X,Y,Width,Height);
        }

        //////담당하고 있는 영역을 svg파일로 저장하기 위해 작성
        public override void SaveToSVG(XmlWriter SVGWriter)
        {
            // A group holds defs with the type "horizontalline" and both points, then the plain
            // line written by the base.
            SVGWriter.WriteStartElement("g");
            SVGWriter.WriteStartElement("defs");
            SVGWriter.WriteStartElement("type");
            SVGWriter.WriteString("horizontalline");
            SVGWriter.WriteEndElement();
            SVGWriter.WriteStartElement("FirstPoint");
            SVGWriter.WriteStartElement("x");
            SVGWriter.WriteString(points[0].X.ToString());
            SVGWriter.WriteEndElement();
            SVGWriter.WriteStartElement("y");
            SVGWriter.WriteString(points[0].Y.ToString());
            SVGWriter.WriteEndElement();
            SVGWriter.WriteEndElement();
            SVGWriter.WriteStartElement("SecondPoint");
            SVGWriter.WriteStartElement("x");
            SVGWriter.WriteString(points[1].X.ToString());
            SVGWriter.WriteEndElement();
            SVGWriter.WriteStartElement("y");
            SVGWriter.WriteString(points[1].Y.ToString());
            SVGWriter.WriteEndElement();
            SVGWriter.WriteEndElement();
            SVGWriter.WriteEndElement();
            base.SaveToSVG(SVGWriter);
            SVGWriter.WriteEndElement();
        }
    }
}
