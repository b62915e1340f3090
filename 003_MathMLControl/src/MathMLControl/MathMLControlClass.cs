/*
 * Declares the public delegate signatures for the MathML control's events, each taking the sender
 * and a specific argument type.
 */
using System;
using System.Windows.Forms;

namespace MathMLControl
{
	public delegate void MC_EventHandler_OnEditorGotFocus(object sender, EventArgs e);
	public delegate void MC_EventHandler_OnSelectionChanged(object sender, MC_SelectionChangedEventArgs e);
	public delegate void MC_EventHandler_OnValidationError(object sender, MC_ValidationErrorEventArgs e);

	public delegate void MC_EventHandler_OnContextMenu(object sender, MC_ContextMenuEventArgs e);

	/// <summary>
	/// Undo and redo availability use separate delegates, so each can be subscribed to on its own.
	/// </summary>
	public delegate void MC_EventHandler_OnCanUndoChanged(object sender, MC_CanUndoChangedEventArgs e);
	public delegate void MC_EventHandler_OnCanRedoChanged(object sender, MC_CanRedoChangedEventArgs e);

	public delegate void MC_EventHandler_OnFileNameChanged(object sender, MC_FileNameChangedEventArgs e);

}
