/*
 * Sizes an empty box from the node's width, height and depth attributes and paints only its
 * background. The attribute values are scaled with the font's em height and the screen DPI. It has
 * no children, so the child hooks do nothing, and the foreground pass draws nothing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using AM;
using MathEdit.Node;
using MathEdit.Graphics;

namespace MathEdit.Layout
{
    ///<summary>
	///<p><font face="sans-serif" size="-1"> 
	///Layout for mspace element
	///</font></p>
	/// </summary>
	public class CMSpace : BCLayout
    {
        /// <summary>
        /// Only the double defaults are used: getSize passes them to the attribute reader as
        /// fallback values for width, height and depth.
        /// </summary>
        private int nDefault_Width = 2;
        private double dDefault_Width = 2;
        private int nDefault_Height = 2;
        private double dDefault_Height = 2;
        private int nDefault_Depth = 0;
        private double dDefault_Depth = 0;

        public CMSpace(CGraphics g) : base(g)
        {
            outerBox = new CBox(0,0,0);
        }

        ///<summary>
        /// Berechnet die Größe einer Grafik
        ///</summary>
        public override void getSize(CNode containerNode)
        {
            int depth = 0;
            float dpi = m_Graphics.GetDPI();

            // The em height and the DPI both go to the attribute reader, which uses them to scale
            // the width, height and depth values.
            float emUnit = m_Graphics.GetEMHeight_in_Pixel(containerNode, containerNode.styleAttributes);

            // hole die Attribute aus der Knoten-Klasse
            outerBox.w = CAttributeManager.getAttribute_UnitValue(emUnit, dpi, containerNode, "width", dDefault_Width);
            outerBox.h = CAttributeManager.getAttribute_UnitValue(emUnit, dpi, containerNode, "height", dDefault_Height);
            depth = CAttributeManager.getAttribute_UnitValue(emUnit, dpi, containerNode, "depth", dDefault_Depth);

            // A zero height or width is replaced by 2.
            if(outerBox.h == 0)
                outerBox.h = 2;
            if(outerBox.w == 0)
                outerBox.w =2;

            // The baseline b is measured from the top. Zero depth puts it at half height (h=10
            // gives b=5). A depth within the height puts it that far above the bottom (h=10,
            // depth=3 gives b=7). A depth above the height grows the box by the depth and sets b
            // to 0 (h=10, depth=12 gives h=22, b=0).
            if(depth == 0)
                outerBox.b = (int)(outerBox.h / 2);
            else if(depth > outerBox.h)
            {
                outerBox.h = outerBox.h + depth;
                outerBox.b = 0;
            }
            else
            {
                outerBox.b = outerBox.h - depth;
            }
        }

        ///<summary>
        /// MathML Element hat <b>kind-Element</b> oder Elemente
        ///</summary>
        public override void setChildSize(CNode childNode)
        {
        }

        ///<summary>
        /// 
        ///</summary>
        public override void getChildPos(MathEdit.Node.CNode childNode)
        {
        }

        ///<summary>
        /// 
        ///</summary>
        public override void print(MathEdit.Node.CNode node, enum_printMode printMode, Color color)
        {
            // print background of current box
            if((printMode == enum_printMode.background) || (printMode == enum_printMode.background_printer))
            {
                // Only the background pass paints; the foreground pass leaves the space blank.
                m_Graphics.DrawBackground(node);
            }
        }
    }  // end of class
}  // end of namespace
