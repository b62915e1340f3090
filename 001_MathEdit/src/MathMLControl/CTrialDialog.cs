/*
 * Builds a fixed-size dialog centered on the screen with a two-line message and one OK button;
 * Enter and Escape both press that button, so ShowDialog then returns OK.
 */
namespace MathMLControl
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	/// <summary>
	/// Reminder shown by the unlicensed control: it runs as a trial version.
	/// </summary>
	public class CTrialDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lbMessage;
		private System.Windows.Forms.Button pbOk;
		private System.ComponentModel.Container components = null;

		public CTrialDialog()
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

		private void InitializeComponent()
		{
			this.lbMessage = new System.Windows.Forms.Label();
			this.pbOk = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lbMessage
			// 
			this.lbMessage.Location = new System.Drawing.Point( 12, 12 );
			this.lbMessage.Name = "lbMessage";
			this.lbMessage.Size = new System.Drawing.Size( 296, 60 );
			this.lbMessage.TabIndex = 0;
			this.lbMessage.Text = "This copy of the MathML control is not licensed.\r\nIt runs as a trial version.";
			// 
			// pbOk
			// 
			this.pbOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.pbOk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.pbOk.Location = new System.Drawing.Point( 124, 80 );
			this.pbOk.Name = "pbOk";
			this.pbOk.Size = new System.Drawing.Size( 72, 23 );
			this.pbOk.TabIndex = 1;
			this.pbOk.Text = "Ok";
			// 
			// CTrialDialog
			// 
			this.AcceptButton = this.pbOk;
			this.CancelButton = this.pbOk;
			this.ClientSize = new System.Drawing.Size( 320, 112 );
			this.Controls.AddRange( new System.Windows.Forms.Control[] {
																		   this.lbMessage,
																		   this.pbOk} );
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CTrialDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Trial Version";
			this.ResumeLayout( false );
		}
	}
}
