/*
 * Records and restores snapshots of document blocks for undo and redo. Store methods build a
 * CUndoRedoBuffer that holds one CUndoRedoBuffer_Block per affected block, chosen by the current
 * mode and selection, and push it onto m_UndoStack or m_RedoStack. Recover methods pop the top
 * buffer and hand it to _RecoverUndoRedoBuffer. Only the snapshot of the selected row (or the
 * whole root in MathML mode) carries the selected node, caret and last selected node. When the
 * last captured block belongs to a theorem, CheckTheorem records the Guid of the theorem's final
 * block, and blocks get Guids lazily so UndoRedo_GetBlockNodeByGuid can find them again under the
 * body node.
 */
using System;
using System.Windows.Forms ;
using MathEdit.Node;
using MathEdit.Types;
using System.Security.Policy;

namespace MathEdit
{
    public partial class CMath: CMath_Core
    {
        /// <summary>
        /// Returns current Body Node, or null if CORE_RootNode has no body node.
        /// </summary>
        private CNode BodyNode
        {
            get
            {
                CNode node = null;
                try
                {
                    // Only HTML mode has a body node; in any other mode the property stays null.
                    if (CORE_ApplicationMode == enumApplicationMode.HTML)
                    {
                        if (CORE_RootNode != null && CORE_RootNode.firstChild != null)
                        {
                            // The root's second child is tried first, so a root whose first child
                            // is some other node followed by an h_body node yields that second
                            // child; failing that, the first child counts only if it is itself
                            // h_body.
                            if (CORE_RootNode.firstChild.nextSibling != null &&
                                CORE_RootNode.firstChild.nextSibling.mType.MathML_Type == Types.enumType.h_body)
                                node = CORE_RootNode.firstChild.nextSibling;
                            else
                                if (CORE_RootNode.firstChild != null &&
                                    CORE_RootNode.firstChild.mType.MathML_Type == Types.enumType.h_body)
                                node = CORE_RootNode.firstChild;
                        }
                    }

                }
                catch { }

                // Any exception while walking the tree is swallowed and leaves the result null.
                return node;
            }
        }


        #region UNDO - REDO

        /// <summary>
        /// True only for a live block: not flagged deleted, at level 2, and with CORE_RootNode as
        /// its grandparent (root, then its child, then the block). Null input or any exception
        /// gives false.
        /// </summary>
        private bool UndoRedo_ExistingBlockNode(CNode node)
        {
            try
            {
                if (node != null && !node.bDeleted && node.level == 2 &&
                    node.parentNode != null && node.parentNode.parentNode != null &&
                    node.parentNode.parentNode == CORE_RootNode)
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
        /// Finds a block among the direct children of BodyNode by its InternalID, using a linear
        /// sibling walk. Returns null for Guid.Empty, when there is no body, when no child has the
        /// Guid, or when the match is flagged deleted. Only the first match is considered, so a
        /// deleted block with a duplicate Guid hides a later live one.
        /// </summary>
        private CNode UndoRedo_GetBlockNodeByGuid(Guid guid)
        {
            CNode blockNode = null;
            CNode bodyNode = null;

            try
            {
                if (guid != Guid.Empty)
                {
                    bodyNode = BodyNode;
                    // Checks the type again even though BodyNode already filters on h_body.
                    if (bodyNode != null && bodyNode.mType.MathML_Type == enumType.h_body)
                    {
                        CNode tmpNode = null;
                        tmpNode = bodyNode.firstChild;
                        while (tmpNode != null && tmpNode.InternalID != guid)
                        {
                            tmpNode = tmpNode.nextSibling;
                        }
                        if (tmpNode != null && tmpNode.InternalID == guid && !tmpNode.bDeleted)
                        {
                            blockNode = tmpNode;
                        }
                    }
                }
            }
            catch
            { }

            return blockNode;
        }

        /// <summary>
        /// When the last captured block is part of a theorem, sets the buffer's end marker to the
        /// last following sibling in the same theorem. Example: blocks A, B and C share one
        /// Theorem.ID and D has none. With LastBlockNode A, the walk visits B and C, stops at D,
        /// and C's Guid becomes Theorem_EndBlock_Guid. If the very next sibling is outside the
        /// theorem, nothing is recorded.
        /// </summary>
        private void CheckTheorem(CUndoRedoBuffer UndoBuffer, CNode LastBlockNode)
        {
            if (UndoBuffer != null && UndoBuffer.Blocks != null && UndoBuffer.Blocks.Count > 0 &&
                LastBlockNode != null && LastBlockNode.isTheorem && LastBlockNode.Theorem != null)
            {
                CNode tmpBlockNode = null;
                CNode currentBlockNode = null;

                // The walk starts at the sibling after LastBlockNode, so LastBlockNode itself is
                // never the end marker.
                currentBlockNode = LastBlockNode.nextSibling;
                while (currentBlockNode != null && currentBlockNode.isTheorem && currentBlockNode.Theorem != null &&
                       currentBlockNode.Theorem.ID == LastBlockNode.Theorem.ID)
                {
                    tmpBlockNode = currentBlockNode;
                    currentBlockNode = currentBlockNode.nextSibling;
                }
                if (tmpBlockNode != null)
                {
                    // A Guid is assigned only when missing, so the end block keeps one identity
                    // and can later be found by Guid.
                    if (tmpBlockNode.InternalID == Guid.Empty)
                    {
                        tmpBlockNode.InternalID = Guid.NewGuid();
                    }
                    UndoBuffer.Theorem_EndBlock_Guid = tmpBlockNode.InternalID;
                }
            }
        }

        /// <summary>
        /// Captures a theorem's block range by its boundary Guids only, with no block contents, and
        /// pushes it only when both Guids are set. Unlike the other store paths, it also sets
        /// UndoStackLOCK and ChangedSinceLoad, and it leaves the redo stack untouched.
        /// </summary>
        private void StoreUndoBuffer_TheoremArea(CNode StartBlockNode)
        {
            CUndoRedoBuffer UndoBuffer = null;
            UndoBuffer = _StoreUndoRedoBuffer_TheoremArea(StartBlockNode);
            if (UndoBuffer != null && UndoBuffer.InsertCode == enumInsert.HTML_Theorem_ChangeArea &&
                UndoBuffer.Theorem_StartBlock_Guid != Guid.Empty &&
                UndoBuffer.Theorem_EndBlock_Guid != Guid.Empty)
            {   
                m_UndoStack.Push(UndoBuffer);
                UndoStackLOCK = true;
                ChangedSinceLoad = true;
            }
        }

        /// <summary>
        /// This overload always asks for the redo stack to be cleared.
        /// </summary>
        private void StoreUndoBuffer(enumInsert insertCode)
        {
            StoreUndoBuffer(insertCode, true);
        }

        /// <summary>
        /// Snapshots the blocks that the edit named by insertCode will touch and pushes them to the
        /// undo stack. In MathML and HTML mode the redo stack is cleared inside _StoreUndoBuffer
        /// before the snapshot, so with bClearRedoStack true it is emptied even when no block is
        /// captured and nothing is pushed. CheckTheorem runs before the push so the end-of-theorem
        /// Guid travels with the buffer.
        /// </summary>
        private void StoreUndoBuffer(enumInsert insertCode, bool bClearRedoStack)
        {
            CUndoRedoBuffer UndoBuffer = null;
            CNode LastBlockNode = null;
            UndoBuffer = _StoreUndoBuffer(insertCode, bClearRedoStack, ref LastBlockNode);
            if (UndoBuffer != null && UndoBuffer.Blocks != null && UndoBuffer.Blocks.Count > 0)
            {
                CheckTheorem(UndoBuffer, LastBlockNode);
                m_UndoStack.Push(UndoBuffer);
            }
        }
        /// <summary>
        /// Builds the buffer from an explicit block list and pushes it onto m_RedoStack. A list
        /// that yields no blocks pushes nothing. AffectedBlockNodes must not be null, because
        /// _StoreUndoRedoBuffer has no exception guard.
        /// </summary>
        private void StoreRedoBuffer(enumInsert indertCode, CUndoRedo_BlockNodeCollection AffectedBlockNodes)
        {
            CUndoRedoBuffer UndoRedoBuffer = null;
            CNode LastBlockNode = null;
            UndoRedoBuffer = _StoreUndoRedoBuffer(indertCode, AffectedBlockNodes, ref LastBlockNode);
            if (UndoRedoBuffer != null && UndoRedoBuffer.Blocks != null && UndoRedoBuffer.Blocks.Count > 0)
            {
                CheckTheorem (UndoRedoBuffer, LastBlockNode);
                m_RedoStack.Push(UndoRedoBuffer);
            }
        }

        /// <summary>
        /// Undo-side twin of StoreRedoBuffer that differs only in the target stack; neither of the
        /// two clears the other stack.
        /// </summary>
        private void StoreUndoBuffer(enumInsert indertCode, CUndoRedo_BlockNodeCollection AffectedBlockNodes)
        {
            CUndoRedoBuffer UndoRedoBuffer = null;
            CNode LastBlockNode = null;
            UndoRedoBuffer = _StoreUndoRedoBuffer(indertCode, AffectedBlockNodes, ref LastBlockNode);
            if (UndoRedoBuffer != null && UndoRedoBuffer.Blocks != null && UndoRedoBuffer.Blocks.Count > 0)
            {
                CheckTheorem(UndoRedoBuffer, LastBlockNode);
                m_UndoStack.Push(UndoRedoBuffer);
            }
        }


        /// <summary>
        /// Pops the newest undo buffer, applies it through _RecoverUndoRedoBuffer and returns that
        /// call's result, passing bUpdateSectionNumbering through by reference. Returns false for
        /// an empty stack or a null entry; the popped entry leaves the stack either way.
        /// </summary>
        bool RecoverUndoBuffer(ref bool bUpdateSectionNumbering)
        {
            CUndoRedoBuffer UndoRedoBuffer = null;
            if (m_UndoStack.Length > 0)
            {
                UndoRedoBuffer = m_UndoStack.Pop();
                if (UndoRedoBuffer != null)
                {
                    bool bResult = false;
                    bResult = _RecoverUndoRedoBuffer(UndoRedoBuffer, ref bUpdateSectionNumbering);
                    return bResult;
                }                
            }
            return false;
        }

        /// <summary>
        /// Redo counterpart of RecoverUndoBuffer, popping from m_RedoStack with the same results
        /// for an empty stack or a null entry.
        /// </summary>
        bool RecoverRedoBuffer(ref bool bUpdateSectionNumbering)
        {
            CUndoRedoBuffer UndoRedoBuffer = null;
            if (m_RedoStack.Length > 0)
            {
                UndoRedoBuffer = m_RedoStack.Pop();
                if (UndoRedoBuffer != null)
                {
                    bool bResult = false;
                    bResult = _RecoverUndoRedoBuffer(UndoRedoBuffer, ref bUpdateSectionNumbering);
                    return bResult;
                }
            }
            return false;
        }

        /// <summary>
        /// Finds the contiguous run of sibling blocks that share StartBlockNode's Theorem.ID and
        /// records the run's first and last block Guids in an HTML_Theorem_ChangeArea buffer.
        /// Returns null when StartBlockNode or its Theorem is null, or on any exception.
        /// </summary>
        private CUndoRedoBuffer _StoreUndoRedoBuffer_TheoremArea(CNode StartBlockNode)
        {
            CUndoRedoBuffer UndoRedoBuffer = null;
            CNode currentNode = null;
            CNode EndBlockNode = null;
            bool bOut = false;

            try
            {
                if (StartBlockNode != null && StartBlockNode.Theorem != null)
                {
                    currentNode = StartBlockNode;
                    // The outer loop searches forward for a block of the theorem, the inner loop
                    // runs to the end of the run, and bOut ends both loops. Example: start A,
                    // followed by B and C in the same theorem and then D in another, gives
                    // EndBlockNode C.
                    while (currentNode != null && bOut == false)
                    {
                        if (currentNode.Theorem != null && currentNode.Theorem.ID == StartBlockNode.Theorem.ID)
                        {
                            while (currentNode.nextSibling != null && currentNode.nextSibling.Theorem != null &&
                                   currentNode.nextSibling.Theorem.ID == StartBlockNode.Theorem.ID)
                            {
                                currentNode = currentNode.nextSibling;
                            }
                            EndBlockNode = currentNode;
                            bOut = true;
                        }
                        else
                        {
                            if (bOut == false && currentNode != null)
                                currentNode = currentNode.nextSibling;
                        }
                    }
                    if (StartBlockNode != null && EndBlockNode != null)
                    {
                        UndoRedoBuffer = new CUndoRedoBuffer(enumInsert.HTML_Theorem_ChangeArea);
                        // Guids are assigned only when missing, so a block keeps one identity
                        // across repeated snapshots and UndoRedo_GetBlockNodeByGuid can find it
                        // later.
                        if (StartBlockNode.InternalID == Guid.Empty)
                        {
                            StartBlockNode.InternalID = Guid.NewGuid();
                        }
                        if (EndBlockNode.InternalID == Guid.Empty)
                        {
                            EndBlockNode.InternalID = Guid.NewGuid();
                        }
                        UndoRedoBuffer.Theorem_StartBlock_Guid = StartBlockNode.InternalID;
                        UndoRedoBuffer.Theorem_EndBlock_Guid = EndBlockNode.InternalID;
                    }
                }
            }
            catch { }
            return UndoRedoBuffer;
        }

        /// <summary>
        /// Builds an undo buffer from the current mode and selection and reports the last captured
        /// block through LastBlockNode for CheckTheorem. Returns null in modes other than MathML
        /// and HTML. Any exception is swallowed, and whatever buffer was built up to that point is
        /// returned.
        /// </summary>
        private CUndoRedoBuffer _StoreUndoBuffer(enumInsert insertCode, bool bClearRedoStack, ref CNode LastBlockNode)
        {
            CUndoRedoBuffer UndoRedoBuffer = null;

            try
            {
                if (CORE_ApplicationMode == enumApplicationMode.MathML)
                {
                    if (bClearRedoStack)
                    {
                        m_RedoStack.Clear();
                    }
                    CUndoRedoBuffer_Block UndoRedoBuffer_Block = null;
                    UndoRedoBuffer = new CUndoRedoBuffer(insertCode);
                    // In MathML mode the whole document is one snapshot: the root plus the
                    // selected node, its caret and the last selected node.
                    UndoRedoBuffer_Block = new CUndoRedoBuffer_Block(CORE_RootNode,
                                                                     CORE_SelectedNode,
                                                                     CORE_SelectedNode.caret,
                                                                     CORE_LastSelectedNode,
                                                                     CORE_ApplicationMode);
                    LastBlockNode = CORE_RootNode;
                    UndoRedoBuffer.Blocks.Add(UndoRedoBuffer_Block);
                }
                else if (CORE_ApplicationMode == enumApplicationMode.HTML)
                {
                    if (bClearRedoStack)
                    {
                        m_RedoStack.Clear();
                    }
                    UndoRedoBuffer = new CUndoRedoBuffer(insertCode);
                    // HTML mode has three cases: a multi-block selection, another kind of
                    // multi-selection, or no multi-selection.
                    if (MultiSelect)
                    {
                        if (MultiBlockSelection)
                        {
                            // Every block in the selection is saved, but only the one that is
                            // m_SelectedRowNode carries the selection and caret. LastBlockNode
                            // ends as the last block in the list.
                            CNodeList blockNodes = m_MultiBlockSelection_Collection.parentNodes;
                            for (int i = 0; i < blockNodes.Length; i++)
                            {
                                CNode blockNode = blockNodes.getNodebyIndex(i);
                                CUndoRedoBuffer_Block UndoRedoBuffer_Block = null;
                                if (blockNode == m_SelectedRowNode)
                                {
                                    UndoRedoBuffer_Block = new CUndoRedoBuffer_Block(blockNode, CORE_SelectedNode, CORE_SelectedNode.caret, CORE_LastSelectedNode, CORE_ApplicationMode);
                                    LastBlockNode = blockNode;
                                }
                                else
                                {
                                    UndoRedoBuffer_Block = new CUndoRedoBuffer_Block(blockNode, null, 0, null, CORE_ApplicationMode);
                                    LastBlockNode = blockNode;
                                }
                                if (UndoRedoBuffer_Block != null)
                                {
                                    UndoRedoBuffer.Blocks.Add(UndoRedoBuffer_Block);
                                }
                            }
                        }
                        else
                        {
                            // When the selected node sits at block level, the blocks from
                            // firstNode through lastNode are captured, plus the selected row if it
                            // sits directly before or after that range. Blocks keeps document
                            // order: row before, then the range, then row after.
                            if (CORE_SelectedNode.level == 2 )
                            {
                                CSelection_Collection selection_node = null;
                                selection_node = getSelectedNodes();
                                // Proceeds only when the selection is non-empty and its parent is
                                // the level-1 h_body node; otherwise Blocks stays empty and the
                                // caller pushes nothing.
                                if (selection_node != null &&
                                    selection_node.m_nodes != null &&
                                    selection_node.m_parentNode != null &&
                                    selection_node.m_parentNode.level == 1 &&
                                    selection_node.m_parentNode.mType.MathML_Type == enumType.h_body &&
                                    selection_node.m_nodes.Length > 0 &&
                                    selection_node.firstNode != null &&
                                    selection_node.lastNode != null)
                                {
                                    try
                                    {
                                        if (selection_node.firstNode != null &&
                                            selection_node.firstNode.previousSibling != null &&
                                            selection_node.firstNode.previousSibling == m_SelectedRowNode &&
                                            CORE_SelectedNode == m_SelectedRowNode)
                                        {
                                            CUndoRedoBuffer_Block UndoRedoBuffer_Block = null;
                                            UndoRedoBuffer_Block = new CUndoRedoBuffer_Block(m_SelectedRowNode,
                                                                                             CORE_SelectedNode,
                                                                                             CORE_SelectedNode.caret,
                                                                                             CORE_LastSelectedNode,
                                                                                             CORE_ApplicationMode);
                                            LastBlockNode = m_SelectedRowNode;
                                            if (UndoRedoBuffer_Block != null)
                                            {
                                                UndoRedoBuffer.Blocks.Add(UndoRedoBuffer_Block);
                                            }
                                        }
                                    }
                                    catch { }
                                    bool bOut = false;
                                    CNode currentNode = null;
                                    currentNode = selection_node.firstNode;
                                    // The walk stops at lastNode, at the end of the siblings, or
                                    // at any node not at level 2. A snapshot that throws is
                                    // skipped instead of aborting the buffer.
                                    while (currentNode != null && currentNode.level == 2 && bOut == false)
                                    {
                                        CUndoRedoBuffer_Block UndoRedoBuffer_Block = null;
                                        try
                                        {
                                            UndoRedoBuffer_Block = new CUndoRedoBuffer_Block(currentNode, null, 0, null, CORE_ApplicationMode);
                                            LastBlockNode = currentNode;
                                            if (UndoRedoBuffer_Block != null)
                                            {
                                                UndoRedoBuffer.Blocks.Add(UndoRedoBuffer_Block);
                                            }
                                        }
                                        catch { }
                                        if (currentNode == selection_node.lastNode)
                                        {
                                            bOut = true;
                                        }
                                        else
                                        {
                                            currentNode = currentNode.nextSibling;
                                        }
                                    }
                                    try
                                    {
                                        if (selection_node.lastNode != null &&
                                            selection_node.lastNode.nextSibling != null &&
                                            selection_node.lastNode.nextSibling == m_SelectedRowNode && 
                                            CORE_SelectedNode == m_SelectedRowNode)
                                        {
                                            CUndoRedoBuffer_Block UndoRedoBuffer_Block = null;
                                            UndoRedoBuffer_Block = new CUndoRedoBuffer_Block(m_SelectedRowNode,
                                                                                             CORE_SelectedNode,
                                                                                             CORE_SelectedNode.caret,
                                                                                             CORE_LastSelectedNode,
                                                                                             CORE_ApplicationMode);
                                            LastBlockNode = m_SelectedRowNode;
                                            if (UndoRedoBuffer_Block != null)
                                            {
                                                UndoRedoBuffer.Blocks.Add(UndoRedoBuffer_Block);
                                            }
                                        }
                                    }
                                    catch { }

                                }

                            }
                            else
                            {
                                // Any other multi-selection saves only the selected row, with its
                                // caret.
                                CUndoRedoBuffer_Block UndoRedoBuffer_Block = null;
                                UndoRedoBuffer_Block = new CUndoRedoBuffer_Block(m_SelectedRowNode,
                                                                                 CORE_SelectedNode,
                                                                                 CORE_SelectedNode.caret,
                                                                                 CORE_LastSelectedNode,
                                                                                 CORE_ApplicationMode);
                                LastBlockNode = m_SelectedRowNode;
                                if (UndoRedoBuffer_Block != null)
                                {
                                    UndoRedoBuffer.Blocks.Add(UndoRedoBuffer_Block);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Deleting backward also needs the previous block, which is saved first
                        // and without a caret; LastBlockNode is not moved to it.
                        if (insertCode == enumInsert.DeleteBack_Merge_PrevBlockNode ||
                            insertCode == enumInsert.DeleteBack_BlockNode)
                        {
                            if (m_SelectedRowNode != null)
                            {
                                if (m_SelectedRowNode.previousSibling != null)
                                {
                                    CUndoRedoBuffer_Block UndoRedoBuffer_Block = null;
                                    UndoRedoBuffer_Block = new CUndoRedoBuffer_Block(m_SelectedRowNode.previousSibling,
                                                                                     null,
                                                                                     0,
                                                                                     null,
                                                                                     CORE_ApplicationMode);
                                    if (UndoRedoBuffer_Block != null)
                                    {
                                        UndoRedoBuffer.Blocks.Add(UndoRedoBuffer_Block);
                                    }
                                }
                            }
                        }
                        // In this branch the selected row is always saved with selection and
                        // caret. Example: Delete_Merge_NextBlockNode with selected R1 followed by
                        // R2 gives Blocks [R1, R2] and LastBlockNode R2. DeleteBack_BlockNode with
                        // R0 before R1 gives [R0, R1] and LastBlockNode R1.
                        CUndoRedoBuffer_Block UndoRedoBuffer_Block2 = null;
                        UndoRedoBuffer_Block2 = new CUndoRedoBuffer_Block(m_SelectedRowNode,
                                                                          CORE_SelectedNode,
                                                                          CORE_SelectedNode.caret,
                                                                          CORE_LastSelectedNode,
                                                                          CORE_ApplicationMode);
                        LastBlockNode = m_SelectedRowNode;
                        if (UndoRedoBuffer_Block2 != null)
                        {
                            UndoRedoBuffer.Blocks.Add(UndoRedoBuffer_Block2);
                        }
                        // Merging with the next block also saves that block last in order, and it
                        // becomes LastBlockNode, so CheckTheorem looks past it.
                        if (insertCode == enumInsert.Delete_Merge_NextBlockNode &&
                            m_SelectedRowNode != null)
                        {
                            if (m_SelectedRowNode.nextSibling != null)
                            {
                                CUndoRedoBuffer_Block UndoRedoBuffer_Block = null;
                                UndoRedoBuffer_Block = new CUndoRedoBuffer_Block(m_SelectedRowNode.nextSibling,
                                                                                 null,
                                                                                 0,
                                                                                 null,
                                                                                 CORE_ApplicationMode);
                                if (UndoRedoBuffer_Block != null)
                                {
                                    UndoRedoBuffer.Blocks.Add(UndoRedoBuffer_Block);
                                    LastBlockNode = m_SelectedRowNode.nextSibling;
                                }
                            }

                        }
                    }
                }
            }
            catch { }
            return UndoRedoBuffer;
        }

        /// <summary>
        /// Builds a buffer from an explicit list of blocks instead of the current selection.
        /// LastBlockNode is reset, then set to the final entry of the list. Nothing here catches
        /// exceptions, so a null AffectedBlockNodes throws to the caller, and an empty list yields
        /// a buffer with no blocks.
        /// </summary>
        private CUndoRedoBuffer _StoreUndoRedoBuffer(enumInsert insertCode, CUndoRedo_BlockNodeCollection AffectedBlockNodes, ref CNode LastBlockNode)
        {
            LastBlockNode = null;
            CUndoRedoBuffer UndoRedoBuffer = null;
            UndoRedoBuffer = new CUndoRedoBuffer(insertCode);
            CUndoRedoBuffer_Block UndoRedoBuffer_Block = null;

            for (int i = 0; i < AffectedBlockNodes.Count; i++)
            {
                CNode node = null;
                node = AffectedBlockNodes[i];
                // In MathML mode every entry carries the selection and caret; in HTML mode only
                // the entry that is the selected row does.
                if ((CORE_ApplicationMode == enumApplicationMode.MathML) ||
                    (node == m_SelectedRowNode))
                {
                    UndoRedoBuffer_Block = new CUndoRedoBuffer_Block(node, CORE_SelectedNode, CORE_SelectedNode.caret, CORE_LastSelectedNode, CORE_ApplicationMode);
                    if (i == AffectedBlockNodes.Count - 1)
                    {
                        LastBlockNode = node;
                    }
                }
                else
                {
                    UndoRedoBuffer_Block = new CUndoRedoBuffer_Block(node, null, 0, null, CORE_ApplicationMode);
                    if (i == AffectedBlockNodes.Count - 1)
                    {
                        LastBlockNode = node;
                    }
                }
                if (UndoRedoBuffer_Block != null)
                    UndoRedoBuffer.Blocks.Add(UndoRedoBuffer_Block);
            }
            // When the collection's recorded selected row is still m_SelectedRowNode, a separate
            // snapshot of it, built with the extra false argument, is kept in CurrentSelectedBlock
            // instead of Blocks. It therefore does not count toward the non-empty check the
            // callers make before pushing.
            if (AffectedBlockNodes.CurrentSelectedRowNode != null &&
                m_SelectedRowNode == AffectedBlockNodes.CurrentSelectedRowNode)
            {
                UndoRedoBuffer_Block = new CUndoRedoBuffer_Block(m_SelectedRowNode,
                                                                 CORE_SelectedNode,
                                                                 CORE_SelectedNode.caret,
                                                                 CORE_LastSelectedNode,
                                                                 CORE_ApplicationMode,
                                                                 false);
                UndoRedoBuffer.CurrentSelectedBlock = UndoRedoBuffer_Block;
            }
            return UndoRedoBuffer;
        }
        #endregion
    }
}
