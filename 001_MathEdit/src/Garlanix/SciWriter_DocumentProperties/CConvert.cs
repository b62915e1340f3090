/*
 * Converts between float and text so that either ',' or '.' reads as the decimal mark and output
 * always uses '.', whatever the current culture.
 */
using System;

namespace Garlanix.SciWriter_DocumentProperties
{
	/// <summary>
	/// Summary description for CConvert.
	/// </summary>
	public class CConvert
	{
        // numbers
		static public float string2float(string sValue)
		{
			// Null, empty or unreadable text returns 0.
			float fValue=0.0F;
			try
			{
				sValue=sValue.Trim();
				sValue=sValue.Replace(",",System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
				sValue=sValue.Replace(".",System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
				fValue=System.Convert.ToSingle(sValue);
			}
			catch
			{}
			return fValue;
		}
        static public string float2string(float fValue)
		{
			string sValue="0.0";
			try
			{
				sValue=fValue.ToString();
				sValue=sValue.Trim();
				sValue=sValue.Replace(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator,".");
				sValue=sValue.Replace(",",".");
			}
			catch
			{}
			return sValue;
		}
	}
}
