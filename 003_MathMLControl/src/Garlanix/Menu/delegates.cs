using System;

namespace Garlanix.Menu
{
	/// <summary>
	///	Delegate declaration for the CheckedChanged event.
	/// </summary>
	delegate void Event_CeckedChanged_EventHandler(object sender, Event_CheckedChanged_EventArgs e);
	/// <summary>
	///	Delegate declaration for the Closing event.
	/// </summary>
	delegate void Event_Closing_EventHandler (object sender, EventArgs e);
	/// <summary>
	///	Delegate declaration for the ItemCheckedChanged event.
	/// </summary>
	delegate void Event_ItemCeckedChanged_EventHandler (object sender, Event_ItemCheckedChanged_EventArgs e);
}
