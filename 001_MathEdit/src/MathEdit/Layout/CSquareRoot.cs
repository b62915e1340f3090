/*
 * Lays out a radical without an index. setChildSize adds up the children side by side as one row,
 * keeping the largest ascent above the baseline and the largest depth below it. getSize then
 * enlarges that box to make room for the radical sign. getChildPos places the children after the
 * sign, on the shared baseline, and print fills the background or draws the sign. The sign's
 * geometry is kept in fields that getSize computes from the node's line widths and print reads, so
 * getSize has to run before print. The two line helpers give the slopes and intercepts that print
 * uses to intersect the sign's strokes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using MathEdit.Node;
using MathEdit.Graphics;

namespace MathEdit.Layout
{
///<summary>
///<p><font face="sans-serif" size="-1"> 
///Layout for msqrt Element - <b>MathML™ compliant</b>
///</font></p>
///
///<p>
///The msqrt element is used for radical expressions with no explicit index
///</p>
///</summary>
public class CSquareRoot : BCLayout
{
    /// <summary>
    /// Padding before the sign and after the bar. m_RSpace is set in getSize from the very thin
    /// space; m_LSpace is not assigned by any method of this class, so it stays 0.
    /// </summary>
    private int m_LSpace = 0;
    private int m_RSpace = 0;
    private int m_margin_top = 0;
    private int m_margin_left = 0;
    private int m_margin_right = 0;
    /// <summary>
    /// The thin and strong stroke widths in pixels, read per node in getSize. The thin width also
    /// decides which drawing branch print takes.
    /// </summary>
    private int m_line_thickness = 0;
    private int m_line_thickness_strong = 0;
    /// <summary>
    /// Offsets of the sign's corners from its left edge, measured after m_LSpace: p2 is where the
    /// tick ends and the downstroke starts, p3 is the bottom of the V, and p4 is the top of the
    /// upstroke, where the bar begins. m_p4_top is the bar's offset from the top of the box.
    /// </summary>
    private int m_p2_left = 0;
    private int m_p3_left = 0;
    private int m_p4_left = 0;
    private int m_p4_top = 0;

    public CSquareRoot(CGraphics g) : base(g)
    {
        outerBox = new CBox(0,0,0);
    }

    /// <summary>
    /// Called once per child. The widths add up because the children sit in one row.
    /// </summary>
    public override void setChildSize(CNode childNode)
    {
        //AddWidth
        outerBox.w = outerBox.w + childNode.layout.w();

        // The depth below the baseline is taken before the baseline can move, so a taller ascent
        // does not reduce it. Example: a box with b=5, h=8 (depth 3) and a child with b=7, h=9
        // (depth 2) give b=7, depth 3, h=10.
        int depth = outerBox.h - outerBox.b;
        if(childNode.layout.b() > outerBox.b)
        {
            outerBox.b = childNode.layout.b();
        }

        if ((childNode.layout.h() - childNode.layout.b()) > depth)
        {
            depth = childNode.layout.h() - childNode.layout.b();
        }
        outerBox.h = outerBox.b + depth;

        setRowSkip(childNode, true);
    }

    ///<summary>
    /// Berechnet die Größe einer Grafik
    ///</summary>
    public override void getSize(CNode containerNode)
    {
        m_Graphics.GetEMSpace(enumSpace.mediumspace, containerNode, containerNode.styleAttributes);
        // The very thin space, rounded to whole pixels, becomes both the right padding and the
        // right margin.
        float m_RSpaceConvert = m_Graphics.GetEMSpace(enumSpace.verythinspace, containerNode, containerNode.styleAttributes);
        m_Graphics.GetEMSpace(enumSpace.thinspace, containerNode, containerNode.styleAttributes);

        m_RSpace = Convert.ToInt32(System.Math.Round(m_RSpaceConvert));

        m_line_thickness = m_Graphics.getLineHeight(containerNode);
        m_line_thickness_strong = m_Graphics.getLineHeight_Strong(containerNode);

        // The room above the child is three thin widths; the bar is drawn one thin width below the
        // top.
        m_margin_top = 3*m_line_thickness;
        m_p4_top = m_line_thickness;

        m_margin_right = Convert.ToInt32(System.Math.Round(m_RSpaceConvert));
        // A strong width of 1 gives p2=max(2,3)=3, p3=6, p4=9 and a left margin of 10. A strong
        // width of 2 gives 4, 8, 12 and 14.
        m_p2_left = m_line_thickness_strong * 2;
        m_p2_left = System.Math.Max(m_p2_left, 3);
        m_p3_left = 2*m_p2_left;
        m_p4_left = 3*m_p2_left;

        // The left margin reaches one strong width past the top of the upstroke, so the first
        // child starts to the right of the sign.
        m_margin_left = m_p4_left + m_line_thickness_strong;

        // remember and imbed space at the beginning and ending of this layout
        outerBox.w = outerBox.w + m_margin_left + m_margin_right + m_LSpace + m_RSpace;

        // h
        outerBox.h = outerBox.h + m_margin_top;
        // h and b both grow by the top margin, which keeps the depth below the baseline unchanged.
        // Like the width, they add onto the sums from setChildSize, so calling getSize again would
        // add the margins a second time.
        outerBox.b = outerBox.b + m_margin_top;
    }

    ///<summary>
    /// 
    ///</summary>
    public override void getChildPos(CNode childNode)
    {
        //horicontal
        if(childNode.previousSibling != null)
        {
            // Each later child starts at its left sibling's right edge, so siblings have to be
            // positioned in order.
            childNode.layout.x(childNode.previousSibling.layout.x() + childNode.previousSibling.layout.w());
        }
        else //  node
        {
            // The first child starts after the left padding and the sign's margin.
            childNode.layout.x(outerBox.x + m_margin_left + m_LSpace);
        }

        //vertical
        // align nodes along the baseline
        childNode.layout.y( outerBox.y + outerBox.b - childNode.layout.b());
    }

    ///<summary>
    /// 
    ///</summary>
    public override void print(CNode node, enum_printMode printMode, Color color)
    {
        // print background of current box
        if((printMode == enum_printMode.background) || (printMode == enum_printMode.background_printer))
        {
            m_Graphics.DrawBackground(node);
        }
        else if((printMode == enum_printMode.foreground) || (printMode == enum_printMode.foreground_printer))
        {
            // Variablen für Berechungen definieren
            int p1x=0;
            int p1y=0;
            int p2x=0;
            int p2y=0;
            int p3x=0;
            int p3y=0;

            int p4x=0;
            int p4y=0;
            int p5x=0;
            int p5y=0;

            // Farbe des Knotens
            if(node.isColor())
            {
                // A colour set in the node's style overrides the colour passed in.
                color = node.styleAttributes.color;
            }

            // nur bei 1 und größer zeichnen wir ein Sonder-Layout
            // Zeichnung von einem Schraffiertem Gebiet
            if(m_line_thickness > 1)
            {
                // p1-p3 Shortcut
                p1x = (outerBox.x + m_LSpace + m_p2_left-m_line_thickness_strong+1);
                // In the thick branch the whole sign becomes one filled polygon. p1 is the tick's
                // end at half height, moved back by the strong width; p2 is the bottom of the box;
                // p3 is the top of the upstroke, moved in by one thin width.
                p1y = (outerBox.y + (outerBox.h/2));
                p2x = (outerBox.x + m_LSpace + m_p3_left);
                p2y = outerBox.y + outerBox.h;
                p3x = outerBox.x + m_LSpace + m_p4_left+m_line_thickness-1;
                p3y = outerBox.y + m_p4_top+m_line_thickness-1;

                // geradengleichungen berechnen
                double y1,y2,y3;
                // The slope and intercept of the downstroke p1-p2 and of the upstroke p2-p3.
                y1 = geraden_steigung(p1x,p1y,p2x,p2y);
                y2 = geraden_konstante(p1x,p1y,y1);
                y3 = geraden_steigung(p2x,p2y,p3x,p3y);
                double y4 = geraden_konstante(p2x,p2y,y3);

                int p1xx=0;
                int p1yy=0;
                double p1xxx=0;
                double p1yyy=0;
                // Setting y1·x+y2 equal to y3·x+y4 gives x=(y4-y2)/(y1-y3). Both lines pass
                // through p2, so the result is p2 up to rounding; it becomes p5, the inner bottom
                // point.
                p1xxx = (y4 - y2)/(y1 - y3);
                p1yyy = p1xxx * y1 + y2;
                p1xx = Convert.ToInt32(System.Math.Round(p1xxx));
                p1yy = Convert.ToInt32(System.Math.Round(p1yyy));

                p4x = p1x;
                // p4 lies one thin width below p1 and closes the lower edge of the tick.
                p4y = p1y+m_line_thickness-1;
                p5x = p1xx;
                p5y = p1yy;

                // The second intersection is the downstroke shifted right by strong-1 pixels
                // meeting the upstroke through the unshifted top corner. This gives the outer
                // bottom point, which replaces p2.
                y2 = geraden_konstante(p1x+m_line_thickness_strong-1,p1y,y1);
                y4 = geraden_konstante((outerBox.x + m_LSpace + m_p4_left),(outerBox.y + m_p4_top),y3);
                p1xxx = (y4 - y2)/(y1 - y3);
                p1yyy = p1xxx * y1 + y2;
                p1xx = Convert.ToInt32(System.Math.Round(p1xxx));
                p1yy = Convert.ToInt32(System.Math.Round(p1yyy));

                p2x = p1xx;
                p2y = p1yy;
                // p1 moves right by the same amount, so the downstroke is strong pixels wide.
                p1x = p1x+m_line_thickness_strong-1;

                // Umriss des Wurzelzeichens: links beginnend, über den Haken
                // nach rechts oben und auf der Innenseite zurück
                Point[] myPathPolygon = new Point[]
				{
					new Point(outerBox.x+m_LSpace, outerBox.y+(outerBox.h/2)),
					new Point(p1x,p1y),
					new Point(p2x,p2y),
					new Point(outerBox.x+m_LSpace+m_p4_left, outerBox.y+m_p4_top),
					new Point(outerBox.x+outerBox.w-m_RSpace, outerBox.y+m_p4_top),
					new Point(outerBox.x+outerBox.w-m_RSpace, outerBox.y+m_p4_top+m_line_thickness-1),
					new Point(outerBox.x+m_LSpace+m_p4_left+m_line_thickness, outerBox.y+m_p4_top+m_line_thickness-1),
					new Point(p5x,p5y),
					new Point(p4x,p4y),
					new Point(outerBox.x+m_LSpace, outerBox.y+(outerBox.h/2)+m_line_thickness-1),
					new Point(outerBox.x+m_LSpace, outerBox.y+(outerBox.h/2))
				};
                // The outline runs from the tick's left end along the outer edges to the bar's
                // right end, drops one thin width, and comes back along the inner edges through p5
                // and p4.
                m_Graphics.FillPolygon(myPathPolygon, color);
            }
            else
            {
                // In the thin branch the tick is a single line ending just before p2_left, the
                // downstroke is a filled band, and the upstroke and the bar are single lines.
                m_Graphics.DrawLine(outerBox.x+m_LSpace, outerBox.y+(outerBox.h/2),outerBox.x+m_LSpace+m_p2_left-1, outerBox.y+(outerBox.h/2), color); //Parameters: (x1,y1),(x2,y2),color

                // p1-p3 Shortcut
                p1x = (outerBox.x + m_LSpace + m_p2_left-m_line_thickness_strong+1);
                // These are the same points as in the thick branch, except that p3 is not moved in
                // by the line width.
                p1y = (outerBox.y + (outerBox.h/2));
                p2x = (outerBox.x + m_LSpace + m_p3_left);
                p2y = outerBox.y + outerBox.h;
                p3x = outerBox.x + m_LSpace + m_p4_left;
                p3y = outerBox.y + m_p4_top;

                // geradengleichungen berechnen
                double y1,y2,y3;
                y1 = geraden_steigung(p1x,p1y,p2x,p2y);
                y2 = geraden_konstante(p1x,p1y,y1);
                y3 = geraden_steigung(p2x,p2y,p3x,p3y);
                double y4 = geraden_konstante(p2x,p2y,y3);

                int p1xx=0;
                int p1yy=0;
                double p1xxx=0;
                double p1yyy=0;
                // As above, both lines meet at p2, so p5 is the bottom of the downstroke's left
                // edge.
                p1xxx = (y4 - y2)/(y1 - y3);
                p1yyy = p1xxx * y1 + y2;
                p1xx = Convert.ToInt32(System.Math.Round(p1xxx));
                p1yy = Convert.ToInt32(System.Math.Round(p1yyy));

                p4x = p1x;
                p4y = p1y;
                p5x = p1xx;
                p5y = p1yy;

                // The downstroke shifted right by strong-1 pixels gives the band's right edge;
                // where it meets the upstroke line is the band's lower right corner.
                y2 = geraden_konstante(p1x+m_line_thickness_strong-1,p1y,y1);
                p1xxx = (y4 - y2)/(y1 - y3);
                p1yyy = p1xxx * y1 + y2;
                p1xx = Convert.ToInt32(System.Math.Round(p1xxx));
                p1yy = Convert.ToInt32(System.Math.Round(p1yyy));

                // The band's corners are p1 and p2 on the top edge at tick height, p3 and p5 at
                // the bottom, and p4 back at p1.
                p2x = outerBox.x + m_LSpace + m_p2_left;
                p2y = p1y;
                p3x = p1xx;
                p3y = p1yy;

                Point[] myPathPolygon = new Point[]
				{
					new Point((int)p1x,(int)p1y),
					new Point((int)p2x,(int)p2y),
					new Point((int)p3x,(int)p3y),
					new Point((int)p5x,(int)p5y),
					new Point((int)p4x,(int)p4y)
				};
                m_Graphics.FillPolygon(myPathPolygon, color);

                // The upstroke runs from the bottom of the V at p3_left up to the start of the bar
                // at p4_left.
                m_Graphics.DrawLine(outerBox.x+m_LSpace+m_p3_left, outerBox.y+outerBox.h,outerBox.x+m_LSpace+m_p4_left, outerBox.y+m_p4_top, color); //Parameters: (x1,y1),(x2,y2),color

                // The bar runs from the top of the upstroke to the right edge minus m_RSpace.
                m_Graphics.DrawLine(outerBox.x+m_LSpace+m_p4_left, outerBox.y+m_p4_top,outerBox.x+outerBox.w-m_RSpace, outerBox.y+m_p4_top, color); //Parameters: (x1,y1),(x2,y2),color
            }
        }
    }

        ///<summary>
        /// @param x1: x-Position des ersten Punktes
        ///	@param y1: y-Position des ersten Punktes
        ///	@param x2: x-Position des zweiten Punktes
        ///	@param y2: y-Position des zweiten Punktes
        /// @return : Steigung der Geraden
        ///</summary>
        private double geraden_steigung(int x1, int y1, int x2, int y2)
        {
            // The slope (y2-y1)/(x2-x1), computed in double; (0,0) and (3,6) give 2. Equal x
            // values give an infinite or NaN slope rather than an exception.
            double yy1, yy2, yy3;
            yy1 = y2 - y1;
            yy2 = x2 - x1;
            yy3 = yy1 / yy2;
            return yy3;
        }

        ///<summary>
        /// @param x1: x-Position des Punktes
        ///	@param y1: y-Position des Punktes
        ///	@param S : Steigung der Geraden
        /// @return : neu berechneter konstanter y-Wert für die Geradengleichung
        ///</summary>
        private double geraden_konstante(int x1, int y1, double S)
        {
            // The intercept y1-S·x1 of the line with slope S through (x1,y1); with S=2 and the
            // point (3,6) it is 0.
            double yy1, yy2, yy3;
            yy2 = x1;
            yy3 = y1;
            yy1 = yy3 - (S*yy2);
            return yy1;
        }
    }  // end of class
}  // end of namespace
