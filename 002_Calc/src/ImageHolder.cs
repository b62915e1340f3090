using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Drawing.Imaging;

namespace Calc
{
    /// <summary>
    /// 이미지객체를 관리하는 객체
    /// </summary>
    public class ImageHolder:ObjectHolder
    {
        /// <summary>
        /// Holds every pasted picture in insertion order; that order is also the draw order, so
        /// later pictures paint over earlier ones, and the save index follows it.
        /// </summary>
        private ArrayList ImageArrList;                     //이미지를 저장하는 ArrayList
        private ImageInfo SelectedImageInfo;                //선택된 이미지에 대한 정보
        private Point BeforePoint;                          //마우스 움직임을 추적하기 위한 이전 포인트
        private bool Selecting;                             //이미지를 선택중인지 여부
        private string fileName = "default";                //파일이름
        private Form owner;                                 //프로그램 전체를 가지고 있는 부분
        private bool ChangeSizeFlag;                        //이미지의 사이즈를 변경중인지 여부
        /// <summary>
        /// ImageInfo.MouseRelativePosition of the press: 1 to 4 is the grabbed corner.
        /// </summary>
        private int RelativePosition;

        
//*****ImageHolder의 초기화*******//
        public ImageHolder(Form owner)
        {
            ImageArrList = new ArrayList();
            Selecting = false;
            this.owner = owner;
            ChangeSizeFlag = false;
        }


        /////////////////////이미지 홀더의 파일이름을 모델 파일이름과 같게 지정////////////
        public void SetFileName(string FileName)
        {
            fileName = FileName;
        }

        /////////선택중인지를 나타내는 함수
        public bool ImageSelecting()
        {
            return Selecting;
        }


        //////////////이미지 선택을 초기화하는 함수
        public void SetNoSelect()
        {
            SelectedImageInfo = null;
        }

        /// <summary>
        /// 이미지 홀더에 이미지를 저장
        /// </summary>
        /// <param name="imageInfo">저장할 이미지</param>
        public void addImage(ImageInfo imageInfo)
        {
            ImageArrList.Add(imageInfo);
        }

        /// <summary>
        /// 비트맵에 이미지 홀더에 저장된 이미지들을 그림
        /// </summary>
        /// <param name="ImageDraw">이미지 홀더의 이미지들을 그려낼 비트맵</param>
        public void DrawedImageBitmap(ref Bitmap ImageDraw)
        {
            // Pictures are painted at their stored size, so a resize is visible here only after
            // SetDrawImageSize has changed that size.
            Graphics g = Graphics.FromImage(ImageDraw);
            foreach (ImageInfo imageInfo in ImageArrList)
            {
                using (Image drawImage = imageInfo.getDrawImage())
                {
                    g.DrawImageUnscaled(drawImage,imageInfo.ImageTopLeft.X,imageInfo.ImageTopLeft.Y);
                }
            }

            // The red frame is drawn after every picture so that no other picture covers it; it
            // uses the resized width and height.
            if (ImageSelected())
            {
                g.DrawRectangle(new Pen(Color.Red), SelectedImageInfo.ImageTopLeft.X, SelectedImageInfo.ImageTopLeft.Y, SelectedImageInfo.DrawSize.X, SelectedImageInfo.DrawSize.Y);
            }
        
        }

        /// <summary>
        /// 이미지가 선택되었는지 확인하는 함수
        /// </summary>
        /// <returns>선택 여부</returns>
        public bool ImageSelected()
        {


            if (SelectedImageInfo == null)
            {
                return false;
            }
            return true;

        }


        ///////////마우스다운시 위에 있는 이미지를 선택하고 모서리면 크기변경을 시작
        public void MouseDown(int x, int y)
        {
            Selecting = false;
            for (int i = ImageArrList.Count - 1; i >= 0; i--)
            {
                ImageInfo imageInfo = (ImageInfo)ImageArrList[i];
                if (imageInfo.IsIncluded(x, y))
                {
                    SelectedImageInfo = imageInfo;
                    Selecting = true;
                    BeforePoint = new Point(x, y);
                    RelativePosition = imageInfo.MouseRelativePosition(x, y);
                    ChangeSizeFlag = RelativePosition >= 1 && RelativePosition <= 4;
                    return;
                }
            }
        }

        ///////////마우스이동시 선택중인 이미지를 이동하거나 잡은 모서리로 크기를 변경
        public void MouseMove(int x, int y)
        {
            if (!Selecting)
            {
                return;
            }
            int dx = x - BeforePoint.X, dy = y - BeforePoint.Y;
            Point topLeft = SelectedImageInfo.ImageTopLeft;
            Point size = SelectedImageInfo.DrawSize;
            if (!ChangeSizeFlag)
            {
                topLeft.Offset(dx, dy);
            }
            else
            {
                if (RelativePosition == 1 || RelativePosition == 4)
                {
                    topLeft.X += dx;
                    size.X -= dx;
                }
                else
                {
                    size.X += dx;
                }
                if (RelativePosition == 1 || RelativePosition == 2)
                {
                    topLeft.Y += dy;
                    size.Y -= dy;
                }
                else
                {
                    size.Y += dy;
                }
                SelectedImageInfo.SetDrawImageSize(Math.Max(size.X, 1), Math.Max(size.Y, 1));
            }
            SelectedImageInfo.ImageTopLeft = topLeft;
            BeforePoint = new Point(x, y);
        }

        ///////////마우스업을 수행할때 마우스의 선택중과 크기변경 중을 초기화
        public void MouseUp()
        {
            // Both flags are cleared together, so one mouse-up ends any select or resize drag.
            Selecting = false;
            ChangeSizeFlag = false;
        }

        /// <summary>
        /// 선택된 이미지를 삭제하는 함수
        /// </summary>
        /// <returns>이미지가 삭제되었는지를 확인하기 위한 값</returns>
        public bool DeleteImage()
        {
            if (ImageSelected())
            {
                // The selection is cleared before removal, so no frame is drawn for a picture that
                // is no longer in the list. Returns false and changes nothing when there is no
                // selection.
                ImageInfo imageInfo = SelectedImageInfo;
                SelectedImageInfo = null;
                ImageArrList.Remove(imageInfo);
                return true;
            }
            return false;
        }


        ////////////svg파일을 save 하는 함수
        public void SaveToSVG(XmlWriter SVGWriter)
        {
            // The folder is resolved against the current working directory, the same base the
            // relative "./images/" path in ImageInfo.SaveToSVG uses; if the working directory
            // changes between these calls, the JPEGs go to a different place.
            string path = Directory.GetCurrentDirectory() + "/images";
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            int i = 0;
            foreach (ImageInfo imageInfo in ImageArrList)
            {
                // Numbering starts at 1 and follows the list order, so deleting a picture
                // renumbers the files of every later one on the next save.
                i++;
                ((ImageInfo)imageInfo).SaveToSVG(SVGWriter,fileName, i);

            }
        }

    }
}
