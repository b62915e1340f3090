/*
 * Lays out an inline image named by the node's src attribute, resolved against the document path
 * passed to the constructor. The constructor keeps the file only if it exists, and also reads the
 * align and border attributes. getSize has the graphics layer measure the file. Any failure falls
 * back to a 10x10 box, and print draws a gray rectangle in place of a missing or failing image in
 * both foreground modes.
 */
namespace MathEdit.Layout
{
	using System.Drawing;
	using MathEdit.Node;
	using MathEdit.Graphics;


	/// <summary>
	/// Summary description for CImage.
	/// </summary>
	public class CImage: BCLayout
	{   
		private string m_path = "";
		/// <summary>
		/// Stays middle when align is absent or not one of the five recognized words.
		/// </summary>
		public AM.enum_ImageAlign m_Align = AM.enum_ImageAlign.middle;
		public int m_Border = 0;
		/// <summary>
		/// An empty string means there is no usable image; getSize and print test its length before
		/// touching the file.
		/// </summary>
		private string m_ImageFile = "";
		private System.Drawing.Image m_Image = null;

		/// <summary>
		/// Constructor
		/// </summary>
		public CImage(CNode node, string path, CGraphics g): base(g)
		{
			m_path = path;
			string strSrc = "";
			try
			{
				strSrc = node.getNamedAttribute("src");
				if (strSrc.Length > 0)
				{
					m_ImageFile = CPath_Relative.getAbsolutePath( m_path, strSrc);
					// The file is checked for existence once, here; a missing file clears the
					// path.
					if (! System.IO.File.Exists(m_ImageFile))
					{
						m_ImageFile = "";
					}
				}
			} 
			catch
			{
				m_ImageFile = "";
			}
			if (node.mAttributes != null)
			{
				string align = "";
				string border = "";
				try
				{
					align = node.getNamedAttribute("align");
					border = node.getNamedAttribute("border");
				}
				catch
				{
					align = "";
					border = "";
				}
				if (border.Length > 0)
				{
					try
					{
						// A non-numeric border value yields 0.
						m_Border = System.Convert.ToInt32(border);
					}
					catch
					{
						m_Border = 0;
					}
				}
				if (align.Length > 0)
				{
					try
					{
						// The match is case-sensitive, so "Left" is ignored and middle is kept.
						if (align == "left")
							m_Align = AM.enum_ImageAlign.left;
						else if (align == "middle")
							m_Align = AM.enum_ImageAlign.middle;
						else if (align == "right")
							m_Align = AM.enum_ImageAlign.right;
						else if (align == "top")
							m_Align = AM.enum_ImageAlign.top;
						else if (align == "bottom")
							m_Align = AM.enum_ImageAlign.bottom;
					} 
					catch
					{
					}
				}
			}

			outerBox = new CBox(0, 0, 0);
		}

		// Called when a childNode size is set.
		public override void setChildSize(CNode childNode)
		{
		}

		// Get Size of the Container
		public override void getSize(CNode containerNode)
		{

			try
			{
				if (m_ImageFile.Length >  0)
				{
					try
					{
						// A false result or an exception from MeasureImage gives the 10x10
						// fallback box.
						if (!m_Graphics.MeasureImage(containerNode, m_Border, m_ImageFile))
						{
							outerBox.w = 10;
							outerBox.h = 10;
							outerBox.b = 5;
						}
					}
					catch
					{
						outerBox.w = 10;
						outerBox.h = 10;
						outerBox.b = 5;
					}
				}
				else
				{
					outerBox.w = 10;
					outerBox.h = 10;
					outerBox.b = 5;
				}
				// The baseline is always half the height, so the image is centered vertically on
				// the text line.
				outerBox.b = outerBox.h/2;
			}
			catch
			{
				outerBox.w = 10;
				outerBox.h = 10;
				outerBox.b = 5;
				outerBox.b = outerBox.h/2;
			}
		}

		// Called after the size of the box is known.
		public override void getChildPos(CNode childNode)
		{
		}

		public override void print(CNode node, enum_printMode printMode, Color color)
		{
			if (printMode == enum_printMode.background)
			{
			}
			else if (printMode == enum_printMode.foreground) 
			{
				// The gray rectangle stands in when there is no file or DrawImage throws.
				if (m_ImageFile.Length >  0)
				{
					try
					{
						m_Graphics.DrawImage(node, m_Border, m_ImageFile);
					}
					catch
					{
						m_Graphics.DrawRectangle(node, Color.Gray);
					}
				}
				else
				{
					m_Graphics.DrawRectangle(node, Color.Gray);
				}

			}
			else if (printMode == enum_printMode.background_printer)
			{
			}
			else if (printMode == enum_printMode.foreground_printer)
			{
				if (m_ImageFile.Length >  0)
				{
					try
					{
						m_Graphics.DrawImage(node, m_Border, m_ImageFile);
					}
					catch
					{
						m_Graphics.DrawRectangle(node, Color.Gray);
					}
				}
				else
				{
					m_Graphics.DrawRectangle(node, Color.Gray);
				}

			}

		}
	}
}
