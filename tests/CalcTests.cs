/*
 * Drives the Calc plotting program end to end. A MainForm is built, formulas are written as MathML
 * files into a temporary folder and plotted, and assertions read pixel colours back from the
 * picture box image. Mouse gestures go straight into the current OperationMode as down, move and
 * up events, and SetMode switches the drawing tool. Lower-level checks parse MathML strings with
 * ParseMathML, evaluate them with CalcMathML, and sample a curve with GetDrawInfo.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Calc;
using Xunit;

/// <summary>
/// The "Forms" collection is shared with ControlTests, so xUnit runs these form tests one after
/// another rather than in parallel.
/// </summary>
[Collection("Forms")]
public class CalcTests
{
	/// <summary>
	/// Runs before every test, but TrialReminder.Answer starts its watcher thread only once per
	/// process. Any modal reminder is then closed before it can block the form thread.
	/// </summary>
	public CalcTests() { Tests.TrialReminder.Answer(); }

	/// <summary>
	/// The checked pixels fit an origin at (300,200) with 20 pixels a unit. Under that reading, x=2
	/// gives y=4, which lands at pixel (340,120).
	/// </summary>
	const string Square = "<msup><mrow><mi>x</mi></mrow><mrow><mn>2</mn></mrow></msup>";
	/// <summary>
	/// The character references &amp;#x00028; and &amp;#x00029; are the opening and closing
	/// parentheses around x.
	/// </summary>
	const string Sin = "<mi>sin</mi><mrow><mo>&#x00028;</mo><mi>x</mi><mo>&#x00029;</mo></mrow>";
	/// <summary>
	/// The folder is created once, when the class is first used; CreateDirectory does not fail if
	/// it already exists. Files of the same name are overwritten by later tests.
	/// </summary>
	static readonly string Dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "calctests")).FullName;

	/// <summary>
	/// The body is wrapped in a math root in the MathML namespace, so the parser receives a
	/// complete document.
	/// </summary>
	static string Doc(string body) { return "<math xmlns=\"http://www.w3.org/1998/Math/MathML\">" + body + "</math>"; }

	/// <summary>
	/// Plot takes a file path, so each formula is first written to disk and its path is returned.
	/// </summary>
	static string Mml(string name, string body)
	{
		string path = Path.Combine(Dir, name);
		File.WriteAllText(path, Doc(body));
		return path;
	}

	/// <summary>
	/// ok starts false and is passed by ref. The tests expect it true after a valid evaluation and
	/// false after a division by zero.
	/// </summary>
	static double Eval(string body, double x, out bool ok)
	{
		MathML m = new MathML(Doc(body), false, null);
		m.ParseMathML();
		ok = false;
		return m.CalcMathML(x, ref ok);
	}

	/// <summary>
	/// Reads the bitmap behind the picture box, so the form need not be shown; the cast requires
	/// Image to be a Bitmap.
	/// </summary>
	static Color Pixel(MainForm f, int x, int y) { return ((Bitmap)f.pictureBox.Image).GetPixel(x, y); }

	static MouseEventArgs At(int x, int y) { return new MouseEventArgs(MouseButtons.Left, 1, x, y, 0); }

	/// <summary>
	/// Down and up at the same point with no move between them; each line drawer below takes two
	/// such clicks to make a line.
	/// </summary>
	static void Click(OperationMode mode, int x, int y) { mode.OnMouseDown(At(x, y)); mode.OnMouseUp(At(x, y)); }

	/// <summary>
	/// A solid blue 40x20 bitmap, so any blue pixel found later belongs to this picture.
	/// </summary>
	static string Picture()
	{
		string path = Path.Combine(Dir, "pic.png");
		using (Bitmap b = new Bitmap(40, 20)) { using (Graphics g = Graphics.FromImage(b)) g.Clear(Color.Blue); b.Save(path); }
		return path;
	}

	[Fact]
	public void K1_StartShowsControlAndGrid()
	{
		using (MainForm f = new MainForm())
		{
			Assert.Contains(f.mathMLControl, f.Controls.Cast<Control>());
			Assert.Equal(new Point(8, 368), f.pictureBox.Location);
			// Column x=300 carries the axis colour, and 20 pixels to the right lies a grid line.
			Assert.Equal(Color.Black.ToArgb(), Pixel(f, 300, 100).ToArgb());
			Assert.Equal(Color.Cyan.ToArgb(), Pixel(f, 320, 100).ToArgb());
		}
	}

	[Fact]
	public void K2_TemplateButtonInsertsIntoControlAndPlots()
	{
		using (MainForm f = new MainForm())
		{
			f.Show();
			Button[] buttons = f.Controls.OfType<Button>().ToArray();
			// Each of the first 33 buttons must name a template the factory knows, that is, one
			// giving non-empty MathML.
			Assert.All(buttons.Take(33), b => Assert.NotEqual("", new MathMLFactory().getMathML(b.Text)));
			buttons.First(b => b.Text == "SquareX").PerformClick();
			MathMLControl.CContent content = f.mathMLControl.MC_getContent();
			Assert.NotNull(content);
			Assert.Contains("msup", f.ControlMathML(content));
			buttons.First(b => b.Text == "Plot").PerformClick();
			Assert.Equal(Color.Red.ToArgb(), Pixel(f, 340, 120).ToArgb());
			buttons.First(b => b.Text == "Plus").PerformClick();
			Assert.Contains(">&#x0002B;</mo>", f.ControlMathML(f.mathMLControl.MC_getContent()));
		}
	}

	// A window message as the mouse or the keyboard sends it.
	static void Send(Control c, int msg, int w, int l) { typeof(Control).GetMethod("WndProc", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(c, new object[] { Message.Create(c.Handle, msg, (IntPtr)w, (IntPtr)l) }); }

	[Fact]
	public void C2_ClickIntoEditorTakesKeyboard()
	{
		using (MainForm f = new MainForm())
		{
			f.Show();
			Control ed = Tests.ControlJobsA.Editor(f.mathMLControl);
			// The user closes the XML view (F4), clicks Sin, then into the editor, and types x+1 there.
			Tests.ControlJobsA.Answer("DlgSourceView", d => d.Close(), () => Tests.ControlJobsA.Keys(f.mathMLControl, Keys.F4));
			// 0x201 and 0x202 are the Win32 left-button down and up messages. The lParam 10 << 16
			// | 20 packs y=10 into the high word and x=20 into the low word.
			foreach (Control c in new[] { f.Controls.OfType<Button>().First(b => b.Text == "Sin"), ed })
			{
				Send(c, 0x201, 1, 10 << 16 | 20);
				Send(c, 0x202, 0, 10 << 16 | 20);
			}
			Assert.True(ed.Focused, "the click gives the editor the keyboard");
			// 0x102 is WM_CHAR: the character goes in wParam and a repeat count of 1 in lParam.
			foreach (char ch in "x+1") Send(ed, 0x102, ch, 1);
			Assert.Contains("<mi>x</mi><mo>&#x0002B;</mo><mn selection=\"StartEnd\">1</mn>", f.ControlMathML(f.mathMLControl.MC_getContent()));
		}
	}

	[Fact]
	public void K3_K4_PlotFromFilesAndDeleteByIndex()
	{
		using (MainForm f = new MainForm())
		using (Timer t = new Timer { Interval = 300, Enabled = true })
		{
			bool shown = false;
			// A Windows Forms timer ticks on the UI thread, and the modal message box keeps
			// pumping messages. This lets the handler close the box while Plot is still waiting on
			// it.
			t.Tick += delegate { foreach (Form m in Application.OpenForms) if (m.GetType().Name == "MessageBoxForm") { shown = true; m.Close(); break; } };
			f.Plot(Mml("square.mml", Square), true);
			// sin without an argument is not computed: after its message it is not kept, and Calc goes on.
			f.Plot(Mml("sinonly.mml", "<mi>sin</mi>"), true);
			Assert.True(shown);
			f.SetMode(null);
			// A leading minus is read as subtraction from zero: −3+x passes (5, 2).
			f.Plot(Mml("minus.mml", "<mo>&#x02212;</mo><mn>3</mn><mo>&#x0002B;</mo><mi>x</mi>"), true);
			Assert.Equal(Color.Red.ToArgb(), Pixel(f, 400, 160).ToArgb());
			// The sin-only formula was not kept, so index 1 is the −3+x line and index 0 is still
			// the square.
			f.DeleteFormula(1);
			f.Plot(Mml("sin.mml", Sin), true);
			Assert.Equal(Color.Red.ToArgb(), Pixel(f, 340, 120).ToArgb());
			// At pixel 331, x = 31/20 = 1.55 and sin(1.55) ≈ 1, so the curve sits at y=180.
			Assert.Equal(Color.Red.ToArgb(), Pixel(f, 331, 180).ToArgb());
			f.DeleteFormula(0);
			// Deleting index 0 removes only the square; the sin curve, now at index 0, stays.
			Assert.NotEqual(Color.Red.ToArgb(), Pixel(f, 340, 120).ToArgb());
			Assert.Equal(Color.Red.ToArgb(), Pixel(f, 331, 180).ToArgb());
		}
	}

	[Fact]
	public void K5_UnitTypesRelabelAndRescale()
	{
		using (MainForm f = new MainForm())
		{
			f.Plot(Mml("sin.mml", Sin), true);
			f.settings[4].Value = 2;
			f.SetCoordinate();
			// With unit type 2, the peak sin(x)=1 moves to one unit, pixel 320, which fits a unit
			// of π/2. With type 3 it moves to two units, pixel 340, which fits π/4.
			Assert.Equal(Color.Red.ToArgb(), Pixel(f, 320, 180).ToArgb());
			f.settings[4].Value = 3;
			f.SetCoordinate();
			Assert.Equal(Color.Red.ToArgb(), Pixel(f, 340, 180).ToArgb());
		}
		CoordinateMode c = new CoordinateMode(1, 1, 20, 20, 2);
		c.GetCoordinate(600, 400, new PointF(300, 200));
		Assert.Contains("90°", c.getSVGDoc().OuterXml);
		c = new CoordinateMode(1, 1, 20, 20, 3);
		c.GetCoordinate(600, 400, new PointF(300, 200));
		Assert.Contains(">3π/4<", c.getSVGDoc().OuterXml);
	}

	[Fact]
	public void K6_K7_K8_PictureAddMoveResizeDelete()
	{
		using (MainForm f = new MainForm())
		{
			f.AddPicture(Picture());
			// The picture is placed at (0,0), so (5,5) lies inside its 40x20 area.
			Assert.Equal(Color.Blue.ToArgb(), Pixel(f, 5, 5).ToArgb());
			OperationMode m = f.operationMode;
			m.OnMouseDown(At(10, 10));
			m.OnMouseMove(At(110, 60));
			m.OnMouseUp(At(110, 60));
			f.ShowImage();
			// A drag from inside the picture by (100,50) moves it to (100,50). So (105,55) is now
			// blue and (5,5) is not.
			Assert.Equal(Color.Blue.ToArgb(), Pixel(f, 105, 55).ToArgb());
			Assert.NotEqual(Color.Blue.ToArgb(), Pixel(f, 5, 5).ToArgb());
			// (140,70) is the bottom-right corner of the moved picture. Dragging it by (20,20)
			// resizes the picture to 60x40, covering (155,85).
			m.OnMouseDown(At(140, 70));
			m.OnMouseMove(At(160, 90));
			m.OnMouseUp(At(160, 90));
			f.ShowImage();
			Assert.Equal(Color.Blue.ToArgb(), Pixel(f, 155, 85).ToArgb());
			Assert.True(m.DeleteObject());
			f.ShowImage();
			Assert.NotEqual(Color.Blue.ToArgb(), Pixel(f, 105, 55).ToArgb());
			// Once the picture is deleted nothing is selected, so a second DeleteObject returns
			// false.
			Assert.False(m.DeleteObject());
		}
	}

	[Fact]
	public void K9_K10_DrawLinesSelectDeleteAndExportSVG()
	{
		using (MainForm f = new MainForm())
		{
			f.Plot(Mml("square.mml", Square), true);
			f.AddPicture(Picture());
			// The 40x20 picture is resized at its bottom-right corner to 60x40.
			f.operationMode.OnMouseDown(At(40, 20));
			f.operationMode.OnMouseMove(At(60, 40));
			f.operationMode.OnMouseUp(At(60, 40));
			f.SetMode(new HorizonLineDrawer());
			Click(f.operationMode, 400, 300);
			f.operationMode.OnMouseMove(At(500, 330));
			Click(f.operationMode, 550, 320);
			f.SetMode(new PerpendicularLineDrawer());
			Click(f.operationMode, 100, 300);
			Click(f.operationMode, 130, 350);
			f.SetMode(new FreeLineDrawer());
			Click(f.operationMode, 10, 390);
			Click(f.operationMode, 30, 370);
			f.SetMode(null);
			f.ShowImage();
			// The horizontal line keeps the y of its first click, 300, even though the second
			// click was at 320.
			Assert.Equal(Color.Black.ToArgb(), Pixel(f, 500, 300).ToArgb());
			f.operationMode.OnMouseDown(At(500, 300));
			f.operationMode.OnMouseMove(At(500, 340));
			f.operationMode.OnMouseUp(At(500, 340));
			f.ShowImage();
			Assert.Equal(Color.Black.ToArgb(), Pixel(f, 500, 340).ToArgb());
			// A click on the perpendicular line selects it, so the next DeleteObject removes it
			// and no perpendicular group is exported.
			Click(f.operationMode, 100, 320);
			Assert.True(f.operationMode.DeleteObject());
			string svg = Path.Combine(Dir, "out.svg");
			f.ExportSVG(svg);
			XNamespace n = "http://www.w3.org/2000/svg";
			XElement[] groups = XDocument.Load(svg).Root.Elements(n + "g").ToArray();
			Assert.Equal(new[] { "coordinate", "mathml", "imageinfo", "horizontalline", "freeline" }, groups.Select(g => g.Element(n + "defs").Element(n + "type").Value));
			// The axes and their arrowheads are drawn too: an SVG line without a stroke is invisible.
			Assert.All(groups[0].Elements(n + "line"), l => Assert.Contains("stroke:", (string)l.Attribute("style")));
			Assert.Contains(" 340,120 ", groups[1].Element(n + "polyline").Attribute("points").Value);
			Assert.Equal(new[] { "60", "40" }, new[] { "width", "height" }.Select(a => groups[2].Element(n + "image").Attribute(a).Value));
			// The drag from (500,300) to (500,340) moved the horizontal line down, so its end y is
			// 340.
			Assert.Equal("340", groups[3].Element(n + "line").Attribute("y2").Value);
			Assert.Empty(XDocument.Load(svg).Root.Elements(n + "polyline"));
		}
	}

	[Fact]
	public void CalcMathML_PrecedenceDivisionByZeroAndUnitScale()
	{
		bool ok;
		// Precedence: 1+2×3 = 7. Subtraction runs left to right, so 8−3−2 = 3. Powers also group
		// left to right: 2^3^2 = (2^3)^2 = 64.
		Assert.Equal(7, Eval("<mn>1</mn><mo>&#x0002B;</mo><mn>2</mn><mo>&#x000D7;</mo><mn>3</mn>", 0, out ok));
		Assert.Equal(3, Eval("<mn>8</mn><mo>&#x02212;</mo><mn>3</mn><mo>&#x02212;</mo><mn>2</mn>", 0, out ok));
		Assert.Equal(64, Eval("<mn>2</mn><mo>^</mo><mn>3</mn><mo>^</mo><mn>2</mn>", 0, out ok));
		// At x=3, the power binds before the implicit product: 1 + 2·9 = 19.
		Assert.Equal(19, Eval("<mn>1</mn><mo>&#x0002B;</mo><mn>2</mn><mi>x</mi><mo>^</mo><mn>2</mn>", 3, out ok));
		Assert.Equal(1.5, Eval("<mn>1</mn><mo>&#x0002B;</mo><mfrac><mrow><mn>1</mn></mrow><mrow><mi>x</mi></mrow></mfrac>", 2, out ok));
		Assert.True(ok);
		Eval("<mn>1</mn><mo>&#x0002F;</mo><mi>x</mi>", 0, out ok);
		Assert.False(ok);
		Eval("<mfrac><mrow><mn>1</mn></mrow><mrow><mi>x</mi><mo>&#x02212;</mo><mn>1</mn></mrow></mfrac>", 1, out ok);
		Assert.False(ok);
		// Plain token children of mfrac and msup, a function before a plain x, and bars around x
		// (the second holding the caret, as the editor writes it).
		Assert.Equal(10.5, Eval("<mfrac><mi>x</mi><mn>2</mn></mfrac><mo>&#x0002B;</mo><msup><mi>x</mi><mn>2</mn></msup>", 3, out ok));
		Assert.True(ok);
		Assert.Equal(System.Math.Sin(2), Eval("<mi>sin</mi><mi>x</mi>", 2, out ok));
		Assert.Equal(5, Eval("<mn>3</mn><mo>&#x0002B;</mo><mo>&verbar;</mo><mi>x</mi><mo selection=\"StartEnd\">&verbar;</mo>", -2, out ok));

		MathML m = new MathML(Doc(Sin), false, null);
		m.ParseMathML();
		foreach (double scale in new[] { 1, System.Math.PI / 2, System.Math.PI / 4 })
		{
			Queue p = new Queue(), d = new Queue(), v = new Queue();
			m.GetDrawInfo(600, 400, new PointF(300, 200), 1, scale, 20, 20, ref p, ref d, ref v);
			// 601 points for a width of 600, one for each pixel column including both edges.
			Assert.Equal(601, p.Count);
			PointF at20 = (PointF)p.ToArray()[320];
			// Column 320 lies 20 pixels, one unit, right of the origin. There scale gives the x
			// value, so y = 200 − 20·sin(scale).
			Assert.Equal(200 - 20 * System.Math.Sin(scale), at20.Y, 3);
		}
	}
}
