/*
 * Provides an owner-drawn toolbar button and a small holder that carries one button. A ButtonItem
 * keeps a reference to its ToolBar. When its group break, padding, visibility or image changes, it
 * asks that toolbar and the toolbar's container to lay out again, but only once the container
 * reports LoadComplete, and some of these only in design mode. Whether the control is shown is the
 * AND of three flags, and only a change in that result starts a new layout. Mouse handlers record
 * hover and press state, which OnPaint turns into brushes from the toolbar's renderer, and the
 * image is taken by index from the toolbar's ImageList. Most calls into the toolbar sit in empty
 * catch blocks, so a missing toolbar, container or renderer makes that step do nothing instead of
 * throwing.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace Garlanix.ToolbarLib
{
    #region ToolbarItemEventArgs class

    /// <summary>
    /// Holds one ButtonItem so that it can be handed to code that deals with a particular item; the
    /// reference is fixed at construction.
    /// </summary>
    internal class ToolBarItemEventArgs
    {
        private ButtonItem m_Button;

        public ToolBarItemEventArgs(ButtonItem button)
        {
            m_Button = button;
        }

        public ButtonItem Item
        {
            get { return m_Button; }
        }
    }

    #endregion

    //----------------------------------------------------------

    #region ButtonItem class

    [
        Designer(typeof(ButtonItem_Designer)),
        DefaultEvent("Activate")
    ]
    internal class ButtonItem : UserControl
    {
        #region MEMBERS

        /// <summary>
        /// Displayed, m_OuterVisible and m_DesignTimeVisible are combined with AND to set
        /// base.Visible, so the button shows only while all three are true.
        /// </summary>
        private bool m_Displayed = true;
        private bool m_Checked = false;
        private string m_ToolTipText = "";
        private bool m_BeginGroup = false;
        private ToolBar m_ToolBar = null;
        private Padding m_Padding = new Padding();
        /// <summary>
        /// Hover and press state, set by the mouse handlers and read by OnPaint to pick the
        /// background brush.
        /// </summary>
        private bool m_Highlighted = false;
        private bool m_MouseDown = false;
        /// <summary>
        /// An index into the toolbar's ImageList; -1, or any value outside the list, means the
        /// button has no image.
        /// </summary>
        private int m_ImageIndex = -1;
        private bool m_BeginGroup_Virtual = false;
        /// <summary>
        /// The image from the ImageList for m_ImageIndex, held here for painting; ImageIndex,
        /// MinSize and OnPaint all fill or replace it.
        /// </summary>
        private Image m_Image;
        private bool m_OuterVisible = true;
        private bool m_DesignTimeVisible = true;

        /// <summary>
        /// Raised from OnMouseUp, only when a left press is released inside the button's bounds.
        /// </summary>
        public event System.EventHandler Activate;

        #endregion

        //-----------------------------------------------

        #region CONSTRUCTOR

        public ButtonItem()
        {
            // Default size of 20x20; UserPaint with AllPaintingInWmPaint makes OnPaint do all the
            // drawing without a separate background erase, and DoubleBuffer draws off-screen first
            // to avoid flicker.
            this.Size = new Size(20, 20);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
        }

        #endregion

        //-----------------------------------------------

        #region PULIC PROPERTIES

        [
            Category("Appearance"),
            DefaultValue(false)
        ]
        public bool Checked
        {
            get { return m_Checked; }
            set
            {
                // Repaints only when the value actually changes; the Invalidate call only queues a
                // paint, so the new value is already stored when OnPaint runs.
                if (m_Checked != value)
                    this.Invalidate();
                m_Checked = value;
            }
        }

        [
            Category("Appearance"),
            DefaultValue(false)
        ]
        public bool BeginGroup
        {
            get { return m_BeginGroup; }
            set
            {
                // The flag is stored at once, but the toolbar and container are laid out again
                // only in the designer after loading has finished; at run time only this button is
                // repainted.
                m_BeginGroup = value;
                try
                {
                    if (this.IsDesignMode &&
                        this.ToolBar != null &&
                        this.ToolBar.ToolBarContainer != null &&
                        this.ToolBar.ToolBarContainer.LoadComplete)
                    {
                        this.ToolBar.DoLayout();
                        this.ToolBar.ToolBarContainer.DoLayout();
                    }
                }
                catch { }
                this.Invalidate();
            }
        }

        [
            Category("Appearance"),
            Description("The tooltip text will also be displayed in the \"Customize\" dialog window at runtime."),
            DefaultValue("")
        ]
        public string ToolTipText
        {
            get { return m_ToolTipText; }
            set
            {
                // The new text is always stored; it reaches the container's shared ToolTipProvider
                // only once the container has loaded and has a provider.
                m_ToolTipText = value;
                    try
                    {
                        if (this.ToolBar != null &&
                            this.ToolBar.ToolBarContainer != null &&
                            this.ToolBar.ToolBarContainer.LoadComplete &&
                            this.ToolBar.ToolBarContainer.ToolTipProvider != null)
                        {
                            string controlToolTipText = "";
                            controlToolTipText = value;
                            // SetToolTip is skipped when the provider already holds the same text
                            // for this button.
                            if (this.ToolBar.ToolBarContainer.ToolTipProvider.GetToolTip(this) != controlToolTipText)
                                this.ToolBar.ToolBarContainer.ToolTipProvider.SetToolTip(this, controlToolTipText);
                        }
                    }
                    catch { }
                }
        }

        /// <summary>
        /// Hides Control.Visible: the getter returns the requested flag, not whether the control is
        /// really shown (see InnerVisible), and the setter folds the request into the three-flag
        /// rule.
        /// </summary>
        public new bool Visible
        {
            get { return m_OuterVisible; }
            set
            {
                if (m_OuterVisible != value)
                {
                    m_OuterVisible = value;
                    // The old base visibility is saved so that layout runs only when the combined
                    // result actually flips, not on every call.
                    bool bConstructorVisibilityState = base.Visible;
                    if (m_DesignTimeVisible && m_OuterVisible && m_Displayed)
                        base.Visible = true;
                    else
                        base.Visible = false;

                    if (base.Visible != bConstructorVisibilityState)
                    {
                        try
                        {
                            if (this.ToolBar != null &&
                                this.ToolBar.ToolBarContainer != null &&
                                this.ToolBar.ToolBarContainer.LoadComplete)
                            {
                                this.ToolBar.DoLayout();
                                this.ToolBar.ToolBarContainer.DoLayout();
                            }
                        }
                        catch { }
                    }
                }
            }
        }

        [
            Category("Image"),
            DefaultValue(-1),
            TypeConverter(typeof(ButtonItem_ImageIndexConverter)),
            Editor(typeof(ButtonItem_ImageIndexEditor), typeof(UITypeEditor))
        ]
        public int ImageIndex
        {
            get { return m_ImageIndex; }
            set
            {
                // Outside the designer, or before the container has loaded, only the index is
                // stored; m_Image is then resolved later by MinSize or OnPaint.
                m_ImageIndex = value;
                try
                {
                    if (this.IsDesignMode &&
                        this.ToolBar != null &&
                        this.ToolBar.ToolBarContainer != null &&
                        this.ToolBar.ToolBarContainer.LoadComplete)
                    {
                        // An index outside 0..Count-1, or no ImageList, clears the image, so the
                        // button paints no picture.
                        if (this.ToolBar.ImageList != null &&
                            m_ImageIndex >= 0 &&
                            m_ImageIndex < this.ToolBar.ImageList.Images.Count)
                            m_Image = this.ToolBar.ImageList.Images[m_ImageIndex];
                        else
                            m_Image = null;
                        this.Invalidate();
                    }
                }
                catch { }
            }
        }

        [
            Category("Layout"),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
            TypeConverter(typeof(PaddingTypeConverter))
        ]
        public Padding Padding
        {
            get { return m_Padding; }
            set
            {
                // After a change in the designer, the Update call makes the toolbar repaint at
                // once instead of waiting for a queued paint.
                m_Padding = value;
                try
                {
                    if (this.IsDesignMode &&
                        this.ToolBar != null &&
                        this.ToolBar.ToolBarContainer != null &&
                        this.ToolBar.ToolBarContainer.LoadComplete)
                    {
                        this.ToolBar.DoLayout();
                        this.ToolBar.ToolBarContainer.DoLayout();
                        this.ToolBar.Update();
                    }
                }
                catch { }
            }
        }

        #endregion

        //----------------------------------------------

        #region HIDEN PULIC PROPERTIES

        [
            Browsable(false),
            DefaultValue(typeof(Color), "Control")
        ]
        public override Color BackColor
        {
            // The properties in this region only pass through to the base members.
            // Browsable(false) hides them from the property grid, and the Hidden serialization on
            // TabIndex, Location and Size stops the designer from writing those values out.
            get
            {
                return base.BackColor;
            }
            set
            {
                base.BackColor = value;
            }
        }

        [Browsable(false)]
        public override AnchorStyles Anchor
        {
            get
            {
                return base.Anchor;
            }
            set
            {
                base.Anchor = value;
            }
        }

        [Browsable(false)]
        public override Image BackgroundImage
        {
            get
            {
                return base.BackgroundImage;
            }
            set
            {
                base.BackgroundImage = value;
            }
        }

        [Browsable(false)]
        public override Cursor Cursor
        {
            get
            {
                return base.Cursor;
            }
            set
            {
                base.Cursor = value;
            }
        }

        [Browsable(false)]
        public override Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
                base.Font = value;
            }
        }

        [Browsable(false)]
        public override Color ForeColor
        {
            get
            {
                return base.ForeColor;
            }
            set
            {
                base.ForeColor = value;
            }
        }
        [Browsable(false)]
        public override RightToLeft RightToLeft
        {
            get
            {
                return base.RightToLeft;
            }
            set
            {
                base.RightToLeft = value;
            }
        }

        [Browsable(false)]
        public override bool AllowDrop
        {
            get
            {
                return base.AllowDrop;
            }
            set
            {
                base.AllowDrop = value;
            }
        }

        [Browsable(false)]
        public override ContextMenu ContextMenu
        {
            get
            {
                return base.ContextMenu;
            }
            set
            {
                base.ContextMenu = value;
            }
        }

        [Browsable(false)]
        public new string AccessibleDescription
        {
            get
            {
                return base.AccessibleDescription;
            }
            set
            {
                base.AccessibleDescription = value;
            }
        }

        [Browsable(false)]
        public new string AccessibleName
        {
            get
            {
                return base.AccessibleName;
            }
            set
            {
                base.AccessibleName = value;
            }
        }
        [Browsable(false)]
        public new AccessibleRole AccessibleRole
        {
            get
            {
                return base.AccessibleRole;
            }
            set
            {
                base.AccessibleRole = value;
            }
        }

        [
            Browsable(false),
            Category("Layout")
        ]
        public override DockStyle Dock
        {
            get
            {
                return base.Dock;
            }
            set
            {
                base.Dock = value;
            }
        }

        [
            Browsable(false),
            Category("Layout")
        ]
        public new ScrollableControl.DockPaddingEdges DockPadding
        {
            get
            {
                return(ScrollableControl.DockPaddingEdges)base.DockPadding;
            }
        }

        [
            Browsable(false),
            Category("Layout")
        ]
        public override bool AutoScroll
        {
            get
            {
                return base.AutoScroll;
            }
            set
            {
                base.AutoScroll = value;
            }
        }

        [Browsable(false)]
        public new ImeMode ImeMode
        {
            get
            {
                return base.ImeMode;
            }
            set
            {
                base.ImeMode = value;
            }
        }

        [
            Browsable(false),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public new int TabIndex
        {
            get
            {
                return base.TabIndex;
            }
            set
            {
                base.TabIndex = value;
            }
        }

        [Browsable(false)]
        public new bool TabStop
        {
            get
            {
                return base.TabStop;
            }
            set
            {
                base.TabStop = value;
            }
        }

        [
            Browsable(false),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public new Point Location
        {
            get
            {
                return base.Location;
            }
            set
            {
                base.Location = value;
            }
        }

        [
            Browsable(false),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public new Size Size
        {
            get
            {
                return base.Size;
            }
            set
            {
                base.Size = value;
            }
        }

        [Browsable(false)]
        public new bool CausesValidation
        {
            get
            {
                return base.CausesValidation;
            }
            set
            {
                base.CausesValidation = value;
            }
        }


        #endregion

        //----------------------------------------------

        #region PROTECTED PROPERTIES

        protected internal ToolBar ToolBar
        {
            // Reference to the owning toolbar, set from outside; until it is set, every layout,
            // tooltip, image and move step below does nothing.
            get { return m_ToolBar; }
            set { m_ToolBar = value; }
        }

        protected internal bool InnerVisible
        {
            // The control's real shown state, as opposed to the public Visible, which returns the
            // requested flag.
            get { return base.Visible; }
        }
        
        protected internal bool DesignTimeVisible
        {
            get { return m_DesignTimeVisible; }
            // Same three-flag rule as the public Visible setter, running layout only when the real
            // shown state changes.
            set
            {
                if (m_DesignTimeVisible != value)
                {
                    m_DesignTimeVisible = value;
                    bool bConstructorVisibilityState = base.Visible;
                    if (m_DesignTimeVisible && m_OuterVisible && m_Displayed)
                        base.Visible = true;
                    else
                        base.Visible = false;

                    if (base.Visible != bConstructorVisibilityState)
                    {
                        try
                        {
                            if (this.ToolBar != null &&
                                this.ToolBar.ToolBarContainer != null &&
                                this.ToolBar.ToolBarContainer.LoadComplete)
                            {
                                this.ToolBar.DoLayout();
                                this.ToolBar.ToolBarContainer.DoLayout();
                            }
                        }
                        catch { }
                    }
                }
            }
        }

        protected internal bool BeginGroup_Virtual
        {
            get { return m_BeginGroup_Virtual; }
            set { m_BeginGroup_Virtual = value; }
        }

        protected internal bool Displayed
        {
            get { return m_Displayed; }
            // Unlike the other visibility setters, this one recomputes even when the value is
            // unchanged, but layout still runs only if base.Visible flips.
            set
            {
                m_Displayed = value;
                bool bConstructorVisibilityState = base.Visible;
                if (m_DesignTimeVisible && m_OuterVisible && m_Displayed)
                    base.Visible = true;
                else
                    base.Visible = false;

                if (base.Visible != bConstructorVisibilityState)
                {
                    try
                    {
                        if (this.ToolBar != null &&
                            this.ToolBar.ToolBarContainer != null &&
                            this.ToolBar.ToolBarContainer.LoadComplete)
                        {
                            this.ToolBar.DoLayout();
                            this.ToolBar.ToolBarContainer.DoLayout();
                        }
                    }
                    catch { }
                }
            }
        }

        protected internal bool OuterVisible
        {
            get { return m_OuterVisible; }
            // Only stores the flag; base.Visible stays as it is until one of the setters that
            // apply the three-flag rule runs.
            set { m_OuterVisible = value; }
        }

        #endregion

        //----------------------------------------------

        #region PROTECTED METHODS

        protected internal bool MoveLeft()
        {
            try
            {
                // Buttons.Move reports whether the button actually moved one slot (-1 left, +1
                // right); only then is the toolbar laid out and repainted. A false result, or any
                // exception such as a missing toolbar, returns false.
                if (this.ToolBar.Buttons.Move(this, -1))
                {
                    this.ToolBar.DoLayout();
                    this.ToolBar.Invalidate();
                    return true;
                }
            }
            catch { }
            return false;
        }

        protected internal bool MoveRight()
        {
            try
            {
                if (this.ToolBar.Buttons.Move(this, +1))
                {
                    this.ToolBar.DoLayout();
                    this.ToolBar.Invalidate();
                    return true;
                }
            }
            catch { }
            return false;
        }

        #endregion

        //----------------------------------------------

        #region PRIVATE PROPERTIES

        private bool IsDesignMode
        {
            get
            {
                try
                {
                    // Design mode is read from the component's Site, so a button that is not sited
                    // is treated as being at run time.
                    if (this.Site != null && this.Site.DesignMode)
                        return true;
                }
                catch { }
                return false;
            }
        }

        protected internal Image Image
        {
            get { return m_Image; }
            set { m_Image = value; }
        }

        protected internal ToolBarRenderer Renderer
        {
            get
            {
                ToolBarRenderer renderer = null;
                try
                {
                    // Returns null when the button has no toolbar, because the exception is
                    // caught; OnPaint then draws none of its own content.
                    renderer = this.ToolBar.Renderer;
                }
                catch { }
                return renderer;
            }
        }

        protected internal Size MinSize
        {
            get
            {
                // If anything below throws, the caller gets 16x16.
                Size ret = new Size(16, 16);
                try
                {
                    int WIDTH = 16;
                    int HEIGHT = 16;

                    // Reading MinSize may replace m_Image from the toolbar's ImageList, so this
                    // getter also changes what OnPaint will draw.
                    if (this.ToolBar != null &&
                        this.ToolBar.ImageList != null &&
                        this.ImageIndex > 0 &&
                        m_ImageIndex < this.ToolBar.ImageList.Images.Count &&
                        m_Image != this.ToolBar.ImageList.Images[this.ImageIndex])
                        m_Image = this.ToolBar.ImageList.Images[this.ImageIndex];

                    // Width is left padding + image width (16 when there is no image) + right
                    // padding, and height is worked out the same way; for example, padding 3 on
                    // all sides with a 16x16 image gives 22x22.
                    WIDTH = this.Padding.Left;
                    if (m_Image == null &&
                        this.ToolBar != null &&
                        this.ToolBar.ImageList != null &&
                        m_ImageIndex >= 0 &&
                        m_ImageIndex < this.ToolBar.ImageList.Images.Count)
                        m_Image = this.ToolBar.ImageList.Images[m_ImageIndex];
                    if (m_Image != null)
                        WIDTH = WIDTH + m_Image.Width;
                    else
                        WIDTH = WIDTH + 16;
                    WIDTH = WIDTH + this.Padding.Right;

                    HEIGHT = this.Padding.Top;
                    if (m_Image != null)
                        HEIGHT = HEIGHT + m_Image.Height;
                    else
                        HEIGHT = HEIGHT + 16;
                    HEIGHT = HEIGHT + this.Padding.Bottom;

                    ret = new Size(WIDTH, HEIGHT);

                }
                catch { }
                return ret;
            }
        }

        #endregion

        //----------------------------------------------

        #region MOUSE METHODS

        protected override void OnMouseEnter(EventArgs e)
        {
            // Entering the button turns on the hover look until OnMouseLeave clears it.
            this.Cursor = Cursors.Default;
            m_Highlighted = true;
            this.Invalidate();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            m_Highlighted = false;
            this.Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // In the designer, clicking a button selects it as the only selected component, so its
            // own properties appear in the property grid.
            if (this.IsDesignMode)
            {
                ISelectionService selectionService =
                    (ISelectionService)this.GetService(typeof(ISelectionService));
                ArrayList currComponents = new ArrayList();
                currComponents.Add(this);
                selectionService.SetSelectedComponents(currComponents);
            }

            // A left press only sets the pressed look; the action fires on release in OnMouseUp.
            if (e.Button == MouseButtons.Left)
            {
                m_MouseDown = true;
                this.Invalidate();
            }
            else if (e.Button == MouseButtons.Right)
            {
                try
                {
                    if (this.ToolBar != null &&
                        this.ToolBar.ToolBarContainer != null)
                    {
                        // A right click is passed to the container after moving the point from
                        // button coordinates by the button's and the toolbar's offsets; for
                        // example, X=5 on a button at Left 40 in a toolbar at Left 10 becomes 55.
                        MouseEventArgs parentEvent = new MouseEventArgs(e.Button, e.Clicks, e.X + this.Left + this.ToolBar.Left, e.Y + this.Top + this.ToolBar.Top, e.Delta);
                        this.ToolBar.ToolBarContainer._MouseDown(parentEvent);
                    }
                }
                catch { }
            }

            // The base handler runs for every button, whether or not the press was handled above.
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Only a release that follows a left press on this button counts.
            if (m_MouseDown)
            {
                // The bounds test includes Width and Height themselves; a release outside them
                // cancels the click, and the toolbar's FIRE_RETURN_FOCUS is called instead of
                // Activate.
                if (e.X >= 0 && e.X <= this.Width && e.Y >= 0 && e.Y <= this.Height)
                {
                    if (Activate != null)
                        Activate(this, new System.EventArgs());
                }
                else
                    try
                    {
                        m_ToolBar.FIRE_RETURN_FOCUS();
                    }
                    catch { }
                // The pressed state is cleared in both cases, and a repaint drops the pressed
                // look.
                m_MouseDown = false;
                this.Invalidate();
            }
            base.OnMouseUp(e);
        }

        #endregion

        //-----------------------------------------------

        #region Paint

        protected override void OnPaint(PaintEventArgs e)
        {
            // Without a renderer nothing of the button's own is drawn, though the base paint still
            // runs at the end.
            if (this.Renderer != null)
            {
                // Checks the requested Visible flag, so in the designer a button whose flags are
                // all true still paints even before it is shown.
                if (this.IsDesignMode || this.Visible)
                {
                    try
                    {
                        // When the button is not hovered, its background is a vertical gradient
                        // (angle 90) from BackColor_LightLight at the top to BackColor_Light at
                        // the bottom.
                        if (!m_Highlighted && this.Renderer != null)
                        {
                            try
                            {
                                Brush brushBackground =
                                    new LinearGradientBrush(this.ClientRectangle,
                                        this.Renderer.BackColor_LightLight,
                                        this.Renderer.BackColor_Light, 90f, false);
                                e.Graphics.FillRectangle(brushBackground, e.ClipRectangle);
                            }
                            catch { }
                        }

                        // Hover has priority over the checked state: a hovered button uses the
                        // mouse-down or hover brush, and the checked brush is used only when it is
                        // not hovered. Each of these cases also draws the border.
                        if (m_Highlighted || m_Checked)
                        {
                            if (this.Renderer != null)
                            {
                                if (m_Highlighted)
                                {
                                    if (m_MouseDown)
                                        e.Graphics.FillRectangle(this.Renderer.Button_BackBrush_MouseDown,
                                                0, 0, this.Width - 1, this.Height - 1);
                                    else
                                        e.Graphics.FillRectangle(this.Renderer.Button_BackBrush_Hover,
                                                0, 0, this.Width - 1, this.Height - 1);
                                }
                                else if (m_Checked)
                                    e.Graphics.FillRectangle(this.Renderer.Button_BackBrush_Checked,
                                            0, 0, this.Width - 1, this.Height - 1);

                                // Width-1 and Height-1 keep the one-pixel border inside the client
                                // area, since DrawRectangle draws its right and bottom edges at
                                // x+width and y+height.
                                e.Graphics.DrawRectangle(this.Renderer.Button_BorderPen,
                                        0, 0, this.Width - 1, this.Height - 1);
                            }
                        }

                        // The image is drawn only for an index that is valid in the current
                        // ImageList.
                        if (m_ToolBar != null &&
                            m_ToolBar.ImageList != null &&
                            m_ImageIndex >= 0 &&
                            m_ImageIndex < m_ToolBar.ImageList.Images.Count)
                        {
                            try
                            {
                                if (m_Image == null)
                                    m_Image = m_ToolBar.ImageList.Images[m_ImageIndex];

                                int X = 0;
                                int Y = 0;
                                try
                                {
                                    // Centres the image; for example, a 22-pixel-wide button with
                                    // a 16-pixel image gives X = 3. If this throws, the image is
                                    // placed at the top-left padding instead.
                                    X = (this.Width - m_Image.Width) / 2;
                                    Y = (this.Height - m_Image.Height) / 2;
                                }
                                catch
                                {
                                    X = this.Padding.Left;
                                    Y = this.Padding.Top;
                                }
                                // A disabled button draws its image in grey: each row of the
                                // matrix puts the same weight of red, green or blue into all three
                                // output channels, so a pure red pixel comes out as grey at 0.299
                                // of full brightness, while alpha passes through unchanged.
                                if (base.Enabled == false)
                                {
                                    // create grayscale ColorMatrix
                                    ColorMatrix mtxGray = new ColorMatrix(
                                    new float[][]
                                    {
                                          new float[] {0.299f, 0.299f, 0.299f, 0, 0},
                                          new float[] {0.587f, 0.587f, 0.587f, 0, 0},
                                          new float[] {0.114f, 0.114f, 0.114f, 0, 0},
                                          new float[] {0,      0,      0,      1, 0},
                                          new float[] {0,      0,      0,      0, 1}
                                    });

                                    //Create image attributes and set color matrix
                                    ImageAttributes attributesGray = new ImageAttributes();
                                    attributesGray.SetColorMatrix(mtxGray);

                                    //Draw disabled image
                                    Rectangle rect = new Rectangle(X, Y, m_Image.Width, m_Image.Height);
                                    e.Graphics.DrawImage(m_Image, rect, 0, 0,
                                        m_Image.Width,
                                        m_Image.Height,
                                        GraphicsUnit.Pixel, attributesGray);
                                }
                                else
                                    e.Graphics.DrawImage(m_Image, X, Y);
                            }
                            catch { }
                        }

                    }
                    catch { }
                }
            }
            // The base paint runs whether or not anything was drawn above.
            base.OnPaint(e);
        }

        #endregion
    }
    #endregion

}
