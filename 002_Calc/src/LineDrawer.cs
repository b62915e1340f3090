using System;
using System.Drawing;
using System.Xml;


namespace Calc
{
    /// <summary>
    /// 가장 기본이 되는 선을 그리기 위한 클래스
    /// </summary>
    public class LineDrawer:ShapeDrawer
    {
        /// <summary>
        /// Exactly two endpoints; count records how many are set, from 0 to 2.
        /// </summary>
        protected Point[] points;           //그리기 영역
        /// <summary>
        /// Read by the red preview while one point is set; CurrentPoint assigns it.
        /// </summary>
        protected Point currentPoint;       //다음에 그릴 위치
        protected int count;                //중첩(선 그리기 수행 횟수)

        //LineDrawer객체 생성
        public LineDrawer()
        {
            count = 0;
            points = new Point[2];
        }

        //p1,p2의 인자로 그리기 영역을 지정
        public LineDrawer(Point p1,Point p2)
        {
            points = new Point[2];
            points[0] = p1;
            points[1] = p2;
            // A line built from two points starts out complete.
            count = 2;
        }

        public void NextPoint(int x, int y)
        {
            // Clicks after the second point are ignored, so the line never changes once it is
            // complete.
            if (count < 2)
            {
                // Subclasses can adjust the point before it is stored; count still tells them
                // which endpoint is being set.
                points[count] = ModifyPoint(x,y);
                count++;
            }
        }


        //마우스를 따라 다음에 그릴 위치를 갱신
        public void CurrentPoint(int x, int y)
        {
            currentPoint = ModifyPoint(x, y);
        }

        /// <summary>
        /// 그리기함수를 가상화 함
        /// </summary>
        /// <param name="x">x좌표</param>
        /// <param name="y">y좌표</param>
        /// <returns>제어된 좌표</returns>
        public virtual Point ModifyPoint(int x, int y)
        {
            return new Point(x, y);
        }

        //선 긋기를 완료했는지 여부
        public bool HasCompleted()
        {
            if (count >= 2)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 객체의 인스턴스를 새롭게 생성
        /// </summary>
        /// <returns>새롭게 생성된 객체의 인스턴스</returns>
        public virtual ShapeDrawer NewShapeDrawer()
        {            
           return new LineDrawer();
        }

        ///////////마우스로 도형을 드래그 앤 드랍할시 도형이 아닌 빈공간을 선택하는 것을 막기위함
        public virtual Rectangle GetDrawArea()
        {
            // Width and height are the absolute differences, so the order of the endpoints does
            // not matter. A horizontal or vertical line gives a zero height or width, so only
            // points on the line itself match.
            return new Rectangle(Math.Min(points[0].X,points[1].X),Math.Min(points[0].Y,points[1].Y),
                        Math.Abs(points[0].X - points[1].X),Math.Abs(points[0].Y - points[1].Y));
        }


        //////////////////////////////////좌표가 그리기 영역 안에 있는지 여부
        public bool IsIncluded(int x, int y)
        {
            Rectangle Area = GetDrawArea();
            // Uses inclusive bounds, like ImageInfo.IsIncluded.
            if (Area.X <= x && x <= Area.X + Area.Width && Area.Y <= y && y <= Area.Y + Area.Height)
            {
                return true;
            }
            return false;
        }
        

        //좌표의 위치를 이동하고자 할때 
        public void SetPos(int dx, int dy)
        {
            points[0].Offset(dx, dy);
            points[1].Offset(dx, dy);
        }

        //////////좌표에 선을 그림.
        public void DrawShape(ref Graphics DrawedImage)
        {
            if (HasCompleted())
            {
                // A new Pen is created on every draw.
                DrawedImage.DrawLine(new Pen(Color.Black),points[0],points[1]);
            }
            else if(count == 1)
            {
                // While only one point is set, a red line from it to currentPoint shows the line
                // in progress.
                DrawedImage.DrawLine(new Pen(Color.Red), points[0], currentPoint);
            }
        }

        ///////선을 svg파일로 저장
        public virtual void SaveToSVG(XmlWriter SVGWriter)
        {
            SVGWriter.WriteStartElement("line");
            SVGWriter.WriteAttributeString("stroke", "black");
            SVGWriter.WriteAttributeString("stroke-width", "1");
            SVGWriter.WriteAttributeString("x1", points[0].X.ToString());
            SVGWriter.WriteAttributeString("y1", points[0].Y.ToString());
            SVGWriter.WriteAttributeString("x2", points[1].X.ToString());
            SVGWriter.WriteAttributeString("y2", points[1].Y.ToString());
            SVGWriter.WriteEndElement();
        }
      
    }
}
