/*
 * Delegate types for toolbar events; most pass a plain EventArgs, while button clicks and sub-item
 * editing carry their own argument types.
 */
using System;
namespace Garlanix.ToolbarLib
{
	delegate void AddRemoveButtonsDesignTimeEventHandler(object sender, EventArgs e);

	/// <summary>
	/// Design-time clicks pass Windows Forms mouse arguments instead.
	/// </summary>
	delegate void ButtonClickDesignTimeEventHandler(object sender, System.Windows.Forms.MouseEventArgs e);

	delegate void ButtonClickEventHandler(object sender, ToolBarItemEventArgs e);

	delegate void LayoutChangedEventHandler(object sender, System.EventArgs e);

	delegate void ReturnFocusEventHandler (object sender, EventArgs e);

	delegate void SubItemEndEditingEventHandler(object sender,SubItemEndEditingEventArgs e);

	delegate void SubItemEventHandler(object sender, SubItemEventArgs e);
}
