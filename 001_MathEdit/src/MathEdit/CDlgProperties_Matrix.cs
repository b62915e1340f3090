/*
 * Edits the layout attributes of one table-like matrix node in a modal dialog. load wraps the node
 * in a Matrix.CMatrix, builds the designer controls, then adds a grid of buttons that mirrors the
 * matrix's rows, columns, cells and row labels. Clicking a grid button or switching tab sets the
 * selection in m_Matrix. MATRIX_Render then recolours and repositions the buttons, and
 * MATRIX_AfterSelection copies the selected element's values back into the tab controls. Control
 * handlers write straight into m_Matrix as the user edits, and OK only sets a flag. OnPaint draws
 * frame and rule lines between the buttons once load has finished.
 */
namespace MathEdit
{
    using System;
    using System.Windows.Forms;
    using System.Drawing;
    using System.Resources;

    using MatrixButton;

    /// <summary>
    /// Modal properties form. load calls InitializeComponent and builds the grid, so load must run
    /// before the form is shown, because every handler and OnPaint reads m_Matrix and the button
    /// arrays.
    /// </summary>
    internal class CDlgProperties_Matrix : System.Windows.Forms.Form
    {
        #region Declarations

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.RadioButton rbTableAlign_Top;
        private System.Windows.Forms.RadioButton rbTableAlign_Bottom;
        private System.Windows.Forms.RadioButton rbTableAlign_Center;
        private System.Windows.Forms.RadioButton rbTableAlign_Baseline;
        private System.Windows.Forms.RadioButton rbTableAlign_Axis;
        private System.Windows.Forms.RadioButton rbRowAlign_Axis;
        private System.Windows.Forms.RadioButton rbRowAlign_Baseline;
        private System.Windows.Forms.RadioButton rbRowAlign_Center;
        private System.Windows.Forms.RadioButton rbRowAlign_Bottom;
        private System.Windows.Forms.RadioButton rbRowAlign_Top;
        private System.Windows.Forms.RadioButton rbColumnAlign_Center;
        private System.Windows.Forms.RadioButton rbColumnAlign_Right;
        private System.Windows.Forms.RadioButton rbColumnAlign_Left;
        private System.Windows.Forms.RadioButton rbRowLines_Solid;
        private System.Windows.Forms.RadioButton rbRowLines_Dashed;
        private System.Windows.Forms.RadioButton rbRowLines_None;
        private System.Windows.Forms.RadioButton rbColumnLines_Solid;
        private System.Windows.Forms.RadioButton rbColumnLines_Dashed;
        private System.Windows.Forms.RadioButton rbColumnLines_None;
        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.RadioButton rbTableFrame_Solid;
        private System.Windows.Forms.RadioButton rbTableFrame_Dashed;
        private System.Windows.Forms.RadioButton rbTableFrame_None;
        private System.Windows.Forms.CheckBox cbTable_EqualRows;
        private System.Windows.Forms.CheckBox cbTable_EqualColumns;
        private System.Windows.Forms.TextBox tbRowSpacing;
        private System.Windows.Forms.TextBox tbColumnSpacing;
        private System.Windows.Forms.Button pbCancel;
        private System.Windows.Forms.Button pbOk;
        /// <summary>
        /// Cell buttons indexed [row][column], m_maxRows by m_maxCols, created in MATRIX_Init;
        /// every slot gets a button.
        /// </summary>
        private CMatrixButton[][] pbCell;
        /// <summary>
        /// One label button per row, placed after the last column; its m_col is the column count,
        /// which is how a label click reaches selectCell.
        /// </summary>
        private CMatrixButton[] pbLabelCell;
        /// <summary>
        /// Row selector buttons left of the grid, one per row; pbCol holds the column selectors
        /// above it.
        /// </summary>
        private CMatrixButton[] pbRow;
        private CMatrixButton[] pbCol;
        /// <summary>
        /// Row and column counts copied from m_Matrix in load; all array sizes, render loops and
        /// paint loops use them.
        /// </summary>
        private int m_maxRows;
		private int m_maxCols;
		/// <summary>
		/// Top-left position used only for the first placement of cell and label buttons, with a
		/// fixed 34-pixel pitch; MATRIX_Render moves buttons using m_MATRIX_Origin instead.
		/// </summary>
		private Point m_MatrixLeftTop;

        private System.ComponentModel.Container components = null;

		/// <summary>
		/// Result flag behind OK; it is set true only by pbOk or the Enter key.
		/// </summary>
		private bool m_Ok;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabTable;
		private System.Windows.Forms.TabPage tabRows;
		private System.Windows.Forms.TabPage tabCols;
		private System.Windows.Forms.TabPage tabCells;
		private System.Windows.Forms.Button pbTable;
		private System.Windows.Forms.GroupBox groupBox8;
		private System.Windows.Forms.GroupBox groupBox9;
		private System.Windows.Forms.GroupBox groupBox10;
        private System.Windows.Forms.GroupBox groupBox11;
		private System.Windows.Forms.RadioButton rbCell_ColumnAlign_Center;
		private System.Windows.Forms.RadioButton rbCell_ColumnAlign_Right;
		private System.Windows.Forms.RadioButton rbCell_ColumnAlign_Left;
		private System.Windows.Forms.RadioButton rbCell_RowAlign_Axis;
		private System.Windows.Forms.RadioButton rbCell_RowAlign_Baseline;
		private System.Windows.Forms.RadioButton rbCell_RowAlign_Center;
		private System.Windows.Forms.RadioButton rbCell_RowAlign_Bottom;
		private System.Windows.Forms.RadioButton rbCell_RowAlign_Top;
		private System.Windows.Forms.GroupBox groupBox7;
        private System.Windows.Forms.GroupBox groupBox12;
        private System.Windows.Forms.GroupBox groupBox13;
		private System.Windows.Forms.TextBox tbTable_Framespacing;
        /// <summary>
        /// Set as the last step of load; OnPaint draws nothing until then, because it needs pbCell,
        /// the geometry and the model.
        /// </summary>
        private bool m_LoadedComplete;

		/// <summary>
		/// Model edited by this dialog; it also holds the current selection kind and selected row
		/// and column index that the render and sync methods read.
		/// </summary>
		public Matrix.CMatrix m_Matrix;
		/// <summary>
		/// Top-left of cell (0,0), one cell width and height right of and below pbTable. Cell
		/// width, height and gap start at 24, 24 and 10, and MATRIX_Init shrinks them together when
		/// the rows do not fit.
		/// </summary>
		private Point m_MATRIX_Origin;
		private int m_MATRIX_CellWidth;
		private int m_MATRIX_CellHeight;
		private int m_MATRIX_CellDist;

		#endregion

        /// <summary>
        /// Disposes the designer container; the base Form disposal also covers the runtime grid
        /// buttons, because they were added to Controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CDlgProperties_Matrix));
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.rbTableAlign_Axis = new System.Windows.Forms.RadioButton();
			this.rbTableAlign_Baseline = new System.Windows.Forms.RadioButton();
			this.rbTableAlign_Center = new System.Windows.Forms.RadioButton();
			this.rbTableAlign_Bottom = new System.Windows.Forms.RadioButton();
			this.rbTableAlign_Top = new System.Windows.Forms.RadioButton();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.rbRowAlign_Axis = new System.Windows.Forms.RadioButton();
			this.rbRowAlign_Baseline = new System.Windows.Forms.RadioButton();
			this.rbRowAlign_Center = new System.Windows.Forms.RadioButton();
			this.rbRowAlign_Bottom = new System.Windows.Forms.RadioButton();
			this.rbRowAlign_Top = new System.Windows.Forms.RadioButton();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.rbColumnAlign_Center = new System.Windows.Forms.RadioButton();
			this.rbColumnAlign_Right = new System.Windows.Forms.RadioButton();
			this.rbColumnAlign_Left = new System.Windows.Forms.RadioButton();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.rbRowLines_Solid = new System.Windows.Forms.RadioButton();
			this.rbRowLines_Dashed = new System.Windows.Forms.RadioButton();
			this.rbRowLines_None = new System.Windows.Forms.RadioButton();
			this.tbRowSpacing = new System.Windows.Forms.TextBox();
			this.groupBox5 = new System.Windows.Forms.GroupBox();
			this.rbColumnLines_Solid = new System.Windows.Forms.RadioButton();
			this.rbColumnLines_Dashed = new System.Windows.Forms.RadioButton();
			this.rbColumnLines_None = new System.Windows.Forms.RadioButton();
			this.tbColumnSpacing = new System.Windows.Forms.TextBox();
			this.groupBox6 = new System.Windows.Forms.GroupBox();
			this.rbTableFrame_Solid = new System.Windows.Forms.RadioButton();
			this.rbTableFrame_Dashed = new System.Windows.Forms.RadioButton();
			this.rbTableFrame_None = new System.Windows.Forms.RadioButton();
			this.tbTable_Framespacing = new System.Windows.Forms.TextBox();
			this.cbTable_EqualColumns = new System.Windows.Forms.CheckBox();
			this.cbTable_EqualRows = new System.Windows.Forms.CheckBox();
			this.pbCancel = new System.Windows.Forms.Button();
			this.pbOk = new System.Windows.Forms.Button();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabTable = new System.Windows.Forms.TabPage();
			this.groupBox7 = new System.Windows.Forms.GroupBox();
			this.tabRows = new System.Windows.Forms.TabPage();
			this.groupBox12 = new System.Windows.Forms.GroupBox();
			this.groupBox11 = new System.Windows.Forms.GroupBox();
			this.tabCols = new System.Windows.Forms.TabPage();
			this.groupBox13 = new System.Windows.Forms.GroupBox();
			this.groupBox10 = new System.Windows.Forms.GroupBox();
			this.tabCells = new System.Windows.Forms.TabPage();
			this.groupBox8 = new System.Windows.Forms.GroupBox();
			this.rbCell_RowAlign_Axis = new System.Windows.Forms.RadioButton();
			this.rbCell_RowAlign_Baseline = new System.Windows.Forms.RadioButton();
			this.rbCell_RowAlign_Center = new System.Windows.Forms.RadioButton();
			this.rbCell_RowAlign_Bottom = new System.Windows.Forms.RadioButton();
			this.rbCell_RowAlign_Top = new System.Windows.Forms.RadioButton();
			this.groupBox9 = new System.Windows.Forms.GroupBox();
			this.rbCell_ColumnAlign_Center = new System.Windows.Forms.RadioButton();
			this.rbCell_ColumnAlign_Right = new System.Windows.Forms.RadioButton();
			this.rbCell_ColumnAlign_Left = new System.Windows.Forms.RadioButton();
			this.pbTable = new System.Windows.Forms.Button();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.groupBox4.SuspendLayout();
			this.groupBox5.SuspendLayout();
			this.groupBox6.SuspendLayout();
			this.tabControl1.SuspendLayout();
			this.tabTable.SuspendLayout();
			this.groupBox7.SuspendLayout();
			this.tabRows.SuspendLayout();
			this.groupBox12.SuspendLayout();
			this.groupBox11.SuspendLayout();
			this.tabCols.SuspendLayout();
			this.groupBox13.SuspendLayout();
			this.groupBox10.SuspendLayout();
			this.tabCells.SuspendLayout();
			this.groupBox8.SuspendLayout();
			this.groupBox9.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.rbTableAlign_Axis);
			this.groupBox1.Controls.Add(this.rbTableAlign_Baseline);
			this.groupBox1.Controls.Add(this.rbTableAlign_Center);
			this.groupBox1.Controls.Add(this.rbTableAlign_Bottom);
			this.groupBox1.Controls.Add(this.rbTableAlign_Top);
			this.groupBox1.Location = new System.Drawing.Point(0, 45);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(307, 38);
			this.groupBox1.TabIndex = 31;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Alignment";
			// 
			// rbTableAlign_Axis
			// 
			this.rbTableAlign_Axis.Checked = true;
			this.rbTableAlign_Axis.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbTableAlign_Axis.Location = new System.Drawing.Point(253, 14);
			this.rbTableAlign_Axis.Name = "rbTableAlign_Axis";
			this.rbTableAlign_Axis.Size = new System.Drawing.Size(47, 21);
			this.rbTableAlign_Axis.TabIndex = 4;
			this.rbTableAlign_Axis.TabStop = true;
			this.rbTableAlign_Axis.Text = "axis";
			this.rbTableAlign_Axis.CheckedChanged += new System.EventHandler(this.rbTableAlign_Axis_CheckedChanged);
			// 
			// rbTableAlign_Baseline
			// 
			this.rbTableAlign_Baseline.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbTableAlign_Baseline.Location = new System.Drawing.Point(180, 14);
			this.rbTableAlign_Baseline.Name = "rbTableAlign_Baseline";
			this.rbTableAlign_Baseline.Size = new System.Drawing.Size(67, 21);
			this.rbTableAlign_Baseline.TabIndex = 3;
			this.rbTableAlign_Baseline.Text = "baseline";
			this.rbTableAlign_Baseline.CheckedChanged += new System.EventHandler(this.rbTableAlign_Baseline_CheckedChanged);
			// 
			// rbTableAlign_Center
			// 
			this.rbTableAlign_Center.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbTableAlign_Center.Location = new System.Drawing.Point(60, 14);
			this.rbTableAlign_Center.Name = "rbTableAlign_Center";
			this.rbTableAlign_Center.Size = new System.Drawing.Size(53, 21);
			this.rbTableAlign_Center.TabIndex = 2;
			this.rbTableAlign_Center.Text = "center";
			this.rbTableAlign_Center.CheckedChanged += new System.EventHandler(this.rbTableAlign_Center_CheckedChanged);
			// 
			// rbTableAlign_Bottom
			// 
			this.rbTableAlign_Bottom.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbTableAlign_Bottom.Location = new System.Drawing.Point(120, 14);
			this.rbTableAlign_Bottom.Name = "rbTableAlign_Bottom";
			this.rbTableAlign_Bottom.Size = new System.Drawing.Size(60, 21);
			this.rbTableAlign_Bottom.TabIndex = 1;
			this.rbTableAlign_Bottom.Text = "bottom";
			this.rbTableAlign_Bottom.CheckedChanged += new System.EventHandler(this.rbTableAlign_Bottom_CheckedChanged);
			// 
			// rbTableAlign_Top
			// 
			this.rbTableAlign_Top.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbTableAlign_Top.Location = new System.Drawing.Point(7, 14);
			this.rbTableAlign_Top.Name = "rbTableAlign_Top";
			this.rbTableAlign_Top.Size = new System.Drawing.Size(46, 21);
			this.rbTableAlign_Top.TabIndex = 0;
			this.rbTableAlign_Top.Text = "top";
			this.rbTableAlign_Top.CheckedChanged += new System.EventHandler(this.rbTableAlign_Top_CheckedChanged);
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.rbRowAlign_Axis);
			this.groupBox2.Controls.Add(this.rbRowAlign_Baseline);
			this.groupBox2.Controls.Add(this.rbRowAlign_Center);
			this.groupBox2.Controls.Add(this.rbRowAlign_Bottom);
			this.groupBox2.Controls.Add(this.rbRowAlign_Top);
			this.groupBox2.Location = new System.Drawing.Point(0, 45);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(307, 38);
			this.groupBox2.TabIndex = 35;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Alignment";
			// 
			// rbRowAlign_Axis
			// 
			this.rbRowAlign_Axis.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbRowAlign_Axis.Location = new System.Drawing.Point(253, 14);
			this.rbRowAlign_Axis.Name = "rbRowAlign_Axis";
			this.rbRowAlign_Axis.Size = new System.Drawing.Size(43, 21);
			this.rbRowAlign_Axis.TabIndex = 17;
			this.rbRowAlign_Axis.Text = "axis";
			this.rbRowAlign_Axis.CheckedChanged += new System.EventHandler(this.rbRowAlign_Axis_CheckedChanged);
			// 
			// rbRowAlign_Baseline
			// 
			this.rbRowAlign_Baseline.Checked = true;
			this.rbRowAlign_Baseline.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbRowAlign_Baseline.Location = new System.Drawing.Point(180, 14);
			this.rbRowAlign_Baseline.Name = "rbRowAlign_Baseline";
			this.rbRowAlign_Baseline.Size = new System.Drawing.Size(67, 21);
			this.rbRowAlign_Baseline.TabIndex = 16;
			this.rbRowAlign_Baseline.TabStop = true;
			this.rbRowAlign_Baseline.Text = "baseline";
			this.rbRowAlign_Baseline.CheckedChanged += new System.EventHandler(this.rbRowAlign_Baseline_CheckedChanged);
			// 
			// rbRowAlign_Center
			// 
			this.rbRowAlign_Center.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbRowAlign_Center.Location = new System.Drawing.Point(60, 14);
			this.rbRowAlign_Center.Name = "rbRowAlign_Center";
			this.rbRowAlign_Center.Size = new System.Drawing.Size(53, 21);
			this.rbRowAlign_Center.TabIndex = 15;
			this.rbRowAlign_Center.Text = "center";
			this.rbRowAlign_Center.CheckedChanged += new System.EventHandler(this.rbRowAlign_Center_CheckedChanged);
			// 
			// rbRowAlign_Bottom
			// 
			this.rbRowAlign_Bottom.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbRowAlign_Bottom.Location = new System.Drawing.Point(120, 14);
			this.rbRowAlign_Bottom.Name = "rbRowAlign_Bottom";
			this.rbRowAlign_Bottom.Size = new System.Drawing.Size(56, 21);
			this.rbRowAlign_Bottom.TabIndex = 14;
			this.rbRowAlign_Bottom.Text = "bottom";
			this.rbRowAlign_Bottom.CheckedChanged += new System.EventHandler(this.rbRowAlign_Bottom_CheckedChanged);
			// 
			// rbRowAlign_Top
			// 
			this.rbRowAlign_Top.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbRowAlign_Top.Location = new System.Drawing.Point(7, 14);
			this.rbRowAlign_Top.Name = "rbRowAlign_Top";
			this.rbRowAlign_Top.Size = new System.Drawing.Size(46, 21);
			this.rbRowAlign_Top.TabIndex = 13;
			this.rbRowAlign_Top.Text = "top";
			this.rbRowAlign_Top.CheckedChanged += new System.EventHandler(this.rbRowAlign_Top_CheckedChanged);
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.rbColumnAlign_Center);
			this.groupBox3.Controls.Add(this.rbColumnAlign_Right);
			this.groupBox3.Controls.Add(this.rbColumnAlign_Left);
			this.groupBox3.Location = new System.Drawing.Point(0, 45);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(193, 38);
			this.groupBox3.TabIndex = 36;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Alignment";
			// 
			// rbColumnAlign_Center
			// 
			this.rbColumnAlign_Center.Checked = true;
			this.rbColumnAlign_Center.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbColumnAlign_Center.Location = new System.Drawing.Point(60, 14);
			this.rbColumnAlign_Center.Name = "rbColumnAlign_Center";
			this.rbColumnAlign_Center.Size = new System.Drawing.Size(53, 21);
			this.rbColumnAlign_Center.TabIndex = 19;
			this.rbColumnAlign_Center.TabStop = true;
			this.rbColumnAlign_Center.Text = "center";
			this.rbColumnAlign_Center.CheckedChanged += new System.EventHandler(this.rbColumnAlign_Center_CheckedChanged);
			// 
			// rbColumnAlign_Right
			// 
			this.rbColumnAlign_Right.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbColumnAlign_Right.Location = new System.Drawing.Point(120, 14);
			this.rbColumnAlign_Right.Name = "rbColumnAlign_Right";
			this.rbColumnAlign_Right.Size = new System.Drawing.Size(47, 21);
			this.rbColumnAlign_Right.TabIndex = 20;
			this.rbColumnAlign_Right.Text = "right";
			this.rbColumnAlign_Right.CheckedChanged += new System.EventHandler(this.rbColumnAlign_Right_CheckedChanged);
			// 
			// rbColumnAlign_Left
			// 
			this.rbColumnAlign_Left.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbColumnAlign_Left.Location = new System.Drawing.Point(7, 14);
			this.rbColumnAlign_Left.Name = "rbColumnAlign_Left";
			this.rbColumnAlign_Left.Size = new System.Drawing.Size(46, 21);
			this.rbColumnAlign_Left.TabIndex = 18;
			this.rbColumnAlign_Left.Text = "left";
			this.rbColumnAlign_Left.CheckedChanged += new System.EventHandler(this.rbColumnAlign_Left_CheckedChanged);
			// 
			// groupBox4
			// 
			this.groupBox4.Controls.Add(this.rbRowLines_Solid);
			this.groupBox4.Controls.Add(this.rbRowLines_Dashed);
			this.groupBox4.Controls.Add(this.rbRowLines_None);
			this.groupBox4.Location = new System.Drawing.Point(0, 0);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(200, 42);
			this.groupBox4.TabIndex = 37;
			this.groupBox4.TabStop = false;
			this.groupBox4.Text = "Lines";
			// 
			// rbRowLines_Solid
			// 
			this.rbRowLines_Solid.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbRowLines_Solid.Location = new System.Drawing.Point(60, 14);
			this.rbRowLines_Solid.Name = "rbRowLines_Solid";
			this.rbRowLines_Solid.Size = new System.Drawing.Size(53, 21);
			this.rbRowLines_Solid.TabIndex = 22;
			this.rbRowLines_Solid.Text = "solid";
			this.rbRowLines_Solid.CheckedChanged += new System.EventHandler(this.rbRowLines_Solid_CheckedChanged);
			// 
			// rbRowLines_Dashed
			// 
			this.rbRowLines_Dashed.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbRowLines_Dashed.Location = new System.Drawing.Point(120, 14);
			this.rbRowLines_Dashed.Name = "rbRowLines_Dashed";
			this.rbRowLines_Dashed.Size = new System.Drawing.Size(67, 21);
			this.rbRowLines_Dashed.TabIndex = 23;
			this.rbRowLines_Dashed.Text = "dashed";
			this.rbRowLines_Dashed.CheckedChanged += new System.EventHandler(this.rbRowLines_Dashed_CheckedChanged);
			// 
			// rbRowLines_None
			// 
			this.rbRowLines_None.Checked = true;
			this.rbRowLines_None.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbRowLines_None.Location = new System.Drawing.Point(7, 14);
			this.rbRowLines_None.Name = "rbRowLines_None";
			this.rbRowLines_None.Size = new System.Drawing.Size(46, 21);
			this.rbRowLines_None.TabIndex = 21;
			this.rbRowLines_None.TabStop = true;
			this.rbRowLines_None.Text = "none";
			this.rbRowLines_None.CheckedChanged += new System.EventHandler(this.rbRowLines_None_CheckedChanged);
			// 
			// tbRowSpacing
			// 
			this.tbRowSpacing.Location = new System.Drawing.Point(13, 17);
			this.tbRowSpacing.Name = "tbRowSpacing";
			this.tbRowSpacing.Size = new System.Drawing.Size(47, 20);
			this.tbRowSpacing.TabIndex = 24;
			this.tbRowSpacing.Text = "0.5 ex";
			this.tbRowSpacing.TextChanged += new System.EventHandler(this.tbRowSpacing_TextChanged);
			// 
			// groupBox5
			// 
			this.groupBox5.Controls.Add(this.rbColumnLines_Solid);
			this.groupBox5.Controls.Add(this.rbColumnLines_Dashed);
			this.groupBox5.Controls.Add(this.rbColumnLines_None);
			this.groupBox5.Location = new System.Drawing.Point(0, 0);
			this.groupBox5.Name = "groupBox5";
			this.groupBox5.Size = new System.Drawing.Size(193, 42);
			this.groupBox5.TabIndex = 38;
			this.groupBox5.TabStop = false;
			this.groupBox5.Text = "Lines";
			// 
			// rbColumnLines_Solid
			// 
			this.rbColumnLines_Solid.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbColumnLines_Solid.Location = new System.Drawing.Point(60, 14);
			this.rbColumnLines_Solid.Name = "rbColumnLines_Solid";
			this.rbColumnLines_Solid.Size = new System.Drawing.Size(53, 21);
			this.rbColumnLines_Solid.TabIndex = 26;
			this.rbColumnLines_Solid.Text = "solid";
			this.rbColumnLines_Solid.CheckedChanged += new System.EventHandler(this.rbColumnLines_Solid_CheckedChanged);
			// 
			// rbColumnLines_Dashed
			// 
			this.rbColumnLines_Dashed.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbColumnLines_Dashed.Location = new System.Drawing.Point(120, 14);
			this.rbColumnLines_Dashed.Name = "rbColumnLines_Dashed";
			this.rbColumnLines_Dashed.Size = new System.Drawing.Size(67, 21);
			this.rbColumnLines_Dashed.TabIndex = 27;
			this.rbColumnLines_Dashed.Text = "dashed";
			this.rbColumnLines_Dashed.CheckedChanged += new System.EventHandler(this.rbColumnLines_Dashed_CheckedChanged);
			// 
			// rbColumnLines_None
			// 
			this.rbColumnLines_None.Checked = true;
			this.rbColumnLines_None.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbColumnLines_None.Location = new System.Drawing.Point(7, 14);
			this.rbColumnLines_None.Name = "rbColumnLines_None";
			this.rbColumnLines_None.Size = new System.Drawing.Size(46, 21);
			this.rbColumnLines_None.TabIndex = 25;
			this.rbColumnLines_None.TabStop = true;
			this.rbColumnLines_None.Text = "none";
			this.rbColumnLines_None.CheckedChanged += new System.EventHandler(this.rbColumnLines_None_CheckedChanged);
			// 
			// tbColumnSpacing
			// 
			this.tbColumnSpacing.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tbColumnSpacing.Location = new System.Drawing.Point(10, 17);
			this.tbColumnSpacing.Name = "tbColumnSpacing";
			this.tbColumnSpacing.Size = new System.Drawing.Size(47, 20);
			this.tbColumnSpacing.TabIndex = 28;
			this.tbColumnSpacing.Text = "0.8 em";
			this.tbColumnSpacing.TextChanged += new System.EventHandler(this.tbColumnSpacing_TextChanged);
			// 
			// groupBox6
			// 
			this.groupBox6.Controls.Add(this.rbTableFrame_Solid);
			this.groupBox6.Controls.Add(this.rbTableFrame_Dashed);
			this.groupBox6.Controls.Add(this.rbTableFrame_None);
			this.groupBox6.Location = new System.Drawing.Point(0, 0);
			this.groupBox6.Name = "groupBox6";
			this.groupBox6.Size = new System.Drawing.Size(193, 42);
			this.groupBox6.TabIndex = 32;
			this.groupBox6.TabStop = false;
			this.groupBox6.Text = "Frame";
			// 
			// rbTableFrame_Solid
			// 
			this.rbTableFrame_Solid.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbTableFrame_Solid.Location = new System.Drawing.Point(60, 14);
			this.rbTableFrame_Solid.Name = "rbTableFrame_Solid";
			this.rbTableFrame_Solid.Size = new System.Drawing.Size(53, 21);
			this.rbTableFrame_Solid.TabIndex = 6;
			this.rbTableFrame_Solid.Text = "solid";
			this.rbTableFrame_Solid.CheckedChanged += new System.EventHandler(this.rbTableFrame_Solid_CheckedChanged);
			// 
			// rbTableFrame_Dashed
			// 
			this.rbTableFrame_Dashed.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbTableFrame_Dashed.Location = new System.Drawing.Point(120, 14);
			this.rbTableFrame_Dashed.Name = "rbTableFrame_Dashed";
			this.rbTableFrame_Dashed.Size = new System.Drawing.Size(67, 21);
			this.rbTableFrame_Dashed.TabIndex = 7;
			this.rbTableFrame_Dashed.Text = "dashed";
			this.rbTableFrame_Dashed.CheckedChanged += new System.EventHandler(this.rbTableFrame_Dashed_CheckedChanged);
			// 
			// rbTableFrame_None
			// 
			this.rbTableFrame_None.Checked = true;
			this.rbTableFrame_None.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbTableFrame_None.Location = new System.Drawing.Point(7, 14);
			this.rbTableFrame_None.Name = "rbTableFrame_None";
			this.rbTableFrame_None.Size = new System.Drawing.Size(46, 21);
			this.rbTableFrame_None.TabIndex = 5;
			this.rbTableFrame_None.TabStop = true;
			this.rbTableFrame_None.Text = "none";
			this.rbTableFrame_None.CheckedChanged += new System.EventHandler(this.rbTableFrame_None_CheckedChanged);
			// 
			// tbTable_Framespacing
			// 
			this.tbTable_Framespacing.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tbTable_Framespacing.Location = new System.Drawing.Point(10, 17);
			this.tbTable_Framespacing.Name = "tbTable_Framespacing";
			this.tbTable_Framespacing.Size = new System.Drawing.Size(107, 20);
			this.tbTable_Framespacing.TabIndex = 8;
			this.tbTable_Framespacing.Text = "0.4 em    0.5ex";
			this.tbTable_Framespacing.TextChanged += new System.EventHandler(this.tbTable_Framespacing_TextChanged);
			// 
			// cbTable_EqualColumns
			// 
			this.cbTable_EqualColumns.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.cbTable_EqualColumns.Location = new System.Drawing.Point(10, 14);
			this.cbTable_EqualColumns.Name = "cbTable_EqualColumns";
			this.cbTable_EqualColumns.Size = new System.Drawing.Size(83, 21);
			this.cbTable_EqualColumns.TabIndex = 11;
			this.cbTable_EqualColumns.Text = "Equal Width";
			this.cbTable_EqualColumns.CheckedChanged += new System.EventHandler(this.cbTable_EqualColumns_CheckedChanged);
			// 
			// cbTable_EqualRows
			// 
			this.cbTable_EqualRows.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.cbTable_EqualRows.Location = new System.Drawing.Point(7, 17);
			this.cbTable_EqualRows.Name = "cbTable_EqualRows";
			this.cbTable_EqualRows.Size = new System.Drawing.Size(89, 21);
			this.cbTable_EqualRows.TabIndex = 10;
			this.cbTable_EqualRows.Text = "Equal Height";
			this.cbTable_EqualRows.CheckedChanged += new System.EventHandler(this.cbTable_EqualRows_CheckedChanged);
			// 
			// pbCancel
			// 
			this.pbCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.pbCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.pbCancel.Location = new System.Drawing.Point(412, 364);
			this.pbCancel.Name = "pbCancel";
			this.pbCancel.Size = new System.Drawing.Size(62, 20);
			this.pbCancel.TabIndex = 30;
			this.pbCancel.Text = "Cancel";
			this.pbCancel.Click += new System.EventHandler(this.pbCancel_Click);
			// 
			// pbOk
			// 
			this.pbOk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.pbOk.Location = new System.Drawing.Point(344, 364);
			this.pbOk.Name = "pbOk";
			this.pbOk.Size = new System.Drawing.Size(62, 20);
			this.pbOk.TabIndex = 29;
			this.pbOk.Text = "Ok";
			this.pbOk.Click += new System.EventHandler(this.pbOk_Click);
			// 
			// tabControl1
			// 
			this.tabControl1.Appearance = System.Windows.Forms.TabAppearance.FlatButtons;
			this.tabControl1.Controls.Add(this.tabTable);
			this.tabControl1.Controls.Add(this.tabRows);
			this.tabControl1.Controls.Add(this.tabCols);
			this.tabControl1.Controls.Add(this.tabCells);
			this.tabControl1.Location = new System.Drawing.Point(0, 0);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(473, 111);
			this.tabControl1.TabIndex = 39;
			this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl_SelectedIndexChanged);
			// 
			// tabTable
			// 
			this.tabTable.Controls.Add(this.groupBox7);
			this.tabTable.Controls.Add(this.groupBox6);
			this.tabTable.Controls.Add(this.groupBox1);
			this.tabTable.Location = new System.Drawing.Point(4, 25);
			this.tabTable.Name = "tabTable";
			this.tabTable.Size = new System.Drawing.Size(465, 82);
			this.tabTable.TabIndex = 0;
			this.tabTable.Text = "Table";
			// 
			// groupBox7
			// 
			this.groupBox7.Controls.Add(this.tbTable_Framespacing);
			this.groupBox7.Location = new System.Drawing.Point(197, 0);
			this.groupBox7.Name = "groupBox7";
			this.groupBox7.Size = new System.Drawing.Size(167, 42);
			this.groupBox7.TabIndex = 40;
			this.groupBox7.TabStop = false;
			this.groupBox7.Text = "Frame Spacing (hor. vert.)";
			// 
			// tabRows
			// 
			this.tabRows.Controls.Add(this.groupBox12);
			this.tabRows.Controls.Add(this.groupBox11);
			this.tabRows.Controls.Add(this.groupBox4);
			this.tabRows.Controls.Add(this.groupBox2);
			this.tabRows.Location = new System.Drawing.Point(4, 25);
			this.tabRows.Name = "tabRows";
			this.tabRows.Size = new System.Drawing.Size(465, 82);
			this.tabRows.TabIndex = 1;
			this.tabRows.Text = "Rows";
			// 
			// groupBox12
			// 
			this.groupBox12.Controls.Add(this.tbRowSpacing);
			this.groupBox12.Location = new System.Drawing.Point(207, 0);
			this.groupBox12.Name = "groupBox12";
			this.groupBox12.Size = new System.Drawing.Size(89, 42);
			this.groupBox12.TabIndex = 39;
			this.groupBox12.TabStop = false;
			this.groupBox12.Text = "Row Spacing";
			// 
			// groupBox11
			// 
			this.groupBox11.Controls.Add(this.cbTable_EqualRows);
			this.groupBox11.Location = new System.Drawing.Point(300, 0);
			this.groupBox11.Name = "groupBox11";
			this.groupBox11.Size = new System.Drawing.Size(100, 42);
			this.groupBox11.TabIndex = 38;
			this.groupBox11.TabStop = false;
			this.groupBox11.Text = "Height";
			// 
			// tabCols
			// 
			this.tabCols.Controls.Add(this.groupBox13);
			this.tabCols.Controls.Add(this.groupBox10);
			this.tabCols.Controls.Add(this.groupBox5);
			this.tabCols.Controls.Add(this.groupBox3);
			this.tabCols.Location = new System.Drawing.Point(4, 25);
			this.tabCols.Name = "tabCols";
			this.tabCols.Size = new System.Drawing.Size(465, 82);
			this.tabCols.TabIndex = 2;
			this.tabCols.Text = "Columns";
			// 
			// groupBox13
			// 
			this.groupBox13.Controls.Add(this.tbColumnSpacing);
			this.groupBox13.Location = new System.Drawing.Point(197, 0);
			this.groupBox13.Name = "groupBox13";
			this.groupBox13.Size = new System.Drawing.Size(106, 42);
			this.groupBox13.TabIndex = 40;
			this.groupBox13.TabStop = false;
			this.groupBox13.Text = "Column Spacing";
			// 
			// groupBox10
			// 
			this.groupBox10.Controls.Add(this.cbTable_EqualColumns);
			this.groupBox10.Location = new System.Drawing.Point(197, 45);
			this.groupBox10.Name = "groupBox10";
			this.groupBox10.Size = new System.Drawing.Size(106, 38);
			this.groupBox10.TabIndex = 39;
			this.groupBox10.TabStop = false;
			this.groupBox10.Text = "Width";
			// 
			// tabCells
			// 
			this.tabCells.Controls.Add(this.groupBox8);
			this.tabCells.Controls.Add(this.groupBox9);
			this.tabCells.Location = new System.Drawing.Point(4, 25);
			this.tabCells.Name = "tabCells";
			this.tabCells.Size = new System.Drawing.Size(465, 82);
			this.tabCells.TabIndex = 3;
			this.tabCells.Text = "Cells";
			// 
			// groupBox8
			// 
			this.groupBox8.Controls.Add(this.rbCell_RowAlign_Axis);
			this.groupBox8.Controls.Add(this.rbCell_RowAlign_Baseline);
			this.groupBox8.Controls.Add(this.rbCell_RowAlign_Center);
			this.groupBox8.Controls.Add(this.rbCell_RowAlign_Bottom);
			this.groupBox8.Controls.Add(this.rbCell_RowAlign_Top);
			this.groupBox8.Location = new System.Drawing.Point(0, 0);
			this.groupBox8.Name = "groupBox8";
			this.groupBox8.Size = new System.Drawing.Size(310, 42);
			this.groupBox8.TabIndex = 76;
			this.groupBox8.TabStop = false;
			this.groupBox8.Text = "Row Alignment";
			// 
			// rbCell_RowAlign_Axis
			// 
			this.rbCell_RowAlign_Axis.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbCell_RowAlign_Axis.Location = new System.Drawing.Point(260, 14);
			this.rbCell_RowAlign_Axis.Name = "rbCell_RowAlign_Axis";
			this.rbCell_RowAlign_Axis.Size = new System.Drawing.Size(48, 21);
			this.rbCell_RowAlign_Axis.TabIndex = 17;
			this.rbCell_RowAlign_Axis.Text = "axis";
			this.rbCell_RowAlign_Axis.CheckedChanged += new System.EventHandler(this.rbCell_RowAlign_Axis_CheckedChanged);
			// 
			// rbCell_RowAlign_Baseline
			// 
			this.rbCell_RowAlign_Baseline.Checked = true;
			this.rbCell_RowAlign_Baseline.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbCell_RowAlign_Baseline.Location = new System.Drawing.Point(183, 14);
			this.rbCell_RowAlign_Baseline.Name = "rbCell_RowAlign_Baseline";
			this.rbCell_RowAlign_Baseline.Size = new System.Drawing.Size(67, 21);
			this.rbCell_RowAlign_Baseline.TabIndex = 16;
			this.rbCell_RowAlign_Baseline.TabStop = true;
			this.rbCell_RowAlign_Baseline.Text = "baseline";
			this.rbCell_RowAlign_Baseline.CheckedChanged += new System.EventHandler(this.rbCell_RowAlign_Baseline_CheckedChanged);
			// 
			// rbCell_RowAlign_Center
			// 
			this.rbCell_RowAlign_Center.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbCell_RowAlign_Center.Location = new System.Drawing.Point(60, 14);
			this.rbCell_RowAlign_Center.Name = "rbCell_RowAlign_Center";
			this.rbCell_RowAlign_Center.Size = new System.Drawing.Size(53, 21);
			this.rbCell_RowAlign_Center.TabIndex = 15;
			this.rbCell_RowAlign_Center.Text = "center";
			this.rbCell_RowAlign_Center.CheckedChanged += new System.EventHandler(this.rbCell_RowAlign_Center_CheckedChanged);
			// 
			// rbCell_RowAlign_Bottom
			// 
			this.rbCell_RowAlign_Bottom.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbCell_RowAlign_Bottom.Location = new System.Drawing.Point(120, 14);
			this.rbCell_RowAlign_Bottom.Name = "rbCell_RowAlign_Bottom";
			this.rbCell_RowAlign_Bottom.Size = new System.Drawing.Size(60, 21);
			this.rbCell_RowAlign_Bottom.TabIndex = 14;
			this.rbCell_RowAlign_Bottom.Text = "bottom";
			this.rbCell_RowAlign_Bottom.CheckedChanged += new System.EventHandler(this.rbCell_RowAlign_Bottom_CheckedChanged);
			// 
			// rbCell_RowAlign_Top
			// 
			this.rbCell_RowAlign_Top.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbCell_RowAlign_Top.Location = new System.Drawing.Point(7, 14);
			this.rbCell_RowAlign_Top.Name = "rbCell_RowAlign_Top";
			this.rbCell_RowAlign_Top.Size = new System.Drawing.Size(46, 21);
			this.rbCell_RowAlign_Top.TabIndex = 13;
			this.rbCell_RowAlign_Top.Text = "top";
			this.rbCell_RowAlign_Top.CheckedChanged += new System.EventHandler(this.rbCell_RowAlign_Top_CheckedChanged);
			// 
			// groupBox9
			// 
			this.groupBox9.Controls.Add(this.rbCell_ColumnAlign_Center);
			this.groupBox9.Controls.Add(this.rbCell_ColumnAlign_Right);
			this.groupBox9.Controls.Add(this.rbCell_ColumnAlign_Left);
			this.groupBox9.Location = new System.Drawing.Point(0, 45);
			this.groupBox9.Name = "groupBox9";
			this.groupBox9.Size = new System.Drawing.Size(183, 38);
			this.groupBox9.TabIndex = 77;
			this.groupBox9.TabStop = false;
			this.groupBox9.Text = "Column Alignment";
			// 
			// rbCell_ColumnAlign_Center
			// 
			this.rbCell_ColumnAlign_Center.Checked = true;
			this.rbCell_ColumnAlign_Center.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbCell_ColumnAlign_Center.Location = new System.Drawing.Point(60, 14);
			this.rbCell_ColumnAlign_Center.Name = "rbCell_ColumnAlign_Center";
			this.rbCell_ColumnAlign_Center.Size = new System.Drawing.Size(53, 21);
			this.rbCell_ColumnAlign_Center.TabIndex = 19;
			this.rbCell_ColumnAlign_Center.TabStop = true;
			this.rbCell_ColumnAlign_Center.Text = "center";
			this.rbCell_ColumnAlign_Center.CheckedChanged += new System.EventHandler(this.rbCell_ColumnAlign_Center_CheckedChanged);
			// 
			// rbCell_ColumnAlign_Right
			// 
			this.rbCell_ColumnAlign_Right.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbCell_ColumnAlign_Right.Location = new System.Drawing.Point(120, 14);
			this.rbCell_ColumnAlign_Right.Name = "rbCell_ColumnAlign_Right";
			this.rbCell_ColumnAlign_Right.Size = new System.Drawing.Size(47, 21);
			this.rbCell_ColumnAlign_Right.TabIndex = 20;
			this.rbCell_ColumnAlign_Right.Text = "right";
			this.rbCell_ColumnAlign_Right.CheckedChanged += new System.EventHandler(this.rbCell_ColumnAlign_Right_CheckedChanged);
			// 
			// rbCell_ColumnAlign_Left
			// 
			this.rbCell_ColumnAlign_Left.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbCell_ColumnAlign_Left.Location = new System.Drawing.Point(7, 14);
			this.rbCell_ColumnAlign_Left.Name = "rbCell_ColumnAlign_Left";
			this.rbCell_ColumnAlign_Left.Size = new System.Drawing.Size(46, 21);
			this.rbCell_ColumnAlign_Left.TabIndex = 18;
			this.rbCell_ColumnAlign_Left.Text = "left";
			this.rbCell_ColumnAlign_Left.CheckedChanged += new System.EventHandler(this.rbCell_ColumnAlign_Left_CheckedChanged);
			// 
			// pbTable
			// 
			this.pbTable.BackColor = System.Drawing.SystemColors.Control;
			this.pbTable.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.pbTable.Location = new System.Drawing.Point(12, 124);
			this.pbTable.Name = "pbTable";
			this.pbTable.Size = new System.Drawing.Size(14, 14);
			this.pbTable.TabIndex = 64;
			this.pbTable.Click += new System.EventHandler(this.pbTable_Click);
			// 
			// CDlgProperties_Matrix
			// 
			this.AcceptButton = this.pbOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.pbCancel;
			this.ClientSize = new System.Drawing.Size(478, 395);
			this.Controls.Add(this.tabControl1);
			this.Controls.Add(this.pbOk);
			this.Controls.Add(this.pbCancel);
			this.Controls.Add(this.pbTable);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CDlgProperties_Matrix";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Matrix Properties";
			this.groupBox1.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			this.groupBox4.ResumeLayout(false);
			this.groupBox5.ResumeLayout(false);
			this.groupBox6.ResumeLayout(false);
			this.tabControl1.ResumeLayout(false);
			this.tabTable.ResumeLayout(false);
			this.groupBox7.ResumeLayout(false);
			this.tabRows.ResumeLayout(false);
			this.groupBox12.ResumeLayout(false);
			this.groupBox11.ResumeLayout(false);
			this.tabCols.ResumeLayout(false);
			this.groupBox13.ResumeLayout(false);
			this.groupBox10.ResumeLayout(false);
			this.tabCells.ResumeLayout(false);
			this.groupBox8.ResumeLayout(false);
			this.groupBox9.ResumeLayout(false);
			this.ResumeLayout(false);

        }
        #endregion

		///////////////////////////// MATRIX ///////////////////////////////

		private void tabControl_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Keeps the selection consistent with the tab the user picks. If the matrix is not
			// already selected at that tab's level, the table, the first row, the first column or
			// cell (0,0) is selected. The Cells tab accepts a label selection too, so a clicked
			// label stays selected. The select methods set the same index again, which does not
			// raise this event a second time.
			switch(tabControl1.SelectedIndex)
			{
				case 0:
					if (m_Matrix.m_selection!=Matrix.enum_selection.table)
						selectTable();
					break;
				case 1:
					if (m_Matrix.m_selection!=Matrix.enum_selection.row)
						selectRow(0);
					break;
				case 2:
					if (m_Matrix.m_selection!=Matrix.enum_selection.col)
						selectCol(0);
					break;
				case 3:
					if (m_Matrix.m_selection!=Matrix.enum_selection.cell && m_Matrix.m_selection!=Matrix.enum_selection.label)
						selectCell(0,0);
					break;
			}
			// Runs on every tab change, including changes made by selectRow, selectCol and
			// selectCell, so the tab's controls show the selected element.
			MATRIX_AfterSelection();
		}

		private void tbTable_Framespacing_TextChanged(object sender, System.EventArgs e)
		{
			// Stored as typed on every keystroke and when load fills the box; no parsing happens
			// here.
			m_Matrix.m_frameSpacing=tbTable_Framespacing.Text;
		}

		/// <summary>
		/// CheckedChanged fires for the button being cleared as well as for the one being checked,
		/// so one click runs TabTable_FrameLines_Click twice. It reads the whole group each time,
		/// so both runs store the same value.
		/// </summary>
		private void rbTableFrame_None_CheckedChanged(object sender, System.EventArgs e)
		{
			TabTable_FrameLines_Click();
		}

		private void rbTableFrame_Solid_CheckedChanged(object sender, System.EventArgs e)
		{
			TabTable_FrameLines_Click();
		}

		private void rbTableFrame_Dashed_CheckedChanged(object sender, System.EventArgs e)
		{
			TabTable_FrameLines_Click();	
		}

		/// <summary>
		/// Maps the checked frame button to m_frameLines, and leaves the value unchanged if no
		/// button is checked. Invalidate is needed because the frame is drawn by OnPaint, not by
		/// any control.
		/// </summary>
		private void TabTable_FrameLines_Click()
		{
			if (rbTableFrame_None.Checked==true)
			{
				m_Matrix.m_frameLines=AM.enum_lines.none;
			}
			else if (rbTableFrame_Solid.Checked==true)
			{
				m_Matrix.m_frameLines=AM.enum_lines.solid;
			}
			else if (rbTableFrame_Dashed.Checked==true)
			{
				m_Matrix.m_frameLines=AM.enum_lines.dashed;
			}
			Invalidate();
		}

		private void rbTableAlign_Top_CheckedChanged(object sender, System.EventArgs e)
		{
			TabTable_FrameAlign_Click();
		}

		private void rbTableAlign_Bottom_CheckedChanged(object sender, System.EventArgs e)
		{
			TabTable_FrameAlign_Click();
		}

		private void rbTableAlign_Center_CheckedChanged(object sender, System.EventArgs e)
		{
			TabTable_FrameAlign_Click();		
		}

		private void rbTableAlign_Baseline_CheckedChanged(object sender, System.EventArgs e)
		{
			TabTable_FrameAlign_Click();
		}

		private void rbTableAlign_Axis_CheckedChanged(object sender, System.EventArgs e)
		{
			TabTable_FrameAlign_Click();
		}

		/// <summary>
		/// Same mapping for table alignment; there is no repaint because the preview does not draw
		/// alignment.
		/// </summary>
		private void TabTable_FrameAlign_Click()
		{
			if (rbTableAlign_Top.Checked==true)
			{
				m_Matrix.m_frameAlign=AM.enum_align.top;
			}
			else if(rbTableAlign_Center.Checked==true)
			{
				m_Matrix.m_frameAlign=AM.enum_align.center;
			}
			else if(rbTableAlign_Axis.Checked==true)
			{
				m_Matrix.m_frameAlign=AM.enum_align.axis;
			}
			else if(rbTableAlign_Baseline.Checked==true)
			{
				m_Matrix.m_frameAlign=AM.enum_align.baseline;
			}
			else if(rbTableAlign_Bottom.Checked==true)
			{
				m_Matrix.m_frameAlign=AM.enum_align.bottom;
			}
		}

		/// <summary>
		/// Copied into the model at once, like every other control value here.
		/// </summary>
		private void cbTable_EqualRows_CheckedChanged(object sender, System.EventArgs e)
		{
			m_Matrix.m_EqualRows=cbTable_EqualRows.Checked;
		}

		private void rbRowAlign_Top_CheckedChanged(object sender, System.EventArgs e)
		{
			TabRow_RowAlign_Click();
		}

		private void rbRowAlign_Bottom_CheckedChanged(object sender, System.EventArgs e)
		{
			TabRow_RowAlign_Click();
		}

		private void rbRowAlign_Center_CheckedChanged(object sender, System.EventArgs e)
		{
			TabRow_RowAlign_Click();		
		}

		private void rbRowAlign_Baseline_CheckedChanged(object sender, System.EventArgs e)
		{
			TabRow_RowAlign_Click();
		}

		private void rbRowAlign_Axis_CheckedChanged(object sender, System.EventArgs e)
		{
			TabRow_RowAlign_Click();
		}

		/// <summary>
		/// Only the alignment value is passed, so which rows or cells receive it is left to
		/// m_Matrix and the selection made by selectRow. When MATRIX_AfterSelection clears all five
		/// buttons, no branch matches and nothing is written, but MATRIX_Render still runs.
		/// </summary>
		private void TabRow_RowAlign_Click() 
		{
			if (rbRowAlign_Top.Checked==true)
			{
				m_Matrix.setRowAlign(AM.enum_rowalign.top);
			}
			else if(rbRowAlign_Center.Checked==true)
			{
				m_Matrix.setRowAlign(AM.enum_rowalign.center);
			}
			else if(rbRowAlign_Baseline.Checked==true)
			{
				m_Matrix.setRowAlign(AM.enum_rowalign.baseline);
			}
			else if(rbRowAlign_Axis.Checked==true)
			{
				m_Matrix.setRowAlign(AM.enum_rowalign.axis);
			}
			else if(rbRowAlign_Bottom.Checked==true)
			{
				m_Matrix.setRowAlign(AM.enum_rowalign.bottom);
			}
			// Re-render, because each button's offset inside its slot depends on the cell's row
			// alignment.
			MATRIX_Render();
		}

		private void tbRowSpacing_TextChanged(object sender, System.EventArgs e)
		{
			// Also raised when MATRIX_AfterSelection loads the selected row's spacing, which
			// writes the same text back.
			m_Matrix.setRowSpacing(tbRowSpacing.Text);
		}

		private void rbRowLines_None_CheckedChanged(object sender, System.EventArgs e)
		{
			TabRow_RowLines_Click();
		}

		private void rbRowLines_Solid_CheckedChanged(object sender, System.EventArgs e)
		{
			TabRow_RowLines_Click();
		}

		private void rbRowLines_Dashed_CheckedChanged(object sender, System.EventArgs e)
		{
			TabRow_RowLines_Click();
		}

		/// <summary>
		/// The line style goes to the model, and the form is invalidated so OnPaint redraws the
		/// horizontal rules.
		/// </summary>
		private void TabRow_RowLines_Click()
		{
			if (rbRowLines_None.Checked==true)
			{
				m_Matrix.setRowLines(AM.enum_lines.none);
			}
			else if (rbRowLines_Solid.Checked==true)
			{
				m_Matrix.setRowLines(AM.enum_lines.solid);
			}
			else if (rbRowLines_Dashed.Checked==true)
			{
				m_Matrix.setRowLines(AM.enum_lines.dashed);
			}
			Invalidate();
		}

		private void cbTable_EqualColumns_CheckedChanged(object sender, System.EventArgs e)
		{
			m_Matrix.m_EqualColumns=cbTable_EqualColumns.Checked;
		}

		private void rbColumnAlign_Left_CheckedChanged(object sender, System.EventArgs e)
		{
			TabCol_ColAlign_Click();
		}

		private void rbColumnAlign_Center_CheckedChanged(object sender, System.EventArgs e)
		{
			TabCol_ColAlign_Click();		
		}

		private void rbColumnAlign_Right_CheckedChanged(object sender, System.EventArgs e)
		{
			TabCol_ColAlign_Click();
		}

		/// <summary>
		/// Column alignment for the Columns tab; MATRIX_Render previews it by shifting buttons left
		/// or right by half the cell gap.
		/// </summary>
		private void TabCol_ColAlign_Click()
		{
			if (rbColumnAlign_Left.Checked==true)
			{
				m_Matrix.setColAlign(AM.enum_colalign.left);
			}
			else if(rbColumnAlign_Center.Checked==true)
			{
				m_Matrix.setColAlign(AM.enum_colalign.center);
			}
			else if(rbColumnAlign_Right.Checked==true)
			{
				m_Matrix.setColAlign(AM.enum_colalign.right);
			}
			MATRIX_Render();
		}

		private void tbColumnSpacing_TextChanged(object sender, System.EventArgs e)
		{
			m_Matrix.setColSpacing(tbColumnSpacing.Text);
		}

		private void rbColumnLines_None_CheckedChanged(object sender, System.EventArgs e)
		{
			TabCol_ColLines_Click();
		}

		private void rbColumnLines_Solid_CheckedChanged(object sender, System.EventArgs e)
		{
			TabCol_ColLines_Click();
		}

		private void rbColumnLines_Dashed_CheckedChanged(object sender, System.EventArgs e)
		{
			TabCol_ColLines_Click();		
		}

		/// <summary>
		/// Column rule style; OnPaint redraws the vertical rules after Invalidate.
		/// </summary>
		private void TabCol_ColLines_Click()
		{
			if (rbColumnLines_None.Checked==true)
			{
				m_Matrix.setColLines(AM.enum_lines.none);
			}
			else if (rbColumnLines_Solid.Checked==true)
			{
				m_Matrix.setColLines(AM.enum_lines.solid);			
			}
			else if (rbColumnLines_Dashed.Checked==true)
			{
				m_Matrix.setColLines(AM.enum_lines.dashed);			
			}
			Invalidate();
		}

		private void rbCell_ColumnAlign_Left_CheckedChanged(object sender, System.EventArgs e)
		{
			TabCell_ColAlign_Click();
		}

		private void rbCell_ColumnAlign_Center_CheckedChanged(object sender, System.EventArgs e)
		{
			TabCell_ColAlign_Click();		
		}

		private void rbCell_ColumnAlign_Right_CheckedChanged(object sender, System.EventArgs e)
		{
			TabCell_ColAlign_Click();
		}

		/// <summary>
		/// The Cells tab uses the same setColAlign as the Columns tab. Only what m_Matrix has
		/// selected when it is called, a cell or a label, differs.
		/// </summary>
		private void TabCell_ColAlign_Click()
		{
			if (rbCell_ColumnAlign_Left.Checked==true)
			{
				m_Matrix.setColAlign(AM.enum_colalign.left);
			}
			else if(rbCell_ColumnAlign_Center.Checked==true)
			{
				m_Matrix.setColAlign(AM.enum_colalign.center);
			}
			else if(rbCell_ColumnAlign_Right.Checked==true)
			{
				m_Matrix.setColAlign(AM.enum_colalign.right);
			}
			MATRIX_Render();
		}

		private void rbCell_RowAlign_Top_CheckedChanged(object sender, System.EventArgs e)
		{
			TabCell_RowAlign_Click();
		}

		private void rbCell_RowAlign_Bottom_CheckedChanged(object sender, System.EventArgs e)
		{
			TabCell_RowAlign_Click();
		}

		private void rbCell_RowAlign_Center_CheckedChanged(object sender, System.EventArgs e)
		{
			TabCell_RowAlign_Click();		
		}

		private void rbCell_RowAlign_Baseline_CheckedChanged(object sender, System.EventArgs e)
		{
			TabCell_RowAlign_Click();
		}

		private void rbCell_RowAlign_Axis_CheckedChanged(object sender, System.EventArgs e)
		{
			TabCell_RowAlign_Click();
		}
		
		/// <summary>
		/// Row alignment for the selected cell or label, routed through the same setRowAlign as the
		/// Rows tab.
		/// </summary>
		private void TabCell_RowAlign_Click() 
		{
			if (rbCell_RowAlign_Top.Checked==true)
			{
				m_Matrix.setRowAlign(AM.enum_rowalign.top);
			}
			else if(rbCell_RowAlign_Center.Checked==true)
			{
				m_Matrix.setRowAlign(AM.enum_rowalign.center);
			}
			else if(rbCell_RowAlign_Baseline.Checked==true)
			{
				m_Matrix.setRowAlign(AM.enum_rowalign.baseline);
			}
			else if(rbCell_RowAlign_Axis.Checked==true)
			{
				m_Matrix.setRowAlign(AM.enum_rowalign.axis);
			}
			else if(rbCell_RowAlign_Bottom.Checked==true)
			{
				m_Matrix.setRowAlign(AM.enum_rowalign.bottom);
			}
			MATRIX_Render();
		}

		/// <summary>
		/// Does not call MATRIX_AfterSelection directly. When the tab changes, the tab handler
		/// calls it, and a table selection changes no controls anyway.
		/// </summary>
		private void pbTable_Click(object sender, System.EventArgs e)
		{
			selectTable();
		}

		private void pbRow_Click(object sender, System.EventArgs e)
		{
			// Each selector button carries its own index, set in MATRIX_Init, so one handler
			// serves all row buttons.
			int i=((CMatrixButton)sender).m_row;
			selectRow(i);
			MATRIX_AfterSelection();
		}

		private void pbCol_Click(object sender, System.EventArgs e)
		{
			int i=((CMatrixButton)sender).m_col;
			selectCol(i);
			MATRIX_AfterSelection();
		}

		private void pbCell_Click(object sender, System.EventArgs e)
		{
			// i is the column and j the row; selectCell takes the row first.
			int i=((CMatrixButton)sender).m_col;
			int j=((CMatrixButton)sender).m_row;
			selectCell(j,i);
			MATRIX_AfterSelection();
		}

		private void pbLabelCell_Click(object sender, System.EventArgs e)
		{
			// Label buttons store the column count as m_col, so this selects column colCount of
			// the row. MATRIX_Render shows that selection by highlighting the label button.
			int i=((CMatrixButton)sender).m_col;
			int j=((CMatrixButton)sender).m_row;
			selectCell(j,i);
			MATRIX_AfterSelection();
		}

		/// <summary>
		/// Selects in the model first, then switches tab, which may raise
		/// tabControl_SelectedIndexChanged, then recolours the grid.
		/// </summary>
		private void selectTable()
		{
			m_Matrix.selectTable();
			tabControl1.SelectedIndex=0;
			MATRIX_Render();
		}

		private void selectRow(int row)
		{
			m_Matrix.selectRow(row);
			tabControl1.SelectedIndex=1;
			MATRIX_Render();
		}

		private void selectCol(int col)
		{
			m_Matrix.selectCol(col);
			tabControl1.SelectedIndex=2;
			MATRIX_Render();
		}

		/// <summary>
		/// Unlike the other select methods, this renders before switching tab, so the grid already
		/// shows the cell when the tab handler syncs the controls.
		/// </summary>
		private void selectCell(int row, int col)
		{
			m_Matrix.selectCell(row,col);
			MATRIX_Render();
			tabControl1.SelectedIndex=3;
		}

		/// <summary>
		/// Fits the grid to the form and creates every button. The available height is the client
		/// height minus the space above pbTable minus 30. The content height reduces to
		/// rows*(cellHeight+gap)+cellHeight. If the content is too tall, cells shrink by 2 pixels
		/// and the gap by 1 per pass. Otherwise the form shrinks in 10-pixel steps and OK and
		/// Cancel move to the new bottom.
		/// </summary>
		private void MATRIX_Init()
		{
			int contentHeight=0;
			int clientRectHeight=0;

			// With pbTable at y 124 and a client height of 395, this gives 395-124-30 = 241
			// pixels.
			clientRectHeight=this.ClientRectangle.Height-(m_MATRIX_Origin.Y-m_MATRIX_CellHeight)-30;
			// For 3 rows at 24/10 this is 3*34+24 = 126, which fits.
			contentHeight=m_MATRIX_Origin.Y+(m_maxRows*(m_MATRIX_CellHeight+m_MATRIX_CellDist))-(m_MATRIX_Origin.Y-m_MATRIX_CellHeight);
			if (contentHeight > clientRectHeight)	//Ist der aktuelle Darstellungsbereich kleiner als der Inhalt
			{
				// Example: 7 rows give 7*34+24 = 262 > 241. One pass makes cells 22 pixels and the
				// gap 9, giving 7*31+22 = 239, which fits. m_MATRIX_Origin is not recomputed, so
				// the grid keeps its top-left corner.
				while (contentHeight > clientRectHeight) 
				{
					m_MATRIX_CellHeight-=2;
					m_MATRIX_CellWidth-=2;
					m_MATRIX_CellDist-=1;
					contentHeight=m_MATRIX_Origin.Y+(m_maxRows*(m_MATRIX_CellHeight+m_MATRIX_CellDist))-(m_MATRIX_Origin.Y-m_MATRIX_CellHeight);
				}
			}
			else
			{
				// With 126 pixels of content, the form loses 10 pixels per pass until the
				// available height is at most 136, which takes the client height from 395 to 285.
				while (contentHeight < clientRectHeight-10) 
				{
					this.Height-=10;
					clientRectHeight=this.ClientRectangle.Height-(m_MATRIX_Origin.Y-m_MATRIX_CellHeight)-30;
				}
				//Buttons ganz unten einpassen
				pbOk.Location=new Point(this.ClientRectangle.Width-pbCancel.Width-pbOk.Width-10-10,this.ClientRectangle.Height-pbOk.Height-10);
				// Cancel sits 10 pixels in from the right edge and OK 10 pixels left of it, both
				// 10 pixels above the bottom edge.
				pbCancel.Location  =new Point(this.ClientRectangle.Width-pbCancel.Width-10,this.ClientRectangle.Height-pbOk.Height-10);
			}

			// pbTable sits one cell up and left of the origin, in the corner between the row and
			// column selector strips, at two thirds of the cell size (16 pixels for 24).
			pbTable.Location  =new Point(m_MATRIX_Origin.X-m_MATRIX_CellWidth,m_MATRIX_Origin.Y-m_MATRIX_CellHeight);
			pbTable.Size=new Size(m_MATRIX_CellWidth*2/3, m_MATRIX_CellHeight*2/3);

			pbLabelCell=new CMatrixButton[m_maxRows];
			pbCell=new CMatrixButton[m_maxRows][];
			pbRow=new CMatrixButton[m_maxRows];
			// The arrays are created once, from the counts read in load.
			pbCol=new CMatrixButton[m_maxCols];

			for(int j=0;j<m_maxRows;j++) pbCell[j]=new CMatrixButton[m_maxCols];

			//Die Spalten-Schaltflächen
			for(int i=0;i<m_maxCols;i++) 
			{
				pbCol[i]=new CMatrixButton();
				// Column selectors run along the top at the same horizontal pitch as the cells,
				// cellWidth+gap.
				pbCol[i].Location=new Point(m_MATRIX_Origin.X+i*(m_MATRIX_CellWidth+m_MATRIX_CellDist),m_MATRIX_Origin.Y-m_MATRIX_CellHeight);
				pbCol[i].Name="pbCol__"+i;
				pbCol[i].Size=new Size(m_MATRIX_CellWidth, m_MATRIX_CellHeight*2/3);
				pbCol[i].m_col=i;
				pbCol[i].Click+=new EventHandler(pbCol_Click);
				// Added to the form itself, not to a tab page, so the grid stays visible whatever
				// tab is active.
				this.Controls.AddRange(new Control[]{pbCol[i]});
				pbCol[i].FlatStyle=FlatStyle.Flat;
			}

			//Die Zeilen-Schaltfächen
			for(int i=0;i<m_maxRows;i++)
			{
				pbRow[i]=new CMatrixButton();
				// Row selectors are stacked at the vertical pitch cellHeight+gap, in the column
				// left of the grid.
				pbRow[i].Location=new Point(m_MATRIX_Origin.X-m_MATRIX_CellWidth, m_MATRIX_Origin.Y+i*(m_MATRIX_CellHeight+m_MATRIX_CellDist));
				pbRow[i].Name="pbRow__"+i;
				pbRow[i].Size=new Size(m_MATRIX_CellWidth*2/3, m_MATRIX_CellHeight);
				pbRow[i].m_row=i;
				pbRow[i].Click+=new EventHandler(pbRow_Click);
				this.Controls.AddRange(new Control[]{pbRow[i]});
				pbRow[i].FlatStyle=FlatStyle.Flat;

				pbLabelCell[i]=new CMatrixButton();
				pbLabelCell[i].m_row=i;
				// The column index one past the last real column marks this button as the row's
				// label cell.
				pbLabelCell[i].m_col=m_Matrix.colCount;
				pbLabelCell[i].BackColor=SystemColors.ControlLightLight;
				pbLabelCell[i].FlatStyle=FlatStyle.Flat;
				// Initial placement only, with a fixed 34-pixel pitch and 24-pixel size;
				// MATRIX_Render moves and resizes label and cell buttons using the current
				// geometry.
				pbLabelCell[i].Location=new Point(m_MatrixLeftTop.X+(m_maxCols*34),m_MatrixLeftTop.Y+i*34);
				pbLabelCell[i].Name="pbCell__"+i+"_"+m_maxCols+"";
				pbLabelCell[i].Size=new Size(24,24);
				pbLabelCell[i].Click+=new EventHandler(pbLabelCell_Click);
				this.Controls.AddRange(new Control[]{pbLabelCell[i]});
				pbLabelCell[i].FlatStyle=FlatStyle.Flat;

				//Die Zell-Schaltflächen
				for(int j=0;j<m_maxCols;j++) 
				{
					pbCell[i][j]=new CMatrixButton();
					pbCell[i][j].m_row=i;
					pbCell[i][j].m_col=j;
					pbCell[i][j].BackColor=SystemColors.ControlLightLight;
					pbCell[i][j].FlatStyle=FlatStyle.Flat;
					pbCell[i][j].Location=new Point(m_MatrixLeftTop.X+(j*34),m_MatrixLeftTop.Y+i*34);
					pbCell[i][j].Name="pbCell__"+i+"_"+j+"";
					pbCell[i][j].Size=new Size(24,24);
					pbCell[i][j].Click+=new EventHandler(pbCell_Click);
					pbCell[i][j].FlatStyle=FlatStyle.Flat;
					this.Controls.AddRange(new Control[]{pbCell[i][j]});
				}
			}
		}

		/// <summary>
		/// Recolours and lays out the grid from m_Matrix. Everything turns light grey and the
		/// selected part light blue, then label and cell buttons are placed and sized from their
		/// alignment and spans. It runs after every selection change and every alignment change.
		/// </summary>
		private void MATRIX_Render()
		{
			//Alle Schaltflächen hellgräulich hinterlegen
			for(int i=0;i<m_maxRows;i++)
			{
				pbLabelCell[i].BackColor=Color.LightGray;
				for(int j=0;j<m_maxCols;j++) 
					pbCell[i][j].BackColor=Color.LightGray;
			}

			//selektierte Elemente gemäss gewählter Selektionsart hervorheben
			switch(m_Matrix.m_selection)
			{
				// A table selection highlights all cell buttons but not the labels.
				case Matrix.enum_selection.table:
					for(int i=0;i<m_maxRows;i++)
						for(int j=0;j<m_maxCols;j++)
							pbCell[i][j].BackColor=Color.LightBlue;
					break;
				case Matrix.enum_selection.row:
					for(int j=0;j<m_maxCols;j++)
						pbCell[m_Matrix.m_selectedRowIndex][j].BackColor=Color.LightBlue;
					break;
				case Matrix.enum_selection.col:
					for(int i=0;i<m_maxRows;i++)
						pbCell[i][m_Matrix.m_selectedColIndex].BackColor=Color.LightBlue;
					break;
				case Matrix.enum_selection.cell:
					// A column index equal to the column count is the label column, reached by a
					// label button click, so the label is highlighted instead.
					if (m_Matrix.m_selectedColIndex<m_Matrix.colCount)
						pbCell[m_Matrix.m_selectedRowIndex][m_Matrix.m_selectedColIndex].BackColor=Color.LightBlue;
					else if (m_Matrix.m_selectedColIndex==m_Matrix.colCount)
						pbLabelCell[m_Matrix.m_selectedRowIndex].BackColor=Color.LightBlue;
					break;
				case Matrix.enum_selection.label:
					pbLabelCell[m_Matrix.m_selectedRowIndex].BackColor=Color.LightBlue;
					break;
			}

			//Labelzellen sichtbar machen
			for(int i=0;i<m_Matrix.rowCount;i++)
			{
				Matrix.CRow r=m_Matrix.getRow(i);
				// Rows without a label hide their label button. Rows with one show it at its own
				// m_index slot plus 30 pixels, shifted by its alignment.
				if (r.m_label==false)
				{
					pbLabelCell[i].Visible=false;
				}
				else
				{
					pbLabelCell[i].Visible=true;
					Matrix.CCell c=r.m_labelCell;
					int x=0;
					int y=0;
					AM.enum_colalign colAl=c.getColAlign();	//colAl nimmt immer den eigenen Wert an!
					AM.enum_rowalign rowAl=c.getRowAlign();

					//Horizontales Alignment und Label einfügen
					switch (colAl)
					{
						case AM.enum_colalign.left:
							// Alignment is previewed as an offset of half the gap: with a gap of
							// 10, left moves the button 5 pixels left and right moves it 5 pixels
							// right.
							x=-m_MATRIX_CellDist/2;
							break;
						case AM.enum_colalign.center:			
							x=0;
							break;
						case AM.enum_colalign.right:
							x=m_MATRIX_CellDist/2;
							break;
					}

					//Vertikales Alignment und Label einfügen
					switch (rowAl)
					{
						case AM.enum_rowalign.top:
							// Top and bottom shift by half the gap up or down. Center, baseline
							// and axis are drawn unshifted, and any value not listed also leaves y
							// at 0.
							y=-m_MATRIX_CellDist/2;
							break;
						case AM.enum_rowalign.center:
						case AM.enum_rowalign.baseline:
						case AM.enum_rowalign.axis:
							y=0;
							break;
						case AM.enum_rowalign.bottom: 
							y=m_MATRIX_CellDist/2;
							break;
					}

					pbLabelCell[i].Location=new Point(m_MATRIX_Origin.X+c.m_index*(m_MATRIX_CellWidth+m_MATRIX_CellDist)+x+30,
						m_MATRIX_Origin.Y+i*(m_MATRIX_CellHeight+m_MATRIX_CellDist)+y);

					//Wenn die Zelle col- oder rowspanned, Zelle gemäss dem span vergrößern
					if (c.m_Attributes!=null)
					{
						// A spanning button covers its slots and the gaps between them: colspan 2
						// at width 24 and gap 10 gives 24*2+10 = 58 pixels.
						int colspan=c.m_Attributes.colspan;
						int rowspan=c.m_Attributes.rowspan;
						pbLabelCell[i].Size=new Size (m_MATRIX_CellWidth*colspan+m_MATRIX_CellDist*(colspan-1),
							m_MATRIX_CellHeight*rowspan+m_MATRIX_CellDist*(rowspan-1)); 
					}
					else
						pbLabelCell[i].Size=new Size(m_MATRIX_CellWidth, m_MATRIX_CellHeight); 


				}
			}

			//Zellen sichtbar machen
			for(int i=0;i<m_Matrix.rowCount;i++)
			{
				Matrix.CRow r=m_Matrix.getRow(i);
				// Only cells in the row's cell list are shown and placed, and the button is picked
				// by the cell's m_index, its column slot, rather than by j.
				for(int j=0;j<r.cellCount;j++)
				{
					Matrix.CCell c=r.getCell(j);
					pbCell[i][c.m_index].Visible=true;
					int x=0;
					int y=0;
					AM.enum_colalign colAl=c.getColAlign();	//colAl nimmt immer den eigenen Wert an!
					AM.enum_rowalign rowAl=c.getRowAlign();

					//Horizontales Alignment und Label einfügen
					switch (colAl)
					{
						case AM.enum_colalign.left:
							x=-m_MATRIX_CellDist/2;
							break;
						case AM.enum_colalign.center:			
							x=0;
							break;
						case AM.enum_colalign.right:
							x=m_MATRIX_CellDist/2;
							break;
					}

					//Vertikales Alignment und Label einfügen
					switch (rowAl)
					{
						case AM.enum_rowalign.top:
							y=-m_MATRIX_CellDist/2;
							break;
						case AM.enum_rowalign.center:
						case AM.enum_rowalign.baseline:
						case AM.enum_rowalign.axis:
							y=0;
							break;
						case AM.enum_rowalign.bottom: 
							y=m_MATRIX_CellDist/2;
							break;
					}

					// The position is the slot's grid position plus the alignment offset. For cell
					// (1,2) at the initial geometry, right-aligned and centred, x = 36+2*34+5 =
					// 109 and y = 148+34 = 182.
					pbCell[i][c.m_index].Location=new Point(m_MATRIX_Origin.X+c.m_index*(m_MATRIX_CellWidth+m_MATRIX_CellDist)+x,
						m_MATRIX_Origin.Y+i*(m_MATRIX_CellHeight+m_MATRIX_CellDist)+y);

					//Wenn die Zelle col- oder rowspanned, Zelle gemäss dem span vergrößern
					if (c.m_Attributes!=null)
					{
						int colspan=c.m_Attributes.colspan;
						int rowspan=c.m_Attributes.rowspan;
						pbCell[i][c.m_index].Size=new Size (m_MATRIX_CellWidth*colspan+m_MATRIX_CellDist*(colspan-1),
							m_MATRIX_CellHeight*rowspan+m_MATRIX_CellDist*(rowspan-1)); 
					}
					else
						pbCell[i][c.m_index].Size=new Size(m_MATRIX_CellWidth, m_MATRIX_CellHeight); 
				}
			}
		}

		/// <summary>
		/// Pushes the selected element's current values into the controls of its tab. Every Checked
		/// or Text assignment raises the matching handler, which writes the same value back into
		/// m_Matrix and may re-render.
		/// </summary>
		private void MATRIX_AfterSelection()
		{
			/*
			 * Die Steuerelemente werden nicht selbst festgelegt, sondern erhalten ihre Belegung aus dem Maxrix.
			 * m_Matrix.m_selection  gibt an, was von der Applikation selektiert ist ( Table; Col; Row; Cell; Label .....  )  
			 * m_Matrix.m_selectedRow ist die momentan angeklickte Row oder wenn m_selection  == Table die erste row.
			 * COL analog
			 * 
			 * Der Multiline 1 Dialog sieht vier Tabseiten (Table,Cell,Row,Col) vor, welche selbständig ausgebildet sind aber
			 * immer denselben Punkt einer Matrix darstellen ???? jeder der CheckboxButtons muss bei einem Mausklick in einem der
			 * anderen Parameter nachgetragen werden.	
			 */
			int row=0;
			AM.enum_rowalign rowAlign=AM.enum_rowalign.enherited;
			Matrix.CCell c; 
			Matrix.CRow r;
			bool flagRow=true;
			//Prüfen, ob die Matrix einheitlich belegt ist

			switch(m_Matrix.m_selection)
			{
				case Matrix.enum_selection.row:
					row=m_Matrix.m_selectedRowIndex;
					rowAlign=AM.enum_rowalign.enherited;
					flagRow=true;

					// Each cell in the row is compared with the one before it, and one mismatch
					// marks the row as mixed; for example, top, top, bottom fails at the third
					// cell. The i>0 test keeps the first cell from being compared with the
					// enherited start value.
					r=m_Matrix.getRow(row);
					//ColumnIndex
					for(int i=0;i<r.m_cells.Count;i++)
					{
						//RowIndex war am Anfang auf null initiiert
						c=m_Matrix.getCell(row,i);
						if (c!=null)		//sollte nicht vorkommen, da alle Zellen einer Zeile belegt sind, ggf. mit emptycell
						{
							//wenn die Belegung einer Zelle der Zeile nicht der des erste wert der Zeile entspricht -> nicht einheitlich
							if (i>0 && c.m_rowalign!=rowAlign)
								flagRow=false;
							rowAlign=c.m_rowalign;
						}
					}
					//falls die Matrix einheitlich belegt ist, RadioButton entsprechend aktivieren 
					if (flagRow==true)
					{
						// A uniform value not matched here leaves whichever button was checked
						// before.
						if (rowAlign==AM.enum_rowalign.top)
						{
							rbRowAlign_Top.Checked=true;
						}
						else if (rowAlign==AM.enum_rowalign.center)
						{
							rbRowAlign_Center.Checked=true;		
						}
						else if (rowAlign==AM.enum_rowalign.baseline)
						{
							rbRowAlign_Baseline.Checked=true;
						}
						else if (rowAlign==AM.enum_rowalign.axis)
						{
							rbRowAlign_Axis.Checked=true;
						}
						else if (rowAlign==AM.enum_rowalign.bottom)
						{
							rbRowAlign_Bottom.Checked=true;
						}
					}
					//ansonsten Radiobuttons zurücksetzen 
					else 
					{
						// Clearing the group shows a mixed row; the handlers then find no checked
						// button and write nothing to the model.
						rbRowAlign_Top.Checked=false;
						rbRowAlign_Center.Checked=false;
						rbRowAlign_Baseline.Checked=false;
						rbRowAlign_Axis.Checked=false;
						rbRowAlign_Bottom.Checked=false;
					}

					// Spacing and lines come from the row object itself, whereas for columns they
					// come from m_Matrix getters.
					tbRowSpacing.Text=r.m_rowspacing;

					switch (r.m_rowlines)
					{
						case AM.enum_lines.none:
							rbRowLines_None.Checked=true;
							break;
						case AM.enum_lines.solid:
							rbRowLines_Solid.Checked=true;
							break;
						case AM.enum_lines.dashed:
							rbRowLines_Dashed.Checked=true;
							break;
					}
					break;

				case Matrix.enum_selection.col:
				{
					// Same uniformity test down the selected column, over all m_maxRows rows; rows
					// where getCell returns null are skipped without breaking the chain.
					int col=m_Matrix.m_selectedColIndex;
					AM.enum_colalign colAlign=AM.enum_colalign.enherited;
					bool flagCol=true;
				
					//Prüfen, ob die Matrix einheitlich belegt ist
					//RowIndex

					for(int i=0;i<m_maxRows;i++)
					{
						//alle Zeilen
						//ColIndex war auf 0
						c=m_Matrix.getCell(i,col);
						if (c!=null)		//sollte nicht vorkommen, da alle Zellen einer Spalte belegt sind, ggf. mit emptycell
						{
							//wenn die Belegung einer Zelle der Spalte nicht der des erste wert der Spalte entspricht -> nicht einheitlich
							//ausserdem für den ersten Wert flagCol = true;
							if (i>0 && c.m_colalign!=colAlign)
								flagCol=false;
							colAlign=c.m_colalign;
						}
					}
					//falls die Matrix einheitlich belegt ist, RadioButton entsprechend aktivieren 
					if (flagCol==true)
					{
						if (colAlign==AM.enum_colalign.left)
						{
							rbColumnAlign_Left.Checked=true;
						}
						else if (colAlign==AM.enum_colalign.center)
						{
							rbColumnAlign_Center.Checked=true;		
						}
						else if (colAlign==AM.enum_colalign.right)
						{
							rbColumnAlign_Right.Checked=true;
						}
					}
					//ansonsten Radiobuttons zurücksetzen 
					else 
					{
						rbColumnAlign_Left.Checked=false;
						rbColumnAlign_Center.Checked=false;
						rbColumnAlign_Right.Checked=false;
					}

					// These assignments raise tbColumnSpacing_TextChanged and the line handlers,
					// which store the same values back.
					tbColumnSpacing.Text=m_Matrix.getColSpacing(col);
					AM.enum_lines colLines=m_Matrix.getColLines(col);

					switch (colLines)
					{
						case AM.enum_lines.none:
							rbColumnLines_None.Checked=true;
							break;
						case AM.enum_lines.solid:
							rbColumnLines_Solid.Checked=true;
							break;
						case AM.enum_lines.dashed:
							rbColumnLines_Dashed.Checked=true;
							break;
					}

				}
					break;
				case Matrix.enum_selection.cell:
				case Matrix.enum_selection.label:
				case Matrix.enum_selection.table:
					// Cell, label and table selections share this branch. Only cell and label
					// selections load the Cells tab, and a table selection leaves every control
					// unchanged.
					bool cell=false;
					Matrix.CCell cc=null;
					if (m_Matrix.m_selection==Matrix.enum_selection.cell)
					{
						 cc=m_Matrix.getCell
							 (m_Matrix.m_selectedRowIndex,m_Matrix.m_selectedColIndex);
						cell=true;
					}
					else if (m_Matrix.m_selection==Matrix.enum_selection.label)
					{
						Matrix.CRow rr=m_Matrix.getRow(m_Matrix.m_selectedRowIndex);
						// A label selection on a row without a label cell leaves the controls as
						// they were.
						if (rr.m_label==true && rr.m_labelCell!=null)
						{
							cc=rr.m_labelCell;
							cell=true;
						}
					}
					if (cell==true)
					{
						// Unlike the row and column cases there is no mixed state, because one
						// cell has one value; a value not listed leaves the previous button
						// checked.
						if (cc.m_colalign==AM.enum_colalign.left)
						{
							rbCell_ColumnAlign_Left.Checked=true;
						}
						else if (cc.m_colalign==AM.enum_colalign.center)
						{
							rbCell_ColumnAlign_Center.Checked=true;		
						}
						else if (cc.m_colalign==AM.enum_colalign.right)
						{
							rbCell_ColumnAlign_Right.Checked=true;
						}
						if (cc.m_rowalign==AM.enum_rowalign.top)
						{
							rbCell_RowAlign_Top.Checked=true;
						}
						else if (cc.m_rowalign==AM.enum_rowalign.center)
						{
							rbCell_RowAlign_Center.Checked=true;		
						}
						else if (cc.m_rowalign==AM.enum_rowalign.baseline)
						{
							rbCell_RowAlign_Baseline.Checked=true;
						}
						else if (cc.m_rowalign==AM.enum_rowalign.axis)
						{
							rbCell_RowAlign_Axis.Checked=true;
						}
						else if (cc.m_rowalign==AM.enum_rowalign.bottom)
						{
							rbCell_RowAlign_Bottom.Checked=true;
						}
					}
					break;
				default: 
					break;
			}
		}

		//////////////////////// OVERRIDE-FUNKTIONEN (EVENTS f. z.B. ZEICHNEN, AKTIVIEREN) //////////////

		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			base.OnPaint(e);

			// Paints the preview lines between the buttons, skipped until load has finished
			// because the arrays and the model are not ready before then.
			if (m_LoadedComplete==true)
			{
				//Farben definieren
				Pen penShow;
				Pen penDash=new Pen(Color.Black);
				penDash.DashStyle=System.Drawing.Drawing2D.DashStyle.Dash;
				penDash.DashPattern=new float[] {3f,3f};
				Pen penHide=new Pen(Color.Beige);
				Pen penBlack=new Pen(Color.Black);
				
				// The frame style picks the pen, and none still draws the rectangle, in beige. The
				// rectangle starts half a gap plus one pixel outside cell (0,0), and for an even
				// gap its width reduces to cols*(cellWidth+gap)+2. For example, 3 columns at 24/10
				// give x 30 and width 104, ending at 134, six pixels past the last cell edge at
				// 128.
				if (m_Matrix.m_frameLines==AM.enum_lines.solid) penShow=penBlack;
				else if (m_Matrix.m_frameLines==AM.enum_lines.dashed) penShow=penDash;
				else penShow=penHide;

				//Umrandung für ganze TABLE zeichnen
				e.Graphics.DrawRectangle(	penShow, 
					m_MATRIX_Origin.X-(m_MATRIX_CellDist/2)-1,								//-1 zugunsten Darstellung 
					m_MATRIX_Origin.Y-(m_MATRIX_CellDist/2)-1,								
					m_MATRIX_Origin.X+(m_MATRIX_CellDist/2)+m_maxCols*(m_MATRIX_CellWidth+m_MATRIX_CellDist)-m_MATRIX_CellDist-(m_MATRIX_Origin.X-(m_MATRIX_CellDist/2))+2,  
					m_MATRIX_Origin.Y+(m_MATRIX_CellDist/2)+m_maxRows*(m_MATRIX_CellHeight+m_MATRIX_CellDist)-m_MATRIX_CellDist-(m_MATRIX_Origin.Y-(m_MATRIX_CellDist/2))+2
					);		//+2 zugunsten Darstellung

				//Frame-Linien 
				//bei Spanning muss als letzter Element entweder der Matrixrand oder der neue Rand als Endpunkt angegeben werden
				penShow=penHide;
				// Every cell slot is visited. For each one, the rule below its last spanned row
				// and the rule right of its last spanned column are drawn through the middle of
				// the gap, but never along the outer edge, which the frame covers.
				for (int row=0;row<m_maxRows;row++)		//für alle Zeilen/Spalten
				{
					for (int col=0;col<m_maxCols;col++)
					{
						//normale Zelle
						if (pbCell[row][col].Visible==true)
						{
							Matrix.CCell c=m_Matrix.getCell(row,col);		//Matrix holen

							int rowP=0;		//Row Spanning-Zähler
							int colP=0;		//Col Spanning-Zähler

							// row spanning 
							rowP=row+c.m_rowspan-1;

							//Für Row-Linien werden die Row-Parameter der spannenden Row aus der Matrix geholt
							Matrix.CRow r=m_Matrix.getRow(rowP);

							// The line style comes from the last row the cell spans, so a cell
							// spanning rows 0 and 1 uses row 1's rowlines.
							if (r.m_rowlines==AM.enum_lines.solid) penShow=penBlack;
							else if (r.m_rowlines==AM.enum_lines.dashed) penShow=penDash;
							else if (r.m_rowlines==AM.enum_lines.none) penShow=penHide;
							if (rowP<m_maxRows-1)
							{
								// Example at the initial geometry, for cell (0,1) with no span: y
								// = 148+34-5 = 177, drawn from x = 36+34-5 = 65 to 36+68-5 = 99.
								e.Graphics.DrawLine(	penShow, 
									m_MATRIX_Origin.X+(col)*(m_MATRIX_CellWidth+m_MATRIX_CellDist)-(m_MATRIX_CellDist/2),
									m_MATRIX_Origin.Y+(rowP+1)*(m_MATRIX_CellHeight+m_MATRIX_CellDist)-(m_MATRIX_CellDist/2),
									m_MATRIX_Origin.X+(col+c.m_colspan)*(m_MATRIX_CellWidth+m_MATRIX_CellDist)-(m_MATRIX_CellDist/2),
									m_MATRIX_Origin.Y+(rowP+1)*(m_MATRIX_CellHeight+m_MATRIX_CellDist)-(m_MATRIX_CellDist/2)
									);
							}

							//col spanning 
							colP=col+c.m_colspan-1;
							// Column rules use getColLines for the last spanned column, and the
							// vertical line runs the full height of the cell's row span.
							if (m_Matrix.getColLines(colP)==AM.enum_lines.solid) penShow=penBlack;
							else if (m_Matrix.getColLines(colP)==AM.enum_lines.dashed) penShow=penDash;
							else if (m_Matrix.getColLines(colP)==AM.enum_lines.none) penShow=penHide;
							// The limit uses m_Matrix.colCount, which load copied into m_maxCols.
							if (colP<m_Matrix.colCount-1)
							{								
								e.Graphics.DrawLine(	penShow, 
									m_MATRIX_Origin.X+(col+c.m_colspan)*(m_MATRIX_CellWidth+m_MATRIX_CellDist)-(m_MATRIX_CellDist/2),
									m_MATRIX_Origin.Y+(row)*(m_MATRIX_CellHeight+m_MATRIX_CellDist)-(m_MATRIX_CellDist/2),
									m_MATRIX_Origin.X+(col+c.m_colspan)*(m_MATRIX_CellWidth+m_MATRIX_CellDist)-(m_MATRIX_CellDist/2),
									m_MATRIX_Origin.Y+(row+c.m_rowspan)*(m_MATRIX_CellHeight+m_MATRIX_CellDist)-(m_MATRIX_CellDist/2)
									);
							}						
						}
					}
				}
			}
		}

		#region //////////////////////// METHODEN //////////////

		/// <summary>
		/// Builds the matrix of the mtable node, then the form (its handlers read m_Matrix), the
		/// grid of buttons and the Table tab's controls, and selects the table.
		/// </summary>
		public void load(MathEdit.Node.CNode node)
		{
			// m_Matrix is created first, because the Checked and Text assignments below raise
			// handlers that write into it.
			m_Matrix=new Matrix.CMatrix(node);
			InitializeComponent();

			m_MATRIX_CellWidth=24;
			m_MATRIX_CellHeight=24;
			m_MATRIX_CellDist=10;
			// The origin is one 24-pixel cell right of and below pbTable as the designer placed it
			// at (12,124), giving (36,148).
			m_MATRIX_Origin=new Point(pbTable.Left+m_MATRIX_CellWidth, pbTable.Top+m_MATRIX_CellHeight);
			m_MatrixLeftTop=m_MATRIX_Origin;
			m_maxRows=m_Matrix.rowCount;
			m_maxCols=m_Matrix.colCount;
			// MATRIX_Init may shrink the cell geometry or the form height before any button is
			// placed.
			MATRIX_Init();

			// Checking a radio button raises the group's handlers, which read the group and store
			// the same value back into m_Matrix.
			switch(m_Matrix.m_frameLines)
			{
				case AM.enum_lines.solid:	rbTableFrame_Solid.Checked=true;	break;
				case AM.enum_lines.dashed:	rbTableFrame_Dashed.Checked=true;	break;
				default:					rbTableFrame_None.Checked=true;		break;
			}
			// There is no default branch. A value outside these five leaves the designer default,
			// axis, on screen without writing to the model, since that default was set before the
			// handler was attached.
			switch(m_Matrix.m_frameAlign)
			{
				case AM.enum_align.top:			rbTableAlign_Top.Checked=true;		break;
				case AM.enum_align.bottom:		rbTableAlign_Bottom.Checked=true;	break;
				case AM.enum_align.center:		rbTableAlign_Center.Checked=true;	break;
				case AM.enum_align.baseline:	rbTableAlign_Baseline.Checked=true;	break;
				case AM.enum_align.axis:		rbTableAlign_Axis.Checked=true;		break;
			}
			cbTable_EqualRows.Checked=m_Matrix.m_EqualRows;
			cbTable_EqualColumns.Checked=m_Matrix.m_EqualColumns;
			tbTable_Framespacing.Text=m_Matrix.m_frameSpacing;

			// Colours the grid for a table selection and shows the Table tab.
			selectTable();
			m_LoadedComplete=true;
		}

		/// <summary>
		/// OK: 
		/// Liest den Wert aus, ob OK im Dialog gedrückt wurde oder nicht 
		/// </summary>
		public bool OK
		{
			// Read by the caller after the dialog closes. pbOk sets no DialogResult, so this flag,
			// not the DialogResult, records whether OK was chosen.
			get
			{
				return m_Ok;
			}
			set
			{
				m_Ok=value;
			}

		}

        
		/// <summary>
		/// Enter and Escape set OK and close the form directly, and returning true consumes the
		/// key, so AcceptButton and CancelButton are not reached. A single-line text box passes
		/// Enter on to this method, so Enter in a spacing box also closes with OK.
		/// </summary>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			if (keyData == Keys.Enter)     //return wie Button Weiter
			{
				OK=true;
				this.Close();
				return true; 
			}
			if (keyData == Keys.Escape)     //return wie Button Abbrechen
			{
				OK=false;
				this.Close();
				return true; 
			}
			else
			{
				return base.ProcessDialogKey(keyData);
			}
		}
    
		#endregion
		#region //////////////////////// CONTROLS //////////////

        /// <summary>
        /// Same effect as Enter in ProcessDialogKey.
        /// </summary>
        private void pbOk_Click(object sender, System.EventArgs e)    //return wie Button Weiter
        {
			OK=true;
			this.Close();
		}
        /// <summary>
        /// Edits already written into m_Matrix are not undone here; only the OK flag records the
        /// cancel.
        /// </summary>
        private void pbCancel_Click(object sender, System.EventArgs e)	//return wie Button Abbrechen
		{
			OK=false;
			this.Close();
		}
		#endregion
	}
}
