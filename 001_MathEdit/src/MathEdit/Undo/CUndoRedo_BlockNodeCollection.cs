using System;
using System.Collections;
using MathEdit.Node;

namespace MathEdit
{
	/// <summary>
	/// The live blocks an undo or redo will change, gathered before it is applied.
	/// </summary>
	public class CUndoRedo_BlockNodeCollection
	{
		private ArrayList	m_List					= new ArrayList();
		private CNode		m_CurrentSelectedRowNode	= null;

		public int Count
		{
			get { return m_List.Count; }
		}

		public CNode this[int index]
		{
			get { return (CNode) m_List[index]; }
		}

		public CNode CurrentSelectedRowNode
		{
			get { return m_CurrentSelectedRowNode; }
			set { m_CurrentSelectedRowNode = value; }
		}

		/// <summary>
		/// In MathML mode the root itself is the block; in HTML mode only blocks of the body of
		/// RootNode are taken, each once.
		/// </summary>
		public void Add(CNode node, CNode RootNode, enumApplicationMode ApplicationMode)
		{
			if (node == null || m_List.Contains(node))
			{
				return;
			}
			if (ApplicationMode == enumApplicationMode.MathML)
			{
				if (node == RootNode)
				{
					m_List.Add(node);
				}
			}
			else if (node.parentNode != null && node.parentNode.parentNode == RootNode)
			{
				m_List.Add(node);
			}
		}
	}
}
