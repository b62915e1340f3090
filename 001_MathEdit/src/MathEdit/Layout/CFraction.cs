/*
 * Lays out a fraction from a numerator at index 0 and a denominator after it. It is either stacked
 * with a horizontal bar or, when bevelled, set side by side with a slanted stroke. At the first
 * child, setChildSize reads the attributes, the line thickness and the normal "X" metrics; for
 * every child it accumulates height and maximum width, or widths and baseline extents when
 * bevelled. getSize adds horizontal margins and, in the stacked form, sets the bar position and
 * the baseline from the numerator's height. getChildPos aligns the children, and print draws the
 * bar or the slanted line. All horizontal padding comes from nNormWidth through MarginDouble,
 * Margin and MarginHalf.
 */
using System;
using System.Drawing;
using MathEdit.Node;
using MathEdit.Graphics;
using AM;

namespace MathEdit.Layout
{
	public class CFraction : BCLayout
	{
		int nFractionLine = 0;
		int nNormBase = 0;
		int nNormHeight = 0;
		int nNormWidth = 0;
		int nSmallDist = 0;
		int nLineHeight = 1;

		CFractionAttributes fractionAttributes = null;
		bool bevelled = false;

		int w1 = 0;
		int w2 = 0;
		int nH1 = 0;
		int nH2 = 0;

		public CFraction (CGraphics g) : base (g)
		{
			outerBox = new CBox (0, 0, 0);
		}

		public override void setChildSize (CNode childNode)
		{
			if (childNode.index == 0)
			{
				float nEMHeight = 0.0f;
				float nDPI = m_Graphics.GetDPI ();
				
				if (childNode.parentNode != null)
				{
					nEMHeight = m_Graphics.GetEMHeight_in_Pixel (childNode.parentNode, childNode.parentNode.styleAttributes);
				}
				else
				{
					nEMHeight = m_Graphics.GetEMHeight_in_Pixel (childNode, childNode.styleAttributes);
				}
				
				fractionAttributes = CAttributeManager.readFractionAttributes (nEMHeight, nDPI, childNode.parentNode);

				nLineHeight = m_Graphics.getLineHeight (childNode.parentNode);
				if (fractionAttributes != null)
				{
					// A thickness above 1, or exactly 0, multiplies the default line height. A
					// thickness of 3 on a default of 1 gives 3, while 0 gives 0, so print draws no
					// bar. A thickness of 1 keeps the default.
					if (fractionAttributes.linethickness > 1 || fractionAttributes.linethickness == 0)
					{
						nLineHeight = fractionAttributes.linethickness * nLineHeight;
					}
				}

				try
				{
					nNormBase = m_Graphics.MeasureStringBase (childNode.parentNode, childNode.parentNode.styleAttributes, "X");
					nNormHeight = m_Graphics.MeasureStringHeight (childNode.parentNode, childNode.parentNode.styleAttributes, "X");
					nNormWidth = m_Graphics.MeasureStringWidth (childNode.parentNode, childNode.parentNode.styleAttributes, "X");
				}
				catch
				{
				}
				// Failed or non-positive measurements fall back to height 20, base 16 and width
				// 11.
				if (nNormHeight <= 0)
				{
					nNormHeight = 20;
				}				
				if (nNormBase <= 0)
				{
					nNormBase = 16;
				}
				if (nNormWidth <= 0)
				{
					nNormWidth = 11;
				}

				double d = nNormHeight;
				// nSmallDist is 5% of the normal height, at least 1, and spaces the bar away from
				// both children.
				nSmallDist = Convert.ToInt32 (Math.Round (d * 0.05));
				nSmallDist = Math.Max (nSmallDist, 1);
			}

			if (fractionAttributes != null)
			{
				if (fractionAttributes.bevelled)
				{
					bevelled = true;
				}
			}

			// Stacked fractions add the children's heights and take the widest child. Bevelled
			// fractions add the widths instead.
			if (!bevelled)
			{
				outerBox.h += childNode.layout.h ();
			}

			if (	(childNode.layout.w () > outerBox.w)	)
			{
				if (!bevelled)
				{
					outerBox.w = childNode.layout.w ();
				}
				else
				{
					outerBox.w += childNode.layout.w ();
				}
			}
			else if (	bevelled	)
			{
				outerBox.w += childNode.layout.w ();
			}
			
			if (!bevelled)
			{
				// nH1 and nH2 feed the bar position in getSize. w1 and w2 below feed the stroke
				// end points in print.
				if (childNode.index == 0)
				{
					nH1 = childNode.layout.h ();
				}
				else
				{
					nH2 = childNode.layout.h ();
				}
			}
			
			if (bevelled)
			{
				if (childNode.index == 0)
				{
					w1 = childNode.layout.w ();
				}
				else
				{
					w2 = childNode.layout.w ();
				}
			}

			if (!bevelled)
			{
				// The numerator's downNode is linked to the denominator, and the denominator's
				// upNode back to the numerator.
				if (	childNode.index == 0	&& 
						childNode.nextSibling != null)
				{
					childNode.downNode = childNode.nextSibling;
					childNode.nextSibling.upNode = childNode;
				}
			}

			if (bevelled)
			{
				// In the bevelled form the box grows to the largest ascent and the largest
				// descent, so both children share one baseline.
				if (childNode.layout.b () > outerBox.b)
				{
					outerBox.h += childNode.layout.b () - outerBox.b;
					outerBox.b = childNode.layout.b ();
				}

				if (childNode.layout.h () - childNode.layout.b () > outerBox.h - outerBox.b)
				{
					outerBox.h += childNode.layout.h () - childNode.layout.b () - (outerBox.h - outerBox.b);
				}

				if (childNode.index == 1)
				{
					// After the second child the width grows by a third of the height, truncated,
					// to make room for the slant: h 30 gives 9.9999999, which becomes 9.
					outerBox.w += (int) (outerBox.h * .33333333);
				}
			}

			setRowSkip (childNode, true);
		}

		public override void getSize (CNode containerNode)
		{
			// A stroke thicker than 1 pixel needs that many extra pixels of width in the bevelled
			// form.
			if (nLineHeight > 1 && bevelled)
			{
				outerBox.w += nLineHeight;
			}
			outerBox.w += MarginDouble;

			if (!bevelled)
			{
				// Example: nH1=20, nH2=18, nSmallDist=1 and line height 1 give h=43. dle=5, half
				// of it (2.5) rounds to even, giving 2, so the bar sits at 22 and the baseline at
				// 22 plus the shift.
				outerBox.h = nH1 + nH2 + 4 * nSmallDist + nLineHeight;
			}

			if (!bevelled)
			{
				double dle = 4 * nSmallDist + nLineHeight;
				double d = ((double)dle) * 0.5D;
				nFractionLine = nH1 + (int) Math.Round (d);

				int nShift = 0;
				nShift = m_Graphics.get_BaseLine_Shift (containerNode);

				outerBox.b = nFractionLine + nShift;
			}
		}

		public override void getChildPos (CNode childNode)
		{
			if (!bevelled)
			{
				// In the stacked form the numerator's top is at the box top and the denominator's
				// bottom at the box bottom. Left and right alignment inset the child by Margin;
				// anything else centers it.
				if (childNode.previousSibling == null)
				{
					childNode.layout.y (outerBox.y);

					if (fractionAttributes != null)
					{
						if (fractionAttributes.numalign == 
							enum_fracalign.left)
						{
							childNode.layout.x (outerBox.x + Margin);
						}
						else if (fractionAttributes.numalign == 
							enum_fracalign.right)
						{
							childNode.layout.x (outerBox.x + outerBox.w - childNode.layout.w () - Margin);
						}
						else
						{
							childNode.layout.x (outerBox.x + (outerBox.w - childNode.layout.w ()) / 2);
						}
					}
					else
					{
						childNode.layout.x (outerBox.x + (outerBox.w - childNode.layout.w ()) / 2);
					}

					return;
				}
				
				childNode.layout.y (outerBox.y + outerBox.h - childNode.layout.h ());

				if (fractionAttributes != null)
				{
					if (fractionAttributes.denomalign == 
						enum_fracalign.left)
					{
						childNode.layout.x (outerBox.x + Margin);
					}
					else if (fractionAttributes.denomalign == 
						enum_fracalign.right)
					{
						childNode.layout.x (outerBox.x + outerBox.w - childNode.layout.w () - Margin);
					}
					else
					{
						childNode.layout.x (outerBox.x + (outerBox.w - childNode.layout.w ()) / 2);
					}
				}
				else
				{
					childNode.layout.x (outerBox.x + (outerBox.w - childNode.layout.w ()) / 2);
				}
			}
			else
			{
				if (childNode.index == 0)
				{
					// In the bevelled form the numerator starts Margin from the left and the
					// denominator ends Margin from the right, both on the shared baseline.
					childNode.layout.x (outerBox.x + Margin);
					childNode.layout.y (outerBox.y + outerBox.b - childNode.layout.b ());
				}
				else
				{
					childNode.layout.x (outerBox.x + outerBox.w - childNode.layout.w () - Margin);
					childNode.layout.y (outerBox.y + outerBox.b - childNode.layout.b ());
				}
			}
		}

		public override void print (	CNode node, 
										enum_printMode printMode, 
										System.Drawing.Color color) 
		{
			if ((printMode == enum_printMode.background) || 
				(printMode == enum_printMode.background_printer) )
			{
				m_Graphics.DrawBackground (node);
			}
			else if ((printMode == enum_printMode.perfect) || 
				(printMode == enum_printMode.foreground_printer) )
			{
				if (Debug.CDebug.bDebug) 
				{
					m_Graphics.DrawRectangle (node);
					m_Graphics.DrawLineStrong (node.layout.x () - 2, node.layout.y () + node.layout.b (), 
						node.layout.x (), node.layout.y () + node.layout.b ());
				}

				try
				{
					if (node.isColor())
					{
						color = node.styleAttributes.color;
					}
				}
				catch
				{
				}

				if (fractionAttributes != null)
				{
					if (bevelled)
					{
						// The slant is drawn as nLineHeight parallel 1-pixel lines, each shifted
						// one pixel right. They run from low after the numerator to high before
						// the denominator, inset vertically by 3*nSmallDist.
						for (int n = 0; n < nLineHeight; n++)
						{
							m_Graphics.DrawLine (
								outerBox.x + w1 + nSmallDist + n + Margin, 
								outerBox.y + outerBox.h - 3 * nSmallDist, 
								
								outerBox.x + outerBox.w - w2 - nSmallDist - nLineHeight + n - Margin, 
								outerBox.y + 3 * nSmallDist, 
								
								1, color);
						}
					}
					else
					{
						// The bar spans the box minus MarginHalf on each side, at nFractionLine.
						// It is skipped when the thickness is 0.
						if (nLineHeight > 0)
						{
							m_Graphics.DrawLine (
								outerBox.x + MarginHalf, 
								outerBox.y + nFractionLine, 
								
								outerBox.x + outerBox.w - MarginHalf, 
								outerBox.y + nFractionLine, 
								
								nLineHeight, color);
						}
					}
				}
				else
				{
					if (nLineHeight > 0)
					{
						m_Graphics.DrawLine (
							outerBox.x + MarginHalf, 
							outerBox.y + nFractionLine, 
							
							outerBox.x + outerBox.w - MarginHalf, 
							outerBox.y + nFractionLine, 
							
							nLineHeight, color);
					}
				}
			}
		}

		/*	der doublierte Margin von der linke und der rechte Seite	*/
		private int MarginDouble
		{
			get 
			{
				int nMarginFraction = 0;

				try
				{
					// nNormWidth 11 gives 5 in the bevelled form, 3 with no bar, and 11 otherwise,
					// using integer division.
					if (	(fractionAttributes != null)			&&	
							(fractionAttributes.bevelled)			)
					{
						nMarginFraction = nNormWidth / 2;
					}
					else if (nLineHeight == 0)
					{
						nMarginFraction = nNormWidth / 3;
					}
					else
					{
						nMarginFraction = nNormWidth;
					}
				}
				catch
				{
				}
				return nMarginFraction;
			}
		}

		private int Margin
		{
			get
			{
				int nMarginFraction = 0;

				try
				{
					// Half of MarginDouble: 11 gives 5 per side.
					nMarginFraction = MarginDouble / 2;
				}
				catch
				{
				}

				return nMarginFraction;
			}
		}

		private int MarginHalf
		{
			get
			{
				int nMarginFraction = 0;

				try
				{
					// A quarter of MarginDouble, so 11 gives 2. print insets the bar by this much
					// on each side.
					nMarginFraction = MarginDouble / 4;
				}
				catch
				{
				}

				return nMarginFraction;
			}
		}
	}
}
