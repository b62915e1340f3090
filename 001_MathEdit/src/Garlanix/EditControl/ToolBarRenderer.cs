/*
 * Holds the colours, brushes, pens and check icon that RichMenuItem paints with. The constructor
 * loads the check icon from an embedded resource, closes the stream in every case and leaves the
 * icon null if the resource is absent or unreadable, then calls Init. Init derives the hover,
 * pressed and checked fills from the highlight colour and builds pens and brushes from the colours
 * stored at construction, so calling it again rebuilds them from those same colours.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using Garlanix.MCoreLib;
using System.IO;
using System.Reflection;
using System.Windows.Forms;


namespace Garlanix.EditControl
{
	internal class ToolBarRenderer
	{
		private Icon   m_CheckIcon = null;
		private Color  m_HightLightColor = SystemColors.Highlight;
		private Color  m_Toolbar_BackColor = SystemColors.Control;
		private Color  m_Toolbar_BackColor_Light = SystemColors.ControlLight;
		private Color  m_Toolbar_BackColor_LightLight = SystemColors.ControlLightLight;
		private Brush  m_Toolbar_BackBrush_Dark;
		private Color  m_Toolbar_BackColor_Dark = SystemColors.ControlDark;
		private Color  m_Toolbar_BackColor_DarkDark = SystemColors.ControlDarkDark;
		private Brush  m_Button_BackBrush = null;
		private Brush  m_Button_BackBrush_Hover = null;
		private Brush  m_Button_BackBrush_MouseDown = null;
		private Brush  m_Button_BackBrush_Checked = null;
		private Pen    m_Button_BorderPen = null;
		private Brush  m_Menu_BackBrush_Checked = null;
		private Pen    m_Toolbar_Pen;
		private Pen    m_Toolbar_Pen_Light;
		private Pen    m_Toolbar_Pen_LightLight;
		private Pen    m_Toolbar_Pen_Dark;
		private Pen    m_Toolbar_Pen_DarkDark;

		public ToolBarRenderer()
		{
			Stream iostr = null;
			try
			{
				iostr = Assembly.GetExecutingAssembly().GetManifestResourceStream("Garlanix.ToolbarLib.Check.ico");
				if(null!=iostr)
				{
					m_CheckIcon = new Icon(iostr);
				}
			}catch{}
			finally
			{
				if( null!=iostr )
				{
					iostr.Close();
				}
			}
			// Init must run before any brush or pen getter is used, or they return null.
			Init();
		}

		public void Init()
		{
			Color col_btn_mousehover = m_HightLightColor;
			Color col_btn_mousedown = m_HightLightColor;
			Color col_btn_checked = m_HightLightColor;
			
			int a = col_btn_mousehover.A;
			int r = col_btn_mousehover.R;
			int g = col_btn_mousehover.G;
			int b = col_btn_mousehover.B;

			// Each channel c becomes 255 - (255-c)*2/N, moving it toward white: for a channel of
			// 0, N = 6 gives 170 for hover, N = 4 gives 128 for mouse down and N = 22 gives 232
			// for checked, so pressed is darkest and checked nearly white.
			col_btn_mousehover = Color.FromArgb(255-(255-r)*2/6,255-(255-g)*2/6,255-(255-b)*2/6);
			col_btn_mousedown = Color.FromArgb(255-(255-r)*2/4,255-(255-g)*2/4,255-(255-b)*2/4);
			col_btn_checked = Color.FromArgb(255-(255-r)*2/22,255-(255-g)*2/22,255-(255-b)*2/22);

			// An alpha of 25 out of 255 makes the checked menu fill a faint tint of the highlight
			// over what lies beneath.
			m_Menu_BackBrush_Checked = new SolidBrush(Color.FromArgb(25,m_HightLightColor));
			m_Button_BackBrush_Hover = new SolidBrush(col_btn_mousehover);
			m_Button_BackBrush_MouseDown = new SolidBrush(col_btn_mousedown);
			m_Button_BackBrush_Checked = new SolidBrush(col_btn_checked);
			m_Button_BorderPen = new Pen(m_HightLightColor);

			m_Toolbar_Pen = new Pen(m_Toolbar_BackColor);
			m_Toolbar_Pen_Dark= new Pen(m_Toolbar_BackColor_Dark);
			m_Toolbar_BackBrush_Dark = new SolidBrush(m_Toolbar_BackColor_Dark);
			m_Toolbar_Pen_DarkDark = new Pen(m_Toolbar_BackColor_DarkDark);
			m_Toolbar_Pen_Light= new Pen(m_Toolbar_BackColor_Light);
			m_Toolbar_Pen_LightLight = new Pen(m_Toolbar_BackColor_LightLight);
		}

		/// <summary>
		/// Null when the resource could not be loaded; DrawCheckmark then falls back to the system
		/// checkmark glyph.
		/// </summary>
		protected internal Icon CeckIcon
		{
			get
			{
				return m_CheckIcon;
			}
		}

		protected internal Brush Menu_BackBrush_Checked
		{
			get
			{
				return m_Menu_BackBrush_Checked;
			}
		}
		
		protected internal Brush Button_BackBrush_Hover
		{
			get
			{
				return m_Button_BackBrush_Hover;
			}
		}

		protected internal Pen Button_BorderPen
		{
			get
			{
				return m_Button_BorderPen;
			}
		}

		public Color BackColor_Light
		{
			get
			{
				return m_Toolbar_BackColor_Light;
			}
		}

		public Color BackColor_LightLight
		{
			get
			{
				return m_Toolbar_BackColor_LightLight;
			}
		}
	}
}
