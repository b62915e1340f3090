/*
 * Defines the argument objects that carry data with the edit control's events, each filled once in
 * its constructor. Some expose public fields and others read-only properties. In several, the
 * constructor values stay in private fields that no member exposes. Classes with no members carry
 * nothing beyond the fact that the event fired.
 */
using System;
using MathEdit;
using MathEdit.Node;

using Garlanix.SciWriter_DocumentProperties;

namespace Garlanix.EditControl
{
    // ---------------------------------
    public class Event_ApplicationMode_EventArgs : EventArgs
    {
        /// <summary>
        /// Public fields that a handler reads directly; together they describe the mode, file name,
        /// math-image flag and encoding at the time of the event.
        /// </summary>
        public MathEdit.enumApplicationMode m_ApplicationMode;
        public string m_FileName = "";
        public bool m_MathImages = false;
        public string m_Encoding;

        public Event_ApplicationMode_EventArgs(MathEdit.enumApplicationMode applicationMode, string sFileName, bool bMathImages, string sEncoding)
        {
            m_ApplicationMode = applicationMode;
            m_FileName = sFileName;
            m_MathImages = bMathImages;
            m_Encoding = sEncoding;
        }
    }

    // ----------------------------------
    public class Event_UpdateToolbar_EventArgs : EventArgs
    {
        /// <summary>
        /// The font values are private, and of these only FontSize is exposed through a property.
        /// </summary>
        private string m_FontFamily = "";
        private bool m_FontFamily_Enable = false;
        private string m_FontSize = "";
        private bool m_FontSize_Enable = false;
        /// <summary>
        /// Public fields: the row node is passed in by reference, and the mode says which toolbar
        /// update is meant.
        /// </summary>
        public MathEdit.Node.CNode m_SelectedRowNode = null;
        /// <summary>
        /// Starts as set_FontFamily, but every construction overwrites it with the argument.
        /// </summary>
        public MathEdit.enum_UpdateToolbar_Mode m_UpdateToolbar_Mode = MathEdit.enum_UpdateToolbar_Mode.set_FontFamily;

        public Event_UpdateToolbar_EventArgs(MathEdit.enum_UpdateToolbar_Mode UpdateToolbar_Mode, string FontFamily, bool FontFamily_Enable, string FontSize, bool FontSize_Enable, CNode SelectedRowNode)
        {
            m_UpdateToolbar_Mode = UpdateToolbar_Mode;
            m_FontFamily = FontFamily;
            m_FontFamily_Enable = FontFamily_Enable;
            m_FontSize = FontSize;
            m_FontSize_Enable = FontSize_Enable;

            m_SelectedRowNode = SelectedRowNode;
        }

        public string FontSize
        {
            get 
            {
                return m_FontSize;
            }
        }
    }

    public class Event_UpdateTypeInfo_EventArgs : EventArgs
    {
        /// <summary>
        /// Public so a handler can read the text straight from the field.
        /// </summary>
        public string m_Text = "";

        public Event_UpdateTypeInfo_EventArgs(string text)
        {
            m_Text = text;
        }
    }

    public class Event_UpdateInfo_EventArgs : EventArgs
    {
        public string m_Text = "";

        public Event_UpdateInfo_EventArgs(string text)
        {
            m_Text = text;
        }
    }

    public class Event_HTML_InsertImage_EventArgs : EventArgs
    {
        /// <summary>
        /// An empty constructor; the event itself is the whole message, which holds for the other
        /// member-less argument classes below too.
        /// </summary>
        public Event_HTML_InsertImage_EventArgs()
        {
        }
    }

    public class Event_HTML_InsertTable_EventArgs : EventArgs
    {
        public Event_HTML_InsertTable_EventArgs()
        {
        }
    }

    public class Event_Reload_EventArgs : EventArgs
    {
        public Event_Reload_EventArgs()
        {
        }
    }

    public class Event_Load_EventArgs : EventArgs
    {
        public Event_Load_EventArgs()
        {
        }
    }

    public class Event_Save_EventArgs : EventArgs
    {
        public Event_Save_EventArgs()
        {
        }
    }

    public class Event_AfterDocumentSaved_EventArgs : EventArgs 
    {
        /// <summary>
        /// Set by the constructor; no member of this class returns it.
        /// </summary>
        private string m_File = "";

        public Event_AfterDocumentSaved_EventArgs(string file)
        {
            m_File = file;
        }
    }

    public class Event_DocumentStructure_EventArgs : EventArgs 
    {
        /// <summary>
        /// Holds the list reference that was passed in rather than a copy, so later changes to that
        /// list show through to handlers.
        /// </summary>
        public System.Collections.ArrayList m_StructureNodes = null;
        public MathEdit.Node.CNode m_RowNode = null;

        public Event_DocumentStructure_EventArgs(System.Collections.ArrayList StructureNodes, CNode rowNode)
        { 
            m_StructureNodes = StructureNodes;
            m_RowNode = rowNode;
        }
    }

    public class Event_OffsetX_Changed_EventArgs : EventArgs
    {
        /// <summary>
        /// The horizontal offset passed at construction, readable directly as a public field.
        /// </summary>
        public int m_OffsetX = 0;

        public Event_OffsetX_Changed_EventArgs(int OffsetX)
        {
            m_OffsetX = OffsetX;
        }
    }

    public class Event_LoadComplete_EventArgs : EventArgs
    {
        public Event_LoadComplete_EventArgs()
        {
        }
    }

    public class Event_TextWidthChanged_InDocumentProperties_EventArgs : EventArgs
    {
        public Event_TextWidthChanged_InDocumentProperties_EventArgs()
        {
        }
    }

    public class Event_RulerVisibilityChanged_InDocumentProperties_EventArgs : EventArgs
    {
        public Event_RulerVisibilityChanged_InDocumentProperties_EventArgs()
        {
        }
    }

    public class Event_ValidationError_EventArgs : EventArgs
    {
        /// <summary>
        /// Message, Line and Pos are set once by the constructor and read through the properties
        /// below.
        /// </summary>
        private string m_Message = "";
        private int m_Line = 0;
        private int m_Pos = 0;

        public Event_ValidationError_EventArgs(string message, int line, int pos)
        {
            m_Message = message;
            m_Line = line;
            m_Pos = pos;
        }

        public string Message
        {
            get
            {
                return m_Message;
            }
        }

        public int Pos
        {
            get
            {
                return m_Pos;
            }
        }

        public int Line
        {
            get
            {
                return m_Line;
            }
        }
    }

    /// <summary>
    /// Event OnSelectionChanged + EventArgs
    /// </summary>
    /// 
    public class Event_SelectionChanged_EventArgs : System.EventArgs
    {
        /// <summary>
        /// Starts as None. The constructor is protected internal, so only this assembly or derived
        /// classes can create these arguments.
        /// </summary>
        private enum_SelectionState m_SelectionState = enum_SelectionState.None;

        protected internal Event_SelectionChanged_EventArgs(enum_SelectionState SelectionState)
        {
            m_SelectionState = SelectionState;
        }

        public enum_SelectionState SelectionState
        {
            get
            {
                return m_SelectionState;
            }
        }
    }

    public class Event_DocumentProperties_Changed_EventArgs : EventArgs
    {
        /// <summary>
        /// Defaults to All, and the constructor argument replaces it.
        /// </summary>
        public enum_DocumentProperties_Changed m_Event = enum_DocumentProperties_Changed.All;

        public Event_DocumentProperties_Changed_EventArgs(enum_DocumentProperties_Changed Event)
        {
            m_Event = Event;
        }
    }

    public class Event_ShowPropertiesDialog_EventArgs : EventArgs
    {
        /// <summary>
        /// Set by the constructor; no member of this class returns it.
        /// </summary>
        private CNode m_Node = null;

        public Event_ShowPropertiesDialog_EventArgs(CNode node)
        {
            m_Node = node;
        }
    }

    public class Event_InsertLink_EventArgs : System.EventArgs
    {
        /// <summary>
        /// Both flags are set by the constructor and are not exposed by any member.
        /// </summary>
        private bool m_Anchor = false;
        private bool m_LinkToAnchor = false;

        public Event_InsertLink_EventArgs(bool bAnchor, bool bLinkToAnchor)
        {
            m_Anchor = bAnchor;
            m_LinkToAnchor = bLinkToAnchor;
        }
    }

    public class Event_InsertCrossReference_EventArgs : System.EventArgs
    {
        public Event_InsertCrossReference_EventArgs()
        {
        }
    }

    public class Event_UnsavedChanges_EventArgs : EventArgs
    {
        private bool m_UnsavedChanges = false;

        public Event_UnsavedChanges_EventArgs(bool UnsavedChanges)
        {
            m_UnsavedChanges = UnsavedChanges;
        }
    }

    public class Event_CaretChanged_EventArgs : EventArgs
    {
        /// <summary>
        /// The initial CCaret is replaced by the constructor argument, so a null argument leaves
        /// the field null.
        /// </summary>
        private CCaret m_Caret = new CCaret(0, 0, 1, 1);

        public Event_CaretChanged_EventArgs(CCaret caret)
        {
            m_Caret = caret        ;
        }
    }
	
	public class Event_SciWriterTrial_EventArgs : EventArgs
    {
        private int m_Nodes = 0;
        private int m_MaxNodes = 0;

        public Event_SciWriterTrial_EventArgs(int nodes, int maxNodes)
        {
        }
    }
}
