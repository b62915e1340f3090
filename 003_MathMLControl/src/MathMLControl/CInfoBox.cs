/*
 * Shows two read-only text boxes side by side, each inside a panel docked to the left or right
 * edge; InfoText1 and InfoText2 read and write their text. Whenever a panel's size changes, its
 * text box is reset to fill that panel with a 2 px inset.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace MathMLControl
{
	/// <summary>
	/// Summary description for CInfoBox.
	/// </summary>
	internal class CInfoBox : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.TextBox label1;
		private System.Windows.Forms.TextBox label2;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public CInfoBox()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			
			this.panel1.SizeChanged +=new EventHandler(panel1_SizeChanged);
			this.panel2.SizeChanged +=new EventHandler(panel2_SizeChanged);
		}

		public string InfoText1
		{
			set{this.label1.Text = value;}
			get{return this.label1.Text;}
		}
		public string InfoText2
		{
			set{this.label2.Text = value;}
			get{return this.label2.Text;}
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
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

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.panel1 = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.TextBox();
			this.panel2 = new System.Windows.Forms.Panel();
			this.label2 = new System.Windows.Forms.TextBox();
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.label1);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(256, 24);
			this.panel1.TabIndex = 0;
			// 
			// label1
			// 
			this.label1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.label1.Location = new System.Drawing.Point(2, 2);
			this.label1.Name = "label1";
			this.label1.ReadOnly = true;
			this.label1.Size = new System.Drawing.Size(252, 20);
			this.label1.TabIndex = 0;
			this.label1.Text = "";
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.label2);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Right;
			this.panel2.Location = new System.Drawing.Point(256, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(256, 24);
			this.panel2.TabIndex = 1;
			// 
			// label2
			// 
			this.label2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.label2.Location = new System.Drawing.Point(2, 2);
			this.label2.Name = "label2";
			this.label2.ReadOnly = true;
			this.label2.Size = new System.Drawing.Size(252, 20);
			this.label2.TabIndex = 0;
			this.label2.Text = "";
			// 
			// CInfoBox
			// 
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.panel1);
			this.Name = "CInfoBox";
			this.Size = new System.Drawing.Size(512, 24);
			this.panel1.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		protected override void OnResize(System.EventArgs e)
		{	base.OnResize (e);	}

		/// <summary>
		/// Keeps a 2 px margin on every side; e.g. a 256 by 24 panel gives a 252 by 20 box at
		/// (2,2). Math.Max keeps the size from going negative when the panel is under 4 px.
		/// </summary>
		private void panel1_SizeChanged(object sender, System.EventArgs e)
		{
			try
			{	this.label1.SetBounds(2, 2, Math.Max(0,this.panel1.Width-4), Math.Max(0,this.panel1.Height-4));	}
			catch{}
		}

		private void panel2_SizeChanged(object sender, System.EventArgs e)
		{
			try
			{	this.label2.SetBounds(2, 2, Math.Max(0,this.panel2.Width-4), Math.Max(0,this.panel2.Height-4));	}
			catch{}
		}
	}
}
