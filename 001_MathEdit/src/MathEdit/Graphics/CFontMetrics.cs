/*
 * Computes and caches the extra vertical shift in pixels for glyphs drawn in ESSTIX symbol fonts,
 * based on the height of a master font at the same size. Results are stored in a Hashtable keyed
 * by master font, DPI and size, so each combination is measured once.
 */
using System;
using System.Drawing;
namespace MathEdit.Graphics
{
	/// <summary>
	/// Zusammenfassung für CFontMetrics.
	/// </summary>
	public class CFontMetrics
	{
		// Geht von einem Base-Shift innerhalb der Symbol-Fonts aus
		// Menge der zuzufügenden Pixel:
		private System.Collections.Hashtable m_ESSTIX_Base_Shift_FontSizes = null;
		/// <summary>
		/// Fraction of the master font's measured height that is added as the shift.
		/// </summary>
		private float m_ESSTIX_Base_Shift_Factor = 0.021f;  // eine gute Näherung

		///<summary>
		/// Initialisiert den Font-Metrics-Cache.
		///</summary>
		public CFontMetrics()
		{
			m_ESSTIX_Base_Shift_FontSizes = new System.Collections.Hashtable();
		}
		///<summary>
		/// Gibt die Menge der notwendigen Vertikalen-Verschiebung in 
		/// Abhängigkeit vom Master-Font mit der in einem Symbol benutzten Font-Grösse
		/// zurück.
		///</summary>
		public float get_ESSTIX_Base_Shift(System.Drawing.Graphics g, string sMaster_Font, System.Drawing.Font font)
		{
			float base_Shift = 0F;
			float ESSTIX_Based_Shift = 0F;
			string DPIx = "";
			try
			{
				if (g!=null)
				{
					// DPI enters the cache key because the measured pixel height depends on it.
					// "96" is used in the key when no Graphics is given.
					DPIx = g.DpiX.ToString();
				}
				else
				{
					DPIx = "96";
				}
			}
			catch{}

			float font_size;
			object objtmp;
			string key;

			System.Drawing.Font _font;
			System.Drawing.StringFormat format;
				
			System.Drawing.SizeF size;

			float Font_Height;
			int CellDescent,
				EmHeight;

			float __CellDescent,
				__EmHeight,
				line_Height,
				ESSTIX_Height,
				simu_Height;

			try
			{
				font_size = font.Size;
				if (font.FontFamily.Name.IndexOf("ESSTIX") != -1 && 
					font.FontFamily.Name != "ESSTIXEight" && 
					font.FontFamily.Name != "ESSTIXSeventeen")
				{
					key = "";
					// Example key: master "Times New Roman", DPI 96, size 12 gives
					// "Times_New_Roman_96_12" once spaces are replaced.
					key = sMaster_Font + "_" + DPIx + "_" + font_size.ToString();
					key = key.Replace(" ", "_");
					objtmp = m_ESSTIX_Base_Shift_FontSizes[key];

					if (objtmp!=null)
					{
						ESSTIX_Based_Shift = ((float) objtmp);
					}
					else
					{
						_font = new Font(sMaster_Font, font_size, System.Drawing.FontStyle.Regular);
						format = new StringFormat(System.Drawing.StringFormat.GenericTypographic);
						// Measures the height of "X" with the typographic format, which leaves out
						// the extra padding that the generic format adds.
						size = g.MeasureString("X", _font, new PointF(0F, 0F), format);
						Font_Height = size.Height;
						base_Shift = m_ESSTIX_Base_Shift_Factor * Font_Height;

						CellDescent = _font.FontFamily.GetCellDescent(System.Drawing.FontStyle.Regular);
						EmHeight = _font.FontFamily.GetEmHeight(System.Drawing.FontStyle.Regular);
						__CellDescent = CellDescent;
						__EmHeight = EmHeight;
						// Converts the family's cell descent from design units to pixels by
						// scaling it with the measured height over the em height.
						line_Height = Font_Height/__EmHeight*__CellDescent;
						ESSTIX_Height = Font_Height - line_Height;
						simu_Height = Font_Height - line_Height + base_Shift;
						// The descent terms cancel, so the result equals base_Shift. Example: a
						// measured height of 20 px gives 0.021 × 20 = 0.42 px.
						ESSTIX_Based_Shift = simu_Height-ESSTIX_Height;
						try
						{
							m_ESSTIX_Base_Shift_FontSizes.Add(key, ESSTIX_Based_Shift);
						}
						catch{}
					}
				}
			}
			catch{}
			return ESSTIX_Based_Shift;
		}
	}
}
