using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

using MathEdit;
using MathEdit.Node;

namespace Garlanix.EditControl
{
	public partial class CEditControl_Core : System.Windows.Forms.UserControl
	{
		private bool m_bPainting = false;
		private enum_SelectionState m_LastSelectionState = enum_SelectionState.None;

		#region Offsets

		/// <summary>
		/// Horizontal scroll position of the view in pixels; a change is reported through
		/// Event_OnOffsetX_Changed.
		/// </summary>
		public int OffsetX
		{
			get { return m_OffsetX; }
			set
			{
				int x = Math.Max(0, value);
				if (x != m_OffsetX)
				{
					m_OffsetX = x;
					try
					{
						if (m_hScrollBar.Visible && x >= m_hScrollBar.Minimum && x <= m_hScrollBar.Maximum)
						{
							m_hScrollBar.Value = x;
						}
						if (Event_OnOffsetX_Changed != null)
						{
							Event_OnOffsetX_Changed(this, new Event_OffsetX_Changed_EventArgs(m_OffsetX));
						}
					}
					catch { }
				}
			}
		}

		public int OffsetY
		{
			get { return m_OffsetY; }
			set
			{
				int y = Math.Max(0, value);
				if (y != m_OffsetY)
				{
					m_OffsetY = y;
					try
					{
						if (m_vScrollBar.Visible && y >= m_vScrollBar.Minimum && y <= m_vScrollBar.Maximum)
						{
							m_vScrollBar.Value = y;
						}
					}
					catch { }
				}
			}
		}

		#endregion

		#region Invalidate

		/// <summary>
		/// Asks for a redraw after an edit in the current render mode. It also ends the undo step
		/// of the action, so the next edit stores its own.
		/// </summary>
		public void _Invalidate()
		{
			MathEdit.Node.enumRenderMode mode = MathEdit.Node.enumRenderMode.standard;
			if (m_Math != null)
			{
				mode = m_Math.CORE_RenderMode;
			}
			_Invalidate(mode, false);
		}

		public void _Invalidate(MathEdit.Node.enumRenderMode RenderMode)
		{
			_Invalidate(RenderMode, false);
		}

		public void _InvalidateComplete()
		{
			_Invalidate(MathEdit.Node.enumRenderMode.complete, true);
		}

		public void _Invalidate_Page()
		{
			_Invalidate(MathEdit.Node.enumRenderMode.page, false);
		}

		private void _Invalidate(MathEdit.Node.enumRenderMode RenderMode, bool bComplete)
		{
			m_Invalidation = new CInvalidation(RenderMode, bComplete);
			// An edit or a move shows the caret at once; blinking goes on from there.
			m_CaretVisible = true;
			if (m_Math != null)
			{
				m_Math.UndoStackLOCK = false;
				Send_SelectionChanged();
			}
			this.Invalidate();
		}

		private void Send_SelectionChanged()
		{
			enum_SelectionState state = enum_SelectionState.None;
			if (m_Math.MultiSelect)
			{
				state = (m_Math.MultiLineSelection || m_Math.MultiBlockSelection) ? enum_SelectionState.MultiLine : enum_SelectionState.Sequence;
			}
			if (state != m_LastSelectionState)
			{
				m_LastSelectionState = state;
				try
				{
					if (m_OnSelectionChanged != null)
					{
						m_OnSelectionChanged(this, new Event_SelectionChanged_EventArgs(state));
					}
				}
				catch { }
			}
		}

		#endregion

		#region Painting

		/// <summary>
		/// Detects a palette display once; on failure, e.g. without gdi32, full colour is assumed.
		/// </summary>
		private void Check256ColorMode(System.Drawing.Graphics g)
		{
			if (m_Check_256ColorMode == false)
			{
				return;
			}
			m_Check_256ColorMode = false;
			IntPtr hdc = IntPtr.Zero;
			try
			{
				hdc = g.GetHdc();
				int nBits = GetDeviceCaps(hdc.ToInt32(), BITSPIXEL) * GetDeviceCaps(hdc.ToInt32(), PLANES);
				m_256ColorMode = (nBits > 0 && nBits <= 8);
			}
			catch
			{
				m_256ColorMode = false;
			}
			finally
			{
				try
				{
					if (hdc != IntPtr.Zero)
					{
						g.ReleaseHdc(hdc);
					}
				}
				catch { }
			}
		}

		/// <summary>
		/// Lays the document out, brings the caret into view when an edit asked for it, and draws
		/// the selection, the document and the caret.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			if (m_bPainting)
			{
				this.Invalidate();
				return;
			}
			m_bPainting = true;
			System.Drawing.Graphics g = e.Graphics;
			try
			{
				Check256ColorMode(g);
				using (SolidBrush back = new SolidBrush(this.BackColor))
				{
					g.FillRectangle(back, this.ClientRectangle);
				}
				if (m_Math != null && m_Math.CORE_RootNode != null)
				{
					if (m_Numbering_and_Reference_Update != null)
					{
						CNumbering_and_Reference_Update update = m_Numbering_and_Reference_Update;
						m_Numbering_and_Reference_Update = null;
						_Numbering_and_Reference_Update(update.RenderMode);
						if (update.CheckNodeVisible)
						{
							m_CheckNodeVisible = true;
						}
					}
					if (m_Invalidation != null)
					{
						m_Math.CORE_RenderMode = m_Invalidation.RenderMode;
						m_Invalidation = null;
					}

					m_Math.setGraphicsDevice(g, m_AntiAlias, m_256ColorMode);
					m_Math.CORE_setWidth(this.ClientRectangle.Width);
					m_Math.CORE_setHeight(this.ClientRectangle.Height);
					m_Math.CORE_setOrigin(m_LeftMargin - m_OffsetX, m_TopMargin - m_OffsetY);
					m_Math.CORE_RenderDocument();
					m_FontHeight_Pixel = m_Math.CORE_FontSize * g.DpiY / 72f;

					UpdateDocumentSize();
					m_Math.m_VisibleRectangle = new Rectangle(m_OffsetX - m_LeftMargin, m_OffsetY - m_TopMargin, VisibleWidth, VisibleHeight);
					if (m_CheckNodeVisible)
					{
						m_CheckNodeVisible = false;
						CheckNodeVisible(m_CheckNodeVisible_ShowOnTop);
						m_CheckNodeVisible_ShowOnTop = false;
						m_Math.m_VisibleRectangle = new Rectangle(m_OffsetX - m_LeftMargin, m_OffsetY - m_TopMargin, VisibleWidth, VisibleHeight);
					}
					m_Math.CORE_setOrigin(m_LeftMargin - m_OffsetX, m_TopMargin - m_OffsetY);

					PaintSelection(g);
					m_Math.CORE_PrintDocument(m_Math.m_VisibleRectangle);
					PaintCaret(g);
				}
			}
			catch { }
			finally
			{
				m_bPainting = false;
			}
			base.OnPaint(e);
		}

		private int VisibleWidth
		{
			get { return this.ClientRectangle.Width - (m_vScrollBar.Visible ? m_vScrollBar.Width : 0); }
		}

		private int VisibleHeight
		{
			get { return this.ClientRectangle.Height - (m_hScrollBar.Visible ? m_hScrollBar.Height : 0); }
		}

		/// <summary>
		/// The document extent with margins; the scroll bars follow it when it changes.
		/// </summary>
		private void UpdateDocumentSize()
		{
			CNode root = m_Math.CORE_RootNode;
			if (root.layout == null)
			{
				return;
			}
			int x = root.layout.x() + root.layout.w() + m_LeftMargin + m_RightMargin;
			int y = root.layout.y() + root.layout.h() + m_TopMargin + m_BottomMargin;
			if (x != m_DocumentSizeX || y != m_DocumentSizeY || !m_bScrollBarsOk)
			{
				m_DocumentSizeX = x;
				m_DocumentSizeY = y;
				SizeScrollBars();
			}
		}

		private Point ScreenOrigin
		{
			get { return new Point(m_LeftMargin - m_OffsetX, m_TopMargin - m_OffsetY); }
		}

		/// <summary>
		/// Fills the boxes of the selected nodes, behind the text.
		/// </summary>
		private void PaintSelection(System.Drawing.Graphics g)
		{
			if (m_Math.MultiSelect == false)
			{
				return;
			}
			CNodeList nodes = null;
			MathEdit.CSelection_Collection SC = m_Math.getSelectedNodes();
			if (SC != null)
			{
				nodes = SC.selectedNodes();
			}
			else if (m_Math.MultiLineSelection && m_Math.m_MultiLineSelection_Collection != null)
			{
				nodes = m_Math.m_MultiLineSelection_Collection.Get_TR_BlockNodeList();
			}
			else if (m_Math.MultiBlockSelection && m_Math.m_MultiBlockSelection_Collection != null)
			{
				nodes = m_Math.m_MultiBlockSelection_Collection.GetBlockNodeList();
			}
			if (nodes == null)
			{
				return;
			}
			Point origin = ScreenOrigin;
			for (int i = 0; i < nodes.Length; i++)
			{
				CNode node = nodes.getNodebyIndex(i);
				if (node != null && node.layout != null)
				{
					int x = node.layout.x(), w = node.layout.w();
					// The first node holds the start caret and the last the end caret: of a text node
					// they cut, only the characters between them are filled, placed as the caret is.
					int start = SC != null && node == SC.firstNode ? SC.m_CaretPos_Start : 0;
					int end = SC != null && node == SC.lastNode ? SC.m_CaretPos_End : node.caretMax;
					if (m_Math.IsEditableText(node) && node.text != null && (start > 0 || end < node.text.Length))
					{
						int q = node.layout is MathEdit.Layout.CStringLiteral ? ((MathEdit.Layout.CStringLiteral)node.layout).lquote_w : 0;
						x += q + m_Math.CORE_Graphics.MeasureStringWidth(node, node.styleAttributes, node.text.Substring(0, start));
						w = node.layout.x() + q + m_Math.CORE_Graphics.MeasureStringWidth(node, node.styleAttributes, node.text.Substring(0, end)) - x;
					}
					g.FillRectangle(m_SelectBrush, x + origin.X, node.layout.y() + origin.Y, Math.Max(1, w), Math.Max(1, node.layout.h()));
				}
			}
		}

		/// <summary>
		/// Places the caret at the caret position of the selected node and draws it while the
		/// blink phase shows it. A move is reported through Event_OnCaretChanged.
		/// </summary>
		private void PaintCaret(System.Drawing.Graphics g)
		{
			CNode node = m_Math.getSelectedNode();
			if (node == null || node.layout == null)
			{
				return;
			}
			Point origin = ScreenOrigin;
			int h = node.layout.h();
			if (h <= 0)
			{
				h = Math.Max(1, (int)m_FontHeight_Pixel);
			}
			int x = node.layout.x() + node.caretPix + origin.X;
			int y = node.layout.y() + origin.Y;
			if (m_Caret == null || m_Caret.X != x || m_Caret.Y != y || m_Caret.Height != h)
			{
				m_Caret = new CCaret(x, y, 2, h);
				try
				{
					if (m_OnCaretChanged != null)
					{
						m_OnCaretChanged(this, new Event_CaretChanged_EventArgs(m_Caret));
					}
				}
				catch { }
			}
			if (m_CaretVisible || m_CaretThread == null)
			{
				using (Pen pen = new Pen(Color.Black, 1))
				{
					g.DrawLine(pen, x, y, x, y + h - 1);
					g.DrawLine(pen, x + 1, y, x + 1, y + h - 1);
				}
			}
		}

		#endregion

		#region Caret

		/// <summary>
		/// Blink loop of the caret thread: every blink interval the caret is switched and its
		/// rectangle redrawn on the control's thread.
		/// </summary>
		private void ShowCaret()
		{
			try
			{
				Thread.CurrentThread.IsBackground = true;
			}
			catch { }
			int nBlink = 500;
			try
			{
				if (SystemInformation.CaretBlinkTime > 0)
				{
					nBlink = SystemInformation.CaretBlinkTime;
				}
			}
			catch { }
			while (true)
			{
				Thread.Sleep(nBlink);
				m_CaretVisible = !m_CaretVisible;
				try
				{
					if (this.IsHandleCreated && !this.IsDisposed)
					{
						this.BeginInvoke(new MethodInvoker(InvalidateCaret));
					}
				}
				catch { }
			}
		}

		private void InvalidateCaret()
		{
			this.Invalidate(new Rectangle(m_Caret.X - 1, m_Caret.Y - 1, m_Caret.Width + 2, m_Caret.Height + 2));
		}

		#endregion

		#region Size and scrolling

		/// <summary>
		/// Takes the new client size; bSizeScrollBars lays out the scroll bars again,
		/// bSetTextWidth makes the text width follow the view.
		/// </summary>
		public void setSize(int width, int height, bool bSizeScrollBars, bool bSetTextWidth)
		{
			try
			{
				if (m_Math != null)
				{
					m_Math.CORE_setWidth(width);
					m_Math.CORE_setHeight(height);
				}
				if (bSetTextWidth)
				{
					setTextWidth(Math.Max(50, width - m_vScrollBar.Width - 2));
				}
				if (bSizeScrollBars)
				{
					SizeScrollBars();
				}
			}
			catch { }
			this.Invalidate();
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			setSize(this.ClientRectangle.Width, this.ClientRectangle.Height, true, false);
		}

		/// <summary>
		/// Shows a scroll bar where the document is larger than the view and fits its range to
		/// the document; the offsets are kept inside that range.
		/// </summary>
		public void SizeScrollBars()
		{
			try
			{
				int w = this.ClientRectangle.Width;
				int h = this.ClientRectangle.Height;
				bool bV = m_DocumentSizeY > h;
				bool bH = m_DocumentSizeX > w - (bV ? m_vScrollBar.Width : 0);
				if (bH && !bV)
				{
					bV = m_DocumentSizeY > h - m_hScrollBar.Height;
				}
				int vw = bV ? m_vScrollBar.Width : 0;
				int hh = bH ? m_hScrollBar.Height : 0;

				m_vScrollBar.SetBounds(w - m_vScrollBar.Width, 0, m_vScrollBar.Width, Math.Max(0, h - hh));
				m_hScrollBar.SetBounds(0, h - m_hScrollBar.Height, Math.Max(0, w - vw), m_hScrollBar.Height);
				m_Corner.Location = new Point(w - m_vScrollBar.Width, h - m_hScrollBar.Height);

				int nMaxY = Math.Max(0, m_DocumentSizeY - (h - hh));
				int nMaxX = Math.Max(0, m_DocumentSizeX - (w - vw));
				m_vScrollBar.Minimum = 0;
				m_vScrollBar.LargeChange = Math.Max(1, h - hh);
				m_vScrollBar.Maximum = Math.Max(0, m_DocumentSizeY);
				m_hScrollBar.Minimum = 0;
				m_hScrollBar.LargeChange = Math.Max(1, w - vw);
				m_hScrollBar.Maximum = Math.Max(0, m_DocumentSizeX);

				OffsetY = bV ? Math.Min(m_OffsetY, nMaxY) : 0;
				OffsetX = bH ? Math.Min(m_OffsetX, nMaxX) : 0;
				m_vScrollBar.Value = Math.Min(m_OffsetY, m_vScrollBar.Maximum);
				m_hScrollBar.Value = Math.Min(m_OffsetX, m_hScrollBar.Maximum);

				m_vScrollBar.Visible = bV;
				m_hScrollBar.Visible = bH;
				m_Corner.Visible = bV && bH;
				m_bScrollBarsOk = true;
			}
			catch { }
		}

		private void ScrollVertical(object sender, ScrollEventArgs e)
		{
			OffsetY = e.NewValue;
			SendScroll();
			this.Invalidate();
		}

		private void ScrollHoricontal(object sender, ScrollEventArgs e)
		{
			OffsetX = e.NewValue;
			SendScroll();
			this.Invalidate();
		}

		/// <summary>
		/// Scrolls the view by dy pixels, within the document.
		/// </summary>
		private void scrollV(int dy)
		{
			int nMax = Math.Max(0, m_DocumentSizeY - VisibleHeight);
			int y = Math.Max(0, Math.Min(nMax, m_OffsetY + dy));
			if (y != m_OffsetY)
			{
				OffsetY = y;
				SendScroll();
				this.Invalidate();
			}
		}

		private void scrollH(int dx)
		{
			int nMax = Math.Max(0, m_DocumentSizeX - VisibleWidth);
			int x = Math.Max(0, Math.Min(nMax, m_OffsetX + dx));
			if (x != m_OffsetX)
			{
				OffsetX = x;
				SendScroll();
				this.Invalidate();
			}
		}

		private void SendScroll()
		{
			try
			{
				if (m_OnScroll != null)
				{
					m_OnScroll(this, new EventArgs());
				}
			}
			catch { }
		}

		/// <summary>
		/// Scrolls one view up and puts the caret where it stood on the screen.
		/// </summary>
		public void PageUp()
		{
			Page(-VisibleHeight);
		}

		public void PageDown()
		{
			Page(VisibleHeight);
		}

		private void Page(int dy)
		{
			try
			{
				int x = m_Caret.X;
				int y = m_Caret.Y + m_Caret.Height / 2;
				int nOffsetY = m_OffsetY;
				scrollV(dy);
				if (nOffsetY == m_OffsetY)
				{
					y += dy;
				}
				m_Math.selectNode(x + m_OffsetX - m_LeftMargin, y + m_OffsetY - m_TopMargin);
				_Invalidate();
			}
			catch { }
		}

		#endregion

		#region Keys and focus

		/// <summary>
		/// A typed character goes into the document: letters as mi, digits as mn, other
		/// characters as mo. An opening bracket gets its closing one when AutoClosingBrackets is on.
		/// </summary>
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			try
			{
				if (m_Math != null && !char.IsControl(e.KeyChar) && e.KeyChar != ' ')
				{
					bool bDone = false;
					if (m_bAutoClosingBrackets && m_Math.MathEnvironment)
					{
						switch (e.KeyChar)
						{
							case '(': m_Math.insertBrackets("(", ")"); bDone = true; break;
							case '[': m_Math.insertBrackets("[", "]"); bDone = true; break;
							case '{': m_Math.insertBrackets("{", "}"); bDone = true; break;
						}
					}
					if (!bDone)
					{
						bDone = m_Math.insertKey(e.KeyChar, m_bGreekMode);
					}
					if (bDone)
					{
						m_CheckNodeVisible = true;
						_Invalidate();
						e.Handled = true;
					}
				}
			}
			catch { }
			base.OnKeyPress(e);
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			try
			{
				if (m_OnGotFocus != null)
				{
					m_OnGotFocus(this, new EventArgs());
				}
			}
			catch { }
			this.Invalidate();
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			try
			{
				if (m_OnLostFocus != null)
				{
					m_OnLostFocus(this, new EventArgs());
				}
			}
			catch { }
			this.Invalidate();
		}

		public bool navigate_EndOfLine()
		{
			return m_Math.navigate_EndOfLine();
		}

		public bool navigate_StartOfLine()
		{
			return m_Math.navigate_StartOfLine();
		}

		#endregion
	}
}
