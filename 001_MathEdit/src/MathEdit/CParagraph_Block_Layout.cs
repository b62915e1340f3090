/*
 * Stores a block's top and bottom spacing as decimals, 0.1 by default, settable directly or from
 * loose strings that keep only digits and the first dot before parsing in the current culture.
 */
using System;

namespace MathEdit
{
	public class CParagraph_Block_Layout
	{

		#region constructors

		public CParagraph_Block_Layout()
		{
		}

		public CParagraph_Block_Layout(decimal marginTop, decimal marginBottom)
		{
			this.Margin_Top = marginTop;
			this.Margin_Bottom = marginBottom;
		}

		#endregion

		#region attributes public

			private decimal m_Margin_Top = 0.1M;
			private decimal m_Margin_Bottom = 0.1M;

		#endregion

		#region getter/setter public methods

		public decimal Margin_Top
		{
			set{m_Margin_Top = value;}
			get{return m_Margin_Top;}
		}


		public string sMargin_Top
		{
			set
			{
				decimal marginTop = 0;
				string sMargin = "";
				string sValue = "";


				sMargin = value;

				try
				{

					// Example: "1.5em" gives "1.5", ".25" becomes "0.25", and "1.2.3" keeps only
					// the first dot, giving "1.23"; a minus sign is dropped, so "-2" gives 2.
					if (sMargin.Length > 0)
					{
						if (sMargin[0] == '.')
						{
							sMargin = "0" + sMargin;
						}
						bool found = false;
						for(int i=0; i<sMargin.Length; i++)
						{
							if (char.IsNumber(sMargin, i) ||
								(sMargin[i] == '.' && found == false))
							{
								if (sMargin[i] == '.')
								{
									found = true;
								}
								sValue += sMargin[i];
							}
						}

					}
					else
					{
						// An empty string sets the margin to zero, but text with no digits leaves
						// sValue empty, Convert rejects it, and the margin stays as it was.
						sValue = "0.0";
					}

					// Convert.ToDecimal reads the current culture, so the dot is first swapped for
					// that culture's separator, such as a comma.
					sValue = sValue.Replace(".", System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator.ToString());
					marginTop = System.Convert.ToDecimal(sValue);
					this.Margin_Top = marginTop;

				}
				catch
				{

				}



			}

		}



		public decimal Margin_Bottom
		{
			set{m_Margin_Bottom = value;}
			get{return m_Margin_Bottom;}
		}

		/// <summary>
		/// Same parsing as sMargin_Top, applied to the bottom margin.
		/// </summary>
		public string sMargin_Bottom
		{
			set
			{
				decimal marginBottom = 0;
				string sMargin = "";
				string sValue = "";


				sMargin = value;

				try
				{
				
				
					if (sMargin.Length > 0)
					{
						if (sMargin[0] == '.')
						{
							sMargin = "0" + sMargin;
						}
						bool found = false;
						for(int i=0; i<sMargin.Length; i++)
						{
							if (char.IsNumber(sMargin, i) ||
								(sMargin[i] == '.' && found == false))
							{
								if (sMargin[i] == '.')
								{
									found = true;
								}
								sValue += sMargin[i];
							}
						}

					}
					else
					{
						sValue = "0.0";
					}

					sValue = sValue.Replace(".", System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator.ToString());
					marginBottom = System.Convert.ToDecimal(sValue);
					this.Margin_Bottom = marginBottom;

				}
				catch
				{
				}



			}
		}

		#endregion

	}
}
