/*
 * Event argument types that each carry a fixed set of values from the code raising an event to its
 * handlers. Each constructor only assigns its parameters to fields, with no checks or conversions,
 * so a null or empty argument reaches handlers unchanged. ApplicationMode, UpdateToolbar,
 * UpdateTypeInfo, UpdateInfo and DocumentStructure expose public fields that any handler can
 * overwrite. AfterInsert, UnsavedChanges and ValidationError keep private fields behind read-only
 * properties, so their values stay fixed once constructed.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;

namespace MathEdit
{
	public class ApplicationMode_EventArgs : System.EventArgs
	{
		public enumApplicationMode m_ApplicationMode;
        public string m_Encoding;
		public string m_FileName = "";
		public bool m_MathImages = false;
        public ApplicationMode_EventArgs(enumApplicationMode applicationMode, string sFileName, bool bMathImages, string sEncoding)
		{
			m_ApplicationMode = applicationMode;
            // This overwrites the empty-string default, so m_FileName ends up null whenever
            // sFileName is null.
            m_FileName = sFileName;
            m_MathImages = bMathImages;
            m_Encoding = sEncoding;
        }
		}
	public class UpdateToolbar_EventArgs : System.EventArgs
	{
		public string m_FontFamily = "";
		public bool	  m_FontFamily_Enable = false;
        public string m_FontSize = "";
        public bool m_FontSize_Enable = false;
		public MathEdit.Node.CNode m_SelectedRowNode = null;
		public enum_UpdateToolbar_Mode m_UpdateToolbar_Mode = enum_UpdateToolbar_Mode.set_FontFamily;

		public UpdateToolbar_EventArgs(
			MathEdit.enum_UpdateToolbar_Mode UpdateToolbar_Mode, 
			string FontFamily,
			bool   FontFamily_Enable,
		    string FontSize,
			bool   FontSize_Enable,
			MathEdit.Node.CNode SelectedRowNode
			)
		{
			// The only constructor replaces every field default, including the set_FontFamily
			// mode, so those initializers are never seen by handlers.
			m_UpdateToolbar_Mode = UpdateToolbar_Mode;
			m_FontFamily = FontFamily;
			m_FontFamily_Enable = FontFamily_Enable;
			m_FontSize = FontSize;
			m_FontSize_Enable = FontSize_Enable;
			m_SelectedRowNode = SelectedRowNode;
		}
		}
	public class UpdateTypeInfo_EventArgs : System.EventArgs
	{
		public string m_Text = "";

		public UpdateTypeInfo_EventArgs(string text)
		{
			m_Text = text;
		}
		}
	public class UpdateInfo_EventArgs : System.EventArgs
	{
		public string m_Text = "";

		public UpdateInfo_EventArgs(string text)
		{
			m_Text = text;
		}
	}
	public class AfterInsert_EventArgs : System.EventArgs
	{
		/// <summary>
		/// Unspecified is only the initializer; the constructor always overwrites it with the
		/// caller's value.
		/// </summary>
		private enumInsertMethod	m_InsertMethod = enumInsertMethod.Unspecified;

		public AfterInsert_EventArgs(MathEdit.enumInsertMethod insertMethod)
		{
			m_InsertMethod = insertMethod;
		}

		public MathEdit.enumInsertMethod InsertMethod
		{
			get
			{
				return m_InsertMethod;
			}
		}
	}
	public class DocumentStructure_EventArgs : System.EventArgs
	{
		/// <summary>
		/// Holds the caller's ArrayList reference rather than a copy, so later changes to that list
		/// are visible to handlers.
		/// </summary>
		public ArrayList m_StructureNodes = null;
		public MathEdit.Node.CNode		m_RowNode = null;

		public DocumentStructure_EventArgs(ArrayList StructureNodes, MathEdit.Node.CNode rowNode)
		{
			m_StructureNodes = StructureNodes;
			m_RowNode = rowNode;
		}
	}
	public class UnsavedChanges_EventArgs : System.EventArgs
	{
		private bool m_UnsavedChanges = false;

		public UnsavedChanges_EventArgs(bool bUnsavedChanges)
		{
			m_UnsavedChanges = bUnsavedChanges;
		}
		public bool UnsavedChanges
		{
			get
			{
				return m_UnsavedChanges;
			}
		}
	}
	public class ValidationError_EventArgs : System.EventArgs
	{
		/// <summary>
		/// Line and position are stored exactly as given; no range or base is enforced, so zero or
		/// negative values pass through.
		/// </summary>
		private int		m_Line		= 0;
		private int		m_Pos		= 0;
		private	string	m_Error		= "";
		private string	m_FileName  = "";

		public ValidationError_EventArgs(string sError, string sFileName, int nLine, int nPos)
		{
			m_Error		= sError;
			m_FileName	= sFileName;
			m_Line		= nLine;
			m_Pos		= nPos;
		}
		public string FileName
		{
			get
			{
				return m_FileName;
			}
		}
		public string Message
		{
			get
			{
				return m_Error;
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
}
