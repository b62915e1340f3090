using System;
using System.IO;
using System.Text;
using System.Xml;

using MathEdit.Node;
using MathEdit.Types;

namespace MathEdit
{
	public partial class CMath : MathEdit.CMath_Core
	{
		#region Preferences

		private CMathMLPreferences Preferences
		{
			get
			{
				if (m_Configuration != null && m_Configuration.m_MathMLPreferences != null)
				{
					return m_Configuration.m_MathMLPreferences;
				}
				return new CMathMLPreferences();
			}
		}

		#endregion

		#region Save

		/// <summary>
		/// Writes the document to sFile in the configured encoding, entities as names or as codes
		/// as configured. bMathImages marks an HTML page whose math carries image references; such
		/// a page gets no MathML doctype.
		/// </summary>
		public void save(string sFile, bool bMathImages)
		{
			CMathMLPreferences prefs = Preferences;
			XmlDocument xmlDoc = CORE_MathML_GetXmlDOM(false, false);
			// The preference decides; the document's own encoding is the fallback.
			string sEncoding = prefs.m_XMLEncoding;
			if (sEncoding == null || sEncoding.Length == 0)
			{
				sEncoding = m_Encoding;
			}
			Encoding encoding = new UTF8Encoding(false);
			try
			{
				encoding = System.Text.Encoding.GetEncoding(sEncoding);
			}
			catch { }

			StringBuilder sb = new StringBuilder();
			sb.Append("<?xml version=\"1.0\" encoding=\"" + encoding.WebName + "\"?>\r\n");
			if (CORE_ApplicationMode == enumApplicationMode.HTML && !bMathImages)
			{
				try
				{
					sb.Append(CORE_DocumentProperties.General_Properties.Document_Type_Declaration + "\r\n");
				}
				catch { }
			}
			string sXml = xmlDoc.DocumentElement.OuterXml;
			// A DOM keeps characters, not references: the codes go into the written text.
			if (prefs.m_SaveEntitiesAsCodes)
			{
				CORE_MathMLEntityManager.convertEntityNameToCode(xmlDoc.DocumentElement.OuterXml, ref sXml);
			}
			sb.Append(sXml);

			using (StreamWriter sw = new StreamWriter(sFile, false, encoding))
			{
				sw.Write(sb.ToString());
			}
			FileName = sFile;
			ChangedSinceLoad = false;
		}

		/// <summary>
		/// Drops what Save_XHTML_Math2Images wrote onto the math nodes.
		/// </summary>
		public void Remove_Math_altimg_Attributes()
		{
			Remove_Math_altimg_Attributes(CORE_RootNode);
		}

		private void Remove_Math_altimg_Attributes(CNode node)
		{
			if (node == null)
			{
				return;
			}
			if (node.mType != null && node.mType.MathML_Type == enumType.m_math && node.mAttributes != null)
			{
				foreach (string sName in new string[] { "altimg", "height", "baseline" })
				{
					CAttribute attribute = node.mAttributes.getNamedAttribute(sName);
					if (attribute != null)
					{
						node.mAttributes.deleteAttribute(attribute);
					}
				}
				if (node.Class.StartsWith("IMG-w-"))
				{
					node.Class = "";
				}
				return;
			}
			for (CNode child = node.firstChild; child != null; child = child.nextSibling)
			{
				Remove_Math_altimg_Attributes(child);
			}
		}

		/// <summary>
		/// Shortens a path: doubled separators and a trailing separator are removed.
		/// </summary>
		private string TrimPath(string sPath)
		{
			if (sPath == null)
			{
				return "";
			}
			sPath = sPath.Trim();
			while (sPath.IndexOf("\\\\", 1) > 0)
			{
				sPath = sPath.Substring(0, 1) + sPath.Substring(1).Replace("\\\\", "\\");
			}
			if (sPath.Length > 3 && (sPath.EndsWith("\\") || sPath.EndsWith("/")))
			{
				sPath = sPath.Substring(0, sPath.Length - 1);
			}
			return sPath;
		}

		/// <summary>
		/// The page margins of the document properties go into the style of the body node, so they
		/// are saved with the page.
		/// </summary>
		private void Save_DocumentProperties_PageMargings_To_BodyNode(Garlanix.SciWriter_DocumentProperties.CSciWriter_DocumentProperties DocumentProperties)
		{
			try
			{
				CNode body = getHTMLBodyNode();
				if (body == null || DocumentProperties == null)
				{
					return;
				}
				if (body.mAttributes == null)
				{
					body.mAttributes = new CAttributeList();
				}
				body.mAttributes.setAttribute("style",
					"margin-top:" + DocumentProperties.PageMargins.Margin_Top + "px; " +
					"margin-right:" + DocumentProperties.PageMargins.Margin_Right + "px; " +
					"margin-bottom:" + DocumentProperties.PageMargins.Margin_Bottom + "px; " +
					"margin-left:" + DocumentProperties.PageMargins.Margin_Left + "px");
			}
			catch { }
		}

		#endregion

		#region Copy

		/// <summary>
		/// The selection as XML text for the clipboard; entities as codes when the clipboard
		/// preference asks for it.
		/// </summary>
		public string copy(enum_Save_Mode SaveMode)
		{
			XmlDocument xmlDoc = new XmlDocument();
			bool bVirtualEntity = false;
			bool bCodes = Preferences.m_Clipboard_SaveEntitiesAsCodes;
			try
			{
				if (MultiLineSelection && m_MultiLineSelection_Collection != null)
				{
					xmlDoc.LoadXml(MATH_START + MATH_END);
					m_MultiLineSelection_Collection.TABLE_Node.saveToXML(xmlDoc, xmlDoc.DocumentElement, CORE_Entities, "UTF-8", "", (CSelection_Collection)null, m_MultiLineSelection_Collection, ref bVirtualEntity);
				}
				else if (MultiBlockSelection && m_MultiBlockSelection_Collection != null)
				{
					xmlDoc.LoadXml("<html xmlns='" + CORE_HTMLNamespace + "'/>");
					m_MultiBlockSelection_Collection.bodyNode.saveToXML(xmlDoc, xmlDoc.DocumentElement, CORE_Entities, "UTF-8", "", (CSelection_Collection)null, m_MultiBlockSelection_Collection, ref bVirtualEntity);
				}
				else
				{
					CSelection_Collection SC = getSelectedNodes();
					if (SC == null || copy_from_SelectionCollection(xmlDoc, SC, false, ref bVirtualEntity) == false)
					{
						return "";
					}
				}
			}
			catch
			{
				return "";
			}
			string sXML = xmlDoc.DocumentElement.OuterXml;
			if (bCodes)
			{
				string sCodes = "";
				if (CORE_MathMLEntityManager.convertEntityNameToCode(sXML, ref sCodes) && sCodes.Length > 0)
				{
					sXML = sCodes;
				}
			}
			return sXML;
		}

		/// <summary>
		/// Writes the selected nodes into XMLDoc: math selections under a math element, HTML
		/// selections under an element like their parent. bConvert reports entities that still
		/// have to be turned into text.
		/// </summary>
		private bool copy_from_SelectionCollection(XmlDocument XMLDoc, CSelection_Collection SC, bool bNumericEntities, ref bool bConvert)
		{
			if (SC == null || SC.m_nodes == null || SC.m_nodes.Length == 0)
			{
				return false;
			}
			if (SC.m_namespace == enumNamespace.mathML)
			{
				XMLDoc.LoadXml(MATH_START + MATH_END);
			}
			else
			{
				string sTag = "p";
				if (SC.m_parentNode != null && SC.m_parentNode.mType.Namespace == enumNamespace.html && IsHTMLParagraphLikeNode(SC.m_parentNode))
				{
					sTag = SC.m_parentNode.nodeName;
				}
				XMLDoc.LoadXml("<" + sTag + " xmlns='" + CORE_HTMLNamespace + "'/>");
			}
			for (int i = 0; i < SC.m_nodes.Length; i++)
			{
				SC.m_nodes.getNodebyIndex(i).saveToXML(XMLDoc, XMLDoc.DocumentElement, CORE_Entities, "UTF-8", "", SC, (CMultiBlockSelection_Collection)null, ref bConvert);
			}
			if (bNumericEntities)
			{
				string sCodes = "";
				if (CORE_MathMLEntityManager.convertEntityNameToCode(XMLDoc.DocumentElement.OuterXml, ref sCodes) && sCodes.Length > 0)
				{
					XMLDoc.LoadXml(sCodes);
				}
			}
			return XMLDoc.DocumentElement.HasChildNodes;
		}

		#endregion

		#region Document as XML

		/// <summary>
		/// The document as DOM. startNode is the element of the caret node, endNode that of the
		/// selection anchor; selectionState is 0 for a caret, 1 for a selection in one row and 2
		/// for one over several lines or blocks.
		/// </summary>
		public XmlDocument getXMLDOM(bool bNumeric_Character_Entities, ref int selectionState, ref XmlNode startNode, ref int startCaret, ref int startCaret_Max, ref XmlNode endNode, ref int endCaret, ref int endCaret_Max)
		{
			XmlDocument xmlDoc = new XmlDocument();
			if (CORE_RootNode == null)
			{
				return xmlDoc;
			}
			CNode selected = getSelectedNode();
			CNode anchor = MultiSelect ? m_MultiSelectNode : null;
			bool bVirtualEntity = false;
			CORE_RootNode.saveToXML(xmlDoc, null, CORE_Entities, "UTF-8", "", selected, anchor, ref startNode, ref endNode, false, ref bVirtualEntity);
			if (selected != null)
			{
				startCaret = selected.caret;
				startCaret_Max = selected.caretMax;
			}
			if (anchor != null)
			{
				endCaret = m_MultiSelectNode_Caret;
				endCaret_Max = anchor.caretMax;
				selectionState = (MultiLineSelection || MultiBlockSelection) ? 2 : 1;
			}
			else
			{
				endNode = startNode;
				endCaret = startCaret;
				endCaret_Max = startCaret_Max;
				selectionState = 0;
			}
			if (bNumeric_Character_Entities)
			{
				string sCodes = "";
				if (CORE_MathMLEntityManager.convertEntityNameToCode(xmlDoc.DocumentElement.OuterXml, ref sCodes) && sCodes.Length > 0)
				{
					xmlDoc.LoadXml(sCodes);
					startNode = null;
					endNode = null;
				}
			}
			return xmlDoc;
		}

		/// <summary>
		/// The document source, indented, for the source view.
		/// </summary>
		public bool ShowMathML(ref string sXML)
		{
			try
			{
				XmlDocument xmlDoc = CORE_MathML_GetXmlDOM(Preferences.m_SaveEntitiesAsCodes, false);
				StringWriter sw = new StringWriter();
				XmlTextWriter xw = new XmlTextWriter(sw);
				xw.Formatting = Formatting.Indented;
				xw.Indentation = 2;
				xmlDoc.DocumentElement.WriteTo(xw);
				xw.Flush();
				sXML = sw.ToString();
				return true;
			}
			catch { }
			return false;
		}

		#endregion

		#region Undo

		/// <summary>
		/// Applies the newest undo buffer, after storing the rows it changes on the redo stack so
		/// the undo can be redone.
		/// </summary>
		public Boolean Undo(enumApplication Application, ref Boolean bSectionNumbering_Update)
		{
			try
			{
				if (this.m_UndoStack.Length > 0)
				{
					CUndoRedoBuffer uBuffer = this.m_UndoStack.Get();
					if (uBuffer.Blocks != null && uBuffer.Blocks.Count > 0)
					{
						CUndoRedo_BlockNodeCollection AffectedBlockNodes = new CUndoRedo_BlockNodeCollection();
						enumInsert InsertCode = this._RecoverUndoRedoBuffer_Test(uBuffer, AffectedBlockNodes);
						this.StoreRedoBuffer(InsertCode, AffectedBlockNodes);
					}
					else if (uBuffer.InsertCode == enumInsert.HTML_Theorem_ChangeArea)
					{
						CUndoRedoBuffer revert = _RecoverUndoRedoBuffer_Test_TheoremArea(uBuffer);
						if (revert != null)
						{
							this.m_RedoStack.Push(revert);
						}
					}
					if (this.RecoverUndoBuffer(ref bSectionNumbering_Update))
					{
						this.ChangedSinceLoad = true;
						this.CORE_RenderMode = enumRenderMode.complete;
						this.Update_Toolbar();
						this.Update_StatusBar();
						return true;
					}
				}
			}
			catch { }
			return false;
		}

		#endregion

		#region Style

		/// <summary>
		/// The nodes a format command acts on: the selection, or the node at the caret.
		/// </summary>
		private CNodeList getStyleNodes()
		{
			CNodeList nodes = null;
			if (MultiSelect)
			{
				CSelection_Collection SC = getSelectedNodes();
				if (SC != null)
				{
					nodes = SC.selectedNodes();
				}
			}
			else
			{
				CNode node = getSelectedNode();
				if (node != null && node.mType != null && node.mType.Namespace == enumNamespace.mathML && node.level > 0)
				{
					nodes = new CNodeList();
					nodes.appendItem(node);
				}
			}
			return nodes;
		}

		private void styleChanged(CNodeList nodes)
		{
			for (int i = 0; i < nodes.Length; i++)
			{
				SetRenderState_Changed(nodes.getNodebyIndex(i));
			}
			CORE_RenderMode = enumRenderMode.complete;
			ChangedSinceLoad = true;
		}

		public AM.CStyleAttributes getStyle()
		{
			CNodeList nodes = getStyleNodes();
			AM.CStyleAttributes style = null;
			if (nodes != null && nodes.Length > 0)
			{
				style = nodes.getNodebyIndex(0).getResulting_StyleAttributes(null);
			}
			AM.CStyleAttributes result = new AM.CStyleAttributes();
			if (style != null)
			{
				style.copyTo(result);
			}
			return result;
		}

		public void setStyle(AM.CStyleAttributes styleAttributes)
		{
			CNodeList nodes = getStyleNodes();
			if (nodes == null || styleAttributes == null)
			{
				return;
			}
			OnInsert(enumInsert.Math_FormatStyle);
			for (int i = 0; i < nodes.Length; i++)
			{
				nodes.getNodebyIndex(i).setMathStyleRekursiv(styleAttributes);
			}
			styleChanged(nodes);
		}

		/// <summary>
		/// Bold and italic toggle on the first node's state; regular and -1 reset the style.
		/// </summary>
		public void setTextStyle(int style)
		{
			CNodeList nodes = getStyleNodes();
			if (nodes == null || nodes.Length == 0)
			{
				return;
			}
			OnInsert(enumInsert.Math_FormatStyle);
			CNode first = nodes.getNodebyIndex(0);
			bool bBold = !first.isBold();
			bool bItalic = !first.isItalic();
			for (int i = 0; i < nodes.Length; i++)
			{
				CNode node = nodes.getNodebyIndex(i);
				if (style == (int)enum_textStyle.bold)
				{
					node.setMathBoldRekursiv(bBold);
				}
				else if (style == (int)enum_textStyle.italic)
				{
					node.setMathItalicRekursiv(bItalic);
				}
				else if (style == (int)enum_textStyle.underline)
				{
					AM.CStyleAttributes underline = node.getResulting_StyleAttributes(null);
					if (underline == null)
					{
						underline = new AM.CStyleAttributes();
					}
					underline.bUnderline = !underline.bUnderline;
					node.setMathStyleRekursiv(underline);
				}
				else
				{
					node.setMathDefaultStyleRekursiv();
				}
			}
			styleChanged(nodes);
		}

		public void setColor(System.Drawing.Color color)
		{
			CNodeList nodes = getStyleNodes();
			if (nodes == null)
			{
				return;
			}
			OnInsert(enumInsert.Math_FormatStyle);
			for (int i = 0; i < nodes.Length; i++)
			{
				nodes.getNodebyIndex(i).setMathColorRekursiv(color);
			}
			styleChanged(nodes);
		}

		public void setBackColor(System.Drawing.Color color)
		{
			CNodeList nodes = getStyleNodes();
			if (nodes == null)
			{
				return;
			}
			OnInsert(enumInsert.Math_FormatStyle);
			for (int i = 0; i < nodes.Length; i++)
			{
				nodes.getNodebyIndex(i).setMathBackgroundColorRekursiv(color);
			}
			styleChanged(nodes);
		}

		/// <summary>
		/// A point size, stored relative to the document font size.
		/// </summary>
		public void setFontPTSize(int fontPTSize)
		{
			CNodeList nodes = getStyleNodes();
			if (nodes == null || fontPTSize <= 0 || CORE_FontSize <= 0)
			{
				return;
			}
			OnInsert(enumInsert.Math_FormatStyle);
			for (int i = 0; i < nodes.Length; i++)
			{
				nodes.getNodebyIndex(i).setMathSizeRekursiv(fontPTSize / (double)CORE_FontSize);
			}
			styleChanged(nodes);
		}

		#endregion
	}
}
