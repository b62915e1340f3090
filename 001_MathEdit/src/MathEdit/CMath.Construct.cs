using System;
using System.Collections;

using MathEdit.Node;
using MathEdit.Types;

namespace MathEdit
{
	public partial class CMath : MathEdit.CMath_Core
	{
		/// <summary>
		/// Builds the engine for an edit control: the core with its graphics, the text width the
		/// control can show, and both undo stacks bounded by MaxUndoLevel.
		/// </summary>
		public CMath(bool DM, int nTextWidth, Garlanix.Operator_Dictionary.COperatorDictionary OperatorDictionary)
			: base(DM, OperatorDictionary, null, null, null, null)
		{
			m_MaxUndoLevel			= 30;
			m_UndoStack				= new CUndoRedoStack(m_MaxUndoLevel);
			m_RedoStack				= new CUndoRedoStack(m_MaxUndoLevel);
			m_UndoStack.OnStackChanged += new EventHandler(OnUndoStackChanged);
			m_RedoStack.OnStackChanged += new EventHandler(OnRedoStackChanged);
			m_StructureNodes		= new ArrayList();
			m_StructureNodes_Old	= new ArrayList();
			m_bStretchyBrackets		= true;
			m_First_Rendering		= true;
			m_ShowImages			= true;
			m_ShowTableOfContents	= true;
			m_StandaloneMode		= false;
			m_ScreenResolution		= 96;
			if (nTextWidth > 0)
			{
				CORE_TextWidth = nTextWidth;
			}
		}

		#region Properties

		/// <summary>
		/// The editing mode. A change is reported through OnApplicationModeChanged.
		/// </summary>
		public enumApplicationMode applicationMode
		{
			get { return CORE_ApplicationMode; }
			set
			{
				if (CORE_ApplicationMode != value)
				{
					CORE_ApplicationMode = value;
					try
					{
						if (m_ApplicationModeChanged != null)
						{
							m_ApplicationModeChanged(this, new ApplicationMode_EventArgs(value, FileName, XHTML_plus_MathImages, Encoding));
						}
					}
					catch { }
				}
			}
		}

		/// <summary>
		/// Set by every edit and cleared by load and save; a change is reported through
		/// OnUnsavedChangesChanged.
		/// </summary>
		public bool ChangedSinceLoad
		{
			get { return bChangedSinceLoad; }
			set
			{
				bool bChanged = (bChangedSinceLoad != value);
				bChangedSinceLoad = value;
				if (bChanged)
				{
					try
					{
						if (m_UnsavedChangesChanged != null)
						{
							m_UnsavedChangesChanged(this, new UnsavedChanges_EventArgs(value));
						}
					}
					catch { }
				}
			}
		}

		public string FileName
		{
			get { return CORE_FileName; }
			set
			{
				// A new name reaches the host through the mode event, which carries the name.
				if (CORE_FileName == value) return;
				CORE_FileName = value;
				try { if (m_ApplicationModeChanged != null) m_ApplicationModeChanged(this, new ApplicationMode_EventArgs(applicationMode, value, XHTML_plus_MathImages, Encoding)); }
				catch { }
			}
		}

		public string Encoding
		{
			get { return m_Encoding; }
			set { m_Encoding = value; }
		}

		public bool XHTML_plus_MathImages
		{
			get { return m_XHTML_plus_MathImages; }
			set { m_XHTML_plus_MathImages = value; }
		}

		public bool StretchyBrackets
		{
			get { return m_bStretchyBrackets; }
			set { m_bStretchyBrackets = value; }
		}

		/// <summary>
		/// True when the caret is inside math: always in MathML mode, in HTML mode when the
		/// selected node is a MathML node.
		/// </summary>
		public bool MathEnvironment
		{
			get
			{
				try
				{
					if (CORE_ApplicationMode == enumApplicationMode.MathML)
					{
						return true;
					}
					CNode node = getSelectedNode();
					if (node != null && node.mType != null && node.mType.Namespace == enumNamespace.mathML)
					{
						return true;
					}
				}
				catch { }
				return false;
			}
		}

		public CNode getRootNode()
		{
			return CORE_RootNode;
		}

		#endregion
	}
}
