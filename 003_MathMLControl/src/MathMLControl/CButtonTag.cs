using System;

namespace MathMLControl
{
	#region CButtonTag
	/// <summary>
	/// This class holds information about a specific button.
	/// It defines which action shall be performed if the button
	/// is clicked, e.g. display a mathematical symbol or operator represented by certain
	/// entities. It also holds the index of the button.
	/// </summary>
	internal class CButtonTag
	{
		/// <summary>
		/// EntityNames is a one-element array, and Action keeps its default of Symbol_Operator.
		/// </summary>
		public CButtonTag( string entityName )
		{
			m_EntityNames = new string[1];
			m_EntityNames[0] = entityName;
		}

		public CButtonTag( string entityName, enum_ToolbarAction action )
		{
			m_EntityNames = new string[1];
			m_EntityNames[0] = entityName;
			m_Action = action;
		}
		public CButtonTag( enum_ToolbarAction action )
		{
			// Empty array rather than null, for actions that need no entity.
			m_EntityNames = new string[0];
			m_Action = action;
		}

		public CButtonTag( string entityName, string entityName2, enum_ToolbarAction action )
		{
			m_EntityNames = new string[2];
			m_EntityNames[0] = entityName;
			m_EntityNames[1] = entityName2;
			m_Action = action;
		}

		/// <summary>
		/// This constructor leaves EntityNames null, unlike the others, which always assign an
		/// array.
		/// </summary>
		public CButtonTag( int index )
		{
			this.Index = index;
		}

		int m_Index = 0;
		public int Index
		{
			get{ return m_Index; }
			set{ m_Index = value; }
		}

		string[] m_EntityNames; 
		public string[] EntityNames
		{
			get{ return m_EntityNames; }
			set{ m_EntityNames = value; }
		}

		enum_ToolbarAction m_Action = enum_ToolbarAction.Symbol_Operator;
		public enum_ToolbarAction Action
		{
			get{ return m_Action; }
			set{ m_Action = value; }
		}
	}
	#endregion
}
