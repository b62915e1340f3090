/*
 * Carries the new checked state and its MenuItemS when ContextMenuS re-raises an item's check
 * change; both values are fixed at construction.
 */
using System;
using System.Windows.Forms;

namespace Garlanix.Menu
{
	#region ContextMenu_Events

	internal class Event_ItemCheckedChanged_EventArgs : EventArgs
	{
		public Event_ItemCheckedChanged_EventArgs(bool bChecked, MenuItemS menuItem)
		{
			this.m_Item = menuItem;
			this.m_Checked = bChecked;
		}
		private bool m_Checked = false;
		private MenuItemS m_Item = null;
		public bool Checked
		{	get{	return this.m_Checked;	}
		}
		public MenuItemS MenuItem
		{	get{	return this.m_Item;	}
		}
	}
	#endregion
}
