/*
 * Shows a given string in a borderless multiline Courier New text box that fills a sizable tool
 * window centred on its parent, with both scroll bars and no word wrap. The constructor fills the
 * box and puts the caret at the start; Escape closes the window and Ctrl+A selects all text.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Garlanix.EditControl
{
	public class DlgSourceView : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox textBox1;
		private System.ComponentModel.Container components = null;

		public DlgSourceView(string sSource)
		{
			
			// This must run first, since textBox1 is only created inside InitializeComponent.
			InitializeComponent();
			textBox1.Text = sSource;
			textBox1.SelectionStart = 0;
			textBox1.SelectionLength = 0;

		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}


		private void InitializeComponent()
		{
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // textBox1
            // 
            this.textBox1.AutoSize = false;
            this.textBox1.BackColor = System.Drawing.Color.White;
            this.textBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBox1.Font = new System.Drawing.Font("Courier New", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBox1.Location = new System.Drawing.Point(0, 0);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBox1.Size = new System.Drawing.Size(552, 436);
            this.textBox1.TabIndex = 0;
            this.textBox1.Text = "";
            this.textBox1.WordWrap = false;
            // 
            // DlgSourceView
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(552, 436);
            this.Controls.Add(this.textBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "DlgSourceView";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "XML View";
            this.ResumeLayout(false);

		}

        protected override bool ProcessDialogKey(Keys keyData)
        {
            Keys key = keyData;

            switch (key)
            {
                case Keys.Escape:
                    this.Close();
                    break;
                case ((Keys.Control | Keys.A)):
                    textBox1.SelectAll();
                    break;
            }

            // Both handled keys still pass on to the base handler after acting.
            return base.ProcessDialogKey(keyData);
        }

	}
}
