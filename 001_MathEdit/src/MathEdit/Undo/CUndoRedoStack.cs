/*
 * Keeps steps in an ArrayList with the newest at the end. Push appends and then trims from the
 * front, while Pop and Get read the end. A call that alters the list raises OnStackChanged; Pop on
 * an empty stack and Clear on an empty stack return without raising it.
 */
using System;
using System.Collections;

namespace MathEdit
{
	/// <summary>
	/// Bounded stack of undo or redo steps. When MaxLevel is reached the oldest step is dropped.
	/// </summary>
	public class CUndoRedoStack
	{
		private ArrayList	m_List		= new ArrayList();
		/// <summary>
		/// The constructor always overwrites this initial value.
		/// </summary>
		private int			m_MaxLevel	= 30;

		public event EventHandler OnStackChanged;

		public CUndoRedoStack(int MaxLevel)
		{
			m_MaxLevel = MaxLevel;
		}

		public int MaxLevel
		{
			get { return m_MaxLevel; }
			set
			{
				m_MaxLevel = value;
				if (trim())
				{
					SendChanged();
				}
			}
		}

		public int Length
		{
			get { return m_List.Count; }
		}

		public void Push(CUndoRedoBuffer Buffer)
		{
			m_List.Add(Buffer);
			trim();
			SendChanged();
		}

		public CUndoRedoBuffer Pop()
		{
			if (m_List.Count == 0)
			{
				return null;
			}
			CUndoRedoBuffer Buffer = (CUndoRedoBuffer) m_List[m_List.Count - 1];
			m_List.RemoveAt(m_List.Count - 1);
			SendChanged();
			return Buffer;
		}

		/// <summary>
		/// The newest step, left on the stack.
		/// </summary>
		public CUndoRedoBuffer Get()
		{
			if (m_List.Count == 0)
			{
				return null;
			}
			return (CUndoRedoBuffer) m_List[m_List.Count - 1];
		}

		public void Clear()
		{
			if (m_List.Count > 0)
			{
				m_List.Clear();
				SendChanged();
			}
		}

		private bool trim()
		{
			bool bTrimmed = false;
			// With MaxLevel 30 and 31 entries, the oldest entry at index 0 is removed once. A
			// MaxLevel of zero or less empties the list, and the Count > 0 test ends the loop
			// there.
			while (m_List.Count > 0 && m_List.Count > m_MaxLevel)
			{
				m_List.RemoveAt(0);
				bTrimmed = true;
			}
			return bTrimmed;
		}

		private void SendChanged()
		{
			// The event is null while no handler is subscribed.
			if (OnStackChanged != null)
			{
				OnStackChanged(this, new EventArgs());
			}
		}
	}
}
