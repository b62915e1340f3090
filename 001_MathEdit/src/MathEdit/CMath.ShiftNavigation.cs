/*
 * Moves the end of a multi-node selection one step left, up or down. It picks the next selected
 * node and its caret from the tree structure and, for vertical moves, from layout geometry, and
 * switches on MultiSelect. navigateShiftLeft stores a horizontal column in
 * m_MultiSelect_UpDownPos; navigateShiftUp and navigateShiftDown fill that field from the current
 * node's x plus caretPix when it is 0 and then reuse it, so a run of vertical moves keeps one
 * column. Behaviour splits by applicationMode: roundtrip mode works on paragraph-like and h_td
 * containers at levels 2 and 3 and sets MultiBlockSelection, while MathML mode steps between rows
 * found through IsNodeOnMultineLevel and toggles MultiLineSelection. getUpNode, getDownNode, the
 * two getNearestNeigbour helpers and getCaretPos turn the column into a node and a caret; the
 * remaining members test for bracket operators and move the selection to a sibling or to a text or
 * number node on the left.
 */
using System;
using System.Xml.Xsl;
using System.Windows.Forms;

using MathEdit.Layout;
using MathEdit.Types;
using MathEdit.Node;

namespace MathEdit
{
public partial class CMath : CMath_Core
    {
        /// <summary>
        /// Moves the selection one caret step or one node to the left. Cases are tried in order:
        /// guard exits, roundtrip block-level nodes, a caret step inside the current node, a step
        /// to a visible previous sibling, and finally a jump into the previous paragraph or row
        /// when the node is a first child at caret 0. Any exception is swallowed and gives false.
        /// </summary>
        private bool navigateShiftLeft(int MultiSelect_UpDownPos)
        {
            try
            {
                bool bStartMultiSelect = false;

                // Stored before any guard, so even a call that returns false leaves this column
                // for navigateShiftUp and navigateShiftDown; navigateShiftUp passes the field back
                // in unchanged when it delegates here.
                m_MultiSelect_UpDownPos = MultiSelect_UpDownPos;

                CNode ActiveNode = this.getSelectedNode();
                // With no selected node, multi-selection is dropped and nothing moves.
                if (ActiveNode == null)
                {
                    MultiSelect = false;
                    return false;
                }

                // A selected h_td node also ends the multi-selection, as in the null case.
                if (ActiveNode.mType.MathML_Type == enumType.h_td)
                {
                    MultiSelect = false;
                    return false;
                }

                // In MathML mode a level-0 node cannot be extended past; unlike the two cases
                // above, MultiSelect is left as it was.
                if (applicationMode == enumApplicationMode.MathML && ActiveNode.level == 0)
                    return false;

                // Roundtrip nodes at levels 0 to 2 are handled as whole blocks. Only a level-2
                // node that is already in multi-select mode and has a previous sibling moves;
                // every other case returns false without touching the selection.
                if (applicationMode == enumApplicationMode.roundtrip && ActiveNode.level <= 2)
                {
                    if (ActiveNode.level == 2)
                    {
                        if (MultiSelect)
                        {
                            if (ActiveNode.previousSibling != null)
                            {
                                // A previous paragraph-like or h_td block that has children is
                                // entered at its last child, so the selection end lands inside
                                // that block and not on the block node.
                                if (IsHTMLParagraphLikeNode_or_TD(ActiveNode.previousSibling) && ActiveNode.previousSibling.hasChildNodes())
                                {
                                    selectNode(ActiveNode.previousSibling.lastChild, false);
                                    // Puts the caret one position before the end of the text, e.g.
                                    // caretMax 6 gives caret 5. Text with caretMax 0 or 1 keeps
                                    // whatever caret selectNode left.
                                    if (IsEditableText(ActiveNode.previousSibling.lastChild) && ActiveNode.previousSibling.lastChild.caretMax > 1)
                                        ActiveNode.previousSibling.lastChild.caret = ActiveNode.previousSibling.lastChild.caretMax - 1;
                                }
                                else
                                {
                                    selectNode(ActiveNode.previousSibling, false);	
                                }

                                // Crossing from one block into another marks the selection as
                                // spanning blocks.
                                if (!MultiBlockSelection)
                                    MultiBlockSelection = true;

                                return true;
                            }
                            
                            return false;
                        }

                        return false;
                    }

                    return false;
                }

                // Records whether multi-select was already on when the call began. The paragraph
                // branch below uses this to return true when there is no earlier paragraph but an
                // existing selection is still in place.
                bStartMultiSelect = MultiSelect;
                if (!MultiSelect)
                    MultiSelect = true;

                // Inside a node the move is one caret position to the left, e.g. caret 3 becomes
                // 2, and the node stays selected. This test reads CORE_SelectedNode, not
                // ActiveNode.
                if (this.CORE_SelectedNode.caret > 0)
                {
                    this.CORE_SelectedNode.caret--;
                    return true;
                }

                //get previous sibling
                if (ActiveNode.previousSibling != null && ActiveNode.previousSibling.bVisible)
                {
                    // In a MathML parent whose type needs more than one child, or in an
                    // m_multiscripts parent, the selection does not step from one child into the
                    // one before it; the call returns false instead.
                    if (ActiveNode.parentNode != null && ActiveNode.parentNode.mType.Namespace == enumNamespace.mathML)
                    {
                        if (ActiveNode.parentNode.mType.minChilds > 1 || ActiveNode.parentNode.mType.MathML_Type == enumType.m_multiscripts)
                            return false;
                    }


                    // The sibling is selected and its caret is set one before its end, e.g.
                    // caretMax 4 gives caret 3, so the step covers one position of the sibling.
                    this.selectNode(ActiveNode.previousSibling, false);
                    if (IsEditableText(ActiveNode.previousSibling) && ActiveNode.previousSibling.caretMax > 1)
                        ActiveNode.previousSibling.caret = ActiveNode.previousSibling.caretMax - 1;

                    return true;
                }

                #region NODE HAS NO PREVIOUS SIBLING OR caret == 0
                // Runs only when the node has no previous sibling and its caret is 0. A node whose
                // previous sibling exists but is not visible matches neither this block nor the
                // sibling step above, and it ends at return false.
                if (ActiveNode.previousSibling == null && ActiveNode.caret == 0)
                {
                    #region BEFORE OR in EMPTY h_p
                    // wenn node keine previousSibling mehr hat, eine ebene nach oben gehen
                    if (applicationMode == enumApplicationMode.roundtrip && ActiveNode.level == 3 && this.IsHTMLParagraphLikeNode(ActiveNode.parentNode))
                    {
                        // Roundtrip case for a level-3 node inside a paragraph-like parent: the
                        // move continues into the block that comes before the parent.
                        CNode ParentNode = ActiveNode.parentNode;
                        CNode GrandParentPreviousSibling_P = ParentNode.previousSibling;
                        if (GrandParentPreviousSibling_P != null)
                        {
                            // If that block is paragraph-like and has a last child, the selection
                            // end goes to that child, with the caret one before the end when the
                            // child is text with more than one position.
                            if (IsHTMLParagraphLikeNode(GrandParentPreviousSibling_P) && GrandParentPreviousSibling_P.lastChild != null)
                            {
                                CNode GrandParent_Node = GrandParentPreviousSibling_P.lastChild;
                                if (IsEditableText(GrandParent_Node))
                                {
                                    if (GrandParent_Node.caretMax > 1)
                                    {
                                        this.selectNode(GrandParent_Node, false);
                                        GrandParent_Node.caret = GrandParent_Node.caretMax - 1;
                                    }
                                    else
                                        this.selectNode(GrandParent_Node, false);
                                }
                                else
                                    this.selectNode(GrandParent_Node, false);

                                MultiBlockSelection = true;
                            }
                            else
                            {
                                // Any other kind of preceding block is selected as a whole node.
                                this.selectNode(GrandParentPreviousSibling_P, false);
                                MultiBlockSelection = true;
                            }
                        }
                        else
                        {
                            // With no earlier block, a selection that was already running before
                            // this call is kept and true is returned; a selection that this call
                            // only just started is cancelled again.
                            if (bStartMultiSelect)
                                return true;

                            MultiSelect = false;
                            return false;
                        }
                    }
                    #endregion
                    // MathML case for nodes accepted by IsNodeOnMultineLevel. The path goes from
                    // the parent to its parent and then to that node's previous sibling, whose
                    // first child is taken as the row to move into.
                    if (applicationMode == enumApplicationMode.MathML && this.IsNodeOnMultineLevel(ActiveNode))
                    {
                        CNode GrandParent_Node = ActiveNode.parentNode;
                        CNode GrandParentFather_node = GrandParent_Node.parentNode;
                        CNode GrandParentPrevSibling_node = GrandParentFather_node.previousSibling;
                        if (GrandParentPrevSibling_node != null)
                        {
                            // Only a row with at least one child is entered; an empty row leaves
                            // the selection where it is.
                            CNode Row_node = GrandParentPrevSibling_node.firstChild;
                            if (Row_node != null && Row_node.firstChild != null)
                            {
                                bool bNavigate = false;
                                // Targets the last node of that row; text with more than one
                                // position again gets caret caretMax - 1.
                                CNode LastChild_node = Row_node.lastChild;
                                if (IsEditableText(LastChild_node))
                                {
                                    if (LastChild_node.caretMax > 1)
                                    {
                                        if (!MultiSelect)
                                            MultiSelect = true;

                                        this.selectNode(LastChild_node, false);
                                        LastChild_node.caret = LastChild_node.caretMax - 1;
                                        bNavigate = true;
                                    }
                                    else
                                    {
                                        if (!MultiSelect)
                                            MultiSelect = true;

                                        this.selectNode(LastChild_node, false);
                                        bNavigate = true;
                                    }
                                }
                                else
                                {
                                    if (!MultiSelect)
                                        MultiSelect = true;

                                    this.selectNode(LastChild_node, false);
                                    bNavigate = true;
                                }

                                if (bNavigate)
                                {
                                    bool bMulti_NoMulti = false;
                                    // When MultiLineSelection is already on and
                                    // m_MultiSelectNode's parent is the row just entered, line
                                    // mode is switched off and m_bMultiSelect is set instead. In
                                    // every other case MultiLineSelection is switched on.
                                    if (MultiSelect && MultiLineSelection && this.m_MultiSelectNode != null && this.m_MultiSelectNode.parentNode != null)
                                    {
                                        if ((CNode)this.m_MultiSelectNode.parentNode == Row_node)
                                            bMulti_NoMulti = true;
                                    }

                                    if (!bMulti_NoMulti)
                                        MultiLineSelection = true;
                                    else
                                    {
                                        MultiLineSelection = false;
                                        m_bMultiSelect = true;
                                    }
                                }
                            }
                        }
                    }
                    // Reached after the first roundtrip block only when the paragraph has a
                    // previous sibling, because that block returns in every other case. It uses
                    // the same ActiveNode, so it makes the same selection and caret choice again.
                    if (applicationMode == enumApplicationMode.roundtrip && ActiveNode.level == 3 && this.IsHTMLParagraphLikeNode(ActiveNode.parentNode))
                    {
                        CNode ParentNode = ActiveNode.parentNode;
                        CNode GrandParentPreviousSibling_P = ParentNode.previousSibling;
                        if (GrandParentPreviousSibling_P != null && this.IsHTMLParagraphLikeNode(GrandParentPreviousSibling_P) && GrandParentPreviousSibling_P.lastChild != null)
                        {
                            CNode GrandParent_Node = GrandParentPreviousSibling_P.lastChild;
                            if (IsEditableText(GrandParent_Node))
                            {
                                if (GrandParent_Node.caretMax > 1)
                                {
                                    this.selectNode(GrandParent_Node, false);
                                    GrandParent_Node.caret = GrandParent_Node.caretMax - 1;
                                }
                                else
                                    this.selectNode(GrandParent_Node, false);
                            }
                            else
                                this.selectNode(GrandParent_Node, false);

                            MultiBlockSelection = true;
                        }
                        else
                        {
                            this.selectNode(GrandParentPreviousSibling_P, false);
                            MultiBlockSelection = true;
                        }
                    }
                }
                #endregion
            }
            catch
            {
            }

            // Reached after caught exceptions, after the paragraph and row jumps above, and when
            // no case applied. The jumps above therefore return false even though the selection
            // has moved.
            return false;
        }

        /// <summary>
        /// Moves the selection end one line up with MultiSelect on. Roundtrip mode handles level-2
        /// blocks, nodes inside paragraph-like or h_td parents, and nodes whose parent is an h_td;
        /// MathML mode handles moves from row to row. The result is bStartMultiSelect, which only
        /// the level-2 roundtrip path sets to true, so other paths return false unless they return
        /// true directly after a move into another block. Exceptions are swallowed.
        /// </summary>
        private bool navigateShiftUp()
        {
            // up-node muss auch bei multiselect gesetzt werden.
            bool bStartMultiSelect = false;

            try
            {
                CNode ActiveNode = this.getSelectedNode();

                // In roundtrip mode the call always ends inside this block at return
                // bStartMultiSelect and never reaches the MathML code below.
                if (applicationMode == enumApplicationMode.roundtrip)
                {
                    if (ActiveNode == null)
                    {
                        MultiSelect = false;
                        bStartMultiSelect = false;
                    }
                    else if (ActiveNode.level == 2)
                    {
                        // Starting multi-select here also marks the call as a success for the
                        // return value.
                        if (!MultiSelect)
                        {
                            MultiSelect = true;
                            bStartMultiSelect = true;
                        }

                        if (ActiveNode.previousSibling != null)
                        {
                            // Only while the selection already spans blocks does the move enter
                            // the previous block. It goes to the node of that block's last line
                            // nearest the stored column and puts the caret under the column.
                            if (MultiBlockSelection && IsHTMLParagraphLikeNode(ActiveNode.previousSibling) && ActiveNode.previousSibling.hasChildNodes())
                            {
                                CNode NewSel = ActiveNode.previousSibling.lastChild;
                                NewSel = getNearestNeigbour_Left(NewSel, m_MultiSelect_UpDownPos);
                                selectNode(NewSel, false);

                                NewSel.caret = getCaretPos(NewSel, m_MultiSelect_UpDownPos);

                                // If the chosen node is the last in its block and the caret landed
                                // at its very end, text is pulled back to caretMax - 1 and a
                                // non-text node is selected again.
                                if (NewSel.nextSibling == null && NewSel.caret == NewSel.caretMax)
                                {
                                    if (IsEditableText(NewSel))
                                    {
                                        if (NewSel.caretMax - 1 >= 0)
                                            NewSel.caret = NewSel.caretMax - 1;
                                    }
                                    else
                                        selectNode(NewSel, false);
                                }

                                return true;
                            }

                            // In every other case the previous block node is selected as a whole.
                            selectNode(ActiveNode.previousSibling, false);
                            bStartMultiSelect = true;
                        }
                    }
                    else if (ActiveNode.parentNode != null && IsHTMLParagraphLikeNode_or_TD(ActiveNode.parentNode))
                    {
                        // When no column is stored yet (0), it is taken from the node's left edge
                        // plus the caret offset in pixels, e.g. x 120 with caretPix 18 gives 138.
                        // Later moves reuse this value, so the column does not drift when lines
                        // are shorter.
                        if (m_MultiSelect_UpDownPos == 0)
                            m_MultiSelect_UpDownPos = ActiveNode.layout.x() + ActiveNode.caretPix;

                        // getUpNode returns a node on the line above within the same parent, or an
                        // ancestor's upNode when there is no such line.
                        CNode UpNode = this.getUpNode(ActiveNode, m_MultiSelect_UpDownPos);
                        bool bSelectParentFirstChild = false;

                        if (UpNode != null)
                        {
                            // The target lies on the line above, in the same paragraph.
                            if (UpNode.parentNode == ActiveNode.parentNode)
                            {
                                if (!MultiSelect)
                                    MultiSelect = true;

                                // If the target ends left of the column and another node follows
                                // it at the same y (the same line), that next node is selected.
                                // Otherwise the target is selected with true, which the file's own
                                // comment calls justLast.
                                if (UpNode.layout.x() + UpNode.layout.w() < m_MultiSelect_UpDownPos)
                                {
                                    if (UpNode.nextSibling != null && UpNode.layout.y() == UpNode.nextSibling.layout.y())
                                        selectNode(UpNode.nextSibling, false);
                                    else
                                        selectNode(UpNode, true);
                                }
                                else
                                {
                                    this.selectNode(UpNode, false);
                                    // getCaretPos turns the column into a caret position inside
                                    // the target.
                                    UpNode.caret = getCaretPos(UpNode, m_MultiSelect_UpDownPos);
                                    // A caret at the very end of a node that has a next node on
                                    // the same line is expressed as the start of that next node:
                                    // the caret is reset to 0 and the next node is selected.
                                    if (UpNode.caret == UpNode.caretMax && UpNode.nextSibling != null && UpNode.layout.y() == UpNode.nextSibling.layout.y())
                                    {
                                        UpNode.caret = 0;
                                        this.selectNode(UpNode.nextSibling, false);
                                    }
                                }
                            }
                            else if (UpNode == ActiveNode.parentNode.previousSibling && IsHTMLParagraphLikeNode_or_TD(UpNode) && UpNode.hasChildNodes())
                            {
                                // The target is the paragraph before this one. The search starts
                                // again from its last child to find the node of its last line
                                // nearest the column.
                                UpNode = getNearestNeigbour_Left(UpNode.lastChild, m_MultiSelect_UpDownPos);

                                // The result is used only if it still belongs to that previous
                                // paragraph; otherwise the fallback below applies.
                                if (UpNode != null && UpNode.parentNode == ActiveNode.parentNode.previousSibling)
                                {
                                    if (!MultiSelect)
                                        MultiSelect = true;

                                    if (UpNode.layout.x() + UpNode.layout.w() < m_MultiSelect_UpDownPos)
                                        selectNode(UpNode, true);
                                    else
                                    {
                                        selectNode(UpNode, false);
                                        UpNode.caret = getCaretPos(UpNode, m_MultiSelect_UpDownPos);
                                    }

                                    // Same end-of-block adjustment as in the level-2 branch: text
                                    // goes back to caretMax - 1 and a non-text node is selected
                                    // again.
                                    if (UpNode.nextSibling == null && UpNode.caret == UpNode.caretMax)
                                    {
                                        if (IsEditableText(UpNode))
                                        {
                                            if (UpNode.caretMax - 1 >= 0)
                                                UpNode.caret = UpNode.caretMax - 1;
                                        }
                                        else
                                            selectNode(UpNode, false);
                                    }

                                    if (!MultiBlockSelection)
                                        MultiBlockSelection = true;

                                    return true;
                                }
                                else
                                    bSelectParentFirstChild = true;
                            }
                            else
                                bSelectParentFirstChild = true;
                        }
                        else
                            bSelectParentFirstChild = true;

                        // Fallback when no usable line above was found: the first child of the
                        // current parent is selected, then navigateShiftLeft is called with the
                        // stored column to step left from there. Its result is not used.
                        if (bSelectParentFirstChild)
                        {
                            if (!MultiSelect)
                                MultiSelect = true;

                            selectNode(ActiveNode.parentNode.firstChild, false);
                            navigateShiftLeft(m_MultiSelect_UpDownPos);
                        }
                    }
                    else if (ActiveNode.parentNode != null && ActiveNode.parentNode.mType.MathML_Type == enumType.h_td)
                    {
                        // Same column setup, for a node whose parent is an h_td.
                        if (m_MultiSelect_UpDownPos == 0)
                            m_MultiSelect_UpDownPos = ActiveNode.layout.x() + ActiveNode.caretPix;

                        // Within a cell, a target in the same parent and a move into a preceding
                        // paragraph-like or h_td sibling are handled as in the paragraph branch.
                        // When there is no target, nothing is selected.
                        CNode UpNode = this.getUpNode(ActiveNode, m_MultiSelect_UpDownPos);
                        if (UpNode != null)
                        {
                            if (UpNode.parentNode == ActiveNode.parentNode)
                            {
                                if (!MultiSelect)
                                    MultiSelect = true;

                                if (UpNode.layout.x() + UpNode.layout.w() < m_MultiSelect_UpDownPos)
                                {
                                    if (UpNode.nextSibling != null && UpNode.layout.y() == UpNode.nextSibling.layout.y())
                                        selectNode(UpNode.nextSibling, false);
                                    else
                                        this.selectNode(UpNode, true);
                                }
                                else
                                {
                                    this.selectNode(UpNode, false);
                                    UpNode.caret = getCaretPos(UpNode, m_MultiSelect_UpDownPos);
                                    if (UpNode.caret == UpNode.caretMax && UpNode.nextSibling != null && UpNode.layout.y() == UpNode.nextSibling.layout.y())
                                    {
                                        UpNode.caret = 0;
                                        this.selectNode(UpNode.nextSibling, false);
                                    }
                                }
                            }
                            else if (UpNode == ActiveNode.parentNode.previousSibling && IsHTMLParagraphLikeNode_or_TD(UpNode) && UpNode.hasChildNodes())
                            {
                                UpNode = getNearestNeigbour_Left(UpNode.lastChild, m_MultiSelect_UpDownPos);
                                if (UpNode != null && UpNode.parentNode == ActiveNode.parentNode.previousSibling)
                                {
                                    if (!MultiSelect)
                                        MultiSelect = true;

                                    if (UpNode.layout.x() + UpNode.layout.w() < m_MultiSelect_UpDownPos)
                                        selectNode(UpNode, true);
                                    else
                                    {
                                        selectNode(UpNode, false);
                                        UpNode.caret = getCaretPos(UpNode, m_MultiSelect_UpDownPos);
                                    }

                                    if (UpNode.nextSibling == null && UpNode.caret == UpNode.caretMax)
                                    {
                                        if (IsEditableText(UpNode))
                                        {
                                            if (UpNode.caretMax - 1 >= 0)
                                                UpNode.caret = UpNode.caretMax - 1;
                                        }
                                        else
                                            selectNode(UpNode, false);
                                    }

                                    if (!MultiBlockSelection)
                                        MultiBlockSelection = true;

                                    return true;
                                }
                            }
                        }
                    }
                    
                    // Roundtrip result: true only where the level-2 path set it.
                    return bStartMultiSelect;
                }

                // In MathML and other modes, a missing selected node drops multi-select.
                if (ActiveNode == null)
                {
                    MultiSelect = false;
                    return false;
                }
                else if (applicationMode == enumApplicationMode.MathML && this.IsNodeOnMultineLevel(ActiveNode))
                {
                    // The path to the row above goes from the parent to its parent and then to
                    // that node's previous sibling, whose first child is taken as the row.
                    CNode GrandParent_Node = ActiveNode.parentNode;
                    CNode GrandParentFather_node = GrandParent_Node.parentNode;
                    CNode GrandParentPrevSibling_node = GrandParentFather_node.previousSibling;
                    if (GrandParentPrevSibling_node != null)
                    {
                        CNode Row_node = GrandParentPrevSibling_node.firstChild;
                        if (Row_node != null && Row_node.firstChild != null)
                        {
                            bool bNavigate = false;
                            // The move lands on the row's first node at caret 0, so the selection
                            // end sits at the start of the row above. Empty text there (caretMax
                            // 0) stops the move with false.
                            CNode FirstChild_node = Row_node.firstChild;
                            if (IsEditableText(FirstChild_node))
                            {
                                if (FirstChild_node.caretMax > 0)
                                {
                                    if (!MultiSelect)
                                        MultiSelect = true;

                                    this.selectNode(FirstChild_node, false);
                                    FirstChild_node.caret = 0;
                                    bNavigate = true;
                                }
                                else
                                    return false; // kein node zum navigieren vorhanden
                            }
                            else
                            {
                                if (!MultiSelect)
                                    MultiSelect = true;

                                this.selectNode(FirstChild_node, false);
                                bNavigate = true;
                            }

                            // Same line-mode toggle as in navigateShiftLeft: MultiLineSelection is
                            // cleared and m_bMultiSelect set when m_MultiSelectNode's parent is
                            // the entered row; otherwise MultiLineSelection is set.
                            if (bNavigate)
                            {
                                bool bMulti_NoMulti = false;
                                if (MultiSelect && MultiLineSelection && this.m_MultiSelectNode != null && m_MultiSelectNode.parentNode != null)
                                {
                                    if ((CNode)this.m_MultiSelectNode.parentNode == Row_node)
                                        bMulti_NoMulti = true;
                                }

                                if (!bMulti_NoMulti)
                                    MultiLineSelection = true;
                                else
                                {
                                    MultiLineSelection = false;
                                    m_bMultiSelect = true;
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            // Outside roundtrip mode bStartMultiSelect is never set, so this returns false even
            // after a row move.
            return bStartMultiSelect;
        }

        /// <summary>
        /// Line-below counterpart of navigateShiftUp, with the same column handling. It uses the
        /// nearest-right search instead of nearest-left and falls back to navigateShiftRight. It
        /// returns true directly after each roundtrip move that selects something, returns false in
        /// MathML mode, and at the last level-2 block outside block selection it appends a new p
        /// block.
        /// </summary>
        private bool navigateShiftDown()
        {
            try
            {
                CNode ActiveNode = this.getSelectedNode();

                if (applicationMode == enumApplicationMode.roundtrip)
                {
                    if (ActiveNode == null)
                    {
                        MultiSelect = false;
                        return false;
                    }
                    else if (ActiveNode.level == 2)
                    {
                        if (!MultiSelect)
                            MultiSelect = true;

                        // At the last block, when block selection is not on, a p node is created,
                        // inserted after the current block, flagged through SetRenderState_Added
                        // and selected, so the selection can grow onto a new line. Errors in this
                        // step are ignored and true is returned anyway.
                        if (!this.MultiBlockSelection && ActiveNode.nextSibling == null)
                        {
                            // wenn eine neue zeile noetig ist, einen neuen node einfuegen

                            try
                            {
                                CNode NewNode = this.CreateNode("p");
                                ActiveNode.insertAfter(NewNode);
                                this.SetRenderState_Added(NewNode);
                                selectNode(NewNode, false);
                            }
                            catch
                            {
                            }
                            
                            return true;
                        }

                        if (ActiveNode.nextSibling != null)
                        {
                            // With block selection on, the next block is entered at the node of
                            // its first line nearest the column, and the caret is placed under the
                            // column.
                            if (MultiBlockSelection && IsHTMLParagraphLikeNode_or_TD(ActiveNode.nextSibling) && ActiveNode.nextSibling.hasChildNodes())
                            {
                                CNode NewSel = ActiveNode.nextSibling.firstChild;
                                NewSel = getNearestNeigbour_Right(NewSel, m_MultiSelect_UpDownPos);
                                selectNode(NewSel, false);
                                NewSel.caret = getCaretPos(NewSel, m_MultiSelect_UpDownPos);
                                return true;
                            }

                            // In every other case the next block node is selected as a whole.
                            selectNode(ActiveNode.nextSibling, false);
                            return true;
                        }
                    }
                    else if (ActiveNode.parentNode != null && IsHTMLParagraphLikeNode_or_TD(ActiveNode.parentNode))
                    {
                        // The column is set once from x plus caretPix, as in navigateShiftUp.
                        if (m_MultiSelect_UpDownPos == 0)
                            m_MultiSelect_UpDownPos = ActiveNode.layout.x() + ActiveNode.caretPix;

                        // getDownNode finds the node on the next line of the same parent nearest
                        // the column, or returns an ancestor's downNode.
                        CNode DownNode = getDownNode(ActiveNode, m_MultiSelect_UpDownPos);
                        bool bSelectParentsLastChild = false;

                        if (DownNode != null)
                        {
                            if (DownNode.parentNode == ActiveNode.parentNode)
                            {
                                if (!MultiSelect)
                                    MultiSelect = true;

                                // A target in the same paragraph is selected with justLast when it
                                // ends left of the column; otherwise it gets the caret under the
                                // column.
                                if (DownNode.layout.x() + DownNode.layout.w() < m_MultiSelect_UpDownPos)
                                    selectNode(DownNode, true);
                                else
                                {
                                    selectNode(DownNode, false);
                                    DownNode.caret = getCaretPos(DownNode, m_MultiSelect_UpDownPos);
                                }

                                return true;
                            }
                            else if (DownNode == ActiveNode.parentNode.nextSibling && IsHTMLParagraphLikeNode_or_TD(DownNode) && DownNode.hasChildNodes())
                            {
                                // The target is the following paragraph. The search starts again
                                // at its first child, and a result outside that paragraph goes to
                                // the fallback below.
                                DownNode = this.getNearestNeigbour_Right(DownNode.firstChild, m_MultiSelect_UpDownPos);
                                if (DownNode != null && DownNode.parentNode == ActiveNode.parentNode.nextSibling)
                                {
                                    if (!MultiSelect)
                                        MultiSelect = true;

                                    if (DownNode.layout.x() + DownNode.layout.w() < m_MultiSelect_UpDownPos)
                                        selectNode(DownNode, true);
                                    else
                                    {
                                        selectNode(DownNode, false);
                                        DownNode.caret = getCaretPos(DownNode, m_MultiSelect_UpDownPos);
                                        // If the column maps to caret 0 of the first node of the
                                        // new paragraph, text is moved on to caret 1 and a
                                        // non-text node is selected with justLast, so the
                                        // selection end goes past that first position.
                                        if (DownNode.previousSibling == null && DownNode.caret == 0 && DownNode.caretMax > 0)
                                        {
                                            if (IsEditableText(DownNode))
                                                DownNode.caret += 1;
                                            else
                                                selectNode(DownNode, true);
                                        }
                                    }

                                    if (!MultiBlockSelection)
                                        MultiBlockSelection = true;

                                    return true;
                                }
                                else
                                    bSelectParentsLastChild = true;
                            }
                            else
                                bSelectParentsLastChild = true;
                        }
                        else
                            bSelectParentsLastChild = true;

                        // Fallback: the paragraph's last child is selected with justLast, and
                        // navigateShiftRight, given the stored column, decides the result.
                        if (bSelectParentsLastChild)
                        {
                            if (!MultiSelect)
                                MultiSelect = true;

                            selectNode(ActiveNode.parentNode.lastChild, true);
                            return this.navigateShiftRight(m_MultiSelect_UpDownPos);
                        }
                    }
                    else if (ActiveNode.parentNode != null && ActiveNode.parentNode.mType.MathML_Type == enumType.h_td)
                    {
                        // For a node whose parent is an h_td, only moves within the same cell are
                        // handled; any other target gives false.
                        if (m_MultiSelect_UpDownPos == 0)
                            m_MultiSelect_UpDownPos = ActiveNode.layout.x() + ActiveNode.caretPix;

                        CNode DownNode = getDownNode(ActiveNode, m_MultiSelect_UpDownPos);
                        if (DownNode != null && DownNode.parentNode == ActiveNode.parentNode)
                        {
                            if (!MultiSelect)
                                MultiSelect = true;

                            if (DownNode.layout.x() + DownNode.layout.w() < m_MultiSelect_UpDownPos)
                                selectNode(DownNode, true);
                            else
                            {
                                selectNode(DownNode, false);
                                DownNode.caret = getCaretPos(DownNode, m_MultiSelect_UpDownPos);
                            }

                            return true;
                        }
                    }
                    
                    return false;
                }

                if (ActiveNode == null)
                {
                    MultiSelect = false;
                    return false;
                }
                // The path to the row below goes from the parent to its parent and then to that
                // node's next sibling (held in GrandParentprevSibling_node), whose first child is
                // taken as the row.
                if (applicationMode == enumApplicationMode.MathML && this.IsNodeOnMultineLevel(ActiveNode))
                {
                    CNode GrandParent_Node = ActiveNode.parentNode;
                    CNode GrandParentFather_node = GrandParent_Node.parentNode;
                    CNode GrandParentprevSibling_node = GrandParentFather_node.nextSibling;
                    if (GrandParentprevSibling_node != null)
                    {
                        CNode Row_node = GrandParentprevSibling_node.firstChild;
                        if (Row_node != null && Row_node.firstChild != null)
                        {
                            bool bNavigate = false;
                            // The move lands at caret 0 of the next row's first node; empty text
                            // (caretMax 0) ends the call with false.
                            CNode FirstChild_node = Row_node.firstChild;
                            if (IsEditableText(FirstChild_node))
                            {
                                if (FirstChild_node.caretMax > 0)
                                {
                                    if (!MultiSelect)
                                        MultiSelect = true;

                                    this.selectNode(FirstChild_node, false);
                                    FirstChild_node.caret = 0;
                                    bNavigate = true;
                                }
                                else
                                    return false; // kein node zum navigieren vorhanden
                            }
                            else
                            {
                                if (!MultiSelect)
                                    MultiSelect = true;

                                this.selectNode(FirstChild_node, false);
                                bNavigate = true;
                            }

                            // Same line-mode toggle as in navigateShiftUp, based on whether
                            // m_MultiSelectNode's parent is the entered row.
                            if (bNavigate)
                            {
                                bool bMulti_NoMulti = false;
                                if (MultiSelect && MultiLineSelection && this.m_MultiSelectNode != null && m_MultiSelectNode.parentNode != null)
                                {
                                    if ((CNode)this.m_MultiSelectNode.parentNode == Row_node)
                                        bMulti_NoMulti = true;
                                }

                                if (!bMulti_NoMulti)
                                    MultiLineSelection = true;
                                else
                                {
                                    MultiLineSelection = false;
                                    m_bMultiSelect = true;
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            // MathML moves and caught exceptions end here with false.
            return false;
        }

        /// <summary>
        /// In roundtrip mode, selects m_SelectedRowNode first and then runs navigateShiftUp,
        /// returning its result. Without that node, or in any other mode, nothing is selected and
        /// false is returned.
        /// </summary>
        public bool navigateShiftUp_Block()
        {
            try
            {
                if (CORE_ApplicationMode == enumApplicationMode.roundtrip)
                {
                    if (this.m_SelectedRowNode != null)
                    {
                        this.selectNode(this.m_SelectedRowNode, false);
                        return this.navigateShiftUp();
                    }
                    else
                        return false;
                }

                return false;
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Downward counterpart: selects m_SelectedRowNode and returns the result of
        /// navigateShiftDown. It works only in roundtrip mode and only when that node is set.
        /// </summary>
        public bool navigateShiftDown_Block()
        {
            try
            {
                if (CORE_ApplicationMode == enumApplicationMode.roundtrip)
                {
                    if (this.m_SelectedRowNode != null)
                    {
                        this.selectNode(this.m_SelectedRowNode, false);
                        return this.navigateShiftDown();
                    }
                    else
                        return false;
                }

                return false;
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// True only for an m_op that is the last child of an m_row and whose text is ), }, ] or |,
        /// or, when it has no text, whose first child is an s4s_entity with one of the eight listed
        /// Unicode strings. A null node, or a missing m_Entity, throws inside the try and gives
        /// false.
        /// </summary>
        public bool IsRightBracketBraceParentheses(CNode node)
        {
            bool bRetVal = false;
            try
            {
                if (node.nextSibling == null && node.parentNode != null && node.parentNode.mType.MathML_Type == enumType.m_row && node.mType.MathML_Type == enumType.m_op)
                {
                    if (node.text != null && node.text.Length > 0)
                    {
                        // The text must match exactly; something like " )" or "))" does not count.
                        if (node.text == ")" || node.text == "}" || node.text == "]" || node.text == "|")
                            bRetVal = true;
                    }
                    else
                    {
                        if (node.firstChild != null && node.firstChild.mType.MathML_Type == enumType.s4s_entity)
                        {
                            // These are plain string comparisons, so the entity's Unicode value
                            // must use this same five-digit form, e.g. "00029" and not "29".
                            if (node.firstChild.m_Entity.Unicode == "0007D" || node.firstChild.m_Entity.Unicode == "0005D" || node.firstChild.m_Entity.Unicode == "00029" ||
                                node.firstChild.m_Entity.Unicode == "0230B" || node.firstChild.m_Entity.Unicode == "0232A" || node.firstChild.m_Entity.Unicode == "0007C" ||
                                node.firstChild.m_Entity.Unicode == "02016" || node.firstChild.m_Entity.Unicode == "02309")
                                bRetVal = true;
                        }
                    }
                }
            }
            catch
            {
            }
            return bRetVal;
        }

        /// <summary>
        /// Counterpart that needs the m_op to be the first child of its m_row and checks opening
        /// text and eight opening codes. The text | and the codes 0007C and 02016 appear in both
        /// lists, so such a node counts as left when it is first and as right when it is last in
        /// its row.
        /// </summary>
        public bool IsLeftBracketBraceParentheses(CNode node)
        {
            bool bRetVal = false;
            try
            {
                if (node.previousSibling == null && node.parentNode != null && node.parentNode.mType.MathML_Type == enumType.m_row && node.mType.MathML_Type == enumType.m_op)
                {
                    if (node.text != null && node.text.Length > 0)
                    {
                        if (node.text == "(" || node.text == "{" || node.text == "[" || node.text == "|")
                            bRetVal = true;
                    }
                    else
                    {
                        if (node.firstChild != null && node.firstChild.mType.MathML_Type == enumType.s4s_entity)
                        {
                            if (node.firstChild.m_Entity.Unicode == "0007B" || node.firstChild.m_Entity.Unicode == "0005B" || node.firstChild.m_Entity.Unicode == "00028" ||
                                node.firstChild.m_Entity.Unicode == "0230A" || node.firstChild.m_Entity.Unicode == "02329" || node.firstChild.m_Entity.Unicode == "0007C" ||
                                node.firstChild.m_Entity.Unicode == "02016" || node.firstChild.m_Entity.Unicode == "02308")
                                bRetVal = true;
                        }
                    }
                }
            }
            catch
            {
            }
            return bRetVal;
        }

        /// <summary>
        /// Maps an x coordinate to a caret in node. Positions at or left of the left edge give 0,
        /// positions at or past the right edge give caretMax, and inside editable text the width is
        /// split evenly across caret positions. Example: x 100, width 50 and caretMax 5 give 10 px
        /// per position, so pos 134 gives 3.4, which rounds to 3. A non-text node hit inside its
        /// bounds, a zero width or caretMax 0 all give 0.
        /// </summary>
        private int getCaretPos(CNode node, int pos)
        {
            int nCaret = 0;
            if (pos <= node.layout.x())
                nCaret = 0;
            else if (pos >= (node.layout.x() + node.layout.w()))
                nCaret = node.caretMax;
            else if (IsEditableText(node) && pos > node.layout.x() && pos < (node.layout.x() + node.layout.w()))
            {
                try
                {
                    double Pixels_per_Caret = 0;
                    double node_width = 0;
                    double PossibleCaret = 0;
                    double Pos = 0;
                    node_width = node.layout.w();
                    PossibleCaret = node.caretMax;
                    Pos = pos - node.layout.x();
                    if (node_width > 0 && PossibleCaret > 0)
                    {
                        Pixels_per_Caret = node_width / PossibleCaret;
                        int nTmpCaret = 0;
                        // Math.Round rounds a midpoint to the even value by default, so 2.5
                        // becomes 2 and 3.5 becomes 4. Math.Min keeps the result no higher than
                        // caretMax.
                        nTmpCaret = Convert.ToInt32(System.Math.Round(Pos / Pixels_per_Caret));
                        nCaret = Math.Min(node.caretMax, nTmpCaret);
                    }
                    
                }
                catch
                {
                }
            }
            return nCaret;
        }

        /// <summary>
        /// Starting at node, walks right along one visual line (equal y() + b()) to the node that
        /// covers, or lies nearest, the column pos. It returns null only when node's parent is
        /// neither paragraph-like nor h_td, and returns node itself when no step applies. node must
        /// not be null, because its parentNode is read first.
        /// </summary>
        private CNode getNearestNeigbour_Right(CNode node, int pos)
        {
            //finde der pos am nächsten liegender p/td node
            CNode ret_node = null;
            CNode temp_node = node;
            if (node.parentNode != null && IsHTMLParagraphLikeNode_or_TD(node.parentNode))
            {
                bool bLoop = false;
                if (temp_node != null)
                {
                    if (temp_node.nextSibling != null)
                    {
                        // The walk starts only if the next node ends at or left of pos and is on
                        // node's line. Example: A [0,20), B [20,40) and C [40,60) on one line,
                        // with node A and pos 45; B, whose right edge is 40, qualifies.
                        if (temp_node.nextSibling.layout.x() + temp_node.nextSibling.layout.w() <= pos && temp_node.nextSibling.layout.y() + temp_node.nextSibling.layout.b() == temp_node.layout.y() + temp_node.layout.b())
                        {
                            temp_node = temp_node.nextSibling;
                            // Keeps going while the current node still ends left of pos and shares
                            // its predecessor's line; in the example it moves from B to C, whose
                            // right edge 60 is not below 45, so C, which covers 45, is kept. bLoop
                            // stops the walk at the last sibling.
                            while (temp_node != null && bLoop == false && temp_node.layout.x() + temp_node.layout.w() < pos && temp_node.layout.y() + temp_node.layout.b() == temp_node.previousSibling.layout.y() + temp_node.previousSibling.layout.b())
                            {
                                if (temp_node.nextSibling != null)
                                    temp_node = temp_node.nextSibling;
                                else
                                    bLoop = true;
                            }

                            // If the walk stepped onto a node with a larger y() + b() than its
                            // predecessor, i.e. onto the next wrapped line, it goes back one node.
                            if (temp_node.layout.y() + temp_node.layout.b() > temp_node.previousSibling.layout.y() + temp_node.previousSibling.layout.b())
                                temp_node = temp_node.previousSibling;

                            // If the next node still ends left of pos and there is a gap between
                            // the current node's right edge and the next node's x, the next node
                            // is taken instead.
                            if (temp_node.nextSibling != null && temp_node.nextSibling.layout.x() + temp_node.nextSibling.layout.w() < pos)
                            {
                                if (temp_node.layout.x() + temp_node.layout.w() < temp_node.nextSibling.layout.x())
                                    temp_node = temp_node.nextSibling;
                            }
                        }
                    }
                    ret_node = temp_node;
                }
                
            }
            return ret_node;
        }

        /// <summary>
        /// Left-hand counterpart: from node, usually the last node of a line, walks left to the
        /// first node that starts at or left of pos. Example: A at x 0, B at 20 and C at 40 on one
        /// line, with node C and pos 15; B starts at 20, which is 15 or more, so the walk goes to B
        /// and then to A, whose x 0 is not above 15, and A is returned. Null is returned only when
        /// node's parent is neither paragraph-like nor h_td.
        /// </summary>
        private CNode getNearestNeigbour_Left(CNode node, int pos)
        {
            //finde der pos am nächsten liegender p/td node
            CNode ret_node = null;
            CNode temp_node = node;
            if (node.parentNode != null && IsHTMLParagraphLikeNode_or_TD(node.parentNode))
            {
                bool bLoop = false;
                if (temp_node != null)
                {
                    if (temp_node.previousSibling != null)
                    {
                            if (temp_node.previousSibling.layout.x() >= pos && temp_node.previousSibling.layout.y() + temp_node.previousSibling.layout.b() == temp_node.layout.y() + temp_node.layout.b())
                            {
                                temp_node = temp_node.previousSibling;
                                // The loop ends at the first node starting at or left of pos, at
                                // the first child, or at a node whose y() + b() differs from that
                                // of the node after it.
                                while (temp_node != null && bLoop == false && temp_node.layout.x() > pos && temp_node.layout.y() + temp_node.layout.b() == temp_node.nextSibling.layout.y() + temp_node.nextSibling.layout.b())
                                {
                                    if (temp_node.previousSibling != null)
                                        temp_node = temp_node.previousSibling;
                                    else
                                        bLoop = true;
                                }  
                                
                            }

                    }
                    ret_node = temp_node;
                }
                
            }
            return ret_node;
        }

        /// <summary>
        /// Searches pNode's following siblings in a paragraph-like or h_td parent for the first one
        /// that starts at or below pNode's bottom, i.e. y at least pNode's y + h. For y 10 and h
        /// 20, a sibling at y 30 qualifies and one at y 25 does not. That sibling and pos go to
        /// getNearestNeigbour_Right. With no such sibling, the method returns the downNode of pNode
        /// or its nearest ancestor that has one, or null.
        /// </summary>
        private CNode getDownNode(CNode pNode, int pos)
        {
            CNode node = pNode;
            CNode ret_node = null;
            bool bFoundDownNode = false;
            if (node.parentNode != null && IsHTMLParagraphLikeNode_or_TD(node.parentNode))
            {
                CNode TempNode = node;
                while (!bFoundDownNode && TempNode.nextSibling != null)
                {
                    TempNode = TempNode.nextSibling;
                    if (TempNode.layout.y() >= node.layout.y() + node.layout.h())
                    {
                        bFoundDownNode = true;
                        ret_node = this.getNearestNeigbour_Right(TempNode, pos);
                    }
                }
            }
            if (!bFoundDownNode)
            {
                while (node != null && node.downNode == null)
                    node = node.parentNode;

                if (node != null && node.downNode != null)
                    return ret_node = node.downNode;
            }
            return ret_node;
        }

        /// <summary>
        /// Mirror of getDownNode. It walks back to the first previous sibling whose bottom (y + h)
        /// is at or above pNode's top; e.g. for pNode at y 40, a sibling at y 15 with h 20 (bottom
        /// 35) qualifies. That sibling is narrowed down with getNearestNeigbour_Left. Without such
        /// a sibling, the upNode of pNode or its nearest ancestor is returned, or null.
        /// </summary>
        private CNode getUpNode(CNode pNode, int pos)
        {
            CNode node = pNode;
            CNode ret_node = null;
            bool bFoundUpNode = false;
            if (node.parentNode != null && IsHTMLParagraphLikeNode_or_TD(node.parentNode))
            {
                CNode TempNode = node;
                while (!bFoundUpNode && TempNode.previousSibling != null)
                {
                    TempNode = TempNode.previousSibling;
                    if (TempNode.layout.y() + TempNode.layout.h() <= node.layout.y())
                    {
                        bFoundUpNode = true;
                        ret_node = this.getNearestNeigbour_Left(TempNode, pos);
                    }
                }
            }
            if (!bFoundUpNode)
            {
                while (node != null && node.upNode == null)
                    node = node.parentNode;

                if (node != null && node.upNode != null)
                    ret_node = node.upNode;
            }
            return ret_node;
        }

        /// <summary>
        /// Moves the selection to the right neighbour of CORE_SelectedNode. bHoricontalNeighbour is
        /// worked out first, from the node and its next sibling as they are before any selection
        /// change. With caretRight set, the sibling is entered at caret 1 or selected with
        /// justLast; without it, a horizontal neighbour is selected, or else the current node is
        /// selected again with justLast.
        /// </summary>
        private void selectNextSibling()
        {
            bool bHoricontalNeighbour = false;
            if (CORE_SelectedNode.nextSibling != null && IsHoricontalNeighbour(CORE_SelectedNode, CORE_SelectedNode.nextSibling))
                bHoricontalNeighbour = true;

            // With caretRight, a parent that is an m_over, m_under or m_underover whose layout is
            // exactly COver, CUnder or CUnderOver is selected first. GetType() == typeof(...) does
            // not match subclasses, and the null checks guard the reads of mType and layout.
            if (CORE_SelectedNode.caretRight)
            {
                // dieser code-block ist notwendig um außerhalb von Überschrift, Beschriftung, Ausdruck gehen zu können
                if (CORE_SelectedNode.parentNode != null && CORE_SelectedNode.parentNode.mType != null && CORE_SelectedNode.parentNode.layout != null)
                    if (CORE_SelectedNode.parentNode.mType.MathML_Type == enumType.m_over && CORE_SelectedNode.parentNode.layout.GetType() == typeof(COver) ||
                       CORE_SelectedNode.parentNode.mType.MathML_Type == enumType.m_under && CORE_SelectedNode.parentNode.layout.GetType() == typeof(CUnder) ||
                        CORE_SelectedNode.parentNode.mType.MathML_Type == enumType.m_underover && CORE_SelectedNode.parentNode.layout.GetType() == typeof(CUnderOver))
                        this.selectNode(CORE_SelectedNode.parentNode, true); //justLast=true
                
                // Stepping into the sibling as a neighbour needs the current node and the sibling
                // not to be marked bSkip and the sibling to be visible; otherwise the next sibling
                // is selected plainly.
                if (bHoricontalNeighbour && !CORE_SelectedNode.bSkip && CORE_SelectedNode.nextSibling.bVisible && !CORE_SelectedNode.nextSibling.bSkip)
                {
                    // A sibling with more than one caret position gets caret 1 on
                    // CORE_SelectedNode, e.g. text with caretMax 4 is entered after its first
                    // position; one with caretMax 0 or 1 is selected with justLast.
                    if (CORE_SelectedNode.nextSibling.caretMax > 1)
                    {
                        this.selectNode(CORE_SelectedNode.nextSibling, false);
                        CORE_SelectedNode.caret = 1;
                    }
                    else
                        this.selectNode(CORE_SelectedNode.nextSibling, true);
                }
                else
                    this.selectNode(CORE_SelectedNode.nextSibling, false);
            }
            else
            {
                // Without caretRight, only a horizontal neighbour is moved to; otherwise the
                // current node is selected again with justLast.
                if (bHoricontalNeighbour)
                    this.selectNode(CORE_SelectedNode.nextSibling, false);
                else
                    this.selectNode(CORE_SelectedNode, true); //justLast()
            }
        }

        /// <summary>
        /// Makes sure the selection is on a text or identifier node. It checks the current node,
        /// then its left neighbour when the caret is at 0 on the left side, then the left neighbour
        /// of the nearest enclosing run of bSkip ancestors. It returns true when such a node is
        /// current or has just been selected with justLast, and false for an empty m_row or when
        /// nothing matches.
        /// </summary>
        private bool getNextTextBasedNode()
        {
            //try getting next node with IsTexbased
            //get next node
            CNode currentNode;
            currentNode = CORE_SelectedNode;

            // An m_row with no children has nothing to test.
            if (currentNode.mType.MathML_Type == enumType.m_row && currentNode.firstChild == null)
                return false;

            // A text or identifier node for which isRef() is true does not count here; it falls
            // through to the neighbour checks.
            if (currentNode.behavior == enumBehavior.text || currentNode.behavior == enumBehavior.identifier)
            {
                if (!currentNode.isRef())
                    return true;
            }
            // Only a caret at the left edge (caretRight off and caret 0) allows the previous
            // sibling to be checked, and that sibling must pass IsHoricontalNeighbour as well as
            // the isRef test.
            if (!currentNode.caretRight && currentNode.caret == 0 && currentNode.previousSibling != null)
            {
                if (currentNode.previousSibling.behavior == enumBehavior.text || currentNode.previousSibling.behavior == enumBehavior.identifier)
                {
                    if (!currentNode.previousSibling.isRef() && IsHoricontalNeighbour(currentNode.previousSibling, currentNode))
                    {
                        currentNode = currentNode.previousSibling;
                        selectNode(currentNode, true);
                        return true;
                    }
                }
            }
            // For a first child at caret 0 inside a bSkip parent, the check climbs to an enclosing
            // ancestor and tests that ancestor's previous sibling.
            if (!currentNode.caretRight && currentNode.caret == 0 && currentNode.previousSibling == null && currentNode.parentNode != null && currentNode.parentNode.bSkip)
            {
                CNode grandFather = currentNode.parentNode;
                // Climbs while the ancestor is bSkip, has a parent and is itself a first child.
                // Example: node first in bSkip P, P first in bSkip Q, Q with previous sibling S;
                // the loop stops at Q, and S is tested.
                while (grandFather.bSkip && grandFather.parentNode != null && grandFather.previousSibling == null)
                    grandFather = grandFather.parentNode;

                if (grandFather.previousSibling != null)
                {
                    if (grandFather.previousSibling.behavior == enumBehavior.text || grandFather.previousSibling.behavior == enumBehavior.identifier)
                    {
                        if (!grandFather.isRef() && IsHoricontalNeighbour(grandFather.previousSibling, grandFather))
                        {
                            currentNode = grandFather.previousSibling;
                            selectNode(currentNode, true);
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Same search as getNextTextBasedNode for nodes whose behavior is number, without the
        /// isRef checks and without the caretRight condition; only caret 0 is tested. It returns
        /// true when such a node is current or has just been selected with justLast.
        /// </summary>
        private bool getNextNumNode()
        {
            //try getting next node with is number
            //get next node
            CNode currentNode;
            currentNode = CORE_SelectedNode;

            if (currentNode.mType.MathML_Type == enumType.m_row && currentNode.firstChild == null)
                return false;

            if (currentNode.behavior == enumBehavior.number)
                return true;

            // The previous sibling counts only if it is a number and passes IsHoricontalNeighbour;
            // it is then selected with justLast.
            if (currentNode.caret == 0 && currentNode.previousSibling != null && currentNode.previousSibling.behavior == enumBehavior.number && IsHoricontalNeighbour(currentNode.previousSibling, currentNode))
            {
                currentNode = currentNode.previousSibling;
                selectNode(currentNode, true);
                return true;
            }
            // The same bSkip ancestor climb as in getNextTextBasedNode, ending at the first
            // ancestor that is not bSkip, has no parent, or has a previous sibling.
            if (currentNode.caret == 0 && currentNode.previousSibling == null && currentNode.parentNode != null && currentNode.parentNode.bSkip)
            {
                CNode grandFather = currentNode.parentNode;
                while (grandFather.bSkip && grandFather.parentNode != null && grandFather.previousSibling == null)
                    grandFather = grandFather.parentNode;

                if (grandFather.previousSibling != null)
                {
                    if (grandFather.previousSibling.behavior == enumBehavior.number && IsHoricontalNeighbour(grandFather.previousSibling, grandFather))
                    {
                        currentNode = grandFather.previousSibling;
                        selectNode(currentNode, true);
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
