/*
 * Tracks a selection that runs across several consecutive sibling blocks. A constructor walks
 * nextSibling from the first boundary block to the last and stores every block it passes in
 * parentNodes, together with the boundary selection collections at either end. GetBlockNodeList
 * then drops a boundary block whose collection is missing or has no nodes. Check validates the
 * whole structure before use, and Clear empties it.
 */
using System.Xml.XPath;
using MathEdit.Node;

namespace MathEdit
{
	/// <summary>
    /// Summary description for CMultiBlockSelection_Collection.
	/// </summary>
	public class CMultiBlockSelection_Collection
	{
        /// <summary>
        /// Selection inside the first block; it stays null when the object is built from a start
        /// node.
        /// </summary>
        public CSelection_Collection first_SelectionCollection = null; //boundary selection
        public CSelection_Collection last_SelectionCollection = null; //boundary selection
        /// <summary>
        /// Consecutive siblings from the first block to the last, both included.
        /// </summary>
        public MathEdit.Node.CNodeList parentNodes = null; //parent nodes of blocks
        public MathEdit.Node.CNode m_bodyNode = null; //body node in which we select

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="firstSelectionCollection">First selection collection.</param>
        /// <param name="parentNode2">Parent node of last selection collection.</param>
        public CMultiBlockSelection_Collection(
			CSelection_Collection firstSelectionCollection,
			MathEdit.Node.CNode parentNode2)
		{
            // A null first collection leaves every field null, so Length is 0.
            if (firstSelectionCollection != null)
            {
                first_SelectionCollection = firstSelectionCollection;
                parentNodes = new MathEdit.Node.CNodeList();
                //get all blocks between first block parent and lastblock parent
                MathEdit.Node.CNode node = firstSelectionCollection.m_parentNode;
                MathEdit.Node.CNode stopnode = node;
                bool bStop = false;
                // The stop node is appended before the loop ends, so parentNode2 is included; if
                // it never appears among the following siblings, all remaining siblings are taken.
                // Example: siblings A,B,C,D with the first selection in B and parentNode2 C give
                // [B,C].
                while (stopnode != null && !bStop)
                {
                    if (stopnode == parentNode2)
                    {
                        bStop = true;
                    }
                    parentNodes.appendItem(stopnode);
                    stopnode = stopnode.nextSibling;
                }
            }
		}

        /// <summary>
        /// Returns the blocks holding selected content. Inner blocks are always kept, the first
        /// only if the first collection has nodes, the last only if the last collection has nodes.
        /// Example: [A,B,C] with no last collection gives [A,B]. A null parentNodes throws inside
        /// the try and an empty list is returned.
        /// </summary>
        public MathEdit.Node.CNodeList GetBlockNodeList()
        {
            MathEdit.Node.CNodeList NewList = new MathEdit.Node.CNodeList();
            try
            {
                for (int i = 0; i < parentNodes.Length; i++)
                {
                    // With a single block only this branch runs, so only the first collection
                    // decides.
                    if (i == 0)
                    {
                        try
                        {
                            if (first_SelectionCollection != null)
                            {
                                if (first_SelectionCollection.m_nodes != null)
                                {
                                    if (first_SelectionCollection.m_nodes.Length > 0)
                                    {
                                        NewList.appendItem(parentNodes.getNodebyIndex(i));
                                    }
                                }
                            }
                        }
                        catch
                        {

                        }
                    }
                    else if (i == (parentNodes.Length - 1))
                    {
                        try
                        {
                            if (last_SelectionCollection != null)
                            {
                                if (last_SelectionCollection.m_nodes != null)
                                {
                                    if (last_SelectionCollection.m_nodes.Length > 0)
                                    {
                                        NewList.appendItem(parentNodes.getNodebyIndex(i));
                                    }
                                }
                            }
                        }
                        catch
                        {

                        }
                    }
                    else
                    {
                        try
                        {
                            NewList.appendItem(parentNodes.getNodebyIndex(i));
                        }
                        catch
                        {

                        }
                    }
                }
            }
            catch
            {

            }
            return NewList;
        }

        public CMultiBlockSelection_Collection(
            MathEdit.Node.CNode parentNode1,
            CSelection_Collection lastSelectionCollection)
        {
            // Works like the first constructor, walking from parentNode1 to the last collection's
            // parent and leaving first_SelectionCollection null.
            if (lastSelectionCollection != null)
            {
                last_SelectionCollection = lastSelectionCollection;
                parentNodes = new MathEdit.Node.CNodeList();
                //get all blocks between first block parent and lastblock parent
                MathEdit.Node.CNode stopnode = lastSelectionCollection.m_parentNode;
                MathEdit.Node.CNode node = parentNode1;
                bool bStop = false;
                while (node != null && !bStop)
                {
                    if (node == stopnode)
                    {
                        bStop = true;
                    }
                    parentNodes.appendItem(node);
                    node = node.nextSibling;
                }
            }
        }

        /// <summary>
        /// Both boundary blocks must share one parent node; otherwise last_SelectionCollection
        /// stays null and parentNodes stays empty, so Length is 0 and Check fails.
        /// </summary>
        public CMultiBlockSelection_Collection(
            CSelection_Collection firstSelectionCollection,
            CSelection_Collection lastSelectionCollection)
        {
            if (firstSelectionCollection != null)
            {
                first_SelectionCollection = firstSelectionCollection;
                parentNodes = new MathEdit.Node.CNodeList();
                if (lastSelectionCollection != null)
                {
                    if (lastSelectionCollection.m_parentNode != null &&
                        firstSelectionCollection.m_parentNode != null)
                    {
                        if (lastSelectionCollection.m_parentNode.parentNode != null &&
                            firstSelectionCollection.m_parentNode.parentNode != null)
                        {
                            if (firstSelectionCollection.m_parentNode.parentNode == lastSelectionCollection.m_parentNode.parentNode)
                            {
                                last_SelectionCollection = lastSelectionCollection;
                                //get all blocks between first block parent and lastblock parent
                                MathEdit.Node.CNode node = firstSelectionCollection.m_parentNode;
                                MathEdit.Node.CNode stopnode = lastSelectionCollection.m_parentNode;
                                bool bStop = false;
                                while (node != null && !bStop)
                                {
                                    if (node == stopnode)
                                    {
                                        bStop = true;
                                    }
                                    parentNodes.appendItem(node);
                                    node = node.nextSibling;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Without a last collection the selection covers only the first collection's
                    // own block.
                    parentNodes.appendItem(first_SelectionCollection.m_parentNode);
                }
            }
        }

        public MathEdit.Node.CNode bodyNode
        {
            get
            {
                return m_bodyNode;
            }
        }

        /// <summary>
        /// Null when no blocks were collected.
        /// </summary>
        public MathEdit.Node.CNode first_blockNode
        {
            get
            {
                if (Length > 0)
                {
                    return parentNodes.getNodebyIndex(0);
                }
                else
                {
                    return null;
                }
            }
        }

        public MathEdit.Node.CNode last_blockNode
        {
            get
            {
                if (Length > 0)
                {
                    return parentNodes.getNodebyIndex(Length - 1);
                }
                else
                {
                    return null;
                }
            }
        }

        public int Length
        {
            get
            {
                if (parentNodes != null)
                {
                    return parentNodes.Length;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// True only for two or more collected blocks.
        /// </summary>
        public bool IsMultiBlock
        {
            get
            {
                if (Length > 1)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Afterwards Length is 0 and both block accessors return null.
        /// </summary>
        public void Clear()
        {
            try
            {
                first_SelectionCollection = null;
                last_SelectionCollection = null;
                parentNodes = null;
                m_bodyNode = null;
            }
            catch
            {

            }
        }

        /// <summary>
        /// Valid only when more than one block was collected, at least one boundary collection
        /// exists, each non-null boundary passes its own Check and both end blocks are non-null;
        /// any exception counts as invalid.
        /// </summary>
        public bool Check()
        {
            bool bCheck = false;
            try
            {
                if (IsMultiBlock)
                {
                    if (first_SelectionCollection != null || last_SelectionCollection != null)
                    {
                        if (first_SelectionCollection != null)
                        {
                            if (!first_SelectionCollection.Check())
                            {
                                return false;
                            }
                        }
                        if (last_SelectionCollection != null)
                        {
                            if (!last_SelectionCollection.Check())
                            {
                                return false;
                            }
                        }
                        if (first_blockNode != null && last_blockNode != null)
                        {
                            bCheck = true;
                        }
                    }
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
