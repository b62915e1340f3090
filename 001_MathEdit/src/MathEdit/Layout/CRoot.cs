using System;
using System.Drawing;
using MathEdit.Node;
using MathEdit.Graphics;

namespace MathEdit.Layout
{
    ///<summary>
	///<p><font face="sans-serif" size="-1"> 
	///Layout for mroot element - <b>MathML™ compliant</b>
	///</font></p>
	///<p>
	///Literature: The MathML Handbook / published by Charles River Media, Inc. <br>
	///</p>
	///</summary>
	public class CRoot : BCLayout
	{
		/// <summary>
		/// This is the index overhang left of the sign's bend. It is added to every x of the sign
		/// and the base.
		/// </summary>
		private int index_w = 0;
		/// <summary>
		/// This is the height the index adds above the sign. It is added to every y of the sign.
		/// </summary>
		private int index_h = 0;
		/// <summary>
		/// This is the base height plus the top margin. After getSize, outerBox.h = index_h +
		/// base_h.
		/// </summary>
		private int base_h = 0;

		private int m_LSpace = 0;
		private int m_RSpace = 0;
		private int m_margin_top = 0;
		private int m_margin_left = 0;
		private int m_margin_right = 0;
		private int m_line_thickness = 0;
		private int m_line_thickness_strong = 0;
		private int m_p2_left = 0;
		private int m_p3_left = 0;
		private int m_p4_left = 0;
		private int m_p4_top = 0;

		public CRoot(CGraphics g) : base(g)
		{
			outerBox = new CBox(0, 0, 0);

		}

		///<summary>
		/// MathML Element hat <b>kind-Elemente</b>
		///</summary>
		public override void setChildSize(CNode childNode)
		{

			// Child 0 is the base and resets the index values, so it must be processed before
			// child 1.
			if (childNode.index == 0)
			{   //Index=0: element to render
				index_w = 0;
				index_h = 0;
				base_h = 0;

				// The width is set, not added, so the box holds just the base before the sign is
				// added.
				outerBox.w = childNode.layout.w();

				if (childNode.layout.b() > outerBox.b)
				{
					outerBox.b = childNode.layout.b();
				}

				if ((childNode.layout.h() - childNode.layout.b()) > (outerBox.h - outerBox.b))
				{
					outerBox.h = outerBox.b + (childNode.layout.h() - childNode.layout.b());
				}
			}
			else if (childNode.index == 1)
			{   //Index=1: index element to render in the left

				// This links index and base for up and down navigation.
				if (childNode.previousSibling != null)
				{
					childNode.downNode = childNode.previousSibling;
					childNode.previousSibling.upNode = childNode;
				}

				//Increasing the total height by the height of the base element (as this will be render for elements that
				//have greater height than the index element too).
				//Setting the height being greater due to the render height of the index element.
				base_h = outerBox.h;   //Height of base element

				//Setting the width being greater due to the render width of the index element.
				if (childNode.layout.w() > m_p2_left)  //p2_left is the start of the bend of the root symbol
				{
					// m_p2_left and m_line_thickness come from the last getSize call and are 0
					// before it. An index wider than p2_left pushes everything right by the
					// excess: p2_left=3 and width 10 give index_w=7.
					outerBox.w = outerBox.w + (childNode.layout.w() - m_p2_left);
					index_w = (childNode.layout.w() - m_p2_left);
				}


				// The index plus two line thicknesses must fit in the base's upper half, and the
				// excess goes on top. For example, base h=20, index h=12 and thickness 1 give
				// index_h=4, h=24.
				if ((childNode.layout.h() + (2 * m_line_thickness)) > (outerBox.h / 2))
				{
					index_h = (childNode.layout.h() + (2 * m_line_thickness)) - (outerBox.h / 2);
					outerBox.h = outerBox.h + index_h;
				}
			}
			setRowSkip(childNode, true);
		}

		///<summary>
		/// Initializes the outer dimensions of this mroot element.
		/// Note: The space occupied by the root symbol has to be added here.
		///</summary>
		public override void getSize(CNode containerNode)
		{
			// This runs after both children, since the margins go onto their box and use index_h
			// and base_h.
			float left = m_Graphics.GetEMSpace(enumSpace.mediumspace, containerNode, containerNode.styleAttributes);
			float right = m_Graphics.GetEMSpace(enumSpace.verythinspace, containerNode, containerNode.styleAttributes);

			// Math.Round rounds halves to even, so 2.5 gives 2. Both m_LSpace and m_RSpace come
			// from the medium space.
			m_LSpace = Convert.ToInt32(System.Math.Round(left));
			m_RSpace = Convert.ToInt32(System.Math.Round(left));

			m_line_thickness = m_Graphics.getLineHeight(containerNode);
			m_line_thickness_strong = m_Graphics.getLineHeight_Strong(containerNode);

			m_margin_top = 3 * m_line_thickness;

			m_margin_right = Convert.ToInt32(System.Math.Round(right));
			m_p4_top = m_line_thickness;
			m_p2_left = m_line_thickness_strong * 2;
			m_p2_left = System.Math.Max(m_p2_left, 3);
			m_p3_left = 2 * m_p2_left;
			m_p4_left = 3 * m_p2_left;

			m_margin_left = m_p4_left + m_line_thickness_strong;

			// remember and imbed space at the beginning and ending of this layout
			outerBox.w = outerBox.w + m_margin_left + m_margin_right + m_LSpace + m_RSpace;

			// base_h also gets the top margin, so the sign spans the base plus margin.
			outerBox.h = outerBox.h + m_margin_top;
			base_h = base_h + m_margin_top;
			// The baseline drops by the index overhang and the margin, so b=15, index_h=4 and
			// margin 3 give 22.
			outerBox.b = outerBox.b + index_h + m_margin_top;
		}

		///<summary>
		///</summary>
		public override void getChildPos(CNode childNode)
		{
			if (childNode.index == 0)   //Index=0: element to render in the right
			{
				// The base starts after the left space, the index overhang and the sign.
				childNode.layout.x((outerBox.x + m_LSpace + index_w + m_margin_left));
				childNode.layout.y((outerBox.y + outerBox.b - childNode.layout.b()));  //The bottom of all elements is aligned at the baseline
			}
			else if (childNode.index == 1)   //Index=1: index element that is rendered in the left
			{
				// The index sits at the left edge, with its bottom two line thicknesses above the
				// sign's mid-height. For example, h=27, base_h=23, index height 12 and thickness 1
				// put its top at y+27-11-12-2 = y+2.
				childNode.layout.x((outerBox.x + m_LSpace));
				//Vertical alignment of the index element (- example: the y-coordinates of the centre line of the base element)
				childNode.layout.y((outerBox.y + outerBox.h - base_h / 2 - childNode.layout.h() - (2 * m_line_thickness)));
			}
		}

		///<summary>
		/// 
		///</summary>
		public override void print(CNode node, enum_printMode printMode, System.Drawing.Color color)
		{
			//print background of current box
			if ((printMode == enum_printMode.background) || (printMode == enum_printMode.background_printer))
			{
				m_Graphics.DrawBackground(node);
			}
			else if ((printMode == enum_printMode.foreground) || (printMode == enum_printMode.foreground_printer))
			{   //Definition of the variables for calculation

				int p1x;
				int p1y;
				int p2x;
				int p2y;
				int p3x;
				int p3y;
				int p4x;
				int p4y;
				int p5x;
				int p5y;

				// Farbe des Knotens
				if (node.isColor())
				{
					color = node.styleAttributes.color;
				}

				// nur bei 1 und größer zeichnen wir ein Sonder-Layout
				// Zeichnung von einem Schraffiertem Gebiet
				if (m_line_thickness > 1)
				{
					p1x = (outerBox.x + m_LSpace + index_w + m_p2_left - m_line_thickness_strong + 1);
					// This is the square-root outline moved right by index_w and down by index_h,
					// with the lead-in at half of base_h.
					p1y = (outerBox.y + (index_h + (base_h / 2)));
					p2x = (outerBox.x + m_LSpace + index_w + m_p3_left);
					// The box bottom equals y + index_h + base_h, the sign's lower end.
					p2y = outerBox.y + outerBox.h;
					p3x = outerBox.x + m_LSpace + index_w + m_p4_left + m_line_thickness - 1;
					p3y = outerBox.y + index_h + m_p4_top + m_line_thickness - 1;

					//Calculation of line equations
					double y1, y2, y3;
					y1 = geraden_steigung(p1x, p1y, p2x, p2y);   //Gradient 1
					y2 = geraden_konstante(p1x, p1y, y1); //Odinate Section
					y3 = geraden_steigung(p2x, p2y, p3x, p3y);   //Gradient 2
					double y4 = geraden_konstante(p2x, p2y, y3);

					//Calculating the coordinates of the intersection
					int p1xx;
					int p1yy;
					double p1xxx;
					double p1yyy;
					// Both lines pass through p2, so this crossing is p2 up to rounding and
					// becomes the outer tip p5. y1 != y3 holds while p2 lies below p1 and the bar.
					p1xxx = (y4 - y2) / (y1 - y3);  //x-coordinate
					p1yyy = p1xxx * y1 + y2; //y-coordinate
					p1xx = Convert.ToInt32(System.Math.Round(p1xxx));  //x-coordinate of the intersection point
					p1yy = Convert.ToInt32(System.Math.Round(p1yyy));  //y-coordinate of the intersection point

					p4x = p1x;
					p4y = p1y + m_line_thickness - 1;
					p5x = p1xx;
					p5y = p1yy;

					//Calculating the width of the hatching
					y2 = geraden_konstante(p1x + m_line_thickness_strong - 1, p1y, y1);
					// The up stroke is shifted through the inner top corner, and its crossing with
					// the shifted down stroke is the inner bottom point.
					y4 = geraden_konstante(outerBox.x + m_LSpace + index_w + m_p4_left, outerBox.y + index_h + m_p4_top, y3);
					p1xxx = (y4 - y2) / (y1 - y3);
					p1yyy = p1xxx * y1 + y2;
					p1xx = Convert.ToInt32(System.Math.Round(p1xxx));
					p1yy = Convert.ToInt32(System.Math.Round(p1yyy));

					p2x = p1xx;
					p2y = p1yy;
					p1x = p1x + m_line_thickness_strong - 1;

					//Outline of the root symbol: starting at the left, over the bend to the upper right and back along the inner side
					Point[] myPathPolygon = new Point[]
					{
						new Point(outerBox.x+m_LSpace+index_w, outerBox.y+index_h+(base_h/2)),
						new Point(p1x,p1y),
						new Point(p2x,p2y),
						new Point(outerBox.x+m_LSpace+index_w+m_p4_left, outerBox.y+index_h+m_p4_top),
						new Point(outerBox.x+outerBox.w-m_RSpace, outerBox.y+index_h+m_p4_top),
						new Point(outerBox.x+outerBox.w-m_RSpace, outerBox.y+index_h+m_p4_top+m_line_thickness-1),
						new Point(outerBox.x+m_LSpace+index_w+m_p4_left+m_line_thickness, outerBox.y+index_h+m_p4_top+m_line_thickness-1),
						new Point(p5x,p5y),
						new Point(p4x,p4y),
						new Point(outerBox.x+m_LSpace+index_w, outerBox.y+index_h+(base_h/2)+m_line_thickness-1),
						new Point(outerBox.x+m_LSpace+index_w, outerBox.y+index_h+(base_h/2))
					};
					m_Graphics.FillPolygon(myPathPolygon, color);

				}
				else
				{
					//Start the root symbol (start with the horizontal, then go downwards, upwards and finally to the right).
					m_Graphics.DrawLine(outerBox.x + m_LSpace + index_w, outerBox.y + index_h + (base_h / 2), outerBox.x + m_LSpace + index_w + m_p2_left - 1, outerBox.y + index_h + (base_h / 2), color); //Parameters: (x1,y1),(x2,y2),color

					// With thin lines, only the down stroke is a filled polygon; the lead-in,
					// rising stroke and bar are lines.
					p1x = (outerBox.x + m_LSpace + index_w + m_p2_left - m_line_thickness_strong + 1);
					p1y = (outerBox.y + index_h + (base_h / 2));
					p2x = (outerBox.x + m_LSpace + index_w + m_p3_left);
					p2y = outerBox.y + index_h + base_h;
					p3x = outerBox.x + m_LSpace + index_w + m_p4_left;
					p3y = outerBox.y + index_h + m_p4_top;

					//Calculation of line equations
					double y1, y2, y3;
					y1 = geraden_steigung(p1x, p1y, p2x, p2y);   //Gradient 1
					y2 = geraden_konstante(p1x, p1y, y1); //Ordinate Section
					y3 = geraden_steigung(p2x, p2y, p3x, p3y);   //Gradient 2
					double y4 = geraden_konstante(p2x, p2y, y3);

					//Calculating the coordinates of the intersection
					int p1xx;
					int p1yy;
					double p1xxx;
					double p1yyy;
					p1xxx = (y4 - y2) / (y1 - y3);  //x-coordinate
					p1yyy = p1xxx * y1 + y2; //y-coordinate
					p1xx = Convert.ToInt32(System.Math.Round(p1xxx));  //x-coordinate of the intersection point
					p1yy = Convert.ToInt32(System.Math.Round(p1yyy));  //y-coordinate of the intersection point

					p4x = p1x;
					p4y = p1y;
					p5x = p1xx;
					p5y = p1yy;

					y2 = geraden_konstante(p1x + m_line_thickness_strong - 1, p1y, y1);
					p1xxx = (y4 - y2) / (y1 - y3);
					p1yyy = p1xxx * y1 + y2;
					p1xx = Convert.ToInt32(System.Math.Round(p1xxx));
					p1yy = Convert.ToInt32(System.Math.Round(p1yyy));

					p2x = outerBox.x + m_LSpace + index_w + m_p2_left;
					p2y = p1y;
					p3x = p1xx;
					p3y = p1yy;
					//Start the 'remaining' part of the square root symbol (downwards, upwards, horizontal to the right)
					Point[] myPathPolygon = new Point[]
					{
						new Point((int)p1x,(int)p1y),
						new Point((int)p2x,(int)p2y),
						new Point((int)p3x,(int)p3y),
						new Point((int)p5x,(int)p5y),
						new Point((int)p4x,(int)p4y)
					};
					m_Graphics.FillPolygon(myPathPolygon, color);

					// This draws the rising stroke from the bottom tip to the top corner, then the
					// bar to the right edge less m_RSpace.
					m_Graphics.DrawLine(outerBox.x + m_LSpace + index_w + m_p3_left, outerBox.y + index_h + base_h, outerBox.x + index_w + m_LSpace + m_p4_left, outerBox.y + index_h + m_p4_top, color); //Parameters: (x1,y1),(x2,y2),color
					m_Graphics.DrawLine(outerBox.x + index_w + m_LSpace + m_p4_left, outerBox.y + index_h + m_p4_top, outerBox.x + outerBox.w - m_RSpace, outerBox.y + index_h + m_p4_top, color); //Parameters: (x1,y1),(x2,y2),color
				}
			}
		}

		///<summary>
		///Calculation of the line gradient
		///</summary>
		///<param name="x1" type="double">
		///x-coordinate of the first point
		///</param>
		///<param name="y1" type="double">
		///y-coordinate of the first point
		///</param>
		///<param name="x2" type="double">
		///x-coordinate of the second point
		///</param>
		///<param name="y2" type="double">
		///y-coordinate of the second point
		///</param>
		///<returns>gradient of the line(value of type double)</returns>
		private double geraden_steigung(int x1, int y1, int x2, int y2)
		{
			// The slope is computed in double, so equal x gives infinity or NaN rather than an
			// exception. For example, (0,0) to (4,8) gives 2.
			double yy1 = 0;   //Numerator
			double yy2 = 0;   //Denominator
			double yy3 = 0;   //Result of the division

			yy1 = y2 - y1;
			yy2 = x2 - x1;
			yy3 = yy1 / yy2;
			return yy3;
		}

		///<summary>
		///Calculation of the y-intersection
		///</summary>
		///<param name="x1" type="double">
		///x-coordinate of the first point
		///</param>
		///<param name="y1" type="double">
		///y-coordinate of the first point
		///</param>
		///<param name="S" type="double">
		///gradient of line S
		///</param>
		///<returns>
		///the new calculated y-coordinate
		///</returns>
		private double geraden_konstante(int x1, int y1, double S)
		{
			// This is the intercept c of y = S*x + c: point (2,5) with S=2 gives 1.
			double yy1 = 0;
			double yy2 = 0;
			double yy3 = 0;

			yy2 = x1;
			yy3 = y1;
			yy1 = yy3 - (S * yy2);
			return yy1;
		}

	} // end of class
}  // end of namespace
