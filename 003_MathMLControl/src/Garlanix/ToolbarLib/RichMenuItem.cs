/*
 * Paints its own menu entries with the colors and brushes of the ToolBarRenderer given at
 * construction: OnMeasureItem sizes an entry, and OnDrawItem paints the background, the stripe,
 * the hover frame, the check box or icon and then the text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Garlanix.ToolbarLib
{
	/// <summary>
	/// Owner-drawn menu item of the toolbar menus: a shaded stripe on the left holds the icon or
	/// the check mark, "-" draws a separator. RichContextMenu sets STRIPE_WIDTH before it shows.
	/// </summary>
	internal class RichMenuItem : MenuItem
	{
		/// <summary>
		/// Used by both measuring and drawing, so the stripe and the text offset agree.
		/// </summary>
		protected internal int STRIPE_WIDTH = 24;
		private Image m_Icon = null;
		private ToolBarRenderer m_Renderer = null;

		public RichMenuItem(ToolBarRenderer renderer) : base()
		{
			m_Renderer = renderer;
			OwnerDraw = true;
		}

		public RichMenuItem(ToolBarRenderer renderer, string text) : this(renderer)
		{
			Text = text;
		}

		public Image Icon
		{
			get { return m_Icon; }
			set { m_Icon = value; }
		}

		protected override void OnMeasureItem(MeasureItemEventArgs e)
		{
			base.OnMeasureItem(e);
			if (Text == "-")
			{
				// A separator is a fixed 8 pixels high, whatever its text.
				e.ItemHeight = 8;
				e.ItemWidth = 4;
				return;
			}
			SizeF size = e.Graphics.MeasureString(Text, SystemInformation.MenuFont);
			// At least as high as the stripe is wide, so a 16-pixel icon fits; width is the
			// stripe, a 10-pixel gap and the text, e.g. 24 + 10 + 60 = 94 for 60-pixel text.
			e.ItemHeight = Math.Max(SystemInformation.MenuHeight, STRIPE_WIDTH);
			e.ItemWidth = STRIPE_WIDTH + 10 + (int)size.Width;
		}

		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			base.OnDrawItem(e);
			Graphics g = e.Graphics;
			Rectangle bounds = e.Bounds;
			bool selected = (e.State & DrawItemState.Selected) == DrawItemState.Selected;
			g.FillRectangle(new SolidBrush(m_Renderer.BackColor_LightLight), bounds);
			g.FillRectangle(new SolidBrush(m_Renderer.BackColor_Light), bounds.Left, bounds.Top, STRIPE_WIDTH, bounds.Height);
			if (Text == "-")
			{
				int middle = bounds.Top + bounds.Height / 2;
				g.DrawLine(new Pen(SystemColors.ControlDark), bounds.Left + STRIPE_WIDTH + 5, middle, bounds.Right - 2, middle);
				return;
			}
			// The hover fill and frame cover the stripe too, and a disabled entry never shows
			// them.
			if (selected && Enabled)
			{
				g.FillRectangle(m_Renderer.Button_BackBrush_Hover, bounds);
				g.DrawRectangle(m_Renderer.Button_BorderPen, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
			}
			// Centres a 16 by 16 picture in the stripe: with the default 24, left is 4 pixels in.
			int left = bounds.Left + (STRIPE_WIDTH - 16) / 2;
			int top = bounds.Top + (bounds.Height - 16) / 2;
			// A checked entry shows the check box instead of its icon; the 19-pixel square starts
			// 2 pixels above and left of the picture.
			if (Checked)
			{
				g.FillRectangle(m_Renderer.Menu_BackBrush_Checked, left - 2, top - 2, 19, 19);
				if (m_Renderer.CeckIcon != null) g.DrawIcon(m_Renderer.CeckIcon, left, top);
				g.DrawRectangle(m_Renderer.Button_BorderPen, left - 2, top - 2, 19, 19);
			}
			else if (m_Icon != null)
			{
				g.DrawImage(m_Icon, left, top, 16, 16);
			}
			// Disabled entries draw their text gray; the text starts 5 pixels past the stripe and
			// is centred vertically.
			Brush textBrush = new SolidBrush(Enabled ? SystemColors.MenuText : SystemColors.GrayText);
			StringFormat format = new StringFormat();
			format.LineAlignment = StringAlignment.Center;
			g.DrawString(Text, SystemInformation.MenuFont, textBrush, new RectangleF(bounds.Left + STRIPE_WIDTH + 5, bounds.Top, bounds.Width - STRIPE_WIDTH - 5, bounds.Height), format);
		}
	}
}
