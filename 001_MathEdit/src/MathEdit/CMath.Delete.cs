/*
 * Handles the forward Delete key on the editor's node tree, both for a pending multi-selection and
 * for a single caret. The public delete() passes true so that delete(bool) calls OnInsert once
 * before its first change, and every recursive call inside passes false. With MultiSelect set, the
 * code removes a block-spanning, row-spanning or plain selection. It then picks a node and caret
 * offset to land on, marks changed rows for rendering, clears broken theorem runs and resets
 * MultiSelect. Without a selection, IsSelecableOnDelete decides whether a structure at the caret
 * is only marked for selection; otherwise a character, a node or a paragraph join is deleted.
 */
using System;
using MathEdit.Node;
using MathEdit.Types;
namespace MathEdit
{
#region CMath

	public partial class CMath : CMath_Core
	{
		#region Edit nodes

        /// <summary>
        /// Decides whether a Delete press should first select this node as a whole unit instead of
        /// deleting into it. The node must be visible, not a virtual child and not skipped. It then
        /// qualifies either as a MathML layout element, or as a NONE_TXT node whose parent is
        /// paragraph-like or an h_td cell of an ordinary table. Any exception thrown during the
        /// checks yields false.
        /// </summary>
        private bool IsSelecableOnDelete(CNode node)
        {
            // The result stays false unless one of the two tests below matches.
            bool bTRUE = false;
            try
            {
                // First test, MathML layout elements: fractions, roots, scripts, under/over,
                // fenced, enclose, padded, phantom, action and tables. An m_row counts only when
                // it has a first child, so an empty slot is never selected. An m_table counts only
                // when its Class is not "multiline", which is the line container that the
                // row-based selection path and the root fallback below descend into.
                if (node != null && node.bVisible && !node.bVirtualChild && !node.bSkip && node.mType.Namespace == MathEdit.Types.enumNamespace.mathML)
                {
                    if (node.mType.MathML_Type == MathEdit.Types.enumType.m_frac
                        || node.mType.MathML_Type == MathEdit.Types.enumType.m_action
                        || node.mType.MathML_Type == MathEdit.Types.enumType.m_fenced
                        || node.mType.MathML_Type == MathEdit.Types.enumType.m_enclose
                        || node.mType.MathML_Type == MathEdit.Types.enumType.m_frac
                        || node.mType.MathML_Type == MathEdit.Types.enumType.m_multiscripts
                        || node.mType.MathML_Type == MathEdit.Types.enumType.m_over
                        || node.mType.MathML_Type == MathEdit.Types.enumType.m_padded
                        || node.mType.MathML_Type == MathEdit.Types.enumType.m_phantom
                        || node.mType.MathML_Type == MathEdit.Types.enumType.m_root
                        || (node.mType.MathML_Type == MathEdit.Types.enumType.m_row && node.firstChild != null)
                        || node.mType.MathML_Type == MathEdit.Types.enumType.m_sqrt
                        || node.mType.MathML_Type == MathEdit.Types.enumType.m_sub
                        || node.mType.MathML_Type == MathEdit.Types.enumType.m_subsup
                        || node.mType.MathML_Type == MathEdit.Types.enumType.m_sup
                        || node.mType.MathML_Type == MathEdit.Types.enumType.m_under
                        || node.mType.MathML_Type == MathEdit.Types.enumType.m_underover
                        || (node.mType.MathML_Type == MathEdit.Types.enumType.m_table && node.Class != "multiline")
                        )
                    {
                        bTRUE = true;
                        // A match jumps past the NONE_TXT tests, which could only set the same
                        // true value.
                        goto EXIT;
                    }
                }


                // Second test: a NONE_TXT child of a paragraph-like block counts as one selectable
                // unit.
                if (node != null && node.bVisible && !node.bVirtualChild && !node.bSkip && node.mType.MathML_Type == MathEdit.Types.enumType.NONE_TXT && node.parentNode != null && this.IsHTMLParagraphLikeNode(node.parentNode))
                {
                    bTRUE = true;
                }
                else if (node != null && node.bVisible && !node.bVirtualChild && !node.bSkip && node.mType.MathML_Type == MathEdit.Types.enumType.NONE_TXT && node.parentNode != null && node.parentNode.mType.MathML_Type == MathEdit.Types.enumType.h_td)
                {
                    CNode table = null;
                    // A NONE_TXT inside an h_td counts only when the cell's table can be found and
                    // is neither an equation block nor an equation array block. Those are tables
                    // too, but their cells are not treated this way. If no table is resolved, the
                    // result stays false.
                    table = HTMLTable_GetTABLENode_from_TDNode(node.parentNode);
                    if (table != null)
                    {
                        if (!CNode.IsEquationBlock(table) && !CNode.IsEquationArrayBlock(table))
                        {
                            bTRUE = true;
                        }
                    }
                }


                EXIT:
                ;

            }
            catch
            {
            }

            return bTRUE;
        }

        /// <summary>
        /// Backspace entry point. It forwards true to the bool overload. delete(bool) also calls
        /// deleteBack(false) itself when an empty trailing matrix row is deleted at caret 0.
        /// </summary>
        public bool deleteBack()
        {
            return deleteBack(true);
        }

        /// <summary>
        /// Delete-key entry point. Passing true lets delete(bool) call OnInsert before its first
        /// change.
        /// </summary>
        public bool delete()
        {
            return delete(true);
        }

        /// <summary>
        /// Performs one forward delete. It returns true when something was removed or when a
        /// structure was marked for selection. It returns false when nothing was done or a step
        /// threw. When bOnInsert is true, OnInsert is called with the kind of edit just before the
        /// tree is changed. Branches that recurse, through delete(false) or deleteBack(false), call
        /// OnInsert first themselves, so one key press reaches it once.
        /// </summary>
        private bool delete(bool bOnInsert)
        {
            bool bRet = false;
            bool bUpdateCancelState = false;
            try
            {
                // The document is marked changed on entry, even when the call later returns false
                // without touching the tree.
                ChangedSinceLoad = true;
                // node is the caret holder and is used only by the single-caret path. The
                // MultiSelect path reads the selection collections instead.
                CNode node = getSelectedNode();
                // nodeAfterDelete and caretAfterDeletePosition carry the landing point after a
                // multi-selection delete. selectNode_for_first_block is a fallback landing node
                // and is set only in the block path.
                CNode nodeAfterDelete = null;
                int caretAfterDeletePosition = 0;
                CNode selectNode_for_first_block = null;
                // A pending selection exists, so it is deleted as a whole in one of three shapes.
                // The single-caret logic is then skipped via goto EXIT.
                if (MultiSelect)
                {
                    try
                    {
                        //************************
                        if (MultiBlockSelection)
                        {
                            // OnInsert is called before any block is removed, and only once for
                            // the whole multi-block delete.
                            if (bOnInsert)
                            {
                                OnInsert(MathEdit.enumInsert.Delete);
                            }

                            // The block-spanning deletion runs only in HTML mode. In other modes
                            // nothing is deleted and bRet stays false. Control still reaches the
                            // landing logic below, which then falls back to the root-derived node.
                            if (CORE_ApplicationMode == MathEdit.enumApplicationMode.HTML)
                            {
                                try
                                {
                                    int selectedLength = 0;
                                    // The loop below reads index 0 as the first block and the last
                                    // index as the last block. Every index between them is a whole
                                    // block.
                                    selectedLength = m_MultiBlockSelection_Collection.Length;

                                    m_MultiBlockSelection_Collection.parentNodes.reset();
                                    bool bMergeBlocksAfterDelete = false;
                                     
                                    try
                                    {
                                        CNode cur_node = null;
                                        cur_node = m_MultiBlockSelection_Collection.first_blockNode;
                                        bool bExit = false;
                                        // The walk follows siblings from the first selected block
                                        // to the last. The first block that
                                        // UndoRedo_Requires_UpdateSectionNumbering flags sends one
                                        // Update_SectionNumbering event and ends the walk, so the
                                        // event goes out at most once per delete.
                                        while (cur_node != null && !bExit)
                                        {
                                            if (this.UndoRedo_Requires_UpdateSectionNumbering(cur_node))
                                            {
                                                SEND_EVENT_Update_SectionNumbering();
                                                bExit = true;
                                            }

                                            // Reaching last_blockNode ends the walk. If the
                                            // sibling chain ends first, the null test in the loop
                                            // condition ends it instead.
                                            if (cur_node == m_MultiBlockSelection_Collection.last_blockNode)
                                            {
                                                bExit = true;
                                            }
                                            else
                                            {
                                                cur_node = cur_node.nextSibling;
                                            }
                                        }
                                    }
                                    catch
                                    {
                                    }

                                    try
                                    {
                                        // When both end blocks are distinct paragraph-like blocks,
                                        // they are joined after the delete. The kept head of the
                                        // first and the kept tail of the last then form one
                                        // paragraph. If either end is a table, equation or other
                                        // block, the ends stay separate.
                                        if (m_MultiBlockSelection_Collection.first_blockNode != null && m_MultiBlockSelection_Collection.last_blockNode != null
                                            && m_MultiBlockSelection_Collection.first_blockNode != m_MultiBlockSelection_Collection.last_blockNode
                                            && this.IsHTMLParagraphLikeNode(m_MultiBlockSelection_Collection.first_blockNode)
                                            && this.IsHTMLParagraphLikeNode(m_MultiBlockSelection_Collection.last_blockNode))
                                        {
                                            bMergeBlocksAfterDelete = true;
                                        }
                                    }
                                    catch
                                    {
                                    }

                                    m_MultiBlockSelection_Collection.parentNodes.reset();
                                    if (m_MultiBlockSelection_Collection.parentNodes.Length > 0)
                                    {
                                        CNode first_blockNode = null;
                                        // The first parent block becomes the fallback landing node
                                        // only if some block precedes it. It is used when a middle
                                        // block holding the selection must be deselected, and
                                        // again if no other landing node survives.
                                        first_blockNode = m_MultiBlockSelection_Collection.parentNodes.getNodebyIndex(0);
                                        m_MultiBlockSelection_Collection.parentNodes.reset();

                                        if (first_blockNode != null && first_blockNode.previousSibling != null)
                                        {
                                            selectNode_for_first_block = first_blockNode;
                                        }
                                    }


                                    // Example with four blocks: i = 0 trims the selected tail of
                                    // the first block, and i = 3 trims the head of the last. The
                                    // blocks at i = 1 and i = 2 are deleted whole. With one block
                                    // only the i == 0 branch runs, because it is tested before i
                                    // == selectedLength - 1.
                                    for (int i = 0; i < selectedLength; i++)
                                    {
                                        if (i == 0)
                                        {
                                            if (m_MultiBlockSelection_Collection.first_SelectionCollection != null)
                                            {
                                                // If nothing is selected inside the first block,
                                                // nothing is trimmed there. The caret goes to the
                                                // end of the block's last child, or to offset 0 of
                                                // the block when it is empty or not paragraph-like.
                                                if (m_MultiBlockSelection_Collection.first_SelectionCollection.m_nodes.Length == 0)
                                                {
                                                    nodeAfterDelete = m_MultiBlockSelection_Collection.first_SelectionCollection.m_parentNode;
                                                    caretAfterDeletePosition = 0;
                                                    if (this.IsHTMLParagraphLikeNode(nodeAfterDelete))
                                                    {
                                                        if (nodeAfterDelete.hasChildNodes())
                                                        {
                                                            nodeAfterDelete = nodeAfterDelete.lastChild;
                                                            caretAfterDeletePosition = nodeAfterDelete.caretMax;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // delete_SelectionCollection removes the selected
                                                    // part and reports a landing node and offset. The
                                                    // offset is clamped to that node's caretMax so it
                                                    // cannot point past the node's end.
                                                    nodeAfterDelete = delete_SelectionCollection(m_MultiBlockSelection_Collection.first_SelectionCollection, ref caretAfterDeletePosition);
                                                    caretAfterDeletePosition = System.Math.Min(caretAfterDeletePosition, nodeAfterDelete.caretMax);
                                                }
                                            }
                                        }
                                        else if (i == selectedLength - 1)
                                        {
                                            if (m_MultiBlockSelection_Collection.last_SelectionCollection != null)
                                            {
                                                // If nothing is selected inside the last block, the
                                                // landing point becomes the start of its first
                                                // child, or the block itself at 0. This replaces any
                                                // landing point the first block set.
                                                if (m_MultiBlockSelection_Collection.last_SelectionCollection.m_nodes.Length == 0)
                                                {
                                                    nodeAfterDelete = m_MultiBlockSelection_Collection.last_SelectionCollection.m_parentNode;
                                                    caretAfterDeletePosition = 0;
                                                    if (this.IsHTMLParagraphLikeNode(nodeAfterDelete))
                                                    {
                                                        if (nodeAfterDelete.hasChildNodes())
                                                        {
                                                            nodeAfterDelete = nodeAfterDelete.firstChild;
                                                            caretAfterDeletePosition = 0;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // The last block is trimmed, but its reported
                                                    // landing point goes into safe_iif and safeNode_iff.
                                                    // It is used only when the first block left
                                                    // nodeAfterDelete null, so the caret normally stays
                                                    // at the seam in the first block.
                                                    int safe_iif = 0;
                                                    CNode safeNode_iff = null;
                                                    safeNode_iff = delete_SelectionCollection(m_MultiBlockSelection_Collection.last_SelectionCollection, ref safe_iif);
                                                    if (nodeAfterDelete == null)
                                                    {
                                                        nodeAfterDelete = safeNode_iff;
                                                        caretAfterDeletePosition = System.Math.Min(safe_iif, nodeAfterDelete.caretMax);
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            //select all blocks in between
                                            CNode blockNode = null;
                                            blockNode = m_MultiBlockSelection_Collection.parentNodes.getNodebyIndex(i);
                                            if (blockNode != null)
                                            {
                                                // A middle block that currently holds the selection
                                                // is deselected before removal. The selection moves
                                                // to the fallback block or to the home node, so it
                                                // never refers to a removed block.
                                                if (blockNode == this.CORE_SelectedNode)
                                                {
                                                    try
                                                    {
                                                        if (selectNode_for_first_block != null)
                                                        {
                                                            selectNode(selectNode_for_first_block, false);
                                                        }
                                                        else
                                                        {
                                                            selectNode(this.GetHomeNode(), false);
                                                        }
                                                    }
                                                    catch
                                                    {
                                                    }
                                                }

                                                // The one-argument deleteNode overload is used for
                                                // whole blocks. Whole rows in the line branch use
                                                // deleteNode(row, false, false).
                                                deleteNode(blockNode);
                                            }
                                        }
                                    }

                                    if (bMergeBlocksAfterDelete)
                                    {
                                        // By now the middle blocks are gone, so the last block
                                        // sits directly after the first. mergeNodesLeft on it
                                        // joins the two.
                                        mergeNodesLeft(m_MultiBlockSelection_Collection.last_blockNode);
                                    }

                                    m_MultiBlockSelection_Collection.parentNodes.reset();


                                    // A block-level change sets render mode to topFrame, the same
                                    // mode set below for top-level plain selections. bRet is true
                                    // only if the loop and merge did not throw.
                                    CORE_RenderMode = enumRenderMode.topFrame;
                                    bRet = true;
                                }
                                catch
                                {
                                }
                            }

                        }
                        else if (this.MultiLineSelection)
                        {
                            // OnInsert is called once for the whole row-spanning delete.
                            if (bOnInsert)
                            {
                                OnInsert(MathEdit.enumInsert.Delete);
                            }

                            // The selection spans rows (m_tr) of the line-based table: a partial
                            // first row, whole rows between and a partial last row. Afterwards the
                            // two end rows are joined into the first row.
                            if (m_MultiLineSelection_Collection != null)
                            {

                                try
                                {
                                    bool bMultilineSelection = false;
                                    bool bDeleteRowState1 = false;
                                    bool bDeleteRowState2 = false;
                                    CNode firstTR_blockNode = null;
                                    CNode lastTR_blockNode = null;
                                    firstTR_blockNode = m_MultiLineSelection_Collection.first_TR_blockNode;
                                    lastTR_blockNode = m_MultiLineSelection_Collection.last_TR_blockNode;

                                    int selectedLength = 0;
                                    selectedLength = m_MultiLineSelection_Collection.Length;
                                    // A selection inside one row has nothing to join, so the join
                                    // step after the loop is skipped.
                                    if (selectedLength > 1)
                                    {
                                        bMultilineSelection = true;
                                    }

                                    m_MultiLineSelection_Collection.TR_Nodes.reset();
                                    for (int i = 0; i < selectedLength; i++)
                                    {
                                        if (i == 0)
                                        {
                                            caretAfterDeletePosition = 0;
                                            // If no nodes are picked in the first row, nothing is
                                            // trimmed. selectTD holds the row node and its
                                            // firstChild is the cell, so the caret goes to the end
                                            // of that cell's last child.
                                            if (m_MultiLineSelection_Collection.first_SelectionCollection.m_nodes.Length == 0)
                                            {
                                                CNode selectTD = null;
                                                selectTD = m_MultiLineSelection_Collection.first_TR_blockNode;
                                                if (selectTD != null)
                                                {
                                                    if (selectTD.firstChild != null)
                                                    {
                                                        if (selectTD.firstChild.lastChild != null)
                                                        {
                                                            nodeAfterDelete = selectTD.firstChild.lastChild;
                                                            caretAfterDeletePosition = nodeAfterDelete.caretMax;
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                try
                                                {
                                                    // bDeleteRowState1 records that the selection covers
                                                    // the first row's whole cell content. That means it
                                                    // starts at offset 0 of a node with no previous
                                                    // sibling and ends at caretMax of a node with no
                                                    // next sibling.
                                                    if (m_MultiLineSelection_Collection.first_SelectionCollection.firstNode != null
                                                        && m_MultiLineSelection_Collection.first_SelectionCollection.firstNode.previousSibling == null
                                                        && m_MultiLineSelection_Collection.first_SelectionCollection.m_CaretPos_Start == 0

                                                        && m_MultiLineSelection_Collection.first_SelectionCollection.lastNode != null
                                                        && m_MultiLineSelection_Collection.first_SelectionCollection.lastNode.nextSibling == null
                                                        && m_MultiLineSelection_Collection.first_SelectionCollection.m_CaretPos_End == m_MultiLineSelection_Collection.first_SelectionCollection.lastNode.caretMax)
                                                    {
                                                        bDeleteRowState1 = true;
                                                    }
                                                }
                                                catch
                                                {
                                                }

                                                CNode safeNode_iff = null;
                                                int safe_iff = 0;
                                                // The first row is trimmed either way. The landing
                                                // point reported by delete_SelectionCollection is
                                                // kept only when part of the row remains. When the
                                                // whole cell content went, the join step below
                                                // chooses the landing point.
                                                safeNode_iff = delete_SelectionCollection(m_MultiLineSelection_Collection.first_SelectionCollection, ref safe_iff);
                                                if (!bDeleteRowState1)
                                                {
                                                    if (safeNode_iff != null)
                                                    {
                                                        nodeAfterDelete = safeNode_iff;
                                                        caretAfterDeletePosition = System.Math.Min(safe_iff, nodeAfterDelete.caretMax);
                                                    }
                                                }
                                            }
                                        }
                                        else if (i == selectedLength - 1)
                                        {
                                            caretAfterDeletePosition = 0;
                                            // Mirror of the first-row case. If no nodes are picked
                                            // in the last row, the caret goes to offset 0 of the
                                            // first child of its cell.
                                            if (m_MultiLineSelection_Collection.last_SelectionCollection.m_nodes.Length == 0)
                                            {
                                                CNode selectTD = null;
                                                selectTD = m_MultiLineSelection_Collection.last_TR_blockNode;
                                                if (selectTD != null)
                                                {
                                                    if (selectTD.firstChild != null)
                                                    {
                                                        if (selectTD.firstChild.firstChild != null)
                                                        {
                                                            nodeAfterDelete = selectTD.firstChild.firstChild;
                                                            caretAfterDeletePosition = 0;
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                try
                                                {
                                                    // bDeleteRowState2 records the same whole-content
                                                    // test for the last row.
                                                    if (m_MultiLineSelection_Collection.last_SelectionCollection.firstNode != null
                                                        && m_MultiLineSelection_Collection.last_SelectionCollection.firstNode.previousSibling == null
                                                        && m_MultiLineSelection_Collection.last_SelectionCollection.m_CaretPos_Start == 0

                                                        && m_MultiLineSelection_Collection.last_SelectionCollection.lastNode != null
                                                        && m_MultiLineSelection_Collection.last_SelectionCollection.lastNode.nextSibling == null
                                                        && m_MultiLineSelection_Collection.last_SelectionCollection.m_CaretPos_End == m_MultiLineSelection_Collection.last_SelectionCollection.lastNode.caretMax)
                                                    {
                                                        bDeleteRowState2 = true;
                                                    }
                                                }
                                                catch
                                                {
                                                }

                                                int safe_iff = 0;
                                                // The last row's landing point likewise counts only
                                                // when part of that row remains, and it replaces the
                                                // first row's landing point.
                                                CNode safeNode_iff = delete_SelectionCollection(m_MultiLineSelection_Collection.last_SelectionCollection, ref safe_iff);
                                                if (!bDeleteRowState2)
                                                {
                                                    if (safeNode_iff != null)
                                                    {
                                                        nodeAfterDelete = safeNode_iff;
                                                        caretAfterDeletePosition = System.Math.Min(safe_iff, nodeAfterDelete.caretMax);
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            //select all tr's in between
                                            CNode rowNode = null;
                                            // Rows strictly between the two ends are removed
                                            // whole.
                                            rowNode = m_MultiLineSelection_Collection.TR_Nodes.getNodebyIndex(i);
                                            if (rowNode != null)
                                            {
                                                deleteNode(rowNode, false, false);
                                            }
                                        }
                                    }

                                    if (bMultilineSelection)
                                    {
                                        // The join runs only when both end rows still exist, both
                                        // first children are m_td cells, the last cell was not
                                        // deleted and the first cell is not empty.
                                        if (firstTR_blockNode != null && lastTR_blockNode != null && !firstTR_blockNode.bDeleted && !lastTR_blockNode.bDeleted)
                                        {
                                            CNode firstTD_BlockNode = null;
                                            CNode lastTD_BlockNode = null;
                                            firstTD_BlockNode = firstTR_blockNode.firstChild;
                                            lastTD_BlockNode = lastTR_blockNode.firstChild;
                                            if (firstTD_BlockNode != null && lastTD_BlockNode != null && !lastTD_BlockNode.bDeleted
                                                && firstTD_BlockNode.mType.MathML_Type == enumType.m_td
                                                && lastTD_BlockNode.mType.MathML_Type == enumType.m_td
                                                && firstTD_BlockNode.firstChild != null)
                                            {
                                                // When the last row was emptied but the first kept
                                                // content, nothing needs moving. The caret goes to
                                                // the end of the first cell's last child and the
                                                // empty last row is deleted.
                                                if (!bDeleteRowState1 && bDeleteRowState2 != false)
                                                {
                                                    nodeAfterDelete = firstTD_BlockNode.lastChild;
                                                    caretAfterDeletePosition = firstTD_BlockNode.lastChild.caretMax;

                                                    //Delete TR block
                                                    deleteNode(lastTR_blockNode, false, false);
                                                }
                                                else
                                                {
                                                    //may contain cells
                                                    if (lastTD_BlockNode.firstChild != null)
                                                    {
                                                        int ii = 0;
                                                        // Each pass takes the current first child of the
                                                        // last cell. The loop ends when that cell reports no
                                                        // first child.
                                                        while (lastTD_BlockNode.firstChild != null)
                                                        {
                                                            CNode moveNode = null;
                                                            moveNode = lastTD_BlockNode.firstChild;
                                                            this.MoveNode_to_Parent_as_last_Child(moveNode, firstTD_BlockNode);
                                                            // The first moved node is the landing point at caret
                                                            // 0, which puts the caret at the seam between the
                                                            // old first-row content and the moved content.
                                                            if (ii == 0)
                                                            {
                                                                nodeAfterDelete = moveNode;
                                                                caretAfterDeletePosition = 0;

                                                                // If the first row was emptied, it can be left
                                                                // holding one empty m_row. After one node is
                                                                // appended, the cell holds two children, for example
                                                                // [empty m_row, moved node]. The empty m_row is then
                                                                // deleted so the moved content starts the row.
                                                                if (bDeleteRowState1 && firstTD_BlockNode.childCount == 2
                                                                     && firstTD_BlockNode.firstChild != null && firstTD_BlockNode.firstChild.mType.MathML_Type == enumType.m_row && firstTD_BlockNode.firstChild.childCount == 0)
                                                                {
                                                                    deleteNode(firstTD_BlockNode.firstChild, false, false);
                                                                }
                                                            }
                                                            ii++;
                                                        }

                                                        //Delete TR block
                                                        deleteNode(lastTR_blockNode, false, false);
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    bRet = true;
                                }
                                catch
                                {
                                }

                                m_MultiLineSelection_Collection.TR_Nodes.reset();
                            }

                            // Check_MultiLine_SingleRow runs after every row-spanning delete,
                            // including when the collection was null or a step threw.
                            this.Check_MultiLine_SingleRow();
                        }
                        else
                        {
                            //selection : not block based
                            CNode parent1 = null;
                            CNode uiSelectedNode = getSelectedNode();
                            CSelection_Collection selectionCollection = null;
                            selectionCollection = getSelectedNodes();

                            try
                            {
                                int ii = 0;
                                if (selectionCollection != null)
                                {
                                    // parent1 is the common parent of the selected nodes. A parent
                                    // at level 1 means the selected nodes are level-2 blocks, the
                                    // level the EXIT step treats as block level.
                                    parent1 = selectionCollection.m_parentNode;
                                    if (selectionCollection.m_nodes != null)
                                    {
                                        ii = selectionCollection.m_nodes.Length;

                                        //Check IfSelected space in middle of a paragraph is allowed to be deleted
                                        if (CORE_ApplicationMode == enumApplicationMode.HTML)
                                        {
                                            CNode selectedSingleWhite = null;
                                            // A single whitespace node that is its parent's only
                                            // child is not deleted. Returning false here has not
                                            // called OnInsert, and the finally below still clears
                                            // MultiSelect.
                                            if (ii == 1)
                                            {
                                                try
                                                {
                                                    selectedSingleWhite = selectionCollection.firstNode;
                                                    if (selectedSingleWhite != null && selectedSingleWhite.mType.MathML_Type == enumType.s4s_whiteSpace
                                                        && selectedSingleWhite.nextSibling == null && selectedSingleWhite.previousSibling == null)
                                                    {
                                                        return false;
                                                    }
                                                }
                                                catch
                                                {
                                                }
                                            }

                                            // When whole top-level blocks are selected,
                                            // bUpdateCancelState requests the topFrame render, the
                                            // neighbour refresh and the theorem check after the
                                            // delete. The section numbering walk works like the
                                            // one in the block branch.
                                            if (parent1 != null && parent1.level == 1)
                                            {
                                                bUpdateCancelState = true;
                                                try
                                                {
                                                    if (selectionCollection != null && selectionCollection.m_nodes.Length > 0)
                                                    {
                                                        CNode blockNode = null;
                                                        blockNode = selectionCollection.firstNode;
                                                        bool bExit = false;
                                                        while (blockNode != null && !bExit)
                                                        {
                                                            if (this.UndoRedo_Requires_UpdateSectionNumbering(blockNode))
                                                            {
                                                                SEND_EVENT_Update_SectionNumbering();
                                                                bExit = true;
                                                            }
                                                            if (blockNode == selectionCollection.lastNode)
                                                            {
                                                                bExit = true;
                                                            }
                                                            else
                                                            {
                                                                blockNode = blockNode.nextSibling;
                                                            }
                                                        }
                                                    }
                                                }
                                                catch
                                                {
                                                }
                                            }
                                        }
                                    }
                                }

                                if (bUpdateCancelState)
                                {
                                    CORE_RenderMode = enumRenderMode.topFrame;
                                }

                            }
                            catch
                            {
                                // A failure while inspecting the selection returns false before
                                // anything is deleted. MultiSelect is still cleared by the
                                // finally.
                                return false;
                            }

                            try
                            {
                                // A lone empty m_row selected from offset 0 to caretMax has
                                // nothing to delete. The call returns false without calling
                                // OnInsert.
                                if (selectionCollection.m_nodes != null && selectionCollection.m_nodes.Length == 1
                                    && selectionCollection.firstNode == selectionCollection.lastNode                                
                                    && selectionCollection.firstNode.mType.MathML_Type == enumType.m_row
                                    && selectionCollection.firstNode.firstChild == null                                
                                    && selectionCollection.m_CaretPos_Start == 0
                                    && selectionCollection.m_CaretPos_End == selectionCollection.firstNode.caretMax)
                                {
                                    return false;
                                }
                            

                                if (bOnInsert)
                                {
                                    OnInsert(MathEdit.enumInsert.Delete);
                                }

                                // The plain selection is removed in one call. The landing offset
                                // is clamped to caretMax as in the block branch.
                                nodeAfterDelete = delete_SelectionCollection(selectionCollection, ref caretAfterDeletePosition);
                                caretAfterDeletePosition = System.Math.Min(caretAfterDeletePosition, nodeAfterDelete.caretMax);
                            }
                            catch
                            {
                            }

                        }

                        // bSafeDelete means no usable landing node exists: none was set, it was
                        // deleted, or selecting it threw.
                        bool bSafeDelete = false;
                        if (nodeAfterDelete != null && !nodeAfterDelete.bDeleted)
                        {
                            try
                            {                                
                                // selectNode runs before the caret is assigned, so the offset
                                // applies to the newly selected node.
                                selectNode(nodeAfterDelete, false);
                                this.CORE_SelectedNode.caret = caretAfterDeletePosition;
                            }
                            catch
                            {
                                bSafeDelete = true;
                            }
                        }
                        else
                        {
                            //reset state
                            if (selectNode_for_first_block != null)
                            {
                                nodeAfterDelete = selectNode_for_first_block;
                                caretAfterDeletePosition = 0;
                                selectNode(nodeAfterDelete, false);
                                CORE_SelectedNode.caret = caretAfterDeletePosition;
                            }
                            else
                            {
                                bSafeDelete = true;
                            }
                        }

                        //was this part of a section
                        if ( bSafeDelete)
                        {
                            try
                            {
                                // The fallback landing point comes from the root. For a section or
                                // html root it is the home node. For a math root it is the root's
                                // first child, descending through a "multiline" table into its
                                // first row and first cell to that cell's first child. Example:
                                // math > table(multiline) > tr > td > mrow lands on the mrow.
                                if (this.CORE_RootNode != null)
                                {
                                    if (this.CORE_RootNode.nodeName == "section" || this.CORE_RootNode.nodeName == "html")
                                    {
                                        nodeAfterDelete = this.GetHomeNode();
                                
                                    }
                                    else if (this.CORE_RootNode.nodeName == "math")
                                    {
                                        //check if this is multi/single-line form
                                        nodeAfterDelete = this.CORE_RootNode;
                                        if (nodeAfterDelete.firstChild != null)
                                        {
                                            nodeAfterDelete = nodeAfterDelete.firstChild;
                                            if (nodeAfterDelete.mType.MathML_Type == enumType.m_table && nodeAfterDelete.Class == "multiline" && nodeAfterDelete.firstChild != null)
                                            {
                                                nodeAfterDelete = nodeAfterDelete.firstChild;
                                                if (nodeAfterDelete.mType.MathML_Type == enumType.m_tr && nodeAfterDelete.firstChild != null)
                                                {
                                                    nodeAfterDelete = nodeAfterDelete.firstChild;
                                                    if (nodeAfterDelete.mType.MathML_Type == enumType.m_td && nodeAfterDelete.firstChild != null)
                                                    {
                                                        nodeAfterDelete = nodeAfterDelete.firstChild;
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    // For any other root name, nodeAfterDelete keeps its earlier
                                    // value. A null at this point falls back to the root itself.
                                    if (nodeAfterDelete == null)
                                    {
                                        nodeAfterDelete = this.CORE_RootNode;
                                    }

                                    selectNode(nodeAfterDelete, false);
                                }

                            }
                            catch
                            {
                            }
                            //end was this part of a section

                        }


                        // After a top-level block delete, the row holding the selection and its
                        // immediate siblings are marked changed so they are rendered again.
                        if (bUpdateCancelState && m_SelectedRowNode != null)
                        {
                            try
                            {
                                CORE_RenderMode = enumRenderMode.topFrame;
                                this.SetRenderState_Changed(m_SelectedRowNode);
                                if (m_SelectedRowNode.previousSibling != null)
                                {
                                    SetRenderState_Changed(m_SelectedRowNode.previousSibling);
                                }
                                if (m_SelectedRowNode.nextSibling != null)
                                {
                                    SetRenderState_Changed(m_SelectedRowNode.nextSibling);
                                }

                                CORE_RenderMode = enumRenderMode.topFrame;

                            }
                            catch
                            {
                            }


                            //guard for Theorem Merge
                            try
                            {
                                // Theorem check, for a selected row that carries a theorem and is
                                // not an h_p. If there is no row before it, or that row has no
                                // theorem or a different theorem ID, a level-2 row starts a run
                                // whose theorem is cleared.
                                if (m_SelectedRowNode != null && m_SelectedRowNode.Theorem != null && m_SelectedRowNode.mType.MathML_Type != enumType.h_p)
                                {
                                    //was there a theorem block before?
                                    if ((m_SelectedRowNode.previousSibling != null && (m_SelectedRowNode.previousSibling.Theorem == null
                                        || (m_SelectedRowNode.previousSibling.Theorem != null && m_SelectedRowNode.previousSibling.Theorem.ID != m_SelectedRowNode.Theorem.ID)))
                                        || (m_SelectedRowNode.previousSibling == null)
                                        )
                                    {
                                        //did these blocks use to be the same theorem?
                                        CTheorem iTheorem = null;
                                        iTheorem = m_SelectedRowNode.Theorem;

                                        CNode nodeCursorSingleTheorem = m_SelectedRowNode;
                                        // Example: rows A(T1), B(T1), C(T2) with nothing before A.
                                        // Both A and B lose T1 and are marked changed. The walk
                                        // stops at C, which is marked changed as the first node
                                        // after the run.
                                        if (iTheorem != null && nodeCursorSingleTheorem != null && nodeCursorSingleTheorem.level == 2)
                                        {
                                            CORE_RenderMode = enumRenderMode.topFrame;
                                            try
                                            {
                                                // The walk continues only while the sibling is a
                                                // theorem with the same ID. A single failure inside
                                                // one pass does not stop it.
                                                while (nodeCursorSingleTheorem != null && nodeCursorSingleTheorem.isTheorem && nodeCursorSingleTheorem.Theorem != null && nodeCursorSingleTheorem.Theorem.ID == iTheorem.ID)
                                                {
                                                    try
                                                    {
                                                        nodeCursorSingleTheorem.Theorem = null;
                                                        SetRenderState_Changed(nodeCursorSingleTheorem);
                                                    }
                                                    catch
                                                    {
                                                    }
                                                    nodeCursorSingleTheorem = nodeCursorSingleTheorem.nextSibling;
                                                }
                                            }
                                            catch
                                            {
                                            }


                                            if (nodeCursorSingleTheorem != null)
                                            {
                                                SetRenderState_Changed(nodeCursorSingleTheorem);
                                            }


                                        }
                                    }
                                }
                            }
                            catch
                            {
                            }

                            //end guard for Theorem Merge
                        }

                        // In HTML mode, any topFrame render set along this path also marks the
                        // selected row changed.
                        if (this.CORE_ApplicationMode == enumApplicationMode.HTML && this.CORE_RenderMode == enumRenderMode.topFrame)
                        {
                            SetRenderState_Changed(m_SelectedRowNode);                            
                        }


                    }
                    catch
                    {
                    }
                    finally
                    {
                        // MultiSelect is cleared in finally, so it is false after every exit from
                        // this branch, including the early returns and swallowed failures.
                        this.MultiSelect = false;
                    }

                    // The multi-selection path ends here and shares only the EXIT step with the
                    // single-caret path.
                    goto EXIT;
                }

                // Single caret at offset 0: a structure starting at the caret may be marked for
                // selection instead of deleted.
                if (node.caret == 0)
                {
                    //NAV FIX
                    try
                    {
                        // An empty m_row that is the only child of the only cell of the last row,
                        // where that row is not the first, is handled as a backspace. OnInsert is
                        // called once here and deleteBack(false) does the work.
                        if (node.mType.MathML_Type == enumType.m_row && node.firstChild == null
                            && node.nextSibling == null && node.previousSibling == null
                            && node.parentNode != null)
                        {
                            if (node.parentNode.mType.MathML_Type == enumType.m_td
                                && node.parentNode.nextSibling == null && node.parentNode.previousSibling == null
                                && node.parentNode.parentNode != null
                                && node.parentNode.parentNode.mType.MathML_Type == enumType.m_tr
                                && node.parentNode.parentNode.nextSibling == null && node.parentNode.parentNode.previousSibling != null)
                            {
                                if (bOnInsert)
                                {
                                    OnInsert(MathEdit.enumInsert.Delete);
                                }
                                return deleteBack(false);

                            }
                            else if (node.parentNode.mType.MathML_Type == MathEdit.Types.enumType.NONE_TXT && node.parentNode.parentNode != null)
                            {
                                // An empty m_row inside a NONE_TXT wrapper hands the decision to
                                // the wrapper. This happens when the wrapper sits in a
                                // paragraph-like block or in an ordinary, non-equation table cell,
                                // the same places where IsSelecableOnDelete accepts NONE_TXT.
                                if (this.IsHTMLParagraphLikeNode(node.parentNode.parentNode))
                                {
                                    selectNode(node.parentNode, false);
                                    node = getSelectedNode();
                                }
                                else if (node.parentNode.parentNode.mType.MathML_Type == enumType.h_td)
                                {
                                    CNode parentTable = null;
                                    parentTable = HTMLTable_GetTABLENode_from_TDNode(node.parentNode.parentNode);
                                    if (parentTable != null)
                                    {
                                        if (!CNode.IsEquationBlock(parentTable) && !CNode.IsEquationArrayBlock(parentTable))
                                        {
                                            selectNode(node.parentNode, false);
                                            node = getSelectedNode();
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch
                    {
                    }


                    // A selectable structure is only marked: m_MultiSelectNode with caret 1 and
                    // m_bMultiSelect set. Nothing is deleted and OnInsert is not called, yet the
                    // method returns true.
                    if (IsSelecableOnDelete(node))
                    {
                        m_MultiSelectNode = node;
                        m_MultiSelectNode_Caret = 1;
                        m_bMultiSelect = true;
                        return true;
                    }
                }
                else if (node.caretRight)
                {
                    //NAV_FIX
                    if (CORE_ApplicationMode == enumApplicationMode.HTML && node.level == 2)
                    {
                        return false;
                    }

                    // A selectable next sibling is marked and selected the same way.
                    // m_bMultiSelect is set both before and after selectNode, so it is true on
                    // return whatever selectNode does with it.
                    if (node.nextSibling != null && IsSelecableOnDelete(node.nextSibling))
                    {
                        m_MultiSelectNode = node.nextSibling;
                        m_MultiSelectNode_Caret = 1;
                        m_bMultiSelect = true;
                        selectNode(node.nextSibling, false);
                        m_bMultiSelect = true;
                        return true;
                    }
                }

                // checkBeforeDelete can veto the delete, and nothing has been changed at that
                // point.
                if (!checkBeforeDelete(node))
                {
                    return false;
                }

                // In MathML, Math_NL_onDelete_check_for_empty_matrix_row may complete the delete
                // itself. A true result from it ends the call with true.
                if (node.mType.Namespace == enumNamespace.mathML && Math_NL_onDelete_check_for_empty_matrix_row(node))
                {
                    return true;
                }

                //NAV_FIX
                //if this is an empty white space alone in a paragraph followed by another block - merge next content block
                if (CORE_ApplicationMode == enumApplicationMode.HTML
                    && node.mType.MathML_Type == enumType.s4s_whiteSpace
                    && node.previousSibling == null && node.nextSibling == null && node.parentNode != null && this.IsHTMLParagraphLikeNode(node.parentNode) && node.parentNode.nextSibling != null)
                {
                    // A whitespace node alone in a paragraph that has a following block is handled
                    // first. The paragraph is selected, the whitespace deleted, and the paragraph
                    // becomes node for the checks below. OnInsert receives the
                    // Delete_Merge_NextBlockNode kind.
                    if (bOnInsert)
                    {
                        OnInsert(MathEdit.enumInsert.Delete_Merge_NextBlockNode);
                    }
                    try
                    {
                        this._selectNode(node.parentNode, false, false, true);
                        deleteNode(node, false, false);
                    }
                    catch
                    {
                    }

                    // node is read again because the selection moved to the paragraph.
                    node = getSelectedNode();
                }

                //if text node
                if (IsEditableText(node) && node.text != null && node.text.Length > 0)
                {
                    // With the caret before the end of a non-empty editable text, one character at
                    // the caret is removed.
                    if (node.caret < node.caretMax)
                    {
                        if (bOnInsert)
                        {
                            OnInsert(MathEdit.enumInsert.Delete);
                        }

                        //if this is the only character
                        if (node.caret == 0 && node.text.Length == 1)
                        {
                            // When the text's only character sits at offset 0, the whole text node
                            // goes. selectBeforeDelete precedes deleteNode, as in the whole-node
                            // case at the end, and mergeTextNodes joins texts that became
                            // adjacent.
                            selectBeforeDelete(node);
                            deleteNode(node);
                            mergeTextNodes();
                            bRet = true;
                        }
                        else
                        {
                            // Example: text "abc" with caret 1 becomes "a" + "c" = "ac". With
                            // caret 0 the else branch drops the first character, giving "bc". The
                            // caret value itself is not changed here.
                            if (node.caret > 0)
                            {
                                // remove character at the caret position
                                node.text = node.text.Substring(0, node.caret) + node.text.Substring(node.caret + 1, node.text.Length - node.caret - 1);
                            }
                            else
                            {
                                // delete first character
                                node.text = node.text.Substring(1, node.text.Length - 1);
                            }
                            bRet = true;

                            //we are at last character
                            if (node.text.Length != 0 && node.caret == node.caretMax)
                            {
                                // If the caret now sits at caretMax, the next sibling is selected
                                // so a further delete continues there. With no next sibling, bRet
                                // becomes false.
                                if (node.nextSibling != null)
                                {
                                    selectNode(node.nextSibling, false);
                                    bRet = true;
                                }
                                else
                                {
                                    bRet = false;
                                }
                            }
                        }
                    }
                    else
                    {
                        //caret needs to move to the right
                        //if we are at the end of the paragaph
                        if (node.nextSibling != null)
                        {
                            // At the end of the text with a following sibling, the selection moves
                            // there and delete(false) repeats the key press on it. OnInsert was
                            // already called here, so it is not called again.
                            if (bOnInsert)
                            {
                                OnInsert(MathEdit.enumInsert.Delete);
                            }

                            selectNode(node.nextSibling, false);
                            return delete(false);
                        }
                        else
                        {
                            // At the end of a paragraph's last node in HTML mode, a following
                            // non-empty paragraph-like block is merged into this one.
                            // mergeNodesLeft runs on the selected next block, and then adjacent
                            // texts are merged.
                            if (this.CORE_ApplicationMode == enumApplicationMode.HTML && IsHTMLParagraphLikeNode(node.parentNode) && node.parentNode.nextSibling != null && IsHTMLParagraphLikeNode(node.parentNode.nextSibling) && node.parentNode.nextSibling.hasChildNodes())
                            {
                                if (bOnInsert)
                                {
                                    OnInsert(MathEdit.enumInsert.Delete_Merge_NextBlockNode);
                                }
                                selectNode(node.parentNode.nextSibling, false);
                                this.mergeNodesLeft();
                                this.mergeTextNodes();
                                return true;
                            }
                        }
                    }
                }
                else if (node.caretRight)
                {
                    // With the caret right of a non-text node, the next visible, non-skipped,
                    // non-virtual sibling is selected. Texts are merged and the delete is repeated
                    // on that sibling. A hidden or virtual next sibling leaves bRet false.
                    if (node.nextSibling != null)
                    {
                        if (node.nextSibling.bVisible && !node.nextSibling.bSkip && !node.nextSibling.bVirtualChild)
                        {
                            if (bOnInsert)
                            {
                                OnInsert(MathEdit.enumInsert.Delete);
                            }

                            selectNode(node.nextSibling, false);
                            mergeTextNodes();
                            return delete(false);
                        }
                    }
                    else
                    {
                        // The same paragraph join as for text applies when a non-text node ends
                        // the paragraph.
                        if (this.CORE_ApplicationMode == enumApplicationMode.HTML && IsHTMLParagraphLikeNode(node.parentNode) && node.parentNode.nextSibling != null && IsHTMLParagraphLikeNode(node.parentNode.nextSibling) && node.parentNode.nextSibling.hasChildNodes())
                        {
                            if (bOnInsert)
                            {
                                OnInsert(MathEdit.enumInsert.Delete_Merge_NextBlockNode);
                            }
                            selectNode(node.parentNode.nextSibling, false);
                            this.mergeNodesLeft();
                            this.mergeTextNodes();
                            return true;
                        }
                    }
                }
                else
                {
                    //selected node
                    if (bOnInsert)
                    {
                        // Any other caret position means the node itself is removed whole. bRet
                        // ends up true whatever deleteNode returned.
                        OnInsert(MathEdit.enumInsert.Delete);
                    }

                    selectBeforeDelete(node);
                    bRet = deleteNode(node);
                    mergeTextNodes();
                    bRet = true;
                }

            // Shared tail for both paths. After a successful HTML delete that leaves the selection
            // at caret 0 on a non-empty level-2 block other than h_hr, navigateRight moves the
            // caret into the block.
            EXIT:
                if (bRet && this.CORE_ApplicationMode == enumApplicationMode.HTML && CORE_SelectedNode.level == 2 && CORE_SelectedNode.mType.MathML_Type != enumType.h_hr && CORE_SelectedNode.caret == 0 && CORE_SelectedNode.hasChildNodes())
                {
                    //step inside block level
                    navigateRight();
                }
            }
            catch
            {
                // An exception escaping the steps above returns false. Changes made before it stay
                // in the tree.
                return false;
            }

            return bRet;
        }
        
		#endregion
	}
	#endregion
}
