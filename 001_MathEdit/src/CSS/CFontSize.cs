/*
 * Parses a CSS font-size string, such as "12pt", "1.5em", "150%" or "x-large", into a number, a
 * unit, a size in points and a size relative to a base point size. The constructor does all the
 * work. It splits the characters into a value part and a unit part, converts the value with the
 * current culture, looks the unit up in a static table and uses the resulting number to pick a
 * conversion. Results are left in public fields. Input that cannot be parsed ends as unit percent
 * with relative size 1.0.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Security.Cryptography;

namespace CSS
{
	public class CFontSize
	{
		public string m_sFontSize;
		public string m_sUnit;
		/// <summary>
		/// Each numeric unit maps to one table entry below; keywords such as LARGE leave the unit
		/// at none.
		/// </summary>
		public enum enum_unit{none,ex,px,em,mm,cm,inch,percent, pt, pc};
		public enum_unit m_Unit;
		public string m_sValue;
		public double m_Value;
		/// <summary>
		/// Absolute size in points; the percent case and the final catch leave it at 0.
		/// </summary>
		public double m_PTSize;
		/// <summary>
		/// Size as a fraction of BasePTSize, rounded to two decimals, e.g. 1.25 for LARGE; it is
		/// 1.0 whenever the unit is not recognised.
		/// </summary>
		public double m_RelativeSize;

		/// <summary>
		/// Fixed pixels-per-millimetre, used only by the px case to turn pixels into millimetres.
		/// </summary>
		private double dPixelPerMillimeter=4.0;

		private double mm2Pt(double mm)
		{
			// 72 points per inch of 25.4 mm: 10mm gives about 28.35pt.
			return mm*72.0/25.4;
		}

		private double cm2Pt(double cm)
		{
			// Centimetres become millimetres first, so 1cm is also about 28.35pt.
			return cm*10.0*72.0/25.4;
		}

		private double in2Pt(double inch)
		{
			// 72 points per inch: 2in gives 144pt.
			return inch*72.0;
		}

		/// <summary>
		/// Shared by all instances and filled on the first construction; it maps upper-case unit
		/// text to the case numbers of the switch below.
		/// </summary>
		static System.Collections.Hashtable m_UnitCases;

		public CFontSize(
			string sFontSize,
			double BasePTSize)
		{
            if (m_UnitCases == null)
            {
                m_UnitCases = new System.Collections.Hashtable(38);
                m_UnitCases.Add("XX-SMALL", 0);
                m_UnitCases.Add("X-SMALL", 1);
                m_UnitCases.Add("SMALL", 2);
                m_UnitCases.Add("MEDIUM", 3);
                m_UnitCases.Add("LARGE", 4);
                m_UnitCases.Add("X-LARGE", 5);
                m_UnitCases.Add("XX-LARGE", 6);
                m_UnitCases.Add("BIG", 7);
                m_UnitCases.Add("NORMAL", 8);
                m_UnitCases.Add("EX", 9);
                m_UnitCases.Add("PX", 10);
                m_UnitCases.Add("EM", 11);
                m_UnitCases.Add("MM", 12);
                m_UnitCases.Add("CM", 13);
                m_UnitCases.Add("IN", 14);
                m_UnitCases.Add("%", 15);
                m_UnitCases.Add("PT", 16);
                m_UnitCases.Add("PC", 17);
            }//end if m_UnitCases not init

			m_sFontSize="";
			m_sUnit="";
			m_Unit=enum_unit.none;
			m_sValue="";
			m_Value=0.0;
			m_PTSize=0.0;
			m_RelativeSize=100;

			// A null input throws on Length and falls to the catch at the end, which reports 100
			// percent.
			try
			{
				m_sFontSize=sFontSize;
				int cnt=m_sFontSize.Length;
				string sValue="";
				string sUnit="";
				for(int i=0;i<cnt;i++)
				{
					char CHAR=m_sFontSize[i];
					// Digits and punctuation such as '.' and ',' build the number, but '%' and '-'
					// go only to the unit, so "x-large" keeps its hyphen and "50%" splits into 50
					// and %.
					if(char.IsDigit(CHAR) || char.IsPunctuation(CHAR))
					{
						if(CHAR!='%' && CHAR!='-')
						{
							sValue+=CHAR;
						}
					}
					if(char.IsLetter(CHAR) || CHAR=='%' || CHAR=='-')
					{
                        sUnit += CHAR;
					}
				}
				sValue=sValue.Trim().ToUpper();
				m_sValue=sValue;
				try
				{
					m_sValue=m_sValue.Replace(".",System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
					if(m_sValue.Length > 0)
					{
						m_Value=System.Convert.ToDouble(m_sValue);							
					}
				}
				catch
				{
				}
                sUnit = sUnit.Trim().ToUpper();
                // A missing key yields null, which becomes -1 so the default case handles unknown
                // units.
                object oUnit = m_UnitCases[sUnit];
                switch (oUnit != null ? (int)oUnit : -1)
                {
                    // Keyword sizes ignore any number and scale BasePTSize by a fixed factor: on a
                    // base of 12, SMALL gives 9.6pt.
                    case 0: //"XX-SMALL":
                        m_sUnit = "";
                        m_Unit = enum_unit.none;
                        m_PTSize = BasePTSize * (0.51);
                        m_RelativeSize = 0.51;
                        break;
                    case 1: //"X-SMALL":
                        m_sUnit = "";
                        m_Unit = enum_unit.none;
                        m_PTSize = BasePTSize * (0.64);
                        m_RelativeSize = 0.64;
                        break;
                    case 2: //"SMALL":
                        m_sUnit = "";
                        m_Unit = enum_unit.none;
                        m_PTSize = BasePTSize * (0.8);
                        m_RelativeSize = 0.8;
                        break;
                    case 3: //"MEDIUM":
                        m_sUnit = "";
                        m_Unit = enum_unit.none;
                        m_PTSize = BasePTSize;
                        m_RelativeSize = 1.0;
                        break;
                    case 4: //"LARGE":
                        m_sUnit = "";
                        m_Unit = enum_unit.none;
                        m_PTSize = BasePTSize * (1.25);
                        m_RelativeSize = 1.25;
                        break;
                    case 5: //"X-LARGE":
                        m_sUnit = "";
                        m_Unit = enum_unit.none;
                        m_PTSize = BasePTSize * (1.56);
                        m_RelativeSize = 1.56;
                        break;
                    case 6: //"XX-LARGE":
                        m_sUnit = "";
                        m_Unit = enum_unit.none;
                        m_PTSize = BasePTSize * (1.95);
                        m_RelativeSize = 1.95;
                        break;
                    case 7: //"BIG":
                        m_sUnit = "";
                        m_Unit = enum_unit.none;
                        m_PTSize = BasePTSize * (1.25);
                        m_RelativeSize = 1.25;
                        break;
                    case 8: //"NORMAL":
                        m_sUnit = "";
                        m_Unit = enum_unit.none;
                        m_PTSize = BasePTSize * (1.0);
                        m_RelativeSize = 1.0;
                        break;

                    case 9: //"EX":
                        m_sUnit = "ex";
                        m_Unit = enum_unit.ex;
                        // One ex is taken as half the base size: 2ex on a base of 12 is 12pt,
                        // relative 1.0.
                        m_PTSize = m_Value * BasePTSize * 0.5;
                        m_RelativeSize = m_PTSize / BasePTSize;
                        break;
                    case 10: //"PX":
                        m_sUnit = "px";
                        m_Unit = enum_unit.px;
                        // Pixels become millimetres, then points: 36px at 4px per mm is 9mm, about 25.5pt.
                        m_PTSize = mm2Pt(m_Value / dPixelPerMillimeter);
                        // Relative sizes divide by BasePTSize; a zero base gives infinity or NaN,
                        // not an exception.
                        m_RelativeSize = m_PTSize / BasePTSize;
                        break;
                    case 11: //"EM":
                        m_sUnit = "em";
                        m_Unit = enum_unit.em;
                        m_PTSize = m_Value * BasePTSize;
                        m_RelativeSize = m_PTSize / BasePTSize;
                        break;
                    case 12: //"MM":
                        m_sUnit = "mm";
                        m_Unit = enum_unit.mm;
                        m_PTSize = mm2Pt(m_Value);
                        m_RelativeSize = m_PTSize / BasePTSize;
                        break;
                    case 13: //"CM":
                        m_sUnit = "cm";
                        m_Unit = enum_unit.cm;
                        m_PTSize = cm2Pt(m_Value);
                        m_RelativeSize = m_PTSize / BasePTSize;
                        break;
                    case 14: //"IN":
                        m_sUnit = "in";
                        m_Unit = enum_unit.inch;
                        m_PTSize = in2Pt(m_Value);
                        m_RelativeSize = m_PTSize / BasePTSize;
                        break;
                    // Percent sets only the relative size: 150% gives 1.5, and m_PTSize stays 0.
                    case 15: //"%":
                        m_sUnit = "%";
                        m_Unit = enum_unit.percent;
                        m_RelativeSize = m_Value / 100;
                        break;

                    case 16: //"PT":
                        m_sUnit = "pt";
                        m_Unit = enum_unit.pt;
                        m_PTSize = m_Value;
                        m_RelativeSize = m_PTSize / BasePTSize;
                        break;
                    case 17: //"PC":
                        m_sUnit = "pc";
                        m_Unit = enum_unit.pc;
                        // 12 points per pica: 2pc is 24pt.
                        m_PTSize = m_Value * 12;
                        m_RelativeSize = m_PTSize / BasePTSize;
                        break;
                    // Unit text that is empty or unknown, as in a bare "14", is treated as 100
                    // percent.
                    default:
                        m_sUnit = "%";
                        m_Unit = enum_unit.percent;
                        m_RelativeSize = 1.0;
                        break;//end switch
                }//end switch
				// Rounding here applies to every case: 10pt on a base of 12 is 0.833..., stored as
				// 0.83.
				m_RelativeSize=System.Math.Round(m_RelativeSize,2);
				

			}
			catch
			{
					// Any exception that reaches here resets the result to 100 percent, whatever
					// the switch had already set.
					m_sUnit="%";
					m_Unit=enum_unit.percent;
					m_RelativeSize=1.0;				
			}
		}
	}



}
