/*
 * Draws and handles one owner-painted entry of a custom context menu: a square gradient stripe
 * that can hold a check mark, an icon column, and the item text, all colored by the owning menu's
 * renderer. Hovering sets Selected, which repaints the item and reports it to the owning menu as
 * its selected item. A left mouse-up toggles Checked, which raises CheckedChanged with the new
 * state and repaints. Each paint rereads the owning menu's icon width, image list and renderer, so
 * the menu passed to the constructor must be usable before the item is shown.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Garlanix.Menu
{
	internal class MenuItemS : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Filled from the owning menu's image list on the first paint that finds a valid index,
		/// then reused on later paints.
		/// </summary>
		private System.Drawing.Image	m_Image = null;
		private ContextMenuS	m_ContextMenu = null;

		private System.ComponentModel.Container components = null;
		private bool	m_Selected = false;
		/// <summary>
		/// Size of a single "T" in the menu font, remeasured on every paint; only the height is
		/// used, for vertical centering.
		/// </summary>
		private int     m_TextHeight = 0;
		private int		m_TextWidth = 0;

		private bool m_Checked = false;

		private Event_CeckedChanged_EventHandler	m_EventCheckedChanged;

		public event Event_CeckedChanged_EventHandler CheckedChanged
		{
			// Synchronized accessors lock on this instance, so concurrent subscribe and
			// unsubscribe calls do not interleave.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_EventCheckedChanged += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_EventCheckedChanged -= value;
			}
		}

		private string m_Text = "";
		public MenuItemS(int height, ContextMenuS contextMenu, string text, int imageIndex, bool bChecked, object tag)
		{
			InitializeComponent();
			m_ImageIndex = imageIndex;
			m_Text = text;
			this.Height = height;
			this.m_ContextMenu = contextMenu;
			m_Checked = bChecked;
			this.Tag = tag;
			// With user painting, painting only in WM_PAINT and double buffering, OnPaint draws
			// the whole item and the background erase is skipped.
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
		}

		#region ControlProperties

		/// <summary>
		/// The check column is as wide as the item is high, so the check area is square.
		/// </summary>
		private int CheckBoxStripe
		{
			get
			{
				return this.Height;
			}
		}

		internal bool Selected
		{
			get
			{
				return m_Selected;
			}
			set
			{
				try
				{
					bool bChanged = false;
					if (value != m_Selected)
					{
						bChanged = true;
					}
					m_Selected = value;

					// Repaint only on a real change, so repeated enter or leave events with the
					// same value cause no redraw.
					if (bChanged) Invalidate();

					// Only selection is pushed to the owning menu; deselecting leaves the menu's
					// SelectedItem unchanged.
					if (m_Selected) m_ContextMenu.SelectedItem = this;
				}
				catch {}
			}
		}

		#endregion

		#region Cleanup

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				try
				{
					m_Image.Dispose();
				}
				catch {}

				if(components != null)
				{
					components.Dispose();
				}

			}
			base.Dispose( disposing );
		}

		#endregion

		private void InitializeComponent()
		{
			// 
			// MenuItemS
			// 
			this.Name = "MenuItemS";
			this.Size = new System.Drawing.Size(48, 24);
		}

		#region Events
		protected override void OnMouseEnter(EventArgs e)
		{
			Selected = true;
			base.OnMouseEnter(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			Selected = false;
			base.OnMouseLeave (e);
		}

		#endregion

		#region paint
		public bool Checked
		{
			get
			{
				return m_Checked;
			}

			set
			{
				try
				{
					bool bChanged = false;
					if (value != m_Checked)
					{
						bChanged = true;
					}
					m_Checked = value;
					if (bChanged)
					{
						//Invoke event
						try
						{
							// This inner try keeps an absent or failing handler from skipping the
							// Invalidate below.
							m_EventCheckedChanged(this, new Event_CheckedChanged_EventArgs(m_Checked));
							
						}
						catch {}
						
						Invalidate();
					}
				}
				catch {}
			}
		}

		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			try
			{
				// Drawing order matters: the column backgrounds go first, the hover highlight then
				// covers the whole clip, and text, check box and icon are drawn on top.
				Rectangle r = new Rectangle(e.ClipRectangle.X, e.ClipRectangle.Y, CheckBoxStripe, e.ClipRectangle.Height);
				Brush brush = new LinearGradientBrush(r, m_ContextMenu.Renderer.BackColor_LightLight, m_ContextMenu.Renderer.BackColor_Light, 0.0F, false);
				e.Graphics.FillRectangle(brush, r);

				Rectangle r1 = new Rectangle(e.ClipRectangle.X + CheckBoxStripe, e.ClipRectangle.Y, m_ContextMenu.IconWidth, e.ClipRectangle.Height);
				Brush brush1 = new SolidBrush(m_ContextMenu.Renderer.BackColor_Light);
				e.Graphics.FillRectangle(brush1, r1);

				if (m_Selected)
				{
					e.Graphics.FillRectangle(m_ContextMenu.Renderer.Button_BackBrush_Hover, e.ClipRectangle);
					e.Graphics.DrawRectangle(m_ContextMenu.Renderer.Button_BorderPen, e.ClipRectangle.X, e.ClipRectangle.Y, e.ClipRectangle.Width-1, e.ClipRectangle.Height-1);
				}

				//Draw the text
				SizeF fsize = e.Graphics.MeasureString("T", SystemInformation.MenuFont);
				m_TextHeight = Convert.ToInt32(fsize.Height);
				m_TextWidth = Convert.ToInt32(fsize.Width);
				int deltaY = 0;
				// For example, a clip height of 24 and a text height of 16 give deltaY = 4; text
				// taller than the clip starts at 0.
				if (m_TextHeight < e.ClipRectangle.Height)
				{
					deltaY = ((e.ClipRectangle.Height - m_TextHeight) / 2);
				}
				
				// Text starts 5 pixels to the right of the check and icon columns.
				Rectangle r2 = new Rectangle(CheckBoxStripe + m_ContextMenu.IconWidth + 5, deltaY, (e.ClipRectangle.Width - CheckBoxStripe), e.ClipRectangle.Height);
				e.Graphics.DrawString(m_Text, SystemInformation.MenuFont, new SolidBrush(SystemColors.MenuText), r2, StringFormat.GenericTypographic);

				if (Checked)
				{
					//Draw a high light but active
					int offsetMarginTop = 0;
					try
					{
						offsetMarginTop = 1;
					}
					catch {}
					
					int offsetMarginLeft = 0;
					try
					{
						offsetMarginLeft = 1;
					}
					catch {}
					
					// The check box is a (Height-3)-pixel square at (1,1), drawn with the
					// mouse-down brush while the item is also hovered.
					if (m_Selected)
					{
						e.Graphics.FillRectangle(m_ContextMenu.Renderer.Button_BackBrush_MouseDown, offsetMarginLeft, offsetMarginTop, Height-3, Height-3);
					}
					else
					{
						e.Graphics.FillRectangle(m_ContextMenu.Renderer.Button_BackBrush_Checked, offsetMarginLeft, offsetMarginTop, Height - 3, Height -3);
					}
					e.Graphics.DrawRectangle(m_ContextMenu.Renderer.Button_BorderPen, offsetMarginLeft, offsetMarginTop, Height - 3, Height -3);
					//draw the check icon
					Pen p = new Pen(System.Drawing.Brushes.Black, 1);
					
					int offsetLeft = 0;
					try
					{
						// These offsets center a 9x7 tick in the box; with Height 24, offsetLeft =
						// (24-3-9)/2 = 6 and offsetTop = (24-3-7)/2 = 7.
						offsetLeft = ((Height - 3 - 9) / 2);
					}
					catch {}
					int offsetTop = 0;
					try
					{
						offsetTop = ((Height - 3 - 7) / 2);
					}
					catch {}

					// Two parallel two-segment strokes, one pixel apart vertically, form a tick
					// two pixels thick; with Height 24 the first runs from (7,11) to (10,14) to
					// (16,8).
					e.Graphics.DrawLine(p, offsetMarginLeft + offsetLeft, offsetMarginTop + offsetTop + 3, offsetMarginLeft + offsetLeft + 3, offsetMarginTop + offsetTop + 6);
					e.Graphics.DrawLine(p, offsetMarginLeft + offsetLeft + 3, offsetMarginTop + offsetTop + 6, offsetMarginLeft + offsetLeft + 3 + 6, offsetMarginTop + offsetTop + 0);
					e.Graphics.DrawLine(p, offsetMarginLeft + offsetLeft, offsetMarginTop + offsetTop + 4, offsetMarginLeft + offsetLeft + 3, offsetMarginTop + offsetTop + 7);
					e.Graphics.DrawLine(p, offsetMarginLeft + offsetLeft + 3, offsetMarginTop + offsetTop + 7, offsetMarginLeft + offsetLeft + 3 + 6, offsetMarginTop + offsetTop + 1);
				}
				
				//Draw icon
				if ((m_ContextMenu.ImageList != null) && (m_ImageIndex < m_ContextMenu.ImageList.Images.Count))
				{
					if (m_Image == null)
					{
						m_Image = m_ContextMenu.ImageList.Images[m_ImageIndex];
					}
					if (m_Image != null)
					{
						int offsetX = 0;
						try
						{
							// This centers the image in the icon column; with Height 24, IconWidth
							// 20 and a 16-pixel image, offsetX = 24 + 2 = 26.
							offsetX = CheckBoxStripe + ((m_ContextMenu.IconWidth - m_Image.Width) / 2);
						}
						catch {}
						
						int offsetY = 0;
						try
						{
							offsetY = ((e.ClipRectangle.Height - m_Image.Height) / 2);
						}
						catch {}
						e.Graphics.DrawImage(m_Image, offsetX, offsetY);
					}
				}
			}
			catch {}
			base.OnPaint(e);
		}

		private int m_ImageIndex = 0;

		public string Text
		{
			get
			{
				return m_Text;
			}
			set
			{
				m_Text = value;
			}
		}


		/// <summary>
		/// Not calling base.OnClick means Click handlers on this item are never raised; toggling is
		/// done in OnMouseUp instead.
		/// </summary>
		protected override void OnClick(EventArgs e)
		{
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				// The flip goes through the Checked setter, so CheckedChanged fires and the item
				// repaints.
				Checked = !Checked;
			}
			base.OnMouseUp(e);
		}
		#endregion
	}

	//Arguments passed on by Event
	internal class Event_CheckedChanged_EventArgs: System.EventArgs
	{
		private bool m_Checked = false;

		/// <summary>
		/// Holds the value Checked has after the change.
		/// </summary>
		public Event_CheckedChanged_EventArgs(bool bChecked)
		{
			m_Checked = bChecked;
		}

		public bool Checked
		{
			get
			{
				return m_Checked;
			}
		}

	}
}
