/*
 * Looks up math operator entries by Unicode character or text name in an inner dictionary built
 * and loaded once by the constructor; getEntry picks the lookup from the keys and the form, and
 * returns a default entry when nothing matches.
 */
using System;


namespace Garlanix.Operator_Dictionary
{
	public class COperatorDictionary
	{
		#region attributes

		private _COperatorDictionary m_OperatorDictionary = null;

		#endregion


		#region constructors

			public COperatorDictionary()
			{

				
				m_OperatorDictionary = new _COperatorDictionary();
				
				// A failed load is swallowed, so the object is still created and later lookups
				// just find nothing.
				try
				{
					m_OperatorDictionary.load();
				}
				catch
				{
				}

			}


		#endregion


		#region public methods

		/// <summary>
		/// Returns the Math Operator Entry
		/// </summary>
		/// <param name="sUnicode">Operator in unicode format (e.g. \x2200, for ForAll)</param>
		/// <param name="sText">Operator in text format (e.g. subtraction)</param>
		/// <returns></returns>
		public COperatorDictionary_Entry getEntry(string sUnicode, string sText, enum_form form)
		{

			COperatorDictionary_Entry entry = null;
			
			try
			{

				if (m_OperatorDictionary != null)
				{


					// The Unicode key wins; the text key is tried only when sUnicode is empty.
					if (sUnicode.Length > 0)
					{
						// Any form other than these three searches without a form.
						if (form == enum_form.prefix || form == enum_form.infix || form == enum_form.postfix)
						{
							entry = m_OperatorDictionary.getEntry_ByUnicode(sUnicode, form);
						}
						else
						{
							entry = m_OperatorDictionary.getEntry_ByUnicode(sUnicode);
						}
					}
					else if (sText.Length > 0)
					{
						if (form == enum_form.prefix || form == enum_form.infix || form == enum_form.postfix)
						{
							entry = m_OperatorDictionary.getEntry_ByText(sText, form);
						}
						else
						{
							entry = m_OperatorDictionary.getEntry_ByText(sText);
						}
					}



				}

				// A null key throws before this point, so the catch skips the default and null is
				// returned.
				if (entry == null)
				{
					entry = new COperatorDictionary_Entry();
				}

			}
			catch
			{
			}


			return entry;

		}

		#endregion
	}
}
