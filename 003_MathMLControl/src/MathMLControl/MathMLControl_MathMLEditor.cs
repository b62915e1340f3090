/*
 * Read-only snapshot of the editor state: CContent pairs the XmlDocument with a CSelection, which
 * holds a selection state and start and end CSelectionNode objects, each with a node, a caret
 * position and a maximum caret position. Only code in this assembly can build these objects,
 * because the constructors are internal.
 */
using System.Windows.Forms;

namespace MathMLControl
{
	#region MathMLControlClass
	public class CContent
	{
		private System.Xml.XmlDocument m_XmlDoc = null;
		/// <summary>
		/// Starts as an empty None selection, so Selection stays non-null if the constructor's try
		/// block fails.
		/// </summary>
		private CSelection m_Selection = new CSelection( enum_SelectionState.None, null, 0, 0, null, 0, 0 );

		internal CContent( System.Xml.XmlDocument xmlDoc, enum_SelectionState selectionState, System.Xml.XmlNode startNode, int startCaret, int startCaret_Max, System.Xml.XmlNode endNode, int endCaret, int endCaret_Max )
		{
			try
			{
				m_XmlDoc = xmlDoc;
				// The document and nodes are kept as references, so changes to the editor's live
				// XmlDocument show up through this object.
				m_Selection = new CSelection( selectionState, startNode, startCaret, startCaret_Max, endNode, endCaret, endCaret_Max );
			}
			catch{}
		}

		public System.Xml.XmlDocument XmlDocument
		{
			get{ return m_XmlDoc; }
		}

		public CSelection Selection
		{
			get{ return m_Selection; }
		}

	}

	public class CSelection
	{
		/// <summary>
		/// Start and End start as null-node, zero-caret placeholders, so neither getter returns
		/// null.
		/// </summary>
		private CSelectionNode m_Start = new CSelectionNode( null, 0, 0 );
		private CSelectionNode m_End = new CSelectionNode( null, 0, 0 );
		private enum_SelectionState m_SelectionState = enum_SelectionState.None;

		internal CSelection( enum_SelectionState selectionState , System.Xml.XmlNode startNode, int startCaret, int startCaret_Max, System.Xml.XmlNode endNode, int endCaret, int endCaret_Max )
		{
			try
			{
				m_SelectionState = selectionState;
				m_Start = new CSelectionNode( startNode, startCaret, startCaret_Max );
				m_End = new CSelectionNode( endNode, endCaret, endCaret_Max );
			}
			catch{}
		}
	
		public enum_SelectionState SelectionState
		{
			get{ return m_SelectionState; }
		}

		public CSelectionNode Start
		{
			get{ return m_Start; }
		}

		public CSelectionNode End
		{
			get{ return m_End; }
		}
	}

	public class CSelectionNode
	{
		private System.Xml.XmlNode m_Node = null;
		private int m_Caret = 0;
		private int m_Caret_Max = 0;

		internal CSelectionNode( System.Xml.XmlNode node, int caret, int caret_Max )
		{
			try
			{
				m_Node = node;
				m_Caret = caret;
				m_Caret_Max = caret_Max;
			}
			catch{}
		}
	
		public System.Xml.XmlNode Node
		{
			get{ return m_Node; }
		}

		/// <summary>
		/// The caret and maximum are returned as passed in; nothing checks that CaretPos is no
		/// larger than MaxCaretPos.
		/// </summary>
		public int CaretPos
		{
			get{ return m_Caret; }
		}

		public int MaxCaretPos
		{
			get{ return m_Caret_Max; }
		}
	}
	#endregion MathMLControlClass
}
