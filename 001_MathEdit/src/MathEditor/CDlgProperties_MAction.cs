/*
 * Edits the action settings of one node in a small modal dialog. The constructor reads the node's
 * action attributes through CAttributeManager, or starts from a new set, then checks the matching
 * radio button and fills the spinner and the text box. Radio-button changes go through
 * ActionType_Clicked, which updates m_ActionAttributes and enables or disables the editors.
 * Spinner changes are written straight into the attributes. The dialog does not write back to the
 * node: after it closes, the caller reads OK, m_ActionAttributes and StatusLine.
 */
using System;
using MathEdit.Types;
using MathEdit.Node;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace MathEditor
{
	/// <summary>
	/// Summary description for CDlgMAction.
	/// </summary>
	internal class CDlgProperties_MAction : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Button pbOk;
		private System.Windows.Forms.RadioButton rbType_statusline;
		private System.Windows.Forms.RadioButton rbType_tooltip;
		private System.Windows.Forms.RadioButton rbType_toggle;
		private System.Windows.Forms.TextBox tbStatusLine;
		private System.Windows.Forms.RadioButton rbType_highlight;
		private System.Windows.Forms.Button pbCancel;
		private System.Windows.Forms.GroupBox groupBox11;
		private System.Windows.Forms.NumericUpDown UpDown_Selection;
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// Holds the action settings being edited, changed in place by the radio-button and spinner
        /// handlers while the dialog is open.
        /// </summary>
        public AM.CActionAttributes m_ActionAttributes;
    
		/// <summary>
		/// Required designer variable.
		/// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Stays false unless Ok or Enter closes the dialog; Cancel sets it false and Escape leaves
        /// it as it is.
        /// </summary>
        private bool m_bOk = false;
        /// <summary>
        /// Kept so that switching to toggle can size the spinner by the node's current child count.
        /// </summary>
        private CNode m_Node = null;

        public CDlgProperties_MAction(CNode node)
        {
            if (node != null)
            {
                m_Node = node;
                // Falls back to a fresh attribute set when the node carries none, so the code
                // below always has attributes to show.
                m_ActionAttributes = AM.CAttributeManager.readActionAttributes(node);
                if (m_ActionAttributes == null)
                {
                    m_ActionAttributes = new AM.CActionAttributes();
                }
            }
            //
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            // Setting Checked raises the button's CheckedChanged event, which runs
            // ActionType_Clicked and applies the same control state, so these branches and that
            // method must stay in agreement.
            if (m_ActionAttributes.actiontype == AM.enum_actiontype.statusline)
            {
                rbType_statusline.Checked = true;

                UpDown_Selection.Enabled = false;
                UpDown_Selection.Maximum = (decimal)1;
                tbStatusLine.Enabled = true;
            }
            else if (m_ActionAttributes.actiontype == AM.enum_actiontype.tooltip)
            {
                rbType_tooltip.Checked = true;

                UpDown_Selection.Enabled = false;
                UpDown_Selection.Maximum = (decimal)1;
                tbStatusLine.Enabled = true;
            }
            else if (m_ActionAttributes.actiontype == AM.enum_actiontype.highlight)
            {
                rbType_highlight.Checked = true;

                UpDown_Selection.Enabled = false;
                UpDown_Selection.Maximum = (decimal)1;
                rbType_statusline.Enabled = false;
                rbType_tooltip.Enabled = false;

                tbStatusLine.Enabled = false;
                tbStatusLine.Text = "";
            }
            else if (m_ActionAttributes.actiontype == AM.enum_actiontype.toggle)
            {
                rbType_toggle.Checked = true;

                rbType_statusline.Enabled = false;
                rbType_tooltip.Enabled = false;

                UpDown_Selection.Enabled = true;
                // Maximum is set before Value because NumericUpDown throws when Value lies outside
                // Minimum..Maximum; with three children and a stored selection of 3, the designer
                // Maximum of 2 would refuse the value.
                UpDown_Selection.Maximum = (decimal)node.childCount;
                UpDown_Selection.Value = (decimal)m_ActionAttributes.selection;

                tbStatusLine.Enabled = false;
                tbStatusLine.Text = "";
            }
            else
            {
                // Any other action type leaves every radio button unchecked and both editors
                // disabled.
                rbType_statusline.Checked = false;
                rbType_tooltip.Checked = false;
                rbType_toggle.Checked = false;
                rbType_highlight.Checked = false;

                UpDown_Selection.Enabled = false;
                UpDown_Selection.Maximum = (decimal)1;

                tbStatusLine.Enabled = false;
                 tbStatusLine.Text = "";
            }
            // For statusline and tooltip, the text comes from the node's second child when that
            // child is m_text. Children [expression, text "x"] give "x", while a single child or a
            // non-text second child leaves the box empty.
            if ((m_ActionAttributes.actiontype == AM.enum_actiontype.statusline) ||
                (m_ActionAttributes.actiontype == AM.enum_actiontype.tooltip))
            {
                string str = "";
                // Any exception while walking the children is swallowed, and the box keeps the
                // empty string.
                try
                {
                    // we search for the second node
                    if (node.hasChildNodes())
                    {
                        CNode child = node.firstChild;
                        if ((child != null) && (child.nextSibling != null))
                        {
                            child = child.nextSibling;
                            if (child.mType.MathML_Type == enumType.m_text)
                            {
                                str = child.text;
                            }
                        }
                    }
                }
                catch
                {
                }
                tbStatusLine.Text = str;
            }
		}

        protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
		}
        #region Vom Windows Form Designer generierter Code
        /// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager( typeof( CDlgProperties_MAction ) );
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.rbType_toggle = new System.Windows.Forms.RadioButton();
            this.rbType_tooltip = new System.Windows.Forms.RadioButton();
            this.rbType_statusline = new System.Windows.Forms.RadioButton();
            this.rbType_highlight = new System.Windows.Forms.RadioButton();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.tbStatusLine = new System.Windows.Forms.TextBox();
            this.pbOk = new System.Windows.Forms.Button();
            this.pbCancel = new System.Windows.Forms.Button();
            this.groupBox11 = new System.Windows.Forms.GroupBox();
            this.UpDown_Selection = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox11.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.UpDown_Selection)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.rbType_toggle);
            this.groupBox1.Controls.Add(this.rbType_tooltip);
            this.groupBox1.Controls.Add(this.rbType_statusline);
            this.groupBox1.Controls.Add(this.rbType_highlight);
            this.groupBox1.Location = new System.Drawing.Point(7, 7);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(353, 42);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Action Type";
            // 
            // rbType_toggle
            // 
            this.rbType_toggle.Enabled = false;
            this.rbType_toggle.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rbType_toggle.Location = new System.Drawing.Point(160, 14);
            this.rbType_toggle.Name = "rbType_toggle";
            this.rbType_toggle.Size = new System.Drawing.Size(60, 21);
            this.rbType_toggle.TabIndex = 4;
            this.rbType_toggle.Text = "toggle";
            this.rbType_toggle.CheckedChanged += new System.EventHandler(this.rbType_toggle_CheckedChanged);
            // 
            // rbType_tooltip
            // 
            this.rbType_tooltip.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rbType_tooltip.Location = new System.Drawing.Point(93, 14);
            this.rbType_tooltip.Name = "rbType_tooltip";
            this.rbType_tooltip.Size = new System.Drawing.Size(60, 21);
            this.rbType_tooltip.TabIndex = 2;
            this.rbType_tooltip.Text = "tooltip";
            this.rbType_tooltip.CheckedChanged += new System.EventHandler(this.rbType_tooltip_CheckedChanged);
            // 
            // rbType_statusline
            // 
            this.rbType_statusline.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rbType_statusline.Location = new System.Drawing.Point(7, 14);
            this.rbType_statusline.Name = "rbType_statusline";
            this.rbType_statusline.Size = new System.Drawing.Size(73, 21);
            this.rbType_statusline.TabIndex = 1;
            this.rbType_statusline.Text = "statusline";
            this.rbType_statusline.CheckedChanged += new System.EventHandler(this.rbType_statusline_CheckedChanged);
            // 
            // rbType_highlight
            // 
            this.rbType_highlight.Enabled = false;
            this.rbType_highlight.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rbType_highlight.Location = new System.Drawing.Point(233, 14);
            this.rbType_highlight.Name = "rbType_highlight";
            this.rbType_highlight.Size = new System.Drawing.Size(74, 21);
            this.rbType_highlight.TabIndex = 3;
            this.rbType_highlight.Text = "highlight";
            this.rbType_highlight.CheckedChanged += new System.EventHandler(this.rbType_highlight_CheckedChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.tbStatusLine);
            this.groupBox2.Location = new System.Drawing.Point(7, 55);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(353, 49);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Status Line / Tooltip Text";
            // 
            // tbStatusLine
            // 
            this.tbStatusLine.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbStatusLine.Location = new System.Drawing.Point(7, 21);
            this.tbStatusLine.Name = "tbStatusLine";
            this.tbStatusLine.Size = new System.Drawing.Size(340, 20);
            this.tbStatusLine.TabIndex = 2;
            this.tbStatusLine.Text = "";
            this.tbStatusLine.TextChanged += new System.EventHandler(this.tbStatusLine_TextChanged);
            // 
            // pbOk
            // 
            this.pbOk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.pbOk.Location = new System.Drawing.Point(227, 139);
            this.pbOk.Name = "pbOk";
            this.pbOk.Size = new System.Drawing.Size(62, 20);
            this.pbOk.TabIndex = 4;
            this.pbOk.Text = "Ok";
            this.pbOk.Click += new System.EventHandler(this.pbOk_Click);
            // 
            // pbCancel
            // 
            this.pbCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.pbCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.pbCancel.Location = new System.Drawing.Point(293, 139);
            this.pbCancel.Name = "pbCancel";
            this.pbCancel.Size = new System.Drawing.Size(63, 20);
            this.pbCancel.TabIndex = 5;
            this.pbCancel.Text = "Cancel";
            this.pbCancel.Click += new System.EventHandler(this.pbCancel_Click);
            // 
            // groupBox11
            // 
            this.groupBox11.Controls.Add(this.UpDown_Selection);
            this.groupBox11.Controls.Add(this.label1);
            this.groupBox11.Location = new System.Drawing.Point(7, 111);
            this.groupBox11.Name = "groupBox11";
            this.groupBox11.Size = new System.Drawing.Size(173, 48);
            this.groupBox11.TabIndex = 6;
            this.groupBox11.TabStop = false;
            this.groupBox11.Text = "Toggle Selection";
            // 
            // UpDown_Selection
            // 
            this.UpDown_Selection.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.UpDown_Selection.Location = new System.Drawing.Point(127, 21);
            this.UpDown_Selection.Maximum = new System.Decimal(new int[] {
                                                                             2,
                                                                             0,
                                                                             0,
                                                                             0});
            this.UpDown_Selection.Minimum = new System.Decimal(new int[] {
                                                                             1,
                                                                             0,
                                                                             0,
                                                                             0});
            this.UpDown_Selection.Name = "UpDown_Selection";
            this.UpDown_Selection.Size = new System.Drawing.Size(33, 20);
            this.UpDown_Selection.TabIndex = 0;
            this.UpDown_Selection.Value = new System.Decimal(new int[] {
                                                                           1,
                                                                           0,
                                                                           0,
                                                                           0});
            this.UpDown_Selection.ValueChanged += new System.EventHandler(this.UpDown_Selection_ValueChanged);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(7, 21);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(113, 14);
            this.label1.TabIndex = 7;
            this.label1.Text = "Selected Expression";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // CDlgProperties_MAction
            // 
            this.AcceptButton = this.pbOk;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.pbCancel;
            this.ClientSize = new System.Drawing.Size(366, 168);
            this.Controls.Add(this.groupBox11);
            this.Controls.Add(this.pbCancel);
            this.Controls.Add(this.pbOk);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CDlgMAction";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Action Properties";
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox11.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.UpDown_Selection)).EndInit();
            this.ResumeLayout(false);

        }
		#endregion

        private void rbType_statusline_CheckedChanged(object sender, System.EventArgs e)
        {
            // All four radio handlers funnel into ActionType_Clicked. A switch raises
            // CheckedChanged on both the button losing and the button gaining the check, so the
            // method can run twice per click and acts on whichever button is checked at that
            // moment.
            ActionType_Clicked();
        }

        private void rbType_tooltip_CheckedChanged(object sender, System.EventArgs e)
        {
            ActionType_Clicked();
        }
        private void rbType_toggle_CheckedChanged(object sender, System.EventArgs e)
        {
            ActionType_Clicked();
        }

        private void rbType_highlight_CheckedChanged(object sender, System.EventArgs e)
        {
            ActionType_Clicked();
        }

        private void tbStatusLine_TextChanged(object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// Maps the checked radio button to an action type and sets the editors to match. Tooltip
        /// and statusline enable the text box and pin the spinner to 1. Toggle enables the spinner
        /// over 1 to child count. Highlight and the no-selection case force selection to 1 and
        /// clear the text.
        /// </summary>
        private void ActionType_Clicked()
        {
            if (m_ActionAttributes != null)
            {
                if (rbType_tooltip.Checked)
                {
                    m_ActionAttributes.actiontype = AM.enum_actiontype.tooltip;

                    // Value is lowered to 1 before Maximum drops to 1, keeping it in range, and
                    // the ValueChanged handler copies the new value into selection.
                    UpDown_Selection.Value = (decimal)1;
                    UpDown_Selection.Enabled = false;
                    UpDown_Selection.Maximum = (decimal)1;

                    tbStatusLine.Enabled = true;
                }
                else if (rbType_statusline.Checked)
                {
                    m_ActionAttributes.actiontype = AM.enum_actiontype.statusline;

                    UpDown_Selection.Value = (decimal)1;
                    UpDown_Selection.Enabled = false;
                    UpDown_Selection.Maximum = (decimal)1;

                    tbStatusLine.Enabled = true;
                }
                else if (rbType_toggle.Checked)
                {
                    m_ActionAttributes.actiontype = AM.enum_actiontype.toggle;

                    // Reads the child count again, so toggle's upper bound follows the node as it
                    // stands now; the stored selection is then restored into the spinner.
                    UpDown_Selection.Maximum = (decimal)m_Node.childCount;
                    UpDown_Selection.Value = (decimal)m_ActionAttributes.selection;
                    UpDown_Selection.Enabled = true;

                    tbStatusLine.Enabled = false;
                    tbStatusLine.Text = "";
                }
                else if (rbType_highlight.Checked)
                {
                    m_ActionAttributes.actiontype = AM.enum_actiontype.highlight;
                    m_ActionAttributes.selection = 1;

                    UpDown_Selection.Value = (decimal)1;
                    UpDown_Selection.Enabled = false;
                    UpDown_Selection.Maximum = (decimal)1;

                    tbStatusLine.Enabled = false;
                    tbStatusLine.Text = "";
                }
                else
                {
                    // With no button checked, the attributes fall back to enum_actiontype.other.
                    m_ActionAttributes.actiontype = AM.enum_actiontype.other;
                    m_ActionAttributes.selection = 1;

                    UpDown_Selection.Value = (decimal)1;
                    UpDown_Selection.Enabled = false;
                    UpDown_Selection.Maximum = (decimal)1;

                    tbStatusLine.Enabled = false;
                    tbStatusLine.Text = "";
                }
            }
        }

        private void pbOk_Click(object sender, System.EventArgs e)
        {
            // Ok closes through Close rather than through a DialogResult, so the caller must check
            // OK to tell confirmation from Cancel.
            OK = true;
            Close();
        }

        private void pbCancel_Click(object sender, System.EventArgs e)
        {
            OK = false;
            Close();
        }
        public bool OK
        {
            get
            {
                return m_bOk;
            }
            set
            {
                m_bOk = value;
            }
        }

        /// <summary>
        /// Returns the text box as it stands; for toggle, highlight and other types it has been
        /// cleared to an empty string.
        /// </summary>
        public string StatusLine
        {
            get
            {
                return tbStatusLine.Text;
            }
        }

        /// <summary>
        /// Enter and Escape are caught here before the buttons see them. Enter confirms like Ok,
        /// Escape closes without touching OK, and returning true marks the key as consumed. Other
        /// keys go to the base form.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == Keys.Enter)
            {
                OK = true;
                Close();
            }
            else if (keyData == Keys.Escape)
            {
                Close();
            }
            else
            {
                return base.ProcessDialogKey(keyData);
            }
            return true;
        }

        private void UpDown_Selection_ValueChanged(object sender, System.EventArgs e)
        {
            if (m_ActionAttributes != null)
            {
                // Keeps selection in step with the spinner, including changes made from code in
                // the constructor and in ActionType_Clicked; the decimal value is cast to int.
                m_ActionAttributes.selection = (int)UpDown_Selection.Value;
            }
        }
    }
}
