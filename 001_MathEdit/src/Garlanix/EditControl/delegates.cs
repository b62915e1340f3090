/*
 * Declares the handler signatures for the edit control's events and two of their argument classes.
 * Each handler takes the sender and an EventArgs subclass. The two argument classes shown here
 * carry no data, so for those events a handler learns only that the event happened and who raised
 * it.
 */
using System;

namespace Garlanix.EditControl
{
	/// <summary>
	/// Every delegate here returns void, so a raiser gets nothing back from its handlers except
	/// through the args object it passes.
	/// </summary>
	public delegate void Event_DocumentProperties_Changed_EventHandler(Object sender, Event_DocumentProperties_Changed_EventArgs e);
	public delegate void Event_UpdateInfo_EventHandler(Object sender, Event_UpdateInfo_EventArgs e);
	public delegate void Event_LoadComplete_EventHandler(Object sender, Event_LoadComplete_EventArgs e);
	public delegate void Event_TextWidthChanged_InDocumentProperties_EventHandler(Object sender, Event_TextWidthChanged_InDocumentProperties_EventArgs e);
	public delegate void Event_RulerVisibilityChanged_InDocumentProperties_EventHandler(Object sender, Event_RulerVisibilityChanged_InDocumentProperties_EventArgs e);
	public delegate void Event_Reload_EventHandler(Object sender, Event_Reload_EventArgs e);
	public delegate void Event_AfterDocumentSaved_EventHandler(Object sender, Event_AfterDocumentSaved_EventArgs e);
	public delegate void Event_UnsavedChanges_EventHandler(Object sender, Event_UnsavedChanges_EventArgs e);
	public delegate void Event_DocumentStructure_EventHandler(Object sender, Event_DocumentStructure_EventArgs e);
	public delegate void Event_HTML_InsertImage_EventHandler(Object sender, Event_HTML_InsertImage_EventArgs e);
	public delegate void Event_ShowPropertiesDialog_EventHandler(Object sender, Event_ShowPropertiesDialog_EventArgs e);
	public delegate void Event_SciWriterTrial_EventHandler(Object sender, Event_SciWriterTrial_EventArgs e);
	public delegate void Event_UpdateToolbar_EventHandler(Object sender, Event_UpdateToolbar_EventArgs e);
	public delegate void Event_UpdateTypeInfo_EventHandler(Object sender, Event_UpdateTypeInfo_EventArgs e);
	public delegate void Event_CaretChanged_EventHandler(Object sender, Event_CaretChanged_EventArgs e);
	public delegate void Event_SelectionChanged_EventHandler(Object sender, Event_SelectionChanged_EventArgs e);
	public delegate void Event_DragDrop_EventHandler(Object sender, Event_DragDrop_EventArgs e);
	public delegate void Event_ShowAboutDialog_EventHandler(Object sender, Event_ShowAboutDialog_EventArgs e);
	public delegate void Event_OffsetX_Changed_EventHandler(Object sender, Event_OffsetX_Changed_EventArgs e);
	public delegate void Event_Load_EventHandler(Object sender, Event_Load_EventArgs e);
	public delegate void Event_Save_EventHandler(Object sender, Event_Save_EventArgs e);
	public delegate void Event_UpdateScriptLevel_EventHandler(Object sender, Event_UpdateScriptLevel_EventArgs e);
	/// <summary>
	/// Unlike the others, this name has no _EventHandler suffix, so subscribers must use it exactly
	/// as it stands.
	/// </summary>
	public delegate void Event_ValidationError(Object sender, Event_ValidationError_EventArgs e);

	/// <summary>
	/// Has no fields or properties, so a raiser passes a new instance and handlers can read nothing
	/// from it.
	/// </summary>
	public class Event_ShowAboutDialog_EventArgs : EventArgs
	{
		public Event_ShowAboutDialog_EventArgs()
		{
		}
	}

	/// <summary>
	/// Also empty, so it only signals that the event happened.
	/// </summary>
	public class Event_UpdateScriptLevel_EventArgs : EventArgs
	{
		public Event_UpdateScriptLevel_EventArgs()
		{
		}
	}
}
