/*
 * Implements a dockable tool strip whose ButtonItem children are laid out left to right between a
 * 35-pixel drag grip and a 30-pixel drop-down area at the right end. Buttons enter through the
 * Controls collection: OnControlAdded records each ButtonItem in Buttons and hooks its Activate
 * event, and CalcLayout then sizes and places the buttons and sizes the bar itself, marking
 * buttons that do not fit within FixedWidth as not Displayed. The owning ToolBarContainer supplies
 * the renderer colours, the StopUpdate and LoadComplete flags that gate layout, and MoveToolBar
 * for drags, and the bar calls back into it when visibility, dock settings or position change. The
 * drop-down area opens a menu of overflowed buttons plus an Add or Remove Buttons checklist that
 * toggles button visibility, and clicks from buttons or that menu are re-raised as ButtonClick.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using Garlanix.Menu;

namespace Garlanix.ToolbarLib						
{
	/// <summary>
	/// The control's real visibility (base.Visible) is derived from two flags, DesignTimeVisible
	/// and the hiding Visible property, and is true only when both are set; InnerVisible reports
	/// that derived value.
	/// </summary>
	[Designer(typeof(ToolBar_Designer))]
    [DefaultEvent("ButtonClick")]
	internal class ToolBar : System.Windows.Forms.UserControl
	{
        #region Events
		/// <summary>
		/// m_LoadComplete must be set first because CalcLayout does nothing until it is true, so
		/// the layout call below would otherwise be skipped; _Resize then shapes the region for the
		/// loaded size.
		/// </summary>
		protected override void OnLoad(EventArgs e)
        {
			m_LoadComplete = true;
			_Resize();
			DoLayout();
			base.OnLoad(e);
        }
        #endregion

		#region Properties
		private string m_DisplayName = "";
		private string m_Text;

		[Category("Appearance"), Description("This is the title of the toolbar, that will be displayed in the \"Customize\" dialog window at runtime."),Browsable(true)] 
	    public string Title 
        {
		    get 
            {
		        return m_Text;
		    }
		    set 
            {
                m_Text=value;
		    }
		}
	
        private ImageList m_ImageList;
	    [Category("Appearance")] // Gets or sets the image list.
	    #pragma warning disable 0114
	    public ImageList ImageList
        #pragma warning restore 0114
        {
		    get 
            {
		        return m_ImageList;
		    }
		    // Reassigning the list re-resolves every button's Image from its ImageIndex; a null
		    // list or an index outside the list throws inside the try and leaves that button
		    // without an image. Invalidate plus Update repaints each button at once instead of
		    // waiting for the next paint cycle.
		    set 
            {
				m_ImageList = value;
				for (int i=0; i< Buttons.Count; i++)
				{
					try 
					{
						Buttons[i].Image = m_ImageList.Images[Buttons[i].ImageIndex];
					}
					catch
					{
						Buttons[i].Image = null;
					}
					Buttons[i].Invalidate();
					Buttons[i].Update();
				}
		    }
        }


		private bool m_LayoutChanged = false;
		protected internal bool LayoutChanged 
		{
		    get 
            {
		        return this.m_LayoutChanged;
		    }
		    set 
            {
                m_LayoutChanged=value;
		    }
		}

		/// <summary>
		/// Written by the DockLine setter when the designer changes the line while the container is
		/// loaded and not stopped.
		/// </summary>
		private int m_Prefered_DockLine = 0;
		protected internal int Prefered_DockLine
		{
			get 
			{
				return this.m_Prefered_DockLine;
			}
			set 
			{
                m_Prefered_DockLine =value;
			}
		}

		private int m_DockOffset= 0;
		[Category("Docking")]
		public int DockOffset {
			get {
				return this.m_DockOffset;
			}
			// Outside the designer the value is only stored; at design time a loaded container
			// re-runs its layout so the bar moves as the property is edited.
			set {
				this.m_DockOffset =value;
				if (this.IsDesignMode) 
				{
					if (this.ToolBarContainer != null)
					{	
						if (this.ToolBarContainer.LoadComplete) 
							this.ToolBarContainer.DoLayout();
					}
				}
			}
		}

		private int m_DockLine= 0;
		[Category("Docking")]
		public int DockLine {
			get {
				return this.m_DockLine;
			}
			set {
				this.m_DockLine = value;
				if (this.IsDesignMode) 
				{
					if (this.ToolBarContainer != null)
					{	
						// Layout is redone only when the container has loaded and StopUpdate is
						// clear (a &! b reads as a & !b); only in that case is the new line also
						// kept as the preferred line.
						if (this.ToolBarContainer.LoadComplete &! this.ToolBarContainer.StopUpdate) 
						{
                            this.Prefered_DockLine = value;
							this.ToolBarContainer.DoLayout();
						}
					}
				}
			}
		}

		private bool m_DesignTimeVisible = true;
		protected internal bool DesignTimeVisible 
		{
		    get 
            {
		        return m_DesignTimeVisible;
		    }
		    set 
            {
                if (m_DesignTimeVisible != value) 
				{
					m_DesignTimeVisible=value;
					bool old_Visible = base.Visible;
					// The condition evaluates as m_DesignTimeVisible & m_OuterVisible, so the
					// control shows only when both flags are true; for example DesignTimeVisible
					// true with Visible false keeps it hidden.
					if (m_DesignTimeVisible &! m_OuterVisible == false)
						base.Visible = true;
					else
						base.Visible = false;
					// The container is asked to re-layout only when the effective visibility
					// actually flipped and it has finished loading; any exception from that layout
					// is swallowed.
					if (base.Visible != old_Visible) try {if (this.ToolBarContainer != null) {if (this.ToolBarContainer.LoadComplete) ToolBarContainer.DoLayout();}} catch {}
				}
		    }
		}

		private System.Guid m_Guid = new System.Guid();
		[Browsable(false)][DefaultValue("")]
		public System.Guid Guid 
		{
			get 
			{
				return this.m_Guid;		
			}
			set 
			{
                this.m_Guid = value;
			}
		}
		
		private ButtonItemCollection m_ButtonItemCollection;

		/// <summary>
		/// The collection is bound to this toolbar here and never reassigned in this class, so
		/// Buttons is not null after construction.
		/// </summary>
		public ToolBar()
		{
			m_ButtonItemCollection = new ButtonItemCollection(this);
		}

	    [Browsable(false)][DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	    public ButtonItemCollection Buttons 
        {
		    get 
            {
		        return m_ButtonItemCollection;
		    }
	    }

		private bool m_LoadComplete = false;
		#endregion

		//	------------ Propperties - Inherits interface -------------

        #region Inherits Interface
        #pragma warning disable 0114
	    [Browsable(false)]
	    public override System.Drawing.Color BackColor 
        {
		    // This property and the ones that follow only re-declare inherited members with
		    // Browsable(false), so the designer's property grid hides them; reads and writes go
		    // straight to the base control.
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
	    public override System.Drawing.Image BackgroundImage 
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

	    [Browsable(false), Category("Layout")]
	    public override System.Windows.Forms.DockStyle Dock 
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

	    [Browsable(false),Category("Layout")]
	    public System.Windows.Forms.ScrollableControl.DockPaddingEdges DockPadding 
        {
		    get 
            {
		        return base.DockPadding;
		    }
	    }

	    [Browsable(false),Category("Layout")]
	    public System.Drawing.Size AutoScrollMargin 
        {
		    get 
            {
		        return base.AutoScrollMargin;
		    }
		    set 
            {
		        base.AutoScrollMargin = value;
		    }
	    }

	    [Browsable(false),Category("Layout")]
	    public System.Drawing.Size AutoScrollMinSize 
        {
		    get 
            {
		        return base.AutoScrollMinSize;
		    }
		    set 
            {
		        base.AutoScrollMinSize = value;
		    }
	    }

	    [Browsable(false),Category("Layout")]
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
	    public System.Windows.Forms.ImeMode ImeMode 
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

	    [Browsable(false)]
	    public int TabIndex 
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
	    public bool TabStop 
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

	    [Browsable(false)]
	    public System.Drawing.Point Location 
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

	    [Browsable(false)]
	    public System.Drawing.Size Size 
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
	    public bool CausesValidation 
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

	    [Browsable(false)]
	    public override System.Windows.Forms.Cursor Cursor 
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
	    public override System.Drawing.Font Font 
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
	    public override System.Drawing.Color ForeColor 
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
	    public override System.Windows.Forms.RightToLeft RightToLeft 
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
	    public override System.Windows.Forms.ContextMenu ContextMenu 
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
	    public string AccessibleDescription 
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
	    public string AccessibleName 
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
	    public System.Windows.Forms.AccessibleRole AccessibleRole 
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

		/// <summary>
		/// Reports the control's real visibility, the combination of DesignTimeVisible and Visible,
		/// whereas the Visible property returns only the outer flag.
		/// </summary>
		protected internal bool InnerVisible 
		{
            get 
            {
                return base.Visible;
            }
		}

		private bool m_OuterVisible=true;
        /// <summary>
        /// Hides Control.Visible: the getter returns the requested outer flag, while the setter
        /// recomputes base.Visible with the same rule as DesignTimeVisible and triggers a container
        /// re-layout only on an actual change.
        /// </summary>
        public bool Visible 
        {
		    get 
            {
		        return this.m_OuterVisible;
		    }
		    set 
            {
                if (this.m_OuterVisible != value) 
				{
					m_OuterVisible=value;
					bool old_Visible = base.Visible;
					if (m_DesignTimeVisible &! m_OuterVisible == false)
						base.Visible = true;
					else
						base.Visible = false;
					if (base.Visible != old_Visible) try {if (this.ToolBarContainer != null) {if (this.ToolBarContainer.LoadComplete) ToolBarContainer.DoLayout();}} catch {}
				}
		    }
        }
        #pragma warning restore 0114
		#endregion

		#region protected properties
		/// <summary>
		/// True only while sited in a designer that reports DesignMode; an exception while reading
		/// the site counts as runtime.
		/// </summary>
		private bool IsDesignMode
		{
			get
			{
				try
				{
					if (this.Site != null && this.Site.DesignMode) return true;
				} catch {}
				return false;
			}
		}

		/// <summary>
		/// -1 means the bar sizes itself to its buttons; any other value forces that width in
		/// CalcLayout and marks buttons that do not fit as not Displayed.
		/// </summary>
		private int m_FixedWidth = -1;
		/// <summary>
		/// MinWidth and MaxWidth are recomputed by every CalcLayout pass: MinWidth is grip plus
		/// drop-down area (35 + 30 = 65), MaxWidth adds the buttons wanted visible whether or not
		/// FixedWidth pushed them out.
		/// </summary>
		private int m_MinWidth;
		private int m_MaxWidth;
		
		protected internal int FixedWidth 
		{
			get 
			{
				return this.m_FixedWidth;
			}
			set 
			{
                this.m_FixedWidth=value;
			}
		}

		protected internal int MinWidth 
		{
			get 
			{
				return this.m_MinWidth;
			}
			set 
			{
                this.m_MinWidth=value;
			}
		}

		protected internal int MaxWidth 
		{
			get 
			{
				return this.m_MaxWidth;
			}
			set 
			{
                this.m_MaxWidth=value;
			}
		}

		/// <summary>
		/// Extra horizontal gap before a button that starts a group; OnPaint draws the separator
		/// inside this gap at Left-4 and Left-3.
		/// </summary>
		protected internal int m_BeginGroupWidth= 5;

		private ToolBarContainer m_ToolBarContainer;

		protected internal ToolBarContainer ToolBarContainer 
		{
			get 
			{
				return this.m_ToolBarContainer;
			}
			set 
			{
				this.m_ToolBarContainer = value; 
				// Renderer is read through the container just stored, so the back colour follows
				// the new container's renderer.
				BackColor = Renderer.BackColor; 
			}
		}

		/// <summary>
		/// Returns null while no container is attached, because the exception from the missing
		/// container is caught; OnPaint and OnControlAdded test for that null.
		/// </summary>
		protected internal ToolBarRenderer Renderer 
		{
			get 
			{
				ToolBarRenderer r = null;
				try {r = this.m_ToolBarContainer.Renderer;} catch {} return r;
			}
		}
		#endregion

		#region Private properties (local)
		private bool m_AddButtonsActive = false;
		/// <summary>
		/// Invalidates only when the flag changes, so mouse moves within the same area do not
		/// repaint on every event; OnPaint picks the drop-down area's gradient from this flag.
		/// </summary>
		protected internal bool AddButtonsActive 
		{
			get 
			{
				return this.m_AddButtonsActive;
			}
			set 
			{
				bool refr = false;
                if (m_AddButtonsActive != value) refr = true;
				m_AddButtonsActive = value;
				if (refr == true) Invalidate();
			}
		}

		/// <summary>
		/// True only for the duration of the overflow menu's Show call; OnPaint uses it to keep the
		/// drop-down area highlighted.
		/// </summary>
		private bool m_ContextMenu = false;

		private bool m_MoveActive = false;
        protected internal bool MoveActive
        {
            get 
			{
				return this.m_MoveActive;
			}
			set 
			{
				// The start location is captured only on the false-to-true transition, so repeated
				// sets during a drag keep the original point that OnMouseUp compares against.
				if (m_MoveActive == false)
					if (value == true) this.OldLocation = new Point(this.Location.X, this.Location.Y);
				m_MoveActive = value;
			}
        }

		/// <summary>
		/// m_AnkerWidth is the grip strip at the left, where layout starts and where a press begins
		/// a drag; m_AddButtonsWidth is the drop-down strip at the right end, reserved in every
		/// width calculation and used for hover hit-testing.
		/// </summary>
		private	int m_AnkerWidth= 35;
		private	int m_AddButtonsWidth= 30;
		#endregion

		#region AddButtons
		/// <summary>
		/// Adding to Controls is enough: OnControlAdded then registers the button in Buttons and
		/// re-runs layout.
		/// </summary>
		protected internal void AddButton_Designer(ButtonItem button)
		{
			Controls.Add(button);
		}
		#endregion

		#region Toolbar Layout/Size/Drawing
		/// <summary>
		/// m_Padding is both the gap between neighbouring buttons and each button's top offset;
		/// m_HasHiddenButtons is set by CalcLayout when FixedWidth pushed any button out and tells
		/// OnPaint to draw the overflow chevrons.
		/// </summary>
		private int m_Padding= 2;
		private bool m_HasHiddenButtons = false;
		private Point m_NewLocation;
		private int m_NewFixedWidth;

		protected internal void DoLayout()
		{
			DoLayout(true);
		}

		/// <summary>
		/// The bool overload lets callers recompute positions without also repainting the bar.
		/// </summary>
		protected internal void DoLayout(bool bInvalidate) 
		{
			CalcLayout();
			if (bInvalidate) Invalidate();
		}
        
        protected internal Point NewLocation
        {
            get 
            {
				return this.m_NewLocation;
			}
            set 
            {
                m_NewLocation=value;
			}
        }
        protected internal int NewFixedWidth
        {
            get 
            {
				return this.m_NewFixedWidth;
			}
            set 
            {
                m_NewFixedWidth=value;
			}
        }

		/// <summary>
		/// One pass over Buttons sizes each button to its MinSize width and the common height H,
		/// places it at y = m_Padding after the running x W, and accumulates MinWidth and MaxWidth.
		/// It does nothing while the container has StopUpdate set or before OnLoad, and any
		/// exception abandons the pass silently. Example: two visible 23-pixel buttons no taller
		/// than 20, the second starting a group, no fixed width: the first goes to x 35 and W
		/// becomes 58; padding makes W 60, the second goes to 65 and W becomes 88; adding the
		/// drop-down area gives a 118 x 25 bar.
		/// </summary>
		private void CalcLayout() 
		{
			try 
			{
				bool stopUpdate = false;
				if (this.ToolBarContainer != null) stopUpdate = this.ToolBarContainer.StopUpdate;
				if (stopUpdate == false)
				{
					if (m_LoadComplete)
					{
						m_HasHiddenButtons = false;
						// W is the running right edge of the laid-out buttons and starts just
						// after the grip.
						int W     = m_AnkerWidth;
						m_MaxWidth = 0;
						m_MinWidth = 0;
						m_MinWidth = W;
						m_MaxWidth = W;
						// H is the tallest MinSize height among actually visible buttons, never
						// below 20; every button not hidden at design time is later stretched to
						// it.
						int H = 20;
						for (int i=0; i < this.Buttons.Count; i++)
						{
							if (this.Buttons[i].InnerVisible)
							{
								if (this.Buttons[i].MinSize.Height > H)
								{
									H = this.Buttons[i].MinSize.Height;
								}
							}
						}

						bool HasFixedWidth = false;
						if(this.FixedWidth != -1) HasFixedWidth = true;

						bool firstButton = true;
						for(int i=0; i < this.Buttons.Count; i++)
						{
							this.Buttons[i].BeginGroup_Virtual = false;
							int Bw = this.Buttons[i].Width; if (this.Buttons[i].BeginGroup) Bw+=m_BeginGroupWidth;
							// With a fixed width, a button whose width plus group gap would pass
							// FixedWidth minus the drop-down area is marked not Displayed.
							// Example: FixedWidth 100 leaves 70, so with W at 58 a 23-pixel group
							// button (28) reaches 86 and is pushed out. The padding added below is
							// not part of this check.
							if (HasFixedWidth == true && W + Bw > FixedWidth-m_AddButtonsWidth)
							{
								m_HasHiddenButtons = true;
								this.Buttons[i].Displayed = false;
							}
							else
							{	
								// Once one button has been pushed out, every later one is too even
								// if it would fit, so the overflowed buttons form a trailing run.
								if (i>0 && this.Buttons[i-1] != null && !this.Buttons[i-1].Displayed) 
								{
									this.Buttons[i].Displayed = false;
								}
								else
								{
									this.Buttons[i].Displayed = true;
								}
							}

							// Padding counts toward W only for buttons that take space (actually
							// visible, or any in the designer) and never before index 0; MaxWidth
							// counts it for every button not hidden at design time.
							if (this.IsDesignMode || this.Buttons[i].InnerVisible) if (i>0) W += m_Padding;
							if (this.Buttons[i].DesignTimeVisible && i > 0) m_MaxWidth+=m_Padding;

							// Size and Location are assigned only when they differ from the
							// target, which avoids redundant property sets on every pass.
							if (this.Buttons[i].DesignTimeVisible) 
                                if (this.Buttons[i].Height != H || this.Buttons[i].Width != this.Buttons[i].MinSize.Width)
                                    this.Buttons[i].Size = new Size(this.Buttons[i].MinSize.Width, H);

							if (this.Buttons[i].DesignTimeVisible) 
							{
								// Only buttons after the first one that takes space can get the
								// group gap; the first sits directly after the grip even if
								// BeginGroup is set.
								if (firstButton == false) 
								{
									if (this.Buttons[i].BeginGroup == true) 
									{
										if (this.Buttons[i].Location.X != W + m_BeginGroupWidth || this.Buttons[i].Location.Y != m_Padding) 
											this.Buttons[i].Location = new Point(W + m_BeginGroupWidth, m_Padding);
									}
									else 
									{
										bool beginGroup = false;
										try 
										{
											// When the previous button is hidden, walk back past
											// buttons that are neither visible nor group starts;
											// if the walk stops on a hidden group start, this
											// button inherits its separator through
											// BeginGroup_Virtual, so hiding the first button of a
											// group keeps the gap before the group's next visible
											// button. Here !x == true means !x.
											if (i > 0 &! this.Buttons[i-1].Visible == true) 
											{
												int t = i-1;
												for (;t >= 0 &! (this.Buttons[t].Visible == true ||  this.Buttons[t].BeginGroup == true);t--) {}
												if (t >= 0 &! this.Buttons[t].Visible == true && this.Buttons[t].BeginGroup == true)beginGroup = true;
											}
										}catch{}
										if (beginGroup)
										{
											this.Buttons[i].BeginGroup_Virtual = true;
											if (this.Buttons[i].Location.X != W + m_BeginGroupWidth || this.Buttons[i].Location.Y != m_Padding) 
												this.Buttons[i].Location = new Point(W + m_BeginGroupWidth, m_Padding);
										}
										else
										{
											if (this.Buttons[i].Location.X != W || this.Buttons[i].Location.Y != m_Padding) 
												this.Buttons[i].Location = new Point(W, m_Padding);
										}
									}
								}
								else
								{
									if (this.Buttons[i].Location.X != W || this.Buttons[i].Location.Y != m_Padding) 
										this.Buttons[i].Location = new Point(W, m_Padding);
								}
							}

							// W advances by the width plus any real or inherited group gap for the
							// same buttons that received padding, keeping the next button's x in
							// step with what was placed.
							if (this.IsDesignMode || this.Buttons[i].InnerVisible) 
							{
								W += this.Buttons[i].Width; 
								if (firstButton == false)
								{
									if (this.Buttons[i].BeginGroup == true || this.Buttons[i].BeginGroup_Virtual) W+=m_BeginGroupWidth;
								}
							}
							// MaxWidth sums buttons wanted visible (both flags set, or any in the
							// designer), regardless of whether FixedWidth hid them.
							if (this.IsDesignMode || this.Buttons[i].DesignTimeVisible && this.Buttons[i].OuterVisible == true) 
							{
								m_MaxWidth+=this.Buttons[i].Width;
								if (firstButton == false)
								{
									if (this.Buttons[i].BeginGroup == true || this.Buttons[i].BeginGroup_Virtual) m_MaxWidth+=m_BeginGroupWidth;
								}
							}
							if (this.IsDesignMode || this.Buttons[i].InnerVisible) firstButton = false;
						}
						// Both the actual width and the limits reserve the drop-down area; with no
						// buttons the bar is 35 + 30 = 65 pixels wide.
						W+= m_AddButtonsWidth;
						m_MinWidth+= m_AddButtonsWidth;
						m_MaxWidth+= m_AddButtonsWidth;
						
						// A fixed width overrides the computed one; the height is H plus 5, which
						// with H at least 20 is never below 25.
						if(HasFixedWidth == true)W=FixedWidth;
						if (Width != W || Height != H+5) 
							Size = new Size(W, Math.Max(H+5, 25));
					}
				}
			} catch 
			{}
		}
		
		/// <summary>
		/// Position changes go through the container, which decides the final placement; without a
		/// container a drag does nothing.
		/// </summary>
		private void MoveTo(int x, int y)
		{
			if (this.ToolBarContainer != null) this.ToolBarContainer.MoveToolBar(this, x, y);
		}
		#endregion

		#region Toolbar Events
		protected override void OnMouseLeave(System.EventArgs e) 
		{
			AddButtonsActive = false;
			base.OnMouseLeave (e);
		}

		/// <summary>
		/// While dragging, e.X and e.Y are client offsets, so adding them to Location approximates
		/// the pointer in the parent's coordinates; releasing the left button ends the drag here as
		/// well as in OnMouseUp.
		/// </summary>
		protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
		{
			if (this.MoveActive == true) 
			{
				if (e.Button == MouseButtons.Left) 
					MoveTo(this.Location.X+e.X, this.Location.Y+e.Y);
				else
					this.MoveActive = false;
				}
				else
				{
					// Hover hit-testing: the grip shows the move cursor, the last 30 pixels arm
					// the drop-down area, and anything else clears it.
					if (e.X < m_AnkerWidth) 
					{
						AddButtonsActive = false;
						Cursor                = Cursors.SizeAll;
					}
					else if (e.X < this.Width && e.X > this.Width - m_AddButtonsWidth)
					{
						AddButtonsActive = true;
						Cursor                = Cursors.Default;
					}
					else
					{
						AddButtonsActive = false;
						Cursor                = Cursors.Default;
					}
				}
			base.OnMouseMove (e);
		}
  
        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
			if (this.MoveActive == false) 
            {
                if (e.Button == MouseButtons.Left && AddButtonsActive == true && m_ToolBarContainer != null)
                {
                    // This reads as container not null and ParentDesignMode true: in the designer
                    // the container raises its design-time add/remove event, otherwise the
                    // overflow menu is built here.
                    if (this.ToolBarContainer != null &! this.ToolBarContainer.ParentDesignMode == false)
                    {
                        try 
						{
							this.ToolBarContainer.FIRE_AddRemoveButtonsDesignTime(this);
						} catch
						{}
                    }
                    else
                    {
                        RichContextMenu cMenu = new RichContextMenu();
                        RichMenuItem mi;
                        int v = 0;
                        for (int i=0; i < this.Buttons.Count; i++)
                        {
                            // Lists only buttons wanted visible that FixedWidth pushed out
                            // (DesignTimeVisible, Visible, not Displayed); each item carries its
                            // button in Tag for Menu_ButtonItem_Click.
                            if (this.Buttons[i].DesignTimeVisible == true &! this.Buttons[i].OuterVisible == false &! this.Buttons[i].Displayed == true)
                            {
                                mi = new RichMenuItem(this.Renderer, this.Buttons[i].ToolTipText);
                                if (m_ImageList != null) if (this.Buttons[i].ImageIndex > 0 && this.Buttons[i].ImageIndex < m_ImageList.Images.Count) 
                                    mi.Icon = m_ImageList.Images[this.Buttons[i].ImageIndex];
                                mi.Checked     = false;
                                mi.Tag        = this.Buttons[i];
                                mi.Click     += new System.EventHandler(this.Menu_ButtonItem_Click);
                                cMenu.MenuItems.Add(mi);
                                v++;
                            }
                        }
                        // The separator is added only when at least one overflow item precedes it.
                        if (v > 0)
                        {
                            mi = new RichMenuItem(this.Renderer, "-");
                            mi.Checked     = false;
                            cMenu.MenuItems.Add(mi);
                        }
                        mi = new RichMenuItem(this.Renderer, "Add or Remove Buttons");
                        mi.Checked     = false;
                        mi.Click     += new System.EventHandler(this.Add_Remove_Buttons_Click);
                        cMenu.MenuItems.Add(mi);
                        // m_ContextMenu brackets the Show call so paints during it draw the
                        // drop-down area highlighted; the Invalidate afterwards redraws it in its
                        // normal state.
                        m_ContextMenu = true;
                        cMenu.Show(this, new Point(this.Width - m_AddButtonsWidth, this.Height));
                        m_ContextMenu = false;
                        Invalidate();
                    }
                }
                else if (e.Button == MouseButtons.Left && e.X < m_AnkerWidth)
                    this.MoveActive = true;
            }
            base.OnMouseDown (e);
        }

		private Point m_OldLocation;
		private Point OldLocation
		{
			get 
			{
				return this.m_OldLocation;
			}
			set 
			{
                m_OldLocation=value;
			}
		}

		/// <summary>
		/// A layout-changed notice goes out only if a drag actually moved the bar, and exceptions
		/// such as a missing container are ignored; focus is handed back on every mouse up and the
		/// drag ends.
		/// </summary>
		protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
		{
			try 
			{
				if (this.MoveActive) if (this.OldLocation.X != this.Location.X || this.OldLocation.Y != this.Location.Y) this.ToolBarContainer.FIRE_LayoutChanged();
			} catch {}
			FIRE_RETURN_FOCUS();
			this.MoveActive = false;
			base.OnMouseUp (e);
		}

		/// <summary>
		/// Painting order: background gradient, grip dots, drop-down area, its glyph, overflow
		/// chevrons when buttons are hidden, then group separators. Nothing is drawn without a
		/// renderer, and any drawing error is swallowed so base.OnPaint still runs.
		/// </summary>
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			int y = 5;
			try 
			{
				if (Renderer != null)
				{
					System.Drawing.Brush b = new LinearGradientBrush(this.ClientRectangle, Renderer.BackColor_LightLight, Renderer.BackColor_Light, 90.0f, false);
					e.Graphics.FillRectangle(b, e.ClipRectangle);
					try 
					{
						// Grip dots every 4 pixels from y 5 while y < Height - 6; a 25-pixel bar
						// gets dots at 5, 9, 13 and 17.
						for (;y < this.Height - (m_Padding*3); y+=4) 
						{
							e.Graphics.FillRectangle(Renderer.Toolbar_BackBrush_Dark, 3, y, 2, 2);
							e.Graphics.DrawLine(Renderer.Toolbar_Pen_LightLight, 5, y+1, 5, y+2);
							e.Graphics.DrawLine(Renderer.Toolbar_Pen_LightLight, 4, y+2, 5, y+2);
						}
					} catch {}
					System.Drawing.Rectangle R;
					System.Drawing.Brush b2 = null;
					// The vertical gradient rectangle starts above the control, so only its lower
					// part shows; the offset (-20 on hover, -30 with the menu open, -60 idle) and
					// the colours distinguish the three states.
					if (m_AddButtonsActive) 
					{
						R = new Rectangle(0, -20, 30, Math.Max(100, 20+this.Height));
						b2 = new LinearGradientBrush(R, Renderer.BackColor_LightLight, Renderer.HightLightColor, 90.0f, false);
					}
					else
					{
						if (m_ContextMenu) 
						{
							R = new Rectangle(0, -30, 30, Math.Max(100, 30+this.Height));
							b2 = new LinearGradientBrush(R, Renderer.BackColor_LightLight, Renderer.HightLightColor, 90.0f, false);
						}
						else 
						{
							R = new Rectangle(0, -60, 30, Math.Max(100, 60+this.Height));
							b2 = new LinearGradientBrush(R, Renderer.BackColor, Renderer.BackColor_Dark, 90.0f, false);
						}
					}
					// The path outlines the drop-down strip with stepped corners, and clipping to
					// it keeps the gradient fill inside that shape.
					System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();			// paint the menu button
					int W                                   = this.Width;
					int H                                   = this.Height;
					Point[] P = new Point[]{
											 new Point(this.Width - m_AddButtonsWidth, 0), 
											 new Point(W-2, 0), 
											 new Point(W-1, 1), 
											 new Point(W, 2),
											 new Point(W, H-2), 
											 new Point(W-1, H-1),
											 new Point(W -2, H),
											 new Point(this.Width - m_AddButtonsWidth, H), 
											 new Point(this.Width - m_AddButtonsWidth+1, H-1), 
											 new Point(this.Width - m_AddButtonsWidth+2, H-2), 
											 new Point(this.Width - m_AddButtonsWidth+2, 2), 
											 new Point(this.Width - m_AddButtonsWidth+1, 1),
											 new Point(this.Width - m_AddButtonsWidth, 0)
										   };
					gp.AddLines(P);
					e.Graphics.SetClip(gp);
					e.Graphics.FillRectangle(b2,this.Width - m_AddButtonsWidth, 0,  m_AddButtonsWidth, this.Height);
					e.Graphics.ResetClip();
					// st anchors the glyph 12 pixels above the bottom edge: a short bar above a
					// small down-pointing triangle, each with a white highlight.
					int st=12;
					e.Graphics.DrawLine(System.Drawing.Pens.Black, this.Width-8, this.Height-st+2, this.Width-4, this.Height-st+2);
					e.Graphics.DrawLine(System.Drawing.Pens.White, this.Width-7, this.Height-st+3, this.Width-3, this.Height-st+3);
					e.Graphics.FillPolygon(System.Drawing.Brushes.Black, 
						new Point[]{
									   new Point(this.Width-8, this.Height-st+5),
									   new Point(this.Width-4, this.Height-st+5),
									   new Point(this.Width-6, this.Height-st+7)
								   }
						 );
					e.Graphics.DrawLine(System.Drawing.Pens.White, this.Width - 5, this.Height-st+7, this.Width-4, this.Height-st+6);
					e.Graphics.DrawLine(System.Drawing.Pens.White, this.Width - 5, this.Height-st+8, this.Width-3, this.Height-st+6);
					// Two small right-pointing triangles near the top right corner signal that
					// FixedWidth hid some buttons.
					if (m_HasHiddenButtons)
					{
						e.Graphics.FillPolygon(System.Drawing.Brushes.Black, 
							new Point[]{
										   new Point(this.Width-5, 4),
										   new Point(this.Width-3, 6),
										   new Point(this.Width-5, 8)
									   }
							);
						e.Graphics.DrawLine(System.Drawing.Pens.White, this.Width-4, 8, this.Width-3, 6);
						e.Graphics.DrawLine(System.Drawing.Pens.White, this.Width-4, 7, this.Width-3, 6);

						e.Graphics.FillPolygon(System.Drawing.Brushes.Black, 
							new Point[]{
										   new Point(this.Width-9, 4),
										   new Point(this.Width-7, 6),
										   new Point(this.Width-9, 8)
									   }
							);
						e.Graphics.DrawLine(System.Drawing.Pens.White, this.Width-8, 8, this.Width-7, 6);
						e.Graphics.DrawLine(System.Drawing.Pens.White, this.Width-8, 7, this.Width-7, 6);
					}
					for (int i=0; i < this.Buttons.Count; i++)
					{
						if (this.Buttons[i].BeginGroup || this.Buttons[i].BeginGroup_Virtual)
						{
							if (this.Buttons[i].InnerVisible) 
							{
								// Separators are drawn for real or inherited group starts that are
								// visible, lie past the grip and end more than 8 pixels before the
								// right edge; the two lines fall inside the 5-pixel group gap.
								if (this.Buttons[i].Location.X > m_AnkerWidth +2                 &&
									this.Buttons[i].Left - 4          < this.Width -12  &&
									this.Buttons[i].Left + this.Buttons[i].Width < this.Width - 8)
								{
									e.Graphics.DrawLine(Renderer.Toolbar_Pen_Dark,      this.Buttons[i].Left - 4, m_Padding+2, this.Buttons[i].Left - 4, this.Height - 5);
									e.Graphics.DrawLine(Renderer.Toolbar_Pen_LightLight, this.Buttons[i].Left - 3, m_Padding+2, this.Buttons[i].Left - 3, this.Height -5);
								}
							}
						}
					}
				}
			}
			catch {}
			base.OnPaint (e);
		}

		protected override void OnResize(System.EventArgs e)
		{
			_Resize();
			base.OnResize (e);
		}
		
		/// <summary>
		/// Sets the control's Region to a rectangle with corners cut by two pixels so the bar's
		/// corners are not drawn; OnLoad and OnResize call it to keep the shape matching the size.
		/// </summary>
		private void _Resize() 
		{
			try
			{
				System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();			// setting region for menu button
				int W                                   = this.Width;
				int H                                   = this.Height;

				Point[] P = new Point[]{
											new Point(2, 0), 
											new Point(W-2, 0), 
											new Point(W-1, 1), 
											new Point(W, 2),
											new Point(W, H-2), 
											new Point(W-1, H-1),
											new Point(W -2, H),
											new Point(2, H), 
											new Point(1, H-1), 
											new Point(0, H-2), 
											new Point(0, 2), 
											new Point(1, 1),
											new Point(2, 0)
										};
				gp.AddLines(P);
				this.Region = new System.Drawing.Region(gp);
			} catch {}
		}

        /// <summary>
        /// Only controls whose exact type is ButtonItem are registered, as subclasses fail the
        /// GetType test; each is wired to button_Activate and takes the renderer's back colour. The
        /// Contains check keeps a button from being listed twice, and layout re-runs for any added
        /// control.
        /// </summary>
        protected override void OnControlAdded(System.Windows.Forms.ControlEventArgs e)
        {             
            ButtonItem b = null;
            if (e.Control.GetType() == typeof(ButtonItem))
            {
                b = (ButtonItem) e.Control;                
                if (b != null) {
                    b.Activate += new System.EventHandler(this.button_Activate);
                    if (this.Renderer != null) {b.BackColor = this.Renderer.BackColor;}
                    if (!Buttons.Contains(b)) Buttons.Add(b);
                }
            }
			CalcLayout();
			base.OnControlAdded(e);
        }

        /// <summary>
        /// Mirrors OnControlAdded: removing a ButtonItem control also drops it from Buttons, then
        /// layout re-runs.
        /// </summary>
        protected override void OnControlRemoved(System.Windows.Forms.ControlEventArgs e)
        {            
            ButtonItem b = null;
            if (e.Control.GetType() == typeof(ButtonItem))
            {
                b = (ButtonItem) e.Control;                
                if (b != null) {if (Buttons.Contains(b)) Buttons.Remove(b);}            
            }
			CalcLayout();
			base.OnControlRemoved(e);
        }
		#endregion

        #region ReturnFocus EventHandler
        private ReturnFocusEventHandler m_ReturnFocusHandler;					// ReturnFocus
        /// <summary>
        /// MethodImplOptions.Synchronized on instance accessors locks the toolbar instance while
        /// subscribing or unsubscribing.
        /// </summary>
        public event ReturnFocusEventHandler ReturnFocus
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {m_ReturnFocusHandler += value;}
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {m_ReturnFocusHandler -= value;}
        }
        /// <summary>
        /// With no subscriber the delegate is null and invoking it throws; the catch turns that,
        /// like any handler exception, into a no-op.
        /// </summary>
        internal void FIRE_RETURN_FOCUS()
        {
            try {m_ReturnFocusHandler(this, new System.EventArgs());} catch {}
        }
        #endregion

        #region Override
        protected override void OnLocationChanged(EventArgs e)
        {
            base.OnLocationChanged (e);
        }
        #endregion

        #region ----------------------  BUTTON EVENT HANDLER -------------------------
        private ButtonClickEventHandler m_ButtonClickHandler;
        public event ButtonClickEventHandler ButtonClick
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {m_ButtonClickHandler += value;}
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {m_ButtonClickHandler -= value;}
        }

        /// <summary>
        /// Re-raises a button's Activate as ButtonClick with the toolbar as sender and the button
        /// in the event args; with no subscriber nothing happens.
        /// </summary>
        private void button_Activate(object sender, System.EventArgs e)
        {
            try {m_ButtonClickHandler(this, new Garlanix.ToolbarLib.ToolBarItemEventArgs((Garlanix.ToolbarLib.ButtonItem) sender));} catch {}
        }
        #endregion

        #region GarlaNix.Menu - AddRemoveButtons Event Handling
        /// <summary>
        /// Builds a checklist of every button not hidden at design time, each item checked by the
        /// button's Visible state and tagged with the button, and shows it below the drop-down area
        /// in screen coordinates; toggling an item goes to CM_CheckedChanged and closing the list
        /// returns focus.
        /// </summary>
        private void Add_Remove_Buttons_Click(object sender, System.EventArgs e)
        {
            try
            {                
                Garlanix.Menu.ContextMenuS m = new Garlanix.Menu.ContextMenuS(this.Renderer, this.m_ImageList);
                for (int i=0; i < this.Buttons.Count; i++)
                {
                    Garlanix.ToolbarLib.ButtonItem b = null;
                    b = this.Buttons[i];
                    if (b != null && b.DesignTimeVisible == true)
                    {
                        m.AddMenuItem(b.ToolTipText, b.ImageIndex, b.Visible, b);
                    }
                }
                m.CheckedChanged += new Garlanix.Menu.Event_ItemCeckedChanged_EventHandler(CM_CheckedChanged);
                Point P = new Point(this.Width - m_AddButtonsWidth, this.Height);
                P = this.PointToScreen(P);
                m.Show(P);
                m.Deactivate += new System.EventHandler(CM_Deactivate);
            } catch {}
        }

        /// <summary>
        /// Clicking an overflow item acts like pressing the hidden button: the ButtonItem stored in
        /// Tag is reported through ButtonClick.
        /// </summary>
        private void Menu_ButtonItem_Click(object sender, System.EventArgs e)
        {
            try
            {
                Garlanix.ToolbarLib.ButtonItem bi = null;
                Garlanix.ToolbarLib.RichMenuItem m = null;
                m = (Garlanix.ToolbarLib.RichMenuItem) sender;
                if (m != null)
                {
                    bi = (Garlanix.ToolbarLib.ButtonItem) m.Tag;
                    if (bi != null) this.m_ButtonClickHandler(this, new Garlanix.ToolbarLib.ToolBarItemEventArgs(bi));
                }
            } catch {}
        }

        /// <summary>
        /// Button visibility follows the check state directly; items without a Tag are ignored, and
        /// a Tag that is not a ButtonItem fails the cast inside the try.
        /// </summary>
        private void CM_CheckedChanged(object sender, Garlanix.Menu.Event_ItemCheckedChanged_EventArgs e)
        {
            try
            {
                if (e.MenuItem != null && e.MenuItem.Tag != null)
                {
                    Garlanix.ToolbarLib.ButtonItem b = null;
                    b = (Garlanix.ToolbarLib.ButtonItem) e.MenuItem.Tag;
                    if (b != null)
                    {
                        if (e.Checked == true) b.Visible = true; else b.Visible = false;
                    }
                }
            } catch {}
        }

        /// <summary>
        /// Closing the Add or Remove list hands focus back the same way a mouse up does.
        /// </summary>
        private void CM_Deactivate(object sender, System.EventArgs e)
        {
            FIRE_RETURN_FOCUS();
        }
        #endregion
	}
}
