/*
 * Renders a Cartesian grid with axes, arrowheads and tick labels into a Bitmap, and builds a
 * matching SVG document of the same drawing, in one of three label styles chosen by UnitType.
 * GetCoordinate is the entry point and dispatches to a unit-specific method. That method first
 * calls GetFrameCoordinate, which draws the shared grid, ticks, Y labels and axes and rebuilds
 * SVGDoc, DocRoot and CoordinateElement. It then adds its own X-axis labels to both the bitmap and
 * that same CoordinateElement. Because the SVG fields are shared, each drawing call discards the
 * previous SVG, and the getters return whatever the latest call built.
 */
using System.Drawing;

namespace Calc
{
/// <summary>
/// Grid spacing is given in pixels per unit, and labels appear only on every XDrawDistance-th or
/// YDrawDistance-th grid step. The settings are fixed at construction and read back through the get
/// methods.
/// </summary>
public class CoordinateMode{
	/// <summary>
	/// XDrawDistance and YDrawDistance must be nonzero, because the drawing loops take the int
	/// remainder temp % them, which throws DivideByZeroException on zero. Any UnitType other than
	/// 1, 2 or 3 makes GetCoordinate return a blank bitmap.
	/// </summary>
	int XDrawDistance,YDrawDistance,PixelUnitPerY,PixelUnitPerX,UnitType;
	//X，Y轴上抽点距离,逢XDrawDistance画一个点，每个点的间隔为PixelUnitPerX,PixelUnitPerY
	//UnitType：1为数制，2为度数制，3为π数制
	System.Xml.XmlDocument SVGDoc;
	/// <summary>
	/// DocRoot is the svg element and CoordinateElement is the g group beneath it, to which every
	/// line and text element is appended. Both stay null until the first GetFrameCoordinate call.
	/// </summary>
	System.Xml.XmlElement DocRoot,CoordinateElement;
	/// <summary>
	/// Only stores the settings. The empty XmlDocument created here is what getSVGDoc returns until
	/// GetCoordinate runs with a UnitType of 1, 2 or 3.
	/// </summary>
	public CoordinateMode(int xDrawDistance,int yDrawDistance,int pixelUnitPerX,int pixelUnitPerY,int unitType){
		XDrawDistance = xDrawDistance;
		YDrawDistance = yDrawDistance;
		PixelUnitPerX = pixelUnitPerX;
		PixelUnitPerY = pixelUnitPerY;
		UnitType  = unitType;
		SVGDoc = new System.Xml.XmlDocument();
	}
	public int getPixelUnitPerX(){return PixelUnitPerX;}
	public int getPixelUnitPerY(){return PixelUnitPerY;}
	public int getXDrawDistance(){return XDrawDistance;}
	public int getYDrawDistance(){return YDrawDistance;}
	public int getUnitType(){return UnitType;}
	/// <summary>
	/// The document is replaced as a whole on every drawing call, so a caller holding an earlier
	/// reference keeps the previous drawing.
	/// </summary>
	public System.Xml.XmlDocument getSVGDoc(){return SVGDoc;}
	/// <summary>
	/// Null until a drawing call has run.
	/// </summary>
	public System.Xml.XmlElement getDocRoot(){return DocRoot;}

	// 边框、X，Y轴、原点箭头坐标
	Bitmap GetFrameCoordinate(int SizeWidth,int SizeHeight,PointF baseP)
	{
		// Builds the part shared by every style: cyan grid lines, short black ticks on both axes,
		// Y labels, the two black axes with arrowheads, and the "y" caption. Each bitmap stroke is
		// paired with an SVG element, whose coordinates are truncated to int. X labels and the "x"
		// caption are left to the caller.
		Bitmap myBitmap = new Bitmap(SizeWidth,SizeHeight);
		Graphics g = Graphics.FromImage(myBitmap);
		Pen p = new Pen(Color.Cyan);
		Font fontstyle = new Font("Tahoma",8.0F);
	
		//生成SVG文档
		SVGDoc = new System.Xml.XmlDocument();
		// Creating a fresh document here is what resets all SVG state; the svg element carries the
		// standard SVG namespace and the bitmap size.
		DocRoot = SVGDoc.CreateElement(null,"svg","http://www.w3.org/2000/svg");
		DocRoot.SetAttribute("width",SizeWidth.ToString());
		DocRoot.SetAttribute("height",SizeHeight.ToString());
		SVGDoc.AppendChild(DocRoot);
		CoordinateElement = SVGDoc.CreateElement("g");
		DocRoot.AppendChild(CoordinateElement);

		//Defs内容节点
		System.Xml.XmlElement  Defs = SVGDoc.CreateElement("defs"),tempXML;
		// Records every drawing parameter, including the base point, as text children of defs so
		// the settings are stored in the SVG alongside the drawing.
		tempXML = SVGDoc.CreateElement("type");tempXML.InnerText = "coordinate";Defs.AppendChild(tempXML);
		tempXML = SVGDoc.CreateElement("xdrawdistance");tempXML.InnerText = XDrawDistance.ToString();Defs.AppendChild(tempXML);
		tempXML = SVGDoc.CreateElement("ydrawdistance");tempXML.InnerText = YDrawDistance.ToString();Defs.AppendChild(tempXML);
		tempXML = SVGDoc.CreateElement("pixelunitperx");tempXML.InnerText = PixelUnitPerX.ToString();Defs.AppendChild(tempXML);
		tempXML = SVGDoc.CreateElement("pixelunitpery");tempXML.InnerText = PixelUnitPerY.ToString();Defs.AppendChild(tempXML);
		tempXML = SVGDoc.CreateElement("unittype");tempXML.InnerText = UnitType.ToString();Defs.AppendChild(tempXML);
		tempXML = SVGDoc.CreateElement("SideWidth");tempXML.InnerText = SizeWidth.ToString();Defs.AppendChild(tempXML);
		tempXML = SVGDoc.CreateElement("SideHeight");tempXML.InnerText = SizeHeight.ToString();Defs.AppendChild(tempXML);
		tempXML = SVGDoc.CreateElement("BasePointX");tempXML.InnerText = baseP.X.ToString();Defs.AppendChild(tempXML);
		tempXML = SVGDoc.CreateElement("BasePointY");tempXML.InnerText = baseP.Y.ToString();Defs.AppendChild(tempXML);
		CoordinateElement.AppendChild(Defs);

		int length;
		int temp;

		//原点负半轴
		length = (int)(baseP.X/PixelUnitPerX);
		// Walks left from the origin. temp starts at 0, so this loop also draws the grid line and
		// tick through the origin itself. With baseP.X = 205 and PixelUnitPerX = 20, length =
		// (int)10.25 = 10, and lines fall at x = 205, 185, …, 5, the last step still inside the
		// image.
		for(temp=0;temp<=length;temp++){
			g.DrawLine(p,baseP.X-temp*PixelUnitPerX,0,baseP.X-temp*PixelUnitPerX,SizeHeight);
			tempXML = SVGDoc.CreateElement("line");
			tempXML.SetAttribute("style","stroke:cyan;");
			tempXML.SetAttribute("x1",((int)(baseP.X-temp*PixelUnitPerX)).ToString());
			tempXML.SetAttribute("y1","0");
			tempXML.SetAttribute("x2",((int)(baseP.X-temp*PixelUnitPerX)).ToString());
			tempXML.SetAttribute("y2",SizeHeight.ToString());
			CoordinateElement.AppendChild(tempXML);

			// Short vertical tick across the X axis at the same x as the grid line just drawn.
			g.DrawLine(new Pen(Color.Black),baseP.X-temp*PixelUnitPerX,baseP.Y-2,baseP.X-temp*PixelUnitPerX,baseP.Y+2);
			tempXML = SVGDoc.CreateElement("line");
			tempXML.SetAttribute("style","stroke:black;");
			tempXML.SetAttribute("x1",((int)(baseP.X-temp*PixelUnitPerX)).ToString());
			tempXML.SetAttribute("y1",((int)(baseP.Y-4)).ToString());
			tempXML.SetAttribute("x2",((int)(baseP.X-temp*PixelUnitPerX)).ToString());
			tempXML.SetAttribute("y2",((int)(baseP.Y+4)).ToString());
			CoordinateElement.AppendChild(tempXML);
		}

		//原点X轴正半轴
		length = (int)((SizeWidth-baseP.X)/PixelUnitPerX);
		// Starts at 1 because the left-hand loop already drew the origin line. With SizeWidth =
		// 400 and the example above, length = (int)(195/20) = 9, giving lines at x = 225 through
		// 385.
		for(temp=1;temp<=length;temp++){
			g.DrawLine(p,baseP.X+temp*PixelUnitPerX,0,baseP.X+temp*PixelUnitPerX,SizeHeight);

			tempXML = SVGDoc.CreateElement("line");
			tempXML.SetAttribute("style","stroke:cyan;");
			tempXML.SetAttribute("x1",((int)(baseP.X+temp*PixelUnitPerX)).ToString());
			tempXML.SetAttribute("y1","0");
			tempXML.SetAttribute("x2",((int)(baseP.X+temp*PixelUnitPerX)).ToString());
			tempXML.SetAttribute("y2",SizeHeight.ToString());
			CoordinateElement.AppendChild(tempXML);

			g.DrawLine(new Pen(Color.Black),baseP.X+temp*PixelUnitPerX,baseP.Y-2,baseP.X+temp*PixelUnitPerX,baseP.Y+2);

			tempXML = SVGDoc.CreateElement("line");
			tempXML.SetAttribute("style","stroke:black;");
			tempXML.SetAttribute("x1",((int)(baseP.X+temp*PixelUnitPerX)).ToString());
			tempXML.SetAttribute("y1",((int)(baseP.Y-4)).ToString());
			tempXML.SetAttribute("x2",((int)(baseP.X+temp*PixelUnitPerX)).ToString());
			tempXML.SetAttribute("y2",((int)(baseP.Y+4)).ToString());
			CoordinateElement.AppendChild(tempXML);

		}
		//原点正半轴
		length = (int)(baseP.Y/PixelUnitPerY);
		// Rows above the origin. Screen y grows downward, so these rows sit at baseP.Y -
		// temp*PixelUnitPerY and get positive labels. Neither vertical loop handles temp = 0: the
		// X axis drawn later covers that row, and the X labels supply the origin's "0".
		for(temp=1;temp<=length;temp++){
			g.DrawLine(p,0,baseP.Y-temp*PixelUnitPerY,SizeWidth,baseP.Y-temp*PixelUnitPerY);
			tempXML = SVGDoc.CreateElement("line");
			tempXML.SetAttribute("style","stroke:cyan;");
			tempXML.SetAttribute("x1","0");
			tempXML.SetAttribute("y1",((int)(baseP.Y-temp*PixelUnitPerY)).ToString());
			tempXML.SetAttribute("x2",SizeWidth.ToString());
			tempXML.SetAttribute("y2",((int)(baseP.Y-temp*PixelUnitPerY)).ToString());
			CoordinateElement.AppendChild(tempXML);

			// Labels only every YDrawDistance-th row. With YDrawDistance = 2, rows 2, 4 and 6 get
			// "2", "4" and "6", placed 10 pixels left of the Y axis, while odd rows get only a
			// grid line and tick. Y labels are plain integers in every UnitType.
			if(temp%YDrawDistance==0){
				int labelValue = temp;
				string text = (labelValue).ToString();
				g.DrawString(text,fontstyle,Brushes.Black,new PointF(baseP.X-10,baseP.Y-temp*PixelUnitPerY));

				tempXML = SVGDoc.CreateElement("text");
				tempXML.SetAttribute("style","stroke:black;font-family:tahoma;font-size:8");
				tempXML.SetAttribute("x",((int)(baseP.X-10)).ToString());
				tempXML.SetAttribute("y",((int)(baseP.Y-temp*PixelUnitPerY)).ToString());
				tempXML.InnerText = labelValue.ToString();
				CoordinateElement.AppendChild(tempXML);
			}

			// Horizontal tick across the Y axis at this row.
			g.DrawLine(new Pen(Color.Black),baseP.X-2,baseP.Y-temp*PixelUnitPerY,baseP.X+2,baseP.Y-temp*PixelUnitPerY);
			tempXML = SVGDoc.CreateElement("line");
			tempXML.SetAttribute("style","stroke:black;");
			tempXML.SetAttribute("x1",((int)(baseP.X-4)).ToString());
			tempXML.SetAttribute("y1",((int)(baseP.Y-temp*PixelUnitPerY)).ToString());
			tempXML.SetAttribute("x2",((int)(baseP.X+4)).ToString());
			tempXML.SetAttribute("y2",((int)(baseP.Y-temp*PixelUnitPerY)).ToString());
			CoordinateElement.AppendChild(tempXML);
		}

		//原点负半轴
		length = (int)((SizeHeight-baseP.Y)/PixelUnitPerY);
		// Rows below the origin, mirroring the loop above with the same spacing and label rule.
		// Labels are negated, e.g. "-2", and placed 3 pixels further left than the positive ones.
		for(temp=1;temp<=length;temp++){
			g.DrawLine(p,0,baseP.Y+temp*PixelUnitPerY,SizeWidth,baseP.Y+temp*PixelUnitPerY);
			tempXML = SVGDoc.CreateElement("line");
			tempXML.SetAttribute("style","stroke:cyan;");
			tempXML.SetAttribute("x1","0");
			tempXML.SetAttribute("y1",((int)(baseP.Y+temp*PixelUnitPerY)).ToString());
			tempXML.SetAttribute("x2",SizeWidth.ToString());
			tempXML.SetAttribute("y2",((int)(baseP.Y+temp*PixelUnitPerY)).ToString());
			CoordinateElement.AppendChild(tempXML);

			if(temp%YDrawDistance==0){
				int labelValue = -temp;
				string text = (labelValue).ToString();		
				g.DrawString(text,fontstyle,Brushes.Black,new PointF(baseP.X-13,baseP.Y+temp*PixelUnitPerY));

				tempXML = SVGDoc.CreateElement("text");
				tempXML.SetAttribute("style","stroke:black;font-family:tahoma;font-size:8");
				tempXML.SetAttribute("x",((int)(baseP.X-13)).ToString());
				tempXML.SetAttribute("y",((int)(baseP.Y+temp*PixelUnitPerY)).ToString());
				tempXML.InnerText = labelValue.ToString();
				CoordinateElement.AppendChild(tempXML);
			}

			g.DrawLine(new Pen(Color.Black),baseP.X-2,baseP.Y+temp*PixelUnitPerY,baseP.X+2,baseP.Y+temp*PixelUnitPerY);
			tempXML = SVGDoc.CreateElement("line");
			tempXML.SetAttribute("style","stroke:black;");
			tempXML.SetAttribute("x1",((int)(baseP.X-4)).ToString());
			tempXML.SetAttribute("y1",((int)(baseP.Y+temp*PixelUnitPerY)).ToString());
			tempXML.SetAttribute("x2",((int)(baseP.X+4)).ToString());
			tempXML.SetAttribute("y2",((int)(baseP.Y+temp*PixelUnitPerY)).ToString());
			CoordinateElement.AppendChild(tempXML);
		}
		// arrowL is how far each arrowhead stroke reaches back along its axis, and arrowA how far
		// it spreads to each side. The axes are drawn after the grid so the black lines lie over
		// the cyan ones in both outputs.
		float arrowL = 5,arrowA = 3;
		p = new Pen(Color.Black);

		// Full-width X axis at the origin's row, ending in the arrowhead at the right edge drawn
		// next.
		g.DrawLine(p,0,baseP.Y,SizeWidth,baseP.Y);
		tempXML = SVGDoc.CreateElement("line");
		tempXML.SetAttribute("style","stroke:black;");
		tempXML.SetAttribute("x1","0");
		tempXML.SetAttribute("y1",((int)baseP.Y).ToString());
		tempXML.SetAttribute("x2",SizeWidth.ToString());
		tempXML.SetAttribute("y2",((int)baseP.Y).ToString());
		CoordinateElement.AppendChild(tempXML);

		// Two strokes from (SizeWidth-5, baseP.Y±3) meet on the axis at the right edge, forming
		// the X arrowhead.
		g.DrawLine(p,SizeWidth-arrowL,baseP.Y+arrowA,SizeWidth,baseP.Y);
		g.DrawLine(p,SizeWidth-arrowL,baseP.Y-arrowA,SizeWidth,baseP.Y);
		tempXML = SVGDoc.CreateElement("line");
		tempXML.SetAttribute("style","stroke:black;");
		tempXML.SetAttribute("x1",(SizeWidth-arrowL).ToString());
		tempXML.SetAttribute("y1",((int)baseP.Y+arrowA).ToString());
		tempXML.SetAttribute("x2",SizeWidth.ToString());
		tempXML.SetAttribute("y2",((int)baseP.Y).ToString());
		CoordinateElement.AppendChild(tempXML);
		tempXML = SVGDoc.CreateElement("line");
		tempXML.SetAttribute("style","stroke:black;");
		tempXML.SetAttribute("x1",(SizeWidth-arrowL).ToString());
		tempXML.SetAttribute("y1",((int)baseP.Y-arrowA).ToString());
		tempXML.SetAttribute("x2",SizeWidth.ToString());
		tempXML.SetAttribute("y2",((int)baseP.Y).ToString());
		CoordinateElement.AppendChild(tempXML);

		// Full-height Y axis through the origin's column; its arrowhead points at y = 0, the top
		// of the image.
		g.DrawLine(p,baseP.X,0,baseP.X,SizeHeight);
		
		tempXML = SVGDoc.CreateElement("line");
		tempXML.SetAttribute("style","stroke:black;");
		tempXML.SetAttribute("x1",((int)baseP.X).ToString());
		tempXML.SetAttribute("y1","0");
		tempXML.SetAttribute("x2",((int)baseP.X).ToString());
		tempXML.SetAttribute("y2",SizeHeight.ToString());
		CoordinateElement.AppendChild(tempXML);

		// Two strokes starting 3 pixels either side of the axis meet at the top edge, forming the
		// Y arrowhead.
		g.DrawLine(p,baseP.X-arrowA,arrowL,baseP.X,0);
		
		tempXML = SVGDoc.CreateElement("line");
		tempXML.SetAttribute("style","stroke:black;");
		tempXML.SetAttribute("x1",((int)baseP.X-arrowA).ToString());
		tempXML.SetAttribute("y1",((int)arrowA).ToString());
		tempXML.SetAttribute("x2",((int)baseP.X).ToString());
		tempXML.SetAttribute("y2","0");
		CoordinateElement.AppendChild(tempXML);

		g.DrawLine(p,baseP.X+arrowA,arrowL,baseP.X,0);
		
		tempXML = SVGDoc.CreateElement("line");
		tempXML.SetAttribute("style","stroke:black;");
		tempXML.SetAttribute("x1",((int)baseP.X+arrowA).ToString());
		tempXML.SetAttribute("y1",((int)arrowA).ToString());
		tempXML.SetAttribute("x2",((int)baseP.X).ToString());
		tempXML.SetAttribute("y2","0");
		CoordinateElement.AppendChild(tempXML);

		// "y" caption beside the top of the Y axis; the "x" caption is added by each unit-specific
		// method instead.
		g.DrawString("y",fontstyle,Brushes.Black,new PointF(baseP.X+arrowA,arrowL));
		tempXML = SVGDoc.CreateElement("text");
		tempXML.SetAttribute("style","stroke:black;font-family:tahoma;font-size:8");
		tempXML.SetAttribute("x",((int)(baseP.X+arrowA)).ToString());
		tempXML.SetAttribute("y",((int)(2*arrowL)).ToString());
		tempXML.InnerText = "y";
		CoordinateElement.AppendChild(tempXML);

		// The bitmap is not disposed here. It is returned, the unit-specific methods open a new
		// Graphics on it to add labels, and the final caller owns it.
		p.Dispose();
		g.Dispose();
		return myBitmap;
	}

	//数制的坐标
	Bitmap GetNumberCoordinate(int SizeWidth,int SizeHeight,PointF baseP)
	{
		// Number style. Drawing the frame first also rebuilds SVGDoc, so the labels added here go
		// into the new CoordinateElement. X labels are integer step counts on every
		// XDrawDistance-th step, placed just below the axis.
		Bitmap myBitmap = GetFrameCoordinate(SizeWidth,SizeHeight,baseP);
		Graphics g = Graphics.FromImage(myBitmap);
		Pen p = new Pen(Color.Cyan);
		Font fontstyle = new Font("Tahoma",8.0F);

		
		System.Xml.XmlElement tempXML;

///基础刻度
		//原点负半轴
		int length = (int)(baseP.X/PixelUnitPerX);
		int labelValue,temp;
		// temp = 0 is included so the origin gets its "0" label. With XDrawDistance = 5, labels
		// read 0, -5, -10 at bitmap x = baseP.X, baseP.X - 5*PixelUnitPerX, baseP.X -
		// 10*PixelUnitPerX.
		for(temp=0;temp<=length;temp++){
			labelValue = -temp;
			if(temp%XDrawDistance==0){
				string text = (labelValue).ToString();
				g.DrawString(text,fontstyle,Brushes.Black,new PointF(baseP.X-temp*PixelUnitPerX,baseP.Y+3));

				tempXML = SVGDoc.CreateElement("text");
				tempXML.SetAttribute("style","stroke:black;font-family:tahoma;font-size:8");
				tempXML.SetAttribute("x",((int)(baseP.X-temp*PixelUnitPerX+2)).ToString());
				tempXML.SetAttribute("y",((int)(baseP.Y+10)).ToString());
				tempXML.InnerText = labelValue.ToString();
				CoordinateElement.AppendChild(tempXML);
			}
		}
		//原点X轴正半轴
		length = (int)((SizeWidth-baseP.X)/PixelUnitPerX);
		// Starts at 1 so the origin is not labelled twice; with XDrawDistance = 5, labels read 5,
		// 10, 15.
		for(temp=1;temp<=length;temp++){
			labelValue = temp;
			if(temp%XDrawDistance==0){
				string text = (labelValue).ToString();
				g.DrawString(text,fontstyle,Brushes.Black,new PointF(baseP.X+temp*PixelUnitPerX,baseP.Y+3));

				tempXML = SVGDoc.CreateElement("text");
				tempXML.SetAttribute("style","stroke:black;font-family:tahoma;font-size:8");
				tempXML.SetAttribute("x",((int)(baseP.X+temp*PixelUnitPerX+2)).ToString());
				tempXML.SetAttribute("y",((int)(baseP.Y+10)).ToString());
				tempXML.InnerText = labelValue.ToString();
				CoordinateElement.AppendChild(tempXML);
			}
		}	
		float arrowL = 5,arrowA = 3;

		
		// "x" caption placed left of the right-hand arrowhead and above the axis.
		g.DrawString("x",fontstyle,Brushes.Black,new PointF(SizeWidth-3*arrowL,baseP.Y-5*arrowA));

		tempXML = SVGDoc.CreateElement("text");
		tempXML.SetAttribute("style","stroke:black;font-family:tahoma;font-size:8");
		tempXML.SetAttribute("x",((int)(SizeWidth-3*arrowL)).ToString());
		tempXML.SetAttribute("y",((int)(baseP.Y-2*arrowA)).ToString());
		tempXML.InnerText = "x";
		CoordinateElement.AppendChild(tempXML);	



		p.Dispose();
		g.Dispose();

		return myBitmap;
	}

	//度数制坐标
	Bitmap GetDegreeCoordinate(int SizeWidth,int SizeHeight,PointF baseP)
	{
		// Degree style: same layout as the number style, but each grid step counts as 90 degrees.
		Bitmap myBitmap = GetFrameCoordinate(SizeWidth,SizeHeight,baseP);
		Graphics g = Graphics.FromImage(myBitmap);
		Pen p = new Pen(Color.Cyan);
		Font fontstyle = new Font("Tahoma",8.0F);

		System.Xml.XmlElement tempXML;
///基础刻度
		//原点负半轴
		int length = (int)(baseP.X/PixelUnitPerX);
		for(int temp=0;temp<=length;temp++){
			int labelValue = -temp;
			if(temp%XDrawDistance==0){
				// A step count becomes degrees by multiplying by 90: temp = 3 gives "-270°", and
				// temp = 0 gives "0°" at the origin. The SVG text reuses the same string, degree
				// sign included.
				string text = (labelValue*90).ToString()+"°";
				g.DrawString(text,fontstyle,Brushes.Black,new PointF(baseP.X-temp*PixelUnitPerX,baseP.Y+3));
				tempXML = SVGDoc.CreateElement("text");
				tempXML.SetAttribute("style","stroke:black;font-family:tahoma;font-size:8");
				tempXML.SetAttribute("x",((int)(baseP.X-temp*PixelUnitPerX+2)).ToString());
				tempXML.SetAttribute("y",((int)(baseP.Y+10)).ToString());
				tempXML.InnerText = text;
				CoordinateElement.AppendChild(tempXML);
			}
		}
		//原点X轴正半轴
		length = (int)((SizeWidth-baseP.X)/PixelUnitPerX);
		for(int temp=1;temp<=length;temp++){
			int labelValue = temp;
			if(temp%XDrawDistance==0){
				string text = (labelValue*90).ToString()+"°";

				g.DrawString(text,fontstyle,Brushes.Black,new PointF(baseP.X+temp*PixelUnitPerX,baseP.Y+3));

				tempXML = SVGDoc.CreateElement("text");
				tempXML.SetAttribute("style","stroke:black;font-family:tahoma;font-size:8");
				tempXML.SetAttribute("x",((int)(baseP.X+temp*PixelUnitPerX+2)).ToString());
				tempXML.SetAttribute("y",((int)(baseP.Y+10)).ToString());
				tempXML.InnerText = text;
				CoordinateElement.AppendChild(tempXML);
			}
		}
		float arrowL = 5,arrowA = 3;
		
		g.DrawString("x",fontstyle,Brushes.Black,new PointF(SizeWidth-3*arrowL,baseP.Y-5*arrowA));

		tempXML = SVGDoc.CreateElement("text");
		tempXML.SetAttribute("style","stroke:black;font-family:tahoma;font-size:8");
		tempXML.SetAttribute("x",((int)(SizeWidth-3*arrowL)).ToString());
		tempXML.SetAttribute("y",((int)(baseP.Y-2*arrowA)).ToString());
		tempXML.InnerText = "x";
		CoordinateElement.AppendChild(tempXML);	



		p.Dispose();
		g.Dispose();

		return myBitmap;
	}
	
	//π数制的坐标
	Bitmap GetPiCoordinate(int SizeWidth,int SizeHeight,PointF baseP)
	{
		// Pi style: each grid step counts as π/4, and labels are reduced to whole π, halves of π
		// or quarters of π depending on the step count.
		Bitmap myBitmap = GetFrameCoordinate(SizeWidth,SizeHeight,baseP);
		Graphics g = Graphics.FromImage(myBitmap);
		Pen p = new Pen(Color.Cyan);
		Font fontstyle = new Font("Tahoma",8.0F);

		System.Xml.XmlElement tempXML;

///基础刻度
		//原点负半轴
		int length = (int)(baseP.X/PixelUnitPerX);
		string text;
		for(int temp=0;temp<=length;temp++){
			int labelValue = -temp;
			// The origin is labelled "0" explicitly here, since the labelled branch below excludes
			// temp = 0.
			if(temp==0){
				text = "0";
				g.DrawString(text,fontstyle,Brushes.Black,new PointF(baseP.X-temp*PixelUnitPerX,baseP.Y+3));

				tempXML = SVGDoc.CreateElement("text");
				tempXML.SetAttribute("style","stroke:black;font-family:arial;font-size:8");
				tempXML.SetAttribute("x",((int)(baseP.X-temp*PixelUnitPerX+2)).ToString());
				tempXML.SetAttribute("y",((int)(baseP.Y+10)).ToString());
				tempXML.InnerText = text;
				CoordinateElement.AppendChild(tempXML);
			}
			if(temp%XDrawDistance==0&&temp!=0){
				// Testing divisibility by 4 before 2 yields the coarsest unit: temp = 8 gives
				// "-2π" and temp = 6 gives "-3π/2", whereas checking 2 first would turn 8 into
				// "-4π/2".
				if(temp%4==0){
					labelValue = -temp/4;
					text = (labelValue).ToString()+"π";
				}else if(temp%2==0){
					labelValue = -temp/2;
					text = (labelValue).ToString()+"π/2";
				}else{
					// Odd steps keep the negated count as the coefficient, so temp = 3 gives
					// "-3π/4".
					text = (labelValue).ToString()+"π/4";
				}
				
				g.DrawString(text,fontstyle,Brushes.Black,new PointF(baseP.X-temp*PixelUnitPerX,baseP.Y+3));

				tempXML = SVGDoc.CreateElement("text");
				tempXML.SetAttribute("style","stroke:black;font-family:arial;font-size:8");
				tempXML.SetAttribute("x",((int)(baseP.X-temp*PixelUnitPerX+2)).ToString());
				tempXML.SetAttribute("y",((int)(baseP.Y+10)).ToString());
				tempXML.InnerText = text;
				CoordinateElement.AppendChild(tempXML);
				// Reached only when XDrawDistance is 1 or -1, since temp must be 1 here. An image
				// read from "pai4.jpg" in the application base directory is drawn on the bitmap
				// just below the first label left of the origin, with no SVG counterpart.
				// Image.FromFile throws if that file is missing.
				if(temp==1){
					Image image1 = Image.FromFile(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory,"pai4.jpg"));
					g.DrawImage(image1,baseP.X-temp*PixelUnitPerX+2,baseP.Y+10);
				}
			}
		}
		//原点X轴正半轴
		length = (int)((SizeWidth-baseP.X)/PixelUnitPerX);
		for(int temp=1;temp<=length;temp++){
			int labelValue = temp;
			if(temp%XDrawDistance==0){
				// Same reduction as the left side, except that a coefficient of 1 is dropped: temp
				// = 4 gives "π", temp = 2 gives "π/2" and temp = 1 gives "π/4", while temp = 6
				// gives "3π/2" and temp = 5 gives "5π/4".
				if(temp%4==0){
					labelValue = temp/4;
					if(labelValue==1){
						text = "π";
					}else{
						text = (labelValue).ToString()+"π";
					}
				}else if(temp%2==0){
					labelValue = temp/2;
					if(labelValue==1){
						text = "π/2";
					}else{
						text = (labelValue).ToString()+"π/2";
					}
				}else{
					if(labelValue==1){
						text = "π/4";
					}else{
						text = (labelValue).ToString()+"π/4";
					}
				}

				g.DrawString(text,fontstyle,Brushes.Black,new PointF(baseP.X+temp*PixelUnitPerX,baseP.Y+3));

				tempXML = SVGDoc.CreateElement("text");
				tempXML.SetAttribute("style","stroke:black;font-family:arial;font-size:8");
				tempXML.SetAttribute("x",((int)(baseP.X+temp*PixelUnitPerX+2)).ToString());
				tempXML.SetAttribute("y",((int)(baseP.Y+10)).ToString());
				tempXML.InnerText = text;
				CoordinateElement.AppendChild(tempXML);

			}
		}	
		float arrowL = 5,arrowA = 3;

		
		g.DrawString("x",fontstyle,Brushes.Black,new PointF(SizeWidth-3*arrowL,baseP.Y-5*arrowA));
			
		tempXML = SVGDoc.CreateElement("text");
		tempXML.SetAttribute("style","stroke:black;font-family:arial;font-size:8");
		tempXML.SetAttribute("x",((int)(SizeWidth-3*arrowL)).ToString());
		tempXML.SetAttribute("y",((int)(baseP.Y-2*arrowA)).ToString());
		tempXML.InnerText = "x";
		CoordinateElement.AppendChild(tempXML);	

		p.Dispose();
		g.Dispose();

		return myBitmap;
	}

	/// <summary>
	/// Picks the label style from UnitType and returns that style's finished bitmap, which the
	/// caller owns and should dispose.
	/// </summary>
	public Bitmap GetCoordinate(int SizeWidth,int SizeHeight,PointF baseP){
	
		// This blank bitmap of the requested size is returned only when UnitType is not 1, 2 or 3.
		// In that case no frame is drawn and SVGDoc keeps whatever the previous call built.
		Bitmap myBitmap =new Bitmap(SizeWidth,SizeHeight);
		if(UnitType==1){
			myBitmap = GetNumberCoordinate(SizeWidth,SizeHeight,baseP);
			return myBitmap;
		}
		if(UnitType==2){
			myBitmap = GetDegreeCoordinate(SizeWidth,SizeHeight,baseP);
			return myBitmap;
		}
		if(UnitType==3){
			myBitmap = GetPiCoordinate(SizeWidth,SizeHeight,baseP);
			return myBitmap;
		}
		return myBitmap;
	}
}
}
