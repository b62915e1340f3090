/*
 * Declares the handler signatures of the editor's events, each taking the sender and its own
 * EventArgs type, so subscribers receive typed data without casting.
 */
using System;

namespace MathEdit
{
	public delegate void ValidationError_EventHandler(Object sender, ValidationError_EventArgs e);
	public delegate void UpdateInfo_EventHandler(Object sender, UpdateInfo_EventArgs e);
	public delegate void DocumentStructure_EventHandler(Object sender, DocumentStructure_EventArgs e);
	public delegate void ApplicationMode_EventHandler(Object sender, ApplicationMode_EventArgs e);
	public delegate void UpdateToolbar_EventHandler(Object sender, UpdateToolbar_EventArgs e);
	public delegate void UpdateTypeInfo_EventHandler(Object sender, UpdateTypeInfo_EventArgs e);
	public delegate void AfterInsert_EventHandler(Object sender, AfterInsert_EventArgs e);
	public delegate void UnsavedChanges_EventHandler(Object sender, UnsavedChanges_EventArgs e);
}
