/*
 * Turns one XML node into a font-table entry by copying its unicode, charPos and desc attributes
 * into trimmed strings, and passes the unicode text through CMathMLEntityManager.FormatUnicode
 * with a width argument of 5.
 */
namespace Garlanix.MathML.Entities{
using System;
using System.Xml;
using System.Windows.Forms;
using Garlanix.Tools.Error;


public class CFontTable_Item
{
	
	private Error_EventHandler error;

	private int m_index = 0;
	private string m_UniCode = "";
	private string m_PosCode = "";
	private string m_description = "";

	public CFontTable_Item(int index, XmlNode node)
	{

		// A node without an attribute collection leaves every field at its default, including an
		// index of 0.
		if(node.Attributes != null)
		{
			XmlAttribute a_name = (XmlAttribute)node.Attributes.GetNamedItem("name");
			XmlAttribute a_unicode = (XmlAttribute)node.Attributes.GetNamedItem("unicode");
			XmlAttribute a_charpos = (XmlAttribute)node.Attributes.GetNamedItem("charPos");
			XmlAttribute a_description = (XmlAttribute)node.Attributes.GetNamedItem("desc");
	

			Index = index;

	
			// A missing attribute is skipped, so its property keeps the empty-string default.
			if(a_unicode != null)
			{
				UniCode = a_unicode.Value;
			}

			if(a_charpos != null)
			{
			    PosCode = a_charpos.Value;
			}

			if(a_description != null)
			{

			    Description = a_description.Value;
			}
		}
	}

	public int Index
	{
		set
		{
			m_index = value;
		}

	}

	public string UniCode
	{
		get
		{
			return m_UniCode;
		}
		set
		{
			
			string unicode = Garlanix.MathML.Entities.CMathMLEntityManager.FormatUnicode(value.Trim(), 5);
			m_UniCode = unicode;
		}

	}

	public string PosCode
	{
		get
		{
			return m_PosCode;
		}
		set
		{
			m_PosCode = value.Trim();
		}

	}

	public string Description
	{
		set
		{
			m_description = value.Trim();
		}

	}



}

}
