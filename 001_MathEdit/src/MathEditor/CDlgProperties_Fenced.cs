/*
 * Edits the open delimiter, close delimiter and separators of a fenced node in a modal dialog. The
 * constructor reads the node's attributes into m_FencedAttributes and shows them on two radio
 * groups and a text box. From then on, each CheckedChanged handler calls setOpen or setClose and
 * the text box handler writes separators, so the attribute object is rewritten as the user edits.
 * Ok becomes true only through the Ok button or Enter. Cancel and Escape leave it false, so the
 * caller reads Ok and m_FencedAttributes after the dialog closes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using MathEdit.Node;
using MathEdit;
namespace MathEditor
{
	/// <summary>
	/// Summary description for CDlgProperties_Fenced.
	/// </summary>
	internal class CDlgProperties_Fenced : System.Windows.Forms.Form
	{
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.TextBox tbSeparators;
		private System.Windows.Forms.Button pbCancel;
		private System.Windows.Forms.Button pbOk;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.RadioButton rbopen1;
		private System.Windows.Forms.RadioButton rbopen4;
		private System.Windows.Forms.RadioButton rbopen2;
		private System.Windows.Forms.RadioButton rbopen3;
		private System.Windows.Forms.RadioButton rbopen5;
		private System.Windows.Forms.RadioButton rbclose2;
		private System.Windows.Forms.RadioButton rbclose3;
		private System.Windows.Forms.RadioButton rbclose1;
		private System.Windows.Forms.RadioButton rbclose4;
		private System.Windows.Forms.RadioButton rbclose5;
		/// <summary>
		/// Set only by pbOk_Click and by the Enter path in ProcessDialogKey.
		/// </summary>
		private bool m_bOk = false;
		/// <summary>
		/// Stays null when the node has no layout, so every handler checks for null before writing
		/// to it.
		/// </summary>
		public AM.CFencedAttributes m_FencedAttributes;
		private System.Windows.Forms.RadioButton rbopen6;
		private System.Windows.Forms.RadioButton rbclose6;

		public CDlgProperties_Fenced(CNode node)
		{
			// Must run before the Checked and Text assignments below, because it creates the
			// controls and wires their handlers. Setting Checked to true then fires setOpen or
			// setClose, which writes that button's value back into the attributes.
			InitializeComponent();
			if(node.layout != null) 
			{  // read fenced attributes
				m_FencedAttributes = AM.CAttributeManager.readFencedAttributes(node);
				if(m_FencedAttributes == null) 
					m_FencedAttributes = new AM.CFencedAttributes();
				if(m_FencedAttributes != null) 
				{	
					// separators
					if(m_FencedAttributes.separators.Length > 0) 
					{
						// "NONE" is the stored marker for no separators and shows as an empty box.
						// An empty separators string leaves the designer default "," on screen
						// without writing it back.
						if(m_FencedAttributes.separators == "NONE")
							tbSeparators.Text = "";
						else
							tbSeparators.Text = m_FencedAttributes.separators;
					}
					if(m_FencedAttributes.open.Length > 0) 
					{
						// Any value whose first character is '<' or code 9001 (the same number as
						// the 0x2329 that setOpen writes) counts as rbopen5. So "<<" checks
						// rbopen5, and its handler then replaces it with that single character.
						if(m_FencedAttributes.open == "(" || 
							m_FencedAttributes.open == "{" ||
							m_FencedAttributes.open == "[" || 
							m_FencedAttributes.open == "|" ||
							m_FencedAttributes.open == "<" ||
							m_FencedAttributes.open[0] == 9001 ||           // left delimiter
							m_FencedAttributes.open[0] == '<')      
						{
							if(m_FencedAttributes.open == "(")
								rbopen1.Checked = true;
							else
							if(m_FencedAttributes.open == "{")
								rbopen2.Checked = true;
							else
							if(m_FencedAttributes.open == "[")
								rbopen3.Checked = true;
							else
							if(m_FencedAttributes.open == "|")
								rbopen4.Checked = true;
							else
							if(m_FencedAttributes.open == "<" || m_FencedAttributes.open[0] == 9001 || m_FencedAttributes.open[0] == '<') 
								rbopen5.Checked = true;
						}
						else
						if(m_FencedAttributes.open == "NONE") 
							rbopen6.Checked = true;
						else
						{
							// An unrecognised value, e.g. "/", leaves no button checked, so
							// setOpen never runs for it and the value is kept unless the user
							// picks a button.
							rbopen1.Checked = false;
							rbopen2.Checked = false;
							rbopen3.Checked = false;
							rbopen4.Checked = false;
							rbopen5.Checked = false;
							rbopen6.Checked = false;
						}
					}
					else
						rbopen1.Checked = true;		// '(' is default
					if(m_FencedAttributes.close.Length > 0) 
					{
						// Mirrors the open logic: ">" or a first character of '>' or 9002 (equal
						// to the 0x232A from setClose) selects rbclose5.
						if(m_FencedAttributes.close == ")" ||
							m_FencedAttributes.close == "}" ||
							m_FencedAttributes.close == "]" ||
							m_FencedAttributes.close == "|" || 
							m_FencedAttributes.close == ">" ||
							m_FencedAttributes.close[0] == 9002 ||           // right delimiter
							m_FencedAttributes.close[0] == '>')      
						{
							if(m_FencedAttributes.close == ")")
								rbclose1.Checked = true;
							else
							if(m_FencedAttributes.close == "}")
								rbclose2.Checked = true;
							else
							if(m_FencedAttributes.close == "]")
								rbclose3.Checked = true;
							else
							if(m_FencedAttributes.close == "|")
								rbclose4.Checked = true;
							else
							if(m_FencedAttributes.close == ">" || m_FencedAttributes.close[0] == 9002 || (m_FencedAttributes.close[0] == '>' )) 
								rbclose5.Checked = true;
						}
						else
						if(m_FencedAttributes.close == "NONE") 
							rbclose6.Checked = true;
						else
						{
							// As with open, an unknown close value is kept until the user chooses
							// a button.
							rbclose1.Checked = false;
							rbclose2.Checked = false;
							rbclose3.Checked = false;
							rbclose4.Checked = false;
							rbclose5.Checked = false;
							rbclose6.Checked = false;
						}
					}
					else
						rbclose1.Checked = true;		// ')' is default
				}
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// components is released only on managed disposal; base.Dispose runs in both cases.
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
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{ 
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CDlgProperties_Fenced));
			this.tbSeparators = new System.Windows.Forms.TextBox();
			this.pbCancel = new System.Windows.Forms.Button();
			this.pbOk = new System.Windows.Forms.Button();
			this.rbopen1 = new System.Windows.Forms.RadioButton();
			this.rbopen4 = new System.Windows.Forms.RadioButton();
			this.rbopen2 = new System.Windows.Forms.RadioButton();
			this.rbopen3 = new System.Windows.Forms.RadioButton();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.rbopen6 = new System.Windows.Forms.RadioButton();
			this.rbopen5 = new System.Windows.Forms.RadioButton();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.rbclose6 = new System.Windows.Forms.RadioButton();
			this.rbclose2 = new System.Windows.Forms.RadioButton();
			this.rbclose3 = new System.Windows.Forms.RadioButton();
			this.rbclose1 = new System.Windows.Forms.RadioButton();
			this.rbclose4 = new System.Windows.Forms.RadioButton();
			this.rbclose5 = new System.Windows.Forms.RadioButton();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.SuspendLayout();
			// 
			// tbSeparators
			// 
			this.tbSeparators.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tbSeparators.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.tbSeparators.Location = new System.Drawing.Point(16, 248);
			this.tbSeparators.Name = "tbSeparators";
			this.tbSeparators.Size = new System.Drawing.Size(144, 30);
			this.tbSeparators.TabIndex = 2;
			this.tbSeparators.Text = ",";
			this.tbSeparators.TextChanged += new System.EventHandler(this.tbSeparators_TextChanged);
			// 
			// pbCancel
			// 
			this.pbCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.pbCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.pbCancel.Location = new System.Drawing.Point(93, 296);
			this.pbCancel.Name = "pbCancel";
			this.pbCancel.Size = new System.Drawing.Size(75, 24);
			this.pbCancel.TabIndex = 4;
			this.pbCancel.Text = "Cancel";
			this.pbCancel.Click += new System.EventHandler(this.pbCancel_Click);
			// 
			// pbOk
			// 
			this.pbOk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.pbOk.Location = new System.Drawing.Point(8, 296);
			this.pbOk.Name = "pbOk";
			this.pbOk.Size = new System.Drawing.Size(75, 24);
			this.pbOk.TabIndex = 3;
			this.pbOk.Text = "Ok";
			this.pbOk.Click += new System.EventHandler(this.pbOk_Click);
			// 
			// rbopen1
			// 
			this.rbopen1.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.rbopen1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbopen1.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.rbopen1.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.rbopen1.Location = new System.Drawing.Point(8, 24);
			this.rbopen1.Name = "rbopen1";
			this.rbopen1.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.rbopen1.Size = new System.Drawing.Size(32, 24);
			this.rbopen1.TabIndex = 0;
			this.rbopen1.Text = "(";
			this.rbopen1.CheckedChanged += new System.EventHandler(this.rbopen1_CheckedChanged);
			// 
			// rbopen4
			// 
			this.rbopen4.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.rbopen4.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbopen4.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.rbopen4.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.rbopen4.Location = new System.Drawing.Point(8, 114);
			this.rbopen4.Name = "rbopen4";
			this.rbopen4.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.rbopen4.Size = new System.Drawing.Size(32, 24);
			this.rbopen4.TabIndex = 3;
			this.rbopen4.Text = "|";
			this.rbopen4.CheckedChanged += new System.EventHandler(this.rbopen4_CheckedChanged);
			// 
			// rbopen2
			// 
			this.rbopen2.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.rbopen2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbopen2.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.rbopen2.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.rbopen2.Location = new System.Drawing.Point(8, 54);
			this.rbopen2.Name = "rbopen2";
			this.rbopen2.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.rbopen2.Size = new System.Drawing.Size(32, 24);
			this.rbopen2.TabIndex = 1;
			this.rbopen2.Text = "{";
			this.rbopen2.CheckedChanged += new System.EventHandler(this.rbopen2_CheckedChanged);
			// 
			// rbopen3
			// 
			this.rbopen3.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.rbopen3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbopen3.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.rbopen3.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.rbopen3.Location = new System.Drawing.Point(8, 84);
			this.rbopen3.Name = "rbopen3";
			this.rbopen3.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.rbopen3.Size = new System.Drawing.Size(32, 24);
			this.rbopen3.TabIndex = 2;
			this.rbopen3.Text = "[";
			this.rbopen3.CheckedChanged += new System.EventHandler(this.rbopen3_CheckedChanged);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                    this.rbopen6,
                                                                                    this.rbopen2,
                                                                                    this.rbopen3,
                                                                                    this.rbopen1,
                                                                                    this.rbopen4,
                                                                                    this.rbopen5});
			this.groupBox1.Location = new System.Drawing.Point(8, 8);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(56, 208);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "open";
			// 
			// rbopen6
			// 
			this.rbopen6.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.rbopen6.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbopen6.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.rbopen6.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.rbopen6.Location = new System.Drawing.Point(8, 176);
			this.rbopen6.Name = "rbopen6";
			this.rbopen6.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.rbopen6.Size = new System.Drawing.Size(32, 24);
			this.rbopen6.TabIndex = 5;
			this.rbopen6.CheckedChanged += new System.EventHandler(this.rbopen6_CheckedChanged);
			// 
			// rbopen5
			// 
			this.rbopen5.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.rbopen5.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbopen5.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.rbopen5.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.rbopen5.Location = new System.Drawing.Point(8, 144);
			this.rbopen5.Name = "rbopen5";
			this.rbopen5.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.rbopen5.Size = new System.Drawing.Size(32, 24);
			this.rbopen5.TabIndex = 4;
			this.rbopen5.Text = "<";
			this.rbopen5.CheckedChanged += new System.EventHandler(this.rbopen5_CheckedChanged);
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                    this.rbclose6,
                                                                                    this.rbclose2,
                                                                                    this.rbclose3,
                                                                                    this.rbclose1,
                                                                                    this.rbclose4,
                                                                                    this.rbclose5});
			this.groupBox2.Location = new System.Drawing.Point(112, 8);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(56, 208);
			this.groupBox2.TabIndex = 1;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "close";
			// 
			// rbclose6
			// 
			this.rbclose6.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.rbclose6.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbclose6.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.rbclose6.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.rbclose6.Location = new System.Drawing.Point(8, 176);
			this.rbclose6.Name = "rbclose6";
			this.rbclose6.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.rbclose6.Size = new System.Drawing.Size(32, 24);
			this.rbclose6.TabIndex = 5;
			this.rbclose6.CheckedChanged += new System.EventHandler(this.rbclose6_CheckedChanged);
			// 
			// rbclose2
			// 
			this.rbclose2.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.rbclose2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbclose2.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.rbclose2.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.rbclose2.Location = new System.Drawing.Point(8, 54);
			this.rbclose2.Name = "rbclose2";
			this.rbclose2.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.rbclose2.Size = new System.Drawing.Size(32, 24);
			this.rbclose2.TabIndex = 1;
			this.rbclose2.Text = "}";
			this.rbclose2.CheckedChanged += new System.EventHandler(this.rbclose2_CheckedChanged);
			// 
			// rbclose3
			// 
			this.rbclose3.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.rbclose3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbclose3.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.rbclose3.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.rbclose3.Location = new System.Drawing.Point(8, 84);
			this.rbclose3.Name = "rbclose3";
			this.rbclose3.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.rbclose3.Size = new System.Drawing.Size(32, 24);
			this.rbclose3.TabIndex = 2;
			this.rbclose3.Text = "]";
			this.rbclose3.CheckedChanged += new System.EventHandler(this.rbclose3_CheckedChanged);
			// 
			// rbclose1
			// 
			this.rbclose1.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.rbclose1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbclose1.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.rbclose1.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.rbclose1.Location = new System.Drawing.Point(8, 24);
			this.rbclose1.Name = "rbclose1";
			this.rbclose1.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.rbclose1.Size = new System.Drawing.Size(32, 24);
			this.rbclose1.TabIndex = 0;
			this.rbclose1.Text = ")";
			this.rbclose1.CheckedChanged += new System.EventHandler(this.rbclose1_CheckedChanged);
			// 
			// rbclose4
			// 
			this.rbclose4.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.rbclose4.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbclose4.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.rbclose4.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.rbclose4.Location = new System.Drawing.Point(8, 114);
			this.rbclose4.Name = "rbclose4";
			this.rbclose4.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.rbclose4.Size = new System.Drawing.Size(32, 24);
			this.rbclose4.TabIndex = 3;
			this.rbclose4.Text = "|";
			this.rbclose4.CheckedChanged += new System.EventHandler(this.rbclose4_CheckedChanged);
			// 
			// rbclose5
			// 
			this.rbclose5.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.rbclose5.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbclose5.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.rbclose5.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.rbclose5.Location = new System.Drawing.Point(8, 144);
			this.rbclose5.Name = "rbclose5";
			this.rbclose5.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.rbclose5.Size = new System.Drawing.Size(32, 24);
			this.rbclose5.TabIndex = 4;
			this.rbclose5.Text = ">";
			this.rbclose5.CheckedChanged += new System.EventHandler(this.rbclose5_CheckedChanged);
			// 
			// groupBox3
			// 
			this.groupBox3.Location = new System.Drawing.Point(8, 224);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(160, 64);
			this.groupBox3.TabIndex = 14;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "separators";
			// 
			// DlgProperties_Fenced
			// 
			this.AcceptButton = this.pbOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.CancelButton = this.pbCancel;
			this.ClientSize = new System.Drawing.Size(176, 330);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.groupBox2,
                                                                          this.groupBox1,
                                                                          this.pbOk,
                                                                          this.pbCancel,
                                                                          this.tbSeparators,
                                                                          this.groupBox3});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DlgAttributesFenced";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Fenced Properties";
			this.Load += new System.EventHandler(this.DlgAttributesFenced_Load);
			this.groupBox1.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Reads whichever button is checked rather than the sender, so the unchecking and checking
		/// events both leave the same value. If no button is checked, nothing is written.
		/// </summary>
		private void setOpen()
		{
			if(m_FencedAttributes == null)
				return;
			if(rbopen1.Checked)
				m_FencedAttributes.open = "(";
			else
			if(rbopen2.Checked)
				m_FencedAttributes.open = "{";
			else
			if(rbopen3.Checked)
				m_FencedAttributes.open = "[";
			else
			if(rbopen4.Checked)
				m_FencedAttributes.open = "|";
			else
			if(rbopen5.Checked)
				m_FencedAttributes.open = "" + (char)(0x2329);
			else
			if(rbopen6.Checked)
				m_FencedAttributes.open = "NONE";
		}

		/// <summary>
		/// Same scheme for close; rbclose5 stores the single character 0x232A, not "&gt;".
		/// </summary>
		private void setClose()
		{
			if(m_FencedAttributes == null)
				return;
			if(rbclose1.Checked)
				m_FencedAttributes.close = ")";
			else
			if(rbclose2.Checked)
				m_FencedAttributes.close = "}";
			else
			if(rbclose3.Checked)
				m_FencedAttributes.close = "]";
			else
			if(rbclose4.Checked)
				m_FencedAttributes.close = "|";
			else
			if(rbclose5.Checked)
				m_FencedAttributes.close = "" +  (char)(0x232A);
			else
			if(rbclose6.Checked)
				m_FencedAttributes.close = "NONE";
		}

		/// <summary>
		/// Ok is set before Close so the caller sees true once the dialog returns.
		/// </summary>
		private void pbOk_Click(object sender, System.EventArgs e)
		{
			Ok = true;
			Close();
		}

		private void pbCancel_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void rbopen1_CheckedChanged(object sender, System.EventArgs e)
		{
			setOpen();
		}

		private void rbopen2_CheckedChanged(object sender, System.EventArgs e)
		{
			setOpen();
		}

		private void rbopen3_CheckedChanged(object sender, System.EventArgs e)
		{
			setOpen();
		}

		private void rbopen4_CheckedChanged(object sender, System.EventArgs e)
		{
			setOpen();
		}

		private void rbopen5_CheckedChanged(object sender, System.EventArgs e)
		{
			setOpen();
		}

		private void rbclose1_CheckedChanged(object sender, System.EventArgs e)
		{
			setClose();
		}

		private void rbclose2_CheckedChanged(object sender, System.EventArgs e)
		{
			setClose();
		}

		private void rbclose3_CheckedChanged(object sender, System.EventArgs e)
		{
			setClose();
		}

		private void rbclose4_CheckedChanged(object sender, System.EventArgs e)
		{
			setClose();
		}

		private void rbclose5_CheckedChanged(object sender, System.EventArgs e)
		{
			setClose();
		}

		public bool Ok
		{
			get
			{
				return(m_bOk);
			}
			set
			{
				m_bOk = value;
			}
		}

		private void tbSeparators_TextChanged(object sender, System.EventArgs e)
		{
			// InitializeComponent sets the text to "," before m_FencedAttributes is assigned, and
			// this guard keeps that first event from throwing.
			if(m_FencedAttributes == null)
				return;
			// Clearing the box stores "NONE", which the constructor maps back to an empty box.
			if(tbSeparators.Text == "")
				m_FencedAttributes.separators = "NONE";
			else
				m_FencedAttributes.separators = tbSeparators.Text;
		}

		/// <summary>
		/// Catches Enter and Escape ahead of AcceptButton and CancelButton. Returning true marks
		/// the key consumed; other keys go to the base class.
		/// </summary>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			if (keyData == Keys.Enter) 
			{	
				Ok = true;
				Close();
			}
			else if (keyData == Keys.Escape)			
				Close();
			else return base.ProcessDialogKey(keyData);
			return(true);
		}

		private void rbopen6_CheckedChanged(object sender, System.EventArgs e)
		{
			setOpen();
		}

		private void rbclose6_CheckedChanged(object sender, System.EventArgs e)
		{
			setClose();
		}

		/// <summary>
		/// Wired to Load but empty; all loading happens in the constructor.
		/// </summary>
		private void DlgAttributesFenced_Load(object sender, System.EventArgs e)
		{
		}
	}
}
