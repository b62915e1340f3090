using System;
using MathEdit.Node;

namespace MathEdit
{
	/// <summary>
	/// Snapshot of one block: a deep copy of the block node with the selection mapped into the
	/// copy, and the guids of its neighbours so the block can be put back in its place.
	/// </summary>
	public class CUndoRedoBuffer_Block
	{
		private CNode				m_RootNode				= null;
		private CNode				m_SelectedNode			= null;
		private CNode				m_LastSelectedNode		= null;
		private int					m_SelectedNode_Caret	= 0;
		private Guid				m_PrevNode_Guid			= Guid.Empty;
		private Guid				m_NextNode_Guid			= Guid.Empty;
		private enumApplicationMode	m_ApplicationMode;

		public CUndoRedoBuffer_Block(CNode BlockNode, CNode SelectedNode, int SelectedNode_Caret, CNode LastSelectedNode, enumApplicationMode ApplicationMode)
			: this(BlockNode, SelectedNode, SelectedNode_Caret, LastSelectedNode, ApplicationMode, true)
		{
		}

		/// <summary>
		/// With bCopy false the live nodes are kept as they are; that form only records where the
		/// selection is.
		/// </summary>
		public CUndoRedoBuffer_Block(CNode BlockNode, CNode SelectedNode, int SelectedNode_Caret, CNode LastSelectedNode, enumApplicationMode ApplicationMode, bool bCopy)
		{
			m_ApplicationMode		= ApplicationMode;
			m_SelectedNode_Caret	= SelectedNode_Caret;

			// Blocks get their guid on demand, so the restore can find them again by it.
			if (BlockNode.InternalID == Guid.Empty)
			{
				BlockNode.InternalID = Guid.NewGuid();
			}
			if (ApplicationMode == enumApplicationMode.HTML)
			{
				if (BlockNode.previousSibling != null)
				{
					if (BlockNode.previousSibling.InternalID == Guid.Empty)
					{
						BlockNode.previousSibling.InternalID = Guid.NewGuid();
					}
					m_PrevNode_Guid = BlockNode.previousSibling.InternalID;
				}
				if (BlockNode.nextSibling != null)
				{
					if (BlockNode.nextSibling.InternalID == Guid.Empty)
					{
						BlockNode.nextSibling.InternalID = Guid.NewGuid();
					}
					m_NextNode_Guid = BlockNode.nextSibling.InternalID;
				}
			}

			if (bCopy)
			{
				m_RootNode = copyTree(BlockNode, null, SelectedNode, LastSelectedNode);
			}
			else
			{
				m_RootNode			= BlockNode;
				m_SelectedNode		= SelectedNode;
				m_LastSelectedNode	= LastSelectedNode;
			}
		}

		/// <summary>
		/// Copies node and its subtree. The copies of SelectedNode and LastSelectedNode are
		/// remembered on the way.
		/// </summary>
		private CNode copyTree(CNode node, CNode parent, CNode SelectedNode, CNode LastSelectedNode)
		{
			CNode copy = new CNode();
			node.copyNode(copy);
			copy.firstChild		= null;
			copy.lastChild		= null;
			copy.childCount		= 0;
			copy.parentNode		= parent;
			copy.bDeleted		= node.bDeleted;
			copy.bAccent		= node.bAccent;
			copy.fontName		= node.fontName;
			copy.renderState	= enumRenderState.created;

			if (node == SelectedNode)
			{
				m_SelectedNode = copy;
			}
			if (node == LastSelectedNode)
			{
				m_LastSelectedNode = copy;
			}

			CNode prev = null;
			for (CNode child = node.firstChild; child != null; child = child.nextSibling)
			{
				CNode childCopy = copyTree(child, copy, SelectedNode, LastSelectedNode);
				childCopy.previousSibling = prev;
				if (prev != null)
				{
					prev.nextSibling = childCopy;
				}
				else
				{
					copy.firstChild = childCopy;
				}
				copy.lastChild = childCopy;
				copy.childCount++;
				prev = childCopy;
			}
			return copy;
		}

		public CNode RootNode
		{
			get { return m_RootNode; }
		}

		public CNode SelectedNode
		{
			get { return m_SelectedNode; }
		}

		public CNode LastSelectedNode
		{
			get { return m_LastSelectedNode; }
		}

		public int SelectedNode_Caret
		{
			get { return m_SelectedNode_Caret; }
		}

		public Guid PrevNode_Guid
		{
			get { return m_PrevNode_Guid; }
		}

		public Guid NextNode_Guid
		{
			get { return m_NextNode_Guid; }
		}

		public enumApplicationMode ApplicationMode
		{
			get { return m_ApplicationMode; }
		}
	}
}
