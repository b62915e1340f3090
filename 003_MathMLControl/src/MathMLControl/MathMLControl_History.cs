/*
 * Event argument classes pass fixed values to event handlers. Each one fills private fields in a
 * protected internal constructor and offers only getters, so handlers cannot change the values.
 * The context menu arguments hold a position and flags that say which menu commands are enabled.
 * The other public classes hold a validation message with line and position, a file name, a
 * selection state, or whether undo or redo is possible. The internal ButtonClick_EventArgs
 * describes a clicked toolbar button: the toolbar name, the button index, the entity names and the
 * action.
 */
using System;

namespace MathMLControl
{
	#region EventArgs
	public class MC_ContextMenuEventArgs : System.EventArgs
	{
		/// <summary>
		/// Each parameter is copied into the field of the same name in the same order, so a caller
		/// that swaps two bool arguments enables the wrong menu items without any error.
		/// </summary>
		protected internal MC_ContextMenuEventArgs( int X, int Y, bool Copy_Enabled, bool Cut_Enabled, bool Undo_Enabled, bool Redo_Enabled, bool FractionProperties_Enabled, bool TableProperties_Enabled, bool FencedProperties_Enabled, bool ActionProperties_Enabled, bool Style_Enabled )
		{
			m_X = X;
			m_Y = Y;
			m_Copy_Enabled = Copy_Enabled;
			m_Cut_Enabled = Cut_Enabled;
			m_Undo_Enabled = Undo_Enabled;
			m_Redo_Enabled = Redo_Enabled;
			m_FractionProperties_Enabled = FractionProperties_Enabled;
			m_TableProperties_Enabled = TableProperties_Enabled;
			m_FencedProperties_Enabled = FencedProperties_Enabled;
			m_ActionProperties_Enabled = ActionProperties_Enabled;
			m_Style_Enabled = Style_Enabled;
		}

		/// <summary>
		/// These initial values are never seen, because the only constructor assigns every field.
		/// </summary>
		int m_X = 0;
		int m_Y = 0;
		bool m_Copy_Enabled = false;
		bool m_Cut_Enabled = false;
		bool m_Undo_Enabled = false;
		bool m_Redo_Enabled = false;
		bool m_FractionProperties_Enabled = false;
		bool m_TableProperties_Enabled = false;
		bool m_FencedProperties_Enabled = false;
		bool m_ActionProperties_Enabled = false;
		bool m_Style_Enabled = false;

		public int X
		{
			get{ return m_X; }
		}

		public int Y
		{
			get{ return m_Y; }
		}

		public bool Copy_Enabled
		{
			get{ return m_Copy_Enabled; }
		}

		public bool Cut_Enabled
		{
			get{ return m_Cut_Enabled; }
		}

		public bool Undo_Enabled
		{
			get{ return m_Undo_Enabled; }
		}

		public bool Redo_Enabled
		{
			get{ return m_Redo_Enabled; }
		}

		public bool FractionProperties_Enabled
		{
			get{ return m_FractionProperties_Enabled; }
		}

		public bool TableProperties_Enabled
		{
			get{ return m_TableProperties_Enabled; }
		}

		public bool FencedProperties_Enabled
		{
			get{ return m_FencedProperties_Enabled; }
		}

		public bool ActionProperties_Enabled
		{
			get{ return m_ActionProperties_Enabled; }
		}

		public bool Style_Enabled
		{
			get{ return m_Style_Enabled; }
		}
	}

	public class MC_ValidationErrorEventArgs : System.EventArgs
	{
		/// <summary>
		/// Line and pos are stored exactly as given; no base or range is enforced.
		/// </summary>
		protected internal MC_ValidationErrorEventArgs( string message, int line, int pos )
		{
			m_Message = message;
			m_Line = line;
			m_Pos = pos;
		}
		string m_Message = "";
		int m_Line = 0;
		int m_Pos = 0;
		
		public string Message
		{
			get{ return m_Message; }
		}

		public int Line
		{
			get{ return m_Line; }
		}

		public int Pos
		{
			get{ return m_Pos; }
		}
	}

	public class MC_FileNameChangedEventArgs : System.EventArgs
	{
		protected internal MC_FileNameChangedEventArgs( string fileName )
		{
			m_FileName = fileName;
		}
		string m_FileName = "";
		
		public string FileName
		{
			get{ return m_FileName; }
		}
	}

	public class MC_SelectionChangedEventArgs : System.EventArgs
	{
		protected internal MC_SelectionChangedEventArgs( enum_SelectionState SelectionState )
		{
			m_SelectionState = SelectionState;
		}

		/// <summary>
		/// Always replaced by the constructor argument.
		/// </summary>
		enum_SelectionState m_SelectionState = enum_SelectionState.None;

		public enum_SelectionState SelectionState
		{
			get{ return m_SelectionState; }
		}
	}

	public class MC_CanUndoChangedEventArgs : System.EventArgs
	{
		protected internal MC_CanUndoChangedEventArgs( bool canUndo )
		{
			m_CanUndo = canUndo;
		}

		bool m_CanUndo = false;

		public bool CanUndo
		{
			get{ return m_CanUndo; }
		}
	}

	public class MC_CanRedoChangedEventArgs : System.EventArgs
	{
		protected internal MC_CanRedoChangedEventArgs( bool canRedo )
		{
			m_CanRedo = canRedo;
		}

		bool m_CanRedo = false;

		public bool CanRedo
		{
			get{ return m_CanRedo; }
		}
	}

	internal class ButtonClick_EventArgs : System.EventArgs
	{
		protected internal ButtonClick_EventArgs( string toolbarName, int buttonIndex, string[] entityNames, enum_ToolbarAction action )
		{
			m_ToolbarName = toolbarName;
			m_Index = buttonIndex;
			// The array is cloned, so later changes to the caller's array do not reach the event.
			// A null entityNames throws here. The EntityNames getter returns this clone itself,
			// not a further copy.
			m_EntityNames = (string[])entityNames.Clone();
			m_Action = action;
		}
		
		protected internal ButtonClick_EventArgs( string toolbarName, int buttonIndex, enum_ToolbarAction action )
		{
			m_ToolbarName = toolbarName;
			m_Index = buttonIndex;
			// Gives an empty array instead of null, so EntityNames is non-null after either
			// constructor.
			m_EntityNames = new string[0];
			m_Action = action;
		}

		string[] m_EntityNames;
		int m_Index = 0;
		string m_ToolbarName = "";
		/// <summary>
		/// Always replaced by the constructor's action argument.
		/// </summary>
		enum_ToolbarAction m_Action = enum_ToolbarAction.none;
		
		public enum_ToolbarAction Action
		{
			get{ return m_Action; }
		}

		public int Index
		{
			get{ return m_Index; }
		}

		public string[] EntityNames
		{
			get{ return m_EntityNames; }
		}

		public string Toolbar
		{
			get{ return m_ToolbarName; }
		}
	}

	#endregion EventArgs
}
