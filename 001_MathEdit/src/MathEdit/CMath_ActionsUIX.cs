/*
 * Builds two-sided selections that span several table rows in MathML mode or several blocks in
 * HTML mode, keeps their caret ends in step with the caret, and moves the caret by line and by
 * word. The two create methods take the selected node and the multi-select node, put them in
 * document order, and make one selection from the earlier endpoint to the end of its row or block
 * and one from the start of the later row or block to the later endpoint; the wrapper is kept only
 * if its Check() passes. The created collections and the stored multi-select caret are shared
 * state read by the correct_CaretPos methods. Every public navigation method first calls
 * BeforeNavigate, which turns MultiSelect off before the caret moves.
 */
namespace MathEdit
{
	public partial class CMath : CMath_Core
	{
		/// <summary>
		/// Returns null unless both endpoints sit in different cells of rows of one table, at the
		/// levels this code checks. In that case it returns a wrapper whose first selection runs
		/// from the earlier endpoint to the end of its cell and whose second runs from the start of
		/// the later cell to the later endpoint. Any exception also yields null.
		/// </summary>
		public CMultiLineSelection_Collection MultiLineSelection_create()
		{
			CMultiLineSelection_Collection cMultiLineSelection_Collection = null;
			try
			{
				// Without an active multi-select, or with nothing selected, there is no second
				// endpoint to span to.
				if (!MultiSelect || CORE_SelectedNode == null)
				{
					return cMultiLineSelection_Collection;
				}
				getSelectedNode();
				getMultiSelectNode();
				Node.CNode cNode = getSelectedNode();
				Node.CNode cNode2 = getMultiSelectNode();
				// Endpoints under one parent lie in the same cell, which is an ordinary
				// single-range selection rather than a multi-line one, so null is returned.
				if (cNode.parentNode != null && cNode2.parentNode != null && cNode.parentNode == cNode2.parentNode)
				{
					return null;
				}
				// Both endpoints must pass IsNodeOnMultineLevel before any row structure is read.
				if (!IsNodeOnMultineLevel(cNode) || !IsNodeOnMultineLevel(cNode2))
				{
					return null;
				}
				bool flag = false;
				Node.CNode cNode3 = cNode.parentNode;
				Node.CNode cNode4 = cNode2.parentNode;
				Node.CNode cNode5 = cNode3.parentNode;
				Node.CNode cNode6 = cNode4.parentNode;
				// The parents are cells at level 3 and the grandparents are rows that must share
				// one table, in MathML mode only; otherwise no collection is built and null is
				// returned.
				if (cNode3 != null && cNode4 != null && cNode5 != null && cNode6 != null && CORE_ApplicationMode == enumApplicationMode.MathML && cNode3.level == 3 && cNode4.level == 3 && cNode5.parentNode != null && cNode6.parentNode != null && cNode5.parentNode == cNode6.parentNode)
				{
					// Rows are compared by index. If the selected node's row comes after the
					// multi-select node's row, the endpoints are swapped so that cNode is always
					// the earlier one, and flag records the swap for createSelectionCollection.
					// Example: selection in row 2 and multi-select node in row 0 gives 2 > 0, so
					// the row 0 endpoint becomes the start.
					if (cNode5.index > cNode6.index)
					{
						cNode = getMultiSelectNode();
						cNode2 = getSelectedNode();
						cNode3 = cNode.parentNode;
						cNode4 = cNode2.parentNode;
						cNode5 = cNode3.parentNode;
						cNode6 = cNode4.parentNode;
						flag = true;
					}
					int caret = 0;
					int caretMax = 0;
					// The multi-select node's own caret is stale, so its position is read from
					// m_MultiSelectNode_Caret; the selected node's live caret is used otherwise.
					if (cNode == m_MultiSelectNode)
					{
						caret = m_MultiSelectNode_Caret;
					}
					else
					{
						caret = cNode.caret;
					}
					// The first range ends at the last child of the start cell, at that child's
					// maximum caret, so the rest of the earlier row is covered.
					caretMax = cNode3.lastChild.caretMax;
					CSelection_Collection cSelection_Collection = createSelectionCollection(cNode, caret, cNode3.lastChild, caretMax, flag);
					caret = 0;
					if (cNode2 == m_MultiSelectNode)
					{
						caretMax = m_MultiSelectNode_Caret;
					}
					else
					{
						caretMax = cNode2.caret;
					}
					// The second range starts at caret 0 of the first child of the end cell and
					// stops at the later endpoint's caret.
					CSelection_Collection cSelection_Collection2 = createSelectionCollection(cNode4.firstChild, caret, cNode2, caretMax, flag);
					if (cSelection_Collection != null && cSelection_Collection2 != null)
					{
						cMultiLineSelection_Collection = new CMultiLineSelection_Collection(cSelection_Collection, cSelection_Collection2);
					}
				}
			}
			catch
			{
				// Any exception while walking the tree discards the partial result rather than
				// propagating.
				cMultiLineSelection_Collection = null;
			}
			// A collection that fails its own Check() is dropped, so callers see null as before.
			if (cMultiLineSelection_Collection != null && !cMultiLineSelection_Collection.Check())
			{
				cMultiLineSelection_Collection = null;
			}
			// When the first row's block node is at level 2, its parent is recorded as TABLE_Node
			// for later use by the collection.
			if (cMultiLineSelection_Collection != null && cMultiLineSelection_Collection.first_TR_blockNode != null && cMultiLineSelection_Collection.first_TR_blockNode.level == 2)
			{
				cMultiLineSelection_Collection.TABLE_Node = cMultiLineSelection_Collection.first_TR_blockNode.parentNode;
			}
			return cMultiLineSelection_Collection;
		}

		/// <summary>
		/// Writes the current caret into whichever end of the active multi-line selection is the
		/// selected node, so a caret moved inside an end node reshapes the selection. Only
		/// editable-text nodes are updated, and only the first match is taken.
		/// </summary>
		public void MultiLineSelection_correct_CaretPos()
		{
			try
			{
				bool flag = false;
				if (MultiLineSelection)
				{
					Node.CNode cNode = getSelectedNode();
					Node.CNode cNode2 = null;
					// Ends are tried in a fixed order: start of the first range, end of the last
					// range, end of the first range, then start of the last range. The flag stops
					// later checks once one end has been updated.
					if (m_MultiLineSelection_Collection.first_SelectionCollection != null)
					{
						cNode2 = m_MultiLineSelection_Collection.first_SelectionCollection.firstNode;
						if (cNode2 != null && cNode2 == cNode && IsEditableText(cNode2))
						{
							m_MultiLineSelection_Collection.first_SelectionCollection.m_CaretPos_Start = cNode.caret;
							flag = true;
						}
					}
					// The end of the last range is the outer end of the selection, checked right
					// after the outer start.
					if (!flag && m_MultiLineSelection_Collection.last_SelectionCollection != null)
					{
						cNode2 = m_MultiLineSelection_Collection.last_SelectionCollection.lastNode;
						if (cNode2 != null && cNode2 == cNode && IsEditableText(cNode2))
						{
							m_MultiLineSelection_Collection.last_SelectionCollection.m_CaretPos_End = cNode.caret;
							flag = true;
						}
					}
					// The inner ends, where the first range meets the row boundary, are tried only
					// after both outer ends.
					if (!flag && m_MultiLineSelection_Collection.first_SelectionCollection != null)
					{
						cNode2 = m_MultiLineSelection_Collection.first_SelectionCollection.lastNode;
						if (cNode2 != null && cNode2 == cNode && IsEditableText(cNode2))
						{
							m_MultiLineSelection_Collection.first_SelectionCollection.m_CaretPos_End = cNode.caret;
							flag = true;
						}
					}
					// This last test checks first_SelectionCollection for null but reads
					// last_SelectionCollection.firstNode; any exception is absorbed by the catch
					// below.
					if (!flag && m_MultiLineSelection_Collection.first_SelectionCollection != null)
					{
						cNode2 = m_MultiLineSelection_Collection.last_SelectionCollection.firstNode;
						if (cNode2 != null && cNode2 == cNode && IsEditableText(cNode2))
						{
							m_MultiLineSelection_Collection.last_SelectionCollection.m_CaretPos_Start = cNode.caret;
							flag = true;
						}
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Undoes a multiline wrapper that holds a single cell. When the root's only child is an
		/// m_table of class "multiline" with exactly one m_tr holding exactly one m_td, the cell's
		/// children are moved up to the root and the table is deleted. Nothing happens outside
		/// multiline mode or for any other shape.
		/// </summary>
		private void Check_MultiLine_SingleRow()
		{
			try
			{
				if (!IsMathMultiline)
				{
					return;
				}
				bool flag = false;
				Node.CNode cNode = null;
				Node.CNode cNode2 = null;
				Node.CNode cNode3 = null;
				Node.CNode cNode4 = null;
				try
				{
					cNode = CORE_RootNode;
					// Each level must have exactly one child of the expected type; with two rows,
					// for example, the table is kept.
					if (cNode.firstChild != null && cNode.childCount == 1 && cNode.firstChild.mType.MathML_Type == Types.enumType.m_table && cNode.firstChild.Class == "multiline")
					{
						cNode2 = cNode.firstChild;
						if (cNode2.firstChild != null && cNode2.childCount == 1 && cNode2.firstChild.mType.MathML_Type == Types.enumType.m_tr)
						{
							cNode3 = cNode2.firstChild;
							if (cNode3.firstChild != null && cNode3.childCount == 1 && cNode3.firstChild.mType.MathML_Type == Types.enumType.m_td)
							{
								cNode4 = cNode3.firstChild;
								flag = true;
							}
						}
					}
				}
				catch
				{
				}
				if (flag && cNode != null && cNode2 != null && cNode3 != null && cNode4 != null)
				{
					try
					{
						// Moving always takes the cell's current first child and appends it to the
						// root, so the loop ends when the cell is empty and the original child
						// order is kept.
						while (cNode4.firstChild != null)
						{
							MoveNode_to_Parent_as_last_Child(cNode4.firstChild, cNode);
						}
						// The emptied table is removed only after all content has been moved out
						// of it.
						deleteNode(cNode2, false, false);
					}
					catch
					{
					}
					// Child bookkeeping and node levels are recomputed because every moved node is
					// now one level closer to the root.
					cNode.calcChilds();
					cNode.setNodeLevels();
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Reads true while a multi-block collection exists. Setting true builds one from the
		/// current endpoints and clears MultiSelect if that fails or yields null. Setting false
		/// drops the collection, and first switches the render mode to topFrame if one was active.
		/// </summary>
		public bool MultiBlockSelection
		{
			get
			{
				if (m_MultiBlockSelection_Collection != null)
				{
					return true;
				}
				return false;
			}
			set
			{
				if (value)
				{
					try
					{
						m_MultiBlockSelection_Collection = MultiBlockSelection_create();
					}
					catch
					{
						m_MultiBlockSelection_Collection = null;
						MultiSelect = false;
					}
					if (m_MultiBlockSelection_Collection == null)
					{
						MultiSelect = false;
					}
				}
				else
				{
					// The render mode is switched only when a selection is actually being cleared,
					// not on a redundant false.
					if (m_MultiBlockSelection_Collection != null)
					{
						CORE_RenderMode = Node.enumRenderMode.topFrame;
					}
					m_MultiBlockSelection_Collection = null;
				}
			}
		}

		/// <summary>
		/// Same caret write-back as the multi-line version, applied to the multi-block collection
		/// with the same order of end checks and the same editable-text condition.
		/// </summary>
		public void MultiBlockSelection_correct_CaretPos()
		{
			try
			{
				bool flag = false;
				if (MultiBlockSelection)
				{
					Node.CNode cNode = getSelectedNode();
					Node.CNode cNode2 = null;
					if (m_MultiBlockSelection_Collection.first_SelectionCollection != null)
					{
						cNode2 = m_MultiBlockSelection_Collection.first_SelectionCollection.firstNode;
						if (cNode2 != null && cNode2 == cNode && IsEditableText(cNode2))
						{
							m_MultiBlockSelection_Collection.first_SelectionCollection.m_CaretPos_Start = cNode.caret;
							flag = true;
						}
					}
					if (!flag && m_MultiBlockSelection_Collection.last_SelectionCollection != null)
					{
						cNode2 = m_MultiBlockSelection_Collection.last_SelectionCollection.lastNode;
						if (cNode2 != null && cNode2 == cNode && IsEditableText(cNode2))
						{
							m_MultiBlockSelection_Collection.last_SelectionCollection.m_CaretPos_End = cNode.caret;
							flag = true;
						}
					}
					if (!flag && m_MultiBlockSelection_Collection.first_SelectionCollection != null)
					{
						cNode2 = m_MultiBlockSelection_Collection.first_SelectionCollection.lastNode;
						if (cNode2 != null && cNode2 == cNode && IsEditableText(cNode2))
						{
							m_MultiBlockSelection_Collection.first_SelectionCollection.m_CaretPos_End = cNode.caret;
							flag = true;
						}
					}
					if (!flag && m_MultiBlockSelection_Collection.first_SelectionCollection != null)
					{
						cNode2 = m_MultiBlockSelection_Collection.last_SelectionCollection.firstNode;
						if (cNode2 != null && cNode2 == cNode && IsEditableText(cNode2))
						{
							m_MultiBlockSelection_Collection.last_SelectionCollection.m_CaretPos_Start = cNode.caret;
							flag = true;
						}
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// HTML counterpart of MultiLineSelection_create, working with blocks at level 2. It
		/// handles two cases. In the first, both endpoints sit inside two level-2 blocks of one
		/// parent and two ranges are built. In the second, one endpoint is itself a level-2 block,
		/// which is taken whole, and the other sits inside a level-2 block, which gets a partial
		/// range.
		/// </summary>
		public CMultiBlockSelection_Collection MultiBlockSelection_create()
		{
			CMultiBlockSelection_Collection cMultiBlockSelection_Collection = null;
			try
			{
				if (!MultiSelect || CORE_SelectedNode == null)
				{
					return cMultiBlockSelection_Collection;
				}
				getSelectedNode();
				getMultiSelectNode();
				Node.CNode cNode = getSelectedNode();
				Node.CNode cNode2 = getMultiSelectNode();
				// Endpoints sharing a parent lie in the same block, so null is returned.
				if (cNode.parentNode != null && cNode2.parentNode != null && cNode.parentNode == cNode2.parentNode)
				{
					return null;
				}
				bool flag = false;
				Node.CNode cNode3 = cNode.parentNode;
				Node.CNode cNode4 = cNode2.parentNode;
				// Only HTML mode is handled; in any other mode the result stays null.
				if (cNode3 != null && cNode4 != null && CORE_ApplicationMode == enumApplicationMode.HTML)
				{
					if (cNode3.level == 2 && cNode4.level == 2)
					{
						// Both blocks must share a parent, normally the body, for a cross-block
						// range.
						if (cNode3.parentNode == cNode4.parentNode)
						{
							// Blocks are ordered by index as in the multi-line case, and flag
							// marks the swap.
							if (cNode3.index > cNode4.index)
							{
								cNode = getMultiSelectNode();
								cNode2 = getSelectedNode();
								cNode3 = cNode.parentNode;
								cNode4 = cNode2.parentNode;
								flag = true;
							}
							int caret = 0;
							int caretMax = 0;
							// The multi-select endpoint again takes its caret from
							// m_MultiSelectNode_Caret.
							if (cNode == m_MultiSelectNode)
							{
								caret = m_MultiSelectNode_Caret;
							}
							else
							{
								caret = cNode.caret;
							}
							caretMax = cNode3.lastChild.caretMax;
							CSelection_Collection selection_Collection = createSelectionCollection(cNode, caret, cNode3.lastChild, caretMax, flag);
							caret = 0;
							if (cNode2 == m_MultiSelectNode)
							{
								caretMax = m_MultiSelectNode_Caret;
							}
							else
							{
								caretMax = cNode2.caret;
							}
							CSelection_Collection selection_Collection2 = createSelectionCollection(cNode4.firstChild, caret, cNode2, caretMax, flag);
							if (selection_Collection != null && selection_Collection2 != null)
							{
								cMultiBlockSelection_Collection = new CMultiBlockSelection_Collection(selection_Collection, selection_Collection2);
							}
						}
					}
					else if ((cNode3.level == 2 && cNode2.level == 2) || (cNode.level == 2 && cNode4.level == 2))
					{
						// The selected node's parent is a block and the multi-select node is a
						// block. That block becomes cNode4; if the partial endpoint's block comes
						// later, the endpoints are swapped so the whole block is first.
						if (cNode3.level == 2 && cNode2.level == 2)
						{
							cNode4 = cNode2;
							if (cNode3.index > cNode4.index)
							{
								Node.CNode cNode5 = cNode;
								cNode = cNode2;
								cNode2 = cNode5;
								cNode3 = cNode;
								cNode4 = cNode2.parentNode;
								flag = true;
							}
						}
						// After the first branch swaps, this test also holds, but its index test
						// no longer swaps. It swaps on its own only when the selected node is the
						// whole block and comes after the other endpoint's block.
						if (cNode.level == 2 && cNode4.level == 2)
						{
							cNode3 = cNode;
							if (cNode3.index > cNode4.index)
							{
								Node.CNode cNode6 = cNode;
								cNode = cNode2;
								cNode2 = cNode6;
								cNode3 = cNode.parentNode;
								cNode4 = cNode2;
								flag = true;
							}
						}
						// After normalising, either the later endpoint is the whole block, with
						// cNode2 == cNode4, or the earlier one is, with cNode == cNode3. The
						// partial side gets a range and the whole block is passed as a node.
						if (cNode2 == cNode4)
						{
							int caret2 = 0;
							int caretMax2 = 0;
							if (cNode == m_MultiSelectNode)
							{
								caret2 = m_MultiSelectNode_Caret;
							}
							else
							{
								caret2 = cNode.caret;
							}
							caretMax2 = cNode3.lastChild.caretMax;
							CSelection_Collection selection_Collection3 = createSelectionCollection(cNode, caret2, cNode3.lastChild, caretMax2, flag);
							if (selection_Collection3 != null)
							{
								cMultiBlockSelection_Collection = new CMultiBlockSelection_Collection(selection_Collection3, cNode2);
							}
						}
						else if (cNode == cNode3)
						{
							// The whole block comes first here, so only the later block needs a
							// range, from its start at caret 0 to the later endpoint.
							int caret3 = 0;
							int caretMax3 = 0;
							caret3 = 0;
							if (cNode2 == m_MultiSelectNode)
							{
								caretMax3 = m_MultiSelectNode_Caret;
							}
							else
							{
								caretMax3 = cNode2.caret;
							}
							CSelection_Collection selection_Collection4 = createSelectionCollection(cNode4.firstChild, caret3, cNode2, caretMax3, flag);
							if (selection_Collection4 != null)
							{
								cMultiBlockSelection_Collection = new CMultiBlockSelection_Collection(cNode, selection_Collection4);
							}
						}
					}
				}
			}
			catch
			{
				cMultiBlockSelection_Collection = null;
			}
			if (cMultiBlockSelection_Collection != null && !cMultiBlockSelection_Collection.Check())
			{
				cMultiBlockSelection_Collection = null;
			}
			// As in the multi-line case, a level-2 first block fixes m_bodyNode as its parent.
			if (cMultiBlockSelection_Collection != null && cMultiBlockSelection_Collection.first_blockNode != null && cMultiBlockSelection_Collection.first_blockNode.level == 2)
			{
				cMultiBlockSelection_Collection.m_bodyNode = cMultiBlockSelection_Collection.first_blockNode.parentNode;
			}
			return cMultiBlockSelection_Collection;
		}

		/// <summary>
		/// Every navigation entry point calls this, so moving the caret always ends a pending
		/// multi-select.
		/// </summary>
		private void BeforeNavigate()
		{
			MultiSelect = false;
		}

		/// <summary>
		/// In HTML mode, selects m_SelectedRowNode when one exists and is not already the
		/// selection. Returns false when nothing changed.
		/// </summary>
		public bool Navigate_to_RowNode()
		{
			BeforeNavigate();
			if (CORE_ApplicationMode == enumApplicationMode.HTML && CORE_SelectedNode != null && m_SelectedRowNode != null && CORE_SelectedNode != m_SelectedRowNode)
			{
				selectNode(m_SelectedRowNode, false);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Moves to the last node on the current visual line and returns whether it moved. In HTML
		/// mode the line is found from layout x positions among siblings; in MathML mode the end is
		/// the last node of the current multiline cell, or of the root.
		/// </summary>
		public bool navigate_EndOfLine()
		{
			BeforeNavigate();
			Node.CNode cNode = null;
			Node.CNode cNode2 = null;
			try
			{
				if (CORE_ApplicationMode == enumApplicationMode.HTML)
				{
					if (CORE_SelectedNode != null)
					{
						Node.CNode cNode3 = null;
						cNode2 = getSelectedNode();
						if (cNode2 != null)
						{
							// A node directly inside a paragraph-like block or TD is its own line
							// anchor.
							if (IsHTMLParagraphLikeNode_or_TD(cNode2.parentNode))
							{
								cNode3 = cNode2;
							}
							else if (cNode2.mType.Namespace == Types.enumNamespace.mathML)
							{
								// A node inside a formula climbs at most 100 parents to the Root,
								// and the formula then acts as one inline node of the paragraph.
								// Formulas inside an h_td are excluded.
								Node.CNode cNode4 = cNode2;
								int num = 100;
								int num2 = 0;
								while (cNode4.mType.MathML_Type != Types.enumType.Root && num2 < num)
								{
									cNode4 = cNode4.parentNode;
									num2++;
								}
								if (IsHTMLParagraphLikeNode_or_TD(cNode4.parentNode) && cNode4.parentNode.mType.MathML_Type != Types.enumType.h_td)
								{
									cNode3 = cNode4;
								}
							}
						}
						if (cNode3 != null)
						{
							Node.CNode cNode5 = cNode3;
							// Siblings are followed while each lies further right. The first
							// sibling whose x is not greater marks a wrap to the next line.
							// Example: x values 10, 40, 90, 5 stop at the node at 90.
							while (cNode5 != null && cNode5.nextSibling != null && cNode5.nextSibling.layout.x() > cNode5.layout.x())
							{
								cNode5 = cNode5.nextSibling;
							}
							// The found node must be visible, not skipped, not virtual and still
							// inside a paragraph-like parent, or nothing is selected.
							if (!cNode5.bSkip && cNode5.bVisible && !cNode5.bVirtualChild && IsHTMLParagraphLikeNode_or_TD(cNode5.parentNode))
							{
								cNode = cNode5;
							}
						}
						if (cNode != null)
						{
							// The remembered vertical column is reset, since a horizontal jump
							// invalidates it. True is passed to selectNode, as this file does when
							// landing at a node's end.
							m_Select_UpDownPos = 0;
							selectNode(cNode, true);
							return true;
						}
					}
				}
				else if (CORE_SelectedNode != null)
				{
					cNode2 = getSelectedNode();
					if (cNode2 != null && cNode2.mType.Namespace == Types.enumNamespace.mathML)
					{
						bool flag = false;
						// A root whose only child is an m_table of class "multiline" marks a
						// multiline equation, where the line is one level-3 cell.
						if (CORE_RootNode != null && CORE_RootNode.mType.MathML_Type == Types.enumType.Root)
						{
							if (CORE_RootNode.childCount == 1 && CORE_RootNode.firstChild.mType.MathML_Type == Types.enumType.m_table && CORE_RootNode.firstChild.Class == "multiline")
							{
								flag = true;
							}
							if (flag)
							{
								// Climbs until the parent is a level-3 m_td, so cNode2 becomes the
								// cell's direct child that holds the caret.
								while (cNode2.parentNode != null && (cNode2.parentNode.mType.MathML_Type != Types.enumType.m_td || cNode2.parentNode.level != 3))
								{
									cNode2 = cNode2.parentNode;
								}
								if (cNode2.parentNode != null && cNode2.parentNode.mType.MathML_Type == Types.enumType.m_td && cNode2.parentNode.level == 3)
								{
									// The end of the line is the cell's last child.
									cNode = cNode2.parentNode.lastChild;
									if (cNode != null)
									{
										selectNode(cNode, true);
										return true;
									}
								}
							}
							else
							{
								// In a plain formula the whole root is one line, so its last child
								// is used unless that child is itself the level-1 multiline table.
								cNode = CORE_RootNode.lastChild;
								if (cNode != null && (cNode.mType.MathML_Type != Types.enumType.m_table || cNode.level != 1 || !(cNode.Class == "multiline")))
								{
									selectNode(cNode, true);
									return true;
								}
							}
						}
					}
				}
			}
			catch
			{
			}
			return false;
		}

		/// <summary>
		/// Mirror of navigate_EndOfLine that lands on the first node of the current line and passes
		/// false to selectNode.
		/// </summary>
		public bool navigate_StartOfLine()
		{
			BeforeNavigate();
			Node.CNode cNode = null;
			Node.CNode cNode2 = null;
			try
			{
				if (CORE_ApplicationMode == enumApplicationMode.HTML)
				{
					if (CORE_SelectedNode != null)
					{
						Node.CNode cNode3 = null;
						cNode = getSelectedNode();
						if (cNode != null)
						{
							if (IsHTMLParagraphLikeNode_or_TD(cNode.parentNode))
							{
								cNode3 = cNode;
							}
							else if (cNode.mType.Namespace == Types.enumNamespace.mathML)
							{
								Node.CNode cNode4 = cNode;
								int num = 100;
								int num2 = 0;
								while (cNode4.mType.MathML_Type != Types.enumType.Root && num2 < num)
								{
									cNode4 = cNode4.parentNode;
									num2++;
								}
								if (IsHTMLParagraphLikeNode_or_TD(cNode4.parentNode) && cNode4.parentNode.mType.MathML_Type != Types.enumType.h_td)
								{
									cNode3 = cNode4;
								}
							}
						}
						if (cNode3 != null)
						{
							Node.CNode cNode5 = cNode3;
							// Previous siblings are followed while each lies further left; the
							// first one not to the left marks the start of the line.
							while (cNode5 != null && cNode5.previousSibling != null && cNode5.previousSibling.layout.x() < cNode5.layout.x())
							{
								cNode5 = cNode5.previousSibling;
							}
							if (!cNode5.bSkip && cNode5.bVisible && !cNode5.bVirtualChild && IsHTMLParagraphLikeNode_or_TD(cNode5.parentNode))
							{
								cNode2 = cNode5;
							}
						}
						if (cNode2 != null)
						{
							m_Select_UpDownPos = 0;
							selectNode(cNode2, false);
							return true;
						}
					}
				}
				else if (CORE_SelectedNode != null)
				{
					cNode = getSelectedNode();
					if (cNode != null && cNode.mType.Namespace == Types.enumNamespace.mathML)
					{
						bool flag = false;
						if (CORE_RootNode != null && CORE_RootNode.mType.MathML_Type == Types.enumType.Root)
						{
							if (CORE_RootNode.childCount == 1 && CORE_RootNode.firstChild.mType.MathML_Type == Types.enumType.m_table && CORE_RootNode.firstChild.Class == "multiline")
							{
								flag = true;
							}
							if (flag)
							{
								while (cNode.parentNode != null && (cNode.parentNode.mType.MathML_Type != Types.enumType.m_td || cNode.parentNode.level != 3))
								{
									cNode = cNode.parentNode;
								}
								if (cNode.parentNode != null && cNode.parentNode.mType.MathML_Type == Types.enumType.m_td && cNode.parentNode.level == 3)
								{
									cNode2 = cNode.parentNode.firstChild;
									if (cNode2 != null)
									{
										selectNode(cNode2, false);
										return true;
									}
								}
							}
							else
							{
								// A plain formula's line starts at the root's first child, again
								// skipping a level-1 multiline table.
								cNode2 = CORE_RootNode.firstChild;
								if (cNode2 != null && (cNode2.mType.MathML_Type != Types.enumType.m_table || cNode2.level != 1 || !(cNode2.Class == "multiline")))
								{
									selectNode(cNode2, false);
									return true;
								}
							}
						}
					}
				}
			}
			catch
			{
			}
			return false;
		}

		/// <summary>
		/// True only for an m_td whose ancestors are, in order, m_tr, m_table, Root, h_td, h_tr,
		/// h_tbody and an h_table that IsEquationArrayBlock accepts. This is a matrix cell inside a
		/// formula placed in an equation-array table cell. Any exception gives false.
		/// </summary>
		private static bool Is_MatrixCell_Inside_EqnArray(Node.CNode node)
		{
			try
			{
				if (node != null && node.mType.MathML_Type == Types.enumType.m_td && node.parentNode != null && node.parentNode.mType.MathML_Type == Types.enumType.m_tr && node.parentNode.parentNode != null && node.parentNode.parentNode.mType.MathML_Type == Types.enumType.m_table && node.parentNode.parentNode.parentNode != null && node.parentNode.parentNode.parentNode.mType.MathML_Type == Types.enumType.Root && node.parentNode.parentNode.parentNode.parentNode != null && node.parentNode.parentNode.parentNode.parentNode.mType.MathML_Type == Types.enumType.h_td && node.parentNode.parentNode.parentNode.parentNode.parentNode != null && node.parentNode.parentNode.parentNode.parentNode.parentNode.mType.MathML_Type == Types.enumType.h_tr && node.parentNode.parentNode.parentNode.parentNode.parentNode.parentNode != null && node.parentNode.parentNode.parentNode.parentNode.parentNode.parentNode.mType.MathML_Type == Types.enumType.h_tbody && node.parentNode.parentNode.parentNode.parentNode.parentNode.parentNode.parentNode != null && node.parentNode.parentNode.parentNode.parentNode.parentNode.parentNode.parentNode.mType.MathML_Type == Types.enumType.h_table && Node.CNode.IsEquationArrayBlock(node.parentNode.parentNode.parentNode.parentNode.parentNode.parentNode.parentNode))
				{
					return true;
				}
			}
			catch
			{
			}
			return false;
		}

		/// <summary>
		/// Moves right by one word in HTML mode and returns whether the caret was handled. Inline
		/// siblings of a paragraph count as words, and a formula inside a paragraph counts as one
		/// word. Inside equation-array cells and h_td formulas it steps between top-level formula
		/// children. Table cells, captions and block edges fall back to navigateRight.
		/// </summary>
		public bool navigate_NextWord()
		{
			BeforeNavigate();
			try
			{
				if (CORE_ApplicationMode == enumApplicationMode.HTML && CORE_SelectedNode != null)
				{
					Node.CNode cNode = null;
					Node.CNode cNode2 = null;
					Node.CNode cNode3 = null;
					cNode2 = getSelectedNode();
					if (cNode2 != null)
					{
						// Cells and captions have no word structure, so a plain right move is
						// used.
						if (cNode2.mType.MathML_Type == Types.enumType.h_td || cNode2.mType.MathML_Type == Types.enumType.h_caption)
						{
							return navigateRight();
						}
						if (IsHTMLParagraphLikeNode_or_TD(cNode2.parentNode))
						{
							cNode3 = cNode2;
						}
						else
						{
							// A paragraph-like node itself has no inline word to step from, so a
							// plain right move is used.
							if (IsHTMLParagraphLikeNode_or_TD(cNode2))
							{
								return navigateRight();
							}
							// A level-2 block with its caret at 0 moves right if there is anything
							// to enter or pass. With neither children nor a next sibling, it
							// reports success without moving.
							if (cNode2.level == 2 && cNode2.caret == 0)
							{
								if (cNode2.firstChild != null || cNode2.nextSibling != null)
								{
									return navigateRight();
								}
								return true;
							}
							else if (cNode2.mType.Namespace == Types.enumNamespace.mathML)
							{
								// The Root itself is not a word position, so false is returned.
								if (cNode2.mType.MathML_Type == Types.enumType.Root)
								{
									return false;
								}
								try
								{
									// At the very end of the last node of an equation-array mtable
									// cell, a word step leaves the cell with a plain right move.
									if (cNode2.caret == cNode2.caretMax && cNode2.nextSibling == null && cNode2.parentNode != null && cNode2.parentNode.mType.MathML_Type == Types.enumType.m_td && cNode2.parentNode.parentNode != null && cNode2.parentNode.parentNode.mType.MathML_Type == Types.enumType.m_tr && cNode2.parentNode.parentNode.parentNode != null && cNode2.parentNode.parentNode.parentNode.mType.MathML_Type == Types.enumType.m_table && Node.CNode.Is_mtable_EqnArray(cNode2.parentNode.parentNode.parentNode))
									{
										return navigateRight();
									}
								}
								catch
								{
								}
								// Climbs at most 100 levels, stopping at the first node whose
								// parent is either an equation-array matrix cell (flag set) or the
								// Root. cNode5 is that top-level child, and cNode6 ends as its
								// parent because the loop advances once more before it exits.
								Node.CNode cNode4 = null;
								Node.CNode cNode5 = null;
								Node.CNode cNode6 = cNode2;
								int num = 100;
								int num2 = 0;
								bool flag = false;
								while (cNode6 != null && cNode5 == null && num2 < num)
								{
									if (cNode6.parentNode != null)
									{
										if (Is_MatrixCell_Inside_EqnArray(cNode6.parentNode))
										{
											cNode5 = cNode6;
											flag = true;
										}
										else if (cNode6.parentNode.mType.MathML_Type == Types.enumType.Root)
										{
											cNode5 = cNode6;
										}
									}
									cNode6 = cNode6.parentNode;
									num2++;
								}
								// Inside an equation-array cell the word is the top-level child.
								// Move to the next one, or go to the end of the last one and then
								// step right out of it.
								if (flag)
								{
									if (cNode6 != null && cNode6.mType.MathML_Type == Types.enumType.m_td && cNode5 != null && cNode5.parentNode == cNode6)
									{
										if (cNode5.nextSibling != null)
										{
											selectNode(cNode5.nextSibling, false);
											return true;
										}
										selectNode(cNode5, true);
										return navigateRight();
									}
									return false;
								}
								else if (cNode6 != null && cNode6.mType.MathML_Type == Types.enumType.Root && cNode5 != null && cNode5.parentNode == cNode6)
								{
									cNode4 = cNode6;
									// A formula inside a paragraph becomes the anchor as a whole,
									// so the next word is the sibling after the formula.
									if (IsHTMLParagraphLikeNode(cNode4.parentNode))
									{
										cNode3 = cNode4;
									}
									else
									{
										// In a formula in an HTML table cell, step to the next
										// top-level child. If the caret is already at the right
										// edge of the last child, move right; otherwise go to its
										// end first.
										if (cNode4.parentNode.mType.MathML_Type == Types.enumType.h_td)
										{
											if (cNode5.nextSibling != null)
											{
												selectNode(cNode5.nextSibling, false);
												return true;
											}
											if (cNode2 == cNode5 && cNode2.caretRight)
											{
												return navigateRight();
											}
											selectNode(cNode5, true);
											return true;
										}
										return false;
									}
								}
								else
								{
									return false;
								}
							}
						}
					}
					Node.CNode cNode7;
					// From the anchor, whitespace, newline and nbsp siblings are skipped. The skip
					// stops at the last sibling even if it is whitespace, and the later checks
					// then decide whether it is usable.
					if (cNode3 != null)
					{
						cNode7 = cNode3;
						if (cNode7 != null && cNode7.nextSibling != null)
						{
							cNode7 = cNode7.nextSibling;
							while ((cNode7.mType.MathML_Type == Types.enumType.s4s_whiteSpace || cNode7.mType.MathML_Type == Types.enumType.s4s_newLine || cNode7.mType.MathML_Type == Types.enumType.s4s_whiteSpace_nbsp) && cNode7.nextSibling != null)
							{
								cNode7 = cNode7.nextSibling;
							}
							// The same visibility and parent rules as the line navigation apply
							// before a word is accepted.
							if (!cNode7.bSkip && cNode7.bVisible && !cNode7.bVirtualChild && IsHTMLParagraphLikeNode_or_TD(cNode7.parentNode))
							{
								cNode = cNode7;
							}
						}
					}
					if (cNode != null)
					{
						m_Select_UpDownPos = 0;
						// m_ActionType is set to navigate only when both the old and the new node
						// are deeper than level 2.
						if (CORE_SelectedNode != null && CORE_ApplicationMode == enumApplicationMode.HTML && CORE_SelectedNode.level > 2 && cNode.level > 2)
						{
							m_ActionType = enumActionType.navigate;
						}
						selectNode(cNode, false);
						return true;
					}
					else if (cNode3 != null && cNode3.parentNode != null && cNode3.nextSibling == null && IsHTMLParagraphLikeNode_or_TD(cNode3.parentNode))
					{
						// At the last inline node of a paragraph, a caret already at the right
						// edge moves on with navigateRight; otherwise the caret first goes to the
						// node's end.
						if (cNode3.caretRight)
						{
							return navigateRight();
						}
						selectNode(cNode3, true);
						return true;
					}
				}
			}
			catch
			{
			}
			return false;
		}

		/// <summary>
		/// Left-hand mirror of navigate_NextWord. It lands at the start (false) of the previous
		/// word and falls back to navigateLeft at block, cell and formula edges.
		/// </summary>
		public bool navigate_PreviousWord()
		{
			BeforeNavigate();
			try
			{
				if (CORE_ApplicationMode == enumApplicationMode.HTML && CORE_SelectedNode != null)
				{
					Node.CNode cNode = null;
					Node.CNode cNode2 = null;
					Node.CNode cNode3 = null;
					cNode2 = getSelectedNode();
					if (cNode2 != null)
					{
						if (cNode2.mType.MathML_Type == Types.enumType.h_td || cNode2.mType.MathML_Type == Types.enumType.h_caption)
						{
							return navigateLeft();
						}
						if (IsHTMLParagraphLikeNode_or_TD(cNode2.parentNode))
						{
							cNode3 = cNode2;
						}
						else
						{
							// A level-2 block at caret 0 moves left only if a previous sibling
							// exists; otherwise it reports success without moving.
							if (cNode2.level == 2 && cNode2.caret == 0)
							{
								if (cNode2.previousSibling != null)
								{
									return navigateLeft();
								}
								return true;
							}
							else if (cNode2.mType.Namespace == Types.enumNamespace.mathML)
							{
								if (cNode2.mType.MathML_Type == Types.enumType.Root)
								{
									return false;
								}
								try
								{
									// At caret 0 of the first node in an equation-array mtable
									// cell, a plain left move leaves the cell.
									if (cNode2.caret == 0 && cNode2.previousSibling == null && cNode2.parentNode != null && cNode2.parentNode.mType.MathML_Type == Types.enumType.m_td && cNode2.parentNode.parentNode != null && cNode2.parentNode.parentNode.mType.MathML_Type == Types.enumType.m_tr && cNode2.parentNode.parentNode.parentNode != null && cNode2.parentNode.parentNode.parentNode.mType.MathML_Type == Types.enumType.m_table && Node.CNode.Is_mtable_EqnArray(cNode2.parentNode.parentNode.parentNode))
									{
										return navigateLeft();
									}
								}
								catch
								{
								}
								Node.CNode cNode4 = null;
								Node.CNode cNode5 = null;
								Node.CNode cNode6 = cNode2;
								int num = 100;
								int num2 = 0;
								bool flag = false;
								while (cNode6 != null && cNode5 == null && num2 < num)
								{
									if (cNode6.parentNode != null)
									{
										if (Is_MatrixCell_Inside_EqnArray(cNode6.parentNode))
										{
											cNode5 = cNode6;
											flag = true;
										}
										else if (cNode6.parentNode.mType.MathML_Type == Types.enumType.Root)
										{
											cNode5 = cNode6;
										}
									}
									cNode6 = cNode6.parentNode;
									num2++;
								}
								if (flag)
								{
									if (cNode6 != null && cNode6.mType.MathML_Type == Types.enumType.m_td && cNode5 != null && cNode5.parentNode == cNode6)
									{
										// Inside an equation-array cell, the start of the current
										// top-level child is tried first. It is used if the caret
										// is inside that child or deeper in it, then the previous
										// child, and finally navigateLeft after going to the
										// child's start.
										if (cNode5 == cNode2 && cNode2.caret > 0)
										{
											selectNode(cNode5, false);
											return true;
										}
										else if (cNode5 != cNode2)
										{
											selectNode(cNode5, false);
											return true;
										}
										else if (cNode5.previousSibling != null)
										{
											selectNode(cNode5.previousSibling, false);
											return true;
										}
										selectNode(cNode5, false);
										return navigateLeft();
									}
									else
									{
										return false;
									}
								}
								else if (cNode6 != null && cNode6.mType.MathML_Type == Types.enumType.Root && cNode5 != null && cNode5.parentNode == cNode6)
								{
									cNode4 = cNode6;
									if (IsHTMLParagraphLikeNode(cNode4.parentNode))
									{
										cNode3 = cNode4;
									}
									else
									{
										if (cNode4.parentNode.mType.MathML_Type == Types.enumType.h_td)
										{
											if (cNode5.previousSibling != null)
											{
												selectNode(cNode5.previousSibling, false);
												return true;
											}
											// At caret 0 on the first top-level child of an h_td
											// formula, the step leaves via navigateLeft; otherwise
											// the caret goes to that child's start.
											if (cNode2 == cNode5 && cNode2.caret == 0)
											{
												return navigateLeft();
											}
											selectNode(cNode5, false);
											return true;
										}
										return false;
									}
								}
								else
								{
									return false;
								}
							}
						}
					}
					Node.CNode cNode7;
					if (cNode3 != null)
					{
						cNode7 = cNode3;
						if (cNode7 != null && cNode7.previousSibling != null)
						{
							cNode7 = cNode7.previousSibling;
							// Whitespace, newline and nbsp siblings are skipped leftward, stopping
							// at the first sibling.
							while ((cNode7.mType.MathML_Type == Types.enumType.s4s_whiteSpace || cNode7.mType.MathML_Type == Types.enumType.s4s_newLine || cNode7.mType.MathML_Type == Types.enumType.s4s_whiteSpace_nbsp) && cNode7.previousSibling != null)
							{
								cNode7 = cNode7.previousSibling;
							}
							if (!cNode7.bSkip && cNode7.bVisible && !cNode7.bVirtualChild && IsHTMLParagraphLikeNode_or_TD(cNode7.parentNode))
							{
								cNode = cNode7;
							}
						}
						else
						{
							// With no previous sibling, the originally selected node is moved to
							// its own start if its caret is past 0 inside a paragraph-like parent;
							// otherwise the step continues with navigateLeft.
							if (cNode2.parentNode != null && IsHTMLParagraphLikeNode_or_TD(cNode2.parentNode) && cNode2.caret > 0)
							{
								selectNode(cNode2, false);
								return true;
							}
							return navigateLeft();
						}
					}
					if (cNode != null)
					{
						m_Select_UpDownPos = 0;
						if (CORE_SelectedNode != null && CORE_ApplicationMode == enumApplicationMode.HTML && CORE_SelectedNode.level > 2 && cNode.level > 2)
						{
							m_ActionType = enumActionType.navigate;
						}
						selectNode(cNode, false);
						return true;
					}
				}
			}
			catch
			{
			}
			return false;
		}
	}
}
