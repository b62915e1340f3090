/*
 * Holds one contiguous selection: the nodes it spans in order, their parent, and caret offsets
 * into the first and last node. Callers fill it through add and the public fields. The multi-block
 * and multi-line collections read m_parentNode to find the enclosing nodes and call Check to
 * validate it.
 */
using System.Xml.XPath;
using MathEdit.Node;

namespace MathEdit
{
    public class CSelection_Collection
    { 
        public MathEdit.Node.CNodeList m_nodes = null;
        public Types.enumNamespace m_namespace = Types.enumNamespace.html;
        public MathEdit.Node.CNode m_parentNode = null;
        public int m_CaretPos_Start = 0;
        public int m_CaretPos_End = 0;
        public bool bSwapNodes = false;
        public bool bSwapCaretPos = false;

        public CSelection_Collection()
        {
            m_nodes = new MathEdit.Node.CNodeList();
        }

        /// <summary>
        /// Null when the list is missing or empty.
        /// </summary>
        public MathEdit.Node.CNode firstNode
        {
            get
            {
                if (m_nodes != null)
                {
                    if (m_nodes.Length > 0)
                    {
                        return m_nodes.getNodebyIndex(0);
                    }
                }
                return null;
            }
        }

        public MathEdit.Node.CNode lastNode
        {
            get
            {
                if (m_nodes != null)
                {
                    if (m_nodes.Length > 0)
                    {
                        return m_nodes.getNodebyIndex(m_nodes.Length - 1);
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// The nodes with something selected: the first node holds the start caret and the last the
        /// end caret, and one the selection only touches at its edge (start at its end, end at its
        /// start) is left out.
        /// </summary>
        public MathEdit.Node.CNodeList selectedNodes()
        {
            // Example: nodes a,b,c with the start caret at a's caretMax and the end caret at 0
            // give [b]; a single node is always kept.
            MathEdit.Node.CNodeList nodes = new MathEdit.Node.CNodeList();
            for (int i = 0; i < m_nodes.Length; i++)
            {
                if (!(m_nodes.Length > 1 && (i == 0 && m_CaretPos_Start == m_nodes.getNodebyIndex(i).caretMax || i == m_nodes.Length - 1 && m_CaretPos_End == 0)))
                {
                    nodes.appendItem(m_nodes.getNodebyIndex(i));
                }
            }
            return nodes;
        }

        public void add(MathEdit.Node.CNode node)
        {
            m_nodes.appendItem(node);
        }

        /// <summary>
        /// Valid when both carets are non-negative and the parent and node list are set; an empty
        /// node list still passes.
        /// </summary>
        public bool Check()
        {
            bool bCheck = false;
            try
            {
                if (m_CaretPos_End >= 0 &&
                    m_CaretPos_Start >= 0 &&
                    m_parentNode != null &&
                    m_nodes != null &&
                    m_nodes.Length >= 0)
                {
                    bCheck = true;
                }
            }
            catch
            {
                bCheck = false;
            }
            return bCheck;
        }
    }
}
