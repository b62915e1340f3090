/*
 * Owner-draws a Windows Forms menu item with an icon stripe, an icon or checkmark, a label and
 * right-aligned shortcut text, using brushes, colours and the check icon of a shared
 * ToolBarRenderer. OnMeasureItem runs first: it builds the shortcut label from Shortcut, sizes the
 * item and stores the height that icon and checkmark placement later depend on. OnDrawItem then
 * paints the background, then the icon or checkmark, then the separator or text. Exceptions while
 * measuring or drawing are caught and dropped, so a failing step leaves its part unpainted.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Garlanix.MCoreLib;

namespace Garlanix.EditControl
{
	internal class RichMenuItem : MenuItem
	{
		/// <summary>
		/// Set by OnMeasureItem and 0 until then; icon and checkmark are centred against it, not
		/// against the draw bounds.
		/// </summary>
		private int        m_ItemHeight;
		/// <summary>
		/// A 16 pixel icon in a 24 pixel stripe sits (24-16)/2 = 4 pixels in from the item's left
		/// edge.
		/// </summary>
		private static int BITMAP_SIZE = 16;
		private static int STRIPE_WIDTH = 24;

		private object  m_Tag = null;
		/// <summary>
		/// OnMeasureItem overwrites this whenever Shortcut is set, so ShortcutText only shows on
		/// items without a Shortcut.
		/// </summary>
		private string m_Shortcuttext = "";
		private Image  m_Icon = null;

		private ToolBarRenderer m_Renderer = null;

		public RichMenuItem(ToolBarRenderer renderer) : base()
		{
			this.Checked = false;
			m_Renderer = renderer;
			// Without OwnerDraw, OnMeasureItem and OnDrawItem are not raised and none of the
			// painting below runs.
			OwnerDraw = true;
		}

		public Image Icon
		{
			set
			{
				m_Icon = value;
			}

			get
			{
				return m_Icon;
			}
		}

		public string ShortcutText
		{
			set
			{
				m_Shortcuttext = value;
			}
		}

		private ToolBarRenderer Renderer
		{
			get
			{
				return m_Renderer;
			}
		}

		protected override void OnMeasureItem(MeasureItemEventArgs e)
		{
			base.OnMeasureItem (e);
			try
			{
				if (this.Shortcut != Shortcut.None)
				{
					string stext = "";
					int ikey = (int)this.Shortcut;
					// Masking with 0xff keeps the key code and drops the modifier bits.
					int mod = (int)(ikey & 0xff);
					
					// These masks are the Keys.Control, Keys.Shift and Keys.Alt bits, appended as
					// Ctrl, Shift, Alt.
					if ((131072 & ikey) > 0)
					{
						stext += "Ctrl+";
					}
					
					if ((65536 & ikey) > 0)
					{
						stext += "Shift+";
					}
					if ((262144 & ikey) > 0)
					{
						stext += "Alt+";
					}

					// Key codes 112 to 123 are F1 to F12: Ctrl+F5 has key code 116 and yields
					// "Ctrl+F5". Other keys except Del show as the character with that code.
					if (mod >= 112 && mod <= 123)
					{
						stext += "F" + (mod - 112 + 1).ToString();
					}
					else if (this.Shortcut == Shortcut.Del)
					{
						stext += "Del";
					}
					else
					{
						stext += (char)mod;
					}
					m_Shortcuttext = stext;
				}
			
				
				if (Text == "-")
				{
					e.ItemHeight = 8;
					e.ItemWidth = 4;
					return;
				}
				
				// Items whose parent is the main menu sit in the menu bar and are measured and
				// drawn without the shortcut.
				bool top_level = (Parent == Parent.GetMainMenu());
				string sshortcut = m_Shortcuttext;
				if (top_level)
				{
					sshortcut = "";
				}
				int item_width_in_pixels = (int)(e.Graphics.MeasureString(this.Text + sshortcut, SystemInformation.MenuFont).Width);
				int dy = 0;

				// Height is at least BITMAP_SIZE+6 = 22, so a system menu height of 19 becomes 22.
				e.ItemHeight = Math.Max(SystemInformation.MenuHeight + dy, BITMAP_SIZE+6);
				if (top_level)
				{
					e.ItemWidth = item_width_in_pixels-5;
				}
				else
				{
					// Dropdown items get 50 pixels beyond the measured text, at least 160: text
					// measuring 200 gives 250.
					e.ItemWidth = Math.Max(160, item_width_in_pixels + 50);
				}

				m_ItemHeight = e.ItemHeight;
			}catch{}
		}  

		protected override void OnDrawItem (DrawItemEventArgs e)
		{
			base.OnDrawItem (e);
			try
			{
				Graphics g = e.Graphics;
				Rectangle r = e.Bounds;

				bool selected = ((e.State & DrawItemState.Selected) > 0);
				bool top_level = (Parent == Parent.GetMainMenu());
				bool hasicon = (Icon != null);
				bool enabled = Enabled;
		
				DrawBackground(g, r, e.State, top_level, hasicon, enabled);
				// An icon takes precedence, so a checked item with an icon shows no checkmark.
				if (hasicon)
				{
					DrawIcon(g, Icon, r, selected, Enabled, Checked);
				}
				else if (Checked)
				{
					DrawCheckmark(g, r, selected);
				}
				if (Text == "-")
				{
					DrawSeparator(g, r);
				}
				else
				{
					DrawMenuText(g, r, Text, m_Shortcuttext, Enabled, top_level, e.State);
				}
			}catch{}
		}

		private void DrawCheckmark (Graphics g, Rectangle bounds, bool selected)
		{
			int left = bounds.Left + ((STRIPE_WIDTH - BITMAP_SIZE) / 2);
			int top = bounds.Top + (m_ItemHeight - BITMAP_SIZE) / 2;
			g.FillRectangle(Renderer.Menu_BackBrush_Checked, left - (2), top - 2, BITMAP_SIZE + 3, BITMAP_SIZE+3);
			if (Renderer.CeckIcon != null)
			{
				int diffborder = 0;
				int difftop = 0;
				// Narrower icons go at the slot corner; otherwise the offset is (16 - width)/2,
				// zero for a 16 wide icon and negative for wider ones.
				if (Renderer.CeckIcon.Width < BITMAP_SIZE)
				{
					g.DrawIcon(Renderer.CeckIcon, left, top);
				}
				else
				{
					diffborder = (BITMAP_SIZE-Renderer.CeckIcon.Width)/2;
					difftop = (BITMAP_SIZE-Renderer.CeckIcon.Width)/2;
					g.DrawIcon(Renderer.CeckIcon, left+(diffborder), top+(difftop));
				}
			}
			else
			{
				ControlPaint.DrawMenuGlyph(g, new Rectangle(left, top, BITMAP_SIZE, BITMAP_SIZE), MenuGlyph.Checkmark);
			}
			g.DrawRectangle(Renderer.Button_BorderPen, left - (2), top - 2, BITMAP_SIZE + 3, BITMAP_SIZE+3);
		}

		private void DrawIcon (Graphics g, Image icon, Rectangle bounds, bool selected, bool enabled, bool ischecked)
		{
			try
			{
				int left = bounds.Left + ((STRIPE_WIDTH - BITMAP_SIZE) / 2);
				int top = bounds.Top + (m_ItemHeight - BITMAP_SIZE) / 2;
				if (enabled)
				{
					// Enabled icons are scaled to 16 by 16; disabled ones are drawn at their own
					// size through ControlPaint.
					g.DrawImage(icon, left-2, top-1, BITMAP_SIZE, BITMAP_SIZE);
				}
				else
				{
					ControlPaint.DrawImageDisabled (g, icon, left+(1), top, SystemColors.HighlightText);
				}
			}catch{}
		}

		private void DrawSeparator (Graphics g, Rectangle bounds)
		{
			try
			{
				int middle = bounds.Y + bounds.Height / 2;
		
				g.DrawLine (new Pen(SystemColors.ControlDark), bounds.X + STRIPE_WIDTH + 5, middle, bounds.X + bounds.Width -2, middle);
			}catch{}
		}

		private void DrawBackground (Graphics g, Rectangle bounds, DrawItemState state, bool toplevel, bool hasicon, bool enabled)
		{
			try
			{
				bool selected = (state & DrawItemState.Selected) > 0;

				Rectangle rLeft = new Rectangle(bounds.Left,bounds.Top,STRIPE_WIDTH+5,bounds.Height);
				Rectangle stripe = new Rectangle(bounds.Left, bounds.Top, STRIPE_WIDTH, bounds.Height);
				Brush backBrush = new LinearGradientBrush(rLeft,
					Renderer.BackColor_LightLight,
					Renderer.BackColor_Light,(float)0,false);
				g.FillRectangle(backBrush, stripe);   // The icon stripe
				if( selected || (state & DrawItemState.HotLight) > 0 )	// The selected item
				{
					// A selected menu bar item gets a flat border on left, top and right, open
					// toward the dropdown below.
					if (toplevel && selected == true)
					{
						bounds.Inflate(-1, 0);
						ControlPaint.DrawBorder3D(g, bounds.Left, bounds.Top, bounds.Width, bounds.Height, Border3DStyle.Flat, Border3DSide.Left | Border3DSide.Top | Border3DSide.Right);
					}
					else if (enabled)
					{
						g.FillRectangle(Renderer.Button_BackBrush_Hover, bounds);
						g.DrawRectangle(Renderer.Button_BorderPen, bounds.X, bounds.Y, bounds.Width-1, bounds.Height - 1);
					}
					else
					{
						// Disabled highlighted items get no hover fill, only the plain background
						// right of the stripe.
						bounds.X += STRIPE_WIDTH;
						bounds.Width -= STRIPE_WIDTH;

						g.FillRectangle(new SolidBrush(Renderer.BackColor_LightLight), bounds);
					}
				}
				else if (!toplevel)
				{
					bounds.X += STRIPE_WIDTH;
					bounds.Width -= STRIPE_WIDTH;

					g.FillRectangle(new SolidBrush(Renderer.BackColor_LightLight), bounds);
				}
				else // alles im MenuBar
				{
					g.FillRectangle(SystemBrushes.Control, bounds);
				}
			}catch{}
		}

		private void DrawMenuText (Graphics g, Rectangle bounds, string text, string shortcut, bool enabled, bool toplevel, DrawItemState state)
		{
			try
			{
				StringFormat sf = new StringFormat();
			  
				sf.HotkeyPrefix = ((state & DrawItemState.NoAccelerator) > 0 ? System.Drawing.Text.HotkeyPrefix.Hide : System.Drawing.Text.HotkeyPrefix.Show);
			  
				if(toplevel)
				{
					// The first ampersand is removed so centring measures the visible text; no
					// mnemonic underline is drawn on the bar.
					int i = text.IndexOf("&");
					if(i != -1)
						text = text.Remove(i, 1);
				}
			
				int right = (int)g.MeasureString(text, SystemInformation.MenuFont).Width;

				// A bar item 60 wide whose text measures 40 starts 10 pixels in; dropdown text
				// starts 29 pixels in, past the stripe.
				int left = toplevel ? bounds.Left + ((bounds.Width - right) / 2) : bounds.Left + STRIPE_WIDTH+5;

				int dw = 4;
				if (toplevel)
				{
					dw = 2;
				}
				int top = bounds.Top + dw;

				Brush brush = null;
				
				if(!enabled)
				{
					brush =new SolidBrush(SystemColors.GrayText);
				}
				else
				{
					brush =new SolidBrush(SystemColors.MenuText);
				}

				g.DrawString(text, SystemInformation.MenuFont, brush, left, top, sf);
			
				if(!toplevel)
				{
					// Right-to-left layout makes the shortcut end near bounds.Width - 10, so
					// shortcuts of different lengths align on their right edge.
					sf.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
					g.DrawString(shortcut, SystemInformation.MenuFont, brush, bounds.Width - 10, bounds.Top + dw, sf);
				}
			}catch{}
		}
	}
}
