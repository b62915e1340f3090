/*
 * Lays out a fenced group: children side by side on a shared baseline, with separator characters
 * between them and opening and closing fence glyphs at the ends. At the first child, setChildSize
 * reads the fenced attributes and the separator spacing. For each child it then adds the child's
 * width, plus a separator width before every child after the first, and tracks ascent and descent.
 * For bracket-like fences, getSize makes the box symmetric around an axis shifted from the
 * baseline, then adds the open and close glyph widths. getChildPos and print use the same
 * separator widths, so the drawn separators fill the gaps reserved during layout.
 */
using System;
using System.Drawing;
using MathEdit.Node;
using MathEdit.Graphics;
using AM;

namespace MathEdit.Layout
{
	public class CFenced : BCLayout
	{
		AM.CFencedAttributes fencedAttributes = null;		/*	die Klammerattribute			*/
		int openW = 0;									/*	die Breite der öffnenden Klammer	*/
		int closeW = 0;									/*	die Breite der schließenden Klammer	*/

		int m_SepDist = 0;								/*	Abstand zwischen 2 Argumenten		*/
		int m_nNormBase = 0;							/*	die normale unterste Linie eines Buchstabens	*/
		bool bFence_Operator = false;					/*	Handelt es sich um einen Klammer-Operator	*/

		public CFenced (CGraphics g) : base (g)
		{
			outerBox = new CBox (0, 0, 0);
		}

		public override void setChildSize (CNode childNode)
		{
			// At the first child the state is rebuilt from the parent. The fence flag is set when
			// the open or close string is a bracket according to IsFenceOperator, or when no
			// attributes exist.
			if (childNode.index == 0)
			{
				bFence_Operator = false;

				fencedAttributes = CAttributeManager.readFencedAttributes (childNode.parentNode);
				if (	(fencedAttributes != null)		)
				{
					if (	IsFenceOperator (fencedAttributes.open)  || 
							IsFenceOperator (fencedAttributes.close)		)
					{
						bFence_Operator = true;
					}
				}
				else
				{
					/*	bedeutet rundes Klammern	*/
					bFence_Operator = true;
				}

				m_nNormBase = m_Graphics.MeasureStringBase (childNode.parentNode, childNode.parentNode.styleAttributes, "X");

				double d = m_nNormBase;
				double f = 0.4;
				// The separator spacing is 40% of the normal base: base 16 gives 6.4, which rounds
				// to 6.
				m_SepDist = (int) Math.Round (d * f);
			}

			// Example: children 10, 12 and 8 wide with separator width 9 give 10 + 9 + 12 + 9 + 8
			// = 48.
			outerBox.w += childNode.layout.w ();
			
			if (childNode.previousSibling != null)
			{
				outerBox.w += getSeparatorWidth (childNode);
			}

			if (childNode.layout.b () > outerBox.b)
			{
				outerBox.b = childNode.layout.b ();
			}
			if (childNode.layout.h () - childNode.layout.b () > outerBox.deep)
			{
				outerBox.deep = childNode.layout.h () - childNode.layout.b ();
			}

			outerBox.h = outerBox.b + outerBox.deep;

			setRowSkip (childNode, true);
		}

		public override void getSize (CNode containerNode)
		{
			m_Graphics.TINY (containerNode, containerNode.styleAttributes);

			/*	wenigstens eine Attribute	*/
			if (fencedAttributes == null)
			{
				fencedAttributes = new CFencedAttributes();
			}

			if (containerNode.childCount == 0)
			{
				/*	normale Größe messen	*/
				m_Graphics.MeasureString (containerNode, containerNode.styleAttributes, "X");
			}
			else if (bFence_Operator)
			{
				// The base is still 0 here if setChildSize never reached a first child.
				if (m_nNormBase == 0)
				{
					m_nNormBase = m_Graphics.MeasureStringBase (containerNode, containerNode.styleAttributes, "X");
				}

				int nShiftStretchHeight = m_Graphics.get_BaseLine_Shift (containerNode);
				int nStretchHeight = 0;
				// The box becomes symmetric about an axis nShiftStretchHeight above the baseline.
				// Example: deep=4, b=16, shift=3 gives max(7, 13) = 13, so h=26 and b=16. The half
				// below the axis (13) still covers the content's descent plus the shift (7).
				nStretchHeight = 2 * Math.Max (outerBox.deep + nShiftStretchHeight, outerBox.b - nShiftStretchHeight);

				outerBox.h = nStretchHeight;
				outerBox.b = outerBox.h / 2 + nShiftStretchHeight;
			}

			if (fencedAttributes != null)
			{
				if (fencedAttributes.open.Length > 0)
				{
					if (fencedAttributes.open == "NONE")
					{
						openW = openW;
					}
					else
					{
						openW = m_Graphics.FENCE_get_Width_byText (true, containerNode, fencedAttributes.open);
					}
				}
				else
				{
					openW = 0;
				}
				// An empty close string or "NONE" takes no width. Any other close string is
				// measured as a fence glyph, as a non-"NONE" open string is above.
				if (fencedAttributes.close.Length > 0)
				{
					if (fencedAttributes.close == "NONE")
					{
						closeW = 0;
					}
					else
					{
						closeW = m_Graphics.FENCE_get_Width_byText (true, containerNode, fencedAttributes.close);
					}
				}
				else
				{
					closeW = 0;
				}
			}

			// The glyph widths are added once, after all children were accumulated, so getSize
			// must follow every setChildSize call.
			outerBox.w += openW + closeW;
		}

		public override void getChildPos 
			(CNode childNode)
		{
			if (childNode.previousSibling != null)
			{
				int nSepW = getSeparatorWidth (childNode);
				// The gap equals the separator width that setChildSize reserved for this child.
				childNode.layout.x (childNode.previousSibling.layout.x () + childNode.previousSibling.layout.w () + nSepW);
			}
			else
			{
				// The first child starts after the opening glyph.
				childNode.layout.x (outerBox.x + openW);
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
                    (printMode == enum_printMode.foreground_printer  ) )
			{
				if (node.isColor())
				{
					color = node.styleAttributes.color;
				}

				if (Debug.CDebug.bDebug)
				{
					m_Graphics.DrawRectangle (node);
					m_Graphics.DrawLineStrong (node.layout.x () - 2, node.layout.y () + node.layout.b (), 
						node.layout.x (), node.layout.y () + node.layout.b ());
				}

				if (fencedAttributes != null)
				{
					if (	(	(fencedAttributes.open.Length > 0)		)	/*	benutze nur Textausgabe		*/
						&&	(	fencedAttributes.open != "NONE"			)	)
					{
						m_Graphics.FENCE_Draw_byText (node, fencedAttributes.open, color);
					}
					if (	(	(fencedAttributes.close.Length > 0)		)	/*	benutze nur Textausgabe		*/
						&&	(	fencedAttributes.close != "NONE"			)	)
					{
						// The node's x and w are narrowed temporarily to the closing glyph's slot
						// at the right end, so FENCE_Draw_byText draws there. For example, x=100,
						// w=60 and closeW=8 draw at x=92 with w=8. The restore comes after the
						// catch, so a failed draw still leaves the layout unchanged.
						int nOldX = node.layout.x ();
						int nOldW = node.layout.w ();

						try
						{
							node.layout.x (nOldX + nOldW - closeW);
							node.layout.w (closeW);

							m_Graphics.FENCE_Draw_byText (node, fencedAttributes.close, color);
						}
						catch
						{
						}

						node.layout.x (nOldX);
						node.layout.w (nOldW);
					}
				}

				/*	Die Höhe der Base-Line von m_Graphics.MeasureString (node, node.styleAttributes, ",")
				 *	Das Trennezeichen muss immer bei m_Graphics.MeasureString angebracht werden
				 */
				int m_nSepBase = m_Graphics.MeasureStringBase (node, node.styleAttributes, ",");

				// Separators are placed so that their own baseline sits on the group's baseline,
				// outerBox.y + outerBox.b.
				CNodeList childs = node.getChildNodes ();
				if (childs != null)
				{
					CNode child = childs.getNextNode ();		//	Der erste Target muss nicht mehr gedruckt werden

					if (child != null)
					{
						// Every later child gets its separator in the gap in front of it, at
						// child.x - nSep + t with t = m_SepDist / 3. For example, m_SepDist 6 and
						// nSep 10 draw at child.x - 8.
						child = childs.getNextNode ();					/*	weil der erste Distinguihsed-Paar	*/
						for (; child != null; child = childs.getNextNode ())
						{
							/*	erste Zeichnen des Trennezeichens	*/
							string strSep = getSeparator (child);

							int nSep = this.getSeparatorWidth (child);

							int t = 2;
							try
							{
								t = m_SepDist / 3;
							}
							catch
							{
							}
							
							// An empty separator, as returned for "NONE", draws nothing.
							if (strSep != "")
							{
								m_Graphics.DrawString (child, 
									child.styleAttributes, 
									child.layout.x () - nSep + t, 
									outerBox.y + outerBox.b - m_nSepBase,
									0, 
									0, 
									strSep, 
									color);
							}
						}
					}

				}
			}

		}

		/// <summary>
		/// The child at index i uses separators[i-1]. When i-1 is past the end, the last character
		/// repeats: with ";," the children at index 1, 2 and 3 use ';', ',' and ','. "NONE" gives
		/// width 0. Missing attributes, missing separators, an empty string or an exception fall
		/// back to ",". The width is m_SepDist plus the measured character width.
		/// </summary>
		private int getSeparatorWidth (CNode node)
		{
			int nSepW = 0;

			if (	fencedAttributes != null		)
			{
				if (fencedAttributes.separators != null)
				{
					try
					{
						if (fencedAttributes.separators == "NONE")
						{
							nSepW = 0;
						}
						else if ((node.index-1) >= 0 && (node.index-1) < fencedAttributes.separators.Length)
						{
							string strSep = "";
							strSep = strSep + fencedAttributes.separators[node.index - 1];

							nSepW = m_SepDist + m_Graphics.MeasureStringWidth (node, node.styleAttributes, strSep);
						}
						else if (fencedAttributes.separators.Length > 0)
						{
							string strSep = "";
							strSep = strSep + fencedAttributes.separators[fencedAttributes.separators.Length-1];

							nSepW = m_SepDist + m_Graphics.MeasureStringWidth (node, node.styleAttributes, strSep);
						}
						else
						{
							nSepW = m_SepDist + m_Graphics.MeasureStringWidth (node, node.styleAttributes, ",");
						}
					}
					catch
					{
						nSepW = m_SepDist + m_Graphics.MeasureStringWidth (node, node.styleAttributes, ",");
					}
				}
				else
				{
					nSepW = m_SepDist + m_Graphics.MeasureStringWidth (node, node.styleAttributes, ",");
				}
			}
			else
			{
				nSepW = m_SepDist + m_Graphics.MeasureStringWidth (node, node.styleAttributes, ",");
			}

			return nSepW;
		}

		/// <summary>
		/// Applies the same selection rules as getSeparatorWidth, so the character drawn matches
		/// the width reserved for it. "NONE" gives an empty string here, just as it gives width 0
		/// there.
		/// </summary>
		private string getSeparator (CNode node)
		{
			string strSep = "";

			if (fencedAttributes != null)
			{
				if (fencedAttributes.separators != null)
				{
					try
					{
						if (fencedAttributes.separators == "NONE")
						{
							strSep = "";
						}
						else if ((node.index-1) >= 0 && (node.index-1) < fencedAttributes.separators.Length)
						{
							strSep = "";
							strSep = strSep + fencedAttributes.separators[node.index - 1];
						}
						else if (fencedAttributes.separators.Length > 0)
						{
							strSep = "";
							strSep = strSep + fencedAttributes.separators[fencedAttributes.separators.Length - 1];
						}
						else
						{
							strSep = ",";
						}
					}
					catch
					{
						strSep = ",";
					}
				}
				else
				{
					strSep = ",";
				}
			}
			else
			{
				strSep = ",";
			}

			return strSep;
		}


		/// <summary>
		/// Returns true for the listed bracket strings after trimming, or when the first character
		/// is '&lt;', '&gt;' or one of the two listed code points. An empty string gives false.
		/// </summary>
		private bool IsFenceOperator (string op)
		{
			op = op.Trim();

			if (op.Length > 0)
			{
				if ((op == "{") || (op == "[") || (op == "(") || (op == "|") ||
					(op == "}") || (op == "]") || (op == ")") ||

					(op[0] == '\x2329') || (op[0] == '<')  ||  (op[0] == '<')  ||
					(op[0] == '\x232A') || (op[0] == '>')  ||  (op[0] == '>') )
					return true;
			}

			return false;
		}
	}

}
