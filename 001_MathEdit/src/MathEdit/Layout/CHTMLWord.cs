using System.Drawing;
using System.Windows.Forms;

using MathEdit.Types;
using MathEdit.Node;
using MathEdit.Graphics;

namespace MathEdit.Layout
{
    ///<summary>
	///<p><font face="sans-serif" size="-1"> 
	///CHTMLWord: Layout
	///</font></p>
	/// </summary>
    public class CHTMLWord : BCLayout
    {
        public AM.CStyleAttributes styleAttributes = null;
        private bool bReference = false;

        /// <summary>
        /// The box starts at zero, so setChildSize only ever grows it from nothing.
        /// </summary>
        public CHTMLWord(CGraphics g) : base(g)
        {
            outerBox = new CBox(0,0,0);
        }

        ///<summary>
        /// Berechnet die Größe einer Grafik
        ///</summary>
        public override void getSize(CNode containerNode)
        {
            // error, dieses Layout wird für token verwendet,
            // die kein text-element, also auch keine childnodes enthalten, html-word!
            //
            if(containerNode.childCount > 0)
                return;

            // A word with children keeps the box its children built. Otherwise, non-empty text is
            // measured in the node's own style, and outerBox is not written on that path.
            if((containerNode.text != null) && (containerNode.text.Length > 0))
            {
                // berechne die Größe des Containers
                m_Graphics.MeasureString(containerNode, containerNode.styleAttributes);
            }
            else
            {
                 // leeres element
                outerBox.h = 15;
                // Empty text still gets a 15 by 15 box with the baseline 10 from the top, so it
                // keeps a place on the line.
                outerBox.w = 15;
                outerBox.b = 10;
            }
        }

        ///<summary>
        /// MathML Element hat kind-Elemente
        ///</summary>
        public override void setChildSize(CNode childNode)
        {
            // wird nur verwendet, wenn das word-Element
            // ein oder mehrere kind-Elemente haben sollte
            
            // alle Nodes bilden zusammen die outerbox (= w() + h() + b() )
            // AddWidth
            outerBox.w = outerBox.w + childNode.layout.w();

            // calculate the Baseline Values
            if(childNode.layout.b() > outerBox.b)
            {
                // b o x
                outerBox.h += childNode.layout.b() - outerBox.b;
                outerBox.b = childNode.layout.b();
            }

            // calculate the total height
            if ((childNode.layout.h() - childNode.layout.b()) > (outerBox.h - outerBox.b))
            {
                // The baseline is raised first, so the height is ascent plus the deepest part
                // below it. For example, box b=10, h=15 and child b=8, h=20 give h = 10 + 12 = 22.
                outerBox.h = outerBox.b + (childNode.layout.h() - childNode.layout.b());
            }
        } 

        /// <summary>
        /// 
        /// </summary>
        /// <param name="childNode"></param>
        public override void getChildPos(CNode childNode)
        {
            // wird nur verwendet, wenn das word-Element
            // ein oder mehrere kind-Elemente haben sollte
            
            //  horicontal
            if (childNode.previousSibling != null)
            {
                // Children run left to right, each starting at its predecessor's right edge, so
                // the previous sibling must already be positioned.
                childNode.layout.x(childNode.previousSibling.layout.x() + childNode.previousSibling.layout.w());
            }
            else
            {
                childNode.layout.x(outerBox.x);
            }
            // align nodes along the baseline
            childNode.layout.y( outerBox.y + outerBox.b - childNode.layout.b() );
        }

        ///<summary>
        /// 
        ///</summary>
        public override void print(MathEdit.Node.CNode node, enum_printMode printMode, Color color)
        {
            //
            if(node.bVisible)
            {
                //
                if((node.text != null) && (node.text.Length > 0))
                {
                    // print background of current box
                    if((printMode == enum_printMode.background) || ( printMode == enum_printMode.background_printer ))
                    {
                        // Nothing is drawn for empty text, not even the background.
                        m_Graphics.DrawBackground(node);
                    }
                    // print current box
                    else if( (printMode == enum_printMode.foreground) || (printMode == enum_printMode.foreground_printer) )
                    {
                        if(node.bVisible)
                        {
                            // Only the foreground pass draws the text, in the passed color.
                            m_Graphics.DrawString(node, node.styleAttributes, color);
                        }
                    }
                }
            }
        }
    }
}
