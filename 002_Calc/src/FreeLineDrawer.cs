using System.Drawing;
using System.Xml;

namespace Calc
{
    /// <summary>
    /// 자유선(시작 지점에서 아무 위치에나 연결가능)을 그리기 위한 객체
    /// </summary>
    public class FreeLineDrawer:LineDrawer
    {
        //선을 긋기 위한 객체의 초기화
        public FreeLineDrawer()
            : base()
        {
        }

        //p1,p2로 지정된 영역을 선을 긋기 위한 객체의 초기화
        public FreeLineDrawer(Point p1,Point p2)
            :base(p1,p2)
        {
        }
        
        //////커서를 움직여도 아무런 변화 없음.
        public override Point ModifyPoint(int x, int y)
        {
            // Keeps the base behaviour: the point is used as given.
            return new Point(x, y);
        }

        /// <summary>
        /// 객체의 인스턴스를 새롭게 생성
        /// </summary>
        /// <returns>새롭게 생성된 객체의 인스턴스</returns>
        public override ShapeDrawer NewShapeDrawer()
        {
            // Returns a new, empty FreeLineDrawer, so the next line keeps this type and starts
            // with no points.
            return new FreeLineDrawer();
        }


        ////마우스로 드래그시 선이 그려진 곳에서만 드래그할 수 있도록 도와줌.
        public override Rectangle GetDrawArea()
        {
            // Uses the base bounding box of the two endpoints without change.
            return base.GetDrawArea();
        }

        //////담당하고 있는 영역을 svg파일로 저장하기 위해 작성
        public override void SaveToSVG(XmlWriter SVGWriter)
        {
            // The group holds defs metadata with the type "freeline" and both endpoints, then the
            // visible line from the base class. The closing element below must stay after the base
            // call so the line sits inside the group.
            SVGWriter.WriteStartElement("g");
            SVGWriter.WriteStartElement("defs");
            SVGWriter.WriteStartElement("type");
            SVGWriter.WriteString("freeline");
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
            // The base writes the visible black line element with the same two endpoints.
            base.SaveToSVG(SVGWriter);
            SVGWriter.WriteEndElement();
        }

    }
}
