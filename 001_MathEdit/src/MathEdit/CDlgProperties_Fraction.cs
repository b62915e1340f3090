/*
 * Modal dialog for editing a fraction node's attributes. The constructor reads the node's current
 * attributes into m_FractionAttributes, or starts a new object, and loads them into the controls.
 * Each control's change handler writes its value straight back into that object. The Ok button or
 * Enter sets OK to true before closing, while Cancel or Escape closes with OK still false. After
 * the dialog closes, the caller reads OK and m_FractionAttributes.
 */
namespace MathEdit
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	using AM;

	internal class CDlgProperties_Fraction : Form
	{
		private NumericUpDown box_linethickness;
		private GroupBox groupBox1;
		private RadioButton rb_numalign_left;
		private RadioButton rb_numalign_center;
		private RadioButton rb_numalign_right;
		private GroupBox groupBox2;
		private RadioButton rb_denomalign_left;
		private RadioButton rb_denomalign_Center;
		private RadioButton rb_denomalign_right;
        private CheckBox	box_bevelled;
		private GroupBox groupBox3;
		private GroupBox groupBox4;
		private Button pbCancel;
		private Button pbOk;

		/// <summary>
		/// Required designer variable.
		/// </summary>

		private Container components = null;

		public CDlgProperties_Fraction(MathEdit.Node.CNode node)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// A node without a layout skips reading and gets a fresh attribute object.
			if(node.layout!=null)
			{
				m_FractionAttributes = CAttributeManager.readFractionAttributes(node);

				if(m_FractionAttributes!=null)
				{
					// Setting a control here raises its change handler, which writes the same
					// value back into m_FractionAttributes.
					box_bevelled.Checked = m_FractionAttributes.bevelled;
					// The designer limits this box to 0..10, so a stored thickness outside that
					// range makes the Value setter throw.
					box_linethickness.Value = m_FractionAttributes.linethickness;

					// If numalign matches none of the three values, the designer's default
					// "center" button stays checked.
					if(m_FractionAttributes.numalign==enum_fracalign.left)
						rb_numalign_left.Checked = true;
					else if(m_FractionAttributes.numalign==enum_fracalign.center)
						rb_numalign_center.Checked = true;
					else if(m_FractionAttributes.numalign==enum_fracalign.right)
						rb_numalign_right.Checked = true;

					if(m_FractionAttributes.denomalign==enum_fracalign.left)
						rb_denomalign_left.Checked = true;
					else if(m_FractionAttributes.denomalign==enum_fracalign.center)
						rb_denomalign_Center.Checked = true;
					else if(m_FractionAttributes.denomalign==enum_fracalign.right)
						rb_denomalign_right.Checked = true;
				}
				else
				{
					// The controls keep their designer defaults and are not synced to this new
					// object until the user changes one.
					m_FractionAttributes = new CFractionAttributes();
				}
			}
			else
			{
				m_FractionAttributes = new CFractionAttributes();
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if(disposing == true && components!=null)
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CDlgProperties_Fraction));
			this.box_linethickness = new System.Windows.Forms.NumericUpDown();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.rb_numalign_left = new System.Windows.Forms.RadioButton();
			this.rb_numalign_center = new System.Windows.Forms.RadioButton();
			this.rb_numalign_right = new System.Windows.Forms.RadioButton();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.rb_denomalign_left = new System.Windows.Forms.RadioButton();
			this.rb_denomalign_Center = new System.Windows.Forms.RadioButton();
			this.rb_denomalign_right = new System.Windows.Forms.RadioButton();
			this.box_bevelled = new System.Windows.Forms.CheckBox();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.pbCancel = new System.Windows.Forms.Button();
			this.pbOk = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.box_linethickness)).BeginInit();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.groupBox4.SuspendLayout();
			this.SuspendLayout();
			// 
			// box_linethickness
			// 
			this.box_linethickness.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.box_linethickness.Location = new System.Drawing.Point(40, 24);
            this.box_linethickness.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.box_linethickness.Name = "box_linethickness";
            this.box_linethickness.Size = new System.Drawing.Size(64, 22);
            this.box_linethickness.TabIndex = 0;
            this.box_linethickness.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.box_linethickness.ValueChanged += new System.EventHandler(this.box_linethickness_ValueChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.rb_numalign_left,
            this.rb_numalign_center,
            this.rb_numalign_right});
            this.groupBox1.Location = new System.Drawing.Point(139, 8);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(272, 56);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Numerator alignment";
            // 
            // rb_numalign_left
            // 
            this.rb_numalign_left.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rb_numalign_left.Location = new System.Drawing.Point(16, 24);
            this.rb_numalign_left.Name = "rb_numalign_left";
            this.rb_numalign_left.Size = new System.Drawing.Size(56, 24);
            this.rb_numalign_left.TabIndex = 0;
            this.rb_numalign_left.Text = "left";
            this.rb_numalign_left.CheckedChanged += new System.EventHandler(this.rb_numalign_left_CheckedChanged);
            // 
            // rb_numalign_center
            // 
            this.rb_numalign_center.Checked = true;
            this.rb_numalign_center.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rb_numalign_center.Location = new System.Drawing.Point(96, 24);
            this.rb_numalign_center.Name = "rb_numalign_center";
            this.rb_numalign_center.Size = new System.Drawing.Size(80, 24);
            this.rb_numalign_center.TabIndex = 1;
            this.rb_numalign_center.TabStop = true;
            this.rb_numalign_center.Text = "center";
            this.rb_numalign_center.CheckedChanged += new System.EventHandler(this.rb_numalign_center_CheckedChanged);
            // 
            // rb_numalign_right
            // 
            this.rb_numalign_right.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rb_numalign_right.Location = new System.Drawing.Point(192, 24);
            this.rb_numalign_right.Name = "rb_numalign_right";
            this.rb_numalign_right.Size = new System.Drawing.Size(64, 24);
            this.rb_numalign_right.TabIndex = 2;
            this.rb_numalign_right.Text = "right";
            this.rb_numalign_right.CheckedChanged += new System.EventHandler(this.rb_numalign_right_CheckedChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.rb_denomalign_left,
            this.rb_denomalign_Center,
            this.rb_denomalign_right});
            this.groupBox2.Location = new System.Drawing.Point(139, 72);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(272, 56);
            this.groupBox2.TabIndex = 3;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Denominator alignment";
            // 
            // rb_denomalign_left
            // 
            this.rb_denomalign_left.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rb_denomalign_left.Location = new System.Drawing.Point(16, 24);
            this.rb_denomalign_left.Name = "rb_denomalign_left";
            this.rb_denomalign_left.Size = new System.Drawing.Size(56, 24);
            this.rb_denomalign_left.TabIndex = 0;
            this.rb_denomalign_left.Text = "left";
            this.rb_denomalign_left.CheckedChanged += new System.EventHandler(this.rb_denomalign_left_CheckedChanged);
            // 
            // rb_denomalign_Center
            // 
            this.rb_denomalign_Center.Checked = true;
            this.rb_denomalign_Center.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rb_denomalign_Center.Location = new System.Drawing.Point(96, 24);
            this.rb_denomalign_Center.Name = "rb_denomalign_Center";
            this.rb_denomalign_Center.Size = new System.Drawing.Size(80, 24);
            this.rb_denomalign_Center.TabIndex = 1;
            this.rb_denomalign_Center.TabStop = true;
            this.rb_denomalign_Center.Text = "center";
            this.rb_denomalign_Center.CheckedChanged += new System.EventHandler(this.rb_denomalign_Center_CheckedChanged);
            // 
            // rb_denomalign_right
            // 
            this.rb_denomalign_right.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rb_denomalign_right.Location = new System.Drawing.Point(192, 24);
            this.rb_denomalign_right.Name = "rb_denomalign_right";
            this.rb_denomalign_right.Size = new System.Drawing.Size(64, 24);
            this.rb_denomalign_right.TabIndex = 2;
            this.rb_denomalign_right.Text = "right";
            this.rb_denomalign_right.CheckedChanged += new System.EventHandler(this.rb_denomalign_right_CheckedChanged);
            // 
            // box_bevelled
            // 
            this.box_bevelled.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.box_bevelled.Location = new System.Drawing.Point(24, 24);
            this.box_bevelled.Name = "box_bevelled";
            this.box_bevelled.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.box_bevelled.Size = new System.Drawing.Size(80, 24);
            this.box_bevelled.TabIndex = 0;
            this.box_bevelled.Text = "Bevelled";
            this.box_bevelled.CheckedChanged += new System.EventHandler(this.box_bevelled_CheckedChanged);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.box_bevelled});
            this.groupBox3.Location = new System.Drawing.Point(8, 72);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(128, 56);
            this.groupBox3.TabIndex = 2;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Layout";
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.box_linethickness});
            this.groupBox4.Location = new System.Drawing.Point(8, 8);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(128, 56);
            this.groupBox4.TabIndex = 0;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Line Thickness";
            // 
            // pbCancel
            // 
            this.pbCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.pbCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.pbCancel.Location = new System.Drawing.Point(336, 136);
            this.pbCancel.Name = "pbCancel";
            this.pbCancel.TabIndex = 5;
            this.pbCancel.Text = "Cancel";
            this.pbCancel.Click += new System.EventHandler(this.pbCancel_Click);
            // 
            // pbOk
            // 
            this.pbOk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.pbOk.Location = new System.Drawing.Point(256, 136);
            this.pbOk.Name = "pbOk";
            this.pbOk.TabIndex = 4;
            this.pbOk.Text = "Ok";
            this.pbOk.Click += new System.EventHandler(this.pbOk_Click);
            // 
            // DlgAttributes_Fraction
            // 
            this.AcceptButton = this.pbOk;
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
            this.CancelButton = this.pbCancel;
            this.ClientSize = new System.Drawing.Size(416, 170);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                           this.pbOk,
                                                                           this.pbCancel,
                                                                           this.groupBox4,
                                                                           this.groupBox3,
                                                                           this.groupBox2,
                                                                           this.groupBox1});
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgAttributes_Fraction";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Fraction Properties";
            ((System.ComponentModel.ISupportInitialize)(this.box_linethickness)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox4.ResumeLayout(false);
            this.ResumeLayout(false);

        }

		#region Event Handlers
		private void box_bevelled_CheckedChanged(object sender, System.EventArgs e)
		{
			// Edits go into the shared object immediately, so it changes even if the dialog is
			// cancelled.
			m_FractionAttributes.bevelled = box_bevelled.Checked;
		}

		private void box_linethickness_ValueChanged(object sender, System.EventArgs e)
		{
			m_FractionAttributes.linethickness = (int)box_linethickness.Value;
		}

		private void setNumAlign()
		{
			// Moving the selection raises CheckedChanged on both the old and the new button, so
			// this can run twice. It reads whichever button is checked at that moment.
			if(rb_numalign_left.Checked)
				m_FractionAttributes.numalign = enum_fracalign.left;
			else if(rb_numalign_center.Checked)
				m_FractionAttributes.numalign = enum_fracalign.center;
			else if(rb_numalign_right.Checked)
				m_FractionAttributes.numalign = enum_fracalign.right;
		}

		private void setDenomAlign()
		{
			if(rb_denomalign_left.Checked)
				m_FractionAttributes.denomalign = enum_fracalign.left;
			else if(rb_denomalign_Center.Checked)
				m_FractionAttributes.denomalign = enum_fracalign.center;
			else if(rb_denomalign_right.Checked)
				m_FractionAttributes.denomalign = enum_fracalign.right;
		}

		private void rb_numalign_left_CheckedChanged(object sender, System.EventArgs e)
		{
			setNumAlign();
		}

		private void rb_numalign_center_CheckedChanged(object sender, System.EventArgs e)
		{
			setNumAlign();
		}

		private void rb_numalign_right_CheckedChanged(object sender, System.EventArgs e)
		{
			setNumAlign();
		}

		private void rb_denomalign_left_CheckedChanged(object sender, System.EventArgs e)
		{
			setDenomAlign();
		}

		private void rb_denomalign_Center_CheckedChanged(object sender, System.EventArgs e)
		{
			setDenomAlign();
		}

		private void rb_denomalign_right_CheckedChanged(object sender, System.EventArgs e)
		{
			setDenomAlign();
		}

		private void pbOk_Click(object sender, System.EventArgs e)
		{
			// The Ok button sets no DialogResult, so the OK flag is the only sign of acceptance.
			this.OK = true;
			this.Close();
		}

		private void pbCancel_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		protected override bool ProcessDialogKey(Keys keyData)
		{
			// Returning true marks Escape and Enter as handled, so they are treated like Cancel
			// and Ok.
			if(keyData.Equals(Keys.Escape))
			{
				this.Close();
			}
			else if(keyData.Equals(Keys.Enter))	
			{
				this.OK = true;
				this.Close();
			}
			else
			{
				return base.ProcessDialogKey (keyData);
			}

			return true;
		}

		#endregion

		#region Properties
		public bool OK
		{
			get { return m_bOk; } 
			set { m_bOk = value; }
		}
		#endregion

		/// <summary>
		/// This is public and is edited live by the handlers. Callers should trust its contents
		/// only when OK is true.
		/// </summary>
		public CFractionAttributes m_FractionAttributes;
		private bool		m_bOk = false;
	}
}
