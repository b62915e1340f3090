/*
 * Holds the colors, pens and brushes used to paint toolbar buttons and menus, all derived from one
 * background color and one highlight color. Setting BackColor fills four shaded variants and their
 * pens. Setting HightLightColor derives three lighter tints as button brushes, plus a faint menu
 * brush and a border pen. Both constructors load an embedded check icon and then call Init, which
 * rebuilds the derived brushes and pens from the stored colors, so painting code reads ready-made
 * objects through the getters. Each color setter replaces its pen or brush with a new object
 * rather than changing the old one.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Garlanix.ToolbarLib
{
    internal class ToolBarRenderer
    {
        /// <summary>
        /// Stays null when the embedded icon resource is missing or cannot be read.
        /// </summary>
        private System.Drawing.Icon m_CheckIcon = null;
        /// <summary>
        /// Source of the button tints; the system highlight is used until a constructor or the
        /// setter replaces it.
        /// </summary>
        private Color m_HightLightColor = SystemColors.Highlight;
        private Color m_Toolbar_BackColor = SystemColors.Control;
        private Color m_Toolbar_BackColor_Light = SystemColors.ControlLight;
        private Color m_Toolbar_BackColor_LightLight = SystemColors.ControlLightLight;
        private Color m_Toolbar_BackColor_Dark = SystemColors.ControlDark;
        private Color m_Toolbar_BackColor_DarkDark = SystemColors.ControlDarkDark;

        private Brush m_Button_BackBrush = null;
        private Brush m_Button_BackBrush_Hover = null;
        private Brush m_Button_BackBrush_MouseDown = null;
        private Brush m_Button_BackBrush_Checked = null;
        private Brush m_Toolbar_BackBrush_Dark;
        private Pen m_Button_BorderPen = null;
        private Pen m_Toolbar_Pen;
        private Pen m_Toolbar_Pen_Light;
        private Pen m_Toolbar_Pen_LightLight;
        private Pen m_Toolbar_Pen_Dark;
        private Pen m_Toolbar_Pen_DarkDark;

        private Brush m_Menu_BackBrush_Checked = null;

        public void Init()
        {
            Color hlDark = m_HightLightColor;
            Color hlDarkDark = m_HightLightColor;
            Color hlLight = m_HightLightColor;

            int r = (int)hlDark.R;
            int g = (int)hlDark.G;
            int b = (int)hlDark.B;

            // Each channel moves toward 255 by taking 255 - (255 - c) * 2 / d with integer
            // division, so it keeps 2/d of its distance from white. For a channel of 0, d = 6
            // gives 170 (hover), d = 4 gives 128 (mouse down) and d = 22 gives 232 (checked). A
            // channel of 255 stays 255. No alpha is passed, so the tints are opaque.
            hlDark = Color.FromArgb(255 - (255 - r) * 2 / 6, 255 - (255 - g) * 2 / 6, 255 - (255 - b) * 2 / 6);
            hlDarkDark = Color.FromArgb(255 - (255 - r) * 2 / 4, 255 - (255 - g) * 2 / 4, 255 - (255 - b) * 2 / 4);
            hlLight = Color.FromArgb(255 - (255 - r) * 2 / 22, 255 - (255 - g) * 2 / 22, 255 - (255 - b) * 2 / 22);

            // Alpha 25 of 255 paints the highlight at about a tenth of its strength over whatever
            // lies beneath.
            m_Menu_BackBrush_Checked = new SolidBrush(Color.FromArgb(25, m_HightLightColor));
            m_Button_BackBrush_Hover = new SolidBrush(hlDark);
            m_Button_BackBrush_MouseDown = new SolidBrush(hlDarkDark);
            m_Button_BackBrush_Checked = new SolidBrush(hlLight);

            m_Button_BorderPen = new Pen(m_HightLightColor);

            // Pens are built from the fields as they stand, so colors a constructor already set
            // through BackColor are kept rather than reset to system defaults.
            m_Toolbar_Pen = new Pen(m_Toolbar_BackColor);
            m_Toolbar_Pen_Dark = new Pen(m_Toolbar_BackColor_Dark);
            m_Toolbar_BackBrush_Dark = new SolidBrush(m_Toolbar_BackColor_Dark);
            m_Toolbar_Pen_DarkDark = new Pen(m_Toolbar_BackColor_DarkDark);
            m_Toolbar_Pen_Light = new Pen(m_Toolbar_BackColor_Light);
            m_Toolbar_Pen_LightLight = new Pen(m_Toolbar_BackColor_LightLight);
        }
        /// <summary>
        /// Returns null when the constructor could not load the icon.
        /// </summary>
        protected internal System.Drawing.Icon CeckIcon
        {
            get { return m_CheckIcon; }
        }

        public System.Drawing.Color HightLightColor
        {
            get 
            {
                return m_HightLightColor;
            }

            set
            {
                m_HightLightColor = value;

                // Same derivation as Init, repeated here so a later change of highlight takes
                // effect at once without calling Init.
                Color hlDark = m_HightLightColor;
                Color hlDarkDark = m_HightLightColor;
                Color hlLight = m_HightLightColor;

                int r = (int)hlDark.R;
                int g = (int)hlDark.G;
                int b = (int)hlDark.B;

                hlDark = Color.FromArgb(255 - (255 - r) * 2 / 6, 255 - (255 - g) * 2 / 6, 255 - (255 - b) * 2 / 6);
                hlDarkDark = Color.FromArgb(255 - (255 - r) * 2 / 4, 255 - (255 - g) * 2 / 4, 255 - (255 - b) * 2 / 4);
                hlLight = Color.FromArgb(255 - (255 - r) * 2 / 22, 255 - (255 - g) * 2 / 22, 255 - (255 - b) * 2 / 22);

                m_Menu_BackBrush_Checked = new SolidBrush(Color.FromArgb(25, m_HightLightColor));
                m_Button_BackBrush_Hover = new SolidBrush(hlDark);
                m_Button_BackBrush_MouseDown = new SolidBrush(hlDarkDark);
                m_Button_BackBrush_Checked = new SolidBrush(hlLight);

                m_Button_BorderPen = new Pen(value);
            }
        }

        public System.Drawing.Color BackColor
        {
            get
            {
                return m_Toolbar_BackColor;
            }

            set
            {
                m_Toolbar_BackColor = value;

                m_Toolbar_Pen = new Pen(value);

                // System.Drawing.Color equality also compares known-color identity, so only the
                // system color itself takes this branch, not a color built from the same ARGB
                // value.
                if(m_Toolbar_BackColor == SystemColors.Control)
                {
                    BackColor_Dark = SystemColors.ControlDark;
                    BackColor_DarkDark = SystemColors.ControlDarkDark;
                    BackColor_Light = SystemColors.ControlLight;
                    BackColor_LightLight = SystemColors.ControlLightLight;
                }
                else
                {
                    // ControlPaint derives the shades from the given color; each assignment goes
                    // through a setter below, so its pen (and for the dark shade, its brush) is
                    // rebuilt too.
                    BackColor_Dark = ControlPaint.Dark(BackColor);
                    BackColor_DarkDark = ControlPaint.DarkDark(BackColor);
                    BackColor_Light = ControlPaint.Light(BackColor);
                    BackColor_LightLight = ControlPaint.LightLight(BackColor);
                }
            }
        }

        /// <summary>
        /// Also backs the dark fill brush, which is replaced together with the pen.
        /// </summary>
        protected internal System.Drawing.Color BackColor_Dark
        {
            get
            {
                return m_Toolbar_BackColor_Dark;
            }

            set
            {
                m_Toolbar_BackColor_Dark = value;
                m_Toolbar_Pen_Dark = new Pen(value);
                m_Toolbar_BackBrush_Dark = new SolidBrush(value);
            }
        }

        protected internal System.Drawing.Color BackColor_DarkDark
        {
            get
            {
                return m_Toolbar_BackColor_DarkDark;
            }

            set
            {
                m_Toolbar_BackColor_DarkDark = value;
                m_Toolbar_Pen_DarkDark = new Pen(value);
            }
        }

        protected internal System.Drawing.Color BackColor_Light
        {
            get
            {
                return m_Toolbar_BackColor_Light;
            }

            set
            {
                m_Toolbar_BackColor_Light = value;
                m_Toolbar_Pen_Light = new Pen(value);
            }
        }

        protected internal System.Drawing.Color BackColor_LightLight
        {
            get
            {
                return m_Toolbar_BackColor_LightLight;
            }

            set
            {
                m_Toolbar_BackColor_LightLight = value;
                m_Toolbar_Pen_LightLight = new Pen(value);
            }
        }

        /// <summary>
        /// BackColor is set before HightLightColor so the shaded colors exist first. Init then
        /// recreates the derived pens and brushes from the stored colors once the icon has been
        /// loaded.
        /// </summary>
        public ToolBarRenderer(System.Drawing.Color backColor, System.Drawing.Color highlightColor)
        {
            this.BackColor = backColor;
            this.HightLightColor = highlightColor;

            System.IO.Stream image = null;

            try
            {
                // Returns null if no resource of this name is embedded in the assembly, which
                // leaves the icon null. If the stream cannot be read as an icon, new Icon throws,
                // and the empty catch lets construction continue.
                image = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Garlanix.ToolbarLib.Check.ico");

                if (image != null)
                    m_CheckIcon = new Icon(image);
            }
            catch
            {
            }
            finally
            {
                // The inner catch absorbs any failure from Close, including the case where no
                // stream was returned.
                try
                {
                    image.Close();
                }
                catch { }
            }

            this.Init();
        }

        /// <summary>
        /// Keeps the system colors from the field initializers; without the Init call below, every
        /// pen and button tint brush would stay null.
        /// </summary>
        public ToolBarRenderer()
        {
            System.IO.Stream image = null;
            try
            {

                image = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Garlanix.ToolbarLib.Check.ico");

                if (image != null)
                    m_CheckIcon = new Icon(image);
            }
            catch
            {
            }
            finally
            {
                try
                {
                    image.Close();
                }
                catch{}
            }

            this.Init();
        }

        /// <summary>
        /// Creates the brush on first use if it is still null, from the current dark shade.
        /// </summary>
        protected internal Brush Toolbar_BackBrush_Dark
        {
            get
            {
                if (m_Toolbar_BackBrush_Dark == null)
                    m_Toolbar_BackBrush_Dark = new SolidBrush(m_Toolbar_BackColor_Dark);

                return m_Toolbar_BackBrush_Dark;
            }
        }

        protected internal Pen Toolbar_Pen
        {
            get
            {
                return m_Toolbar_Pen;
            }
        }

        protected internal Pen Toolbar_Pen_Dark
        {
            get
            {
                return m_Toolbar_Pen_Dark;

            }
        }

        protected internal Brush Menu_BackBrush_Checked
        {
            get
            {
                return m_Menu_BackBrush_Checked;
            }
        }

        protected internal Pen Toolbar_Pen_DarkDark
        {
            get
            {
                return m_Toolbar_Pen_DarkDark;
            }
        }

        protected internal Pen Toolbar_Pen_Light
        {
            get
            {
                if (m_Toolbar_Pen_LightLight == null)
                    m_Toolbar_Pen_LightLight = new Pen(m_Toolbar_BackColor_LightLight);

                return m_Toolbar_Pen_Light;
            }
        }

        protected internal Pen Toolbar_Pen_LightLight
        {
            get
            {
                return m_Toolbar_Pen_LightLight;
            }
        }

        protected internal Brush Button_BackBrush
        {
            get
            {
                return m_Button_BackBrush;
            }
        }

        protected internal Brush Button_BackBrush_Hover
        {
            get
            {
                return m_Button_BackBrush_Hover;
            }
        }

        protected internal Brush Button_BackBrush_MouseDown
        {
            get
            {
                return m_Button_BackBrush_MouseDown;
            }
        }

        protected internal Brush Button_BackBrush_Checked
        {
            get
            {
                return m_Button_BackBrush_Checked;
            }
        }

        /// <summary>
        /// Drawn in the full highlight color, unlike the lighter tinted fill brushes.
        /// </summary>
        protected internal Pen Button_BorderPen
        {
            get
            {
                return m_Button_BorderPen;
            }
        }
    }
}
