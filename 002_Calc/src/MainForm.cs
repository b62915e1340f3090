/*
 * Builds the calculator window and routes its actions to the current operation mode, which works
 * on the shared image, formula and shape holders. A formula comes from the editor through
 * ControlMathML, or from a .mml file, and Plot makes it a MathML object that the mode adds. Redraw
 * then hands the mode a bitmap array sized to formulaCount, and ShowImage draws the formula
 * pictures onto the mode's image in the picture box. SetMode swaps between selecting and line
 * drawing while the holders, base point and graph image carry over.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using MathMLControl;

namespace Calc
{
	/// <summary>
	/// The calculator window: formula editor and template buttons on top, the graph at (8,368).
	/// </summary>
	public class MainForm : Form
	{
		internal MathMLControl.MathMLControl mathMLControl = new MathMLControl.MathMLControl();
		internal PictureBox pictureBox = new PictureBox();
		internal OperationMode operationMode;
		internal MathMLHolder mathMLHolder = new MathMLHolder();
		internal ImageHolder imageHolder;
		internal ShapeHolder shapeHolder = new ShapeHolder();
		/// <summary>
		/// Entries 0 to 4 are the coordinate settings SetCoordinate reads in order; entry 5 picks
		/// the formula that Delete formula removes.
		/// </summary>
		internal NumericUpDown[] settings = new NumericUpDown[6];
		private PointF basePoint = new PointF(300, 200);
		private Bitmap[] bitmapArray = new Bitmap[0];
		/// <summary>
		/// bitmapNumber is set by the mode through ref in Redraw and bounds the drawing loop in
		/// ShowImage; formulaCount rises with each plotted formula and falls with each deletion
		/// below it.
		/// </summary>
		private int bitmapNumber, formulaCount;
		private Point lastMove;

		public MainForm()
		{
			Text = "Calc";
			ClientSize = new Size(1000, 776);
			mathMLControl.SetBounds(8, 8, 984, 230);
			pictureBox.SetBounds(8, 368, 600, 400);
			pictureBox.BackColor = Color.White;
			Controls.Add(mathMLControl);
			Controls.Add(pictureBox);
			// Seventeen buttons per row at a 58-pixel pitch: index 17, Log, starts the second row
			// at (8, 270).
			string[] tags = {"Sin","Sinh","ArcSin","x","SquareX","InverseX","Par","Brace","Overbar","Brack","Cos","Cosh","ArcCos","Tan","Tanh","ArcTan","E^x","Log","Log10","Plus","Minus","Times","Divide","0","1","2","3","4","5","6","7","8","9"};
			MathMLFactory factory = new MathMLFactory();
			for(int i = 0; i < tags.Length; i++){
				// A fresh variable per pass, so each delegate inserts its own template; capturing
				// i instead would leave every button reading it as 33 after the loop, past the end
				// of tags.
				string tag = tags[i];
				AddButton(tag, 8 + i % 17 * 58, 244 + i / 17 * 26, 56, delegate { mathMLControl.MC_insert_MathML(factory.getMathML(tag), false); });
			}
			AddButton("Plot", 8, 300, 70, delegate { CContent content = mathMLControl.MC_getContent(); if(content != null) Plot(ControlMathML(content), false); });
			AddButton("Plot .mml", 80, 300, 70, delegate { string f = AskFile(new OpenFileDialog(), "MathML|*.mml;*.xml"); if(f != null) Plot(f, true); });
			// The delegate reads settings[5] only when clicked, so the box may be created on the
			// next line.
			AddButton("Delete formula", 152, 300, 100, delegate { DeleteFormula((int)settings[5].Value); });
			settings[5] = AddNumber(254, 301, 0, 0);
			AddButton("Add picture", 304, 300, 80, delegate { string f = AskFile(new OpenFileDialog(), "Images|*.bmp;*.jpg;*.png;*.gif"); if(f != null) AddPicture(f); });
			AddButton("Delete selected", 386, 300, 100, delegate { operationMode.DeleteObject(); ShowImage(); });
			AddButton("Export SVG", 488, 300, 80, delegate { string f = AskFile(new SaveFileDialog(), "SVG|*.svg"); if(f != null) ExportSVG(f); });
			AddButton("Select", 8, 330, 70, delegate { SetMode(null); });
			AddButton("Free line", 80, 330, 90, delegate { SetMode(new FreeLineDrawer()); });
			AddButton("Horizontal line", 172, 330, 100, delegate { SetMode(new HorizonLineDrawer()); });
			AddButton("Perpendicular line", 274, 330, 120, delegate { SetMode(new PerpendicularLineDrawer()); });
			string[] names = {"x draw distance", "y draw distance", "pixel per x unit", "pixel per y unit", "unit type 1 num, 2 deg, 3 pi"};
			int[] values = {1, 1, 20, 20, 1};
			for(int i = 0; i < 5; i++){
				Label label = new Label();
				label.SetBounds(616, 368 + i * 48, 184, 18);
				label.Text = names[i];
				Controls.Add(label);
				// The unit type box allows 1 to 3 and the others 1 to 200; the defaults must lie
				// in range, since NumericUpDown rejects a Value outside Minimum and Maximum.
				settings[i] = AddNumber(616, 386 + i * 48, values[i], i == 4 ? 3 : 200);
			}
			AddButton("Set coordinate", 616, 610, 120, delegate { SetCoordinate(); });

			imageHolder = new ImageHolder(this);
			operationMode = new SelectMode(imageHolder, mathMLHolder, shapeHolder, basePoint, 600, 400, mathMLHolder.getCordinate(600, 400, basePoint));
			pictureBox.MouseDown += delegate(object sender, MouseEventArgs e) { operationMode.OnMouseDown(e); ShowImage(); };
			// DrawMode moves the cursor itself; a move to where it already is would echo back without end.
			pictureBox.MouseMove += delegate(object sender, MouseEventArgs e) { if(e.Location == lastMove) return; lastMove = e.Location; operationMode.OnMouseMove(e); ShowImage(); };
			pictureBox.MouseUp += delegate(object sender, MouseEventArgs e) { operationMode.OnMouseUp(e); ShowImage(); };
			Redraw();
		}

		private void AddButton(string text, int x, int y, int width, EventHandler click)
		{
			Button button = new Button();
			button.SetBounds(x, y, width, 24);
			button.Text = text;
			button.Click += click;
			Controls.Add(button);
		}

		private NumericUpDown AddNumber(int x, int y, int value, int max)
		{
			NumericUpDown number = new NumericUpDown();
			number.SetBounds(x, y, 48, 22);
			// A positive max gives the range 1 to max; zero gives 0 to 999, as for the formula
			// index.
			number.Minimum = max > 0 ? 1 : 0;
			number.Maximum = max > 0 ? max : 999;
			number.Value = value;
			Controls.Add(number);
			return number;
		}

		private string AskFile(FileDialog dialog, string filter)
		{
			dialog.Filter = filter;
			// Null means the dialog was cancelled, and every caller then does nothing.
			return dialog.ShowDialog(this) == DialogResult.OK ? dialog.FileName : null;
		}

		/// <summary>
		/// The editor's MathML with the operators and every non-ASCII character as numeric
		/// entities, the form CalcMathML reads. The editor names the four operators it computes.
		/// </summary>
		internal string ControlMathML(CContent content)
		{
			// The four named operator entities become characters first, so the pattern below
			// writes them as numeric entities too.
			string xml = content.XmlDocument.OuterXml.Replace("&plus;", "+").Replace("&minus;", "\u2212").Replace("&times;", "\u00D7").Replace("&sol;", "/");
			// Matches the text of an mo element or any single non-ASCII character, and writes each
			// character as a five-digit hex entity: the text + of an mo becomes &#x0002B;, and
			// U+00D7 anywhere becomes &#x000D7;.
			return Regex.Replace(xml, @"(?<=<mo[^>]*>)[^<&]+(?=</mo>)|[^\x00-\x7F]", delegate(Match m) {
				string s = "";
				foreach(char c in m.Value) s += "&#x" + ((int)c).ToString("X5") + ";";
				return s;
			});
		}

		/// <summary>
		/// Plots MathML text, or the .mml file it names, with the control's picture of it.
		/// </summary>
		internal void Plot(string value, bool isFileName)
		{
			Bitmap picture = null;
			int baseline = 0;
			try{
				// A picture that cannot be made is skipped, leaving picture null; the formula is
				// still parsed and added.
				picture = mathMLControl.RE_CreateBitmap(isFileName ? File.ReadAllText(value) : value, 12, false, false, Color.Black, Color.White, 96, ref baseline);
			}catch{}
			try{
				MathML mathML = new MathML(value, isFileName, picture);
				mathML.ParseMathML();
				operationMode.AddMathML(mathML);
				// Counted only after AddMathML, so a failure in building or parsing the formula
				// leaves formulaCount as it was.
				formulaCount++;
				// A formula that cannot be computed is dropped again before its message.
				try{ Redraw(); }catch{ DeleteFormula(formulaCount - 1); throw; }
			}catch(Exception ex){
				MessageBox.Show(this, ex.Message, "Calc");
			}
		}

		internal void DeleteFormula(int index)
		{
			operationMode.DeleteMathML(index);
			// An index past the plotted formulas keeps the count: with 2 formulas, index 5 leaves
			// it at 2.
			if(index < formulaCount) formulaCount--;
			Redraw();
		}

		internal void SetCoordinate()
		{
			operationMode.SetCoordinate(new CoordinateMode((int)settings[0].Value, (int)settings[1].Value, (int)settings[2].Value, (int)settings[3].Value, (int)settings[4].Value));
			Redraw();
		}

		internal void AddPicture(string fileName)
		{
			Bitmap bitmap = new Bitmap(fileName);
			operationMode.AddImage(new ImageInfo(new Point(0, 0), bitmap, bitmap.Width, bitmap.Height));
			Redraw();
		}

		/// <summary>
		/// Null selects objects; a line drawer draws lines of its kind.
		/// </summary>
		internal void SetMode(ShapeDrawer drawer)
		{
			// The new mode starts from the old mode's graph image; only ShowImage runs here, not
			// Redraw.
			Image graph = operationMode.GetGraphImage();
			if(drawer == null){
				operationMode = new SelectMode(imageHolder, mathMLHolder, shapeHolder, basePoint, 600, 400, graph);
			}else{
				operationMode = new DrawMode(imageHolder, mathMLHolder, shapeHolder, basePoint, 600, 400, graph, this);
				operationMode.SetCurrentShape(drawer);
			}
			ShowImage();
		}

		/// <summary>
		/// The picture paths in the SVG are relative to its folder, so it is written from there.
		/// </summary>
		internal void ExportSVG(string fileName)
		{
			// The current directory stays in that folder afterwards, so later relative paths
			// resolve there.
			Directory.SetCurrentDirectory(Path.GetDirectoryName(Path.GetFullPath(fileName)));
			operationMode.ExportSVGFile(Path.GetFileName(fileName));
		}

		internal void Redraw()
		{
			// A new array sized to formulaCount each time; the mode may replace it and
			// bitmapNumber through ref.
			bitmapArray = new Bitmap[formulaCount];
			operationMode.SetGraphImage(600, 400, basePoint, 1, ref bitmapArray, ref bitmapNumber);
			ShowImage();
		}

		/// <summary>
		/// Shows the mode's image with each formula's picture at its place.
		/// </summary>
		internal void ShowImage()
		{
			Image image = operationMode.GetDrawImage();
			Point[] positions = new Point[bitmapNumber];
			mathMLHolder.getEquationImage(ref bitmapArray, ref positions, ref bitmapNumber);
			Graphics g = Graphics.FromImage(image);
			for(int i = 0; i < bitmapNumber; i++){
				if(bitmapArray[i] != null) g.DrawImageUnscaled(bitmapArray[i], positions[i]);
			}
			g.Dispose();
			// The old image is disposed only after the box shows the new one, so the box never
			// holds a disposed image.
			Image old = pictureBox.Image;
			pictureBox.Image = image;
			if(old != null) old.Dispose();
		}
	}
}
