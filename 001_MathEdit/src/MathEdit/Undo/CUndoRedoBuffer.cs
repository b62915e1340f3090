/*
 * Holds one undo or redo step: an insert code fixed at construction, an ordered list of block
 * snapshots filled through Blocks.Add, and a settable selected block and theorem guids.
 * CUndoRedoBuffer_BlockList is a typed wrapper over an ArrayList that keeps blocks in the order
 * they were added.
 */
using System;
using System.Collections;

namespace MathEdit
{
	/// <summary>
	/// One undo or redo step: the kind of edit and snapshots of the blocks it touched.
	/// </summary>
	public class CUndoRedoBuffer
	{
		private enumInsert				m_InsertCode				= enumInsert.Default;
		private CUndoRedoBuffer_BlockList	m_Blocks				= new CUndoRedoBuffer_BlockList();
		private CUndoRedoBuffer_Block	m_CurrentSelectedBlock		= null;
		/// <summary>
		/// Guid.Empty until a caller sets it through its property.
		/// </summary>
		private Guid					m_Theorem_StartBlock_Guid	= Guid.Empty;
		private Guid					m_Theorem_EndBlock_Guid		= Guid.Empty;

		/// <summary>
		/// The insert code cannot change later; only the blocks, the selected block and the guids
		/// can.
		/// </summary>
		public CUndoRedoBuffer(enumInsert InsertCode)
		{
			m_InsertCode = InsertCode;
		}

		public enumInsert InsertCode
		{
			get { return m_InsertCode; }
		}

		public CUndoRedoBuffer_BlockList Blocks
		{
			get { return m_Blocks; }
		}

		public CUndoRedoBuffer_Block CurrentSelectedBlock
		{
			get { return m_CurrentSelectedBlock; }
			set { m_CurrentSelectedBlock = value; }
		}

		public Guid Theorem_StartBlock_Guid
		{
			get { return m_Theorem_StartBlock_Guid; }
			set { m_Theorem_StartBlock_Guid = value; }
		}

		public Guid Theorem_EndBlock_Guid
		{
			get { return m_Theorem_EndBlock_Guid; }
			set { m_Theorem_EndBlock_Guid = value; }
		}

		/// <summary>
		/// Drops the snapshots, so the same buffer cannot be applied twice.
		/// </summary>
		public void Clear()
		{
			m_Blocks.Clear();
			m_CurrentSelectedBlock = null;
		}
	}

	public class CUndoRedoBuffer_BlockList
	{
		private ArrayList m_List = new ArrayList();

		public int Count
		{
			get { return m_List.Count; }
		}

		public CUndoRedoBuffer_Block this[int index]
		{
			// Casts on read; an index outside 0 to Count - 1 throws ArgumentOutOfRangeException
			// from ArrayList.
			get { return (CUndoRedoBuffer_Block) m_List[index]; }
		}

		public void Add(CUndoRedoBuffer_Block Block)
		{
			m_List.Add(Block);
		}

		public void Clear()
		{
			m_List.Clear();
		}
	}
}
