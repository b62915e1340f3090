using System;
using System.Xml;

namespace Garlanix.EditControl
{
	/// <summary>
	/// The host's customizing settings, given as XML. An element or attribute named
	/// WebEQ_Compliant with the value true switches on WebEQ compatible MathML.
	/// </summary>
	public class CCustomizingConfiguration
	{
		public bool m_WebEQ_Compliant = false;

		/// <summary>
		/// Malformed XML throws, so the caller can keep its previous configuration.
		/// </summary>
		public CCustomizingConfiguration(string sXML)
		{
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.LoadXml(sXML);
			XmlNode node = xmlDoc.SelectSingleNode("//WebEQ_Compliant | //@WebEQ_Compliant");
			if (node != null)
			{
				string sValue = node.InnerText.Trim().ToLower();
				m_WebEQ_Compliant = (sValue == "true" || sValue == "1" || sValue == "yes");
			}
		}
	}
}
