using System;

using MathEdit.Node;
using MathEdit.Types;

namespace MathEdit
{
	public partial class CMath : MathEdit.CMath_Core
	{
		#region Caret positions

		/// <summary>
		/// Nodes that lay their children out in a line, so the caret walks through them without
		/// stopping at their borders.
		/// </summary>
		private bool isRowLike(CNode node)
		{
			if (node == null || node.mType == null)
			{
				return false;
			}
			if (node.mType.Namespace != enumNamespace.mathML)
			{
				return true;
			}
			switch (node.mType.MathML_Type)
			{
				case enumType.m_row:
				case enumType.m_style:
				case enumType.m_padded:
				case enumType.m_error:
				case enumType.m_td:
				case enumType.m_math:
					return true;
			}
			return (node.level == 0);
		}

		/// <summary>
		/// Tokens and childless nodes: one step for the caret, or one per character in text.
		/// </summary>
		private bool isLeaf(CNode node)
		{
			if (IsEditableText(node) || firstVisibleChild(node) == null)
			{
				return true;
			}
			switch (node.mType.MathML_Type)
			{
				case enumType.m_sym:
				case enumType.m_num:
				case enumType.m_op:
				case enumType.m_text:
				case enumType.m_literal:
				case enumType.m_space:
				case enumType.m_glyph:
					return true;
			}
			return false;
		}

		private CNode firstVisibleChild(CNode node)
		{
			CNode child = node.firstChild;
			while (child != null && child.bVisible == false)
			{
				child = child.nextSibling;
			}
			return child;
		}

		private CNode lastVisibleChild(CNode node)
		{
			CNode child = node.lastChild;
			while (child != null && child.bVisible == false)
			{
				child = child.previousSibling;
			}
			return child;
		}

		private CNode nextVisibleSibling(CNode node)
		{
			CNode next = node.nextSibling;
			while (next != null && next.bVisible == false)
			{
				next = next.nextSibling;
			}
			return next;
		}

		private CNode previousVisibleSibling(CNode node)
		{
			CNode prev = node.previousSibling;
			while (prev != null && prev.bVisible == false)
			{
				prev = prev.previousSibling;
			}
			return prev;
		}

		/// <summary>
		/// The top the caret may not leave: the math root, or in HTML mode the blocks of the body.
		/// </summary>
		private bool isNavigationTop(CNode node)
		{
			if (node == null || node.level == 0)
			{
				return true;
			}
			if (CORE_ApplicationMode == enumApplicationMode.HTML && node.level < 2)
			{
				return true;
			}
			return (CORE_ApplicationMode == enumApplicationMode.MathML && node.level == 1 &&
					node.mType.MathML_Type == enumType.m_table && node.Class == "multiline");
		}

		/// <summary>
		/// The first caret position inside node.
		/// </summary>
		private void selectStart(CNode node)
		{
			while ((isRowLike(node) || node.mType.MathML_Type == enumType.m_tr) && firstVisibleChild(node) != null)
			{
				node = firstVisibleChild(node);
			}
			selectNode(node, false);
		}

		/// <summary>
		/// The last caret position inside node.
		/// </summary>
		private void selectEnd(CNode node)
		{
			while ((isRowLike(node) || node.mType.MathML_Type == enumType.m_tr) && lastVisibleChild(node) != null)
			{
				node = lastVisibleChild(node);
			}
			selectNode(node, !(isRowLike(node) && firstVisibleChild(node) == null));
		}

		/// <summary>
		/// One step right from the position before node.
		/// </summary>
		private void stepIntoFromLeft(CNode node)
		{
			if (isLeaf(node))
			{
				if (IsEditableText(node) && node.caretMax > 1)
				{
					selectNode(node, false);
					node.caret = 1;
				}
				else if (isRowLike(node))
				{
					moveBeside(node, true);
				}
				else
				{
					selectNode(node, true);
				}
			}
			else if (isRowLike(node))
			{
				stepIntoFromLeft(firstVisibleChild(node));
			}
			else
			{
				selectStart(firstVisibleChild(node));
			}
		}

		/// <summary>
		/// One step left from the position after node.
		/// </summary>
		private void stepIntoFromRight(CNode node)
		{
			if (isLeaf(node))
			{
				if (IsEditableText(node) && node.caretMax > 1)
				{
					selectNode(node, true);
					node.caret = node.caretMax - 1;
				}
				else if (isRowLike(node))
				{
					moveBeside(node, false);
				}
				else
				{
					selectNode(node, false);
				}
			}
			else if (isRowLike(node))
			{
				stepIntoFromRight(lastVisibleChild(node));
			}
			else
			{
				selectEnd(lastVisibleChild(node));
			}
		}

		/// <summary>
		/// One step right from the position after node (or left from the position before it):
		/// into or over the next sibling, to the next slot of a structure, or beside the structure
		/// when its last slot ends.
		/// </summary>
		private bool moveBeside(CNode node, bool right)
		{
			while (node != null)
			{
				CNode parent = node.parentNode;
				CNode next = right ? nextVisibleSibling(node) : previousVisibleSibling(node);
				if (next != null && !isNavigationTop(node))
				{
					if (isRowLike(parent))
					{
						if (right) stepIntoFromLeft(next);
						else stepIntoFromRight(next);
					}
					else if (right)
					{
						selectStart(next);
					}
					else
					{
						selectEnd(next);
					}
					return true;
				}
				if (parent == null || isNavigationTop(parent) || isNavigationTop(node))
				{
					return false;
				}
				if (isRowLike(parent) || parent.mType.MathML_Type == enumType.m_tr)
				{
					node = parent;
					continue;
				}
				selectNode(parent, right);
				return true;
			}
			return false;
		}

		#endregion

		#region Navigation

		public bool navigateRight()
		{
			return navigateRight(false);
		}

		/// <summary>
		/// One caret step right. bEndMultiSelect ends a selection first, as a key press does.
		/// </summary>
		public bool navigateRight(bool bEndMultiSelect)
		{
			try
			{
				if (bEndMultiSelect)
				{
					BeforeNavigate();
				}
				CNode node = getSelectedNode();
				if (node == null)
				{
					return false;
				}
				m_Select_UpDownPos = 0;
				if (IsEditableText(node) && node.caret < node.caretMax)
				{
					node.caret++;
					node._caretPix = 0;
					Update_StatusBar();
					return true;
				}
				if (node.caret < node.caretMax && !(isRowLike(node) && firstVisibleChild(node) == null))
				{
					if (isLeaf(node))
					{
						selectNode(node, true);
					}
					else if (isRowLike(node))
					{
						stepIntoFromLeft(firstVisibleChild(node));
					}
					else
					{
						selectStart(firstVisibleChild(node));
					}
					return true;
				}
				return moveBeside(node, true);
			}
			catch { }
			return false;
		}

		public bool navigateLeft()
		{
			return navigateLeft(false);
		}

		public bool navigateLeft(bool bEndMultiSelect)
		{
			try
			{
				if (bEndMultiSelect)
				{
					BeforeNavigate();
				}
				CNode node = getSelectedNode();
				if (node == null)
				{
					return false;
				}
				m_Select_UpDownPos = 0;
				if (IsEditableText(node) && node.caret > 0)
				{
					node.caret--;
					node._caretPix = 0;
					Update_StatusBar();
					return true;
				}
				if (node.caret > 0 && !(isRowLike(node) && firstVisibleChild(node) == null))
				{
					if (isLeaf(node))
					{
						selectNode(node, false);
					}
					else if (isRowLike(node))
					{
						stepIntoFromRight(lastVisibleChild(node));
					}
					else
					{
						selectEnd(lastVisibleChild(node));
					}
					return true;
				}
				return moveBeside(node, false);
			}
			catch { }
			return false;
		}

		public bool navigateUp()
		{
			return navigateVertical(true);
		}

		public bool navigateDown()
		{
			return navigateVertical(false);
		}

		/// <summary>
		/// Moves to the slot above or below: numerator and denominator, over and under scripts,
		/// superscript and subscript, the rows of a table, or a link the layout set. The caret
		/// lands at the same x as far as it can.
		/// </summary>
		private bool navigateVertical(bool bUp)
		{
			try
			{
				BeforeNavigate();
				CNode node = getSelectedNode();
				if (node == null || node.layout == null)
				{
					return false;
				}
				int x = node.layout.x() + node.caretPix;
				if (m_Select_UpDownPos != 0)
				{
					x = m_Select_UpDownPos;
				}
				CNode target = null;
				CNode n = node;
				while (target == null && n != null && !isNavigationTop(n))
				{
					target = getVerticalNeighbour(n, bUp);
					n = n.parentNode;
				}
				if (target == null && CORE_ApplicationMode == enumApplicationMode.HTML)
				{
					if (bUp)
					{
						target = getUpNode(node, x);
					}
					else
					{
						target = getDownNode(node, x);
					}
				}
				if (target == null)
				{
					return false;
				}
				selectNearest(target, x);
				m_Select_UpDownPos = x;
				return true;
			}
			catch { }
			return false;
		}

		private CNode getVerticalNeighbour(CNode n, bool bUp)
		{
			if (bUp && n.upNode != null)
			{
				return n.upNode;
			}
			if (!bUp && n.downNode != null)
			{
				return n.downNode;
			}
			CNode parent = n.parentNode;
			if (parent == null || parent.mType == null)
			{
				return null;
			}
			int index = 0;
			for (CNode c = parent.firstChild; c != null && c != n; c = c.nextSibling)
			{
				index++;
			}
			// Slot order from top to bottom for each structure.
			int[] order = null;
			switch (parent.mType.MathML_Type)
			{
				case enumType.m_frac:		order = new int[] { 0, 1 }; break;
				case enumType.m_over:		order = new int[] { 1, 0 }; break;
				case enumType.m_under:		order = new int[] { 0, 1 }; break;
				case enumType.m_underover:	order = new int[] { 2, 0, 1 }; break;
				case enumType.m_subsup:		order = new int[] { 2, 1 }; break;
				case enumType.m_tr:
				{
					CNode row = bUp ? previousVisibleSibling(parent) : nextVisibleSibling(parent);
					if (row == null)
					{
						return null;
					}
					CNode cell = row.firstChild;
					for (int i = 0; i < index && cell != null && cell.nextSibling != null; i++)
					{
						cell = cell.nextSibling;
					}
					return cell;
				}
			}
			if (order == null)
			{
				return null;
			}
			int pos = Array.IndexOf(order, index);
			if (pos == -1)
			{
				return null;
			}
			pos += bUp ? -1 : 1;
			if (pos < 0 || pos >= order.Length)
			{
				return null;
			}
			CNode slot = parent.firstChild;
			for (int i = 0; i < order[pos] && slot != null; i++)
			{
				slot = slot.nextSibling;
			}
			return slot;
		}

		/// <summary>
		/// The caret position inside container nearest to x.
		/// </summary>
		private void selectNearest(CNode container, int x)
		{
			CNode node = container;
			while (true)
			{
				if (isLeaf(node) || !isRowLike(node))
				{
					if (IsEditableText(node))
					{
						selectNode(node, false);
						node.caret = getCaretPos(node, x);
					}
					else if (isRowLike(node))
					{
						selectNode(node, false);
					}
					else
					{
						selectNode(node, x > node.layout.x() + node.layout.w() / 2);
					}
					return;
				}
				CNode found = lastVisibleChild(node);
				for (CNode c = firstVisibleChild(node); c != null; c = nextVisibleSibling(c))
				{
					if (x < c.layout.x() + c.layout.w())
					{
						found = c;
						break;
					}
				}
				node = found;
			}
		}

		public bool navigateUp_Block()
		{
			return navigate_Block(true);
		}

		public bool navigateDown_Block()
		{
			return navigate_Block(false);
		}

		/// <summary>
		/// HTML mode: to the start of the previous or next block.
		/// </summary>
		private bool navigate_Block(bool bUp)
		{
			BeforeNavigate();
			if (CORE_ApplicationMode != enumApplicationMode.HTML || m_SelectedRowNode == null)
			{
				return false;
			}
			CNode block = bUp ? m_SelectedRowNode.previousSibling : m_SelectedRowNode.nextSibling;
			if (block == null)
			{
				return false;
			}
			selectStart(block);
			return true;
		}

		/// <summary>
		/// Extends the selection one step in the given direction.
		/// </summary>
		public bool navigateShift(enum_cursor_direction direction)
		{
			bool bResult = false;
			switch (direction)
			{
				case enum_cursor_direction.left:
					bResult = navigateShiftLeft(0);
					break;
				case enum_cursor_direction.right:
					bResult = navigateShiftRight(0);
					break;
				case enum_cursor_direction.up:
					bResult = navigateShiftUp();
					break;
				case enum_cursor_direction.down:
					bResult = navigateShiftDown();
					break;
			}
			checkMultiSelect();
			return bResult;
		}

		/// <summary>
		/// Mirror of navigateShiftLeft: extends the selection over the next character or sibling;
		/// in a multi-line formula over the first node of the next line.
		/// </summary>
		private bool navigateShiftRight(int MultiSelect_UpDownPos)
		{
			try
			{
				m_MultiSelect_UpDownPos = MultiSelect_UpDownPos;
				CNode ActiveNode = getSelectedNode();
				if (ActiveNode == null || ActiveNode.mType.MathML_Type == enumType.h_td)
				{
					MultiSelect = false;
					return false;
				}
				if (applicationMode == enumApplicationMode.MathML && ActiveNode.level == 0)
				{
					return false;
				}
				if (!MultiSelect)
				{
					MultiSelect = true;
				}
				if (ActiveNode.caret < ActiveNode.caretMax)
				{
					ActiveNode.caret++;
					return true;
				}
				CNode next = ActiveNode.nextSibling;
				if (next != null && next.bVisible)
				{
					if (ActiveNode.parentNode != null && ActiveNode.parentNode.mType.Namespace == enumNamespace.mathML &&
						(ActiveNode.parentNode.mType.minChilds > 1 || ActiveNode.parentNode.mType.MathML_Type == enumType.m_multiscripts))
					{
						return false;
					}
					selectNode(next, false);
					if (IsEditableText(next) && next.caretMax > 1)
					{
						next.caret = 1;
					}
					else
					{
						next.caret = next.caretMax;
					}
					return true;
				}
				if (applicationMode == enumApplicationMode.MathML && IsNodeOnMultineLevel(ActiveNode))
				{
					CNode nextLine = ActiveNode.parentNode.parentNode.nextSibling;
					if (nextLine != null && nextLine.firstChild != null && nextLine.firstChild.firstChild != null)
					{
						CNode first = nextLine.firstChild.firstChild;
						selectNode(first, false);
						first.caret = (IsEditableText(first) && first.caretMax > 1) ? 1 : first.caretMax;
						if (m_MultiSelectNode != null && m_MultiSelectNode.parentNode == nextLine.firstChild)
						{
							MultiLineSelection = false;
							m_bMultiSelect = true;
						}
						else
						{
							MultiLineSelection = true;
						}
						return true;
					}
				}
				if (CORE_ApplicationMode == enumApplicationMode.HTML && IsHTMLParagraphLikeNode(ActiveNode.parentNode) &&
					ActiveNode.parentNode.nextSibling != null)
				{
					CNode nextBlock = ActiveNode.parentNode.nextSibling;
					if (IsHTMLParagraphLikeNode(nextBlock) && nextBlock.firstChild != null)
					{
						selectNode(nextBlock.firstChild, false);
						nextBlock.firstChild.caret = (IsEditableText(nextBlock.firstChild) && nextBlock.firstChild.caretMax > 1) ? 1 : nextBlock.firstChild.caretMax;
					}
					else
					{
						selectNode(nextBlock, true);
					}
					MultiBlockSelection = true;
					return true;
				}
			}
			catch { }
			return false;
		}

		/// <summary>
		/// Selects the whole formula, or in a multi-line formula the whole current line.
		/// </summary>
		public bool MathML_SelectAll()
		{
			CNode container = CORE_RootNode;
			if (container == null)
			{
				return false;
			}
			CNode node = getSelectedNode();
			if (node != null && IsNodeOnMultineLevel(node))
			{
				container = node.parentNode;
			}
			return selectRange(firstVisibleChild(container), lastVisibleChild(container));
		}

		public bool MathML_SelectToEndOfLine()
		{
			CNode node = getSelectedNode();
			if (node == null || node.parentNode == null)
			{
				return false;
			}
			if (!MultiSelect)
			{
				MultiSelect = true;
			}
			CNode last = lastVisibleChild(node.parentNode);
			CORE_SelectedNode = last;
			last.caretRight = true;
			checkMultiSelect();
			return true;
		}

		public bool MathML_SelectToStartOfLine()
		{
			CNode node = getSelectedNode();
			if (node == null || node.parentNode == null)
			{
				return false;
			}
			if (!MultiSelect)
			{
				MultiSelect = true;
			}
			CNode first = firstVisibleChild(node.parentNode);
			CORE_SelectedNode = first;
			first.caretRight = false;
			checkMultiSelect();
			return true;
		}

		/// <summary>
		/// Selects from the start of first to the end of last, which share a parent.
		/// </summary>
		private bool selectRange(CNode first, CNode last)
		{
			if (first == null || last == null)
			{
				return false;
			}
			MultiSelect = false;
			selectNode(last, true);
			m_MultiSelectNode = first;
			MultiSelectNode_Caret = 0;
			MultiSelectNode_CaretPix = -9999;
			m_bMultiSelect = true;
			return true;
		}

		/// <summary>
		/// Selects the word or token at the caret; in math a run of neighbouring numbers counts
		/// as one word.
		/// </summary>
		public void SelectWord()
		{
			CNode node = getSelectedNode();
			if (node == null || node.level < 1)
			{
				return;
			}
			if (node.caret == node.caretMax && !IsEditableText(node) && node.nextSibling != null)
			{
				node = node.nextSibling;
			}
			CNode first = node;
			CNode last = node;
			if (node.mType.MathML_Type == enumType.m_num)
			{
				while (first.previousSibling != null && first.previousSibling.mType.MathML_Type == enumType.m_num)
				{
					first = first.previousSibling;
				}
				while (last.nextSibling != null && last.nextSibling.mType.MathML_Type == enumType.m_num)
				{
					last = last.nextSibling;
				}
			}
			selectRange(first, last);
		}

		/// <summary>
		/// Ctrl+Right: to the start of the next node on the first level of the formula.
		/// </summary>
		public bool navigate_Next_Math_FirtLevelNode()
		{
			CNode top = getFirstLevelNode();
			if (top == null)
			{
				return false;
			}
			BeforeNavigate();
			CNode next = nextVisibleSibling(top);
			if (next == null)
			{
				if (getSelectedNode() == top && top.caretRight)
				{
					return false;
				}
				selectNode(top, true);
				return true;
			}
			selectNode(next, false);
			return true;
		}

		/// <summary>
		/// Ctrl+Left: to the start of the current or previous node on the first level.
		/// </summary>
		public bool navigate_Previous_Math_FirtLevelNode()
		{
			CNode top = getFirstLevelNode();
			if (top == null)
			{
				return false;
			}
			BeforeNavigate();
			CNode node = getSelectedNode();
			if (node == top && node.caret == 0 || node != top && node.caret == 0 && top.firstChild == null)
			{
				CNode prev = previousVisibleSibling(top);
				if (prev == null)
				{
					return false;
				}
				selectNode(prev, false);
				return true;
			}
			selectNode(top, false);
			return true;
		}

		/// <summary>
		/// The ancestor of the caret directly below the root, or below the line of a multi-line
		/// formula.
		/// </summary>
		private CNode getFirstLevelNode()
		{
			CNode node = getSelectedNode();
			if (node == null || CORE_ApplicationMode != enumApplicationMode.MathML || node.level < 1)
			{
				return null;
			}
			while (node.parentNode != null && node.parentNode.level > 0 && !IsNodeOnMultineLevel(node))
			{
				node = node.parentNode;
			}
			return node;
		}

		#endregion
	}
}
