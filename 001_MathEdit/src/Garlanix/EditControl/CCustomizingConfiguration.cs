using System;
using System.Xml;

namespace Garlanix.EditControl
{
	/// <summary>
	/// Parsed customizing configuration (xml). Malformed xml throws from the constructor.
	/// </summary>
	public class CCustomizingConfiguration
	{
		public bool m_WebEQ_Compliant = false;

		public CCustomizingConfiguration(string sXML)
		{
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.LoadXml(sXML);
			XmlNode node = xmlDoc.SelectSingleNode("//WebEQ_Compliant | //@WebEQ_Compliant");
			if (node != null)
			{
				string s = node.InnerText.Trim().ToLower();
				m_WebEQ_Compliant = (s == "true" || s == "1" || s == "yes");
			}
		}
	}
}
