/*
 * Shows a dialog that lists a CTBC's toolbars, sorted by dock line and then dock offset, and lists
 * the buttons of the selected toolbar. Ticking a row sets that toolbar's or button's Visible.
 * Editing the text column sets the toolbar's context menu text or the button's tooltip; an empty
 * entry is stored as "@@NULL" and shown as blank. These edits go straight into the CTBC objects as
 * they happen. Ok only sets the OK flag before closing, and Cancel just closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Resources;
using System.ComponentModel;
using MathMLControl;

namespace Garlanix.ToolbarLib
{
	/// <summary>
	/// Summary description for CDlgToolbarConfig.
	/// </summary>
	internal class CDlgToolbarConfig : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button pbClose;
		private ListViewEx listView1;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.GroupBox groupBox1;

		private MathMLControl.CTBC m_TBC = null;
		private System.Windows.Forms.GroupBox groupBox2;
		private ListViewEx listView2;
		private System.Windows.Forms.TextBox tbTooltip;
		private System.Windows.Forms.ColumnHeader colIndex;
		private System.Windows.Forms.ColumnHeader colText;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.Button pbOk;
		private bool m_bOk = false;
		private System.Windows.Forms.TextBox tbText;
		private System.ComponentModel.Container components = null;
	
		private System.Windows.Forms.ColumnHeader columnHeader3;

		/// <summary>
		/// OnLoad first selects the row for this toolbar, matched by Guid; the field may be null.
		/// </summary>
		private ToolBar m_InitialSelectedToolbar = null;

		public CDlgToolbarConfig( MathMLControl.CTBC TBC, ToolBar Toolbar )
		{
			InitializeComponent();
			this.m_InitialSelectedToolbar = Toolbar;
			this.m_TBC = TBC;

			this.listView2.SubItemClicked +=new SubItemEventHandler(listView2_SubItemClicked);
			this.listView1.SubItemClicked +=new SubItemEventHandler(listView1_SubItemClicked);
			this.listView1.ItemCheck +=new System.Windows.Forms.ItemCheckEventHandler(listView1_ItemCheck);
			this.listView1.SubItemEndEditing +=new SubItemEndEditingEventHandler(listView1_SubItemEndEditing);
			this.listView2.SubItemEndEditing +=new SubItemEndEditingEventHandler(listView2_SubItemEndEditing);
			this.listView2.ItemCheck +=new System.Windows.Forms.ItemCheckEventHandler(listView2_ItemCheck);

			//Sortieren
			ArrayList TBL = new ArrayList();
			// Insertion sort into TBL, ordered by DockLine and then DockOffset; a new toolbar goes
			// after any entries with equal keys.
			for(int i=0; i<this.m_TBC.Toolbars.Count; i++)
			{
				if(TBL.Count == 0)
				{
					TBL.Add( this.m_TBC.Toolbars[i] );
					continue;
				}

				int iIndex = TBL.Count;
				// Steps left until the entry before iIndex has a DockLine no greater than the new
				// toolbar's.
				while(iIndex>0)
				{
					if( ((CTBC_Toolbar)TBL[iIndex-1]).DockLine <= ((MathMLControl.CTBC_Toolbar)this.m_TBC.Toolbars[i]).DockLine)
						break;
					iIndex--;
				}

				// Then steps left past entries on the same line with a larger offset. E.g. with
				// TBL (line,offset) = (0,10),(1,5),(1,20) and a new (1,12), the first loop stops
				// at 3 and this one moves to 2, giving (0,10),(1,5),(1,12),(1,20).
				while(iIndex>0)
				{
					if( ((CTBC_Toolbar)TBL[iIndex-1]).DockLine != ((MathMLControl.CTBC_Toolbar)this.m_TBC.Toolbars[i]).DockLine ||
						((CTBC_Toolbar)TBL[iIndex-1]).DockOffset <= ((MathMLControl.CTBC_Toolbar)this.m_TBC.Toolbars[i]).DockOffset)
						break;
					iIndex--;
				}

				TBL.Insert(iIndex, this.m_TBC.Toolbars[i]);
			}

			//Einfügen
			for(int i=0; i < TBL.Count; i++)
			{
				MathMLControl.CTBC_Toolbar CTBCT = null;
				try
				{
					// A failed cast leaves CTBCT null, and the entry is skipped.
					CTBCT = (CTBC_Toolbar)TBL[i];
				}
				catch
				{}

				if(CTBCT == null) continue;

				ListViewItem LVI = null;

				string Name = "";
				Name = CTBCT.Name;
				// Names longer than three characters that start with "TB_" are shown without it,
				// so "TB_Greek" becomes "Greek"; a name that is exactly "TB_" is kept.
				if(Name.Length > 3 && Name.Substring(0,3) == "TB_")
					Name = Name.Substring(3, Name.Length-3);

				LVI = new ListViewItem(Name);
				
				// The row's Tag holds the toolbar, so the check and edit handlers can write back
				// to it.
				LVI.Tag = CTBCT;
				if(CTBCT.Visible == true)
					LVI.Checked = true;

				// "@@NULL" marks an empty text. It is shown as a blank cell and written back when
				// the cell is cleared.
				if(CTBCT.Text == "@@NULL")
					LVI.SubItems.Add("");
				else
					LVI.SubItems.Add(CTBCT.Text);

				this.listView1.Items.Add(LVI);
			}
		}

		protected override void OnLoad(System.EventArgs e)
		{
			bool bSelected = false;
			if(this.m_InitialSelectedToolbar != null)
			{
				try
				{
					// Selecting a row raises SelectedIndexChanged, which fills the button list.
					for(int i=0; i<this.listView1.Items.Count && bSelected == false; i++)
					{
						try
						{
							MathMLControl.CTBC_Toolbar CTBCT = null;
							CTBCT = (MathMLControl.CTBC_Toolbar)this.listView1.Items[i].Tag;
							if(CTBCT != null && CTBCT.Guid == this.m_InitialSelectedToolbar.Guid)
							{
								this.listView1.Items[i].Selected = true;
								bSelected = true;
								break;
							}
						}
						catch{}
					}
				}
				catch{}
			}

			// Without a match, selection falls back to the first row; on an empty list that throws
			// and the catch leaves nothing selected.
			if(bSelected == false)
			{
				try
				{ this.listView1.Items[0].Selected = true; }
				catch{}
			}
			base.OnLoad (e);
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
      ResourceManager resources = new ResourceManager(typeof(CDlgToolbarConfig));
			this.listView1 = new ListViewEx();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.pbClose = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.listView2 = new ListViewEx();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.colIndex = new System.Windows.Forms.ColumnHeader();
			this.colText = new System.Windows.Forms.ColumnHeader();
			this.tbTooltip = new System.Windows.Forms.TextBox();
			this.tbText = new System.Windows.Forms.TextBox();
			this.pbOk = new System.Windows.Forms.Button();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.SuspendLayout();
			// 
			// listView1
			// 
			this.listView1.AllowColumnReorder = true;
			this.listView1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.listView1.CheckBoxes = true;
			this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																					 this.columnHeader1,
																					 this.columnHeader3});
			this.listView1.DoubleClickActivation = false;
			this.listView1.FullRowSelect = true;
			this.listView1.GridLines = true;
			this.listView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listView1.HideSelection = false;
			this.listView1.Location = new System.Drawing.Point(8, 16);
			this.listView1.MultiSelect = false;
			this.listView1.Name = "listView1";
			this.listView1.Size = new System.Drawing.Size(400, 416);
			this.listView1.TabIndex = 0;
			this.listView1.View = System.Windows.Forms.View.Details;
			this.listView1.SelectedIndexChanged += new System.EventHandler(this.listView1_SelectedIndexChanged);
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Name";
			this.columnHeader1.Width = 162;
			// 
			// columnHeader3
			// 
			this.columnHeader3.Text = "Context Menu Text";
			this.columnHeader3.Width = 208;
			// 
			// pbClose
			// 
			this.pbClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.pbClose.Location = new System.Drawing.Point(742, 455);
			this.pbClose.Name = "pbClose";
			this.pbClose.Size = new System.Drawing.Size(104, 23);
			this.pbClose.TabIndex = 3;
			this.pbClose.Text = "Cancel";
			this.pbClose.Click += new System.EventHandler(this.pbClose_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.listView1);
			this.groupBox1.Location = new System.Drawing.Point(2, 6);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(416, 440);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Toolbars";
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.listView2);
			this.groupBox2.Location = new System.Drawing.Point(424, 6);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(424, 440);
			this.groupBox2.TabIndex = 1;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Toolbar Buttons";
			// 
			// listView2
			// 
			this.listView2.AllowColumnReorder = true;
			this.listView2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.listView2.CheckBoxes = true;
			this.listView2.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						this.columnHeader2,
																						this.colIndex,
																						this.colText});
			this.listView2.DoubleClickActivation = false;
			this.listView2.FullRowSelect = true;
			this.listView2.GridLines = true;
			this.listView2.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listView2.HideSelection = false;
			this.listView2.Location = new System.Drawing.Point(8, 16);
			this.listView2.MultiSelect = false;
			this.listView2.Name = "listView2";
			this.listView2.Size = new System.Drawing.Size(408, 416);
			this.listView2.TabIndex = 0;
			this.listView2.View = System.Windows.Forms.View.Details;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "";
			this.columnHeader2.Width = 46;
			// 
			// colIndex
			// 
			this.colIndex.Text = "Index";
			this.colIndex.Width = 38;
			// 
			// colText
			// 
			this.colText.Text = "ToolTip Text";
			this.colText.Width = 288;
			// 
			// tbTooltip
			// 
			this.tbTooltip.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tbTooltip.Location = new System.Drawing.Point(132, 456);
			this.tbTooltip.Name = "tbTooltip";
			this.tbTooltip.TabIndex = 5;
			this.tbTooltip.Text = "";
			this.tbTooltip.Visible = false;
			// 
			// tbText
			// 
			this.tbText.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tbText.Location = new System.Drawing.Point(12, 456);
			this.tbText.Name = "tbText";
			this.tbText.TabIndex = 4;
			this.tbText.Text = "";
			this.tbText.Visible = false;
			// 
			// pbOk
			// 
			this.pbOk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.pbOk.Location = new System.Drawing.Point(634, 455);
			this.pbOk.Name = "pbOk";
			this.pbOk.Size = new System.Drawing.Size(104, 23);
			this.pbOk.TabIndex = 2;
			this.pbOk.Text = "Ok";
			this.pbOk.Click += new System.EventHandler(this.pbOk_Click);
			// 
			// CDlgToolbarConfig
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(852, 481);
			this.Controls.Add(this.pbOk);
			this.Controls.Add(this.tbText);
			this.Controls.Add(this.tbTooltip);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.pbClose);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CDlgToolbarConfig";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Toolbar Configuration";
			this.groupBox1.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		public bool OK
		{
			get{	return this.m_bOk;	}
			set{	this.m_bOk = value;	}
		}

		public MathMLControl.CTBC TBConfig
		{
			get{	return this.m_TBC;	}
		}

		//Eventhandlers
		private void listView1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(this.listView1.SelectedItems.Count > 0)
			{
				MathMLControl.CTBC_Toolbar CTBCT = null;
				CTBCT = (MathMLControl.CTBC_Toolbar)this.listView1.SelectedItems[0].Tag;
				if(CTBCT != null)
				{
					// Rebuilds the button list only while a row is selected; a change to no
					// selection leaves the old buttons shown.
					this.listView2.Items.Clear();

					// Uses the toolbar's own image list, so each button's ImageIndex shows its
					// icon in the first, text-less column.
					this.listView2.SmallImageList = CTBCT.ImageList;

					this.listView2.SuspendLayout();

					for(int i=0; i<CTBCT.Buttons.Count; i++)
					{
						MathMLControl.CTBC_Button CTBCB = null;
						CTBCB = CTBCT.Buttons[i];
						if(CTBCB != null)
						{
							ListViewItem LVI = null;
							LVI = new ListViewItem();
							// The Index column shows the button's position in Buttons, which can
							// differ from the row number when null buttons are skipped.
							LVI.SubItems.Add(i.ToString());
							if(CTBCB.ToolTipText == "@@NULL")
								LVI.SubItems.Add("");
							else
								LVI.SubItems.Add(CTBCB.ToolTipText);

							LVI.ImageIndex = CTBCB.ImageIndex;
							if(CTBCB.Visible == true)
								LVI.Checked = true;

							LVI.Tag = CTBCB;

							this.listView2.Items.Add(LVI);
						}
					}

					this.listView2.ResumeLayout();
				}
			}
		}

		private void listView1_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
			ListViewItem LVI = null;
			try
			{	LVI = this.listView1.Items[e.Index];
			}
			catch{}

			if(LVI == null) return;

			MathMLControl.CTBC_Toolbar CTBCT = null;
			CTBCT = (MathMLControl.CTBC_Toolbar)LVI.Tag;
					
			if(CTBCT == null) return;

			// ItemCheck fires before the box changes, so the new state is read from e.NewValue.
			if(e.NewValue == CheckState.Checked)
				CTBCT.Visible = true;
			else
				CTBCT.Visible = false;
		}

		private void listView1_SubItemClicked(object sender, SubItemEventArgs e)
		{
			// Only column 1, the context menu text, is editable, with the hidden tbText box as the
			// editor.
			if(e.SubItem == 1)
				this.listView1.StartEditing(this.tbText, e.Item, e.SubItem);
		}

		private void listView1_SubItemEndEditing(object sender, SubItemEndEditingEventArgs e)
		{
			// Nothing is written for another column, a missing item or a cancelled edit.
			if(e.SubItem != 1 || e.Item == null || e.Cancel == true) return;

			MathMLControl.CTBC_Toolbar CTBCT = null;
			CTBCT = (MathMLControl.CTBC_Toolbar)e.Item.Tag;

			if(CTBCT == null) return;

			if(e.DisplayText.Length == 0)
				CTBCT.Text = "@@NULL";
			else
				CTBCT.Text = e.DisplayText;
		}

		private void listView2_SubItemClicked(object sender, SubItemEventArgs e)
		{
			// Only column 2, the tooltip, is editable, with the hidden tbTooltip box as the
			// editor.
			if(e.SubItem == 2)
				this.listView2.StartEditing(this.tbTooltip, e.Item, e.SubItem);
		}

		private void listView2_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
			ListViewItem LVI = null;
			try
			{	LVI = this.listView2.Items[e.Index];
			}
			catch{}

			if(LVI == null) return;

			MathMLControl.CTBC_Button CTBCB = null;
			CTBCB = (MathMLControl.CTBC_Button)LVI.Tag;

			if(CTBCB == null) return;

			if(e.NewValue == CheckState.Checked)
				CTBCB.Visible = true;
			else
				CTBCB.Visible = false;
		}

		private void listView2_SubItemEndEditing(object sender, SubItemEndEditingEventArgs e)
		{
			if(e.SubItem != 2 || e.Item == null || e.Cancel == true) return;

			MathMLControl.CTBC_Button CTBCB = null;
			CTBCB = (MathMLControl.CTBC_Button)e.Item.Tag;

			if(CTBCB == null) return;

			if(e.DisplayText.Length == 0)
				CTBCB.ToolTipText = "@@NULL";
			else
				CTBCB.ToolTipText = e.DisplayText;
		}

		/// <summary>
		/// Sets OK for the caller to read after the dialog closes.
		/// </summary>
		private void pbOk_Click(object sender, System.EventArgs e)
		{
			OK = true;
			this.Close();
		}

		private void pbClose_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
	}
}
