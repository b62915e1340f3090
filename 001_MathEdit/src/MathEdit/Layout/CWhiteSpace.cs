using System.Drawing;
using System.Windows.Forms;
using MathEdit.Node;
using MathEdit.Graphics;
using MathEdit.Types;

namespace MathEdit.Layout
{
///<summary>
///<p><font face="sans-serif" size="-1"> 
///Layout for white space elements.
///</font></p>
///</summary>
public class CWhiteSpace : BCLayout
{ 
    public CWhiteSpace(CGraphics g) : base(g)
    {
        outerBox = new CBox(0,0,0);
    }
	///<summary>
	/// Berechnet die Größe einer Grafik
	///</summary>
	public override void getSize(CNode containerNode)
	{
		// leerzeichen
		m_Graphics.MeasureString(containerNode, containerNode.styleAttributes, "t");

		// White space is sized as one letter t in the node's style, not from the node's text. A
		// new line then drops to width 0 and keeps only the height.
		if(containerNode.mType.MathML_Type == enumType.s4s_newLine)
			containerNode.layout.w(0);
	}
	
	public override void setChildSize(CNode childNode)
	{
	}
	
	public override void getChildPos(CNode childNode) 
	{
	}
	
	public override void print(MathEdit.Node.CNode node, enum_printMode printMode, Color color)
	{
		// calculate the presentation m_Graphics
		// and print this node
		if(node.bVisible == true)
		{
		    if((printMode == enum_printMode.background) || (printMode == enum_printMode.background_printer) )
		    {
		        // The background is drawn only for nodes whose type is set and marks white space.
		        if((node.mType != null) && (node.isWhiteSpace()))
		        {
		            m_Graphics.DrawBackground(node);
		        }
		    }
			else if((printMode == enum_printMode.foreground) || (printMode == enum_printMode.foreground_printer))
		    {
			    if(node.styleAttributes != null)
			    {
			        // The text is a blank only while it is drawn and is left empty afterwards,
			        // whatever it held before. If DrawString throws, it stays a blank.
			        node.text = " ";
			        m_Graphics.DrawString(node, node.styleAttributes, color);
			        node.text = "";
			    }
		    }
		}
	}
}  // end of class
}  // end of namespace
