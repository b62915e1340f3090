/*
 * Holds one Unicode range with an id, a name, an entity kind, and start and end code points kept
 * as hex text. The text becomes a number only when Min or Max is read, through HexToInt, and any
 * text it cannot convert reads as 0.
 */
namespace Garlanix.MathML.Entities{
using System;
using System.Windows.Forms;
using Garlanix.Tools.Error;
using System.Globalization;


public class CUnicodeCategory_Item
{
	private int m_Id = 0;
    private string m_Name = "";
	private string m_Description = "";
	private string m_startHex = "";
	private string m_endHex = "";
	private enum_entity_type m_EntityType = enum_entity_type.mo;
	
	public CUnicodeCategory_Item(string sID, string name, string sType, string description, string min, string max)
	{
		// A non-numeric sID throws here, so the object is never built.
		ID = Convert.ToInt32(sID);
		Name = name;
		Description = description;
		MinHex = min;
		MaxHex = max;

		// Matching is exact and case-sensitive, so any other sType, null included, becomes
		// unspecified.
		if(sType == "mo")
		{
			EntityType = enum_entity_type.mo;
		}
			else if(sType == "mi")
		{
			EntityType = enum_entity_type.mi;
		}
		else
		{
			EntityType = enum_entity_type.unspecified;
		}


	}

	private int HexToInt(string hex)
	{
		int value = 0;
		//4 digits, 0000-FFFF = 0-65535
		//5 digits, 10000-1FFFF = 65536 - 131071
	
		try
		{
			string convhex = "";
			convhex = hex;
			
			
			// Text longer than five characters is cut at its first dash, so "1D400-1D7FF" becomes
			// "1D400".
			if(convhex.Length > 5 && convhex.IndexOf("-") != -1)
			{
				convhex = convhex.Substring(0, convhex.IndexOf("-"));
			}
			// Leading zeros are removed but one character always stays, so "0000" becomes "0" and
			// yields 0.
			while(convhex.Length > 1 && convhex.Substring(0,1) == "0")
			{

				convhex = convhex.Substring(1,convhex.Length-1);
			}


			if(convhex.Length <= 4)
			{
				convhex = convhex.PadLeft(4, '0');
				value = Int32.Parse(convhex, NumberStyles.HexNumber);
			}
			else if(convhex.Length == 5)
			{
				// Five digits are accepted only when the first is 1, so "1D400" gives 65536 +
				// 0xD400 = 119808. Other five-digit or longer text returns 0.
				if(convhex.Substring(0,1) == "1")
				{
					convhex = convhex.Substring(convhex.Length-4,4);
					value = 65536 + Int32.Parse(convhex, NumberStyles.HexNumber);
				}
			}

			
		}
		catch
		{

		}

		return value;
	}

	public int ID
	{
		get
		{
			return m_Id;
		}
		set
		{
			m_Id = value;
		}

	}

	public string Name
	{
		get
		{
			return m_Name;
		}
		set
		{
			m_Name = value;
		}

	}

	public enum_entity_type EntityType
	{
		set
		{
			m_EntityType = value;
		}
	}

	public string Description
	{
		set
		{
			m_Description = value;
		}

	}

	

	public int Min
	{
		get
		{
			int convValue = 0;
			try
			{
				convValue = HexToInt(m_startHex);
			}
				catch
			{

			}

			return convValue;
		}
	}

	public int Max
	{
		get
		{
			
			int convValue = 0;
			try
			{
				convValue = HexToInt(m_endHex);
			}
				catch
			{

			}

			return convValue;
		}
	}


	public string MinHex
	{
		set
		{
			m_startHex = value;
		}
	}


	public string MaxHex
	{
		set
		{
			m_endHex = value;
		}
	}

}

}
