/*
 * Draws a borderless, topmost pop-up form that lists MenuItemS rows docked one above another. It
 * sizes itself from the widest measured text and the largest icon, and it closes on Escape or when
 * it loses activation. AddMenuItem grows the shared width and icon-size fields as items arrive, so
 * Show must run after the last AddMenuItem to size the form and re-height every row. Arrow keys
 * move the selection and Enter toggles the selected item's check. Each item's check change is
 * re-raised as CheckedChanged with the item attached.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Garlanix.ToolbarLib;

namespace Garlanix.Menu
{
	/// <summary>
	/// Summary description for ContextMenuS.
	/// </summary>
	internal class ContextMenuS : System.Windows.Forms.Form
	{
		private System.ComponentModel.Container components = null;

		private ImageList m_ImageList = null;
		private ToolBarRenderer m_ToolBarRenderer = null;
		
		//zum EventHandling
		internal MenuItemS m_SelectedItem = null;

		/// <summary>
		/// The icon cell starts at 20 by 20 and only grows, to an image's size plus 2, so small
		/// icons never shrink it.
		/// </summary>
		private int m_IconWidth = 20;
		private int m_IconHeight = 20;
		
		/// <summary>
		/// Widest text seen so far in pixels, with each measurement padded by 5; it stays 0 until
		/// an item is measured.
		/// </summary>
		private int m_MaxTextWidth = 0;

		/// <summary>
		/// Created once at construction for measuring item text. If creation fails it stays null,
		/// every later measurement throws inside AddMenuItem's catch, and the text width is left
		/// unchanged.
		/// </summary>
		private System.Drawing.Graphics m_Graphics = null;

		public ContextMenuS(ToolBarRenderer toolBarRenderer, ImageList imageList)
		{
			InitializeComponent();
			try
			{	m_Graphics = this.CreateGraphics();	}
			catch{}

			this.m_ImageList = imageList;
			this.m_ToolBarRenderer = toolBarRenderer;

			this.BackColor = Renderer.BackColor_LightLight;

			this.Deactivate +=new EventHandler(this.ContextMenu_Deactivate);
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.DoubleBuffer, true);
		} 

		// EventHandling

		public event Event_ItemCeckedChanged_EventHandler CheckedChanged;
		/// <summary>
		/// Setting deselects every other child row, then stores the value in finally so it is
		/// recorded even when a child cast throws and ends the loop early.
		/// </summary>
		internal MenuItemS SelectedItem
		{
			set
			{
				try
				{
					try
					{
						for(int i=0; i<this.Controls.Count; i++)
						{
							if((MenuItemS)(object)this.Controls[i] != value)
							{
								((MenuItemS)(object)this.Controls[i]).Selected = false;
							}
						}
					}
					catch{}
				}
				finally
				{
					this.m_SelectedItem = value;
				}
			}
			get
			{
				return this.m_SelectedItem;
			}
		}

		//AddMenuItem

		public void AddMenuItem(string text, int imageIndex, bool bChecked, Object tag)
		{
			try
			{
				int txt_size = 0;
				try
				{
					// The width is rounded to an int and padded by 5 px; e.g. a measured 61.4
					// gives 61 + 5 = 66.
					txt_size = Convert.ToInt32(this.m_Graphics.MeasureString(text, SystemInformation.MenuFont).Width)+5;
					if(txt_size > this.m_MaxTextWidth)
						this.m_MaxTextWidth = txt_size ;
				}
				catch{}

				int icon_size_width, icon_size_height;
				try
				{
					icon_size_width = 0;
					// An imageIndex outside the list, such as -1, throws here; the catch skips the
					// icon sizing and the item is still added.
					icon_size_width = this.m_ImageList.Images[imageIndex].Width + 2;
					if(icon_size_width > this.m_IconWidth)
						this.m_IconWidth = icon_size_width;
				
					icon_size_height = 0;
					icon_size_height = this.m_ImageList.Images[imageIndex].Height + 2;
					if(icon_size_height > this.m_IconHeight)
						this.m_IconHeight = icon_size_height;
				}
				catch{}

				MenuItemS item;
				// Row height is the system menu height plus 2 or the icon cell height, whichever
				// is larger; e.g. MenuHeight 18 and IconHeight 20 give max(20, 20) = 20.
				int itemheight = Math.Max(SystemInformation.MenuHeight+2, this.IconHeight);
				item = new MenuItemS(itemheight, this, text, imageIndex, bChecked, tag);
				item.Dock = System.Windows.Forms.DockStyle.Top;
				this.Controls.Add(item);
				// Each new row moves to child index 0. WinForms docks from the highest index
				// first, so rows appear top to bottom in the order they were added, and a lower
				// row has a smaller index.
				this.Controls.SetChildIndex(item, 0);
				item.CheckedChanged +=new Event_CeckedChanged_EventHandler(this.item_CheckedChanged);
			}
			catch{}
		}

		protected override bool ProcessDialogKey(Keys keyData)
		{
			try
			{
				// Up goes to the next higher child index, which is the row above. From the top
				// row, which has the highest index, it wraps to index 0, the bottom row.
				if(keyData == Keys.Up)
				{
					if(this.SelectedItem != null)
					{
						int idx = this.Controls.GetChildIndex(this.SelectedItem);
						if(idx < this.Controls.Count-1)
						{
							((MenuItemS)(object)this.Controls[idx + 1]).Selected = true;
						}
						else
						{
							((MenuItemS)(object)this.Controls[0]).Selected = true;
						}
					}
					else
					{
						((MenuItemS)(object)this.Controls[0]).Selected = true;
					}
				}
				else if(keyData == Keys.Down)
				{
					// Down mirrors Up, going to the lower index and wrapping from index 0 to the
					// last index. With no rows, the index throws and the catch ignores the key.
					if(this.SelectedItem != null)
					{
						int idx = this.Controls.GetChildIndex(this.SelectedItem);
						if(idx > 0)
						{
							((MenuItemS)(object)this.Controls[idx - 1]).Selected = true;
						}
						else
						{
							((MenuItemS)(object)this.Controls[this.Controls.Count - 1]).Selected = true;
						}
					}
					else
					{
						((MenuItemS)(object)this.Controls[this.Controls.Count - 1]).Selected = true;
					}
				}
				else if(keyData == Keys.Enter)
				{
					if(this.SelectedItem != null)
					{	
						this.SelectedItem.Checked = !this.SelectedItem.Checked;
					}
				}
				else if(keyData == Keys.Escape)
				{
					this.Close();
				}
			}
			catch{}
			// Every key is also passed to the base handling, after any menu action.
			return base.ProcessDialogKey (keyData);
		}

		public ToolBarRenderer Renderer
		{
			get{	return this.m_ToolBarRenderer;	}
		}
		internal ImageList ImageList
		{
			get{	return this.m_ImageList;	}
		}
		internal int IconWidth
		{
			get{	return this.m_IconWidth;	}
		}
		internal int IconHeight
		{
			get{	return this.m_IconHeight;	}
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(66, 78);
			this.ControlBox = false;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ContextMenuS";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.TopMost = true;
		}
		#endregion

		/// <summary>
		/// Sizing here uses the final IconHeight and text width, so it must follow all AddMenuItem
		/// calls.
		/// </summary>
		public void Show(System.Drawing.Point point)
		{
			try
			{
				int height = 0;
				int itemheight = 0;
				itemheight = Math.Max(SystemInformation.MenuHeight+2, this.IconHeight);
				height = this.Controls.Count * itemheight;
				// Adds the frame overhead so the client area holds exactly the rows; e.g. 3 rows
				// of 20 plus 6 px of frame give 66.
				height += this.Height-this.ClientRectangle.Height;

				int width = 0;
				// Width is one row height for the check column, plus the widest text, plus the
				// icon cell.
				width = itemheight + this.m_MaxTextWidth + this.IconWidth;

				this.SetBounds(point.X, point.Y, width, height);
				
				// Rows added before a larger icon raised IconHeight are still shorter, so every
				// row is set to the final height here.
				for(int i=0; i<this.Controls.Count; i++)
				{
					try
					{
						MenuItemS mis = null;
						mis = (MenuItemS)(Object)this.Controls[i];
						if(mis != null && mis.Height != itemheight)
							mis.Size = new System.Drawing.Size(mis.Width, itemheight);
					}
					catch{}
				}

				// Clamps the position into the primary screen's working area. The upper limits are
				// applied last, so they win when the menu is larger than that area.
				point.X = Math.Max(point.X, Screen.PrimaryScreen.WorkingArea.Left);
				point.Y = Math.Max(point.Y, Screen.PrimaryScreen.WorkingArea.Top);
				point.Y = Math.Min(point.Y, Screen.PrimaryScreen.WorkingArea.Height - this.Height);
				point.X = Math.Min(point.X, Screen.PrimaryScreen.WorkingArea.Width - this.Width);
				this.Location = point;
			}
			catch{}

			//zur Anzeige bringen
			try
			{	this.Show();
			}
			catch{}
		}

		/// <summary>
		/// Clicking elsewhere deactivates the form, and that closes the menu.
		/// </summary>
		private void ContextMenu_Deactivate(object sender, System.EventArgs e)
		{	this.Close();
		}

		//Overrides
		protected override void OnPaintBackground(PaintEventArgs pevent)
		{	base.OnPaintBackground(pevent);
		}

		//eventhandler
		private void item_CheckedChanged(object sender, Event_CheckedChanged_EventArgs e)
		{
			// Re-raises the item's check change with the item attached. With no subscriber, the
			// event call throws and the catch drops it.
			try
			{	this.CheckedChanged(this, new Event_ItemCheckedChanged_EventArgs(e.Checked, (MenuItemS)sender));	}
			catch{}
		}

		public event Event_Closing_EventHandler OnClosing;
	}
}
