/*
 * Restores the editor's document tree from undo and redo snapshot buffers, and works out which
 * rows a restore will touch so that the opposite stack can record them first. In MathML mode a
 * snapshot holds the whole formula root and is swapped in as a unit. In HTML mode each snapshot
 * block is one body row. The row is either merged into the live row with the same InternalID or
 * reinserted next to the neighbours recorded by PrevNode_Guid and NextNode_Guid, and rows that
 * appeared between, before or after the blocks since the snapshot are then deleted. Restoring also
 * reports whether heading, theorem, table, equation or figure numbering must be recomputed. Redo
 * first records the affected range as an undo entry and then calls RecoverRedoBuffer to apply the
 * buffer.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Imaging;
using MathEdit.Node;
using MathEdit.Types;
using AM;

namespace MathEdit
{
    public partial class CMath
    {
       #region undo/redo
        /// <summary>
        /// Applies one snapshot buffer to the live document and returns true when something was
        /// restored. bUpdateSectionNumbering is reset to false on entry and afterwards is only ever
        /// raised to true, telling the caller to renumber. Any exception is swallowed and yields
        /// false, except inside the HTML block restore, whose own catch still lets the method
        /// return true. The buffer is cleared after a MathML restore and at the end of an HTML
        /// block restore that ran without an exception.
        /// </summary>
        private bool _RecoverUndoRedoBuffer(CUndoRedoBuffer UndoBuffer, ref bool bUpdateSectionNumbering)
        {
            bUpdateSectionNumbering = false;
            try
            {
                // MathML mode keeps the whole formula in one tree, so only Blocks[0] is used and
                // any further blocks are ignored.
                if (this.CORE_ApplicationMode == enumApplicationMode.MathML)
                {
                    if (UndoBuffer != null && UndoBuffer.Blocks.Count > 0)
                    {
                        // The multi-line, multi-block and in-node multi-selection state all refer
                        // to the tree being replaced, so they are reset before the swap.
                        this.MultiSelect = false;
                        this.m_MultiLineSelection_Collection    = null;
                        this.m_MultiBlockSelection_Collection   = null;

                        // The saved root object itself becomes CORE_RootNode, so the saved
                        // selection nodes below are nodes of the new live tree.
                        this.CORE_RootNode = UndoBuffer.Blocks[0].RootNode;
                        this.m_MultiSelectNode          = null;
                        this.m_MultiSelectNode_Caret    = 0;
                        this.m_MultiSelectNode_CaretPix = 0;
                        this.CORE_SelectedNode = UndoBuffer.Blocks[0].SelectedNode;
                        // The caret is set in its own try so that a null saved selection only
                        // skips the caret and does not abort a restore whose root is already
                        // swapped in.
                        try
                        {
                            this.CORE_SelectedNode.caret = UndoBuffer.Blocks[0].SelectedNode_Caret;
                        }
                        catch { }
                        this.CORE_LastSelectedNode = UndoBuffer.Blocks[0].LastSelectedNode;
                        UndoBuffer.Clear();
                        return true;
                    }
                }
                else
                {
                    // HTML mode: each block describes one top-level row, restored either in place
                    // or by reinsertion under the body node.
                    if (this.CORE_ApplicationMode == enumApplicationMode.HTML && UndoBuffer != null)
                    {
                        if (UndoBuffer.Blocks.Count > 0)
                        {
                            try
                            {
                                // These four kinds of edit change headings or paragraph format, so
                                // undoing them always requests renumbering, whatever the per-block
                                // comparisons below find.
                                if (UndoBuffer.InsertCode == enumInsert.HTML_SectionHeading ||
                                    UndoBuffer.InsertCode == enumInsert.HTML_Change_ParagraphFormat ||
                                    UndoBuffer.InsertCode == enumInsert.HTML_SectionHeader_Properties ||
                                    UndoBuffer.InsertCode == enumInsert.HTML_Paragraph)
                                    bUpdateSectionNumbering = true;

                                // Multi-selection is reset for the same reason as in MathML mode,
                                // because rows it may point into can be replaced or deleted below.
                                this.m_MultiLineSelection_Collection    = null;
                                this.m_MultiBlockSelection_Collection   = null;
                                this.m_MultiSelectNode          = null;
                                this.m_MultiSelectNode_Caret    = 0;
                                this.m_MultiSelectNode_CaretPix = 0;
                                this.MultiSelect = false;
                                // With several blocks more than one row changes, so rendering
                                // switches to topFrame mode up front; a single-block restore
                                // switches only where a structural change happens later.
                                if (UndoBuffer.Blocks.Count > 1)
                                    this.CORE_RenderMode = enumRenderMode.topFrame;

                                // prevGUID carries the InternalID of the row placed for the
                                // previous block and drives the gap cleanup between consecutive
                                // blocks. rNodeLast keeps the live row of the final block for the
                                // theorem and neighbour updates after the loop.
                                Guid prevGUID = System.Guid.Empty;
                                CNode rNodeLast = null;
                                // The loop relies on blocks being stored in document order, since
                                // it looks for the previous block's row among the current row's
                                // earlier siblings. For each block the row is restored first. Rows
                                // added since the snapshot are then removed between blocks, before
                                // the first block and after the last block.
                                for (Int32 k = 0; k < UndoBuffer.Blocks.Count; k++)
                                {
                                    CUndoRedoBuffer_Block Block = null;
                                    Block = UndoBuffer.Blocks[k];
                                    bool    b_ValidSelectedNode = false;
                                    CNode   rNode               = null;
                                    // A failure in one block is swallowed by the catch at the end
                                    // of this body, and the loop goes on with the next block.
                                    try
                                    {
                                        CNode sNode = null;
                                        // A live row with the block's InternalID that still counts
                                        // as existing is restored in place. Otherwise the row was
                                        // removed after the snapshot, and the saved root object is
                                        // reinserted into the body.
                                        sNode = UndoRedo_GetBlockNodeByGuid(Block.RootNode.InternalID);
                                        if (sNode != null && UndoRedo_ExistingBlockNode(sNode))
                                        {
                                            if (k == UndoBuffer.Blocks.Count - 1)
                                                rNodeLast = sNode;

                                            b_ValidSelectedNode = true;
                                            // The live row's current children are detached and
                                            // released, and its child links are cleared, so the
                                            // row object stays in the tree as an empty shell ready
                                            // to receive the saved children.
                                            CNodeList nChildNodes = sNode.getChildNodes();
                                            for (Int32 l = 0; l < nChildNodes.Length; l++)
                                            {
                                                try
                                                {
                                                    CNode n = null;
                                                    n = nChildNodes.getNodebyIndex(l);
                                                    // Each old child is cut from the row and passed to
                                                    // setNULL; a failure on one child is ignored so the
                                                    // remaining children are still processed.
                                                    n.parentNode = null;
                                                    setNULL(n);
                                                }
                                                catch { }
                                            }
                                            rNode = sNode;
                                            rNode.firstChild = null;
                                            rNode.lastChild = null;
                                            rNode.childCount = 0;
                                            // sThmID and bThmIDReset remember a theorem that
                                            // starts at this live row but that the snapshot row
                                            // did not have, so the rows continuing it can be
                                            // stripped after the restore.
                                            string sThmID = "";
                                            bool bThmIDReset = false;
                                            // Only the first matching check of this chain runs. A
                                            // section row renumbers on a header level change, a
                                            // theorem row on any difference in theorem presence,
                                            // ID, type or number, and any other row on a class
                                            // change.
                                            if (this.IsHTMLSectionNode(rNode) || this.IsHTMLSectionNode(Block.RootNode))
                                            {
                                                if (rNode.HTML_HeaderLevel != Block.RootNode.HTML_HeaderLevel)
                                                    bUpdateSectionNumbering = true;
                                            }
                                            else if (rNode.Theorem != null || Block.RootNode.Theorem != null)
                                            {
                                                try
                                                {
                                                    // Example: the live row is the first row of theorem
                                                    // X and the saved row has no theorem. The rows after
                                                    // it still tagged X would keep a theorem without its
                                                    // first row, so X is recorded here and cleared from
                                                    // them further down.
                                                    if (rNode.Theorem != null && Block.RootNode.Theorem == null && CTheorem.isFirstTheorem(rNode))
                                                    {
                                                        bThmIDReset = true;
                                                        sThmID = rNode.Theorem.ID;
                                                    }
                                                }
                                                catch { }

                                                if (rNode.Theorem == null || Block.RootNode.Theorem == null ||
                                                    rNode.Theorem.ID != Block.RootNode.Theorem.ID ||
                                                    rNode.Theorem.Type != Block.RootNode.Theorem.Type ||
                                                    rNode.Theorem.Number != Block.RootNode.Theorem.Number)
                                                    bUpdateSectionNumbering = true;
                                            }
                                            else if (rNode.Class != Block.RootNode.Class)
                                            {
                                                bUpdateSectionNumbering = true;
                                            }
                                            // Each call moves the saved root's current first child
                                            // under the live row as its last child, so the
                                            // original order is kept. The loop ends only once the
                                            // moves have taken every child off the saved root.
                                            while (Block.RootNode.firstChild != null)
                                            {
                                                this.MoveNode_to_Parent_as_last_Child(Block.RootNode.firstChild, rNode);
                                            }
                                            // The live row's InternalID is saved and written back
                                            // after the attribute copies, so the row keeps the
                                            // InternalID by which this and later buffers find it.
                                            Guid oldInternalID = Guid.Empty;
                                            oldInternalID = rNode.InternalID;

                                            try
                                            {
                                                // Attributes are copied into a fresh list owned by
                                                // the live row; a missing or empty saved list leaves
                                                // the row with none.
                                                if (Block.RootNode != null &&
                                                    Block.RootNode.mAttributes != null &&
                                                    Block.RootNode.mAttributes.Count > 0)
                                                {
                                                    rNode.mAttributes = new CAttributeList();
                                                    Block.RootNode.mAttributes.copyTo(rNode.mAttributes);
                                                }
                                                else
                                                    rNode.mAttributes = null;
                                            }
                                            catch { }

                                            try
                                            {
                                                // Style attributes follow the same rule, except that
                                                // an empty but non-null saved set is still copied.
                                                if (Block.RootNode != null &&
                                                    Block.RootNode.styleAttributes != null)
                                                {
                                                    rNode.styleAttributes = new CStyleAttributes();
                                                    Block.RootNode.styleAttributes.copyTo(rNode.styleAttributes);
                                                }
                                                else
                                                    rNode.styleAttributes = null;
                                            }
                                            catch { }

                                            rNode.InternalID          = oldInternalID;
                                            // Type, header level and list settings are taken from
                                            // the saved row, and setNodeLevels then runs on the
                                            // row once its new children and type are in place.
                                            rNode.mType               = Block.RootNode.mType;
                                            rNode.HTML_HeaderLevel      = Block.RootNode.HTML_HeaderLevel;
                                            rNode.itemList            = Block.RootNode.itemList;
                                            rNode.itemListNum         = Block.RootNode.itemListNum;
                                    
                                            rNode.setNodeLevels();
                                            try
                                            {
                                                // Walks forward from the row and removes the
                                                // recorded theorem from each following sibling that
                                                // still carries its ID, stopping at the first row
                                                // that does not.
                                                if (bThmIDReset && sThmID.Length > 0)
                                                {
                                                    CNode n = null;
                                                    n = rNode.nextSibling;
                                                    while (n != null && (n.Theorem != null && n.Theorem.ID == sThmID))
                                                    {
                                                        n.Theorem = null;
                                                        n = n.nextSibling;
                                                    }
                                                }
                                            }
                                            catch { }
                                        }    
                                        else
                                        {
                                            // Reinsert path: the body is taken as the second child
                                            // of the document root and must be of type h_body. If
                                            // that lookup fails nothing is inserted and rNode
                                            // stays null, so the block is skipped.
                                            CNode rNode_section_body = null;
                                            CNode rNode_section_body_child = null;
                                            try
                                            {
                                                rNode_section_body = this.CORE_RootNode.firstChild.nextSibling;
                                            }
                                            catch { }

                                            if (rNode_section_body != null &&
                                                rNode_section_body.mType.MathML_Type == enumType.h_body)
                                            {
                                                if (Block.RootNode != null)
                                                {
                                                    // Reinserting a heading, a first theorem row, a
                                                    // table, a numbered equation or a figure shifts the
                                                    // numbering after it.
                                                    UndoRedo_Requires_UpdateSectionNumbering(Block.RootNode, ref bUpdateSectionNumbering);
                                                    Block.RootNode.HTML_HeaderLevel = Block.RootNode.HTML_HeaderLevel;
                                                    // With a recorded predecessor, the saved root goes
                                                    // straight after the body child carrying that
                                                    // InternalID, and the up/down links are rewired on
                                                    // both sides. If the body has children but none
                                                    // matches, the block is not placed and rNode stays
                                                    // null.
                                                    if (Block.PrevNode_Guid != Guid.Empty)
                                                    {
                                                        if (rNode_section_body.hasChildNodes())
                                                        {
                                                            rNode_section_body_child = rNode_section_body.firstChild;
                                                            while (rNode_section_body_child != null &&
                                                                rNode_section_body_child.InternalID != Block.PrevNode_Guid)
                                                                rNode_section_body_child = rNode_section_body_child.nextSibling;

                                                            if (rNode_section_body_child != null &&
                                                                rNode_section_body_child.InternalID == Block.PrevNode_Guid)
                                                            {

                                                                // bDeleted is cleared before the row re-enters the
                                                                // tree; Update_ID_List later clears it again for the
                                                                // whole subtree.
                                                                Block.RootNode.bDeleted = false;
                                                                rNode_section_body_child.insertAfter(Block.RootNode);
                                                                // downNode and upNode link neighbouring rows in both
                                                                // directions; the inserted row also takes its new
                                                                // successor, if any, as its downNode.
                                                                rNode_section_body_child.downNode = Block.RootNode;
                                                                Block.RootNode.upNode = rNode_section_body_child;
                                                                if (Block.RootNode.nextSibling != null)
                                                                {
                                                                    Block.RootNode.nextSibling.upNode = Block.RootNode;
                                                                    Block.RootNode.downNode           = Block.RootNode.nextSibling;
                                                                }   
                                                                rNode = Block.RootNode;
                                                                if (k == UndoBuffer.Blocks.Count - 1)
                                                                    rNodeLast = rNode;

                                                                this.CORE_RenderMode = enumRenderMode.topFrame;
                                                            }
                                                        }
                                                        else
                                                        {

                                                            // An empty body cannot contain the recorded
                                                            // predecessor, so the row is appended as the only
                                                            // child and has no up/down neighbours.
                                                            Block.RootNode.bDeleted = false;
                                                            rNode_section_body.appendChild(Block.RootNode);
                                                            Block.RootNode.downNode = null;
                                                            Block.RootNode.upNode = null;
                                                            rNode = Block.RootNode;
                                                            if (k == UndoBuffer.Blocks.Count - 1)
                                                                rNodeLast = rNode;

                                                            this.CORE_RenderMode = enumRenderMode.topFrame;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // No recorded predecessor means the row was first in
                                                        // the body. It goes before the current first row,
                                                        // which becomes its downNode, or becomes the only
                                                        // child of an empty body.
                                                        if (rNode_section_body.hasChildNodes())
                                                        {
                                                            Block.RootNode.bDeleted = false;
                                                            CNode oldFirstRow = rNode_section_body.firstChild;
                                                            oldFirstRow.insertBefore(Block.RootNode);
                                                            Block.RootNode.downNode = oldFirstRow;
                                                            oldFirstRow.upNode = Block.RootNode;
                                                            Block.RootNode.upNode = null;
                                                            rNode = Block.RootNode;
                                                            if (k == UndoBuffer.Blocks.Count - 1)
                                                                rNodeLast = rNode;
                                                        }
                                                        else
                                                        {

                                                            Block.RootNode.bDeleted = false;
                                                            rNode_section_body.appendChild(Block.RootNode);
                                                            Block.RootNode.downNode = null;
                                                            Block.RootNode.upNode = null;
                                                            rNode = Block.RootNode;
                                                            if (k == UndoBuffer.Blocks.Count - 1)
                                                                rNodeLast = rNode;
                                                        }
                                                        this.CORE_RenderMode = enumRenderMode.topFrame;
                                                    }
                                                }
                                            }
                                        }
                                        // Both paths meet here, with rNode being the restored live
                                        // row, or null when the block could not be placed.
                                        if (Block != null && rNode != null)
                                        {
                                            // Marks the restored row and its whole subtree as not
                                            // deleted and registers their IDs, so ID lookups find
                                            // the nodes again.
                                            this.Update_ID_List(rNode);
                                            if (Block.SelectedNode != null)
                                            {
                                                // In the in-place path the saved root is not the
                                                // node left in the tree, so a selection on it is
                                                // redirected to the live row. A selection on a
                                                // deeper saved node keeps that object, which now
                                                // sits under the row after the child move. In the
                                                // reinsert path rNode is the saved root, so both
                                                // cases agree.
                                                if (Block.SelectedNode == Block.RootNode)
                                                    this.CORE_SelectedNode = rNode;
                                                else
                                                    this.CORE_SelectedNode = Block.SelectedNode;

                                                // Without a saved last selection, the selection
                                                // collapses onto the selected node.
                                                if (Block.LastSelectedNode != null)
                                                {
                                                    if (Block.LastSelectedNode == Block.RootNode)
                                                        this.CORE_LastSelectedNode = rNode;
                                                    else
                                                        this.CORE_LastSelectedNode = Block.LastSelectedNode;
                                                }
                                                else
                                                    this.CORE_LastSelectedNode = this.CORE_SelectedNode;

                                                this._selectNode(this.CORE_SelectedNode, false, false, false);
                                                // The saved caret is applied after _selectNode and
                                                // only for nodes deeper than level 2.
                                                if (this.CORE_ApplicationMode == enumApplicationMode.HTML &&
                                                    this.CORE_SelectedNode.level > 2)
                                                    this.CORE_SelectedNode.caret = Block.SelectedNode_Caret;

                                                // Both row anchors point at this block's row, so
                                                // each later block overwrites them. After the loop
                                                // they refer to the last placed block unless
                                                // CurrentSelectedBlock resets them.
                                                this.m_SelectedRowNode = rNode;
                                                this.m_LastSelectedRowNode = rNode;

                                                // A row restored in place is marked changed and
                                                // forces topFrame rendering; a reinserted row is
                                                // marked added instead.
                                                if (b_ValidSelectedNode)
                                                {
                                                    this.SetRenderState_Changed(rNode);
                                                    this.CORE_RenderMode = enumRenderMode.topFrame;
                                                }
                                                else
                                                    this.SetRenderState_Added(rNode);
                                            }
                                            else 
                                            {
                                                if (b_ValidSelectedNode)
                                                    this.SetRenderState_Changed(rNode);
                                                else
                                                    this.SetRenderState_Added(rNode);
                                            }
                                        }
                                        // Between consecutive blocks: if the previous block's row
                                        // is found among this row's earlier siblings and still
                                        // exists, every row between the two was added after the
                                        // snapshot. Example: blocks A and C with B inserted
                                        // between them; B is deleted and checked for renumbering.
                                        // The check runs only when this block records a
                                        // predecessor.
                                        if (k > 0 &&
                                            Block != null &&
                                            rNode != null &&
                                            Block.PrevNode_Guid != Guid.Empty &&
                                            prevGUID != Guid.Empty)
                                        {
                                            bool bMovedNodes = false;

                                            CNode prevNode = null;
                                            prevNode = rNode.previousSibling;
                                            while (prevNode != null && prevNode.InternalID != prevGUID)
                                                prevNode = prevNode.previousSibling;

                                            if (prevNode != null && this.UndoRedo_ExistingBlockNode(prevNode))
                                                bMovedNodes = true;

                                            if (bMovedNodes)
                                            {
                                                int l_pass = 0;
                                                // Always deletes the current immediate predecessor
                                                // until the previous block's row is adjacent; the
                                                // render mode switches to topFrame on the first
                                                // deletion.
                                                while (rNode.previousSibling != null && rNode.previousSibling.InternalID != prevGUID)
                                                {
                                                    if (l_pass == 0)
                                                        this.CORE_RenderMode = enumRenderMode.topFrame;

                                                    UndoRedo_Requires_UpdateSectionNumbering(rNode.previousSibling, ref bUpdateSectionNumbering);
                                                    this.deleteNode(rNode.previousSibling, false, false);
                                                    l_pass++;
                                                }
                                            }

                                        }
                                        // The row is remembered for the next block's gap check. A
                                        // block that could not be placed leaves prevGUID at the
                                        // last placed row.
                                        if (rNode != null)
                                        {
                                            prevGUID = rNode.InternalID;
                                        }
                                        // Before the first block: rows now ahead of it that were
                                        // not there at snapshot time are deleted back to the
                                        // recorded predecessor.
                                        if (k == 0 &&
                                            rNode != null &&
                                            Block != null &&
                                            rNode != null &&
                                            rNode.previousSibling != null)
                                        {
                                            if (Block.PrevNode_Guid != Guid.Empty)
                                            {
                                                int l_pass = 0;

                                                bool bMovedNodes = false;
                                                CNode prevNode = null;
                                                // The predecessor must both resolve by GUID and be
                                                // reached by walking back from rNode; if it lies
                                                // elsewhere or is missing, nothing is deleted.
                                                prevNode = UndoRedo_GetBlockNodeByGuid(Block.PrevNode_Guid);
                                                if (prevNode != null)
                                                {
                                                    CNode srNode = null;
                                                    srNode = rNode;

                                                    while (srNode != null &&
                                                        srNode != prevNode)
                                                        srNode = srNode.previousSibling;

                                                    if (srNode != null && srNode.InternalID == Block.PrevNode_Guid)
                                                    {
                                                        bMovedNodes = true;
                                                    }
                                                }

                                                if (bMovedNodes)
                                                {
                                                    while (rNode.previousSibling != null &&
                                                        rNode.previousSibling.InternalID != Block.PrevNode_Guid)
                                                    {
                                                        if (l_pass == 0)
                                                            this.CORE_RenderMode = enumRenderMode.topFrame;

                                                        UndoRedo_Requires_UpdateSectionNumbering(rNode.previousSibling, ref bUpdateSectionNumbering);
                                                        this.deleteNode(rNode.previousSibling, false, false);
                                                        l_pass++;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // No recorded predecessor means the first block was
                                                // the first row of the body, so every row now before
                                                // it is deleted.
                                                int l_pass = 0;
                                                while (rNode != null && rNode.previousSibling != null)
                                                {
                                                    if (l_pass == 0)
                                                        this.CORE_RenderMode = enumRenderMode.topFrame;

                                                    UndoRedo_Requires_UpdateSectionNumbering(rNode.previousSibling, ref bUpdateSectionNumbering);
                                                    this.deleteNode(rNode.previousSibling, false, false);
                                                    l_pass++;
                                                }
                                            }
                                        }
                                        // After the last block the same cleanup runs forward with
                                        // NextNode_Guid: rows up to the recorded successor are
                                        // deleted, or all following rows when none was recorded.
                                        // With a single block, both the first-block and last-block
                                        // cleanups apply to the same row.
                                        if (k == UndoBuffer.Blocks.Count - 1 &&
                                            rNode != null &&
                                            Block != null &&
                                            rNode != null &&
                                            rNode.nextSibling != null)
                                        {
                                            if (Block.NextNode_Guid != Guid.Empty)
                                            {
                                                bool bMovedNodes = false;

                                                CNode nextNode = null;
                                                nextNode = UndoRedo_GetBlockNodeByGuid(Block.NextNode_Guid);
                                                if (nextNode != null)
                                                {
                                                    CNode rsNode = null;
                                                    rsNode = rNode;
                                                    while (rsNode != null && rsNode != nextNode)
                                                        rsNode = rsNode.nextSibling;

                                                    if (rsNode != null && rsNode.InternalID == Block.NextNode_Guid)
                                                        bMovedNodes = true;
                                                }

                                                if (bMovedNodes)
                                                {
                                                    int l_pass = 0;
                                                    while (rNode.nextSibling != null &&
                                                        rNode.nextSibling.InternalID != Block.NextNode_Guid)
                                                    {
                                                        if (l_pass == 0)
                                                            this.CORE_RenderMode = enumRenderMode.topFrame;

                                                        UndoRedo_Requires_UpdateSectionNumbering(rNode.nextSibling, ref bUpdateSectionNumbering);
                                                        this.deleteNode(rNode.nextSibling, false, false);
                                                        l_pass++;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                int l_pass = 0;
                                                while (rNode != null && rNode.nextSibling != null)
                                                {
                                                    if (l_pass == 0)
                                                        this.CORE_RenderMode = enumRenderMode.topFrame;

                                                UndoRedo_Requires_UpdateSectionNumbering(rNode.nextSibling, ref bUpdateSectionNumbering);
                                                    this.deleteNode(rNode.nextSibling, false, false);
                                                    l_pass++;
                                                }
                                            }
                                        }
                                    }
                                    catch { }
                                }
                                // The row after the restored range is marked changed too, since
                                // rows before it were replaced or removed.
                                if (rNodeLast != null && rNodeLast.nextSibling != null)
                                    this.SetRenderState_Changed(rNodeLast.nextSibling);

                                // When the buffer records a theorem end block and the last
                                // restored row is an existing theorem row, that row's theorem is
                                // extended forward to the end block, so every row in between
                                // carries the same type and ID again.
                                if (UndoBuffer.Theorem_EndBlock_Guid != Guid.Empty &&
                                    rNodeLast != null &&
                                    UndoRedo_ExistingBlockNode(rNodeLast) &&
                                    rNodeLast != null &&
                                    rNodeLast.isTheorem &&
                                    rNodeLast.Theorem != null &&
                                    UndoBuffer.Theorem_EndBlock_Guid != Guid.Empty)
                                {
                                    CNode theoremEndNode = null;
                                    CNode sNode = null;
                                    sNode = rNodeLast;
                                    // The end block is searched for only among the rows from
                                    // rNodeLast onward.
                                    while (sNode.InternalID != UndoBuffer.Theorem_EndBlock_Guid)
                                        sNode = sNode.nextSibling;

                                    if (sNode.InternalID == UndoBuffer.Theorem_EndBlock_Guid)
                                        theoremEndNode = sNode;

                                    if (theoremEndNode != null)
                                    {
                                        if (rNodeLast != theoremEndNode)
                                        {
                                            // bChangedSinceLoad here only records whether any row
                                            // in the range was retagged; if so, the row after the
                                            // end block is redrawn as well.
                                            bool bChangedSinceLoad = false;
                                            sNode = rNodeLast.nextSibling;
                                            if (rNodeLast != this.m_SelectedRowNode)
                                                this.SetRenderState_Changed(rNodeLast);

                                            bool b_Success = false;
                                            while (sNode != null && b_Success == false)
                                            {
                                                try
                                                {
                                                    if (sNode.Theorem == null ||
                                                        sNode.Theorem.Type != rNodeLast.Theorem.Type ||
                                                        sNode.Theorem.ID != rNodeLast.Theorem.ID)
                                                    {
                                                        bChangedSinceLoad = true;

                                                        // Each retagged row gets its own CTheorem built from
                                                        // rNodeLast's theorem, number included, and
                                                        // renumbering is requested.
                                                        sNode.Theorem = new CTheorem(rNodeLast.Theorem.Class,
                                                                                        rNodeLast.Theorem.ID,
                                                                                        rNodeLast.Theorem.Caption,
                                                                                        rNodeLast.Theorem.Postfix,
                                                                                        rNodeLast.Theorem.Number,
                                                                                        rNodeLast.Theorem.Text_Italic,
                                                                                        rNodeLast.Theorem.Caption_Italic,
                                                                                        rNodeLast.Theorem.Caption_Bold);
                                                        bUpdateSectionNumbering = true;
                                                        this.SetRenderState_Changed(sNode);
                                                    }
                                                    // Every row of the range except the selected row is
                                                    // marked changed; retagged rows were already marked
                                                    // just above.
                                                    if (sNode != this.m_SelectedRowNode)
                                                        this.SetRenderState_Changed(sNode);
                                                }
                                                catch { }
                                                if (sNode == theoremEndNode)
                                                {
                                                    if (bChangedSinceLoad && sNode != null && sNode.nextSibling != null)
                                                        this.SetRenderState_Changed(sNode.nextSibling);
                                                    b_Success = true;
                                                }
                                                else
                                                    sNode = sNode.nextSibling;
                                            }
                                        }
                                        else
                                            this.SetRenderState_Changed(sNode.nextSibling);
                                    }
                                }
                                // CurrentSelectedBlock holds the selection from snapshot time. If
                                // its row still exists, the selection, last selection, caret and
                                // row anchors return to it, overriding the per-block selections
                                // made in the loop.
                                if (UndoBuffer.CurrentSelectedBlock != null)
                                {
                                    this.CORE_RenderMode = enumRenderMode.topFrame;
                                    CNode rNode = null;
                                    rNode = UndoRedo_GetBlockNodeByGuid(UndoBuffer.CurrentSelectedBlock.RootNode.InternalID);
                                    if (rNode != null && UndoRedo_ExistingBlockNode(rNode))
                                    {
                                        CORE_SelectedNode = UndoBuffer.CurrentSelectedBlock.SelectedNode;
                                        if (UndoBuffer.CurrentSelectedBlock.LastSelectedNode != null)
                                            this.CORE_LastSelectedNode = UndoBuffer.CurrentSelectedBlock.LastSelectedNode;
                                        else
                                            this.CORE_LastSelectedNode = this.CORE_SelectedNode;

                                        this._selectNode(this.CORE_SelectedNode,
                                            this.CORE_SelectedNode.caretRight,
                                            false,
                                            false);

                                        try
                                        {
                                            this.CORE_SelectedNode.caret = UndoBuffer.CurrentSelectedBlock.SelectedNode_Caret;
                                        }
                                        catch { }

                                        this.m_SelectedRowNode = rNode;
                                        this.m_LastSelectedRowNode = rNode;

                                        // This row's renderState is set to rendered2 here; the
                                        // SetRenderState_Changed call on m_SelectedRowNode after
                                        // the try block then applies to the same row.
                                        rNode.renderState = enumRenderState.rendered2;
                                    }
                                }
                                // The buffer is emptied only when the block restore reached this
                                // point without an exception.
                                UndoBuffer.Clear();
                            }
                            catch { }
                            // Runs whether or not the block restore threw, and the method then
                            // returns true.
                            this.CORE_RenderMode = enumRenderMode.topFrame;
                            this.SetRenderState_Changed(m_SelectedRowNode);
                            return true;
                        }
                        else if (UndoBuffer.InsertCode == enumInsert.HTML_Theorem_ChangeArea &&
                            UndoBuffer.Theorem_StartBlock_Guid != Guid.Empty &&
                            UndoBuffer.Theorem_EndBlock_Guid != Guid.Empty)
                        {
                            this.CORE_RenderMode = enumRenderMode.topFrame;
                            CNode rNodeStart = null;
                            CNode rNodeEnd = null;
                            rNodeStart = UndoRedo_GetBlockNodeByGuid(UndoBuffer.Theorem_StartBlock_Guid);
                            rNodeEnd = UndoRedo_GetBlockNodeByGuid(UndoBuffer.Theorem_EndBlock_Guid);
                            if (rNodeStart != null &&
                                rNodeEnd != null &&
                                rNodeStart.Theorem != null)
                            {
                                bool b_Success = false;
                                CNode sNode = null;
                                sNode = rNodeStart;
                                // Walks from the start row to the end row and continues to the
                                // last sibling if the end row is never met. Rows whose theorem is
                                // missing or differs in type or ID get a fresh copy of the start
                                // row's theorem, and every visited row is redrawn.
                                while (!b_Success && sNode != null)
                                {
                                    try
                                    {
                                        if (sNode.Theorem == null ||
                                            sNode.Theorem.Type != rNodeStart.Theorem.Type ||
                                            sNode.Theorem.ID != rNodeStart.Theorem.ID)
                                        {
                                            sNode.Theorem = new CTheorem(rNodeStart.Theorem.Class,
                                                rNodeStart.Theorem.ID,
                                                rNodeStart.Theorem.Caption,
                                                rNodeStart.Theorem.Postfix,
                                                rNodeStart.Theorem.Number,
                                                rNodeStart.Theorem.Text_Italic,
                                                rNodeStart.Theorem.Caption_Italic,
                                                rNodeStart.Theorem.Caption_Bold);
                                        }
                                    }
                                    catch { }
                                    try
                                    {
                                        this.SetRenderState_Changed(sNode);
                                        this.CORE_RenderMode = enumRenderMode.topFrame;
                                    }
                                    catch { }
                                    if (sNode == rNodeEnd)
                                        b_Success = true;
                                    else
                                        sNode = sNode.nextSibling;
                                }
                                // After the end row, following theorem rows with the same ID are
                                // stripped of it, so the area ends at rNodeEnd. The first row that
                                // does not match is redrawn and stops the walk.
                                b_Success = false;
                                sNode = rNodeEnd.nextSibling;
                                while (!b_Success && sNode != null)
                                {
                                    if (sNode.isTheorem &&
                                        sNode.Theorem != null &&
                                        sNode.Theorem.ID == rNodeStart.Theorem.ID)
                                    {
                                        sNode.Theorem = null;
                                        this.CORE_RenderMode = enumRenderMode.topFrame;
                                        this.SetRenderState_Changed(sNode);
                                        sNode = sNode.nextSibling;
                                    }
                                    else
                                    {
                                        this.CORE_RenderMode = enumRenderMode.topFrame;
                                        this.SetRenderState_Changed(sNode);
                                        b_Success = true;
                                    }
                                }
                                // Returns true once the area is found. A missing start row, end
                                // row or start theorem falls through to the final false.
                                return true;
                            }
                        }
                    }
                }
            }
            catch { }
            // Reached for a null or empty buffer in MathML mode, a null buffer or unmatched
            // theorem area in HTML mode, any other mode, or an exception outside the inner
            // catches.
            return false;
        }

        /// <summary>
        /// Recursively marks a node and its whole subtree as not deleted and adds every node with a
        /// non-empty ID to CORE_IDList. A null node or an exception ends the walk at that level
        /// through the catch; nodes already visited stay registered.
        /// </summary>
        private void Update_ID_List(CNode node)
        {
            try
            {
                if (node != null)
                {
                    node.bDeleted = false;
                    if (node.ID.Length > 0)
                        this.CORE_IDList.add(node.ID, node);
                }
                CNodeList list = null;
                list = node.getChildNodes();
                for (Int32 k = 0; k < list.Length; k++)
                {
                    CNode node2 = null;
                    node2 = list.getNodebyIndex(k);
                    if (node2 != null)
                        this.Update_ID_List(node2);
                }
            }
            catch { }
        }

        /// <summary>
        /// Accumulating form: once the flag is true the node is not examined at all, so across
        /// repeated calls the flag can only go from false to true.
        /// </summary>
        private void UndoRedo_Requires_UpdateSectionNumbering(CNode node, ref bool bUpdateSectionNumbering)
        {
            if (bUpdateSectionNumbering)
                return;

            bUpdateSectionNumbering = UndoRedo_Requires_UpdateSectionNumbering(node);
        }

        /// <summary>
        /// Decides whether inserting or deleting this row shifts numbering. This is true for
        /// section headings, the first row of a theorem, tables, and rows of class s4s-num-eq or
        /// s4s-figure. Any exception yields false.
        /// </summary>
        private bool UndoRedo_Requires_UpdateSectionNumbering(CNode node)
        {
            bool bUpdateSectionNumbering = false;
            try
            {
                if (IsHTMLSectionNode(node))
                {
                    bUpdateSectionNumbering = true;
                }
                else if (node.Theorem != null && CTheorem.isFirstTheorem(node))
                {
                    bUpdateSectionNumbering = true;
                }
                else if (node.mType.MathML_Type == enumType.h_table)
                {
                    bUpdateSectionNumbering = true;
                }
                else if (node.Class == "s4s-num-eq")
                {
                    bUpdateSectionNumbering = true;
                }
                else if (node.Class == "s4s-figure")
                {
                    bUpdateSectionNumbering = true;
                }
            }
            catch { }
            return bUpdateSectionNumbering;
        }

        /// <summary>
        /// Dry run of a restore that leaves the document unchanged. It fills AffectedBlockNodes
        /// with the live rows that a restore of this buffer would replace or delete, and returns
        /// the buffer's insert code, or Default when nothing applies. Redo passes both to
        /// StoreUndoBuffer so the undo stack can reverse the redo.
        /// </summary>
        private enumInsert _RecoverUndoRedoBuffer_Test(CUndoRedoBuffer UndoBuffer, 
                                                        CUndoRedo_BlockNodeCollection AffectedBlockNodes)
        {
            enumInsert InsertCode = enumInsert.Default;
            try
            {
                if (this.CORE_ApplicationMode == enumApplicationMode.MathML)
                {
                    if (UndoBuffer != null && UndoBuffer.Blocks.Count > 0)
                    {
                        InsertCode = UndoBuffer.InsertCode;
                        // In MathML mode the whole formula is affected, so only the root is
                        // recorded.
                        AffectedBlockNodes.Add(this.CORE_RootNode,
                                                this.CORE_RootNode,
                                                this.CORE_ApplicationMode);
                    }
                }
                else
                {
                    if (this.CORE_ApplicationMode == enumApplicationMode.HTML && UndoBuffer != null)
                    {
                        if (UndoBuffer.Blocks.Count > 0)
                        {
                            InsertCode = UndoBuffer.InsertCode;
                            CNode rNodeStart = null;
                            CNode rNodeEnd = null;
                            CNode rNode = null;
                            // The start of the range mirrors the deletions that the restore
                            // performs before the first block.
                            rNode = this.UndoRedo_GetBlockNodeByGuid(UndoBuffer.Blocks[0].RootNode.InternalID);
                            if (rNode != null && this.UndoRedo_ExistingBlockNode(rNode))
                            {
                                rNodeStart = rNode;
                                // Example: first block row R with recorded predecessor P. If P
                                // sits directly before R, nothing will be deleted and the range
                                // starts at R. If rows X and Y lie between them, they will be
                                // deleted, so the range starts at P and covers them. If P is not
                                // found before R, the range starts at the body's first row.
                                if (UndoBuffer.Blocks[0].PrevNode_Guid != Guid.Empty)
                                {
                                    CNode lastSel = null;
                                    lastSel = rNodeStart.previousSibling;
                                    while (lastSel != null &&
                                        lastSel.InternalID != UndoBuffer.Blocks[0].PrevNode_Guid)
                                        lastSel = lastSel.previousSibling;

                                    if (lastSel != null &&
                                        lastSel.InternalID == UndoBuffer.Blocks[0].PrevNode_Guid)
                                    {
                                        if (lastSel != rNodeStart.previousSibling)
                                            rNodeStart = lastSel;
                                    }
                                    else
                                    {
                                        CNode node_section_body = null;
                                        node_section_body = this.BodyNode;
                                        if (node_section_body != null)
                                            rNodeStart = node_section_body.firstChild;
                                    }
                                }
                                else
                                {
                                    // No recorded predecessor: the restore deletes everything
                                    // before the first block, so the range starts at the body's
                                    // first row.
                                    CNode node_section_body = null;
                                    node_section_body = this.BodyNode;
                                    if (node_section_body != null)
                                        rNodeStart = node_section_body.firstChild;
                                }
                            }
                            else
                            {
                                // The first block's row does not exist and will be reinserted, so
                                // the range starts at its recorded predecessor if that resolves,
                                // and otherwise stays unset.
                                if (UndoBuffer.Blocks[0].PrevNode_Guid != Guid.Empty)
                                {
                                    CNode lastSel = null;
                                    lastSel = this.UndoRedo_GetBlockNodeByGuid(UndoBuffer.Blocks[0].PrevNode_Guid);
                                    if (lastSel != null)
                                        rNodeStart = lastSel;
                                }
                            }


                            CNode lastSel1 = null;
                            // The end of the range is found the same way from the last block,
                            // using NextNode_Guid and falling back to the body's last row.
                            lastSel1 = this.UndoRedo_GetBlockNodeByGuid(UndoBuffer.Blocks[UndoBuffer.Blocks.Count - 1].RootNode.InternalID);
                            if (lastSel1 != null && this.UndoRedo_ExistingBlockNode(lastSel1))
                            {
                                rNodeEnd = lastSel1;
                                if (UndoBuffer.Blocks[UndoBuffer.Blocks.Count - 1].NextNode_Guid != Guid.Empty)
                                {
                                    CNode lastSel = null;
                                    lastSel = rNodeEnd.nextSibling;
                                    while (lastSel != null &&
                                        lastSel.InternalID != UndoBuffer.Blocks[UndoBuffer.Blocks.Count - 1].NextNode_Guid)
                                        lastSel = lastSel.nextSibling;

                                    if (lastSel != null &&
                                        lastSel.InternalID == UndoBuffer.Blocks[UndoBuffer.Blocks.Count - 1].NextNode_Guid)
                                    {
                                        if (lastSel != rNodeEnd.nextSibling)
                                            rNodeEnd = lastSel;
                                    }
                                    else
                                    {
                                        CNode node_section_body = null;
                                        node_section_body = this.BodyNode;
                                        if (node_section_body != null)
                                            rNodeEnd = node_section_body.lastChild;
                                    }
                                }
                                else
                                {
                                    CNode node_section_body = null;
                                    node_section_body = this.BodyNode;
                                    if (node_section_body != null)
                                        rNodeEnd = node_section_body.lastChild;
                                }
                            }
                            else
                            {
                                if (UndoBuffer.Blocks[UndoBuffer.Blocks.Count - 1].NextNode_Guid != Guid.Empty)
                                {
                                    CNode lastSel = null;
                                    lastSel = this.UndoRedo_GetBlockNodeByGuid(UndoBuffer.Blocks[UndoBuffer.Blocks.Count - 1].NextNode_Guid);
                                    if (lastSel != null)
                                        rNodeEnd = lastSel;
                                }
                            }

                            // If only one end was found the range shrinks to that single row; if
                            // neither was found nothing is recorded.
                            if (rNodeStart == null && rNodeEnd != null)
                                rNodeStart = rNodeEnd;

                            if (rNodeStart != null && rNodeEnd == null)
                                rNodeEnd = rNodeStart;

                            if (rNodeStart != null && rNodeEnd != null)
                            {
                                CNode sNode = null;
                                sNode = rNodeStart;
                                Boolean b_Success = false;
                                // Adds each row from start to end; if rNodeEnd is not a later
                                // sibling of rNodeStart, the walk runs on to the last sibling.
                                while (b_Success == false && sNode != null)
                                {
                                    AffectedBlockNodes.Add(sNode,
                                                                CORE_RootNode,
                                                                this.CORE_ApplicationMode);
                                    if (sNode == rNodeEnd)
                                        b_Success = true;
                                    else
                                    {
                                        sNode = sNode.nextSibling;
                                    }
                                }
                                // A selected row outside the recorded range is kept separately as
                                // CurrentSelectedRowNode.
                                bool b_foundAnchor = false;
                                for (Int32 k = 0; k < AffectedBlockNodes.Count; k++)
                                {
                                    if (AffectedBlockNodes[k] == m_SelectedRowNode)
                                    {
                                        b_foundAnchor = true;
                                    }
                                }
                                if (b_foundAnchor == false)
                                    AffectedBlockNodes.CurrentSelectedRowNode = m_SelectedRowNode;
                            }
                        }
                    }
                }
            }
            catch { }
            return InsertCode;
        }
        #endregion

        #region undo/redo, theorem area change

        /// <summary>
        /// For a theorem-area buffer, this captures the current state of that area from its start
        /// row through _StoreUndoRedoBuffer_TheoremArea and returns it as the inverse entry. It
        /// returns null for any other buffer, for a start row that no longer resolves, or after an
        /// exception.
        /// </summary>
        private CUndoRedoBuffer _RecoverUndoRedoBuffer_Test_TheoremArea(CUndoRedoBuffer UndoBuffer)
        {
            CUndoRedoBuffer revert = null;
            try
            {
                if (UndoBuffer != null &&
                    UndoBuffer.InsertCode == enumInsert.HTML_Theorem_ChangeArea &&
                    UndoBuffer.Theorem_StartBlock_Guid != Guid.Empty &&
                    UndoBuffer.Theorem_EndBlock_Guid != Guid.Empty)
                {
                    CNode sNode = null;
                    sNode = this.UndoRedo_GetBlockNodeByGuid(UndoBuffer.Theorem_StartBlock_Guid);
                    if (sNode != null)
                    {
                        revert = this._StoreUndoRedoBuffer_TheoremArea(sNode);
                    }
                }
            }
            catch { }
            return revert;
        }
        #endregion

        /// <summary>
        /// Reports whether the undo stack holds at least one buffer.
        /// </summary>
        public bool UndoActive()
        {
            if (m_UndoStack.Length > 0)
                return true;

            return false;
        }

        /// <summary>
        /// Reports whether the redo stack holds at least one buffer.
        /// </summary>
        public bool RedoActive()
        {
            if (m_RedoStack.Length > 0)
                return true;

            return false;
        }

        /// <summary>
        /// Redoes the latest redo entry. The state that the redo will overwrite is first recorded
        /// as an undo entry, then RecoverRedoBuffer is called, which fills
        /// bSectionNumbering_Update. Only when it succeeds is the document marked changed and the
        /// toolbar and status bar refreshed. An empty redo stack or an exception gives false.
        /// </summary>
        public Boolean Redo(enumApplication Application,
                                    ref Boolean bSectionNumbering_Update)
        {
            try
            {
                if (this.m_RedoStack.Length > 0)
                {
                    CUndoRedoBuffer rBuffer = null;
                    // The buffer is read here only to work out what to record; applying it is left
                    // to RecoverRedoBuffer.
                    rBuffer = this.m_RedoStack.Get();

                    if (rBuffer.Blocks != null && rBuffer.Blocks.Count > 0)
                    {
                        CUndoRedo_BlockNodeCollection AffectedBlockNodes = new CUndoRedo_BlockNodeCollection();
                        enumInsert InsertCode = enumInsert.Default;
                        // The affected range must be computed and stored before RecoverRedoBuffer
                        // runs, while the document still holds the rows that the redo will
                        // replace.
                        InsertCode = this._RecoverUndoRedoBuffer_Test(rBuffer, AffectedBlockNodes);
                        this.StoreUndoBuffer(InsertCode, AffectedBlockNodes);
                    }
                    else if (rBuffer.InsertCode == enumInsert.HTML_Theorem_ChangeArea)
                    {
                        // Theorem-area buffers carry no blocks, so their inverse is a fresh
                        // snapshot of the area pushed directly onto the undo stack; a null
                        // snapshot pushes nothing.
                        CUndoRedoBuffer revert = null;
                        revert = _RecoverUndoRedoBuffer_Test_TheoremArea(rBuffer);
                        if (revert != null)
                            this.m_UndoStack.Push(revert);
                    }

                    // Reached even when neither branch recorded an undo entry, for example for a
                    // buffer without blocks that is not a theorem-area change.
                    if (this.RecoverRedoBuffer(ref bSectionNumbering_Update))
                    {
                        this.ChangedSinceLoad = true;
                        this.Update_Toolbar();
                        this.Update_StatusBar();
                        return true;
                    }
                }
            }
            catch { }
            return false;
        }
    }
}
