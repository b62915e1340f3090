namespace MathEdit
{
	using System;
	using System.Windows.Forms;
	using MathEdit.Node;
	using MathEdit.Types;

	public partial class CMath : CMath_Core
	{
		#region stuff about Delete
		/// <summary>
		/// With a selection active, Backspace removes the selection instead of one character.
		/// bOnInsert is false on recursive calls so that one keystroke records only one undo entry.
		/// </summary>
		private bool deleteBack(bool bOnInsert)
		{
			if (MultiSelect) return delete();
			try
			{
				ChangedSinceLoad = true;
				CNode node = getSelectedNode();
				if (node != null)
				{
					// delete new empty line
					if (node.mType.Namespace == enumNamespace.mathML &&
						node.parentNode != null &&
						node.parentNode.mType.MathML_Type == enumType.m_td &&
						node.caret == 0 &&
						node.previousSibling == null
					   )
					{
						if (node.parentNode.previousSibling == null && node.parentNode.nextSibling == null)
						{
							if (bOnInsert) OnInsert(enumInsert.Delete);

							Math_NL_BackLine();
							return true;
						}
						else
						{
							return navigateLeft();
						}
					}

					// workaround: delete one character at one time
					int i;
					// Removes exactly the character before the caret. Example: "abc" with caret 2
					// becomes "ac" with caret 1.
					if (IsEditableText(node) && node.text != null && node.text.Length > 0 && node.caret > 0)
					{
						if (bOnInsert) OnInsert(enumInsert.Delete);

						if (node.caret > 1)
						{
							// Example: "abcd" with caret 2 becomes "acd"; the text after the caret
							// is kept.
							if (node.text.Length > 2)
							{
								i = node.caret;
								node.text = node.text.Substring(0, node.caret - 1) + node.text.Substring(node.caret, node.text.Length - node.caret);
								node.caret = i - 1;
							}
							else
							{
								// Reached only when caret is 2 and the length is 2, so only the
								// first character survives. Example: "ab" with caret 2 becomes "a"
								// with caret 1.
								i = node.caret;
								node.text = node.text.Substring(0, node.caret - 1);
								node.caret = i - 1;
							}
						}
						else
						{
							// Caret is 1, so the first character goes. Example: "ab" becomes "b"
							// with caret 0.
							if (node.text.Length > 1)
							{
								i = node.caret;
								node.text = node.text.Substring(1, node.text.Length - 1);
								node.caret = i - 1;
							}
							else // only one character left .. remove this text node
							{
								// A text node must not be left empty. The caret is moved to a
								// neighbour first, so the selection never points at a deleted
								// node.
								selectBeforeDelete(node);
								deleteNode(node);
								return true;
							}
							// Puts the caret back at the start after the first character has been
							// dropped.
							node.caret = 0;
						}
						return true;
					}
					if (node.caret == 0)
					{
						// At the start of a node, Backspace does not delete the element to the
						// left straight away. It first selects that element whole, so a second
						// Backspace removes it as a selection.
						if (node.previousSibling != null)
						{
							if (IsSelecableOnDelete(node.previousSibling))
							{
								// The multi-select flag is set both before and after selectNode,
								// so it is true once selectNode returns, whatever selectNode did
								// to it.
								m_MultiSelectNode = node.previousSibling;
								m_MultiSelectNode_Caret = 1;
								m_bMultiSelect = true;
								selectNode(node.previousSibling, false);
								m_bMultiSelect = true;
								return true;
							}
						}
						else if (node.parentNode != null && node.parentNode.bSkip)
						{
							if (node.parentNode.parentNode != null)
							{
								if (IsSelecableOnDelete(node.parentNode.parentNode))
								{
									m_MultiSelectNode = node.parentNode.parentNode;
									m_MultiSelectNode_Caret = 1;
									m_bMultiSelect = true;
									selectNode(node.parentNode.parentNode, false);
									m_bMultiSelect = true;
									return true;
								}
							}
						}
						else
						{
							if (IsSelecableOnDelete(node.parentNode))
							{
								m_MultiSelectNode = node.parentNode;
								m_MultiSelectNode_Caret = 1;
								m_bMultiSelect = true;
								selectNode(node.parentNode, false);
								m_bMultiSelect = true;
								return true;
							}
						}
					}
					else if (node.caretRight)
					{
						if (IsSelecableOnDelete(node))
						{
							m_MultiSelectNode = node;
							m_MultiSelectNode_Caret = 1;
							selectNode(node, false);
							m_bMultiSelect = true;
							return true;
						}
					}

					// Caret is right of a non-text element: delete the element itself, then join
					// any text nodes that now touch.
					if (node.caretRight)
					{
						if (checkBeforeDelete(node))
						{
							if (bOnInsert) OnInsert(enumInsert.Delete);
							selectBeforeDelete(node);
							deleteNode(node);
							mergeTextNodes();
							return true;
						}
						return false;
					}

					if (node.previousSibling != null)
					{
						// Two paragraph-like blocks meet at the caret. The current block's
						// children are merged into the previous one. An empty block is simply
						// dropped once the caret has moved left out of it.
						if (IsHTMLParagraphLikeNode(node) && node.previousSibling != null && IsHTMLParagraphLikeNode(node.previousSibling))
						{
							if (bOnInsert) OnInsert(enumInsert.DeleteBack_Merge_PrevBlockNode);
							if (node.firstChild != null)
							{
								mergeNodesLeft();
								mergeTextNodes();
								return true;
							}
							else
							{
								// Kept before navigateLeft changes the selection, so the original
								// block is the one deleted.
								CNode parentOfCurrent = node;
								if (navigateLeft() == true)
								{
									deleteNode(parentOfCurrent);
									return true;
								}
								return false;
							}
						}
						else if (node.level == 2 && CORE_ApplicationMode == enumApplicationMode.o_HTML)
						{
							if (checkBeforeDelete(node.previousSibling))
							{
								if (bOnInsert) OnInsert(enumInsert.DeleteBack_BlockNode);
							}
							else
							{
								return false;
							}
						}
						else
						{
							if (checkBeforeDelete(node.previousSibling))
							{
								if (bOnInsert) OnInsert(enumInsert.Delete);
							}
							else
							{
								return false;
							}
						}
						// Caret goes to the right end of the previous sibling. The recursive call
						// then deletes from there, with no second undo entry.
						selectNode(node.previousSibling, true);

						return deleteBack(false);
					}
					// Caret is at the start of the first child of a block: the block merges into
					// the previous block.
					if (IsHTMLParagraphLikeNode(node.parentNode) && node.parentNode.previousSibling != null && IsHTMLParagraphLikeNode(node.parentNode.previousSibling))
					{
						if (UndoRedo_Requires_UpdateSectionNumbering(node.parentNode))
						{
							SEND_EVENT_Update_SectionNumbering();
						}

						if (bOnInsert) OnInsert(enumInsert.DeleteBack_Merge_PrevBlockNode);

						try
						{
							CNode parentNode = node.parentNode;
							if (parentNode != null && parentNode.previousSibling != null)
							{
								CNode prevNode = parentNode.previousSibling;
								// A lone whitespace child of the previous block is removed first,
								// so the merged text does not begin with it. Preformatted blocks
								// keep theirs.
								if (prevNode != null && IsHTMLParagraphLikeNode(prevNode) && prevNode.mType.MathML_Type != enumType.h_pre)
								{
									if (prevNode.firstChild != null)
									{
										if (prevNode.childCount == 1 && prevNode.firstChild.mType.MathML_Type == enumType.s4s_whiteSpace)
										{
											deleteNode(prevNode.firstChild, false, false);
										}
									}
								}
							}
						}
						catch
						{
						}

						// Selecting the block itself lets the recursive call take the merge path
						// above.
						selectNode(node.parentNode, false);
						return deleteBack(false);
					}
					// One more step left is taken when the node is marked bSkip, so the caret does
					// not rest on a skipped node.
					if (navigateLeft() && node.bSkip)
					{
						return navigateLeft();
					}
				}
			}
			catch
			{
			}
			return false;
		}

		/// <summary>
		/// Moves the selection to a neighbour before a node is removed. The order of preference is
		/// the next sibling at its start, then the previous sibling, then the parent.
		/// </summary>
		private void selectBeforeDelete(CNode node)
		{
			try
			{
				if (node.nextSibling != null)
				{
					selectNode(node.nextSibling, false);
				}
				else if (node.previousSibling != null)
				{
					// Top-level HTML blocks are selected without the caret-right flag; other nodes
					// get the caret at their right end.
					if (this.applicationMode == enumApplicationMode.o_HTML && node.previousSibling.level == 2)
					{
						selectNode(node.previousSibling, false);
					}
					else
					{
						selectNode(node.previousSibling, true);
					}
				}
				else if (node.parentNode != null)
				{
					selectNode(node.parentNode, false);
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Returns false for nodes that must survive a delete: invisible nodes, the formula in an
		/// equation-table cell, equation arrays and table structure rows and cells. It also
		/// protects children of an maction, the only top-level block of an HTML body, and the
		/// MathML root. Any exception also counts as "do not delete".
		/// </summary>
		private bool checkBeforeDelete(CNode node)
		{
			try
			{
				if (node.bVisible == false) return false;

				// formula inside a cell of an equation table
				if (node.mType.MathML_Type == enumType.o_ROOT && node.parentNode != null && node.parentNode.mType != null && node.parentNode.mType.MathML_Type == enumType.h_td)
				{
					CNode table = HTMLTable_GetTABLENode_from_TDNode(node.parentNode);
					if (table != null)
					{
						if (CNode.IsEquationBlock(table) || CNode.IsEquationArrayBlock(table))
						{
							return false;
						}
					}
				}

				try
				{
					if (node.mType.MathML_Type == enumType.m_table && this.applicationMode == enumApplicationMode.o_HTML && CNode.Is_mtable_EqnArray(node))
					{
						return false;
					}
				}
				catch
				{
				}

				if (node.mType.MathML_Type == enumType.m_tr || node.mType.MathML_Type == enumType.m_td || node.mType.MathML_Type == enumType.h_tr || node.mType.MathML_Type == enumType.h_td || node.mType.MathML_Type == enumType.h_caption || node.mType.MathML_Type == enumType.h_tbody || node.mType.MathML_Type == enumType.h_tfoot || node.mType.MathML_Type == enumType.h_thead || node.mType.MathML_Type == enumType.h_body || node.mType.MathML_Type == enumType.h_html)
				{
					return false;
				}

				if (node.parentNode != null && node.parentNode.mType.MathML_Type == enumType.m_action) return false;
				if (this.applicationMode == enumApplicationMode.o_HTML && node.level == 2 && node.parentNode.mType.MathML_Type == enumType.h_body && node == node.parentNode.firstChild && node.nextSibling == null) return false;
				if (this.applicationMode == enumApplicationMode.MathML && node.level == 0)
				{
					return false;
				}
			}
			catch
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Same idea as checkBeforeDelete, for the nodes of a selection. In HTML mode only h_p
		/// blocks at the top level may be removed.
		/// </summary>
		private bool checkBeforeDelete_SelColl(CNode node)
		{
			try
			{
				if (node.bVisible == false) return false;

				if (node.parentNode != null && node.parentNode.mType.MathML_Type == enumType.m_action)
				{
					return false;
				}

				if (node.level == 2 && CORE_ApplicationMode == enumApplicationMode.o_HTML && node.mType.MathML_Type != enumType.h_p)
				{
					return false;
				}

				if (node.mType.MathML_Type == enumType.h_tr || node.mType.MathML_Type == enumType.h_td || node.mType.MathML_Type == enumType.h_caption || node.mType.MathML_Type == enumType.h_tbody || node.mType.MathML_Type == enumType.h_tfoot || node.mType.MathML_Type == enumType.h_thead || node.mType.MathML_Type == enumType.h_body || node.mType.MathML_Type == enumType.h_html)
				{
					return false;
				}
			}
			catch
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Deletes a selection whose first and last nodes share the collection's parent; any other
		/// collection is left untouched. Returns the node that should get the caret, with its
		/// offset in newCaret. The target is chosen before anything is deleted, so it points at a
		/// node that survives.
		/// </summary>
		private CNode delete_SelectionCollection(CSelection_Collection collection, ref int newCaret)
		{
			CNode parentRemovedNode = null;
			CNode ret = null;
			newCaret = 0;
			bool bParentNode = false;
			try
			{
				if (collection != null && collection.m_nodes != null && collection.m_nodes.Length > 0 && collection.firstNode != null && collection.lastNode != null && collection.firstNode.parentNode != null && collection.lastNode.parentNode != null && collection.m_parentNode == collection.firstNode.parentNode && collection.m_parentNode == collection.lastNode.parentNode)
				{
					bParentNode = true;
				}

				if (bParentNode == true)
				{
					bool bDeleteFirstAndLast = false;

					if (collection.firstNode == collection.lastNode)
					{
						if (IsEditableText(collection.firstNode))
						{
							// A partial selection inside a single text node keeps that node, and
							// the caret goes to where the removed text began.
							if (collection.m_CaretPos_Start > 0 || collection.m_CaretPos_End < collection.lastNode.caretMax)
							{
								ret = collection.firstNode;
								newCaret = collection.m_CaretPos_Start;
							}
							else
							{
								bDeleteFirstAndLast = true;
							}
						}
						else
						{
							bDeleteFirstAndLast = true;
						}
					}
					else if (IsEditableText(collection.firstNode))
					{
						if (collection.m_CaretPos_Start > 0)
						{
							ret = collection.firstNode;
							newCaret = collection.m_CaretPos_Start;
						}
						else
						{
							if (collection.firstNode.previousSibling != null)
							{
								ret = collection.firstNode.previousSibling;
								newCaret = collection.firstNode.previousSibling.caretMax;
							}
							bDeleteFirstAndLast = true;
						}
					}
					else
					{
						bDeleteFirstAndLast = true;
					}
					if (ret == null)
					{
						// The tail of the last node stays, so the caret goes to its start.
						if (bDeleteFirstAndLast == true && collection.firstNode != collection.lastNode && collection.m_CaretPos_End < collection.lastNode.caretMax)
						{
							ret = collection.lastNode;
							newCaret = 0;
						}
					}
					if (ret == null)
					{
						if (collection.lastNode.nextSibling != null)
						{
							ret = collection.lastNode.nextSibling;
							newCaret = 0;
						}
						else if (collection.firstNode.previousSibling != null)
						{
							ret = collection.firstNode.previousSibling;
							newCaret = collection.firstNode.previousSibling.caretMax;
						}
						else
						{
							ret = collection.firstNode.parentNode;
							newCaret = 0;
						}
					}

					CNode node = null;
					collection.m_nodes.reset();
					node = collection.m_nodes.getNextNode();
					while (node != null)
					{
						// The last node is touched only when the selection reaches into it (end
						// offset above 0). Nodes between first and last are removed whole.
						if (node == collection.firstNode || (node == collection.lastNode && collection.m_CaretPos_End > 0))
						{
							if (IsEditableText(node) && (IsHTMLParagraphLikeNode_or_TD(collection.m_parentNode) || node.mType.Namespace == enumNamespace.mathML))
							{
								if (node.text != null && node.text.Length > 0)
								{
									int start = 0;
									// These defaults are replaced by one of the three branches
									// below whenever the node is the first or last node.
									int end = 2;
									try
									{
										if (collection.m_nodes.Length == 1)
										{
											start = collection.m_CaretPos_Start;
											end = collection.m_CaretPos_End;
										}
										else if (node == collection.firstNode)
										{
											start = collection.m_CaretPos_Start;
											end = node.caretMax;
										}
										else if (node == collection.lastNode)
										{
											start = 0;
											end = collection.m_CaretPos_End;
										}

										if (start == 0 && end == node.caretMax)
										{
											deleteNode(node, true, true, ref parentRemovedNode);
										}
										else if (start == 0 && end < node.caretMax)
										{
											// Keeps the text after the selection. Example:
											// "abcdef" with end 2 becomes "cdef".
											node.text = node.text.Substring(end, node.caretMax - end);
											node.caretPix = 0;
										}
										else if (start > 0 && end == node.caretMax)
										{
											node.text = node.text.Substring(0, start);
										}
										else
										{
											// Cuts out the middle. Example: "abcdef" with start 2
											// and end 4 becomes "abef".
											node.text = node.text.Substring(0, start) + node.text.Substring(end, node.caretMax - end);
										}
									}
									catch
									{
									}
								}
							}
							else
							{
								try
								{
									// A non-text last node is removed only if the selection covers
									// it to its end.
									if (node != collection.lastNode || (node == collection.lastNode && collection.m_CaretPos_End == node.caretMax))
									{
										deleteNode(node, true, true, ref parentRemovedNode);
									}
								}
								catch
								{
								}
							}
						}
						else
						{
							try
							{
								if (node != collection.lastNode || (node == collection.lastNode && collection.m_CaretPos_End == node.caretMax))
								{
									deleteNode(node, true, true, ref parentRemovedNode);
								}
							}
							catch
							{
							}

						}

						node = collection.m_nodes.getNextNode();
					}
					collection.m_nodes.reset();
				}
			}
			catch
			{
			}
			try
			{
				// When a delete left an mrow behind as a placeholder and that mrow is now
				// selected, the caret stays in it.
				if (parentRemovedNode != null && parentRemovedNode.bDeleted == false && parentRemovedNode.parentNode != null && parentRemovedNode.mType != null && parentRemovedNode.mType.MathML_Type == enumType.m_row && CORE_SelectedNode == parentRemovedNode)
				{
					ret = parentRemovedNode;
					newCaret = 0;
				}
				else if (ret != null && ret.bVisible == false)
				{
					// search next visible
					CNode visNode = null;
					bool bVisible = false;

					visNode = ret;
					while (bVisible == false && visNode.previousSibling != null && visNode.previousSibling.bDeleted == false)
					{
						if (visNode.previousSibling.bVisible == true && visNode.previousSibling.bDeleted == false) bVisible = true;

						visNode = visNode.previousSibling;

					}
					if (bVisible == false)
					{
						visNode = ret;
						while (bVisible == false && visNode.nextSibling != null && visNode.nextSibling.bDeleted == false)
						{
							if (visNode.nextSibling.bVisible == true && visNode.nextSibling.bDeleted == false) bVisible = true;
							visNode = visNode.nextSibling;
						}
					}
					if (bVisible == false && ret.parentNode != null && ret.parentNode.bVisible == true && ret.parentNode.bDeleted == false)
					{
						visNode = ret.parentNode;
					}

					if (bVisible == true && visNode != null && visNode.bVisible == true && visNode.bDeleted == false)
					{
						ret = visNode;
						newCaret = 0;
					}


				}
				else if (ret != null)
				{
					// A cell or the root cannot hold the caret itself, so the caret goes down to
					// its first child. For a multiline root the caret goes into the first cell of
					// the first row.
					if (ret.mType.MathML_Type == enumType.m_td || (ret.mType.MathML_Type == enumType.o_ROOT && ret.parentNode == null))
					{
						if (ret.mType.MathML_Type == enumType.m_td)
						{
							if (ret.firstChild != null)
							{
								ret = ret.firstChild;
								newCaret = 0;
							}
						}
						else if (ret.mType.MathML_Type == enumType.o_ROOT && ret.parentNode == null)
						{
							if (ret.firstChild != null)
							{
								if (ret.firstChild.mType.MathML_Type == enumType.m_table && ret.firstChild.Class == "multiline")
								{
									if (ret.firstChild.firstChild != null && ret.firstChild.firstChild.mType.MathML_Type == enumType.m_tr)
									{
										if (ret.firstChild.firstChild.firstChild != null && ret.firstChild.firstChild.firstChild.mType.MathML_Type == enumType.m_td)
										{
											if (ret.firstChild.firstChild.firstChild.firstChild != null)
											{
												ret = ret.firstChild.firstChild.firstChild.firstChild;
												newCaret = 0;
											}
										}
									}
								}
								else
								{
									ret = ret.firstChild;
									newCaret = 0;
								}
							}
						}
					}
				}


			}
			catch
			{
			}

			return ret;
		}

		#region delete - UndoRedo
		private bool deleteNode(CNode node)
		{
			return deleteNode(node, true, true);
		}
		private bool deleteNode(CNode node, bool bCheck, bool bSelect)
		{
			CNode dummyForOut = null;
			return deleteNode(node, bCheck, bSelect, ref dummyForOut);
		}

		/// <summary>
		/// Unlinks node from the tree and marks its whole subtree deleted. If a MathML parent drops
		/// below its minimum number of children, an empty mrow is put where the node was. That mrow
		/// is returned through newInserted_MROW_Node when bSelect is set.
		/// </summary>
		private bool deleteNode(CNode node, bool bCheck, bool bSelect, ref CNode newInserted_MROW_Node)
		{
			try
			{
				try
				{
					if (node == CORE_SelectedNode)
					{
						selectBeforeDelete(node);
					}
				}
				catch
				{
				}

				ChangedSinceLoad = true;

				if (bCheck == true && checkBeforeDelete(node) == false)
				{
					return false;
				}

				// Removing a top-level HTML block changes how the following blocks are drawn, so
				// the next two are marked changed and the whole frame is redrawn.
				if (this.applicationMode == enumApplicationMode.o_HTML && node.level == 2)
				{
					if (node.nextSibling != null)
					{
						if (node.nextSibling.renderState != enumRenderState.added)
						{
							SetRenderState_Changed(node.nextSibling);
							SetRenderState_Changed(node.nextSibling.nextSibling);
						}
					}

					try
					{
						if (node.Theorem != null)
						{
							if (node.nextSibling != null)
							{
								if (node.nextSibling.renderState != enumRenderState.added)
								{
									SetRenderState_Changed(node.nextSibling);
									SetRenderState_Changed(node.nextSibling.nextSibling);
								}
							}
						}
					}
					catch
					{
					}

					CORE_RenderMode = enumRenderMode.topFrame;
				}

				// Neighbours are read before any link is changed, because the relinking below
				// overwrites them.
				CNode upNode = node.upNode;
				CNode downNode = node.downNode;
				CNode nextSibling = node.nextSibling;
				CNode previousSibling = node.previousSibling;
				CNode parentNode = node.parentNode;

				if (upNode != null) upNode.downNode = null;
				if (downNode != null) downNode.upNode = null;

				// Top-level HTML blocks also keep up/down links; these are closed over the gap.
				if (this.applicationMode == enumApplicationMode.o_HTML && node.level == 2 && previousSibling != null && nextSibling != null)
				{
					previousSibling.downNode = nextSibling;
					nextSibling.upNode = previousSibling;
				}

				if (previousSibling == null)
				{
					if (nextSibling != null)
					{
						nextSibling.previousSibling = null;
					}

					parentNode.firstChild = nextSibling;
					if (nextSibling == null)
					{
						parentNode.lastChild = nextSibling;
					}
				}
				else if (nextSibling != null)
				{
					previousSibling.nextSibling = nextSibling;
					nextSibling.previousSibling = previousSibling;
				}
				else
				{
					previousSibling.nextSibling = null;
					parentNode.lastChild = previousSibling;
				}

				parentNode.calcChilds();
				parentNode.setNodeLevels();
				// Marks node and all its descendants bDeleted, so nodes still held elsewhere can
				// be recognised as gone.
				setNULL(node);

				if (parentNode.mType.Namespace == enumNamespace.mathML && ( parentNode.childCount < parentNode.mType.minChilds || node.parentNode.mType.MathML_Type == enumType.m_multiscripts ))
				{

					CNode mrow = new_mrow_Node();

					mrow.text = "";

					bool bInserted = false;
					if (nextSibling != null)
					{
						// The placeholder goes at the removed node's position, so children that
						// depend on their position keep their slot.
						bInserted = nextSibling.insertBefore(mrow);
						if (bSelect)
						{
							selectNode(mrow, false);
							try
							{
								newInserted_MROW_Node = CORE_SelectedNode;
							}
							catch
							{
							}
						}
					}
					else
					{
						bInserted = parentNode.appendChild(mrow);
						if (bSelect)
						{
							selectNode(mrow, false);
							try
							{
								newInserted_MROW_Node = CORE_SelectedNode;
							}
							catch
							{
							}
						}
					}

					return bInserted;
				}
			}
			catch
			{
				return false;
			}
			return true;
		}

#if false // repeat of OnInsert(enumInsert) in CMath.InsertBlocks.cs, which the class uses
		/// <summary>
		/// Records the state before an edit under the given kind, for undo. It does nothing when no
		/// document can be obtained.
		/// </summary>
		private void OnInsert(enumInsert aintType)
		{
			try
			{
				TryToGetDocument();
				if (document != null)
				{
					OnChange(aintType, ref document, MultiCut, SelectedText);
				}
			}
			catch
			{
			}
		}
#endif
		private void setNULL(CNode node)
		{
			if (node.hasChildNodes())
			{
				CNodeList list = node.getChildNodes();
				for (int i = 0; i < list.Length; i++)
				{
					CNode child = list.getNodebyIndex(i);
					if (child != null)
					{
						setNULL(child);
					}
				}
			}
			node.bDeleted = true;
			node = null;
		}

		/// <summary>
		/// The link name is removed from the ID list only when it maps to this very node, so
		/// another node with the same name keeps its entry.
		/// </summary>
		private void DeleteLink(CNode node)
		{
			try
			{
				if (node.styleAttributes != null)
				{
					if (node.styleAttributes.link != null && node.styleAttributes.link.name.Length > 0 && CORE_IDList.exists(node.styleAttributes.link.name) == true)
					{
						if (CORE_IDList.getNode(node.styleAttributes.link.name) == node)
						{
							OnInsert(enumInsert.HTML_Delete_Link);
							CORE_IDList.remove(node.styleAttributes.link.name);
						}
					}
					node.styleAttributes.link = null;
				}
			}
			catch
			{
			}
		}
		#endregion
		#endregion

		/// <summary>
		/// Turns the root's content into a one-cell table with class "multiline". It returns false
		/// if the formula is already multiline. It returns true only when the root ends up with the
		/// table as its single child.
		/// </summary>
		private bool Math_Wrap_Current_Math_in_MultiLine()
		{
			try
			{
				if (IsMathMultiline)
				{
					return false;
				}
				CNode table = CreateNode("mtable");

				CNode mtr = CreateNode("mtr");

				CNode mtd = CreateNode("mtd");

				table.appendChild(mtr);
				mtr.appendChild(mtd);

				if (table.mAttributes == null) table.mAttributes = new CAttributeList();
				table.mAttributes.setAttribute("columnalign", "left");
				table.mAttributes.setAttribute("class", "multiline");

				CNode beforeSelectedNodes = CORE_SelectedNode;
				int beforeSelectedNodes_Caret = CORE_SelectedNode.caret;

				CNode firstChild = CORE_RootNode.firstChild;
				// The table is inserted first, and then every sibling after it moves into the cell
				// in order, so the original order is kept.
				firstChild.insertBefore(table);
				while (table.nextSibling != null)
				{
					MoveNode_to_Parent_as_last_Child(table.nextSibling, mtd);
				}
				CORE_RootNode.setNodeLevels();
				// Moving nodes may shift the selection; the previous node and caret are restored.
				if (CORE_SelectedNode != beforeSelectedNodes || CORE_SelectedNode.caret != beforeSelectedNodes_Caret)
				{
					_selectNode(beforeSelectedNodes, false, false, true);
					beforeSelectedNodes.caret = beforeSelectedNodes_Caret;
				}

				if (IsMathMultiline)
				{
					try
					{
						if (CORE_RootNode.mathML_DisplayStyle == true)
						{
							table.mAttributes.setAttribute("displaystyle", "true");
							table.mathML_DisplayStyle = true;
						}
					}
					catch
					{
					}
					return true;
				}

			}
			catch
			{
			}
			return false;
		}

		/// <summary>
		/// Unlinks node from its parent, fixing first and last child and the count for every
		/// position, then appends it to the new parent.
		/// </summary>
		private bool MoveNode_to_Parent_as_last_Child(CNode node, CNode parent)
		{
			try
			{
				CNode oldPar = null;
				CNode oldPrev = null;
				CNode oldNext = null;
				oldPar = node.parentNode;
				oldPrev = node.previousSibling;
				oldNext = node.nextSibling;
				if (oldNext == null && oldPrev == null)
				{
					oldPar.firstChild = null;
					oldPar.lastChild = null;
					oldPar.childCount = 0;
				}
				else if (oldNext != null && oldPrev != null)
				{
					oldNext.previousSibling = oldPrev;
					oldPrev.nextSibling = oldNext;
					oldPar.childCount--;
				}
				else if (oldNext != null && oldPrev == null)
				{
					oldNext.previousSibling = null;
					oldPar.firstChild = oldNext;
					oldPar.childCount--;
				}
				else if (oldNext == null && oldPrev != null)
				{
					oldPrev.nextSibling = null;
					oldPar.lastChild = oldPrev;
					oldPar.childCount--;
				}

				node.level = oldPar.level + 1;
				oldPar.calcChilds();
				oldPar.setNodeLevels();

				node.previousSibling = null;
				node.nextSibling = null;
				node.parentNode = null;


				parent.appendChild(node);
				return true;
			}
			catch
			{
			}
			return false;
		}

		private bool IsMathMultiline
		{
			get
			{
				try
				{
					if (CORE_ApplicationMode == enumApplicationMode.MathML && CORE_RootNode != null && CORE_RootNode.mType.MathML_Type == enumType.o_ROOT && CORE_RootNode.childCount == 1 && CORE_RootNode.firstChild != null && CORE_RootNode.firstChild.mType.MathML_Type == enumType.m_table && CORE_RootNode.firstChild.Class == "multiline")
					{
						return true;
					}
				}
				catch
				{
				}
				return false;
			}
		}

		/// <summary>
		/// True only for a node in the chain root (with no parent), multiline mtable, mtr, mtd,
		/// node, where the node is at level 4.
		/// </summary>
		private bool IsNodeOnMultineLevel(CNode node)
		{
			bool bOnMultiLineLevel = false;
			try
			{
				if (node == null)
				{
					return false;
				}
				if (CORE_ApplicationMode != enumApplicationMode.MathML)
				{
					return false;
				}
				if (node.level != 4)
				{
					return false;
				}
				if (node.parentNode == null)
				{
					return false;
				}
				if (node.parentNode.mType.MathML_Type != enumType.m_td)
				{
					return false;
				}
				if (node.parentNode.parentNode == null)
				{
					return false;
				}
				if (node.parentNode.parentNode.mType.MathML_Type != enumType.m_tr)
				{
					return false;
				}
				if (node.parentNode.parentNode.parentNode == null)
				{
					return false;
				}
				if (node.parentNode.parentNode.parentNode.mType.MathML_Type != enumType.m_table)
				{
					return false;
				}
				if (node.parentNode.parentNode.parentNode.Class != "multiline")
				{
					return false;
				}
				if (node.parentNode.parentNode.parentNode.parentNode == null)
				{
					return false;
				}
				if (node.parentNode.parentNode.parentNode.parentNode.mType.MathML_Type != enumType.o_ROOT)
				{
					return false;
				}
				if (node.parentNode.parentNode.parentNode.parentNode.parentNode != null)
				{
					return false;
				}

				// all ok
				bOnMultiLineLevel = true;
			}
			catch
			{
			}
			return bOnMultiLineLevel;
		}

		#region splitting
		/// <summary>
		/// Splits a text node at its caret. Example: "hello" with caret 2 leaves "he" and returns a
		/// new "llo" with caret 0. Links, references, and carets at either end leave the node as it
		/// is, and bSplitted is not changed.
		/// </summary>
		public CNode splitTextNode(CNode node, ref bool bSplitted)
		{
			if (node.isLink_Anchor() == false && node.isRef() == false)
			{
				if (node.text != null && node.caret > 0 && node.caret < node.caretMax)
				{
					if (node.mType.Namespace == enumNamespace.mathML && node.parentNode != null)
					{
						// A parent already at its maximum number of children, or an mmultiscripts,
						// cannot take a new sibling, so the node is first wrapped in its own mrow.
						if (node.parentNode.childCount == node.parentNode.mType.maxChilds || node.parentNode.mType.MathML_Type == enumType.m_multiscripts)
						{
							node = wrapNodeInMRowElement(node);
						}
					}

					CNode newNode = new CNode(node.nodeName);
					node.copyNodeProperties(newNode);
					newNode.caret = 0;
					newNode.text = node.text.Substring(node.caret, node.text.Length - node.caret);
					node.text = node.text.Substring(0, node.caret);
					node.insertAfter(newNode);

					node.parentNode.calcChilds();
					node.parentNode.setNodeLevels();
					
					newNode.caret = 0;

					bSplitted = true;
					return newNode;
				}
			}
			return node;
		}
		public CNode splitTextNode(CNode node)
		{
			bool splitted = false;
			return splitTextNode(node, ref splitted);
		}
		/// <summary>
		/// Same as above, but splits at offset p instead of the caret.
		/// </summary>
		public CNode splitTextNode(CNode node, int p)
		{
			if (node.isRef() == false && node.isLink_Anchor() == false && node.text != null && p > 0 && p < node.caretMax)
			{
				if (node.mType.Namespace == enumNamespace.mathML && node.parentNode != null)
				{
					if (node.parentNode.childCount == node.parentNode.mType.maxChilds || node.parentNode.mType.MathML_Type == enumType.m_multiscripts)
					{
						node = wrapNodeInMRowElement(node);
					}
				}

				CNode newNode = new CNode(node.nodeName);
				node.copyNodeProperties(newNode);
				newNode.caret = 0;
				newNode.text = node.text.Substring(p, node.text.Length - p);
				node.text = node.text.Substring(0, p);
				node.insertAfter(newNode);

				newNode.caret = 0;

				return newNode;
			}
			return node;
		}
		/// <summary>
		/// Splits the parent at the caret. The node at the caret and all siblings after it move to
		/// a new copy of the parent, inserted after it. It returns null when the caret is at the
		/// right end of the last child.
		/// </summary>
		public CNode splitParentNode(CNode node, ref bool bSplitted)
		{
			bSplitted = false;
			node = splitTextNode(node);
			if (node.caretRight)
			{
				if (node.nextSibling != null)
				{
					node = node.nextSibling;
					node.caret = 0;
				}
				else
				{
					return null;
				}
			}
			// Nothing is split when the node is already the first child; bSplitted then stays
			// false.
			if (node.parentNode != null && node.previousSibling != null)
			{
				CNode oldParent = node.parentNode;
				CNode tmpNode;
				CNode newParentPrevSibling = node.previousSibling;
				CNode newParentNode = new CNode(oldParent.nodeName);
				oldParent.copyNodeProperties(newParentNode);
				oldParent.insertAfter(newParentNode);

				tmpNode = oldParent.lastChild;
				oldParent.lastChild = newParentPrevSibling;
				newParentNode.firstChild = node;
				newParentNode.lastChild = tmpNode;
				newParentPrevSibling.nextSibling = null;
				node.previousSibling = null;
				node.parentNode = newParentNode;

				// Every node that moved must point at its new parent.
				for (CNode tmpNode2 = node; tmpNode2 != null; tmpNode2 = tmpNode2.nextSibling)
				{
					tmpNode2.parentNode = newParentNode;
				}

				oldParent.calcChilds();
				oldParent.setNodeLevels();
				newParentNode.calcChilds();

				if (CORE_ApplicationMode == enumApplicationMode.o_HTML && oldParent != null && oldParent.level == 2)
				{
					try
					{
						SetRenderState_Changed(oldParent);
					}
					catch
					{
					}
					try
					{
						SetRenderState_Added(newParentNode);
					}
					catch
					{
					}
					try
					{
						if (oldParent.Theorem != null && oldParent.Theorem.Class == "s4s-environment-title")
						{
							if (newParentNode.nextSibling != null)
							{
								SetRenderState_Changed(newParentNode.nextSibling);
							}
						}
					}
					catch
					{
					}
				}
				selectNode(node, false);
				bSplitted = true;
			}
			return node;
		}
		 
		public void mergeNodesLeft()
		{
			CNode node = getSelectedNode();
			mergeNodesLeft(node);
		}
		/// <summary>
		/// Appends all children of parentNode to its previous sibling and then deletes the now
		/// empty parentNode. The caret goes to the first node that moved.
		/// </summary>
		public void mergeNodesLeft(CNode parentNode)
		{
			CNode firstChild = null;
			CNode previousSibling = null;
			try
			{
				firstChild = parentNode.firstChild;
			}
			catch
			{
			}
			if (parentNode != null && firstChild != null)
			{
				previousSibling = parentNode.previousSibling;
				if (previousSibling != null)
				{
					CNode previousSiblingLastChild = previousSibling.lastChild;
					CNode oldParent;
					if (previousSiblingLastChild == null)
					{
						previousSibling.firstChild = firstChild;
						oldParent = firstChild;
					}
					else
					{
						oldParent = previousSiblingLastChild;
						oldParent.nextSibling = firstChild;
						firstChild.previousSibling = oldParent;
						firstChild.parentNode = previousSibling;
					}
					while (oldParent != null)
					{
						oldParent.parentNode = previousSibling;
						previousSibling.lastChild = oldParent;

						oldParent = oldParent.nextSibling;
					}					
					parentNode.firstChild = null;
					parentNode.childCount = 0;

					previousSibling.calcChilds();
					parentNode.setNodeLevels();					

					if (this.applicationMode == enumApplicationMode.o_HTML && previousSibling.level == 2)
					{
						SetRenderState_Changed(previousSibling);
						CORE_RenderMode = enumRenderMode.topFrame;
					}
					selectNode(firstChild, false);
					deleteNode(parentNode);					
				}
			}
		}

		/// <summary>
		/// Joins the selected word with a neighbouring word of the same style in a paragraph, and
		/// keeps the caret at the seam. Example: "ab" and "cd" give "abcd" with caret 2. Links and
		/// references are never joined.
		/// </summary>
		public bool mergeTextNodes()
		{
			int caret0 = 0;

			CNode node = getSelectedNode();

			if (node == null) return false;

			
			CNode parentNode = node.parentNode;
			
			if (parentNode == null) return false;

			CNode nextSib = node.nextSibling;

			if (nextSib != null)
			{
				if (parentNode.mType.MathML_Type == enumType.h_p && node.mType.MathML_Type == enumType.s4s_word && nextSib.mType.MathML_Type == enumType.s4s_word && node.isRef() == false && node.isLink_Anchor() == false && nextSib.isLink_Anchor() == false && nextSib.isRef() == false && node.isSameStyle(nextSib))
				{
					caret0 = node.caretMax;
					node.text = node.text + nextSib.text;
					deleteNode(nextSib);
					selectNode(node, false);
					node.caret = caret0;
					return true;
				}
			}
			CNode prevSib = node.previousSibling;
			if( prevSib != null )
			{
				if( parentNode.mType.MathML_Type == enumType.h_p &&
					node.mType.MathML_Type == enumType.s4s_word &&
					prevSib.mType.MathML_Type == enumType.s4s_word &&
					node.isRef() == false && node.isLink_Anchor() == false &&
					prevSib.isRef() == false && prevSib.isLink_Anchor() == false &&
					node.isSameStyle( prevSib ) )
				{
					caret0 += prevSib.caretMax;
					// lastChild is fixed before deletion, so the parent does not end on the
					// removed node.
					if( parentNode.lastChild == node ) parentNode.lastChild = prevSib;
					prevSib.text = prevSib.text+node.text;
					deleteNode(node);
					selectNode( prevSib, false );
					prevSib.caret = caret0;
					return true;
				}
			}

			return false;
		}
		#endregion

		/// <summary>
		/// Wrap up the given node to a row element.
		/// </summary>
		private CNode wrapNodeInMRowElement(CNode node)
		{
			// create a copy of the given node
			CNode newNode = new CNode();
			node.copyNode(newNode);

			// get caret position
			newNode.caretRight = node.caretRight;
			newNode.caret = node.caret;

			// wrap the node in a row element
			CNode newRowNode = new_mrow_Node();
			CNode parentNode = node.parentNode;

			parentNode.replaceChild(node, newRowNode);
			newRowNode.appendChild(newNode);

			return newNode;
		}


		#region EventHandler_UndoRedo
		/// <summary>
		/// Both undo and redo changes are passed on through m_UndoRedoStackChanged; a failure there is ignored.
		/// </summary>
		private void OnUndoStackChanged(object sender, EventArgs e)
		{
			try
			{
				m_UndoRedoStackChanged(this, new EventArgs());
			}
			catch
			{
			}
		}
		private void OnRedoStackChanged(object sender, EventArgs e)
		{
			try
			{
				m_UndoRedoStackChanged(this, new EventArgs());
			}
			catch
			{
			}
		}
		public bool UndoStackLOCK
		{
			get
			{
				return m_UndoStackLOCK;
			}
			set
			{
				m_UndoStackLOCK = value;
			}
		}
		#endregion
	}
}
