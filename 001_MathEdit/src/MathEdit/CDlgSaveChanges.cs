/*
 * Asks whether to save the document, worded from the file name and whether the file is missing.
 * Yes, or Enter, sets OK and closes with DialogResult.OK. No, or Escape, closes with Cancel and
 * leaves OK false, so callers read OK after the dialog returns.
 */
namespace MathEdit
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	/// <summary>
	/// Asks whether to save the document. OK is true when the user chose Yes.
	/// </summary>
	public class CDlgSaveChanges : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lbMessage;
		private System.Windows.Forms.Button pbYes;
		private System.Windows.Forms.Button pbNo;
		private System.ComponentModel.Container components = null;

		private bool m_OK = false;

		public CDlgSaveChanges(string sFileName, bool bFileIsMissing)
		{
			InitializeComponent();
			string sTitle = "";
			// A null name, or a path GetFileName rejects, lands in the catch and leaves the title
			// empty.
			try
			{
				if ( sFileName.Length > 0 )
				{
					sTitle = System.IO.Path.GetFileName( sFileName );
				}
			}
			catch
			{
			}
			if ( bFileIsMissing )
			{
				lbMessage.Text = "The file " + sTitle + " does not exist any more. Save the document?";
			}
			else if ( sTitle.Length > 0 )
			{
				lbMessage.Text = "Save changes to " + sTitle + " ?";
			}
			else
			{
				lbMessage.Text = "Save changes?";
			}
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
			this.lbMessage = new System.Windows.Forms.Label();
			this.pbYes = new System.Windows.Forms.Button();
			this.pbNo = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lbMessage
			// 
			this.lbMessage.Location = new System.Drawing.Point( 12, 12 );
			this.lbMessage.Name = "lbMessage";
			this.lbMessage.Size = new System.Drawing.Size( 296, 48 );
			this.lbMessage.TabIndex = 0;
			// 
			// pbYes
			// 
			this.pbYes.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.pbYes.Location = new System.Drawing.Point( 84, 68 );
			this.pbYes.Name = "pbYes";
			this.pbYes.Size = new System.Drawing.Size( 72, 23 );
			this.pbYes.TabIndex = 1;
			this.pbYes.Text = "Yes";
			this.pbYes.Click += new System.EventHandler( this.pbYes_Click );
			// 
			// pbNo
			// 
			this.pbNo.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.pbNo.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.pbNo.Location = new System.Drawing.Point( 164, 68 );
			this.pbNo.Name = "pbNo";
			this.pbNo.Size = new System.Drawing.Size( 72, 23 );
			this.pbNo.TabIndex = 2;
			this.pbNo.Text = "No";
			// 
			// CDlgSaveChanges
			// 
			this.AcceptButton = this.pbYes;
			this.CancelButton = this.pbNo;
			this.ClientSize = new System.Drawing.Size( 320, 100 );
			this.Controls.AddRange( new System.Windows.Forms.Control[] {
																		   this.lbMessage,
																		   this.pbYes,
																		   this.pbNo} );
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "CDlgSaveChanges";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Save Changes";
			this.ResumeLayout( false );
		}

		private void pbYes_Click(object sender, System.EventArgs e)
		{
			m_OK = true;
			// m_OK is set before DialogResult closes the form, so OK is already true when the
			// dialog returns.
			this.DialogResult = DialogResult.OK;
		}

		public bool OK
		{
			get
			{
				return m_OK;
			}
		}
	}
}
