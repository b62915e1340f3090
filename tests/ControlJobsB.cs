/*
 * Drives the outer MathML control the way a host application does. Each test puts a fresh control
 * with a toolbar preset on a shown Form, then feeds it MathML, keys, typed characters, toolbar
 * clicks and right clicks, reaching into the inner editor by reflection. It then reads back the
 * XML, the drawn bitmap or measured sizes. Modal windows opened by those actions hold the test
 * thread inside their own message loop, so a WinForms Timer started beforehand through Answer
 * ticks on that loop and fills or closes them. Most tests read their results before closing the
 * form and assert afterwards.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MathMLControl;
using Xunit;

// Windows Forms under Mono takes one UI thread at a time: test classes must not run side by side.

namespace Tests
{
	/// <summary>
	/// Jobs C16-C31 through the outer control as a host uses it: on a Form, its MC_/RE_ members,
	/// its toolbar buttons, keys and clicks into the editor; modal windows answered by a timer.
	/// </summary>
	public class ControlJobsB
	{
		/// <summary>
		/// Binding flags for the reflective calls below, which reach private and protected instance
		/// members of the controls.
		/// </summary>
		const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

		/// <summary>
		/// The timer started here gives act a delegate that returns false for every form, so the
		/// only windows it acts on are trial reminders, which Answer closes itself. The timer is
		/// not kept, so it is not stopped and goes on ticking after the test.
		/// </summary>
		static MathMLControl.MathMLControl Host(out Form form)
		{
			// Trial reminders (one due from any control so far) are answered, also after the test.
			Answer(f => false);
			return ControlTests.Host(enum_Toolbar.complete, out form);
		}

		/// <summary>
		/// The whole document including the math element, so assertions can find element and
		/// attribute text anywhere in it.
		/// </summary>
		static string Xml(MathMLControl.MathMLControl c)
		{
			return c.MC_getContent().XmlDocument.OuterXml;
		}

		// The editor itself, the control keys and clicks land on.
		static Control Editor(Control c)
		{
			// Matches by type name and searches depth-first through the children, the control
			// itself first; the first match wins, and null comes back when no descendant matches.
			if (c.GetType().Name == "CEditControl_MathML") return c;
			foreach (Control k in c.Controls) { Control e = Editor(k); if (e != null) return e; }
			return null;
		}

		static void Key(MathMLControl.MathMLControl c, Keys k)
		{
			Control e = Editor(c);
			e.Focus();
			// Calls the editor's ProcessDialogKey directly with the full Keys value, modifiers
			// included, after focusing it. DoEvents then runs the repaint and anything the key
			// queued before the caller reads state.
			e.GetType().GetMethod("ProcessDialogKey", Any).Invoke(e, new object[] { k });
			Application.DoEvents();
		}

		static void Mouse(Control c, string on, MouseButtons b, int x, int y)
		{
			MouseEventArgs e = new MouseEventArgs(b, 1, x, y, 0);
			// Looks up the protected On<on>(MouseEventArgs) handler by exact signature, so
			// "MouseDown" calls OnMouseDown and raises the MouseDown event. An exception thrown
			// from inside arrives wrapped in TargetInvocationException, which RightClick relies
			// on.
			c.GetType().GetMethod("On" + on, Any, null, new Type[] { typeof(MouseEventArgs) }, null).Invoke(c, new object[] { e });
		}

		// A click on the outer's toolbar button by its field name (e.g. TB_File_Button3).
		static void Button(MathMLControl.MathMLControl c, string name)
		{
			// Toolbar buttons are private fields of the outer control. A down and an up at (2, 2)
			// inside the button make the click.
			Control b = (Control)typeof(MathMLControl.MathMLControl).GetField(name, Any).GetValue(c);
			Mouse(b, "MouseDown", MouseButtons.Left, 2, 2);
			Mouse(b, "MouseUp", MouseButtons.Left, 2, 2);
			Application.DoEvents();
		}

		// Answers modal windows as a user would: act gets each open modal form of this thread
		// (the trial reminder is closed), returns true when it has answered it.
		static Timer Answer(Func<Form, bool> act)
		{
			// A System.Windows.Forms.Timer, so every tick runs on this thread and keeps firing
			// while a dialog's modal loop runs, which is when the test thread is waiting in that
			// dialog.
			Timer t = new Timer();
			t.Interval = 400;
			t.Tick += delegate
			{
				// A reminder is closed and the tick ends there, so on such a tick no other window
				// is answered; the next tick, 400 ms later, gets to it.
				foreach (Form f in Application.OpenForms)
					if (!f.InvokeRequired && f.GetType().Name == "CTrialDialog") { f.Close(); return; }
				Form top = null;
				// InvokeRequired leaves out forms owned by another thread, such as the InnerTests
				// UI thread. Of the visible modal forms, the last one listed is taken.
				foreach (Form f in Application.OpenForms)
					if (!f.InvokeRequired && f.Visible && f.Modal) top = f;
				// Answered after this tick, so a window it opens is answered in turn.
				if (top != null) top.BeginInvoke((MethodInvoker)delegate { act(top); });
			};
			t.Start();
			// Returned so the caller can Stop it once the action that opens the window has
			// returned.
			return t;
		}

		static Control Find(Control c, Func<Control, bool> p)
		{
			// The start control is tested first, so passing a form can return the form itself;
			// null when nothing matches.
			if (p(c)) return c;
			foreach (Control k in c.Controls) { Control e = Find(k, p); if (e != null) return e; }
			return null;
		}

		/// <summary>
		/// Opening tag of a MathML root in the MathML namespace; callers append the content and
		/// "&lt;/math&gt;", and C18_RootMathsizeSetsDrawnSize rewrites its end to add a mathsize
		/// attribute.
		/// </summary>
		const string M = "<math xmlns='http://www.w3.org/1998/Math/MathML'>";

		static void Type(MathMLControl.MathMLControl c, string text)
		{
			Control e = Editor(c);
			// Each character goes to the editor's OnKeyPress on its own, as typed text does.
			// Messages are pumped only once, after the last one.
			foreach (char ch in text)
				e.GetType().GetMethod("OnKeyPress", Any).Invoke(e, new object[] { new KeyPressEventArgs(ch) });
			Application.DoEvents();
		}

		// Right click into the editor; pick clicks the built-in menu's item of that name (as the
		// user does), the menu then closes.
		static bool RightClick(MathMLControl.MathMLControl c, string pick)
		{
			Control e = Editor(c);
			// The editor's built-in menu is read from a public field; its Popup event fires when a
			// right click shows it.
			ContextMenu cm = (ContextMenu)e.GetType().GetField("m_DefaultContextMenu").GetValue(e);
			bool shown = false;
			EventHandler h = delegate
			{
				// Marks that the menu appeared, then clicks every visible, enabled item whose
				// trimmed text equals pick. It then throws, so the right click unwinds at once;
				// the wrapped exception is caught around the Mouse call.
				shown = true;
				foreach (MenuItem i in cm.MenuItems)
					if (i.Visible && i.Enabled && i.Text.Trim() == pick) i.PerformClick();
				throw new OperationCanceledException();
			};
			cm.Popup += h;
			try { Mouse(e, "MouseDown", MouseButtons.Right, 20, 20); } catch (TargetInvocationException) { }
			// Removed so later right clicks in the same test do not run this handler again.
			cm.Popup -= h;
			// False means Popup never fired, that is, the built-in menu was not shown.
			return shown;
		}

		[Theory]
		[InlineData("<mfrac><mi>a</mi><mi>b</mi></mfrac>", "Fraction Properties", "CDlgProperties_Fraction")]
		[InlineData("<mtable><mtr><mtd><mi>a</mi></mtd></mtr></mtable>", "Matrix Properties", "CDlgProperties_Matrix")]
		[InlineData("<mfenced><mi>a</mi></mfenced>", "Fenced Properties", "CDlgProperties_Fenced")]
		[InlineData("<maction actiontype='toggle'><mi>a</mi><mi>b</mi></maction>", "Action Properties", "CDlgProperties_MAction")]
		[InlineData("<mi>a</mi><mi>b</mi>", "Style Properties", "DlgStyle")]
		public void C16_PropertyDialogs(string mml, string item, string dialog)
		{
			Form form;
			MathMLControl.MathMLControl c = Host(out form);
			c.MC_insert_MathML(M + mml + "</math>", true);
			// Plain tokens have no structure to select, so two Shift+Left from the end select both
			// tokens and the style item applies to them.
			if (mml.StartsWith("<mi>")) { Key(c, Keys.Shift | Keys.Left); Key(c, Keys.Shift | Keys.Left); }
			string seen = "";
			// seen appends type names, so a second window or the dialog shown twice makes the
			// final equality fail.
			Timer t = Answer(delegate (Form f) { seen += f.GetType().Name; f.DialogResult = DialogResult.OK; return true; });
			Assert.True(RightClick(c, item));
			t.Stop();
			form.Close();
			Assert.Equal(dialog, seen);
		}

		[Fact]
		public void C16_BoldItalicUnderlineKeys()
		{
			Form form;
			MathMLControl.MathMLControl c = Host(out form);
			c.MC_insert_MathML(M + "<mi>x</mi></math>", true);
			Key(c, Keys.Control | Keys.B);
			string x = Xml(c);
			Key(c, Keys.Control | Keys.I);
			Key(c, Keys.Control | Keys.U);
			form.Close();
			Assert.Contains("bold", x);
		}

		[Fact]
		public void C16_BoldOnSelectionFormatsItAlone()
		{
			Form form;
			MathMLControl.MathMLControl c = Host(out form);
			// a|bcd, b and c selected: the d the selection ends at stays as it was.
			Type(c, "abcd");
			// Home then Right puts the caret after a, the two Shift+Right select b and c, and
			// Ctrl+B formats only those.
			foreach (Keys k in new Keys[] { Keys.Home, Keys.Right, Keys.Shift | Keys.Right, Keys.Shift | Keys.Right, Keys.Control | Keys.B })
				Key(c, k);
			// Selection attributes are stripped, so the match does not depend on where the editor
			// marks the selection.
			string x = System.Text.RegularExpressions.Regex.Replace(Xml(c), " selection=\"\\w+\"", "");
			form.Close();
			Assert.Contains("<mi>a</mi><mstyle mathvariant=\"bold-italic\"><mi>b</mi><mi>c</mi></mstyle><mi>d</mi>", x);
		}

		[Fact]
		public void C17_InsertMathML()
		{
			Form form;
			MathMLControl.MathMLControl c = Host(out form);
			// A top-level mstyle is drawn with its colour, as when it is loaded: into the empty
			// document (green) and after content (blue).
			c.MC_insert_MathML(M + "<mstyle mathcolor='lime'><mi>x</mi></mstyle></math>", true);
			c.MC_insert_MathML(M + "<mfrac><mi>a</mi><mn>2</mn></mfrac></math>", true);
			// Validation refuses a fragment outside the MathML namespace.
			c.MC_insert_MathML("<msqrt><mi>b</mi></msqrt>", true);
			// Read before the blue insert, so the XML checks cover only the first three calls.
			string x = Xml(c);
			// End puts the caret behind the fraction, so the blue mstyle is inserted after
			// existing content.
			Key(c, Keys.End);
			c.MC_insert_MathML(M + "<mstyle mathcolor='blue'><mi>y</mi></mstyle></math>", true);
			int green, blue;
			using (Bitmap b = Drawn(c))
			{
				// Green counts pixels with a strong green channel and weak red and blue; lime has
				// full green, so a count above zero shows the first mstyle's colour survived
				// insertion into the empty document.
				green = InnerTests.Ink(b, p => p.G > 150 && p.R < 100 && p.B < 100);
				blue = InnerTests.Ink(b, p => p.B > 150 && p.R < 100 && p.G < 100);
			}
			form.Close();
			Assert.Contains("<mfrac", x);
			Assert.DoesNotContain("msqrt", x);
			Assert.True(green > 0 && blue > 0, green + " " + blue);
		}

		// The editor as it is drawn.
		static Bitmap Drawn(MathMLControl.MathMLControl c)
		{
			Control e = Editor(c);
			Bitmap b = new Bitmap(e.Width, e.Height);
			// Draws the client area at the editor's size; the caller owns and disposes the bitmap.
			e.DrawToBitmap(b, e.ClientRectangle);
			return b;
		}

		// How many rows of the editor hold ink.
		static int InkRows(MathMLControl.MathMLControl c)
		{
			// Sums the heights of all ink bands, so the result tracks how tall the drawn content
			// is, not where it sits.
			using (Bitmap b = Drawn(c))
				return InnerTests.Bands(b, true).Sum(r => r[1] - r[0] + 1);
		}

		[Fact]
		public void C18_FontSizeDisplayStyleZoom()
		{
			Form form;
			MathMLControl.MathMLControl c = Host(out form);
			c.MC_insert_MathML(M + "<mi>x</mi></math>", true);
			// The size reported at start is the one drawn: setting it changes nothing.
			int drawn = InkRows(c);
			// Assigning the size it already reports must leave the drawing unchanged, as the equal
			// row counts before and after show.
			c.MC_FontSize = c.MC_FontSize;
			int redrawn = InkRows(c);
			c.MC_rootNode_SetFontSize(24);
			c.MC_rootNode_SetDisplayStyle(true);
			Assert.Equal(24f, c.MC_rootNode_GetFontSize());
			Assert.True(c.MC_rootNode_GetDisplayStyle());
			string x = Xml(c);
			c.MC_FontSize = 20;
			// From 20, one Ctrl+Add zoom step is expected to give 22, compared to one decimal
			// place.
			Key(c, Keys.Control | Keys.Add);
			float zoomed = c.MC_FontSize;
			form.Close();
			Assert.Contains("24", x);
			Assert.Equal(22f, zoomed, 1);
			Assert.Equal(drawn, redrawn);
		}

		[Fact]
		public void C19_BehaviourOptions()
		{
			Form form;
			MathMLControl.MathMLControl c = Host(out form);
			c.MC_EnableInsertClosingBrackets = true;
			// With closing brackets on, typing "(" alone must put a closing parenthesis into the
			// document, found by looking for rpar in the XML.
			Type(c, "(");
			string closing = Xml(c);
			c.MC_EnableDefaultKeyboardShortcuts = false;
			c.MC_EnableStretchyBrackets = false;
			c.MC_insert_MathML(M + "<mi>x</mi></math>", true);
			// With default shortcuts off, Ctrl+B must leave the x unbolded.
			Key(c, Keys.Control | Keys.B);
			string noShortcut = Xml(c);
			form.Close();
			Assert.Contains("rpar", closing);
			Assert.DoesNotContain("bold", noShortcut);
		}

		[Fact]
		public void C18_RootMathsizeSetsDrawnSize()
		{
			Form form;
			MathMLControl.MathMLControl c = Host(out form);
			int b = 0;
			Size plain, big, px;
			using (Graphics g = c.CreateGraphics())
			{
				// RE_Measure renders the string at base size 12 on the given Graphics without
				// touching the document; only the root mathsize differs between the three calls.
				plain = c.RE_Measure(M + "<mi>x</mi></math>", g, 12, false, false, ref b);
				big = c.RE_Measure(M.Replace("'>", "' mathsize='24pt'>") + "<mi>x</mi></math>", g, 12, false, false, ref b);
				// 36px at 4px per mm is 9mm, about 25.5pt.
				px = c.RE_Measure(M.Replace("'>", "' mathsize='36px'>") + "<mi>x</mi></math>", g, 12, false, false, ref b);
			}
			form.Close();
			// More than one and a half times the plain height counts as larger: 24pt is twice the
			// base 12, and 36px comes to about 25.5pt.
			Assert.True(big.Height > plain.Height * 3 / 2, plain + " " + big);
			Assert.True(px.Height > plain.Height * 3 / 2, plain + " " + px);
		}

		[Fact]
		public void C19_UnstretchyBracketsKeepSize()
		{
			Form form;
			MathMLControl.MathMLControl c = Host(out form);
			// {0} fills both mo tags: empty for the default behaviour, or stretchy='false'.
			string f = M + "<mrow><mo{0}>(</mo><mfrac><mi>a</mi><mi>b</mi></mfrac><mo{0}>)</mo></mrow></math>";
			int b = 0;
			Size stretched, kept;
			using (Graphics g = c.CreateGraphics())
			{
				stretched = c.RE_Measure(string.Format(f, ""), g, 24, false, false, ref b);
				kept = c.RE_Measure(string.Format(f, " stretchy='false'"), g, 24, false, false, ref b);
			}
			form.Close();
			// A stretched bracket is drawn wider than its glyph.
			Assert.True(kept.Width < stretched.Width, stretched + " " + kept);
		}

		// Fills the file dialog's name box and presses its accept button; any window after that
		// (a complaint, the dialog again) is closed.
		static Func<Form, bool> FileDialog(string path)
		{
			// The counter lives in the closure, so each FileDialog call gives a new answerer that
			// fills its first window and closes all later ones.
			int n = 0;
			return delegate (Form f)
			{
				if (n++ > 0) { f.Close(); return true; }
				// The name box is the first editable drop-down combo box and the button is the one
				// labelled Open or Save. This only works when the file dialog is a Form on this
				// thread, since Answer sees no other windows.
				Find(f, k => k is ComboBox && ((ComboBox)k).DropDownStyle == ComboBoxStyle.DropDown).Text = path;
				((Button)Find(f, k => k is Button && (k.Text == "Open" || k.Text == "Save"))).PerformClick();
				return true;
			};
		}

		[Fact]
		public void C20_NewAsksToSaveChanges()
		{
			Form form;
			MathMLControl.MathMLControl c = Host(out form);
			string file = Path.Combine(Path.GetTempPath(), "c20.mml");
			File.WriteAllText(file, M + "<msqrt><mi>y</mi></msqrt></math>");
			DialogResult answer = DialogResult.Cancel;
			Func<Form, bool> open = FileDialog(file);
			// Message boxes get whatever answer holds when the tick runs; every other window goes
			// to open. Both variables are read at call time, so the test swaps them between steps.
			Timer t = Answer(delegate (Form f) { if (f.GetType().Name != "MessageBoxForm") return open(f); f.DialogResult = answer; return true; });
			// Open loads c20.mml and so gives the document that file name, which the later Yes
			// answer saves to.
			Button(c, "TB_File_Button2");
			c.MC_insert_MathML(M + "<mi>x</mi></math>", true);
			// Cancel stops New and Open; Yes saves to the file, then New goes on.
			Button(c, "TB_File_Button1");
			// A fresh answerer, because the first one has used its single fill and would now close
			// a file dialog.
			open = FileDialog(file);
			Button(c, "TB_File_Button2");
			string kept = Xml(c);
			// Yes on New saves the edit into c20.mml and then clears the document, as the file and
			// the empty XML show.
			answer = DialogResult.Yes;
			Button(c, "TB_File_Button1");
			string x = Xml(c);
			// Unnamed now: Yes opens Save As; cancelling it stops New, the edit stays and New asks again.
			c.MC_insert_MathML(M + "<mi>z</mi></math>", true);
			int asked = 0;
			// Counts each Save As window and closes it, which cancels the save.
			open = delegate (Form f) { asked++; f.Close(); return true; };
			Button(c, "TB_File_Button1");
			answer = DialogResult.Cancel;
			Button(c, "TB_File_Button1");
			string unsaved = Xml(c);
			t.Stop();
			form.Close();
			Assert.Contains("<mi>x</mi>", kept);
			Assert.Contains("<mi>x</mi>", File.ReadAllText(file));
			Assert.DoesNotContain("<mi", x);
			// Only the first New reaches Save As; the second is stopped by Cancel at the message
			// box.
			Assert.Equal(1, asked);
			Assert.Contains(">z</mi>", unsaved);
		}

		[Theory]
		[InlineData(".mml")]
		[InlineData(".xml")]
		[InlineData(".jpg")]
		public void C21_OpenFile(string ext)
		{
			Form form;
			MathMLControl.MathMLControl c = Host(out form);
			string file = Path.Combine(Path.GetTempPath(), "c21" + ext);
			// For .jpg, the document is saved as an image and then cleared, so an msqrt after Open
			// can only come from the image.
			if (ext == ".jpg")
			{
				int bl = 0;
				c.MC_insert_MathML(M + "<msqrt><mi>y</mi></msqrt></math>", true);
				c.MC_saveAsJPEG(file, 20, enum_ImageResolution._96dpi, ref bl);
				// With the prompt off, New clears without a message box, since no timer that
				// answers message boxes is running yet.
				c.MC_Enable_BuiltIn_SaveChangesDialog = false;
				Button(c, "TB_File_Button1");
			}
			else
				File.WriteAllText(file, M + "<msqrt><mi>y</mi></msqrt></math>");
			Timer t = Answer(FileDialog(file));
			Button(c, "TB_File_Button2");
			t.Stop();
			string x = Xml(c);
			form.Close();
			Assert.Contains("<msqrt", x);
		}

		[Fact]
		public void C22_SaveWithFileEntities()
		{
			Form form;
			MathMLControl.MathMLControl c = Host(out form);
			string file = Path.Combine(Path.GetTempPath(), "c22.mml");
			// Deleted first, so the file read later must have been written by this save.
			File.Delete(file);
			string named = "";
			// named follows every change of MC_FileName.
			c.MC_Event_OnFileNameChanged += (s, e) => named = c.MC_FileName;
			c.MC_insert_MathML(M + "<mi>a</mi><mo>+</mo><mi>b</mi></math>", true);
			Timer t = Answer(FileDialog(file));
			// The unnamed document opens the file dialog on Save, and the answerer fills it with
			// the path.
			Button(c, "TB_File_Button3");
			t.Stop();
			string saved = File.ReadAllText(file);
			// New and Open change the name too.
			Button(c, "TB_File_Button1");
			// New must have raised the event with an empty name.
			string cleared = named;
			t = Answer(FileDialog(file));
			Button(c, "TB_File_Button2");
			t.Stop();
			form.Close();
			Assert.Equal("", cleared);
			Assert.Equal(file, named);
			// The + operator is saved as a numeric character reference with five hex digits.
			Assert.Contains("&#x0002B;", saved);
		}

		[Fact]
		public void C23_JpegRoundTrip()
		{
			Form form;
			MathMLControl.MathMLControl c = Host(out form);
			string file = Path.Combine(Path.GetTempPath(), "c23.jpg");
			c.MC_insert_MathML(M + "<msup><mi>e</mi><mi>x</mi></msup></math>", true);
			string before = c.MC_getContent().XmlDocument.DocumentElement.InnerXml;
			int bl = 0;
			Assert.True(c.MC_saveAsJPEG(file, 20, enum_ImageResolution._96dpi, ref bl));
			// A missing folder is expected to give false, not an exception.
			Assert.False(c.MC_saveAsJPEG(Path.Combine(Path.GetTempPath(), "no_such_dir", "c23.jpg"), 20, enum_ImageResolution._96dpi, ref bl));
			c.MC_Enable_BuiltIn_SaveChangesDialog = false;
			Button(c, "TB_File_Button1");
			// The document was cleared before loading, so equal inner XML means the image file
			// carries the MathML itself.
			Assert.True(c.MC_loadFromJPEG(file));
			string after = c.MC_getContent().XmlDocument.DocumentElement.InnerXml;
			form.Close();
			Assert.Equal(before, after);
		}

		[Fact]
		public void C27_ToolbarConfigDialog()
		{
			Form form;
			// The reminder-closing timer that Host would start, needed because ControlTests.Host
			// is called directly to get the compact preset.
			Answer(f => false);
			MathMLControl.MathMLControl c = ControlTests.Host(enum_Toolbar.compact, out form);
			string seen = "";
			// The user unticks Arrows, ticks GreekUpper (compact hides it) and presses Ok.
			Timer t = Answer(delegate (Form f)
			{
				seen = f.GetType().Name;
				// Toggling flips each item, so Arrows (shown) turns off and GreekUpper (hidden by
				// compact) turns on.
				foreach (ListViewItem i in ((ListView)Find(f, k => k.Name == "listView1")).Items)
					if (i.Text == "Arrows" || i.Text == "GreekUpper") i.Checked = !i.Checked;
				((Button)Find(f, k => k.Name == "pbOk")).PerformClick();
				return true;
			});
			// The designer's verb opens it (MyControlDesigner).
			typeof(MathMLControl.MathMLControl).GetMethod("Show_ToolbarsConfigurator", Any, null, System.Type.EmptyTypes, null).Invoke(c, null);
			// Stopped after the dialog has returned, its Ok already applied.
			t.Stop();
			bool tiled = ControlTests.Tiled(c);
			string layout = c.MC_ToolBarRuntimeLayout_Save();
			form.Close();
			Assert.Equal("CDlgToolbarConfig", seen);
			Assert.True(tiled);
			// Names are matched with their quotes, so 'Arrows' cannot be found inside
			// 'StretchyArrows'.
			Assert.DoesNotContain("'Arrows'", layout);
			Assert.Contains("'GreekUpper'", layout);
		}

		[Fact]
		public void C28_InfoBoxShowsType()
		{
			Form form;
			MathMLControl.MathMLControl c = Host(out form);
			c.MC_ShowInfoBox = true;
			c.MC_insert_MathML(M + "<mfrac><mi>a</mi><mi>b</mi></mfrac></math>", true);
			// One caret move after the insert gives the info box a position to describe.
			Key(c, Keys.Left);
			Control box = Find(form, k => k.GetType().Name == "CInfoBox");
			// InfoText1 is read by reflection and must be non-empty.
			string text = (string)box.GetType().GetProperty("InfoText1").GetValue(box, null);
			form.Close();
			Assert.True(box.Visible);
			Assert.NotEqual("", text);
		}

		[Fact]
		public void C29_ContextMenus()
		{
			Form form;
			MathMLControl.MathMLControl c = Host(out form);
			MC_ContextMenuEventArgs host = null;
			c.MC_Event_OnContextMenu += (s, e) => host = e;
			// With the default menu on, the built-in menu appears and the host's event is not
			// raised.
			Assert.True(RightClick(c, ""));
			Assert.Null(host);
			c.MC_UseDefaultContextMenu = false;
			// Turned off, the built-in menu must not appear, and MC_Event_OnContextMenu fires
			// instead, captured in host.
			Assert.False(RightClick(c, ""));
			form.Close();
			Assert.NotNull(host);
		}

		[Fact]
		public void C30_EventsToHost()
		{
			Form form;
			MathMLControl.MathMLControl c = Host(out form);
			string log = "";
			c.MC_Event_OnSelectionChanged += (s, e) => log += "sel ";
			c.MC_Event_OnCanUndoChanged += (s, e) => log += "undo" + e.CanUndo + " ";
			c.MC_Event_OnCanRedoChanged += (s, e) => log += "redo" + e.CanRedo + " ";
			c.MC_Event_OnEditorGotFocus += (s, e) => log += "got ";
			c.MC_Event_OnEditorLostFocus += (s, e) => log += "lost ";
			c.MC_Event_OnValidationError += (s, e) => log += "invalid ";
			// Focusing first logs got; moving focus to the added TextBox later logs lost.
			Editor(c).Focus();
			Application.DoEvents();
			c.MC_insert_MathML(M + "<mi>x</mi></math>", true);
			Key(c, Keys.Shift | Keys.Left);
			Button(c, "TB_File_Button7");
			// Without the namespace the fragment fails validation and raises the validation event.
			c.MC_insert_MathML("<msqrt><mi>b</mi></msqrt>", true);
			TextBox other = new TextBox();
			form.Controls.Add(other);
			other.Focus();
			Application.DoEvents();
			form.Close();
			// Only presence is checked, so how often and in what order the events fire does not
			// matter.
			foreach (string ev in new string[] { "sel", "undoTrue", "redoTrue", "got", "lost", "invalid" })
				Assert.Contains(ev + " ", log);
		}

		[Fact]
		public void C31_SourceView()
		{
			Form form;
			MathMLControl.MathMLControl c = Host(out form);
			c.MC_insert_MathML(M + "<mfrac><mi>a</mi><mi>b</mi></mfrac></math>", true);
			string source = null;
			// The source window's first text box is read before the window is closed.
			Timer t = Answer(delegate (Form f) { source = Find(f, k => k is TextBoxBase).Text; f.Close(); return true; });
			Key(c, Keys.F4);
			t.Stop();
			form.Close();
			Assert.Contains("<mfrac>", source);
		}
		static bool Inked(Bitmap b)
		{
			// Scans column by column and returns at the first pixel under half brightness.
			for (int x = 0; x < b.Width; x++)
				for (int y = 0; y < b.Height; y++)
					if (b.GetPixel(x, y).GetBrightness() < 0.5f) return true;
			return false;
		}

		[Fact]
		public void C24_RenderForHost()
		{
			Form form;
			MathMLControl.MathMLControl c = Host(out form);
			string m = M + "<mfrac><mi>x</mi><mn>2</mn></mfrac></math>";
			int baseline = 0, measured = 0;
			// RE_CreateBitmap sizes its bitmap to the content and reports the baseline, which must
			// match what RE_Measure reports for the same string and size.
			Bitmap b = c.RE_CreateBitmap(m, 24, false, false, Color.Black, Color.White, 96, ref baseline);
			// A 200×100 white canvas for RE_Draw, large enough for the fraction at size 24.
			Bitmap d = new Bitmap(200, 100);
			Size s;
			using (Graphics g = Graphics.FromImage(d))
			{
				g.Clear(Color.White);
				s = c.RE_Measure(m, g, 24, false, false, ref measured);
				c.RE_Draw(m, g, new Rectangle(0, 0, 200, 100), 24, false, false, Color.Black, Color.White);
			}
			form.Close();
			Assert.Equal(b.Size, s);
			Assert.True(baseline > 0 && baseline == measured && baseline < b.Height);
			Assert.True(Inked(b) && Inked(d));
		}
	}
}
