using System;
using System.Xml;

using MathEdit.Node;
using MathEdit.Types;

namespace MathEdit
{
	public partial class CMath : MathEdit.CMath_Core
	{
		#region Paste cases

		/// <summary>
		/// What a clipboard fragment holds: a math fragment or block, multi-line math, one
		/// paragraph or pre (a fragment of inline content), or whole blocks.
		/// </summary>
		private enumCP_Cases getCP_Case(XmlNode node)
		{
			if (node == null || node.NodeType != XmlNodeType.Element)
			{
				return enumCP_Cases.none;
			}
			switch (node.Name)
			{
				case "math":
				{
					if (node.ChildNodes.Count == 1 && node.FirstChild.Name == "mtable" && node.FirstChild.Attributes != null)
					{
						XmlNode aClass = node.FirstChild.Attributes.GetNamedItem("class");
						if (aClass != null && aClass.Value == "multiline")
						{
							return enumCP_Cases.math_multiline_copy;
						}
					}
					// A formula of its own is a block only among HTML blocks; in a formula it is
					// content like any fragment.
					XmlNode aDisplay = node.Attributes.GetNamedItem("display");
					if (aDisplay != null && aDisplay.Value == "block" && CORE_ApplicationMode == enumApplicationMode.HTML)
					{
						return enumCP_Cases.math_block;
					}
					return enumCP_Cases.math_frag;
				}
				case "p": case "h1": case "h2": case "h3": case "h4": case "h5": case "h6": case "li": case "caption":
					return enumCP_Cases.para_frag;
				case "pre":
					return enumCP_Cases.pre_frag;
				case "td":
					return enumCP_Cases.TD_frag;
				case "table":
					return enumCP_Cases.table_block;
				case "img":
					return enumCP_Cases.image;
				case "html":
				case "body":
				{
					XmlNode first = null;
					bool bAllPre = true;
					foreach (XmlNode child in node.ChildNodes)
					{
						if (child.NodeType != XmlNodeType.Element)
						{
							continue;
						}
						if (first == null)
						{
							first = child;
						}
						if (child.Name != "pre")
						{
							bAllPre = false;
						}
					}
					if (first == null)
					{
						return enumCP_Cases.none;
					}
					if (bAllPre)
					{
						return enumCP_Cases.pre_block;
					}
					if (first.Name == "table")
					{
						return enumCP_Cases.table_block;
					}
					if (getCP_Case(first) == enumCP_Cases.para_frag)
					{
						return enumCP_Cases.para_block;
					}
					return enumCP_Cases.block;
				}
			}
			return enumCP_Cases.block;
		}

		/// <summary>
		/// Where the caret is: in math (a fragment, a multi-line formula, or on the math element
		/// of a block or inline equation), in a paragraph, pre or table cell, or on a block.
		/// </summary>
		private enumCP_Cases getCP_Case(CNode node)
		{
			if (node == null || node.mType == null)
			{
				return enumCP_Cases.none;
			}
			if (node.mType.Namespace == enumNamespace.mathML)
			{
				if (isMathElement(node) && node.level >= 2)
				{
					return node.mathML_DisplayStyle ? enumCP_Cases.math_block : enumCP_Cases.math_inline;
				}
				for (CNode n = node; n != null; n = n.parentNode)
				{
					if (IsNodeOnMultineLevel(n))
					{
						return enumCP_Cases.math_multiline;
					}
				}
				return enumCP_Cases.math_frag;
			}
			switch (node.mType.MathML_Type)
			{
				case enumType.h_pre:
					return (node.level == 2) ? enumCP_Cases.pre_block : enumCP_Cases.pre_frag;
				case enumType.h_td:
					return enumCP_Cases.TD_elem;
				case enumType.h_table:
					return enumCP_Cases.table_block;
				case enumType.h_img:
					if (node.parentNode != null && node.parentNode.mType.MathML_Type == enumType.h_td)
					{
						return enumCP_Cases.TD_frag;
					}
					return enumCP_Cases.image;
			}
			if (IsHTMLParagraphLikeNode(node) && node.level == 2)
			{
				return enumCP_Cases.para_block;
			}
			if (node.parentNode != null)
			{
				switch (node.parentNode.mType.MathML_Type)
				{
					case enumType.h_pre:
						return enumCP_Cases.pre_frag;
					case enumType.h_td:
						return enumCP_Cases.TD_frag;
				}
				if (IsHTMLParagraphLikeNode(node.parentNode))
				{
					return enumCP_Cases.para_frag;
				}
			}
			return enumCP_Cases.block;
		}

		#endregion

		#region HTML blocks

		/// <summary>
		/// Puts one pasted block in front of NodeToInsertAt, or after it when the caret stands
		/// behind the last block. The first and last block of a paste into a split paragraph are
		/// merged into the two halves instead. NODE_Fragment is either built here from node_child
		/// or comes ready made, as a list paragraph does.
		/// </summary>
		private void insertXMLFragment_Node(CNode NodeToInsertAt, CNode SelectedRowNode_Backup, XmlNode node_child, CNode NODE_Fragment,
			bool bIs_FirstNode, bool bIs_FirstNode_IN_LIST, bool bIs_LastNode_IN_LIST, bool bListParagraph,
			ref CNode NODE_LastInserted, ref CNode m_nMML, ref bool bNewLineEnd, bool bDoContextInsert)
		{
			if (NodeToInsertAt == null)
			{
				return;
			}
			if ((bIs_FirstNode_IN_LIST || bIs_LastNode_IN_LIST) && node_child != null)
			{
				CNode content = CreateNode(node_child.Name);
				content.loadFromXMLNode(node_child, CORE_Types, CORE_IDList, CORE_MathMLEntityManager, true, null);
				CNode target = bIs_FirstNode_IN_LIST ? SelectedRowNode_Backup : NodeToInsertAt;
				if (target == null)
				{
					return;
				}
				CNode firstMoved = content.firstChild;
				CNode lastMoved = content.lastChild;
				CNodeList oldChildren = bIs_LastNode_IN_LIST ? target.getChildNodes() : null;
				while (content.firstChild != null)
				{
					MoveNode_to_Parent_as_last_Child(content.firstChild, target);
				}
				if (oldChildren != null)
				{
					for (int i = 0; i < oldChildren.Length; i++)
					{
						MoveNode_to_Parent_as_last_Child(oldChildren.getNodebyIndex(i), target);
					}
				}
				SetRenderState_Changed(target);
				if (bIs_LastNode_IN_LIST && lastMoved != null)
				{
					selectNode(lastMoved, true);
					bNewLineEnd = true;
				}
				if (NODE_LastInserted == null)
				{
					NODE_LastInserted = firstMoved;
				}
				return;
			}

			CNode newNode = NODE_Fragment;
			if (node_child != null)
			{
				newNode.loadFromXMLNode(node_child, CORE_Types, CORE_IDList, CORE_MathMLEntityManager, false, null);
			}
			if (newNode == null || newNode.mType == null)
			{
				return;
			}
			bool bLinked;
			if (NodeToInsertAt.caretRight && NodeToInsertAt.nextSibling == null && NodeToInsertAt == CORE_SelectedNode)
			{
				bLinked = NodeToInsertAt.parentNode.appendChild(newNode);
			}
			else
			{
				bLinked = NodeToInsertAt.insertBefore(newNode);
			}
			if (!bLinked)
			{
				return;
			}
			SetRenderState_Added(newNode);
			if (NODE_LastInserted == null)
			{
				NODE_LastInserted = newNode;
			}
			m_nMML = null;
			if (node_child != null)
			{
				m_nMML = newNode.loadFromXMLNode(node_child, CORE_Types, CORE_IDList, CORE_MathMLEntityManager, true, null);
			}
			if (m_nMML != null)
			{
				selectNode(m_nMML, m_nMML.caretRight);
				bNewLineEnd = true;
			}
		}

		/// <summary>
		/// A pasted block inside a theorem belongs to that theorem.
		/// </summary>
		private void _insertXMLFragment_Paste_SetTheoremAttribute(XmlDocument xmlDoc, XmlNode node, CTheorem theorem)
		{
			if (node == null || theorem == null || node.NodeType != XmlNodeType.Element)
			{
				return;
			}
			XmlAttribute attribute = xmlDoc.CreateAttribute("title");
			attribute.Value = theorem.get_titleAttribute();
			node.Attributes.SetNamedItem(attribute);
		}

		/// <summary>
		/// The items of a ul or ol as list paragraphs, loaded the way a page load turns lists into
		/// paragraphs with their list level.
		/// </summary>
		private CNodeList GetItemListPatagraphs(XmlNode listNode)
		{
			CNodeList list = new CNodeList();
			XmlNode wrapper = listNode.OwnerDocument.CreateElement("body", CORE_HTMLNamespace);
			wrapper.AppendChild(listNode.CloneNode(true));
			CNode body = CreateNode("body");
			body.loadFromXMLNode(wrapper, CORE_Types, CORE_IDList, CORE_MathMLEntityManager, true, null);
			for (CNode child = body.firstChild; child != null; child = child.nextSibling)
			{
				list.appendItem(child);
			}
			return list;
		}

		/// <summary>
		/// Makes the selected row a list item, numbered or with a bullet.
		/// </summary>
		private void _setItemList(bool bNumbered, bool bOnInsert)
		{
			CNode row = m_SelectedRowNode;
			if (row == null || !IsHTMLParagraphLikeNode(row))
			{
				return;
			}
			if (bOnInsert)
			{
				OnInsert(bNumbered ? enumInsert.HTML_List_Ordered : enumInsert.HTML_List_Unordered);
			}
			if (row.itemList == 0)
			{
				row.itemList = 1;
			}
			row.itemListNum = bNumbered ? 1 : 0;
			row.calcItemListNumbering();
			SetRenderState_Changed(row);
			SetRenderState_To_NextBlockNode();
		}

		/// <summary>
		/// Drops what the editor does not keep from a loaded page: comments, processing
		/// instructions and annotations. Image sources are noted.
		/// </summary>
		private void load_preProcessor_Node(string sWorkingFolder, XmlDocument xmlDoc, XmlNode node)
		{
			if (node == null || node.ParentNode == null)
			{
				return;
			}
			if (node.NodeType == XmlNodeType.Comment || node.NodeType == XmlNodeType.ProcessingInstruction ||
				(node.NodeType == XmlNodeType.Element && (node.LocalName == "annotation" || node.LocalName == "annotation-xml")))
			{
				node.ParentNode.RemoveChild(node);
				return;
			}
			if (node.NodeType != XmlNodeType.Element)
			{
				return;
			}
			if (node.LocalName == "img" && node.Attributes != null)
			{
				XmlNode src = node.Attributes.GetNamedItem("src");
				if (src != null && src.Value.Length > 0)
				{
					m_Image_Scr_List.Add(src.Value);
				}
			}
			load_preProcessor(sWorkingFolder, xmlDoc, node);
		}

		#endregion

		#region Table of contents

		private CNode TableOfContents_find_TocNode()
		{
			CNode body = getHTMLBodyNode();
			if (body == null)
			{
				return null;
			}
			for (CNode node = body.firstChild; node != null; node = node.nextSibling)
			{
				if (node.mType.MathML_Type == enumType.h_table && node.Class == "s4s-toc-table")
				{
					return node;
				}
			}
			return null;
		}

		/// <summary>
		/// Folds the table of contents to its toggle or opens it again.
		/// </summary>
		private void Set_ShowTableOfContents(CNode tocNode, bool bShow)
		{
			if (tocNode == null)
			{
				return;
			}
			for (CNode child = tocNode.firstChild; child != null; child = child.nextSibling)
			{
				child.bVisible = bShow;
			}
			m_ShowTableOfContents = bShow;
			SetRenderState_Changed(tocNode);
			SetRenderState_To_NextBlockNode();
		}

		#endregion

		#region Theorem areas

		/// <summary>
		/// The drag handle along the bottom of a theorem area under (x, y), or null. Its range runs
		/// from the end of the theorem's first row to the end of the document.
		/// </summary>
		public CTheoremButton select_TheoremButton(int x, int y)
		{
			CNode body = getHTMLBodyNode();
			if (body == null || CORE_ApplicationMode != enumApplicationMode.HTML)
			{
				return null;
			}
			CNode first = null;
			for (CNode node = body.firstChild; node != null; node = node.nextSibling)
			{
				if (node.layout == null || !node.isTheorem)
				{
					continue;
				}
				if (CTheorem.isFirstTheorem(node))
				{
					first = node;
				}
				if (CTheorem.isLastTheorem(node) && first != null)
				{
					int nBottom = node.layout.y() + node.layout.h();
					if (y >= nBottom - 3 && y <= nBottom + 3 && x >= node.layout.x() && x <= node.layout.x() + node.layout.w())
					{
						CTheoremButton button = new CTheoremButton(node.layout.x(), nBottom - 3, node.layout.w(), 6, node.Theorem.Caption);
						button.Theorem = node.Theorem;
						button.Top = first.layout.y();
						button.Min = first.layout.y() + first.layout.h();
						button.Max = body.lastChild.layout.y() + body.lastChild.layout.h();
						button.Left = node.layout.x();
						button.Right = node.layout.x() + node.layout.w();
						button.Pos = nBottom;
						return button;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// The row of the theorem's area the position pos falls in, from its first row on.
		/// </summary>
		private CNode Theorem_GetAreaNode(int pos, CTheorem theorem)
		{
			CNode body = getHTMLBodyNode();
			if (body == null || theorem == null)
			{
				return null;
			}
			CNode node = body.firstChild;
			while (node != null && !(node.isTheorem && node.Theorem.ID == theorem.ID))
			{
				node = node.nextSibling;
			}
			CNode area = node;
			while (node != null && node.layout != null)
			{
				area = node;
				if (pos < node.layout.y() + node.layout.h())
				{
					break;
				}
				node = node.nextSibling;
			}
			return area;
		}

		/// <summary>
		/// The bottom of the row the dragged end of a theorem area would include.
		/// </summary>
		public int Theorem_GetArea(int pos, CTheorem theorem)
		{
			CNode node = Theorem_GetAreaNode(pos, theorem);
			if (node == null || node.layout == null)
			{
				return pos;
			}
			return node.layout.y() + node.layout.h();
		}

		/// <summary>
		/// Ends the theorem area at the row pos falls in: rows up to it join the theorem, later
		/// rows with its ID leave it. The change is one undo step.
		/// </summary>
		public void Theorem_ChangeArea(int pos, CTheorem theorem)
		{
			CNode last = Theorem_GetAreaNode(pos, theorem);
			if (last == null)
			{
				return;
			}
			CNode first = last;
			while (first.previousSibling != null && first.previousSibling.isTheorem && first.previousSibling.Theorem.ID == theorem.ID)
			{
				first = first.previousSibling;
			}
			UndoStackLOCK = false;
			StoreUndoBuffer_TheoremArea(first);
			string sTitle = theorem.get_titleAttribute();
			for (CNode node = first; node != null; node = node.nextSibling)
			{
				if (node.mAttributes == null)
				{
					node.mAttributes = new CAttributeList();
				}
				node.mAttributes.setAttribute("title", sTitle);
				SetRenderState_Changed(node);
				if (node == last)
				{
					break;
				}
			}
			for (CNode node = last.nextSibling; node != null && node.isTheorem && node.Theorem.ID == theorem.ID; node = node.nextSibling)
			{
				node.mAttributes.deleteAttribute(node.mAttributes.getNamedAttribute("title"));
				SetRenderState_Changed(node);
			}
			ChangedSinceLoad = true;
			Update_SectionNumbering();
		}

		#endregion

		#region Multi-line formulas

		/// <summary>
		/// Enter in a formula: the rest of the line from the caret on becomes a new line below. A
		/// one-line formula is first made a multi-line one.
		/// </summary>
		public bool Math_NL_NewLine()
		{
			try
			{
				CNode node = getSelectedNode();
				if (CORE_ApplicationMode != enumApplicationMode.MathML || node == null || node.level < 1 || MultiSelect)
				{
					return false;
				}
				OnInsert(enumInsert.Text_NewLine);
				if (!IsMathMultiline && !Math_Wrap_Current_Math_in_MultiLine())
				{
					return false;
				}
				node = getSelectedNode();
				CNode lineNode = node;
				while (lineNode != null && !IsNodeOnMultineLevel(lineNode))
				{
					lineNode = lineNode.parentNode;
				}
				if (lineNode == null)
				{
					return false;
				}
				CNode first;
				if (lineNode == node)
				{
					bool bSplitted = false;
					CNode right = splitTextNode(node, ref bSplitted);
					if (bSplitted)
					{
						first = right;
					}
					else
					{
						first = (node.caret == 0 && !(node.mType.MathML_Type == enumType.m_row && !node.hasChildNodes())) ? node : node.nextSibling;
					}
				}
				else
				{
					first = lineNode.nextSibling;
				}
				CNode td = lineNode.parentNode;
				CNode tr = td.parentNode;
				CNode newTr = CreateNode("mtr");
				CNode newTd = CreateNode("mtd");
				tr.insertAfter(newTr);
				newTr.appendChild(newTd);
				while (first != null)
				{
					CNode next = first.nextSibling;
					MoveNode_to_Parent_as_last_Child(first, newTd);
					first = next;
				}
				if (td.firstChild == null)
				{
					td.appendChild(new_mrow_Node());
				}
				if (newTd.firstChild == null)
				{
					newTd.appendChild(new_mrow_Node());
				}
				CORE_RootNode.setNodeLevels();
				selectNode(newTd.firstChild, false);
				ChangedSinceLoad = true;
				CORE_RenderMode = enumRenderMode.complete;
				return true;
			}
			catch { }
			return false;
		}

		/// <summary>
		/// Backspace at the start of a line: the line is joined to the end of the line above.
		/// </summary>
		private void Math_NL_BackLine()
		{
			CNode node = getSelectedNode();
			CNode td = node.parentNode;
			CNode tr = td.parentNode;
			CNode prevTr = tr.previousSibling;
			if (prevTr == null || prevTr.lastChild == null)
			{
				return;
			}
			CNode prevTd = prevTr.lastChild;
			CNode lastOfPrev = prevTd.lastChild;
			bool bPrevEmpty = (prevTd.childCount == 1 && lastOfPrev.mType.MathML_Type == enumType.m_row && !lastOfPrev.hasChildNodes());
			bool bEmpty = (td.childCount == 1 && td.firstChild.mType.MathML_Type == enumType.m_row && !td.firstChild.hasChildNodes());
			CNode first = td.firstChild;
			if (!bEmpty)
			{
				while (td.firstChild != null)
				{
					MoveNode_to_Parent_as_last_Child(td.firstChild, prevTd);
				}
			}
			deleteNode(tr, false, false);
			if (bPrevEmpty && !bEmpty)
			{
				deleteNode(lastOfPrev, false, false);
				selectNode(first, false);
			}
			else
			{
				selectNode(lastOfPrev, !bPrevEmpty);
			}
			CORE_RootNode.setNodeLevels();
			ChangedSinceLoad = true;
			CORE_RenderMode = enumRenderMode.complete;
		}

		/// <summary>
		/// Delete on an empty line of a multi-line formula removes the line; the caret goes to the
		/// start of the next line or the end of the one above.
		/// </summary>
		private bool Math_NL_onDelete_check_for_empty_matrix_row(CNode node)
		{
			if (!IsNodeOnMultineLevel(node) || node.mType.MathML_Type != enumType.m_row || node.hasChildNodes())
			{
				return false;
			}
			CNode td = node.parentNode;
			CNode tr = td.parentNode;
			if (td.childCount != 1 || (tr.nextSibling == null && tr.previousSibling == null))
			{
				return false;
			}
			OnInsert(enumInsert.Delete);
			CNode select;
			bool bRight;
			if (tr.nextSibling != null)
			{
				select = tr.nextSibling.firstChild.firstChild;
				bRight = false;
			}
			else
			{
				select = tr.previousSibling.lastChild.lastChild;
				bRight = true;
			}
			deleteNode(tr, false, false);
			CORE_RootNode.setNodeLevels();
			selectNode(select, bRight);
			ChangedSinceLoad = true;
			CORE_RenderMode = enumRenderMode.complete;
			return true;
		}

		#endregion
	}
}
