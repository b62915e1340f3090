/*
 * Asks for the row and column counts of a new matrix, each limited to 1..30 and starting at 2.
 * Values can be typed into two spin boxes or set by four preset buttons (2x1, 2x2, 3x1, 3x3) that
 * fill both boxes without closing. The OK button or Enter sets a flag read through m_Return before
 * closing. Cancel, Escape or the window's close box leave that flag false. Callers read m_Rows and
 * m_Cols, which return the boxes' current values.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace MathEditor
{
	internal class DlgNewMatrix : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button pbCancel;
		private System.Windows.Forms.Button pbOK;
		private System.Windows.Forms.NumericUpDown ctrlRows;
		private System.Windows.Forms.NumericUpDown ctrlCols;
        private System.Windows.Forms.Button pb21Matrix;
        private System.Windows.Forms.Button pb22Matrix;
        private System.Windows.Forms.Button pb31Matrix;
        private System.Windows.Forms.Button pb33Matrix;
		/// <summary>
		/// Stays false unless OK or Enter closed the form.
		/// </summary>
		private bool bReturnStatus = false;
		private System.ComponentModel.Container components = null;

		public DlgNewMatrix()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Forms Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DlgNewMatrix));
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.pbCancel = new System.Windows.Forms.Button();
            this.pbOK = new System.Windows.Forms.Button();
            this.ctrlRows = new System.Windows.Forms.NumericUpDown();
            this.ctrlCols = new System.Windows.Forms.NumericUpDown();
            this.pb21Matrix = new System.Windows.Forms.Button();
            this.pb22Matrix = new System.Windows.Forms.Button();
            this.pb31Matrix = new System.Windows.Forms.Button();
            this.pb33Matrix = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.ctrlRows)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ctrlCols)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(16, 118);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(104, 20);
            this.label1.TabIndex = 2;
            this.label1.Text = "Number of Rows";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(13, 146);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(107, 20);
            this.label2.TabIndex = 3;
            this.label2.Text = "Number of Columns";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // pbCancel
            // 
            this.pbCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.pbCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.pbCancel.Location = new System.Drawing.Point(133, 180);
            this.pbCancel.Name = "pbCancel";
            this.pbCancel.Size = new System.Drawing.Size(63, 20);
            this.pbCancel.TabIndex = 4;
            this.pbCancel.Text = "Cancel";
            this.pbCancel.Click += new System.EventHandler(this.pbCancel_Click);
            // 
            // pbOK
            // 
            this.pbOK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.pbOK.Location = new System.Drawing.Point(67, 180);
            this.pbOK.Name = "pbOK";
            this.pbOK.Size = new System.Drawing.Size(62, 20);
            this.pbOK.TabIndex = 5;
            this.pbOK.Text = "Ok";
            this.pbOK.Click += new System.EventHandler(this.pbOK_Click);
            // 
            // ctrlRows
            // 
            this.ctrlRows.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ctrlRows.Location = new System.Drawing.Point(140, 118);
            this.ctrlRows.Maximum = new decimal(new int[] {
            30,
            0,
            0,
            0});
            this.ctrlRows.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.ctrlRows.Name = "ctrlRows";
            this.ctrlRows.Size = new System.Drawing.Size(40, 20);
            this.ctrlRows.TabIndex = 6;
            this.ctrlRows.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            // 
            // ctrlCols
            // 
            this.ctrlCols.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ctrlCols.Location = new System.Drawing.Point(140, 146);
            this.ctrlCols.Maximum = new decimal(new int[] {
            30,
            0,
            0,
            0});
            this.ctrlCols.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.ctrlCols.Name = "ctrlCols";
            this.ctrlCols.Size = new System.Drawing.Size(40, 20);
            this.ctrlCols.TabIndex = 7;
            this.ctrlCols.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            // 
            // pb21Matrix
            // 
            this.pb21Matrix.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.pb21Matrix.Location = new System.Drawing.Point(7, 7);
            this.pb21Matrix.Name = "pb21Matrix";
            this.pb21Matrix.Size = new System.Drawing.Size(186, 20);
            this.pb21Matrix.TabIndex = 8;
            this.pb21Matrix.Text = "2x1 Matrix";
            this.pb21Matrix.Click += new System.EventHandler(this.pb21Matrix_Click);
            // 
            // pb22Matrix
            // 
            this.pb22Matrix.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.pb22Matrix.Location = new System.Drawing.Point(7, 35);
            this.pb22Matrix.Name = "pb22Matrix";
            this.pb22Matrix.Size = new System.Drawing.Size(186, 20);
            this.pb22Matrix.TabIndex = 9;
            this.pb22Matrix.Text = "2x2 Matrix";
            this.pb22Matrix.Click += new System.EventHandler(this.pb22Matrix_Click);
            // 
            // pb31Matrix
            // 
            this.pb31Matrix.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.pb31Matrix.Location = new System.Drawing.Point(7, 62);
            this.pb31Matrix.Name = "pb31Matrix";
            this.pb31Matrix.Size = new System.Drawing.Size(186, 20);
            this.pb31Matrix.TabIndex = 10;
            this.pb31Matrix.Text = "3x1 Matrix";
            this.pb31Matrix.Click += new System.EventHandler(this.pb31Matrix_Click);
            // 
            // pb33Matrix
            // 
            this.pb33Matrix.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.pb33Matrix.Location = new System.Drawing.Point(7, 90);
            this.pb33Matrix.Name = "pb33Matrix";
            this.pb33Matrix.Size = new System.Drawing.Size(186, 20);
            this.pb33Matrix.TabIndex = 11;
            this.pb33Matrix.Text = "3x3 Matrix";
            this.pb33Matrix.Click += new System.EventHandler(this.pb33Matrix_Click);
            // 
            // DlgNewMatrix
            // 
            this.AcceptButton = this.pbOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.pbCancel;
            this.ClientSize = new System.Drawing.Size(201, 209);
            this.Controls.Add(this.pb33Matrix);
            this.Controls.Add(this.pb31Matrix);
            this.Controls.Add(this.pb22Matrix);
            this.Controls.Add(this.pb21Matrix);
            this.Controls.Add(this.ctrlCols);
            this.Controls.Add(this.ctrlRows);
            this.Controls.Add(this.pbOK);
            this.Controls.Add(this.pbCancel);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgNewMatrix";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Insert Matrix";
            this.Load += new System.EventHandler(this.DlgNewMatrix_Load);
            ((System.ComponentModel.ISupportInitialize)(this.ctrlRows)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ctrlCols)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion

		private void DlgNewMatrix_Load(object sender, System.EventArgs e)
		{
		
		}

		private void pbOK_Click(object sender, System.EventArgs e)
		{
		
			bReturnStatus = true;
			this.Close();
		}

		public int m_Cols
		{
			// The spin box limits keep this between 1 and 30.
			get { return (int)ctrlCols.Value; }
		}
        //если нажали Enter - то это, как нажатие на кнопку ОК
        protected override bool ProcessDialogKey(Keys keyData)
        {
            Keys key = keyData;

            switch (key)
            {
                // Enter accepts the same way as pbOK_Click.
                case Keys.Enter:
                    bReturnStatus = true;
                    this.Close();
                    break;

                case Keys.Escape:
                    this.Close();
                    break;

                // Other keys, such as Tab, keep the normal dialog handling.
                default:
                    return base.ProcessDialogKey(keyData);
            }

            // Returning true marks Enter and Escape as handled, so the base class does not act on
            // them too.
            return true;
        }
		public int m_Rows
		{
			get { return (int)ctrlRows.Value; }
		}

		public bool m_Return
		{
			get{return bReturnStatus;}
		}

        /// <summary>
        /// Presets only fill the boxes, so the user still confirms with OK or Enter.
        /// </summary>
        private void pb21Matrix_Click(object sender, EventArgs e)
        {
            ctrlRows.Value = 2;
            ctrlCols.Value = 1;
        }

        private void pb22Matrix_Click(object sender, EventArgs e)
        {
            ctrlRows.Value = 2;
            ctrlCols.Value = 2;
        }

        private void pb31Matrix_Click(object sender, EventArgs e)
        {
            ctrlRows.Value = 3;
            ctrlCols.Value = 1;
        }

        private void pb33Matrix_Click(object sender, EventArgs e)
        {
            ctrlRows.Value = 3;
            ctrlCols.Value = 3;
        }

        private void pbCancel_Click(object sender, EventArgs e)
        {
            // bReturnStatus stays false, so m_Return reports that the dialog was cancelled.
            this.Close();
        }

	}
}
