/*
 * Lets the user pick an entity from the entity manager's table and hands the choice, its insert
 * kind and its style back to the caller once the dialog closes. The Identifier/Operator choice
 * selects which of the manager's two category filters drives both lists, and changing it rebuilds
 * the category list and then the entity list. Ticking a category sets Active on the filter item
 * itself and refills the entities. Selecting a row stores that entity and previews it, and Ok or a
 * double click closes the dialog.
 */
namespace MathEdit
{
	using System;
	using System.Drawing;
	using System.Globalization;
	using System.ComponentModel;
	using System.Windows.Forms;
	using Garlanix.MathML.Entities;
	using Garlanix.FontCollection;
	using Garlanix.WebEQ_Entities;

	/// <summary>
	/// Picks a symbol of the entity table to insert as identifier or as operator. The entities
	/// listed are those of the Unicode categories switched on in the entity manager's mi or mo
	/// filter; switching a category here changes that filter, which the host saves and loads.
	/// </summary>
	public class DlgInsertEntity : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.RadioButton rbIdentifier;
		private System.Windows.Forms.RadioButton rbOperator;
		private System.Windows.Forms.CheckBox cbItalic;
		private System.Windows.Forms.CheckBox cbBold;
		private System.Windows.Forms.CheckedListBox clbCategories;
		private System.Windows.Forms.ListView lvEntities;
		private System.Windows.Forms.ColumnHeader chSymbol;
		private System.Windows.Forms.ColumnHeader chName;
		private System.Windows.Forms.ColumnHeader chDescription;
		private System.Windows.Forms.Label lbPreview;
		private System.Windows.Forms.Button pbOk;
		private System.Windows.Forms.Button pbCancel;
		private System.ComponentModel.Container components = null;

		private CMathMLEntityManager m_MathMLEntityManager = null;
		private CFontCollection m_FontCollection = null;
		private CWebEQ_Entities m_WebEQ_Entities = null;
		private bool m_bWebEQ_Compliant = false;
		/// <summary>
		/// Set while fillCategories rebuilds the list, so loading the filter's states never runs
		/// the ItemCheck handler's write-back and refill.
		/// </summary>
		private bool m_bFilling = false;
		private bool m_OK = false;
		private CMathMLEntity m_Entity = null;

		public DlgInsertEntity(CMathMLEntityManager MathMLEntityManager, CFontCollection FontCollection, CWebEQ_Entities WebEQ_Entities, MathEdit.enumApplication Application, bool bWebEQ_Compliant, bool bIdentifier, MathEdit.Configuration Configuration)
		{
			InitializeComponent();
			if ( bIdentifier )
			{
				rbIdentifier.Checked = true;
			}
			else
			{
				rbOperator.Checked = true;
			}
			m_MathMLEntityManager = MathMLEntityManager;
			m_FontCollection = FontCollection;
			m_WebEQ_Entities = WebEQ_Entities;
			m_bWebEQ_Compliant = bWebEQ_Compliant;
			// Called by hand because the Checked assignment above ran before the manager was
			// stored, so that event only set the Italic/Bold enabling and filled nothing; an
			// Operator start raises no event at all.
			rbIdentifier_CheckedChanged( this, EventArgs.Empty );
		}

		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if ( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.rbIdentifier = new System.Windows.Forms.RadioButton();
			this.rbOperator = new System.Windows.Forms.RadioButton();
			this.cbItalic = new System.Windows.Forms.CheckBox();
			this.cbBold = new System.Windows.Forms.CheckBox();
			this.clbCategories = new System.Windows.Forms.CheckedListBox();
			this.lvEntities = new System.Windows.Forms.ListView();
			this.chSymbol = new System.Windows.Forms.ColumnHeader();
			this.chName = new System.Windows.Forms.ColumnHeader();
			this.chDescription = new System.Windows.Forms.ColumnHeader();
			this.lbPreview = new System.Windows.Forms.Label();
			this.pbOk = new System.Windows.Forms.Button();
			this.pbCancel = new System.Windows.Forms.Button();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// rbIdentifier
			// 
			this.rbIdentifier.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbIdentifier.Location = new System.Drawing.Point( 8, 16 );
			this.rbIdentifier.Name = "rbIdentifier";
			this.rbIdentifier.TabIndex = 0;
			this.rbIdentifier.Text = "Identifier";
			this.rbIdentifier.CheckedChanged += new System.EventHandler( this.rbIdentifier_CheckedChanged );
			// 
			// rbOperator
			// 
			this.rbOperator.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbOperator.Location = new System.Drawing.Point( 8, 40 );
			this.rbOperator.Name = "rbOperator";
			this.rbOperator.TabIndex = 1;
			this.rbOperator.Text = "Operator";
			// 
			// cbItalic
			// 
			this.cbItalic.Checked = true;
			this.cbItalic.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.cbItalic.Location = new System.Drawing.Point( 120, 16 );
			this.cbItalic.Name = "cbItalic";
			this.cbItalic.Size = new System.Drawing.Size( 80, 24 );
			this.cbItalic.TabIndex = 2;
			this.cbItalic.Text = "Italic";
			// 
			// cbBold
			// 
			this.cbBold.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.cbBold.Location = new System.Drawing.Point( 120, 40 );
			this.cbBold.Name = "cbBold";
			this.cbBold.Size = new System.Drawing.Size( 80, 24 );
			this.cbBold.TabIndex = 3;
			this.cbBold.Text = "Bold";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.AddRange( new System.Windows.Forms.Control[] {
																					  this.rbIdentifier,
																					  this.rbOperator,
																					  this.cbItalic,
																					  this.cbBold} );
			this.groupBox1.Location = new System.Drawing.Point( 4, 4 );
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size( 212, 70 );
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Insert as";
			// 
			// clbCategories
			// 
			this.clbCategories.CheckOnClick = true;
			this.clbCategories.IntegralHeight = false;
			this.clbCategories.Location = new System.Drawing.Point( 4, 80 );
			this.clbCategories.Name = "clbCategories";
			this.clbCategories.Size = new System.Drawing.Size( 212, 236 );
			this.clbCategories.TabIndex = 1;
			this.clbCategories.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler( this.clbCategories_ItemCheck );
			// 
			// lvEntities
			// 
			this.chSymbol.Text = "Symbol";
			this.chSymbol.Width = 56;
			this.chName.Text = "Name";
			this.chName.Width = 110;
			this.chDescription.Text = "Description";
			this.chDescription.Width = 220;
			this.lvEntities.Columns.AddRange( new System.Windows.Forms.ColumnHeader[] {
																						  this.chSymbol,
																						  this.chName,
																						  this.chDescription} );
			this.lvEntities.FullRowSelect = true;
			this.lvEntities.HideSelection = false;
			this.lvEntities.Location = new System.Drawing.Point( 222, 8 );
			this.lvEntities.MultiSelect = false;
			this.lvEntities.Name = "lvEntities";
			this.lvEntities.Size = new System.Drawing.Size( 410, 308 );
			this.lvEntities.TabIndex = 2;
			this.lvEntities.View = System.Windows.Forms.View.Details;
			this.lvEntities.SelectedIndexChanged += new System.EventHandler( this.lvEntities_SelectedIndexChanged );
			this.lvEntities.DoubleClick += new System.EventHandler( this.pbOk_Click );
			// 
			// lbPreview
			// 
			this.lbPreview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lbPreview.Font = new System.Drawing.Font( "Times New Roman", 20F );
			this.lbPreview.Location = new System.Drawing.Point( 4, 322 );
			this.lbPreview.Name = "lbPreview";
			this.lbPreview.Size = new System.Drawing.Size( 48, 40 );
			this.lbPreview.TabIndex = 3;
			this.lbPreview.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// pbOk
			// 
			this.pbOk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.pbOk.Location = new System.Drawing.Point( 490, 330 );
			this.pbOk.Name = "pbOk";
			this.pbOk.Size = new System.Drawing.Size( 66, 23 );
			this.pbOk.TabIndex = 4;
			this.pbOk.Text = "Ok";
			this.pbOk.Click += new System.EventHandler( this.pbOk_Click );
			// 
			// pbCancel
			// 
			this.pbCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.pbCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.pbCancel.Location = new System.Drawing.Point( 564, 330 );
			this.pbCancel.Name = "pbCancel";
			this.pbCancel.Size = new System.Drawing.Size( 66, 23 );
			this.pbCancel.TabIndex = 5;
			this.pbCancel.Text = "Cancel";
			// 
			// DlgInsertEntity
			// 
			this.AcceptButton = this.pbOk;
			this.CancelButton = this.pbCancel;
			this.ClientSize = new System.Drawing.Size( 638, 368 );
			this.Controls.AddRange( new System.Windows.Forms.Control[] {
																		   this.groupBox1,
																		   this.clbCategories,
																		   this.lvEntities,
																		   this.lbPreview,
																		   this.pbOk,
																		   this.pbCancel} );
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "DlgInsertEntity";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Insert Symbol";
			this.groupBox1.ResumeLayout( false );
			this.ResumeLayout( false );
		}

		#region lists
		/// <summary>
		/// Read by both fill methods, so the category list and the entity list always follow the
		/// current radio choice.
		/// </summary>
		private CUnicodeCategories_Filter Filter
		{
			get
			{
				if ( rbIdentifier.Checked )
				{
					return m_MathMLEntityManager.m_UnicodeCategories_Filter_mi;
				}
				return m_MathMLEntityManager.m_UnicodeCategories_Filter_mo;
			}
		}

		private void fillCategories()
		{
			m_bFilling = true;
			clbCategories.Items.Clear();
			CUnicodeCategories_Filter filter = Filter;
			for ( int i = 0; i < filter.Length; i++ )
			{
				CUnicodeCategory_Filter_Item item = filter.getItem_ByIndex( i );
				// Each list entry is the filter item itself, so clbCategories_ItemCheck can cast
				// it back and change the shared filter in place.
				clbCategories.Items.Add( item, item.Active );
			}
			m_bFilling = false;
		}

		/// <summary>
		/// Lists the visible entities of the active categories of the current type; in WebEQ
		/// compliant mode only the entities WebEQ knows.
		/// </summary>
		private void fillEntities()
		{
			CUnicodeCategories_Filter filter = Filter;
			lvEntities.BeginUpdate();
			lvEntities.Items.Clear();
			foreach ( CMathMLEntity entity in m_MathMLEntityManager.Entities )
			{
				CUnicodeCategory_Item category = entity.UnicodeCategory;
				if ( category == null || !entity.Visible )
					continue;
				// a category of the other type is not in this filter: not active here
				if ( !filter.IsActive( category.ID ) )
					continue;
				// The WebEQ test applies only when a WebEQ table was given; with none, every
				// visible entity of an active category is listed.
				if ( m_bWebEQ_Compliant && m_WebEQ_Entities != null && !m_WebEQ_Entities.Contains( entity.Name ) )
					continue;
				ListViewItem lvi = new ListViewItem( new string[] { getText( entity ), entity.Name, entity.Description } );
				lvi.Tag = entity;
				lvEntities.Items.Add( lvi );
			}
			lvEntities.EndUpdate();
			showPreview( null );
		}

		private static string getText(CMathMLEntity entity)
		{
			try
			{
				// Unicode holds a hex code point: "41" parses to 0x41 and gives "A", and a value
				// above FFFF gives a surrogate pair. Text that cannot be parsed or converted gives
				// "".
				return char.ConvertFromUtf32( int.Parse( entity.Unicode, NumberStyles.HexNumber ) );
			}
			catch
			{
				return "";
			}
		}

		/// <summary>
		/// Shows the symbol in its own font when the font collection holds it.
		/// </summary>
		private void showPreview(CMathMLEntity entity)
		{
			lbPreview.Text = "";
			if ( entity == null )
				return;
			FontFamily ff = null;
			// The font's own glyph is shown only when the entity names both a family and a
			// character position and the collection holds that family; otherwise the Unicode text
			// is shown in Times New Roman.
			if ( m_FontCollection != null && entity.FontFamily.Length > 0 && entity.FontCharPos.Length > 0 )
			{
				ff = m_FontCollection.getFontFamily( entity.FontFamily );
			}
			if ( ff != null )
			{
				lbPreview.Font = new Font( ff, 20F );
				lbPreview.Text = entity.Char.ToString();
			}
			else
			{
				lbPreview.Font = new Font( "Times New Roman", 20F );
				lbPreview.Text = getText( entity );
			}
		}
		#endregion

		#region callbacks
		private void rbIdentifier_CheckedChanged(object sender, System.EventArgs e)
		{
			cbItalic.Enabled = rbIdentifier.Checked;
			cbBold.Enabled = rbIdentifier.Checked;
			if ( m_MathMLEntityManager != null )
			{
				fillCategories();
				fillEntities();
			}
		}

		private void clbCategories_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
			if ( m_bFilling )
				return;
			CUnicodeCategory_Filter_Item item = (CUnicodeCategory_Filter_Item)clbCategories.Items[e.Index];
			// ItemCheck fires before the box changes, so the new state must come from e.NewValue,
			// not from the list.
			item.Active = ( e.NewValue == CheckState.Checked );
			fillEntities();
		}

		private void lvEntities_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			m_Entity = null;
			if ( lvEntities.SelectedItems.Count > 0 )
			{
				m_Entity = (CMathMLEntity)lvEntities.SelectedItems[0].Tag;
			}
			showPreview( m_Entity );
		}

		private void pbOk_Click(object sender, System.EventArgs e)
		{
			// DialogResult is OK even with no row selected, so callers must test OK (or a null
			// getEntity()) rather than the dialog result.
			m_OK = ( m_Entity != null );
			this.DialogResult = DialogResult.OK;
		}
		#endregion

		#region Properties
		public CMathMLEntity getEntity()
		{
			return m_Entity;
		}

		public bool OK
		{
			get { return m_OK; }
		}

		public bool Identifier
		{
			get { return rbIdentifier.Checked; }
		}

		public bool Italic
		{
			get { return cbItalic.Checked; }
		}

		public bool Bold
		{
			get { return cbBold.Checked; }
		}
		#endregion
	}
}
