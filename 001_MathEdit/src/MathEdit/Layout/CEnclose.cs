/*
 * Lays out an enclosure around a row of children. The children sit side by side on a shared
 * baseline, and the enclosure adds margins on the sides where its notation draws. setChildSize
 * accumulates the content's width, ascent and descent in the nContent fields. getSize measures the
 * normal "X" metrics, reads the enclose attributes, picks margins from the notation and builds the
 * outer box from content plus margins. getChildPos shifts the first child by the left margin.
 * print draws the notation's lines, or otherwise a ")" glyph and a top bar. getChildPos and print
 * both read the attributes, margins and box that getSize sets, so getSize must run first.
 */
using System;
using MathEdit.Node;
using MathEdit.Graphics;
using AM;
using System.Drawing;

namespace MathEdit.Layout
{
	public class CEnclose : BCLayout
	{
		/// <summary>
		/// Read in getSize and used by print to choose what to draw. When it is null, print falls
		/// through to the ")" and bar drawing.
		/// </summary>
		CEncloseAttributes encloseAttributes = null;
		int nNormBase = 0;
		int nNormHeight = 0;
		int nNormWidth = 0;
		/// <summary>
		/// nSmallDist is the inset of every drawn line from the box edge, and nLineHeight is the
		/// stroke thickness used for those lines.
		/// </summary>
		int nSmallDist = 0;
		int nLineHeight = 1;

		
		/// <summary>
		/// Content box accumulated by setChildSize: W is the sum of child widths, B the largest
		/// ascent, DEEP the largest descent, and H = B + DEEP.
		/// </summary>
		int nContent_H = 0;
		int nContent_W = 0;
		int nContent_B = 0;
		int nContent_DEEP = 0;

		/// <summary>
		/// Space between the content and the outer box. getSize sets these per notation; a notation
		/// that sets none of them leaves the values they already hold, which are zero after
		/// construction.
		/// </summary>
		int nContent_Margin_L = 0;
		int nContent_Margin_T = 0;
		int nContent_Margin_R = 0;
		int nContent_Margin_B = 0;

		public CEnclose (CGraphics g) : base (g)
		{
			outerBox = new CBox (0, 0, 0);
		}
		

		public override void setChildSize (CNode childNode)
		{
			nContent_W += childNode.layout.w ();

			if (childNode.layout.b () > nContent_B)
			{
				nContent_B = childNode.layout.b ();
			}
			if (childNode.layout.h () - childNode.layout.b () > nContent_DEEP)
			{
				nContent_DEEP = childNode.layout.h () - childNode.layout.b ();
			}

			setRowSkip (childNode, false);

			nContent_H = nContent_B + nContent_DEEP;

			childNode.bSkip = false;
		}


		/// <summary>
		/// Measures a normal "X" for the container. If measuring throws or gives a non-positive
		/// value, it falls back to height 20, base 16 and width 11, so the margins are never built
		/// on zero sizes.
		/// </summary>
		private void CalcNormSize (CNode containerNode)
		{
			float nDPI = m_Graphics.GetDPI ();
			float emHeight = m_Graphics.GetEMHeight_in_Pixel (containerNode, containerNode.styleAttributes);

			nLineHeight = m_Graphics.getLineHeight (containerNode);

			try
			{
				/*	Wenn der Operator-String nicht gefunden ist,
				 *	dann ist der Wert von der nachfolgenden Methode immer 0
				 */
				nNormBase = m_Graphics.MeasureStringBase (containerNode, containerNode.styleAttributes, "X");
				nNormHeight = m_Graphics.MeasureStringHeight (containerNode, containerNode.styleAttributes, "X");
				nNormWidth = m_Graphics.MeasureStringWidth (containerNode, containerNode.styleAttributes, "X");
			}
			catch
			{
			}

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

			// nSmallDist is 5% of the normal height, rounded to even and at least 1. Height 20
			// gives 1.0, so 1. Height 50 gives 2.5, which rounds to 2. Height 10 gives 0.5, which
			// rounds to 0 and is then raised to 1.
			double d = nNormHeight;
			nSmallDist = Convert.ToInt32 (Math.Round (d * 0.05));
			nSmallDist = Math.Max (nSmallDist, 1);
		}
		
		public override void getSize (CNode containerNode)
		{			
			CalcNormSize (containerNode);

			encloseAttributes = CAttributeManager.readEncloseAttributes (containerNode);

			// With no children, the content takes the size of one "X", so an empty enclosure still
			// has a box.
			if (containerNode.firstChild == null)
			{
				nContent_H = nNormHeight;
				nContent_B = nNormBase;
				nContent_DEEP = nContent_H - nContent_B;

				nContent_W = nNormWidth;
			}

			// Only the first matching branch applies. Null attributes and longdiv reserve room on
			// the left for a ")" glyph plus 4 small distances, and room on top for the bar plus 4
			// small distances. left, top, right and bottom each set a single margin. box sets all
			// four margins, for example 2*1 + 1 = 3 with nSmallDist 1 and line height 1. Strike
			// notations add no margin.
			if (	(encloseAttributes == null)		||
					(encloseAttributes.notation == AM.enum_EncloseNotation.longdiv)	)
			{
				nContent_Margin_L = nSmallDist*4 + m_Graphics.FENCE_get_Width_byText (true, containerNode, ")");
				nContent_Margin_T = nSmallDist*4 + nLineHeight;
				nContent_Margin_R = nSmallDist;
				nContent_Margin_B = nSmallDist;
			}
			else if (	(encloseAttributes == null)			||
						(encloseAttributes.notation == AM.enum_EncloseNotation.left)	)										/*	Left		*/
			{
				nContent_Margin_L = nSmallDist*2 + nLineHeight;
			}
			else if (	(encloseAttributes == null)			||
						(encloseAttributes.notation == AM.enum_EncloseNotation.top)		)									/*	obere Linie	*/
			{
				nContent_Margin_T = nSmallDist*2 + nLineHeight;
			}
			else if (	(encloseAttributes == null)			||
						(encloseAttributes.notation == AM.enum_EncloseNotation.right)	)										/*	Rechte Linie	*/
			{
				nContent_Margin_R = nSmallDist*2 + nLineHeight;
			}
			else if (	(encloseAttributes == null)			||
						(encloseAttributes.notation == AM.enum_EncloseNotation.bottom)	)									/*	Untere Linie	*/
			{
				nContent_Margin_B = nSmallDist*2 + nLineHeight;
			}
			else if (	(encloseAttributes == null)			||	
						(encloseAttributes.notation == AM.enum_EncloseNotation.box)		)						/*	1 umrahmte Box	*/
			{
				nContent_Margin_L = nSmallDist*2 + nLineHeight;
				nContent_Margin_T = nSmallDist*2 + nLineHeight;
				nContent_Margin_R = nSmallDist*2 + nLineHeight;
				nContent_Margin_B = nSmallDist*2 + nLineHeight;
			}

			// The baseline moves down by the top margin. Example: B=16, DEEP=4 and box margins of
			// 3 give h=26, b=19 and deep=7.
			outerBox.w = nContent_W + nContent_Margin_L + nContent_Margin_R;
			outerBox.h = nContent_B + nContent_DEEP + nContent_Margin_T + nContent_Margin_B;
			outerBox.b = nContent_B + nContent_Margin_T;
			outerBox.deep = nContent_DEEP + nContent_Margin_B;
		}


		public override void getChildPos 
			(CNode childNode)
		{
			if (childNode.previousSibling != null)
			{
				childNode.layout.x (childNode.previousSibling.layout.x () + childNode.previousSibling.layout.w ());
			}
			else
			{
				// The first child starts after the left margin and later children abut their
				// previous sibling. Because outerBox.b already includes the top margin, the
				// baselines land below it.
				childNode.layout.x (outerBox.x + nContent_Margin_L);
			}
			childNode.layout.y (outerBox.y + outerBox.b - childNode.layout.b ());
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

				// A color set on the node overrides the color passed in.
				if (node.isColor())
				{
					color = node.styleAttributes.color;
				}

				// Each notation draws with strokes inset by nSmallDist from the box edges.
				// updiagonalstrike runs from bottom-left to top-right and downdiagonalstrike from
				// top-left to bottom-right. The horizontal and vertical strikes run through the
				// middle, using integer halves of h and w. left, top, right and bottom each draw
				// the one matching edge.
				if (	(encloseAttributes != null)			&&	
						(encloseAttributes.notation == AM.enum_EncloseNotation.updiagonalstrike)		)
				{
					/*	Up-Diagonalstrike	*/
					m_Graphics.DrawLine (
										outerBox.x + nSmallDist, 
										outerBox.y + outerBox.h - nSmallDist, 
										outerBox.x + outerBox.w - nSmallDist, 
										outerBox.y + nSmallDist, 
										nLineHeight, color);

				}
				else if (	(encloseAttributes != null)			&&	
							(encloseAttributes.notation == AM.enum_EncloseNotation.downdiagonalstrike)		)
				{
					/*	Down-Diagonalstrike	*/
					m_Graphics.DrawLine (
										outerBox.x + nSmallDist, 
										outerBox.y + nSmallDist, 
										outerBox.x + outerBox.w - nSmallDist, 
										outerBox.y + outerBox.h - nSmallDist, 
										nLineHeight, color);
				}
				else if (	(encloseAttributes != null)			&&	
							(encloseAttributes.notation == AM.enum_EncloseNotation.horizontalstrike)		)
				{
					/*	Horizontaler Strike	*/
					m_Graphics.DrawLine (
										outerBox.x + nSmallDist, 
										outerBox.y + outerBox.h / 2, 
										outerBox.x + outerBox.w - nSmallDist, 
										outerBox.y + outerBox.h / 2, 
										nLineHeight, color);
				}
				else if (	(encloseAttributes != null)			&&	
							(encloseAttributes.notation == AM.enum_EncloseNotation.verticalstrike)		)
				{
					/*	Vertikaler Strike	*/
					m_Graphics.DrawLine (
										outerBox.x + outerBox.w / 2, 
										outerBox.y + nSmallDist, 
										outerBox.x + outerBox.w / 2, 
										outerBox.y + outerBox.h - nSmallDist, 
										nLineHeight, color);
				}
				else if (	(encloseAttributes != null)			&&
							(encloseAttributes.notation ==  AM.enum_EncloseNotation.left)	)
				{
					/*	Left Line	*/
					m_Graphics.DrawLine (
										outerBox.x + nSmallDist, 
										outerBox.y + nSmallDist, 
										outerBox.x + nSmallDist, 
										outerBox.y + outerBox.h - nSmallDist, 
										nLineHeight, color);
				}
				else if (	(encloseAttributes != null)			&&
							(encloseAttributes.notation ==  AM.enum_EncloseNotation.top)	)
				{
					/*	Top Line	*/
					m_Graphics.DrawLine (
										outerBox.x + nSmallDist, 
										outerBox.y + nSmallDist, 
										outerBox.x + outerBox.w - nSmallDist, 
										outerBox.y + nSmallDist, 
										nLineHeight, color);
				}
				else if (	(encloseAttributes != null)			&&
							(encloseAttributes.notation ==  AM.enum_EncloseNotation.right)	)
				{
					/*	Right Line	*/
					m_Graphics.DrawLine (
										outerBox.x + outerBox.w - nSmallDist, 
										outerBox.y + nSmallDist, 
										outerBox.x + outerBox.w - nSmallDist, 
										outerBox.y + outerBox.h - nSmallDist, 
										nLineHeight, color);
				}
				else if (	(encloseAttributes != null)			&&
							(encloseAttributes.notation ==  AM.enum_EncloseNotation.bottom)	)
				{
					/*	Bottom Line	*/
					m_Graphics.DrawLine (
										outerBox.x + nSmallDist, 
										outerBox.y + outerBox.h - nSmallDist, 
										outerBox.x + outerBox.w - nSmallDist, 
										outerBox.y + outerBox.h - nSmallDist, 
										nLineHeight, color);
				}
				else if (	(encloseAttributes != null)			&&
							(encloseAttributes.notation ==  AM.enum_EncloseNotation.box)	)
				{
					/*	ganze umrahmte Box	*/
					m_Graphics.DrawLine (
										outerBox.x + nSmallDist, 
										outerBox.y + nSmallDist, 
										outerBox.x + nSmallDist, 
										outerBox.y + outerBox.h - nSmallDist, 
										nLineHeight, color);

					// Together with the left edge drawn just above, this top edge and the right
					// and bottom edges below draw the same four lines as the single-side
					// notations.
					m_Graphics.DrawLine (
										outerBox.x + nSmallDist, 
										outerBox.y + nSmallDist, 
										outerBox.x + outerBox.w - nSmallDist, 
										outerBox.y + nSmallDist, 
										nLineHeight, color);

					m_Graphics.DrawLine (
										outerBox.x + outerBox.w - nSmallDist, 
										outerBox.y + nSmallDist, 
										outerBox.x + outerBox.w - nSmallDist, 
										outerBox.y + outerBox.h - nSmallDist, 
										nLineHeight, color);

					m_Graphics.DrawLine (
										outerBox.x + nSmallDist, 
										outerBox.y + outerBox.h - nSmallDist, 
										outerBox.x + outerBox.w - nSmallDist, 
										outerBox.y + outerBox.h - nSmallDist, 
										nLineHeight, color);
				}
				else
				{
					// Reached when the attributes are null, the notation is longdiv, or the
					// notation matches no branch above. It draws the ")" glyph that getSize
					// reserved left margin for.
					m_Graphics.FENCE_Draw_byText (node, ")", color);
					// The bar lies along the box's top edge, inside the top margin that getSize
					// reserved. It ends where the right margin begins.
					m_Graphics.DrawLine (
										outerBox.x + nSmallDist, 
										outerBox.y + 0, 
										outerBox.x + outerBox.w - nContent_Margin_R, 
										outerBox.y + 0, 
										nLineHeight, color);
				}
			}
		}
	}
}
