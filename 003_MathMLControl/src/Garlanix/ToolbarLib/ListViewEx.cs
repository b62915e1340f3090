/*
 * Lets list view sub items be edited in place. A mouse-up on a sub item, or a double click when
 * DoubleClickActivation is set, raises SubItemClicked with the item and sub item index, and
 * StartEditing lays any given control over that cell. Return, Escape or leaving the editor runs
 * EndEditing, which raises SubItemEndEditing and writes the text back unless cancelled; the three
 * m_ fields hold the one active edit between these calls.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Garlanix.ToolbarLib
{
	/// <summary>
	/// ListView whose sub items can be edited in place by an editor control placed over the cell.
	/// </summary>
	internal class ListViewEx : ListView
	{
		private bool m_DoubleClickActivation = false;
		private Control m_Editor = null;
		private ListViewItem m_EditItem = null;
		private int m_EditSubItem = -1;

		public event SubItemEventHandler SubItemClicked;
		public event SubItemEndEditingEventHandler SubItemEndEditing;

		public bool DoubleClickActivation
		{
			get { return m_DoubleClickActivation; }
			set { m_DoubleClickActivation = value; }
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (!m_DoubleClickActivation) OnSubItemClicked(e);
		}

		protected override void OnDoubleClick(EventArgs e)
		{
			base.OnDoubleClick(e);
			// DoubleClick carries no position, so the cursor's screen position is converted to
			// client coordinates for the hit test.
			if (m_DoubleClickActivation) OnSubItemClicked(new MouseEventArgs(MouseButtons.Left, 2, PointToClient(Cursor.Position).X, PointToClient(Cursor.Position).Y, 0));
		}

		private void OnSubItemClicked(MouseEventArgs e)
		{
			ListViewHitTestInfo hit = HitTest(e.X, e.Y);
			if (hit.Item == null || hit.SubItem == null || SubItemClicked == null) return;
			SubItemClicked(this, new SubItemEventArgs(hit.Item, hit.Item.SubItems.IndexOf(hit.SubItem)));
		}

		public void StartEditing(Control editor, ListViewItem item, int subItem)
		{
			// Any edit still open is accepted first, so only one editor is active at a time.
			EndEditing(true);
			Rectangle rc = item.SubItems[subItem].Bounds;
			m_Editor = editor;
			m_EditItem = item;
			m_EditSubItem = subItem;
			m_Editor.Parent = this;
			m_Editor.Bounds = new Rectangle(rc.X, rc.Y, rc.Width, rc.Height);
			m_Editor.Text = item.SubItems[subItem].Text;
			m_Editor.Visible = true;
			m_Editor.BringToFront();
			m_Editor.Focus();
			m_Editor.Leave += new EventHandler(Editor_Leave);
			m_Editor.KeyPress += new KeyPressEventHandler(Editor_KeyPress);
		}

		private void Editor_Leave(object sender, EventArgs e)
		{
			EndEditing(true);
		}

		private void Editor_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == (char)Keys.Return) { e.Handled = true; EndEditing(true); }
			else if (e.KeyChar == (char)Keys.Escape) { e.Handled = true; EndEditing(false); }
		}

		public void EndEditing(bool acceptChanges)
		{
			if (m_Editor == null) return;
			Control editor = m_Editor;
			// Cleared before anything else, so a nested call, for example from a SubItemEndEditing
			// handler, returns at once.
			m_Editor = null;
			editor.Leave -= new EventHandler(Editor_Leave);
			editor.KeyPress -= new KeyPressEventHandler(Editor_KeyPress);
			// Escape passes the sub item's unchanged text; the write below uses whatever e.Cancel
			// and e.DisplayText hold after the handlers run.
			SubItemEndEditingEventArgs e = new SubItemEndEditingEventArgs(m_EditItem, m_EditSubItem, acceptChanges ? editor.Text : m_EditItem.SubItems[m_EditSubItem].Text, !acceptChanges);
			if (SubItemEndEditing != null) SubItemEndEditing(this, e);
			if (!e.Cancel) m_EditItem.SubItems[m_EditSubItem].Text = e.DisplayText;
			editor.Visible = false;
			m_EditItem = null;
			m_EditSubItem = -1;
		}
	}
}
