/*
 * Holds a snapshot of a selection: the selected node and caret, a second node and caret, and the
 * multi-select, multi-line and multi-block flags. IsIdentical compares two snapshots field by
 * field, so selections taken at different moments can be compared for change.
 */
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Drawing.Imaging;

namespace Garlanix.EditControl
{
    class CSelectionInfo
    {
        private MathEdit.Node.CNode m_SelectedNode = null;
        private MathEdit.Node.CNode m_MultiSelectNode = null;
        private int m_SelectedNode_Caret = 0;
        private int m_MultiSelectNode_Caret = 0;
        private bool m_MultiSelect = false;
        private bool m_MultiLineSelection = false;
        private bool m_MultiBlockSelection = false;

        /// <summary>
        /// When MultiSelect is false the line and block flags are forced to false, while the second
        /// node and its caret are stored in either case.
        /// </summary>
        public CSelectionInfo(MathEdit.Node.CNode SelectedNode, int SelectedNode_Caret, MathEdit.Node.CNode MultiSelectNode, int MultiSelectNode_Caret, bool MultiSelect, bool MultiLineSelection, bool MultiBlockSelection)
        {
            m_SelectedNode = SelectedNode;
            m_SelectedNode_Caret = SelectedNode_Caret;
            m_MultiSelect = MultiSelect;

            // The second node and its caret are kept when MultiSelect is true, the only case in
            // which IsIdentical compares them.
            if (m_MultiSelect)
            {
                m_MultiSelectNode = MultiSelectNode;
                m_MultiSelectNode_Caret = MultiSelectNode_Caret;
                
                m_MultiLineSelection = MultiLineSelection;
                m_MultiBlockSelection = MultiBlockSelection;
            }
            else
            {
                m_MultiSelectNode = MultiSelectNode;
                m_MultiSelectNode_Caret = MultiSelectNode_Caret;
                
                m_MultiLineSelection = false;
                m_MultiBlockSelection = false;
            }
        }

        /// <summary>
        /// The first node, its caret and the MultiSelect flag must always match. The second node,
        /// its caret and both flags are compared only when MultiSelect is true, so two single
        /// selections with different second nodes count as identical. The argument must not be
        /// null.
        /// </summary>
        public bool IsIdentical(CSelectionInfo SelectionInfo)
        {
            if(m_SelectedNode != SelectionInfo.m_SelectedNode)
            {
                return false;
            }

            if(m_SelectedNode_Caret != SelectionInfo.m_SelectedNode_Caret)
            {
                return false;
            }

            if(m_MultiSelect != SelectionInfo.m_MultiSelect)
            {
                return false;
            }

            if(m_MultiSelect == true)
            {
                if(m_MultiSelectNode != SelectionInfo.m_MultiSelectNode)
                {
                    return false;
                }

                if(m_MultiSelectNode_Caret != SelectionInfo.m_MultiSelectNode_Caret)
                {
                    return false;
                }

                if(m_MultiBlockSelection != SelectionInfo.m_MultiBlockSelection)
                {
                    return false;
                }

                if (m_MultiLineSelection != SelectionInfo.m_MultiLineSelection)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
