/*
 * Tests drive a hosted math editor control through reflection, the way a user would. Helpers find
 * the inner editor by walking the child controls for a type named CEditControl_Core. They send it
 * keys through its non-public ProcessDialogKey and OnKeyPress, and they click toolbar buttons by
 * matching each button's Tag properties and invoking its mouse handlers. Results are read back as
 * the XML of the math element, and counts of substrings in that text measure what an action added.
 * Dialogs that a click opens are answered by Answer, which polls the open forms on a timer while
 * the opening action runs.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using MathMLControl;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Jobs C1-C15 through the outer control on a Form: toolbar buttons clicked, keys typed into the editor.
	/// </summary>
	[Collection("Forms")] // forms on two threads at once crash under Mono
	public class ControlJobsA
	{
		/// <summary>
		/// Every reflective lookup here uses these flags, so private and protected instance members
		/// are reachable as well as public ones.
		/// </summary>
		const BindingFlags NP = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

		// A user answers a dialog of the given type while it shows (again while a trial reminder
		// on top keeps it from closing).
		internal static void Answer(string type, Action<Form> act, Action open)
		{
			// This is the WinForms Timer, so Tick runs on the UI thread and only while open()
			// pumps messages, for example through a modal dialog or Application.DoEvents. Every
			// 100 ms it calls act on each visible form whose runtime type name equals type. A
			// dialog that stays open after act is therefore answered again on a later tick.
			Timer t = new Timer();
			t.Interval = 100;
			t.Tick += delegate
			{
				// The open forms are copied into a list first because act may close a form, and
				// that changes Application.OpenForms while it is being enumerated.
				foreach (Form f in new List<Form>(System.Linq.Enumerable.Cast<Form>(Application.OpenForms)))
					if (f.GetType().Name == type && f.Visible) act(f);
			};
			t.Start();
			open();
			// Stopping the timer once open returns keeps it from acting on later dialogs of the
			// same type in the same test.
			t.Stop();
		}

		internal static MathMLControl.MathMLControl Host(out Form form)
		{
			// The control is built with the complete toolbar, and the inner editor is focused so
			// that typed keys and selection go to it.
			MathMLControl.MathMLControl c = ControlTests.Host(enum_Toolbar.complete, out form);
			Editor(c).Focus();
			return c;
		}

		internal static object Field(object o, string name)
		{
			// This reads an instance field of any visibility by its name; an unknown name makes
			// GetField return null, so the GetValue call throws.
			return o.GetType().GetField(name, NP).GetValue(o);
		}

		static IEnumerable<Control> Items(object o, string list)
		{
			// The element type of the list need not be known: Count and the int indexer are both
			// reached by reflection, and Count is read again on each pass of the loop.
			object l = o.GetType().GetProperty(list, NP).GetValue(o, null);
			for (int i = 0; i < (int)l.GetType().GetProperty("Count").GetValue(l, null); i++)
				yield return (Control)l.GetType().GetProperty("Item", new Type[] { typeof(int) }).GetValue(l, new object[] { i });
		}

		internal static Control Editor(Control c)
		{
			// This is a depth-first search for the first control whose type, or any of its base
			// types, is named CEditControl_Core, so a subclass also matches. It returns null when
			// nothing matches.
			foreach (Control k in c.Controls)
			{
				for (Type t = k.GetType(); t != null; t = t.BaseType)
					if (t.Name == "CEditControl_Core") return k;
				Control e = Editor(k);
				if (e != null) return e;
			}
			return null;
		}

		internal static void Keys(Control c, params Keys[] keys)
		{
			// Each key goes through ProcessDialogKey as one Keys value, so a key combined with
			// modifiers, such as Shift | Left, arrives as a single stroke. DoEvents then lets
			// queued events and repaints run before the test reads any state.
			Control ed = Editor(c);
			foreach (Keys k in keys)
				ed.GetType().GetMethod("ProcessDialogKey", NP).Invoke(ed, new object[] { k });
			Application.DoEvents();
		}

		internal static void Type(Control c, string s)
		{
			// Each character is delivered as a KeyPress event, which is the path for text input
			// rather than for navigation keys.
			Control ed = Editor(c);
			foreach (char ch in s)
				ed.GetType().GetMethod("OnKeyPress", NP).Invoke(ed, new object[] { new KeyPressEventArgs(ch) });
			Application.DoEvents();
		}

		internal static void Mouse(Control ed, string what, int x, int y)
		{
			// This calls OnMouseDown, OnMouseUp and so on for the suffix given in what, with one
			// left-button click at x,y in the control's own client coordinates.
			ed.GetType().GetMethod("OnMouse" + what, NP).Invoke(ed, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
		}

		// Clicks the toolbar button whose tag has this action (and these entity names) with the mouse.
		internal static void Click(MathMLControl.MathMLControl c, string action, params string[] names)
		{
			// Every button of every toolbar is checked, and the first match wins. A button matches
			// when its Tag's Action text equals action and, if names were given, its EntityNames
			// joined with commas equals them. For example, names {"lpar","rpar"} matches a tag
			// whose EntityNames are {"lpar","rpar"} but not one with {"lbrack","rpar"}.
			foreach (Control tb in Items(Field(c, "m_ToolbarControl"), "ToolBars"))
			foreach (Control b in Items(tb, "Buttons"))
			{
				// A button with no tag carries no action and is passed over.
				if (b.Tag == null) continue;
				string[] en = (string[])b.Tag.GetType().GetProperty("EntityNames").GetValue(b.Tag, null);
				if (b.Tag.GetType().GetProperty("Action").GetValue(b.Tag, null).ToString() == action
					&& (names.Length == 0 || string.Join(",", en) == string.Join(",", names)))
				{
					// The button is pressed and released at (2,2) inside itself, and messages are
					// then pumped so the click has its effect before Click returns.
					Mouse(b, "Down", 2, 2);
					Mouse(b, "Up", 2, 2);
					Application.DoEvents();
					return;
				}
			}
			// If no button matches, the test fails with the action named in the message.
			throw new Exception("no button " + action);
		}

		internal static string Math(MathMLControl.MathMLControl c)
		{
			// The assertions find the caret or selection by the selection attribute in this XML
			// text.
			return c.MC_getContent().XmlDocument.DocumentElement.OuterXml;
		}

		[Fact]
		public void C1_EmbedLoadsInnerOnTrialPath()
		{
			Form form;
			MathMLControl.MathMLControl c = ControlTests.Host(enum_Toolbar.complete, out form);
			// The inner editor comes from the embedded resource, not from a file.
			Assert.Equal("", ((Type)Field(c, "m_MyControlType")).Assembly.Location);
			// The form is activated before the editor is focused, so that the focus can take
			// effect.
			form.Activate();
			Editor(c).Focus();
			Assert.True(Editor(c).Focused, "focus");
			bool shown = false;
			// This waits up to 7 seconds, pumping messages, for a CTrialDialog to show; act only
			// records that the dialog appeared and leaves it open.
			DateTime end = DateTime.Now.AddSeconds(7);
			Answer("CTrialDialog", delegate(Form f) { shown = true; }, delegate { while (!shown && DateTime.Now < end) Application.DoEvents(); });
			// The form is closed before the assertion, so a failing assertion leaves no form
			// behind.
			form.Close();
			Assert.True(shown, "trial");
		}

		static int Count(MathMLControl.MathMLControl c, string s)
		{
			// Removing every occurrence shortens the text by count × length, which gives the count
			// of non-overlapping matches. For example, two "<mtd>" shorten the text by 10, and 10
			// / 5 = 2. s must not be empty.
			string m = Math(c);
			return (m.Length - m.Replace(s, "").Length) / s.Length;
		}

		// Each click adds one more of its element (or entity) to the equation.
		static void ClickAdds(MathMLControl.MathMLControl c, string action, string adds, params string[] names)
		{
			// Only growth is asserted, not growth by exactly one, and the failure message shows
			// the current XML.
			int n = Count(c, adds);
			Click(c, action, names);
			Assert.True(Count(c, adds) > n, action + " " + string.Join(",", names) + " " + adds + ": " + Math(c));
		}

		[Fact]
		public void C2_TypeNavigateSelectDelete()
		{
			Form form;
			MathMLControl.MathMLControl c = Host(out form);
			// This records the state of every selection change reported during the test.
			List<enum_SelectionState> sel = new List<enum_SelectionState>();
			c.MC_Event_OnSelectionChanged += delegate(object s, MC_SelectionChangedEventArgs e) { sel.Add(e.SelectionState); };
			Type(c, "x+12");
			Assert.Contains("<mi>x</mi><mo>&plus;</mo><mn", Math(c));
			// Shift+Left from the end extends a selection, which must be reported as a Sequence
			// state.
			Keys(c, System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Left);
			Assert.Contains(enum_SelectionState.Sequence, sel);
			// After Delete, then Left and Backspace, only x and an mn holding 1 may remain, with
			// the selection mark on that mn.
			Keys(c, System.Windows.Forms.Keys.Delete);
			Keys(c, System.Windows.Forms.Keys.Left, System.Windows.Forms.Keys.Back);
			// Taking the substring from the first <mi> drops the opening math tag, and removing
			// </math> leaves only the children for an exact comparison.
			Assert.Equal("<mi>x</mi><mn selection=\"StartEnd\">1</mn>", Math(c).Substring(Math(c).IndexOf("<mi>")).Replace("</math>", ""));
			// A click left of the formula puts the caret before x.
			Mouse(Editor(c), "Down", 1, 30);
			Mouse(Editor(c), "Up", 1, 30);
			Type(c, "y");
			form.Close();
			Assert.Contains("<mi selection=\"StartEnd\">y</mi><mi>x</mi>", Math(c));
		}

		// How many columns of the editor the selection highlight fills.
		static int Highlight(Control c)
		{
			// The editor is rendered into a bitmap, and the code counts the x columns that have at
			// least one pixel exactly LightBlue. The break moves on to the next column at the
			// first such pixel, so each column counts once.
			Control ed = Editor(c);
			using (System.Drawing.Bitmap b = new System.Drawing.Bitmap(ed.Width, ed.Height))
			{
				ed.DrawToBitmap(b, ed.ClientRectangle);
				int n = 0;
				for (int x = 0; x < b.Width; x++)
					for (int y = 0; y < b.Height; y++)
						if (b.GetPixel(x, y).ToArgb() == System.Drawing.Color.LightBlue.ToArgb()) { n++; break; }
				return n;
			}
		}

		[Fact]
		public void C2_SelectionHighlightCoversTheSelection()
		{
			Form form;
			MathMLControl.MathMLControl c = Host(out form);
			Type(c, "cd");
			Keys(c, System.Windows.Forms.Keys.Home, System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Right, System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Right);
			// cd is the highlight width, in columns, over two selected letters, and the later
			// checks use it as the reference.
			int cd = Highlight(c);
			// With ab typed before it, from ab|cd: Shift+Right twice selects cd, Shift+Left then c, once more nothing.
			Keys(c, System.Windows.Forms.Keys.Home);
			Type(c, "ab");
			Keys(c, System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Right, System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Right);
			// The same two letters, selected after ab has been typed before them, must give a
			// highlight of the same width.
			Assert.Equal(cd, Highlight(c));
			Keys(c, System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Left);
			int ch = Highlight(c);
			Keys(c, System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Left);
			Assert.Equal(0, Highlight(c));
			// Inside one token only the selected characters: of 123 all selected, 12|3 and Shift+Left the 2 alone.
			Keys(c, System.Windows.Forms.Keys.End);
			Type(c, "123");
			Keys(c, System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Left, System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Left, System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Left);
			int all = Highlight(c);
			Keys(c, System.Windows.Forms.Keys.End, System.Windows.Forms.Keys.Left, System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Left);
			int two = Highlight(c);
			form.Close();
			// A one-letter highlight must be narrower than two letters, and a highlight over one
			// digit of 123 must be at most half the width of all three.
			Assert.InRange(ch, 1, cd - 1);
			Assert.InRange(two, 1, all / 2);
		}

		[Fact]
		public void C3_GreekMode()
		{
			Form form;
			MathMLControl.MathMLControl c = Host(out form);
			// Ctrl+G starts a mode in which letters become Greek entities; the expected a→&alpha;
			// and b→&beta; below check this.
			Keys(c, System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.G);
			Type(c, "ab");
			// A key other than a letter ends the mode.
			Keys(c, System.Windows.Forms.Keys.Right);
			Type(c, "a");
			form.Close();
			Assert.Contains("<mi>&alpha;</mi><mi>&beta;</mi><mi selection=\"StartEnd\">a</mi>", Math(c));
		}

		[Fact]
		public void C4_Templates()
		{
			Form form;
			MathMLControl.MathMLControl c = Host(out form);
			ClickAdds(c, "Template_Fraction", "<mfrac>");
			ClickAdds(c, "Template_Fraction_Bevelled", "bevelled=\"true\"");
			ClickAdds(c, "Template_SquareRoot", "<msqrt>");
			ClickAdds(c, "Template_Root", "<mroot>");
			ClickAdds(c, "Template_SupScript", "<msup>");
			ClickAdds(c, "Template_SubScript", "<msub>");
			ClickAdds(c, "Template_SubSupScript", "<msubsup>");
			ClickAdds(c, "Template_OverScript", "<mover>");
			ClickAdds(c, "Template_UnderScript", "<munder>");
			ClickAdds(c, "Template_UnderOverScript", "<munderover>");
			// The three prescript templates are checked by the <mprescripts /> marker that they
			// share.
			ClickAdds(c, "Template_SubPreScript", "<mprescripts />");
			ClickAdds(c, "Template_SupPreScript", "<mprescripts />");
			ClickAdds(c, "Template_SubSupPreScript", "<mprescripts />");
			form.Close();
		}

		[Fact]
		public void C5_ScriptsOnSelection()
		{
			Form form;
			MathMLControl.MathMLControl c = Host(out form);
			Type(c, "ab");
			// Pressing Ctrl+H with b selected makes b the base of an msup, whose empty superscript
			// row holds the selection.
			Keys(c, System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Left, System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.H);
			Assert.Contains("<msup><mrow><mi>b</mi></mrow><mrow selection=\"StartEnd\" />", Math(c));
			Type(c, "2");
			Keys(c, System.Windows.Forms.Keys.Right, System.Windows.Forms.Keys.Right, System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Left);
			// Ctrl+L wraps the selection in msub, Ctrl+J wraps it in msubsup, and the
			// Command_SupScript button acts like Ctrl+H; each time the earlier structure becomes
			// the base.
			Keys(c, System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.L);
			Assert.Contains("<msub><mrow><msup>", Math(c));
			Keys(c, System.Windows.Forms.Keys.Home, System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Right, System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.J);
			Assert.Contains("<msubsup><mrow><mi>a</mi></mrow>", Math(c));
			Keys(c, System.Windows.Forms.Keys.Home, System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Right);
			Click(c, "Command_SupScript");
			form.Close();
			Assert.Contains("<msup><mrow><msubsup>", Math(c));
		}

		[Fact]
		public void C5_ScriptsAtTopLevel()
		{
			Form form;
			MathMLControl.MathMLControl c = Host(out form);
			// Each string holds a base letter, a letter pressed with Control, and a script digit.
			// Casting the char to Keys works because the Keys values for letters equal their
			// uppercase ASCII codes, so 'H' becomes Keys.H. Right then leaves the script before
			// the next round.
			foreach (string s in new[] { "xH2", "yL3", "zJ4" })
			{
				Type(c, s.Substring(0, 1));
				Keys(c, System.Windows.Forms.Keys.Control | (System.Windows.Forms.Keys)s[1]);
				Type(c, s.Substring(2));
				Keys(c, System.Windows.Forms.Keys.Right);
			}
			form.Close();
			Assert.Contains("<msup><mrow><mi>x</mi></mrow><mrow><mn>2</mn></mrow></msup><msub><mrow><mi>y</mi></mrow><mrow><mn>3</mn></mrow></msub><msubsup><mrow><mi>z</mi></mrow><mrow><mn>4</mn></mrow><mrow selection=\"StartEnd\" /></msubsup>", Math(c));
		}

		[Fact]
		public void C6_Matrices()
		{
			Form form;
			MathMLControl.MathMLControl c = Host(out form);
			// The array holds row and column pairs for Template_Matrix_21 up to _44. Each click
			// must add exactly rows <mtr> and rows × cols <mtd>; for example, the pair 3,1 adds 3
			// of each.
			int[] rc = { 2, 1, 2, 2, 3, 1, 3, 3, 4, 1, 4, 4 };
			for (int i = 0; i < rc.Length; i += 2)
			{
				int tr = Count(c, "<mtr>"), td = Count(c, "<mtd>");
				Click(c, "Template_Matrix_" + rc[i] + rc[i + 1]);
				Assert.Equal(tr + rc[i], Count(c, "<mtr>"));
				Assert.Equal(td + rc[i] * rc[i + 1], Count(c, "<mtd>"));
			}
			int n = Count(c, "<mtd>");
			// The dialog is answered with 5 rows and 6 columns, so 30 new cells are expected.
			Answer("DlgNewMatrix", delegate(Form f)
			{
				((NumericUpDown)Field(f, "ctrlRows")).Value = 5;
				((NumericUpDown)Field(f, "ctrlCols")).Value = 6;
				((Button)Field(f, "pbOK")).PerformClick();
			}, delegate { Click(c, "Dialog_InsertMatrix"); });
			form.Close();
			Assert.Equal(n + 30, Count(c, "<mtd>"));
		}

		[Fact]
		public void C7_Brackets()
		{
			Form form;
			MathMLControl.MathMLControl c = Host(out form);
			// Each entry gives the opening and closing entity names, which are the button's
			// EntityNames; mismatched and repeated pairs are included.
			string[] b = { "lpar rpar", "lbrack rbrack", "lbrace rbrace", "verbar verbar", "Verbar Verbar", "langle rangle", "lfloor rfloor", "lceil rceil",
				"lbrack rpar", "lpar rbrack", "verbar rangle", "langle verbar", "lbrack lbrack", "rbrack rbrack", "rbrack lbrack" };
			foreach (string p in b)
			{
				string[] oc = p.Split(' ');
				// The closing bracket, being the last mo inside the mrow, is counted separately
				// and must grow by exactly one.
				int close = Count(c, "&" + oc[1] + ";</mo></mrow>");
				ClickAdds(c, "Template_PairOfBrackets", "<mo>&" + oc[0] + ";</mo><mrow", oc);
				Assert.Equal(close + 1, Count(c, "&" + oc[1] + ";</mo></mrow>"));
			}
			form.Close();
		}

		/// <summary>
		/// Limits holds pairs of a toolbar action and the XML marker it must leave; for plain
		/// BigSymbol, that marker is the selected entity.
		/// </summary>
		static readonly string[] Limits = { "BigSymbol", "StartEnd\">&", "BigSymbol_UnderScript_Limits", "<munder>", "BigSymbol_UnderOverScript_Limits", "<munderover>",
			"BigSymbol_SubScript_Limits", "<msub>", "BigSymbol_SubSupScript_Limits", "<msubsup>" };

		[Fact]
		public void C8_BigOperatorsAndIntegrals()
		{
			Form form;
			MathMLControl.MathMLControl c = Host(out form);
			// i steps over the pairs. Index 4 (UnderOver) and index 8 (SubSup) are tried only with
			// sum and int, and the other operators use the three remaining actions.
			foreach (string op in new string[] { "sum", "prod", "coprod", "bigcap", "bigcup", "int", "Int", "conint", "awconint" })
				for (int i = 0; i < Limits.Length; i += 2)
					if (op == "sum" || op == "int" || i != 4 && i != 8)
					{
						ClickAdds(c, Limits[i], "&" + op + ";", op);
						Assert.True(Math(c).Contains(Limits[i + 1]), op + i + Math(c));
					}
			form.Close();
		}

		[Fact]
		public void C9_StretchyArrows()
		{
			Form form;
			MathMLControl.MathMLControl c = Host(out form);
			foreach (string a in new string[] { "xrarr", "xlarr", "xharr", "rlarr", "lrarr", "rlhar", "lrhar" })
			{
				// Each arrow goes through three stretchy templates, and each marker checks that
				// the arrow mo is the first child, ahead of the scripts.
				ClickAdds(c, "Template_Stretchy_Base_OverScript", "<mover><mo>&" + a + ";", a);
				ClickAdds(c, "Template_Stretchy_Base_UnderScript", "<munder><mo>&" + a + ";", a);
				ClickAdds(c, "Template_Stretchy_Base_UnderOverScript", "<munderover><mo>&" + a + ";", a);
			}
			form.Close();
		}

		[Fact]
		public void C10_AccentsBarsBracesPrimes()
		{
			Form form;
			MathMLControl.MathMLControl c = Host(out form);
			// Each accent name is the button's entity name and must end up as the mo that closes
			// an mover.
			foreach (string a in "rarr rharu larr harr macr tilde Hat OverBrace dot Dot TripleDot DotDot".Split(' '))
				ClickAdds(c, "Template_Stretchy_OverScript", "<mo>&" + a + ";</mo></mover>", a);
			foreach (string a in "rharu rarr larr harr UnderBrace UnderBar".Split(' '))
				ClickAdds(c, "Template_Stretchy_UnderScript", "<mo>&" + a + ";</mo></munder>", a);
			foreach (string a in "prime Prime tprime qprime".Split(' '))
				ClickAdds(c, "Template_SupScript_Prime", "<mo>&" + a + ";</mo></msup>", a);
			form.Close();
		}

		[Fact]
		public void C11_SymbolToolbars()
		{
			Form form;
			MathMLControl.MathMLControl c = Host(out form);
			ClickAdds(c, "Symbol_Identifier", "&alpha;</mi>", "alpha");
			// The _Normal action wraps its identifier in an mstyle with mathvariant normal, as the
			// final assertion expects.
			ClickAdds(c, "Symbol_Identifier_Normal", "&Delta;</mi>", "Delta");
			ClickAdds(c, "Symbol_Operator", "&times;</mo>", "times");
			ClickAdds(c, "Symbol_Operator", "&pm;</mo>", "pm");
			form.Close();
			Assert.True(Math(c).Contains("<mi>&alpha;</mi><mstyle mathvariant=\"normal\"><mi>&Delta;</mi></mstyle><mo>&times;</mo><mo"), Math(c));
		}

		// Opens the dictionary from its toolbar button; the user ticks off the first category
		// (when asked) and picks the first symbol listed.
		static void Dictionary(MathMLControl.MathMLControl c, string action, bool untick, List<bool> ticks)
		{
			// ticks receives the checked state of every category after the optional untick and
			// before OK; the first listed entity is selected and then inserted.
			Answer("DlgInsertEntity", delegate(Form f)
			{
				CheckedListBox cl = (CheckedListBox)Field(f, "clbCategories");
				if (untick) cl.SetItemChecked(0, false);
				ticks.Clear();
				for (int i = 0; i < cl.Items.Count; i++) ticks.Add(cl.GetItemChecked(i));
				ListView lv = (ListView)Field(f, "lvEntities");
				lv.Items[0].Selected = true;
				((Button)Field(f, "pbOk")).PerformClick();
			}, delegate { Click(c, action); });
		}

		[Fact]
		public void C12_DictionaryDialog()
		{
			Form form;
			MathMLControl.MathMLControl c = Host(out form);
			Dictionary(c, "Dialog_InsertOperator", false, new List<bool>());
			Assert.Contains("<mo selection", Math(c));
			Dictionary(c, "Dialog_InsertSymbol", false, new List<bool>());
			form.Close();
			Assert.Contains("<mi selection", Math(c));
		}

		[Fact]
		public void C13_DictionaryFilterSettings()
		{
			// The settings are saved from one control instance to a temporary folder and loaded
			// into a second one. fresh shows the second instance starting with the first category
			// ticked, and loaded must equal the ticks that were saved.
			string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ja_filter");
			System.IO.Directory.CreateDirectory(dir);
			Form a, b;
			MathMLControl.MathMLControl ca = Host(out a);
			List<bool> ticks = new List<bool>();
			Dictionary(ca, "Dialog_InsertOperator", true, ticks);
			ca.MC_dialog_Dictionary_SaveSettings(dir);
			a.Close();
			MathMLControl.MathMLControl cb = Host(out b);
			List<bool> fresh = new List<bool>(), loaded = new List<bool>();
			Dictionary(cb, "Dialog_InsertOperator", false, fresh);
			cb.MC_dialog_Dictionary_LoadSettings(dir);
			Dictionary(cb, "Dialog_InsertOperator", false, loaded);
			b.Close();
			Assert.True(fresh[0]);
			Assert.Equal(ticks, loaded);
		}

		[Fact]
		public void C14_UndoRedo()
		{
			Form form;
			MathMLControl.MathMLControl c = Host(out form);
			List<string> ev = new List<string>();
			c.MC_Event_OnCanUndoChanged += delegate(object s, MC_CanUndoChangedEventArgs e) { ev.Add("undo" + e.CanUndo); };
			c.MC_Event_OnCanRedoChanged += delegate(object s, MC_CanRedoChangedEventArgs e) { ev.Add("redo" + e.CanRedo); };
			// The undo limit is 2, and three template clicks follow, so only the square root and
			// the superscript can be undone.
			c.MC_MaxUndoLevel = 2;
			Assert.Equal(2, c.MC_MaxUndoLevel);
			Click(c, "Template_Fraction");
			Click(c, "Template_SquareRoot");
			Click(c, "Template_SupScript");
			Assert.True(c.MC_CanUndo);
			// The third undo finds nothing left to undo.
			for (int i = 0; i < 3; i++) Click(c, "Edit_Undo");
			// Only two steps are kept: the fraction stays.
			Assert.Equal("<mfrac><mrow selection=\"StartEnd\" /><mrow /></mfrac>", Math(c).Substring(Math(c).IndexOf("<mfrac>")).Replace("</math>", ""));
			Assert.False(c.MC_CanUndo);
			Click(c, "Edit_Redo");
			Assert.Contains("<msqrt>", Math(c));
			form.Close();
			// The first three events come in this order: undo becomes available after the first
			// edit, redo becomes available after an undo, and undo becomes unavailable once the
			// kept levels are used up.
			Assert.Equal(new string[] { "undoTrue", "redoTrue", "undoFalse" }, ev.GetRange(0, 3));
		}

		[Fact]
		public void C15_CutCopyPasteClipboardEntities()
		{
			Form form;
			MathMLControl.MathMLControl c = Host(out form);
			Type(c, "a");
			Click(c, "Symbol_Identifier", "alpha");
			Keys(c, System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Home);
			// Numeric from the start, as the property reports.
			Assert.Equal(enum_EntityHandling.NumericEntities, c.MC_EntityHandling_Clipboard);
			Click(c, "Edit_Copy");
			// With numeric handling, the copied text holds hexadecimal character references.
			Assert.Contains("&#x", Clipboard.GetText());
			c.MC_EntityHandling_Clipboard = enum_EntityHandling.EntityNames;
			// After the switch to names, cutting puts &alpha; on the clipboard by its name and
			// leaves no mi in the equation.
			Click(c, "Edit_Cut");
			Assert.Contains("<mi>&alpha;</mi>", Clipboard.GetText());
			Assert.DoesNotContain("<mi>", Math(c));
			// The two pastes put a and alpha back twice, four mi in all; Shift+Left then Delete
			// removes one, which leaves three.
			Click(c, "Edit_Paste");
			Click(c, "Edit_Paste");
			Keys(c, System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Left, System.Windows.Forms.Keys.Delete);
			form.Close();
			Assert.Equal(3, Count(c, "</mi>"));
		}
	}
}
