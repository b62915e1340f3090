using System;
using System.Drawing;

using MathEdit.Node;
using MathEdit.Types;

namespace MathEdit
{
	public partial class CMath : MathEdit.CMath_Core
	{
		#region Selection

		/// <summary>
		/// Puts the caret on node, at its right end when bCaretRight is set, else at its start.
		/// </summary>
		public void selectNode(CNode node, bool bCaretRight)
		{
			_selectNode(node, bCaretRight, true, true);
		}

		/// <summary>
		/// bSendEvents reports the new position to toolbar and status bar; bSetRowNode makes the
		/// block holding node the selected row.
		/// </summary>
		private void _selectNode(CNode node, bool bCaretRight, bool bSendEvents, bool bSetRowNode)
		{
			if (node == null)
			{
				return;
			}
			if (CORE_SelectedNode != node)
			{
				CORE_LastSelectedNode = CORE_SelectedNode;
			}
			CORE_SelectedNode = node;
			node.caretRight = bCaretRight;
			node._caretPix = 0;

			if (bSetRowNode)
			{
				CNode rowNode = GetRowNode(node);
				if (rowNode != m_SelectedRowNode)
				{
					m_LastSelectedRowNode = m_SelectedRowNode;
					m_SelectedRowNode = rowNode;
				}
			}
			if (bSendEvents)
			{
				Update_Toolbar();
				Update_StatusBar();
			}
		}

		/// <summary>
		/// The block a node belongs to: its level-2 ancestor in HTML mode, the root in MathML mode.
		/// </summary>
		private CNode GetRowNode(CNode node)
		{
			if (CORE_ApplicationMode != enumApplicationMode.HTML)
			{
				return CORE_RootNode;
			}
			CNode rowNode = node;
			while (rowNode != null && rowNode.level > 2)
			{
				rowNode = rowNode.parentNode;
			}
			if (rowNode != null && rowNode.level == 2)
			{
				return rowNode;
			}
			return null;
		}

		/// <summary>
		/// The first position of the document: the first child of the math root, or in HTML mode
		/// the first block of the body or its first child.
		/// </summary>
		public CNode GetHomeNode()
		{
			CNode node = CORE_RootNode;
			if (node == null)
			{
				return null;
			}
			if (CORE_ApplicationMode == enumApplicationMode.HTML)
			{
				CNode body = getHTMLBodyNode();
				if (body != null && body.firstChild != null)
				{
					node = body.firstChild;
					if (IsHTMLParagraphLikeNode(node) && node.firstChild != null)
					{
						node = node.firstChild;
					}
				}
				return node;
			}
			if (node.firstChild != null)
			{
				node = node.firstChild;
				// A single matrix as the whole formula is entered at its first cell.
				if (node.mType.MathML_Type == enumType.m_table && node.firstChild != null &&
					node.firstChild.firstChild != null && node.firstChild.firstChild.firstChild != null)
				{
					node = node.firstChild.firstChild.firstChild;
				}
			}
			return node;
		}

		public CNode getHTMLBodyNode()
		{
			try
			{
				if (CORE_RootNode != null)
				{
					if (CORE_RootNode.mType != null && CORE_RootNode.mType.MathML_Type == enumType.h_body)
					{
						return CORE_RootNode;
					}
					for (CNode node = CORE_RootNode.firstChild; node != null; node = node.nextSibling)
					{
						if (node.mType.MathML_Type == enumType.h_body)
						{
							return node;
						}
					}
				}
			}
			catch { }
			return null;
		}

		#endregion

		#region Node tests

		/// <summary>
		/// Token nodes holding plain text, where the caret can stand between characters.
		/// </summary>
		public bool IsEditableText(CNode node)
		{
			if (node == null || node.mType == null || node.hasChildNodes())
			{
				return false;
			}
			switch (node.mType.MathML_Type)
			{
				case enumType.m_sym:
				case enumType.m_num:
				case enumType.m_op:
				case enumType.m_text:
				case enumType.m_literal:
				case enumType.bradato_word:
					return true;
			}
			return false;
		}

		public bool IsHTMLParagraphLikeNode(CNode node)
		{
			return (node != null && node.mType != null && node.IsHTMLParagraphLikeNode());
		}

		/// <summary>
		/// Paragraph-like nodes as above; td is already one of them.
		/// </summary>
		public bool IsHTMLParagraphLikeNode_or_TD(CNode node)
		{
			if (node == null || node.mType == null)
			{
				return false;
			}
			return (node.IsHTMLParagraphLikeNode() || node.mType.MathML_Type == enumType.h_td);
		}

		public bool IsHTMLSectionNode(CNode node)
		{
			if (node == null || node.mType == null || node.mType.Namespace != enumNamespace.html)
			{
				return false;
			}
			switch (node.mType.MathML_Type)
			{
				case enumType.h_h1:
				case enumType.h_h2:
				case enumType.h_h3:
				case enumType.h_h4:
				case enumType.h_h5:
				case enumType.h_h6:
					return true;
			}
			return false;
		}

		/// <summary>
		/// A math element embedded in HTML.
		/// </summary>
		private bool isMathElement(CNode node)
		{
			return (node != null && node.mType != null && node.mType.MathML_Type == enumType.m_math);
		}

		/// <summary>
		/// Brackets, braces, parentheses and bars: operators that fence content.
		/// </summary>
		public bool IsFenceOperator(Garlanix.MathML.Entities.CMathMLEntity entity)
		{
			if (entity == null)
			{
				return false;
			}
			switch (entity.Name)
			{
				case "lpar": case "rpar": case "lsqb": case "rsqb": case "lcub": case "rcub":
				case "lbrack": case "rbrack": case "lbrace": case "rbrace":
				case "lang": case "rang": case "LeftAngleBracket": case "RightAngleBracket":
				case "lceil": case "rceil": case "lfloor": case "rfloor":
				case "LeftCeiling": case "RightCeiling": case "LeftFloor": case "RightFloor":
				case "verbar": case "vert": case "Verbar": case "Vert": case "mid": case "VerticalBar":
				case "lobrk": case "robrk": case "LeftDoubleBracket": case "RightDoubleBracket":
					return true;
			}
			return false;
		}

		/// <summary>
		/// True when right follows left on the same line, i.e. starts right of it.
		/// </summary>
		private bool IsHoricontalNeighbour(CNode left, CNode right)
		{
			try
			{
				return (left != null && right != null && right.layout.x() >= left.layout.x() + left.layout.w() - 1 &&
						right.layout.y() < left.layout.y() + left.layout.h() &&
						left.layout.y() < right.layout.y() + right.layout.h());
			}
			catch { }
			return false;
		}

		private string get_Class(CNode node)
		{
			if (node == null)
			{
				return "";
			}
			return node.Class;
		}

		private CNode HTMLTable_GetTABLENode_from_TDNode(CNode tdNode)
		{
			CNode node = tdNode;
			while (node != null && node.mType.MathML_Type != enumType.h_table)
			{
				node = node.parentNode;
			}
			return node;
		}

		/// <summary>
		/// Whether the caret node lies inside m_VisibleRectangle. If not, x and y give the shift
		/// that brings it in; with bShowOnTop the node is brought to the top.
		/// </summary>
		public bool IsNodeVisible(ref int x, ref int y, bool bShowOnTop)
		{
			x = 0;
			y = 0;
			try
			{
				CNode node = getSelectedNode();
				if (node == null || node.layout == null || m_VisibleRectangle.Width <= 0 || m_VisibleRectangle.Height <= 0)
				{
					return true;
				}
				int nX = node.layout.x() + node.caretPix;
				int nTop = node.layout.y();
				int nBottom = nTop + node.layout.h();
				if (bShowOnTop || nTop < m_VisibleRectangle.Top)
				{
					y = nTop - m_VisibleRectangle.Top;
				}
				else if (nBottom > m_VisibleRectangle.Bottom)
				{
					y = nBottom - m_VisibleRectangle.Bottom;
				}
				if (nX < m_VisibleRectangle.Left)
				{
					x = nX - m_VisibleRectangle.Left;
				}
				else if (nX + 2 > m_VisibleRectangle.Right)
				{
					x = nX + 2 - m_VisibleRectangle.Right;
				}
			}
			catch { }
			return (x == 0 && y == 0);
		}

		#endregion

		#region Render state

		/// <summary>
		/// Marks the block holding node for layout on the next render.
		/// </summary>
		public void SetRenderState_Changed(CNode node)
		{
			CNode blockNode = node;
			while (blockNode != null && blockNode.level > 2)
			{
				blockNode = blockNode.parentNode;
			}
			if (blockNode != null && blockNode.renderState != enumRenderState.added)
			{
				blockNode.renderState = enumRenderState.changed;
			}
		}

		/// <summary>
		/// Marks a newly inserted block, which has no position yet.
		/// </summary>
		public void SetRenderState_Added(CNode node)
		{
			if (node != null)
			{
				node.renderState = enumRenderState.added;
			}
		}

		/// <summary>
		/// After an insert the blocks behind the selected row move, so they are laid out again.
		/// </summary>
		private void SetRenderState_To_NextBlockNode()
		{
			CNode rowNode = m_SelectedRowNode;
			if (rowNode == null)
			{
				rowNode = GetRowNode(CORE_SelectedNode);
			}
			if (rowNode != null)
			{
				for (CNode node = rowNode.nextSibling; node != null; node = node.nextSibling)
				{
					SetRenderState_Changed(node);
				}
			}
			CORE_RenderMode = enumRenderMode.topFrame;
		}

		#endregion

		#region Events to the control

		/// <summary>
		/// Tells the toolbar the font family and size at the caret.
		/// </summary>
		public void Update_Toolbar()
		{
			try
			{
				if (m_UpdateToolbar != null)
				{
					string sFontFamily = "";
					string sFontSize = "";
					CNode node = CORE_SelectedNode;
					if (node != null)
					{
						sFontFamily = node.fontFamily;
						sFontSize = CORE_FontSize.ToString();
					}
					bool bEnable = (CORE_ApplicationMode == enumApplicationMode.HTML && !MathEnvironment);
					m_UpdateToolbar(this, new UpdateToolbar_EventArgs(enum_UpdateToolbar_Mode.set_FontFamily, sFontFamily, bEnable, sFontSize, bEnable, m_SelectedRowNode));
				}
			}
			catch { }
		}

		/// <summary>
		/// Tells the status bar the element type at the caret.
		/// </summary>
		public void Update_StatusBar()
		{
			try
			{
				if (m_UpdateTypeInfo != null && CORE_SelectedNode != null && CORE_SelectedNode.mType != null)
				{
					m_UpdateTypeInfo(this, new UpdateTypeInfo_EventArgs(CORE_SelectedNode.mType.name));
				}
			}
			catch { }
		}

		public void Refresh_And_Send_Events()
		{
			Update_Toolbar();
			Update_StatusBar();
			try
			{
				if (m_UndoRedoStackChanged != null)
				{
					m_UndoRedoStackChanged(this, new EventArgs());
				}
			}
			catch { }
		}

		private void SEND_EVENT_AfterInsert(enumInsertMethod InsertMethod)
		{
			try
			{
				if (m_AfterInsert != null)
				{
					m_AfterInsert(this, new AfterInsert_EventArgs(InsertMethod));
				}
			}
			catch { }
		}

		#endregion
	}
}
