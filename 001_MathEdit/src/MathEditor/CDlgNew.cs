/*
 * A small dialog asks whether a new equation uses the display or inline style. The OK and Cancel
 * buttons and the Enter and Escape keys set DialogResult, which closes the dialog. The caller then
 * checks that result and reads DisplayStyle.
 */
namespace MathEditor
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	public class CDlgNew : System.Windows.Forms.Form
	{
		#region GUI declarations

		private System.Windows.Forms.Button pbOk;
		private System.Windows.Forms.Button pbCancel;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.RadioButton rbDisplay;
		private System.Windows.Forms.RadioButton rbInline;
		private System.ComponentModel.Container components = null;

		public CDlgNew()
		{
			InitializeComponent();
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = 
				new System.Resources.ResourceManager( typeof( CDlgNew ) );
			this.rbDisplay = new System.Windows.Forms.RadioButton();
			this.rbInline = new System.Windows.Forms.RadioButton();
			this.pbOk = new System.Windows.Forms.Button();
			this.pbCancel = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// rbDisplay
			// 
			this.rbDisplay.Checked = true;
			this.rbDisplay.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbDisplay.Location = new System.Drawing.Point( 8, 16 );
			this.rbDisplay.Name = "rbDisplay";
			this.rbDisplay.TabIndex = 0;
			this.rbDisplay.TabStop = true;
			this.rbDisplay.Text = "Display";
			// 
			// rbInline
			// 
			this.rbInline.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbInline.Location = new System.Drawing.Point( 8, 40 );
			this.rbInline.Name = "rbInline";
			this.rbInline.TabIndex = 1;
			this.rbInline.Text = "Inline";
			// 
			// pbOk
			// 
			this.pbOk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.pbOk.Location = new System.Drawing.Point( 2, 80 );
			this.pbOk.Name = "pbOk";
			this.pbOk.Size = new System.Drawing.Size( 66, 23 );
			this.pbOk.TabIndex = 2;
			this.pbOk.Text = "Ok";
			this.pbOk.Click += new System.EventHandler( this.pbOk_Click );
			// 
			// pbCancel
			// 
			this.pbCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.pbCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.pbCancel.Location = new System.Drawing.Point( 74, 80 );
			this.pbCancel.Name = "pbCancel";
			this.pbCancel.Size = new System.Drawing.Size( 62, 23 );
			this.pbCancel.TabIndex = 3;
			this.pbCancel.Text = "Cancel";
			this.pbCancel.Click += new System.EventHandler( this.pbCancel_Click );
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.AddRange( new System.Windows.Forms.Control[] {
																					  this.rbInline,
																					  this.rbDisplay} );
			this.groupBox1.Location = new System.Drawing.Point( 2, 4 );
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size( 134, 70 );
			this.groupBox1.TabIndex = 4;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Display Style";
			// 
			// CDlgNew
			// 
			this.AcceptButton = this.pbOk;
			this.AutoScaleBaseSize = new System.Drawing.Size( 5, 13 );
			this.CancelButton = this.pbCancel;
			this.ClientSize = new System.Drawing.Size( 142, 106 );
			this.Controls.AddRange( new System.Windows.Forms.Control[] {
																		   this.groupBox1,
																		   this.pbCancel,
																		   this.pbOk} );
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Icon = ( ( System.Drawing.Icon )( resources.GetObject( "$this.Icon" ) ) );
			this.Name = "CDlgNew";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "New Equation";
			this.groupBox1.ResumeLayout( false );
			this.ResumeLayout( false );

		}
		#endregion
		#endregion

		#region callbacks
		/// <summary>
		/// Enter and Escape are handled here before the base handling, so Enter gives OK and Escape
		/// gives Cancel whichever control has focus. Other keys go on to the base form.
		/// </summary>
		protected override bool ProcessDialogKey( Keys keyData )
		{
			if ( keyData == Keys.Enter )
			{
				this.DialogResult = DialogResult.OK;
				return true;
			}
			if ( keyData == Keys.Escape ) 
			{
				this.DialogResult = DialogResult.Cancel;
				return true;
			}
			return base.ProcessDialogKey( keyData );
		}

		private void pbOk_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
		}
		private void pbCancel_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}
		#endregion

		#region Properties
		/// <summary>
		/// True when Display is selected, which is the starting choice. False means Inline.
		/// </summary>
		public bool DisplayStyle
		{
			get
			{
				return rbDisplay.Checked;
			}
		}
		#endregion
	}
}
