using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using MathMLControl;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The outer control as a host uses it: on a shown Form, driven through its public MC_ members.
	/// </summary>
	[Collection("Forms")]
	public class ControlTests
	{
		internal static MathMLControl.MathMLControl Host(enum_Toolbar preset, out Form form)
		{
			TrialReminder.Answer();
			form = new Form();
			form.Width = 900;
			form.Height = 600;
			MathMLControl.MathMLControl control = new MathMLControl.MathMLControl();
			control.MC_Toolbar = preset;
			control.Dock = DockStyle.Fill;
			form.Controls.Add(control);
			form.Show();
			Application.DoEvents();
			return control;
		}

		// The toolbars shown lie inside their container in rows that follow each other, none
		// overlapping another or left without width.
		internal static bool Tiled(MathMLControl.MathMLControl c)
		{
			Control box = c.Controls.Cast<Control>().First(k => k.GetType().Name == "ToolBarContainer");
			Control[] bars = box.Controls.Cast<Control>().Where(k => k.Visible).ToArray();
			return bars.All(b => b.Width > 0 && b.Left >= 0 && b.Right <= box.Width && b.Bottom <= box.Height
				&& (b.Top == 0 || bars.Any(o => o.Bottom == b.Top)) && !bars.Any(o => o != b && o.Bounds.IntersectsWith(b.Bounds)))
				&& bars.Max(b => b.Bottom) == box.Height;
		}

		static Dictionary<string, bool> Visibility(string layout)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(layout);
			Dictionary<string, bool> vis = new Dictionary<string, bool>();
			foreach (XmlElement tb in doc.DocumentElement.ChildNodes)
				vis[tb.GetAttribute("name")] = bool.Parse(tb.GetAttribute("visible"));
			return vis;
		}

		[Theory]
		[InlineData(enum_Toolbar.complete, "")]
		[InlineData(enum_Toolbar.compact, "DoubleStruck GreekUpper GreekLower StretchyArrows")]
		[InlineData(enum_Toolbar.web, "File DoubleStruck")]
		public void C25_PresetShowsItsToolbars(enum_Toolbar preset, string hidden)
		{
			Form form;
			MathMLControl.MathMLControl control = Host(preset, out form);
			Dictionary<string, bool> vis = Visibility(control.MC_ToolBarRuntimeLayout_Save());
			form.Close();
			// A toolbar the preset leaves out is not in the layout at all.
			Assert.Equal(17 - (hidden.Length == 0 ? 0 : hidden.Split(' ').Length), vis.Count);
			foreach (KeyValuePair<string, bool> tb in vis)
				Assert.True(tb.Value && !(" " + hidden + " ").Contains(" " + tb.Key + " "), tb.Key);
		}

		[Fact]
		public void C25_NoneHidesTheToolbars()
		{
			Form formA, formB;
			// none from the start, and none chosen while the toolbars show: no toolbar is left.
			// Before that, compact turned complete shows every toolbar, tiled.
			MathMLControl.MathMLControl a = Host(enum_Toolbar.none, out formA);
			MathMLControl.MathMLControl b = Host(enum_Toolbar.compact, out formB);
			b.MC_Toolbar = enum_Toolbar.complete;
			bool tiled = Tiled(b);
			b.MC_Toolbar = enum_Toolbar.none;
			Application.DoEvents();
			bool[] shown = new[] { a, b }.Select(c => c.Controls.Cast<Control>().Any(k => k.GetType().Name == "ToolBarContainer")).ToArray();
			formA.Close();
			formB.Close();
			Assert.True(tiled);
			Assert.Equal(new[] { false, false }, shown);
		}

		[Fact]
		public void C26_RuntimeLayoutRoundTrip()
		{
			Form formA, formB;
			// The user hides the Arrows toolbar: the saved layout says so, a fresh control takes it.
			string layout = Host(enum_Toolbar.compact, out formA).MC_ToolBarRuntimeLayout_Save().Replace("name='Arrows' visible='true'", "name='Arrows' visible='false'");
			MathMLControl.MathMLControl b = Host(enum_Toolbar.compact, out formB);
			Assert.NotEqual(Visibility(layout), Visibility(b.MC_ToolBarRuntimeLayout_Save()));
			b.MC_ToolBarRuntimeLayout_Load(layout);
			Assert.Equal(Visibility(layout), Visibility(b.MC_ToolBarRuntimeLayout_Save()));
			formA.Close();
			formB.Close();
		}
	}
}
