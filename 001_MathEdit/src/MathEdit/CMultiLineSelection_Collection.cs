/*
 * Tracks a selection across consecutive sibling nodes one level above each boundary collection's
 * parent, all under one shared container. The constructor fills TR_Nodes from the first
 * collection's grandparent to the last's. Get_TR_BlockNodeList drops empty boundary entries, and
 * Check validates. It follows the multi-block collection's pattern one level higher in the tree.
 */
using System.Xml.XPath;
using MathEdit.Node;

namespace MathEdit
{
	/// <summary>
	/// Summary description for CMultiLineSelection_Collection.
	/// </summary>
	public class CMultiLineSelection_Collection
	{
		/// <summary>
		/// Inner entries are always kept, the first only if the first collection has nodes, the
		/// last only if the last collection has nodes; three entries with an empty last collection
		/// give two. A null TR_Nodes yields an empty list.
		/// </summary>
		public MathEdit.Node.CNodeList Get_TR_BlockNodeList()
		{
			MathEdit.Node.CNodeList NewList=new MathEdit.Node.CNodeList();
			try
			{
				for(int i=0;i<TR_Nodes.Length;i++)
				{
					if(i==0)
					{
						try
						{
							if(first_SelectionCollection!=null)
							{
								if(first_SelectionCollection.m_nodes!=null)
								{
									if(first_SelectionCollection.m_nodes.Length>0)
									{
										NewList.appendItem(TR_Nodes.getNodebyIndex(i));
									}
								}
							}
						}
						catch
						{

						}
					}
					else if(i==(TR_Nodes.Length-1))
					{
						try
						{
							if(last_SelectionCollection!=null)
							{
								if(last_SelectionCollection.m_nodes!=null)
								{
									if(last_SelectionCollection.m_nodes.Length>0)
									{
										NewList.appendItem(TR_Nodes.getNodebyIndex(i));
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
							NewList.appendItem(TR_Nodes.getNodebyIndex(i));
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
		public CSelection_Collection first_SelectionCollection=null; //boundary selection
		public CSelection_Collection last_SelectionCollection=null; //boundary selection
		/// <summary>
		/// Consecutive siblings from the first collection's grandparent to the last's, both
		/// included.
		/// </summary>
		public MathEdit.Node.CNodeList TR_Nodes=null; //parent nodes of blocks
		
		public MathEdit.Node.CNode TABLE_Node=null; //table node in which we select
		
		/// <summary>
		/// Nothing is stored unless the first collection has both a parent and a grandparent; in
		/// that case TR_Nodes is created even if it ends up empty.
		/// </summary>
		public CMultiLineSelection_Collection(
			CSelection_Collection firstSelectionCollection,
			CSelection_Collection lastSelectionCollection)
		{
			if(firstSelectionCollection!=null)
			{
				if(firstSelectionCollection.m_parentNode!=null)
				{
					if(firstSelectionCollection.m_parentNode.parentNode!=null)
					{
                        first_SelectionCollection = firstSelectionCollection;
                        TR_Nodes = new MathEdit.Node.CNodeList();
                        if (lastSelectionCollection != null &&
                            lastSelectionCollection.m_parentNode != null &&
                            lastSelectionCollection.m_parentNode.parentNode != null)
                        {
                            if (lastSelectionCollection.m_parentNode.parentNode.parentNode != null &&
                                firstSelectionCollection.m_parentNode.parentNode.parentNode != null)
                            {
                                // The two grandparents must share one parent; otherwise TR_Nodes
                                // stays empty and last_SelectionCollection stays null.
                                if (firstSelectionCollection.m_parentNode.parentNode.parentNode == lastSelectionCollection.m_parentNode.parentNode.parentNode)
                                {
                                    last_SelectionCollection = lastSelectionCollection;
                                    //get all TR between first TR-node and lastTR-node
                                    MathEdit.Node.CNode node = firstSelectionCollection.m_parentNode.parentNode;
                                    MathEdit.Node.CNode stopnode = lastSelectionCollection.m_parentNode.parentNode;
                                    bool bStop = false;
                                    // The stop node is appended before the loop ends; if it never
                                    // appears among the later siblings, all remaining siblings are
                                    // taken.
                                    while (node != null && !bStop)
                                    {
                                        if (node == stopnode)
                                        {
                                            bStop = true;
                                        }
                                        TR_Nodes.appendItem(node);
                                        node = node.nextSibling;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Reached when the last collection is null or lacks a parent or
                            // grandparent; only the first collection's grandparent is kept.
                            TR_Nodes.appendItem(first_SelectionCollection.m_parentNode.parentNode);
                        }
                    }
				}
			}
		}

		public MathEdit.Node.CNode first_TR_blockNode
		{
			get
			{
				if(Length>0)
				{
					return TR_Nodes.getNodebyIndex(0);
				}
				else 
				{
					return null;
				}
			}
		}

		public MathEdit.Node.CNode last_TR_blockNode
		{
			get
			{
				if(Length>0)
				{
					return TR_Nodes.getNodebyIndex(Length-1);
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
				if(TR_Nodes!=null)
				{
					return TR_Nodes.Length;
				}
				else
				{
					return 0;
				}
			}
		}

		/// <summary>
		/// Needs two or more entries; a selection inside a single entry returns false.
		/// </summary>
		public bool IsMultiBlock
		{
			get
			{
				if(Length>1)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
        }

        public void Clear()
        {
            try
            {
                first_SelectionCollection = null;
                last_SelectionCollection = null;
                TR_Nodes = null;
                TABLE_Node = null;
            }
            catch
            {

            }
        }

        /// <summary>
        /// Uses the same rules as the multi-block Check: more than one entry, at least one boundary
        /// collection, each non-null boundary passing its own Check, and both end entries present.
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
                        if (first_TR_blockNode != null && last_TR_blockNode != null)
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
	}//end class CMultiLineSelection_Collection
}
