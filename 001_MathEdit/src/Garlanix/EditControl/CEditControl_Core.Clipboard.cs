using System;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;

using MathEdit;
using MathEdit.Node;

namespace Garlanix.EditControl
{
	public partial class CEditControl_Core : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Inserts the clipboard text at the caret when it is XML the editor accepts.
		/// </summary>
		public void paste()
		{
			try
			{
				IDataObject d = Clipboard.GetDataObject();
				string sXML = null;
				if (d != null)
				{
					if (d.GetDataPresent(DataFormats.UnicodeText))
					{
						sXML = (string)d.GetData(DataFormats.UnicodeText);
					}
					else if (d.GetDataPresent(DataFormats.Text))
					{
						sXML = (string)d.GetData(DataFormats.Text);
					}
				}
				if (sXML != null && sXML.Trim().Length > 0)
				{
					sXML = sXML.Trim();
					if (m_Math.Validate_Pasted_XML(sXML, m_Application))
					{
						m_Math.insertXMLFragment(true, sXML, true);
						m_CheckNodeVisible = true;
						_Invalidate();
					}
				}
			}
			catch (Exception es)
			{
				Event_InfoText("Error: " + es.Message);
			}
		}

		/// <summary>
		/// Inserts a MathML fragment from the host at the caret, validated first when asked.
		/// </summary>
		public void insert_MatML_Fragment(string sXML, bool bValidate)
		{
			if (m_Math == null || sXML == null || sXML.Trim().Length == 0)
			{
				return;
			}
			sXML = sXML.Trim();
			if (bValidate && m_Math.Validate_Pasted_XML(sXML, m_Application) == false)
			{
				return;
			}
			m_Math.insertXMLFragment(sXML);
			m_CheckNodeVisible = true;
			_Invalidate();
		}

		/// <summary>
		/// The document as text, entities as the save preference says; bStrip_Namespace leaves
		/// out the MathML namespace declaration.
		/// </summary>
		public string getXML(bool bStrip_Namespace)
		{
			bool bCodes = false;
			if (m_Configuration != null && m_Configuration.m_MathMLPreferences != null)
			{
				bCodes = m_Configuration.m_MathMLPreferences.m_SaveEntitiesAsCodes;
			}
			XmlDocument xmlDoc = getXMLDOM(bCodes);
			if (xmlDoc.DocumentElement == null)
			{
				return "";
			}
			string sXML = xmlDoc.DocumentElement.OuterXml;
			if (bStrip_Namespace)
			{
				sXML = sXML.Replace(" xmlns=\"http://www.w3.org/1998/Math/MathML\"", "");
			}
			return sXML;
		}

		/// <summary>
		/// The point size given on the math root as mathsize, or the document font size when the
		/// root has none.
		/// </summary>
		public float GetRootNode_PT_FontSize()
		{
			CNode root = m_Math.CORE_RootNode;
			if (root != null)
			{
				string sSize = root.getNamedAttribute("mathsize");
				if (sSize.EndsWith("pt"))
				{
					return float.Parse(sSize.Substring(0, sSize.Length - 2), CultureInfo.InvariantCulture);
				}
			}
			return m_Math.CORE_FontSize;
		}

		/// <summary>
		/// Gives the math root a point size, written as its mathsize; a size of zero or less
		/// takes it away again.
		/// </summary>
		public void SetRootNode_PT_FontSize(float fPT_FontSize)
		{
			CNode root = m_Math.CORE_RootNode;
			if (root == null)
			{
				return;
			}
			if (fPT_FontSize > 0)
			{
				if (root.mAttributes == null)
				{
					root.mAttributes = new CAttributeList();
				}
				root.mAttributes.setAttribute("mathsize", fPT_FontSize.ToString(CultureInfo.InvariantCulture) + "pt");
			}
			else if (root.mAttributes != null && root.mAttributes.getNamedAttribute("mathsize") != null)
			{
				root.mAttributes.deleteAttribute(root.mAttributes.getNamedAttribute("mathsize"));
			}
			m_Math.CORE_RenderMode = MathEdit.Node.enumRenderMode.complete;
			_Invalidate();
		}
	}
}
