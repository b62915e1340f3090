/*
 * Keeps the list of plotted MathML functions, draws their sampled curves onto the coordinate
 * bitmap, and mirrors each curve into the coordinate object's SVG document. AddMathML places each
 * new function's equation image one diagonal step further out, based on a running count.
 * GetDrawImage asks each function for sampled points, splits them into drawable runs, draws each
 * run in red with GDI+, and appends a matching polyline to a group per function. SaveToSVG later
 * streams that XML DOM to a writer, so it depends on GetDrawImage having set SVGDoc first.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Xml;
using System.Text;
namespace Calc
{
	public class MathMLHolder:ObjectHolder
	{
		/// <summary>
		/// Holds MathML objects in insertion order; DeleteMathML indexes into this order, and the
		/// bitmap arrays are filled in the same order.
		/// </summary>
		private ArrayList MathMLArrList;	
		private CoordinateMode ordinate;
		/// <summary>
		/// Stays null until GetDrawImage fetches the document from the coordinate object.
		/// </summary>
		private XmlDocument SVGDoc;
		/// <summary>
		/// Only ever incremented, so functions added after a deletion still keep stepping further
		/// out.
		/// </summary>
		private int count;
		public MathMLHolder()
		{
			MathMLArrList = new ArrayList();	
			count=0;
			ordinate = new CoordinateMode(1,1,20,20,1);
		}

		public void SetOrdinate(CoordinateMode coordinate){
			this.ordinate = coordinate;
		}
		public void AddMathML(MathML mathML){
			count++;
			// The position is count times the pixel scale on each axis; for example, with 20
			// pixels per unit on both axes, the third function added sits at (60,60).
			mathML.SetBitmapPosition = new Point(count*ordinate.getPixelUnitPerX(),count*ordinate.getPixelUnitPerY());
			MathMLArrList.Add(mathML);
		}

		/// <summary>
		/// Inclusive range test. GetDrawImage calls it with 0 and the image height, so a point
		/// above or below the bitmap breaks the current run.
		/// </summary>
		private bool InDrawArea(float YMin, float YMax, float Ytest){
			if(YMin<=Ytest && Ytest<=YMax){
				return true;
			}
			return false;
		}
		public Bitmap getCordinate(int SizeWidth, int SizeHeight, PointF baseP){
			Bitmap grcBmp = ordinate.GetCoordinate(SizeWidth, SizeHeight, baseP);		
			return grcBmp;
		}

		/// <summary>
		/// Returns the axis bitmap with every curve drawn on it. It fills BitmapArray with each
		/// function's equation image in list order and sets BitmapNumber to how many it wrote, so
		/// the array needs one slot per function. Each call appends new groups to the document the
		/// coordinate object returns.
		/// </summary>
		public Image GetDrawImage(int ImageWidth, int ImageHeight, PointF BasePoint, float Step, ref Bitmap[] BitmapArray, ref int BitmapNumber){
			
			Bitmap grcBmp = ordinate.GetCoordinate(ImageWidth, ImageHeight, BasePoint);

			Graphics gObj = Graphics.FromImage(grcBmp);
			this.SVGDoc = ordinate.getSVGDoc();
			float PixelPerX= ordinate.getPixelUnitPerX();
			float PixelPerY = ordinate.getPixelUnitPerY();
			XmlElement Root = ordinate.getDocRoot();
			
			Pen penFunct = new Pen(Color.Red);
			double UnitScale;
			// Unit types 2 and 3 scale by pi/2 and pi/4; 1 and any other value use 1. The scale is
			// passed on to GetDrawInfo.
			if(ordinate.getUnitType()==1){
				UnitScale=1;
			}else if(ordinate.getUnitType()==2){
				UnitScale=Math.PI/2;
			}else if(ordinate.getUnitType()==3){
				UnitScale=Math.PI/4;
			}else{
				UnitScale=1;
			}

			// GetDrawInfo fills these three queues in parallel, so entry i of each describes
			// sample i. They are reused for every function and cleared at the end of each pass.
			Queue Points = new Queue();
			Queue Drawable = new Queue();		
			Queue VarDefine = new Queue();
			PointF[] ptList;
			bool[] BoolLt;

			int icount=0;
			foreach(MathML mathml in MathMLArrList){					
				// Each function gets a g element whose defs record the type tag, the function's
				// SXml text and the sampling step dx, followed by its polylines.
				XmlElement MathMLE = SVGDoc.CreateElement("g");
				Root.AppendChild(MathMLE);				
				XmlElement Define = SVGDoc.CreateElement("defs");
				XmlElement Node1 = SVGDoc.CreateElement("type");
				Node1.InnerText="mathml";
				Define.AppendChild(Node1);
				Node1 = SVGDoc.CreateElement("SXml");
				Node1.InnerText = mathml.getSXml();
				Define.AppendChild(Node1);
				MathMLE.AppendChild(Define);

				Node1 = SVGDoc.CreateElement("dx");
				Node1.InnerText = Step.ToString();
				Define.AppendChild(Node1);

				BitmapArray[icount] = mathml.getImage();
				icount++;

				mathml.GetDrawInfo(ImageWidth,ImageHeight,BasePoint,Step, UnitScale, PixelPerX, PixelPerY, ref Points, ref Drawable, ref VarDefine);
				ptList = new PointF[Points.Count];						
				BoolLt = new bool[Drawable.Count];
				bool[] VDef = new bool[VarDefine.Count];
				Array.Copy(Points.ToArray(),0,ptList,0,ptList.Length);
				Array.Copy(Drawable.ToArray(),0,BoolLt,0,Drawable.Count);
				Array.Copy(VarDefine.ToArray(),0,VDef,0,VarDefine.Count);

				Queue tempPList = new Queue();
				bool BeginDraw=false;
				StringBuilder SVGSBuild = new StringBuilder();
				bool drawed = false;
				// A run starts at the first sample that is drawable and inside the vertical range.
				// For example, with flags T,T,F,T, the first two samples become one run, the third
				// closes it, and the fourth starts a new run.
				for(int ii = 0; ii<ptList.Length; ii++){
					if(BoolLt[ii] && InDrawArea(0, ImageHeight, ptList[ii].Y)){
						if(!BeginDraw){
							BeginDraw=true;
							tempPList.Enqueue(ptList[ii]);
						}else{
							// A VDef of false closes the run before this sample and starts a new
							// run at it, so this sample is not joined to the one before it.
							if(VDef[ii]==false){					
								PointF[] tmpList = new PointF[tempPList.Count];
								Array.Copy(tempPList.ToArray(),0,tmpList,0,tempPList.Count);							
								drawed = true;
								// DrawLines needs at least two points; a lone point is drawn
								// instead as a 2x2 square and gets no polyline.
								if(tmpList.Length>1){
									gObj.DrawLines(penFunct,tmpList);

									for(int j = 0; j<tmpList.Length; j++){										
										// SVG points are written as "x,y " pairs rounded to
										// integers; the Substring call drops the trailing space.
										SVGSBuild.Append((int)Math.Round(tmpList[j].X)).Append(',').Append((int)Math.Round(tmpList[j].Y)).Append(' ');
									}
									Define = SVGDoc.CreateElement("polyline");
									Define.SetAttribute("style","stroke:red;fill:none");
									Define.SetAttribute("points",SVGSBuild.ToString().Substring(0,SVGSBuild.Length-1));
									MathMLE.AppendChild(Define);
						
									BeginDraw=true;
									tempPList.Clear();
									tempPList.Enqueue(ptList[ii]);
									SVGSBuild = new StringBuilder("");
								}else if(tmpList.Length==1){
									drawed=true;
									gObj.DrawRectangle(penFunct,tmpList[0].X-1.0F,tmpList[0].Y-1.0F,2.0F,2.0F);
									BeginDraw=true;
									tempPList.Clear();
									tempPList.Enqueue(ptList[ii]);
								}
							}else{
								tempPList.Enqueue(ptList[ii]);
							}
						}
					}else{
						// A sample that is not drawable or out of range closes the open run
						// without starting a new one.
						if(BeginDraw){
							PointF[] tmpList = new PointF[tempPList.Count];
							Array.Copy(tempPList.ToArray(),0,tmpList,0,tempPList.Count);
							drawed = true;
							if(tmpList.Length>1){
								gObj.DrawLines(penFunct,tmpList);

								for(int j = 0; j<tmpList.Length; j++){
									SVGSBuild.Append((int)Math.Round(tmpList[j].X)).Append(',').Append((int)Math.Round(tmpList[j].Y)).Append(' ');
								}
								Define = SVGDoc.CreateElement("polyline");
								Define.SetAttribute("style","stroke:red;fill:none");
								Define.SetAttribute("points",SVGSBuild.ToString().Substring(0,SVGSBuild.Length-1));
								MathMLE.AppendChild(Define);

				
								BeginDraw=false;
								tempPList.Clear();
								SVGSBuild = new StringBuilder("");
							}else if(tmpList.Length==1){
								drawed=true;
								gObj.DrawRectangle(penFunct,tmpList[0].X-1,tmpList[0].Y-1,2,2);
								BeginDraw=false;
								tempPList.Clear();
							}

						}
					}
				}
				// Flushes a run that is still open after the last sample.
				if(BeginDraw){
					PointF[] tmpList = new PointF[tempPList.Count];
					Array.Copy(tempPList.ToArray(),0,tmpList,0,tempPList.Count);
					drawed = true;
					if(tmpList.Length>1){
						gObj.DrawLines(penFunct,tmpList);
						
						for(int j = 0; j<tmpList.Length; j++){
							SVGSBuild.Append((int)Math.Round(tmpList[j].X)).Append(',').Append((int)Math.Round(tmpList[j].Y)).Append(' ');
						}
						Define = SVGDoc.CreateElement("polyline");
						Define.SetAttribute("style","stroke:red;fill:none");
						Define.SetAttribute("points",SVGSBuild.ToString().Substring(0,SVGSBuild.Length-1));
						// Like the other flushes, the final polyline goes into this function's
						// group.
						MathMLE.AppendChild(Define);
				
						BeginDraw=false;
					}else if(tmpList.Length==1){
						drawed=true;
						gObj.DrawRectangle(penFunct,tmpList[0].X-1,tmpList[0].Y-1,2,2);
						BeginDraw=true;
						tempPList.Clear();
					}
				}		
				// Clearing the queues lets the next function's GetDrawInfo start from empty.
				Points.Clear();
				Drawable.Clear();
				VarDefine.Clear();
			}
			BitmapNumber= icount;
			penFunct.Dispose();
			gObj.Dispose();
			return grcBmp;
		}
		
		/// <summary>
		/// Copies each function's image and its stored position into the arrays in list order and
		/// reports the count; both arrays must be at least as long as the list.
		/// </summary>
		public void getEquationImage(ref Bitmap[] BitmapArray, ref Point[] BitmapPosition, ref int counter){
			
			int Num=0;
			foreach(MathML mathml in MathMLArrList){
				BitmapArray[Num] = mathml.getImage();
				BitmapPosition[Num] = mathml.SetBitmapPosition;
				Num++;
			}
			counter = Num;
		}

		/// <summary>
		/// Recursively copies only elements with an empty namespace URI, and writes their
		/// attributes by local name. An element in a namespace is skipped along with its whole
		/// subtree. For each text child, the whole InnerText of the parent is written.
		/// </summary>
		private void WriteSVG(XmlElement Elmt, XmlWriter SVGWriter){
			if(Elmt.NamespaceURI.Equals("")){
				SVGWriter.WriteStartElement(Elmt.LocalName);
				foreach(XmlAttribute att in Elmt.Attributes){
					SVGWriter.WriteAttributeString(att.LocalName , att.Value);
				}
				
				if(Elmt.HasChildNodes){
					foreach(XmlNode childNode in Elmt.ChildNodes){
						if(childNode.NodeType==XmlNodeType.Element){
							WriteSVG((XmlElement)childNode , SVGWriter);
						}
						else if(childNode.NodeType==XmlNodeType.Text){
							SVGWriter.WriteString(Elmt.InnerText);
						}
					}
				}else{
					SVGWriter.WriteString(Elmt.InnerText);
				}
				SVGWriter.WriteEndElement();
			}
		}

		/// <summary>
		/// An index outside the list is ignored with no error.
		/// </summary>
		public void DeleteMathML(int index){
			if(index>=0 && index<MathMLArrList.Count)
				MathMLArrList.RemoveAt(index);
		}

		/// <summary>
		/// Writes the children of the document root but not the root itself, so they nest inside
		/// the caller's svg element. SVGDoc must already be set by GetDrawImage, or DocumentElement
		/// is read from null.
		/// </summary>
		public void SaveToSVG(XmlWriter SVGWriter){
			XmlElement Root = SVGDoc.DocumentElement;
			if(Root.HasChildNodes){
				foreach(XmlNode Node in Root.ChildNodes){
					if(Node.NodeType == XmlNodeType.Element){
						WriteSVG((XmlElement)Node, SVGWriter);
					}
				}
			}
			
		}
	}
}
