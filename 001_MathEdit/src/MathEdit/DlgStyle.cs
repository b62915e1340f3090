/*
 * A modal dialog that edits a CStyleAttributes object in place. The constructor copies that
 * object's values into public mirror fields and the controls. Each control's change handler then
 * writes straight back into the same object as the user clicks, so closing with Cancel or Escape
 * does not undo anything; DialogResult only tells the caller how the dialog was closed.
 * Font-variant handlers clear the other variant flags and enable or disable bold and italic, and
 * the size buttons set a named mathsize or reset the factor. The displaystyle and scriptlevel
 * lists are shown relative to the parent node's values, and they write back only after
 * bLoadComplete is set at the end of construction.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using AM;

namespace MathEdit
{
	internal class DlgStyle : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Panel panel_Color;
		private System.Windows.Forms.Button pbColor;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Button pbBackgroundColor;
		private System.Windows.Forms.Panel panel_BackgroundColor;
		private System.Windows.Forms.Button pbCancel;
		private System.Windows.Forms.Button pbOk;
		private System.Windows.Forms.CheckBox cbBold;
		private System.Windows.Forms.CheckBox cbItalic;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.RadioButton rbSmall;
		private System.Windows.Forms.RadioButton rbNormal;
		private System.Windows.Forms.RadioButton rbBig;
		private System.Windows.Forms.RadioButton rbSansserif;
		private System.Windows.Forms.RadioButton rbScript;
		private System.Windows.Forms.RadioButton rbFraktur;
		private System.Windows.Forms.RadioButton rbMonospace;
		private System.Windows.Forms.RadioButton rb_Normal;
		private System.Windows.Forms.RadioButton rbDoublestruck;
		private System.Windows.Forms.TextBox tbFontsize;
		private System.Windows.Forms.RadioButton rbNotSet;
		private System.Windows.Forms.ComboBox cbScriptLevel;
		/// <summary>
		/// The object being edited, shared by reference with the caller; every handler below writes
		/// into it directly.
		/// </summary>
		public AM.CStyleAttributes m_StyleAttributes;
		private System.Windows.Forms.GroupBox groupBox7;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ComboBox cbDisplaystyle;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Public mirrors of the edited values, filled by the constructor and refreshed by the
		/// handlers, so the caller can read them after the dialog closes.
		/// </summary>
		public Color m_Color = Color.Black;
		public Color m_BackgroundColor = Color.White;
		public bool m_Bold = false;
		public bool m_Italic = false;
		public bool m_Fraktur = false;
		public bool m_Normal = false;
		public bool m_Doublestruck = false;
		public bool m_Script = false;
		public bool m_Monospace = false;
		public bool m_Sansserif = false;
		public bool m_Size_Big = false;
		public bool m_Size_Normal = false;
		public bool m_Size_Small = false;
		private bool m_bOk = false;
		/// <summary>
		/// Set as the last step of the constructor. Assigning SelectedItem there raises
		/// SelectedIndexChanged, and both list handlers ignore those early events by checking this
		/// flag.
		/// </summary>
		private bool bLoadComplete = false;
	
		/// <summary>
		/// parentNode may be null; it is read only to compare its displaystyle and scriptlevel with
		/// the edited ones.
		/// </summary>
		public DlgStyle(AM.CStyleAttributes styleAttributes, MathEdit.Node.CNode parentNode)
		{
			 
			// Must run first, because every control used below is created here.
			InitializeComponent();

			// current style attributes, edited in place
			m_StyleAttributes = styleAttributes;
			
			// set dlg status
			m_Color = m_StyleAttributes.color;
			m_BackgroundColor	  = m_StyleAttributes.bkgcolor;
			m_Bold = m_StyleAttributes.bBold;
			m_Italic = m_StyleAttributes.bItalic;
			m_Fraktur = m_StyleAttributes.bFraktur;
			m_Normal = m_StyleAttributes.bNormal;
			m_Doublestruck = m_StyleAttributes.bDoublestruck;
			m_Monospace = m_StyleAttributes.bMonospace;
			m_Script = m_StyleAttributes.bScript;
			m_Sansserif = m_StyleAttributes.bSansserif;

			// The text box is read-only and shows the current mathsize string that getMathsize
			// builds.
			tbFontsize.Text = m_StyleAttributes.getMathsize();
			
			// A stored named size, or else only these exact factors, map to a size button. Any
			// other factor leaves small, normal and big all unchecked.
			if (m_StyleAttributes.bmathsize && m_StyleAttributes.fontsize == "big")
			{
				m_Size_Big =true;
			}
			else if (m_StyleAttributes.bmathsize && m_StyleAttributes.fontsize == "small")
			{
				m_Size_Small =true;
			}
			else if (m_StyleAttributes.fontSizeFactor == 1.25)
			{
				m_Size_Big =true;
			}
			else if (m_StyleAttributes.fontSizeFactor == 0.8)
			{
				m_Size_Small =true;
			}
			else if (m_StyleAttributes.fontSizeFactor == 1.0)
			{
				m_Size_Normal =true;
			}

			// get parent style attributes displaystyle and scriptlevel
			AM.enumScriptStyle parentScriptStyle = AM.enumScriptStyle.not_set;
			AM.enumScriptLevel parentScriptLevel = AM.enumScriptLevel.not_set;
			// Without a parent or parent attributes, both parent values stay not_set, so any
			// explicit value on this node is shown.
			if (parentNode != null && parentNode.styleAttributes != null)
			{
				parentScriptStyle = parentNode.styleAttributes.ScriptStyle;
				parentScriptLevel = parentNode.styleAttributes.ScriptLevel;
			}

			// init displaystyle from current style attributes
			if (m_StyleAttributes.ScriptStyle == AM.enumScriptStyle.display
				&& m_StyleAttributes.ScriptStyle != parentScriptStyle)
			{
				cbDisplaystyle.SelectedItem = cbDisplaystyle.Items[1];
			}
			else if (m_StyleAttributes.ScriptStyle == AM.enumScriptStyle.inline
				&& m_StyleAttributes.ScriptStyle != parentScriptStyle)
			{
				cbDisplaystyle.SelectedItem = cbDisplaystyle.Items[2];
			}
			// default, auto
			else
			{
				cbDisplaystyle.SelectedItem = cbDisplaystyle.Items[0];
			}

			// The empty catch discards any exception from selecting an item, leaving whichever
			// item was set last.
			try
			{
				// init scriptlevel from current style attributes
				cbScriptLevel.SelectedItem = cbScriptLevel.Items[0];
				// For example, set1 under a parent with set1 shows "automatic", while set1 under a
				// parent with not_set shows "1" (item 2).
				if (m_StyleAttributes.ScriptLevel != AM.enumScriptLevel.not_set
					&& m_StyleAttributes.ScriptLevel != parentScriptLevel)
				{
					switch (m_StyleAttributes.ScriptLevel)
					{
						case AM.enumScriptLevel.set0:
							cbScriptLevel.SelectedItem = cbScriptLevel.Items[1];
							break;
						case AM.enumScriptLevel.set1:
							cbScriptLevel.SelectedItem = cbScriptLevel.Items[2];
							break;
						case AM.enumScriptLevel.set2:
							cbScriptLevel.SelectedItem = cbScriptLevel.Items[3];
							break;
						case AM.enumScriptLevel.incrementBy1:
							cbScriptLevel.SelectedItem = cbScriptLevel.Items[4];
							break;
						case AM.enumScriptLevel.incrementBy2:
							cbScriptLevel.SelectedItem = cbScriptLevel.Items[5];
							break;
						case AM.enumScriptLevel.decrementBy1:
							cbScriptLevel.SelectedItem = cbScriptLevel.Items[6];
							break;
						case AM.enumScriptLevel.decrementBy2:
							cbScriptLevel.SelectedItem = cbScriptLevel.Items[7];
							break;
					}
				}
				// default
				else
				{
					// automatic
					cbScriptLevel.SelectedItem = cbScriptLevel.Items[0];
				}
			}
			catch
			{
			}
			
			// Setting Checked raises the size handlers, which write into m_StyleAttributes. A
			// factor of 0.8 checks small, and its handler then stores the named size "small" with
			// bmathsize true.
			rbSmall.Checked =m_Size_Small;
			rbNormal.Checked =m_Size_Normal;
			rbBig.Checked =m_Size_Big;
			
			panel_Color.BackColor =m_Color;
			panel_BackgroundColor.BackColor =m_BackgroundColor;

			panel_Color.BackColor =m_Color;
			panel_BackgroundColor.BackColor =m_BackgroundColor;

			// These assignments also run the handlers. Bold is set before the variant radios, so a
			// stored monospace then unchecks bold, and the bold handler writes bBold back to
			// false.
			cbBold.Checked = m_Bold;                
			cbItalic.Checked = m_Italic;                
			rbDoublestruck.Checked = m_Doublestruck;         
			rbFraktur.Checked = m_Fraktur;       
			rbMonospace.Checked = m_Monospace;       
			rbSansserif.Checked = m_Sansserif;                  
			rbScript.Checked = m_Script;                 
			rb_Normal.Checked = m_Normal;                

			// When no variant flag is set, NOT SET is checked; its handler clears bold, italic and
			// every variant flag.
			if (!m_Bold && !m_Italic && !m_Doublestruck && !m_Fraktur && !m_Monospace && !m_Sansserif && !m_Script && !m_Normal)
			{
				rbNotSet.Checked = true;
			}

			// From here on, changes in the displaystyle and scriptlevel lists write through to
			// m_StyleAttributes.
			this.bLoadComplete = true;
 

		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DlgStyle));
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.pbColor = new System.Windows.Forms.Button();
			this.panel_Color = new System.Windows.Forms.Panel();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.pbBackgroundColor = new System.Windows.Forms.Button();
			this.panel_BackgroundColor = new System.Windows.Forms.Panel();
			this.pbCancel = new System.Windows.Forms.Button();
			this.pbOk = new System.Windows.Forms.Button();
			this.cbBold = new System.Windows.Forms.CheckBox();
			this.cbItalic = new System.Windows.Forms.CheckBox();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.rbNotSet = new System.Windows.Forms.RadioButton();
			this.rbDoublestruck = new System.Windows.Forms.RadioButton();
			this.rb_Normal = new System.Windows.Forms.RadioButton();
			this.rbMonospace = new System.Windows.Forms.RadioButton();
			this.rbFraktur = new System.Windows.Forms.RadioButton();
			this.rbScript = new System.Windows.Forms.RadioButton();
			this.rbSansserif = new System.Windows.Forms.RadioButton();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.tbFontsize = new System.Windows.Forms.TextBox();
			this.rbBig = new System.Windows.Forms.RadioButton();
			this.rbSmall = new System.Windows.Forms.RadioButton();
			this.rbNormal = new System.Windows.Forms.RadioButton();
			this.cbScriptLevel = new System.Windows.Forms.ComboBox();
			this.groupBox7 = new System.Windows.Forms.GroupBox();
			this.cbDisplaystyle = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.groupBox4.SuspendLayout();
			this.groupBox7.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.pbColor);
			this.groupBox1.Controls.Add(this.panel_Color);
			this.groupBox1.Location = new System.Drawing.Point(246, 0);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(184, 48);
			this.groupBox1.TabIndex = 2;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Foreground Color ";
			// 
			// pbColor
			// 
			this.pbColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.pbColor.Location = new System.Drawing.Point(62, 21);
			this.pbColor.Name = "pbColor";
			this.pbColor.Size = new System.Drawing.Size(113, 20);
			this.pbColor.TabIndex = 0;
			this.pbColor.Text = "Select Color";
			this.pbColor.Click += new System.EventHandler(this.pbColor_Click);
			// 
			// panel_Color
			// 
			this.panel_Color.Location = new System.Drawing.Point(10, 21);
			this.panel_Color.Name = "panel_Color";
			this.panel_Color.Size = new System.Drawing.Size(48, 21);
			this.panel_Color.TabIndex = 1;
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.pbBackgroundColor);
			this.groupBox2.Controls.Add(this.panel_BackgroundColor);
			this.groupBox2.Location = new System.Drawing.Point(246, 56);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(184, 48);
			this.groupBox2.TabIndex = 3;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Background Color ";
			// 
			// pbBackgroundColor
			// 
			this.pbBackgroundColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.pbBackgroundColor.Location = new System.Drawing.Point(62, 21);
			this.pbBackgroundColor.Name = "pbBackgroundColor";
			this.pbBackgroundColor.Size = new System.Drawing.Size(113, 20);
			this.pbBackgroundColor.TabIndex = 0;
			this.pbBackgroundColor.Text = "Select Color";
			this.pbBackgroundColor.Click += new System.EventHandler(this.pbBackgroundColor_Click);
			// 
			// panel_BackgroundColor
			// 
			this.panel_BackgroundColor.Location = new System.Drawing.Point(10, 21);
			this.panel_BackgroundColor.Name = "panel_BackgroundColor";
			this.panel_BackgroundColor.Size = new System.Drawing.Size(48, 21);
			this.panel_BackgroundColor.TabIndex = 1;
			// 
			// pbCancel
			// 
			this.pbCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.pbCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.pbCancel.Location = new System.Drawing.Point(358, 248);
			this.pbCancel.Name = "pbCancel";
			this.pbCancel.Size = new System.Drawing.Size(72, 32);
			this.pbCancel.TabIndex = 6;
			this.pbCancel.Text = "Cancel";
			this.pbCancel.Click += new System.EventHandler(this.pbCancel_Click);
			// 
			// pbOk
			// 
			this.pbOk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.pbOk.Location = new System.Drawing.Point(278, 248);
			this.pbOk.Name = "pbOk";
			this.pbOk.Size = new System.Drawing.Size(72, 32);
			this.pbOk.TabIndex = 5;
			this.pbOk.Text = "Ok";
			this.pbOk.Click += new System.EventHandler(this.pbOk_Click);
			// 
			// cbBold
			// 
			this.cbBold.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.cbBold.Location = new System.Drawing.Point(134, 58);
			this.cbBold.Name = "cbBold";
			this.cbBold.Size = new System.Drawing.Size(75, 21);
			this.cbBold.TabIndex = 7;
			this.cbBold.Text = "bold";
			this.cbBold.CheckedChanged += new System.EventHandler(this.cbBold_CheckedChanged);
			// 
			// cbItalic
			// 
			this.cbItalic.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.cbItalic.Location = new System.Drawing.Point(134, 86);
			this.cbItalic.Name = "cbItalic";
			this.cbItalic.Size = new System.Drawing.Size(75, 21);
			this.cbItalic.TabIndex = 8;
			this.cbItalic.Text = "italic";
			this.cbItalic.CheckedChanged += new System.EventHandler(this.cbItalic_CheckedChanged);
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.rbNotSet);
			this.groupBox3.Controls.Add(this.rbDoublestruck);
			this.groupBox3.Controls.Add(this.rb_Normal);
			this.groupBox3.Controls.Add(this.rbMonospace);
			this.groupBox3.Controls.Add(this.rbFraktur);
			this.groupBox3.Controls.Add(this.rbScript);
			this.groupBox3.Controls.Add(this.rbSansserif);
			this.groupBox3.Controls.Add(this.cbBold);
			this.groupBox3.Controls.Add(this.cbItalic);
			this.groupBox3.Location = new System.Drawing.Point(2, 0);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(241, 201);
			this.groupBox3.TabIndex = 0;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Font Style (attr.: \"mathvariant\")";
			// 
			// rbNotSet
			// 
			this.rbNotSet.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbNotSet.Location = new System.Drawing.Point(13, 21);
			this.rbNotSet.Name = "rbNotSet";
			this.rbNotSet.Size = new System.Drawing.Size(211, 21);
			this.rbNotSet.TabIndex = 0;
			this.rbNotSet.Text = "NOT SET (Default behavior)";
			this.rbNotSet.CheckedChanged += new System.EventHandler(this.rbNotSet_CheckedChanged);
			// 
			// rbDoublestruck
			// 
			this.rbDoublestruck.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbDoublestruck.Location = new System.Drawing.Point(14, 170);
			this.rbDoublestruck.Name = "rbDoublestruck";
			this.rbDoublestruck.Size = new System.Drawing.Size(99, 21);
			this.rbDoublestruck.TabIndex = 6;
			this.rbDoublestruck.Text = "double-struck";
			this.rbDoublestruck.CheckedChanged += new System.EventHandler(this.rbDoublestruck_CheckedChanged);
			// 
			// rb_Normal
			// 
			this.rb_Normal.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rb_Normal.Location = new System.Drawing.Point(14, 52);
			this.rb_Normal.Name = "rb_Normal";
			this.rb_Normal.Size = new System.Drawing.Size(99, 21);
			this.rb_Normal.TabIndex = 1;
			this.rb_Normal.Text = "normal";
			this.rb_Normal.CheckedChanged += new System.EventHandler(this.rb_Normal_CheckedChanged);
			// 
			// rbMonospace
			// 
			this.rbMonospace.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbMonospace.Location = new System.Drawing.Point(14, 148);
			this.rbMonospace.Name = "rbMonospace";
			this.rbMonospace.Size = new System.Drawing.Size(99, 21);
			this.rbMonospace.TabIndex = 5;
			this.rbMonospace.Text = "monospace";
			this.rbMonospace.CheckedChanged += new System.EventHandler(this.rbMonospace_CheckedChanged);
			// 
			// rbFraktur
			// 
			this.rbFraktur.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbFraktur.Location = new System.Drawing.Point(14, 122);
			this.rbFraktur.Name = "rbFraktur";
			this.rbFraktur.Size = new System.Drawing.Size(99, 21);
			this.rbFraktur.TabIndex = 4;
			this.rbFraktur.Text = "fraktur";
			this.rbFraktur.CheckedChanged += new System.EventHandler(this.rbFraktur_CheckedChanged);
			// 
			// rbScript
			// 
			this.rbScript.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbScript.Location = new System.Drawing.Point(14, 100);
			this.rbScript.Name = "rbScript";
			this.rbScript.Size = new System.Drawing.Size(99, 21);
			this.rbScript.TabIndex = 3;
			this.rbScript.Text = "script";
			this.rbScript.CheckedChanged += new System.EventHandler(this.rbScript_CheckedChanged);
			// 
			// rbSansserif
			// 
			this.rbSansserif.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbSansserif.Location = new System.Drawing.Point(14, 72);
			this.rbSansserif.Name = "rbSansserif";
			this.rbSansserif.Size = new System.Drawing.Size(99, 21);
			this.rbSansserif.TabIndex = 2;
			this.rbSansserif.Text = "sans-serif";
			this.rbSansserif.CheckedChanged += new System.EventHandler(this.rbSansserif_CheckedChanged);
			// 
			// groupBox4
			// 
			this.groupBox4.Controls.Add(this.tbFontsize);
			this.groupBox4.Controls.Add(this.rbBig);
			this.groupBox4.Controls.Add(this.rbSmall);
			this.groupBox4.Controls.Add(this.rbNormal);
			this.groupBox4.Location = new System.Drawing.Point(2, 206);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(241, 76);
			this.groupBox4.TabIndex = 1;
			this.groupBox4.TabStop = false;
			this.groupBox4.Text = "Size (attr.: \"mathsize\")";
			// 
			// tbFontsize
			// 
			this.tbFontsize.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tbFontsize.Location = new System.Drawing.Point(13, 49);
			this.tbFontsize.Name = "tbFontsize";
			this.tbFontsize.ReadOnly = true;
			this.tbFontsize.Size = new System.Drawing.Size(167, 20);
			this.tbFontsize.TabIndex = 3;
			this.tbFontsize.Text = "";
			// 
			// rbBig
			// 
			this.rbBig.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbBig.Location = new System.Drawing.Point(147, 21);
			this.rbBig.Name = "rbBig";
			this.rbBig.Size = new System.Drawing.Size(45, 21);
			this.rbBig.TabIndex = 2;
			this.rbBig.Text = "big";
			this.rbBig.CheckedChanged += new System.EventHandler(this.rbBig_CheckedChanged);
			// 
			// rbSmall
			// 
			this.rbSmall.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbSmall.Location = new System.Drawing.Point(13, 21);
			this.rbSmall.Name = "rbSmall";
			this.rbSmall.Size = new System.Drawing.Size(51, 21);
			this.rbSmall.TabIndex = 0;
			this.rbSmall.Text = "small";
			this.rbSmall.CheckedChanged += new System.EventHandler(this.rbSmall_CheckedChanged);
			// 
			// rbNormal
			// 
			this.rbNormal.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbNormal.Location = new System.Drawing.Point(73, 21);
			this.rbNormal.Name = "rbNormal";
			this.rbNormal.Size = new System.Drawing.Size(63, 21);
			this.rbNormal.TabIndex = 1;
			this.rbNormal.Text = "normal";
			this.rbNormal.CheckedChanged += new System.EventHandler(this.rbNormal_CheckedChanged);
			// 
			// cbScriptLevel
			// 
			this.cbScriptLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbScriptLevel.Items.AddRange(new object[] {
															   "automatic",
															   "0",
															   "1",
															   "2",
															   "+1",
															   "+2",
															   "-1",
															   "-2"});
			this.cbScriptLevel.Location = new System.Drawing.Point(96, 56);
			this.cbScriptLevel.Name = "cbScriptLevel";
			this.cbScriptLevel.Size = new System.Drawing.Size(80, 21);
			this.cbScriptLevel.TabIndex = 1;
			this.cbScriptLevel.SelectedIndexChanged += new System.EventHandler(this.cbScriptLevel_SelectedIndexChanged);
			// 
			// groupBox7
			// 
			this.groupBox7.Controls.Add(this.cbDisplaystyle);
			this.groupBox7.Controls.Add(this.label2);
			this.groupBox7.Controls.Add(this.label1);
			this.groupBox7.Controls.Add(this.cbScriptLevel);
			this.groupBox7.Location = new System.Drawing.Point(246, 112);
			this.groupBox7.Name = "groupBox7";
			this.groupBox7.Size = new System.Drawing.Size(184, 88);
			this.groupBox7.TabIndex = 4;
			this.groupBox7.TabStop = false;
			this.groupBox7.Text = "Displaystyle / Scriptlevel";
			// 
			// cbDisplaystyle
			// 
			this.cbDisplaystyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbDisplaystyle.Items.AddRange(new object[] {
																"automatic",
																"true",
																"false"});
			this.cbDisplaystyle.Location = new System.Drawing.Point(96, 25);
			this.cbDisplaystyle.Name = "cbDisplaystyle";
			this.cbDisplaystyle.Size = new System.Drawing.Size(80, 21);
			this.cbDisplaystyle.TabIndex = 0;
			this.cbDisplaystyle.SelectedIndexChanged += new System.EventHandler(this.cbDisplaystyle_SelectedIndexChanged);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(16, 24);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(72, 23);
			this.label2.TabIndex = 2;
			this.label2.Text = "Displaystyle";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 56);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(72, 23);
			this.label1.TabIndex = 3;
			this.label1.Text = "Scriptlevel";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// DlgStyle
			// 
			this.AcceptButton = this.pbOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.pbCancel;
			this.ClientSize = new System.Drawing.Size(436, 285);
			this.Controls.Add(this.groupBox7);
			this.Controls.Add(this.groupBox4);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.pbOk);
			this.Controls.Add(this.pbCancel);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DlgStyle";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Math Style Properties";
			this.groupBox1.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			this.groupBox4.ResumeLayout(false);
			this.groupBox7.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Writes the picked color to the attributes, the mirror field and the swatch immediately.
		/// If the user cancels the color dialog, nothing changes. The color dialog is disposed in
		/// finally either way.
		/// </summary>
		private void pbColor_Click(object sender, System.EventArgs e)
		{
			ColorDialog colorDlg = new ColorDialog();

			try
			{
				if (colorDlg.ShowDialog(this) == DialogResult.OK)
				{
					this.m_StyleAttributes.color			= colorDlg.Color;
					this.m_Color			= colorDlg.Color;

					this.panel_Color.BackColor = colorDlg.Color;
				}
			}
			catch
			{
			}
			finally
			{
				try
				{
					colorDlg.Dispose();
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Setting DialogResult closes the modal form; the edits were already written by the
		/// handlers.
		/// </summary>
		private void pbOk_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
		}

		private void pbBackgroundColor_Click(object sender, System.EventArgs e)
		{
			ColorDialog colorDlg = new ColorDialog();

			try
			{
				if (colorDlg.ShowDialog(this) == DialogResult.OK)
				{
					this.m_StyleAttributes.bkgcolor			= colorDlg.Color;
					this.m_BackgroundColor			= colorDlg.Color;

					this.panel_BackgroundColor.BackColor = colorDlg.Color;
				}
			}
			catch
			{
			}
			finally
			{
				try
				{
					colorDlg.Dispose();
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// The designer also gives this button DialogResult.Cancel. Changes made before this click
		/// stay in m_StyleAttributes.
		/// </summary>
		private void pbCancel_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Runs on both check and uncheck, but only the checked branch writes anything.
		/// fontSizeFactor is left unchanged; the named size "small" is what gets stored.
		/// </summary>
		private void rbSmall_CheckedChanged(object sender, System.EventArgs e)
		{
 			m_Size_Small = rbSmall.Checked;
			if (m_Size_Small) 
			{	
				m_StyleAttributes.bmathsize = true;
				m_StyleAttributes.fontsize = "small";
				tbFontsize.Text = "small";
			}
		}

		/// <summary>
		/// Checking normal drops the named size and resets the factor to 1.0. The text box is
		/// refreshed from getMathsize on every change, including unchecks.
		/// </summary>
		private void rbNormal_CheckedChanged(object sender, System.EventArgs e)
		{
 			m_Size_Normal = rbNormal.Checked;
			if (m_Size_Normal) 
			{	
				m_StyleAttributes.fontSizeFactor = 1.0;
				m_StyleAttributes.fontsize = "";
				m_StyleAttributes.bmathsize = false;
			}
			tbFontsize.Text = m_StyleAttributes.getMathsize();
		}

		private void rbBig_CheckedChanged(object sender, System.EventArgs e)
		{
 			m_Size_Big = rbBig.Checked;
			if (m_Size_Big) 
			{
  				m_StyleAttributes.bmathsize = true;
				m_StyleAttributes.fontsize = "big";
				tbFontsize.Text = "big";
			}
		}

		/// <summary>
		/// Checking bold clears the normal variant. Unchecking rb_Normal runs its handler, which
		/// writes bNormal false again. Unchecking bold only clears bBold.
		/// </summary>
		private void cbBold_CheckedChanged(object sender, System.EventArgs e)
		{
			m_Bold = cbBold.Checked;
			m_StyleAttributes.bBold = m_Bold;
			if (m_StyleAttributes.bBold)
			{
				m_StyleAttributes.bNormal			= false;
				rb_Normal.Checked = false;
				rbNotSet.Checked =false;
			}
		}

		private void cbItalic_CheckedChanged(object sender, System.EventArgs e)
		{
			m_Italic = cbItalic.Checked;
			m_StyleAttributes.bItalic = m_Italic;
			if (m_StyleAttributes.bItalic)
			{
				m_StyleAttributes.bNormal			= false;
				rbNotSet.Checked =false;
				rb_Normal.Checked = false;
			}
		}


       

		/// <summary>
		/// Sans-serif re-enables bold and italic, which the script, fraktur, monospace and
		/// double-struck handlers may have disabled. On uncheck, only bSansserif is cleared.
		/// </summary>
		private void rbSansserif_CheckedChanged(object sender, System.EventArgs e)
		{
 			m_Sansserif = rbSansserif.Checked;
			m_StyleAttributes.bSansserif = m_Sansserif;
			if (m_StyleAttributes.bSansserif)
			{
				cbBold.Enabled = true;
				cbItalic.Enabled = true;
				m_StyleAttributes.bNormal		= false;
				m_StyleAttributes.bFraktur		= false;
				m_StyleAttributes.bScript		= false;
				m_StyleAttributes.bDoublestruck	= false;
				m_StyleAttributes.bMonospace	= false;
			}
		}

		/// <summary>
		/// Script forces italic off and disables it; unchecking italic runs
		/// cbItalic_CheckedChanged, which writes bItalic false. Bold stays available.
		/// </summary>
		private void rbScript_CheckedChanged(object sender, System.EventArgs e)
		{
 			m_Script = rbScript.Checked;
			m_StyleAttributes.bScript = m_Script;
			if (m_StyleAttributes.bScript)
			{
				cbItalic.Checked = false;
				cbItalic.Enabled = false;
				cbBold.Enabled = true;
				m_StyleAttributes.bNormal		= false;
				m_StyleAttributes.bFraktur		= false;
				m_StyleAttributes.bSansserif	= false;
				m_StyleAttributes.bDoublestruck	= false;
				m_StyleAttributes.bMonospace	= false;
			}
		}

		/// <summary>
		/// Same rule as script: italic is forced off and disabled, bold is enabled, and the other
		/// variant flags are cleared.
		/// </summary>
		private void rbFraktur_CheckedChanged(object sender, System.EventArgs e)
		{
 			m_Fraktur = rbFraktur.Checked;
			m_StyleAttributes.bFraktur = m_Fraktur;
			if (m_StyleAttributes.bFraktur)
			{
				cbItalic.Checked = false;
				cbItalic.Enabled = false;
				cbBold.Enabled = true;
				m_StyleAttributes.bNormal		= false;
				m_StyleAttributes.bScript		= false;
				m_StyleAttributes.bSansserif	= false;
				m_StyleAttributes.bDoublestruck	= false;
				m_StyleAttributes.bMonospace	= false;
			}
		}

		/// <summary>
		/// Monospace forces both bold and italic off and disables them; each uncheck runs its own
		/// handler, which clears bBold or bItalic.
		/// </summary>
		private void rbMonospace_CheckedChanged(object sender, System.EventArgs e)
		{
 			m_Monospace = rbMonospace.Checked;
			m_StyleAttributes.bMonospace = m_Monospace;
			if (m_StyleAttributes.bMonospace)
			{
				cbBold.Checked = false;
				cbItalic.Checked = false;
				cbBold.Enabled = false;
				cbItalic.Enabled = false;
				m_StyleAttributes.bNormal		= false;
				m_StyleAttributes.bScript		= false;
				m_StyleAttributes.bFraktur		= false;
				m_StyleAttributes.bSansserif	= false;
				m_StyleAttributes.bDoublestruck	= false;
			}
		}

		/// <summary>
		/// Same rule as monospace: both bold and italic are forced off and disabled, and the other
		/// variant flags are cleared.
		/// </summary>
		private void rbDoublestruck_CheckedChanged(object sender, System.EventArgs e)
		{
 			m_Doublestruck = rbDoublestruck.Checked;
			m_StyleAttributes.bDoublestruck = m_Doublestruck;
			if (m_StyleAttributes.bDoublestruck)
			{
				cbBold.Checked = false;
				cbItalic.Checked = false;
				cbBold.Enabled = false;
				cbItalic.Enabled = false;
				m_StyleAttributes.bNormal		= false;
				m_StyleAttributes.bFraktur		= false;
				m_StyleAttributes.bSansserif	= false;
				m_StyleAttributes.bScript		= false;
				m_StyleAttributes.bMonospace	= false;
			}
		}

		/// <summary>
		/// Normal clears bold, italic and every other variant flag, so the attributes carry only
		/// bNormal.
		/// </summary>
		private void rb_Normal_CheckedChanged(object sender, System.EventArgs e)
		{
			m_Normal = rb_Normal.Checked;
			m_StyleAttributes.bNormal = m_Normal;
			if (m_StyleAttributes.bNormal)
			{
				cbBold.Checked = false;
				cbItalic.Checked = false;
				m_StyleAttributes.bBold = false;
				m_StyleAttributes.bItalic			= false;							
				m_StyleAttributes.bDoublestruck		= false;
				m_StyleAttributes.bFraktur			= false;
				m_StyleAttributes.bSansserif		= false;
				m_StyleAttributes.bScript			= false;
				m_StyleAttributes.bMonospace		= false;
			}
		}

		/// <summary>
		/// Clears every flag, bNormal included, but updates no mirror field. Unchecking NOT SET
		/// does nothing.
		/// </summary>
		private void rbNotSet_CheckedChanged(object sender, System.EventArgs e)
		{
			if (rbNotSet.Checked)
			{
				cbBold.Checked = false;
				cbItalic.Checked = false;
				m_StyleAttributes.bBold = false;
				m_StyleAttributes.bItalic			= false;							
				m_StyleAttributes.bNormal			= false;
				m_StyleAttributes.bDoublestruck		= false;
				m_StyleAttributes.bFraktur			= false;
				m_StyleAttributes.bSansserif		= false;
				m_StyleAttributes.bScript			= false;
				m_StyleAttributes.bMonospace		= false;
			}
		}

		/// <summary>
		/// Maps list index to enum in the same order the constructor uses: for example index 4,
		/// "+1", stores incrementBy1. An index of -1 (no selection) matches no case and changes
		/// nothing.
		/// </summary>
		private void cbScriptLevel_SelectedIndexChanged(object sender, System.EventArgs e)
		{

			// we have to wait until the form is loaded, otherwise we
			// alter calculated default values.
			if (bLoadComplete)
			{
				try
				{
					switch (cbScriptLevel.SelectedIndex)
					{
						case 0:		m_StyleAttributes.ScriptLevel = AM.enumScriptLevel.not_set;
							break;

						case 1:		m_StyleAttributes.ScriptLevel = AM.enumScriptLevel.set0;
							break;

						case 2:		m_StyleAttributes.ScriptLevel = AM.enumScriptLevel.set1;
							break;

						case 3:		m_StyleAttributes.ScriptLevel = AM.enumScriptLevel.set2;
							break;

						case 4:		m_StyleAttributes.ScriptLevel = AM.enumScriptLevel.incrementBy1;
							break;

						case 5:		m_StyleAttributes.ScriptLevel = AM.enumScriptLevel.incrementBy2;
							break;

						case 6:		m_StyleAttributes.ScriptLevel = AM.enumScriptLevel.decrementBy1;
							break;

						case 7:		m_StyleAttributes.ScriptLevel = AM.enumScriptLevel.decrementBy2;
							break;
					}
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Index 0 "automatic" stores not_set, 1 "true" stores display, and 2 "false" stores
		/// inline. This is the reverse of the constructor's mapping.
		/// </summary>
		private void cbDisplaystyle_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// we have to wait until the form is loaded, otherwise we
			// alter calculated default values.
			if (bLoadComplete)
			{
				try
				{
					switch (cbDisplaystyle.SelectedIndex)
					{
						case 0:			m_StyleAttributes.ScriptStyle = AM.enumScriptStyle.not_set;
							break;

						case 1:			m_StyleAttributes.ScriptStyle = AM.enumScriptStyle.display;
							break;

						case 2:			m_StyleAttributes.ScriptStyle = AM.enumScriptStyle.inline;
							break;
					}
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Return and Escape set DialogResult directly, which closes the modal form without running
		/// the button click handlers. Returning true marks the key as handled; all other keys go to
		/// the base class.
		/// </summary>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			if (keyData == Keys.Return) 
			{
				this.DialogResult = DialogResult.OK;
				return true;
			}

			if (keyData == Keys.Escape) 
			{
				this.DialogResult = DialogResult.Cancel;
				return true;
			}

			return base.ProcessDialogKey(keyData);
		}
	}
}
