/*
 * Tests the inner editor control, reached through the extern alias inner, without the outer
 * wrapper. One background STA thread, created on first use, runs Application.Run for every test
 * here. Run marshals each body onto that thread with Invoke, builds a fresh Form and control
 * there, and rethrows any failure on the xUnit thread. A 150 ms timer on the same thread watches
 * for modal forms: the trial reminder gets its OK button, other dialogs go to OnDialog or are
 * closed, and their names go into Opened for assertions. Keys and characters reach the editor as
 * window messages through Send.
 */
extern alias inner;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using IC = inner::MathMLControl.MathMLControl;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// The inner editor alone on a Form, on one UI thread with a message loop. Its timer answers
	/// the trial reminder with OK, as a user does, and hands any other dialog to OnDialog.
	/// </summary>
	public class InnerTests
	{
		/// <summary>
		/// Hidden control whose handle ties Invoke to the UI thread; null until Start runs.
		/// </summary>
		static Control ui;
		/// <summary>
		/// Per-test dialog handler, reset by Run. It returns true when it has dealt with the form;
		/// otherwise the timer closes it.
		/// </summary>
		static Func<Form, bool> OnDialog;
		/// <summary>
		/// Each dialog is recorded twice. Type name plus hash code lets later ticks recognise the
		/// same window, and the bare type name is what tests look for. Cleared at the start of
		/// every Run.
		/// </summary>
		static List<string> Opened = new List<string>();
		/// <summary>
		/// Ticks counted since a form was first handled. A form still open on the seventh tick
		/// after that, about 1.05 s at 150 ms, is closed.
		/// </summary>
		static Dictionary<Form, int> Late = new Dictionary<Form, int>();

		static void Start()
		{
			// Start waits on this until the thread has its control and a running timer, so ui is
			// set before Run calls Invoke.
			ManualResetEvent ready = new ManualResetEvent(false);
			Thread t = new Thread(delegate()
			{
				ui = new Control();
				// CreateControl gives ui a handle, which Invoke needs.
				ui.CreateControl();
				System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer();
				closer.Interval = 150;
				closer.Tick += delegate
				{
					// Copied first because closing a form changes Application.OpenForms during the
					// loop.
					List<Form> forms = new List<Form>();
					foreach (Form f in Application.OpenForms)
						forms.Add(f);
					foreach (Form f in forms)
					{
						// A window answered before its modal loop started is still open: close it.
						if (f.Modal && f.Visible && Opened.Contains(f.GetType().Name + f.GetHashCode()) && ++Late[f] > 6)
							f.Close();
						else if (f.Modal && f.Visible && !Opened.Contains(f.GetType().Name + f.GetHashCode()))
						{
							Late[f] = 0;
							Opened.Add(f.GetType().Name + f.GetHashCode());
							Opened.Add(f.GetType().Name);
							// The reminder is answered through its pbOk button rather than closed.
							if (f.GetType().Name == "CTrialDialog")
								((Button)f.Controls.Find("pbOk", true)[0]).PerformClick();
							else if (OnDialog == null || !OnDialog(f))
								f.Close();
						}
					}
				};
				closer.Start();
				ready.Set();
				Application.Run();
			});
			// Background, so the endless message loop does not keep the test process alive.
			t.IsBackground = true;
			// Windows Forms controls and dialogs expect an STA thread.
			t.SetApartmentState(ApartmentState.STA);
			t.Start();
			ready.WaitOne();
		}

		/// <summary>
		/// Runs the test body on the UI thread with a fresh control on a shown Form.
		/// </summary>
		static void Run(Action<IC, Control> body)
		{
			Exception error = null;
			// The lock lets only one caller start the UI thread.
			lock (Opened)
				if (ui == null)
					Start();
			// Invoke blocks until the body has run. Exceptions are caught inside, so the form is
			// closed and disposed even when the body fails.
			ui.Invoke(new MethodInvoker(delegate
			{
				Form form = new Form();
				try
				{
					// Per-test state is reset on the UI thread before the control is built.
					OnDialog = null;
					Opened.Clear();
					form.Size = new Size(600, 400);
					IC c = new IC();
					c.Dock = DockStyle.Fill;
					form.Controls.Add(c);
					form.Show();
					// The editor is a private field of the inner control; it gets focus and all
					// keys.
					Control ec = (Control)typeof(IC).GetField("m_EditControl", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(c);
					ec.Focus();
					// Lets the shown form lay out and paint before the body measures or draws.
					Pump(100);
					body(c, ec);
				}
				catch (Exception e)
				{
					error = e;
				}
				form.Close();
				form.Dispose();
			}));
			if (error != null)
				ExceptionDispatchInfo.Capture(error).Throw();
		}

		static void Pump(int ms)
		{
			// Keeps this thread's messages and timers, the dialog closer included, running for at
			// least ms milliseconds in 10 ms sleeps. It is needed because test bodies run on the
			// UI thread itself.
			DateTime end = DateTime.Now.AddMilliseconds(ms);
			do
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
			while (DateTime.Now < end);
		}

		/// <summary>
		/// A key as the message loop delivers it: PreProcessMessage (ProcessCmdKey,
		/// ProcessDialogKey), then the control's WndProc when that did not take it.
		/// </summary>
		static void Send(Control ec, int msg, int wParam)
		{
			// The message is made for the editor's own handle. Each Send then pumps 30 ms, so
			// Write(ec, "x+2") takes about 90 ms.
			Message m = Message.Create(ec.Handle, msg, (IntPtr)wParam, IntPtr.Zero);
			if (!ec.PreProcessMessage(ref m))
				typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ec, new object[] { m });
			Pump(30);
		}

		static void Press(Control ec, params Keys[] keys)
		{
			// Each key is sent and pumped on its own, so later keys see the state the earlier ones
			// left.
			foreach (Keys k in keys)
				Send(ec, 0x100, (int)k);
		}

		static void Write(Control ec, string text)
		{
			foreach (char ch in text)
				Send(ec, 0x102, ch);
		}

		static string Xml(IC c)
		{
			// pub_GetXML(true) wraps the content in a bare math element, which is stripped so
			// assertions compare only the inner markup.
			return c.pub_GetXML(true).Replace("<math>", "").Replace("</math>", "");
		}

		[Fact]
		public void C1_EmptyDocumentShowsCaret()
		{
			Run(delegate(IC c, Control ec)
			{
				// The caret rectangle must exist even in an empty document.
				Rectangle r = c.MC_CaretRectangle;
				Assert.True(r.Height > 10);
				bool seen = false;
				// The caret blinks: look for it over more than one blink period.
				for (int i = 0; i < 12 && !seen; i++)
				{
					using (Bitmap b = new Bitmap(ec.Width, ec.Height))
					{
						ec.DrawToBitmap(b, new Rectangle(0, 0, ec.Width, ec.Height));
						// Samples the pixel at r.X, r.Height/2 above r.Y, over up to 12 draws 100
						// ms apart (about 1.2 s).
						seen = b.GetPixel(r.X, r.Y - r.Height / 2).GetBrightness() < 0.3f;
					}
					Pump(100);
				}
				Assert.True(seen);
			});
		}

		[Fact]
		public void C2_TypingGivesTokens()
		{
			Run(delegate(IC c, Control ec)
			{
				Write(ec, "x+2");
				// Numeric entities by default (as the outer control asks); names on request.
				Assert.Equal("<mi>x</mi><mo>+</mo><mn>2</mn>", Xml(c));
				// Zero switches output to entity names, so the + comes back as &plus;.
				c.MC_EntityHandling_File = 0;
				Assert.Equal("<mi>x</mi><mo>&plus;</mo><mn>2</mn>", Xml(c));
			});
		}

		[Fact]
		public void C2_ArrowsMoveCaretBackspaceDeletes()
		{
			Run(delegate(IC c, Control ec)
			{
				Write(ec, "x+2");
				int x = c.MC_CaretRectangle.X;
				// Left puts the caret between + and 2; Backspace then removes the +.
				Press(ec, Keys.Left);
				Assert.True(c.MC_CaretRectangle.X < x);
				Press(ec, Keys.Back);
				Assert.Equal("<mi>x</mi><mn>2</mn>", Xml(c));
				x = c.MC_CaretRectangle.X;
				Press(ec, Keys.Right);
				Assert.True(c.MC_CaretRectangle.X > x);
			});
		}

		[Fact]
		public void C4_FractionThenTyping()
		{
			Run(delegate(IC c, Control ec)
			{
				c.pub_InsertFraction();
				Pump(50);
				Write(ec, "a");
				// Down moves from the numerator into the denominator; each slot is its own mrow.
				Press(ec, Keys.Down);
				Write(ec, "b");
				Assert.Equal("<mfrac><mrow><mi>a</mi></mrow><mrow><mi>b</mi></mrow></mfrac>", Xml(c));
			});
		}

		[Fact]
		public void C4_InsertIntoEmptySlot()
		{
			Run(delegate(IC c, Control ec)
			{
				// The structure takes the place of the empty slot, not a place beside it.
				c.pub_InsertFraction();
				Pump(50);
				Press(ec, Keys.Down);
				c.pub_InsertSqrt();
				Pump(50);
				Write(ec, "x");
				Assert.Equal("<mfrac><mrow /><mrow><msqrt><mrow><mi>x</mi></mrow></msqrt></mrow></mfrac>", Xml(c));
			});
		}

		[Fact]
		public void C2_NavigationAcrossStructures()
		{
			Run(delegate(IC c, Control ec)
			{
				// Right goes numerator, denominator, behind the fraction; Left comes back.
				c.pub_InsertFraction();
				Pump(50);
				Write(ec, "1");
				Press(ec, Keys.Right);
				Write(ec, "2");
				Press(ec, Keys.Right);
				Write(ec, "3");
				// Four Lefts from behind the 3 must land after the 1 in the numerator, so the 4
				// joins it as 14.
				Press(ec, Keys.Left, Keys.Left, Keys.Left, Keys.Left);
				Write(ec, "4");
				Assert.Equal("<mfrac><mrow><mn>14</mn></mrow><mrow><mn>2</mn></mrow></mfrac><mn>3</mn>", Xml(c));
				// A matrix is walked cell by cell, from one row into the next.
				c.MC_Enable_BuiltIn_SaveChangesDialog = false;
				c.pub_NewMathML(false);
				c.pub_InsertMatrix(2, 2);
				Pump(50);
				foreach (char d in "123")
				{
					Write(ec, d.ToString());
					Press(ec, Keys.Right);
				}
				Write(ec, "4");
				// Three Lefts from behind the 4 must end in front of the 3 in the second row, so
				// the 5 makes 53.
				Press(ec, Keys.Left, Keys.Left, Keys.Left);
				Write(ec, "5");
				Assert.Contains("<mtr><mtd><mn>1</mn></mtd><mtd><mn>2</mn></mtd></mtr><mtr><mtd><mn>53</mn></mtd><mtd><mn>4</mn></mtd></mtr>", Xml(c));
			});
		}

		[Fact]
		public void C14_UndoRedo()
		{
			Run(delegate(IC c, Control ec)
			{
				Write(ec, "ab");
				// One undo removes only the last character, so each typed character is its own
				// undo step.
				c.pub_Undo();
				Assert.Equal("<mi>a</mi>", Xml(c));
				Assert.True(c.pub_RedoActive());
				c.pub_Redo();
				Assert.Equal("<mi>a</mi><mi>b</mi>", Xml(c));
			});
		}

		[Fact]
		public void C14_UndoBound()
		{
			Run(delegate(IC c, Control ec)
			{
				// With two levels, four typed characters allow exactly two undos, leaving ab; the
				// loop stops at 10 if UndoActive never turns false.
				c.MC_MaxUndoLevel = 2;
				Write(ec, "abcd");
				int n = 0;
				for (; c.pub_UndoActive() && n < 10; n++)
					c.pub_Undo();
				Assert.Equal(2, n);
				Assert.Equal("<mi>a</mi><mi>b</mi>", Xml(c));
			});
		}

		[Fact]
		public void C15_CopyPasteDuplicatesSelection()
		{
			Run(delegate(IC c, Control ec)
			{
				Write(ec, "x+2");
				c.pub_SelectAll();
				c.pub_Copy();
				// End places the caret after the selection, so the paste appends a copy.
				Press(ec, Keys.End);
				c.pub_Paste();
				Assert.Equal("<mi>x</mi><mo>+</mo><mn>2</mn><mi>x</mi><mo>+</mo><mn>2</mn>", Xml(c));
			});
		}

		[Fact]
		public void C17_GetXMLReturnsDocument()
		{
			Run(delegate(IC c, Control ec)
			{
				// Entity names on, so &pi; must come back named.
				c.MC_EntityHandling_File = 0;
				string doc = "<msup><mi>e</mi><mrow><mi>i</mi><mi>&pi;</mi></mrow></msup>";
				Assert.True(c.pub_LoadXML("<math xmlns=\"http://www.w3.org/1998/Math/MathML\">" + doc + "</math>"));
				Assert.Equal(doc, Xml(c));
				Assert.Equal("<math xmlns=\"http://www.w3.org/1998/Math/MathML\">" + doc + "</math>", c.pub_GetXML(false));
			});
		}

		[Fact]
		public void C6_MatrixDialogInsertsChosenSize()
		{
			Run(delegate(IC c, Control ec)
			{
				OnDialog = delegate(Form f)
				{
					((Button)f.Controls.Find("pb31Matrix", true)[0]).PerformClick();
					((Button)f.Controls.Find("pbOK", true)[0]).PerformClick();
					return true;
				};
				c.pub_InsertMatrixDialog();
				Assert.Contains("DlgNewMatrix", Opened);
				// Splitting on a tag gives one more piece than it has occurrences: three rows and
				// three cells mean a three-by-one matrix from pb31Matrix.
				Assert.Equal(3, Xml(c).Split(new string[] { "<mtr>" }, StringSplitOptions.None).Length - 1);
				Assert.Equal(3, Xml(c).Split(new string[] { "<mtd>" }, StringSplitOptions.None).Length - 1);
			});
		}

		[Fact]
		public void C16_FractionDialogReadsAndSavesAttributes()
		{
			Run(delegate(IC c, Control ec)
			{
				c.pub_LoadXML("<math><mfrac linethickness=\"3\"><mi>a</mi><mi>b</mi></mfrac></math>");
				Pump(50);
				// Moves right, at most four times, until the fraction properties become active.
				for (int i = 0; i < 4 && !c.pub_Prop_Fraction_Active(); i++)
					Press(ec, Keys.Right);
				decimal shown = 0;
				OnDialog = delegate(Form f)
				{
					shown = ((NumericUpDown)f.Controls.Find("box_linethickness", true)[0]).Value;
					((CheckBox)f.Controls.Find("box_bevelled", true)[0]).Checked = true;
					((Button)f.Controls.Find("pbOk", true)[0]).PerformClick();
					return true;
				};
				c.pub_ShowPropertiesDialog();
				// The dialog shows the loaded thickness, and on Ok the bevelled attribute is added
				// after it.
				Assert.Equal(3, shown);
				Assert.StartsWith("<mfrac linethickness=\"3\" bevelled=\"true\">", Xml(c));
			});
		}

		[Theory]
		[InlineData("fraction", "CDlgProperties_Fraction")]
		[InlineData("matrix", "CDlgProperties_Matrix")]
		[InlineData("fenced", "CDlgProperties_Fenced")]
		[InlineData("action", "CDlgProperties_MAction")]
		[InlineData("style", "DlgStyle")]
		public void C16_PropertyDialogOpensOnItsSelection(string what, string dialog)
		{
			Run(delegate(IC c, Control ec)
			{
				switch (what)
				{
					case "fraction": c.pub_InsertFraction(); break;
					case "matrix": c.pub_InsertMatrix(2, 2); break;
					case "fenced": c.pub_InsertFenced(); break;
					case "action": c.pub_InsertAction(); break;
					// The typed x is selected, which is what makes the style properties active.
					case "style": Write(ec, "x"); c.pub_SelectAll(); break;
				}
				Pump(50);
				if (what == "style")
				{
					Assert.True(c.pub_Prop_Style_Active());
					c.pub_ShowStyleDialog();
				}
				else
				{
					// The caret behind the structure selects it.
					for (int i = 0; i < 8 && !(c.pub_Prop_Fraction_Active() || c.pub_Prop_Table_Active() || c.pub_Prop_Fenced_Active() || c.pub_Prop_Action_Active()); i++)
						Press(ec, Keys.Right);
					// Opens whichever properties dialog the structure by the caret calls for; its
					// type name is then found in Opened.
					c.pub_ShowPropertiesDialog();
				}
				Assert.Contains(dialog, Opened);
			});
		}

		static Bitmap Render(IC c, string mml, float size)
		{
			int baseline = 0;
			string error = "";
			// 24-bit colour at 96 dpi; the error text must stay empty.
			Bitmap b = c.RE_CreateBitmap("<math>" + mml + "</math>", size, false, false, Color.Black, Color.White, PixelFormat.Format24bppRgb, 96, ref baseline, ref error);
			Assert.Equal("", error);
			return b;
		}

		/// <summary>
		/// The runs of rows (or columns) that hold ink, as start and end pairs.
		/// </summary>
		internal static List<int[]> Bands(Bitmap b, bool rows)
		{
			// A line, a row or (with rows false) a column, holds ink when any pixel is under half
			// brightness. A line right after the last band extends it, otherwise it opens a new
			// band: ink on rows 3, 4, 5 and 9 gives [3,5] and [9,9].
			List<int[]> bands = new List<int[]>();
			int n = rows ? b.Height : b.Width, m = rows ? b.Width : b.Height;
			for (int i = 0; i < n; i++)
			{
				bool ink = false;
				for (int j = 0; j < m && !ink; j++)
					ink = (rows ? b.GetPixel(j, i) : b.GetPixel(i, j)).GetBrightness() < 0.5f;
				if (ink && bands.Count > 0 && bands[bands.Count - 1][1] == i - 1)
					bands[bands.Count - 1][1] = i;
				else if (ink)
					bands.Add(new int[] { i, i });
			}
			return bands;
		}

		[Fact]
		public void C24_CreateBitmapOnTrialPath()
		{
			Run(delegate(IC c, Control ec)
			{
				// Fraction: numerator, a thin bar, denominator, one above the other.
				List<int[]> rows = Bands(Render(c, "<mfrac><mi>a</mi><mi>b</mi></mfrac>", 24), true);
				Assert.Equal(3, rows.Count);
				// The middle band, the fraction bar, is under three pixels tall.
				Assert.True(rows[1][1] - rows[1][0] < 3);
				// Superscript: the 2 lies wholly above the bottom of the x.
				Bitmap sup = Render(c, "<msup><mi>x</mi><mn>2</mn></msup>", 24);
				List<int[]> cols = Bands(sup, false);
				Assert.Equal(2, cols.Count);
				// Both parts are cut at full height, split at the 2's first column, so their rows
				// share one coordinate space.
				List<int[]> x = Bands(sup.Clone(new Rectangle(0, 0, cols[1][0], sup.Height), sup.PixelFormat), true);
				List<int[]> two = Bands(sup.Clone(new Rectangle(cols[1][0], 0, sup.Width - cols[1][0], sup.Height), sup.PixelFormat), true);
				// The 2 must end more than 5 px above the bottom of the x and start above the top
				// of the x.
				Assert.True(two[0][1] < x[0][1] - 5 && two[0][0] < x[0][0]);
				// Radical: the sign and its bar over the x make one connected mark, taller than x.
				Bitmap root = Render(c, "<msqrt><mi>x</mi></msqrt>", 24);
				Assert.Single(Bands(root, false));
				// The root's ink must be more than 5 px taller than the x alone.
				Assert.True(Bands(root, true)[0][1] - Bands(root, true)[0][0] > x[0][1] - x[0][0] + 5);
				// A taller but shallower child after a deeper one keeps the deeper descent: the order
				// of the children leaves the height of the box unchanged.
				foreach (string box in new[] { "<msqrt>{0}</msqrt>", "<mphantom>{0}</mphantom>", "<mtable><mtr><mtd>{0}</mtd></mtr></mtable>" })
					Assert.Equal(Render(c, string.Format(box, "<mfrac><mi>a</mi><mi>b</mi></mfrac><msup><mi>x</mi><mfrac><mi>a</mi><mi>b</mi></mfrac></msup>"), 24).Height, Render(c, string.Format(box, "<msup><mi>x</mi><mfrac><mi>a</mi><mi>b</mi></mfrac></msup><mfrac><mi>a</mi><mi>b</mi></mfrac>"), 24).Height);
				// Matrix: two rows and two columns of entries.
				Bitmap m = Render(c, "<mtable><mtr><mtd><mn>1</mn></mtd><mtd><mn>2</mn></mtd></mtr><mtr><mtd><mn>3</mn></mtd><mtd><mn>4</mn></mtd></mtr></mtable>", 24);
				Assert.Equal(2, Bands(m, true).Count);
				Assert.Equal(2, Bands(m, false).Count);
				// No licence here: the trial reminder comes after 5 s.
				System.Windows.Forms.Timer trial = (System.Windows.Forms.Timer)typeof(IC).GetField("m_Timer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(c);
				// Waits while the interval is still 5000, up to 70 pumps of 100 ms (7 s);
				// afterwards the reminder has been seen and the interval is 120000.
				for (int i = 0; i < 70 && trial.Interval == 5000; i++)
					Pump(100);
				Assert.Contains("CTrialDialog", Opened);
				Assert.Equal(120000, trial.Interval);
			});
		}

		[Fact]
		public void C24_DrawIntoHostGraphics()
		{
			Run(delegate(IC c, Control ec)
			{
				string error = "";
				Rectangle rect = new Rectangle(40, 30, 100, 80);
				using (Bitmap b = new Bitmap(200, 150))
				{
					using (Graphics g = Graphics.FromImage(b))
					{
						g.Clear(Color.White);
						c.RE_Draw("<math><mfrac><mi>a</mi><mi>b</mi></mfrac></math>", g, rect, 24, false, false, Color.Black, Color.White, ref error);
					}
					List<int[]> rows = Bands(b, true), cols = Bands(b, false);
					Assert.Equal(3, rows.Count);
					// rect spans x 40 to 139 and y 30 to 109, so all three bands and every column
					// must fall within it.
					Assert.True(rows[0][0] >= rect.Top && rows[2][1] < rect.Bottom && cols[0][0] >= rect.Left && cols[cols.Count - 1][1] < rect.Right);
				}
			});
		}

		[Fact]
		public void C24_MeasureGrowsWithFontSize()
		{
			Run(delegate(IC c, Control ec)
			{
				Size last = Size.Empty;
				int lastBaseline = 0;
				using (Graphics g = ec.CreateGraphics())
				{
					foreach (float size in new float[] { 12, 24, 48 })
					{
						int baseline = 0;
						string error = "";
						Size s = c.RE_Measure("<math><mfrac><mi>a</mi><mi>b</mi></mfrac></math>", g, size, false, false, ref baseline, ref error);
						// Width, height and baseline must all grow strictly from 12 to 24 to 48;
						// the first step only needs them to be positive.
						Assert.True(s.Width > last.Width && s.Height > last.Height && baseline > lastBaseline, s + " " + baseline + error);
						last = s;
						lastBaseline = baseline;
					}
				}
			});
		}

		internal static int Ink(Bitmap b, Func<Color, bool> test)
		{
			// Counts the pixels for which test holds, scanning row by row.
			int n = 0;
			for (int y = 0; y < b.Height; y++)
				for (int x = 0; x < b.Width; x++)
					if (test(b.GetPixel(x, y)))
						n++;
			return n;
		}

		[Fact]
		public void C16_AttributesReadForRendering()
		{
			Run(delegate(IC c, Control ec)
			{
				Func<Color, bool> dark = delegate(Color p) { return p.GetBrightness() < 0.5f; };
				int plain = Ink(Render(c, "<mi>x</mi>", 24), dark);
				// Red ink must exceed half the plain dark count, bold must be over 1.25 times it,
				// and a 200% size over three times it.
				Assert.True(Ink(Render(c, "<mi mathcolor=\"#ff0000\">x</mi>", 24), delegate(Color p) { return p.R > 200 && p.G < 80; }) > plain / 2);
				Assert.True(Ink(Render(c, "<mi mathvariant=\"bold\">x</mi>", 24), dark) > plain * 5 / 4);
				Assert.True(Ink(Render(c, "<mstyle mathsize=\"200%\"><mi>x</mi></mstyle>", 24), dark) > plain * 3);
				// Zero thickness leaves no bar, so only the numerator and denominator bands
				// remain.
				Assert.Equal(2, Bands(Render(c, "<mfrac linethickness=\"0\"><mi>a</mi><mi>b</mi></mfrac>", 24), true).Count);
			});
		}

		/// <summary>
		/// Worked values for calcUnit(10, 96, value, 8): 1in is 96 px, 12pt is 12/72 of 96 = 16,
		/// 2em is 2 × 10 = 20, 1ex is half the em at 5, and 50% of the default 8 is 4.
		/// </summary>
		[Theory]
		[InlineData("1in", 96)]
		[InlineData("12pt", 16)]
		[InlineData("2em", 20)]
		[InlineData("1ex", 5)]
		[InlineData("50%", 4)]
		[InlineData("thickmathspace", 3)]
		[InlineData("wide", 8)]
		public void C16_LengthUnits(string value, int pixels)
		{
			// em height 10, 96 dpi, default 8.
			Assert.Equal(pixels, inner::AM.CAttributeManager.calcUnit(10, 96, value, 8));
		}

		[Fact]
		public void C11_EntityLookups()
		{
			// The entity manager is built over the installed font collection.
			inner::Garlanix.MathML.Entities.CMathMLEntityManager m = new inner::Garlanix.MathML.Entities.CMathMLEntityManager(new inner::Garlanix.MCoreLib.CFontLoader().InstallFontCollection());
			Assert.Equal("003B1", m.getEntity_ByEntityName("alpha").Unicode);
			Assert.Equal("alpha", m.getEntity_ByUnicode("x3B1").Name);
			string r = "";
			Assert.True(m.convertEntityNameToCode("<mi>&alpha;</mi><mo>&lt;</mo>", ref r));
			// Name to code turns &alpha; into a five-hex-digit reference and leaves &lt; as it is.
			Assert.Equal("<mi>&#x003B1;</mi><mo>&lt;</mo>", r);
			Assert.True(m.convertEntityCodeToName("<mo>&#8594;</mo><mo>&#x3C;</mo>", ref r));
			// Code to name maps decimal &#8594; to &rarr; but keeps &#x3C;.
			Assert.Equal("<mo>&rarr;</mo><mo>&#x3C;</mo>", r);
			Assert.True(m.convertBasicOperators("<mo>\u00D7</mo><mi>\u00D7</mi>", ref r));
			// Only the × inside mo becomes &times;; the one inside mi stays a character.
			Assert.Equal("<mo>&times;</mo><mi>\u00D7</mi>", r);
		}
	}
}
