/*
 * Stores one image's source bitmap, its on-screen top-left corner and its drawn size, and is used
 * by ImageHolder. Drawing always makes a fresh copy scaled to the current size. Hit tests include
 * the border pixels, and corner detection needs an exact pixel match. Saving writes that scaled
 * copy as a JPEG under ./images and records it in the SVG output.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Xml;

namespace Calc
{
    /// <summary>
    /// 이미지의 크기및 좌표를 저장해두는 객체
    /// </summary>
    public class ImageInfo
    {
        private Bitmap TextImage;                           //이미지 파일
        private Point TopLeft;                              //이미지의 좌측 상단 좌표
        private int DrawWidth, DrawHeight;                  //이미지의 너비와 높이

        //*************ImageInfo객체 초기화**********//
        public ImageInfo(Point TopLeftPoint, Bitmap bitmap, int drawWidth, int drawHeight)
        {
            TextImage = bitmap;
            TopLeft = TopLeftPoint;
            DrawHeight = drawHeight;
            DrawWidth = drawWidth;
        }

        /// <summary>
        /// 그리기 위한 이미지를 생성
        /// </summary>
        /// <returns>그리기 위한 비트맵</returns>
        public Bitmap getDrawImage()
        {
            // Each call allocates a new bitmap stretched to DrawWidth×DrawHeight, so callers own
            // it; ImageHolder disposes it with using.
            return new Bitmap(TextImage, DrawWidth, DrawHeight);
        }

        /// <summary>
        /// 너비와 높이값을 변경시키는 함수
        /// </summary>
        /// <param name="newWidth">변경될 너비</param>
        /// <param name="newHeight">변경될 높이</param>
        public void SetDrawImageSize(int newWidth,int newHeight)
        {
            // No range check here; ImageHolder.MouseMove clamps both values to at least 1 before
            // calling.
            DrawWidth = newWidth;
            DrawHeight = newHeight;
        }



        ///////////마우스의 위치가 이미지의 경계에 걸쳐있는지를 체크하는 함수
        public bool IsIncluded(int x, int y)
        {
            // Both edges are inclusive. TopLeft (10,20) with size 30×40 accepts x 10..40 and y
            // 20..60.
            if (TopLeft.X <= x && x <= TopLeft.X+DrawWidth && TopLeft.Y <= y && y <= TopLeft.Y + DrawHeight)
            {
                return true;
            }
            return false;
        }

        ////좌측 상단 좌표 조회/변경 
        public Point ImageTopLeft
        {
            get 
            {
                return TopLeft;
            }
            set 
            {
                TopLeft = value;
            }
        }

        //////이미지의 너비 높이 조회/변경
        public Point DrawSize
        {
            get
            {
                // Width goes in X and height in Y. Point is a struct, so editing the returned
                // value changes nothing until it is set back or passed to SetDrawImageSize.
                return new Point(DrawWidth,DrawHeight);
            }
            set
            {
                DrawHeight = value.Y;
                DrawWidth = value.X;
            }
        }


        ///////마우스의 위치가 이미지의 어느쪽 경계와 가까운지를 확인하기 위한 코드
        public int MouseRelativePosition(int x, int y)
        {
            // Returns 5 outside, 1 to 4 on the exact corners clockwise from top-left, and 0
            // elsewhere inside. With TopLeft (10,20) and size 30×40: (10,20)→1, (40,20)→2,
            // (40,60)→3, (10,60)→4, (25,30)→0. Checks run in order, so with width 0 the point
            // (10,20) gives 1, not 2.
            if (TopLeft.X > x || TopLeft.Y > y || TopLeft.X+DrawWidth < x || TopLeft.Y+DrawHeight < y)
            {
                return 5;
            }
            else if (TopLeft.Equals(new Point(x, y)))
            {
                return 1;
            }
            else if (TopLeft.Equals(new Point(x - DrawWidth, y)))
            {
                return 2;
            }
            else if (TopLeft.Equals(new Point(x-DrawWidth,y - DrawHeight)))
            {
                return 3;
            }
            else if (TopLeft.Equals(new Point(x,y - DrawHeight)))
            {
                return 4;
            }
            return 0;
        }

        /// <summary>
        /// 파일을 svg형식으로 저장
        /// </summary>
        /// <param name="SVGWriter">XmlWriter형식으로 파일을 저장할 핸들러</param>
        /// <param name="fileName">객체가 저장된 이미지홀더의 파일명</param>
        /// <param name="id"> 같은 이미지홀더에 저장된 이미지 객체에 대한 id(파일명을 지정하는 용도)</param>
        public void SaveToSVG(XmlWriter SVGWriter,string fileName,int id)
        {
            // fileName "default" with id 2 gives "./images/defaultsvg2.jpg". The path is relative
            // to the current directory, which ImageHolder.SaveToSVG creates first.
            string ImagePath = "./images/" + fileName + "svg" + id.ToString() + ".jpg";
            // The scaled copy is saved, so the JPEG's pixel size matches the recorded DrawWidth
            // and DrawHeight.
            getDrawImage().Save(ImagePath,ImageFormat.Jpeg);
            // The defs part stores the position, size and path. The following image element shows
            // the same file at the same place.
            SVGWriter.WriteStartElement("g");
            SVGWriter.WriteStartElement("defs");
            SVGWriter.WriteStartElement("type");
            SVGWriter.WriteString("imageinfo");
            SVGWriter.WriteEndElement();
            SVGWriter.WriteStartElement("TopLeftPoint");
            SVGWriter.WriteStartElement("x");
            SVGWriter.WriteString(TopLeft.X.ToString());
            SVGWriter.WriteEndElement();
            SVGWriter.WriteStartElement("y");
            SVGWriter.WriteString(TopLeft.Y.ToString());
            SVGWriter.WriteEndElement();
            SVGWriter.WriteEndElement();
            SVGWriter.WriteStartElement("DrawWidth");
            SVGWriter.WriteString(DrawWidth.ToString());
            SVGWriter.WriteEndElement();
            SVGWriter.WriteStartElement("DrawHeight");
            SVGWriter.WriteString(DrawHeight.ToString());
            SVGWriter.WriteEndElement();
            SVGWriter.WriteStartElement("imagepath");
            SVGWriter.WriteString(ImagePath);
            SVGWriter.WriteEndElement();
            SVGWriter.WriteEndElement();
            SVGWriter.WriteStartElement("image");
            SVGWriter.WriteAttributeString("x",TopLeft.X.ToString());
            SVGWriter.WriteAttributeString("y", TopLeft.Y.ToString());
            SVGWriter.WriteAttributeString("width", DrawWidth.ToString());
            SVGWriter.WriteAttributeString("height", DrawHeight.ToString());
            SVGWriter.WriteAttributeString("xlink:href", ImagePath);
            SVGWriter.WriteEndElement();
            SVGWriter.WriteEndElement();

        }


    }
}
