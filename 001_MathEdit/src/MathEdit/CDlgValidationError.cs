/*
 * Shows a validation message in a read-only, scrollable box under an optional file line. The one
 * Ok button is both the accept and the cancel button, so Enter and Escape also close the dialog
 * with OK.
 */
namespace MathEdit
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	/// <summary>
	/// Shows a validation error of the document, with the file it was read from when there is one.
	/// </summary>
	public class CDlgValidationError : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lbFile;
		private System.Windows.Forms.TextBox tbMessage;
		private System.Windows.Forms.Button pbOk;
		private System.ComponentModel.Container components = null;

		public CDlgValidationError(string sFileName, string sMessage, MathEdit.enumApplication Application)
		{
			InitializeComponent();
			// An empty name leaves the file label blank above the message.
			if ( sFileName.Length > 0 )
			{
				lbFile.Text = "File: " + sFileName;
			}
			tbMessage.Text = sMessage;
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
			this.lbFile = new System.Windows.Forms.Label();
			this.tbMessage = new System.Windows.Forms.TextBox();
			this.pbOk = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lbFile
			// 
			this.lbFile.Location = new System.Drawing.Point( 8, 8 );
			this.lbFile.Name = "lbFile";
			this.lbFile.Size = new System.Drawing.Size( 384, 16 );
			this.lbFile.TabIndex = 0;
			// 
			// tbMessage
			// 
			this.tbMessage.Location = new System.Drawing.Point( 8, 28 );
			this.tbMessage.Multiline = true;
			this.tbMessage.Name = "tbMessage";
			this.tbMessage.ReadOnly = true;
			this.tbMessage.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.tbMessage.Size = new System.Drawing.Size( 384, 120 );
			this.tbMessage.TabIndex = 1;
			// 
			// pbOk
			// 
			this.pbOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.pbOk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.pbOk.Location = new System.Drawing.Point( 164, 156 );
			this.pbOk.Name = "pbOk";
			this.pbOk.Size = new System.Drawing.Size( 72, 23 );
			this.pbOk.TabIndex = 2;
			this.pbOk.Text = "Ok";
			// 
			// CDlgValidationError
			// 
			this.AcceptButton = this.pbOk;
			this.CancelButton = this.pbOk;
			this.ClientSize = new System.Drawing.Size( 400, 188 );
			this.Controls.AddRange( new System.Windows.Forms.Control[] {
																		   this.lbFile,
																		   this.tbMessage,
																		   this.pbOk} );
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "CDlgValidationError";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Validation Error";
			this.ResumeLayout( false );
		}
	}
}
