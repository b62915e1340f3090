/*
 * Hosts ToolBar controls in horizontal rows and lays them out itself instead of relying on
 * docking. Each toolbar carries a row number (DockLine), a requested x position (DockOffset) and a
 * remembered row (Prefered_DockLine). CalcLayout renumbers the rows to 0..n-1, places each row's
 * toolbars from left to right, shifts and narrows them to fit the control's width, and sets the
 * control's height to the total row height. Added ToolBar controls register themselves through
 * OnControlAdded, OnLoad runs the first layout and enables later DoLayout calls, and the Move
 * methods change a toolbar's row before laying out again. SaveLayout and LoadLayout write and read
 * the arrangement as XML, and a right click opens a menu that hides or shows toolbars.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.Resources;

namespace Garlanix.ToolbarLib
{		

	/// <summary>
	/// Only children whose runtime type is exactly ToolBar are tracked, and CalcLayout sets their
	/// positions and widths.
	/// </summary>
	[Designer(typeof (ToolBarContainer_Designer))]       
	class ToolBarContainer:UserControl
	{
		private ToolTip m_ToolTip = new ToolTip();
		/// <summary>
		/// Set from outside; while true, mouse downs raise ButtonClickDesignTime instead of opening
		/// the toolbar menu.
		/// </summary>
		private bool m_ParentDesignMode = false;
		/// <summary>
		/// While true, DoLayout and FIRE_LayoutChanged do nothing.
		/// </summary>
		private bool m_StopUpdate = false;
		/// <summary>
		/// Set at the end of OnLoad; it gates DoLayout, LoadLayout and the restoring of remembered
		/// rows in CalcLayout.
		/// </summary>
		private bool m_Application_Initialized = false;
		/// <summary>
		/// True only inside the Move methods, so that CalcLayout keeps the row a move has just
		/// chosen instead of restoring Prefered_DockLine.
		/// </summary>
		private bool m_Move_ToolBar = false;
		private ToolBarRenderer m_Renderer = new ToolBarRenderer();
		private ToolBarCollection m_ToolBarCollection = new ToolBarCollection();

		/// <summary>
		/// False while CalcLayout or LoadLayout runs; DoLayout does nothing then, so a layout
		/// request that arrives mid-calculation is dropped.
		/// </summary>
		private bool m_LoadComplete = false;

		private LayoutChangedEventHandler m_LayoutChanged;		
        public event LayoutChangedEventHandler LayoutChanged 
		{
			add
			{
				m_LayoutChanged += value;
			}
			remove
			{
				m_LayoutChanged -= value;
			}
		}        

		private ButtonClickDesignTimeEventHandler m_ButtonClickDesignTime;
		internal event ButtonClickDesignTimeEventHandler ButtonClickDesignTime 
		{
			add
			{
				m_ButtonClickDesignTime += value;
			}
			remove
			{
				m_ButtonClickDesignTime -= value;
			}
		}

		private AddRemoveButtonsDesignTimeEventHandler m_AddRemoveButtonsDesignTime;
		internal event AddRemoveButtonsDesignTimeEventHandler AddRemoveButtonsDesignTime
		{
			add
			{
				m_AddRemoveButtonsDesignTime += value;
			}
			remove
			{
				m_AddRemoveButtonsDesignTime -= value;
			}
		}         
		
		/// <summary>
		/// Handlers are invoked directly; with no subscribers the delegate is null, and the
		/// exception that follows, like any thrown by a handler, is swallowed.
		/// </summary>
		protected internal void FIRE_AddRemoveButtonsDesignTime(ToolBar toolbar)
		{
			try
			{
				this.m_AddRemoveButtonsDesignTime(toolbar, new EventArgs());
			}
			catch{}
		}

		/// <summary>
		/// Raised only once a calculation has finished and updates are not stopped; CalcLayout
		/// calls it after positions have actually changed.
		/// </summary>
		protected internal void FIRE_LayoutChanged()
		{
			try
			{
				if ((this.LoadComplete) && (!this.StopUpdate))
				{
					this.m_LayoutChanged(this, new EventArgs());
				}
			}
			catch{}
		}
		  
		protected internal bool ParentDesignMode
		{
			get
			{
				return m_ParentDesignMode;
			}
			set
			{
				m_ParentDesignMode = value;
			}
		}

		protected internal ToolTip ToolTipProvider
		{
			get
			{
				return m_ToolTip;
			}
		}

		protected internal bool StopUpdate
		{
			get
			{
				return m_StopUpdate;
			}
			set
			{
				m_StopUpdate = value;
			}
		}

		private System.ComponentModel.IContainer components = null;

		public ToolBarContainer()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// Tooltips stay inactive until OnLoad has registered the button tooltips.
			this.ToolTipProvider.Active = false;
			// Together with AllPaintingInWmPaint and DoubleBuffer, this lets OnPaint draw the
			// gradient off-screen with no separate background erase.
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.DoubleBuffer, true);
		}

		public ToolBarContainer(Color backColor, Color highlightColor)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			try
			{this.BackColor = backColor;}
			catch{}
			// Replaces the default renderer from the field initializer, so the painted gradient
			// and added toolbars use these colors.
			this.m_Renderer = new ToolBarRenderer(backColor, highlightColor);
			this.ToolTipProvider.Active = false;			
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.DoubleBuffer, true);
		}


		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ToolBarContainer)); 
            this.Name = "ToolBarContainer"; 

            this.Size = new System.Drawing.Size(472, 288); 
		} 
 
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Public Properties
		/// <summary>
		/// Private, so it cannot be reached from outside this class; the setter keeps the control's
		/// color and the renderer's color in step.
		/// </summary>
		[Category("Appearance")]
		private Color Toolbar_BackColor
		{
			get
			{
				return m_Renderer.BackColor;
			}
			set
			{
				this.BackColor = value;
				m_Renderer.BackColor = value;
			}
		}

		/// <summary>
		/// The Browsable(false) members that follow only hide inherited properties from the
		/// property grid; get and set pass straight to the base.
		/// </summary>
		[Browsable(false)]
		public override Color BackColor
		{
			get {return base.BackColor;}
			set {base.BackColor = value;}
		}

		[Browsable(false)]
		public override System.Drawing.Image BackgroundImage
		{
			get {return base.BackgroundImage;}
			set {base.BackgroundImage = value;}
		}

		[Browsable(false)]
        [Category("Layout")]
		public Size AutoScrollMargin
		{
			get {return base.AutoScrollMargin;}
			set {base.AutoScrollMargin = value;}
		}

		[Browsable(false)]
		[Category("Layout")]
        public Size AutoScrollMinSize
		{
			get {return base.AutoScrollMinSize;}
			set {base.AutoScrollMinSize = value;}
		}

		[Browsable(false)]
		[Category("Layout")]
        public override bool AutoScroll
		{
			get {return base.AutoScroll;}
			set {base.AutoScroll = value;}
		}		

		[Browsable(false)]
		public ImeMode ImeMode
		{
			get {return base.ImeMode;}
			set {base.ImeMode = value;}			
		}

		[Browsable(false)]
		public override Cursor Cursor
		{
			get {return base.Cursor;}
			set {base.Cursor = value;}			
		}

		[Browsable(false)]
		public override Color ForeColor
		{
			get {return base.ForeColor;}
			set {base.ForeColor = value;}			
		}

		[Browsable(false)]
		public override bool AllowDrop
		{
			get {return base.AllowDrop;}
			set {base.AllowDrop = value;}			
		}

		[Browsable(false)]
		public override RightToLeft RightToLeft
		{
			get {return base.RightToLeft;}
			set {base.RightToLeft = value;}			
		}

		/// <summary>
		/// True only when the control is sited in a designer that reports DesignMode; layout and
		/// row bookkeeping then include hidden toolbars as well.
		/// </summary>
		private bool IsDesignMode
		{
			get
			{
				try
				{
					if ((this.Site != null) && (this.Site.DesignMode))
					{
						return true;
					}
				}
				catch{}
				return false;
			}			
		}

		protected internal ToolBarRenderer Renderer
		{
			get 
			{
				return this.m_Renderer;
			}
		}
		#endregion

		#region Own Methods
		public ToolBarCollection ToolBars
		{
			get
			{
				return this.m_ToolBarCollection;
			}
		}

		protected internal bool LoadComplete
		{
			get
			{
				return this.m_LoadComplete;
			}
		}

		/// <summary>
		/// Scans from the end and returns the index just after the last entry whose DockOffset is
		/// not greater than offset. Inserting there keeps ascending order and puts equal offsets
		/// after existing ones; for offsets 10 and 30 and a new 20, it returns 1.
		/// </summary>
		private int GetListIndex(ArrayList list, int offset)
		{
			int insertAt = list.Count;
			while ((insertAt > 0) && (((ToolBar)list[insertAt - 1]).DockOffset > offset))
				insertAt--;
			return insertAt;
		}

		/// <summary>
		/// Same insertion-point search over plain ints; CalcLayout uses it to sort the distinct row
		/// numbers.
		/// </summary>
		private int GetListIndex2(ArrayList list, int val)
		{
			int insertAt = list.Count;
			while ((insertAt > 0) && ((int) list[insertAt - 1] > val))
				insertAt--;
			return insertAt;
		}

		/// <summary>
		/// Spreads the rows onto even numbers (0, 1, 2 become 0, 2, 4). A toolbar then moved by one
		/// lands on an odd number between two rows and becomes a row of its own; CalcLayout later
		/// renumbers the rows back to consecutive values.
		/// </summary>
		private void DoubleDockLines()
		{
			for (int i = 0; i < this.ToolBars.Count; i++)
			{
				this.ToolBars[i].DockLine = this.ToolBars[i].DockLine * 2;
			}
		}

		/// <summary>
		/// Counts hidden toolbars too.
		/// </summary>
		private int ToolbarsInRow(int row)
		{
			int cnt = 0;
			for (int i = 0; i < this.ToolBars.Count; i++)
			{
				if (row == this.ToolBars[i].DockLine)
				{
					cnt++;
				}
			}
			return cnt;
		}

		/// <summary>
		/// Results are staged in NewLocation and NewFixedWidth and copied to the toolbars only at
		/// the end of each row. Any exception ends the pass silently and leaves later rows
		/// unplaced.
		/// </summary>
		private void CalcLayout()
		{
			bool raiseLayoutChanged = false;
			Hashtable hashLines = null;
			// While this is false, DoLayout ignores requests, so changes made to toolbars here
			// cannot start a nested pass; the finally block sets it back.
			this.m_LoadComplete = false;
			try
			{
				ToolBarCollection toolbars = new ToolBarCollection();
				for (int i = 0; i < this.ToolBars.Count; i++)
				{
					if (this.ToolBars[i].ToolBarContainer == null)
					{
						this.ToolBars[i].ToolBarContainer = this;
					}
					// Outside a move and after OnLoad, a visible toolbar whose row differs from
					// its remembered row is put back; -1 means no row is remembered.
					if ((this.m_Move_ToolBar == false) &&
						(this.m_Application_Initialized) &&
						(this.ToolBars[i].Prefered_DockLine != -1) &&
						(this.ToolBars[i].InnerVisible) &&
						(this.ToolBars[i].Prefered_DockLine != (this.ToolBars[i].DockLine)))
					{
						this.ToolBars[i].DockLine = this.ToolBars[i].Prefered_DockLine;
					}
					// In the designer, hidden toolbars take up space too; at run time only
					// InnerVisible ones are laid out, and the rest keep their old positions.
					if ((this.IsDesignMode) || (this.ToolBars[i].InnerVisible))
					{
						toolbars.Add(this.ToolBars[i]);
					}
				}

				int x = 0, y = 0;
				int maxDockLine = 0;
				ToolBar toolbar = null;

				hashLines = new Hashtable();
				for (int i = 0; i < (toolbars.Count); i++)
				{
					try
					{
						// The Hashtable serves as a set of distinct rows; adding a row a second
						// time throws, and that is ignored.
						hashLines.Add(toolbars[i].DockLine, 1);
					}
					catch{}
					if (toolbars[i].DockLine > maxDockLine)
					{
						maxDockLine = toolbars[i].DockLine;
					}
				}

				ArrayList ar = new ArrayList();
				IDictionaryEnumerator hashLinesEnumerator = hashLines.GetEnumerator();
				while (hashLinesEnumerator.MoveNext())
				{
					// Insertion sort of the distinct rows into ascending order.
					ar.Insert(this.GetListIndex2(ar, (int) hashLinesEnumerator.Key), (int) hashLinesEnumerator.Key);
				}

				hashLines = new Hashtable();
				for (int i = 0; i < ar.Count; i++)
				{
					// Maps each row number to its rank, so rows {0, 3, 7} become 0, 1, 2, closing
					// the gaps that moves and DoubleDockLines leave.
					hashLines.Add((int)ar[i], i);
				}

				//Line umordnen
				for (int i = 0; i < (toolbars.Count); i++)
				{
					int lineNo = 0;
					// Only toolbars being laid out are renumbered; hidden toolbars at run time
					// keep their old numbers.
					lineNo = (int) hashLines[toolbars[i].DockLine];
					toolbars[i].DockLine = lineNo;
				}

				int lineCount = 0;
				// The bound is the maximum before renumbering. For non-negative rows it is at
				// least the highest rank, and numbers with no toolbars add no height.
				for (int j = 0; j < (maxDockLine + 1); j++)
				{
					int maxLineHeight = 0;
					ToolBarCollection tmpToolbars = new ToolBarCollection();
					for (int i = 0; i < (toolbars.Count); i++)
					{
						if (toolbars[i].DockLine == j)
						{
							// Each row is built in the order that GetListIndex_ByOffset gives for
							// DockOffset, and the tallest toolbar sets the row height.
							tmpToolbars.Insert(tmpToolbars.GetListIndex_ByOffset(toolbars[i].DockOffset), toolbars[i]);
							if (toolbars[i].Height > maxLineHeight)
							{
								maxLineHeight = toolbars[i].Height;
							}
						}
					}
					lineCount = 0;
					if (tmpToolbars.Count > 0)
					{
						lineCount++;
						for (int i = 0; i < (tmpToolbars.Count); i++)
						{
							toolbar = tmpToolbars[i];
							if (toolbar != null)
							{
								if (i == 0)
								{
									toolbar.NewLocation = new Point(x + Math.Max(0, toolbar.DockOffset), y);
								}
								else
								{
									// A toolbar starts at its DockOffset, with negatives clamped
									// to 0, but never left of the previous toolbar's right edge.
									// Offsets 0, 50 and 60 with MaxWidth 100 give X 0, 100 and
									// 200; offsets 0 and 300 give 0 and 300.
									toolbar.NewLocation = new Point(Math.Max(x, Math.Max(0, toolbar.DockOffset)), y);
								}
								// -1 means full width (MaxWidth); the narrowing step below may
								// replace it.
								toolbar.NewFixedWidth = -1;
								x = toolbar.NewLocation.X + toolbar.MaxWidth;
							}
						}

						// Schmale Toolbars am linken Rand wenn es zu wenig nach links geht
						int i2 = (tmpToolbars.Count) - 1;
						int difWidth = 0;
						// How far the row's last toolbar reaches past the control's right edge; a
						// positive value means overflow.
						difWidth = ((ToolBar)tmpToolbars[tmpToolbars.Count - 1]).NewLocation.X + ((ToolBar)tmpToolbars[tmpToolbars.Count - 1]).MaxWidth - this.Width;
						// Going from right to left, each gap in front of a toolbar (or the left
						// margin, for the first) is closed by up to the remaining overflow, moving
						// that toolbar and all after it. At width 300 with X 0 and 250 and
						// MaxWidth 100, the overflow is 50 and the gap is 150, so the second
						// toolbar moves to 200 and the overflow becomes 0.
						while ((i2 >= 0) && (difWidth > 0))
						{
							toolbar = (ToolBar)tmpToolbars[i2];
							int offset = 0;
							if (i2 > 0)
							{
								offset = ((ToolBar)tmpToolbars[i2]).NewLocation.X - (((ToolBar)tmpToolbars[i2 - 1]).NewLocation.X + ((ToolBar)tmpToolbars[i2 - 1]).MaxWidth);
							}
							else
							{
								offset = ((ToolBar)tmpToolbars[i2]).NewLocation.X;
							}
							if (offset >0)
							{
								int min;
								for (int i = i2; i < tmpToolbars.Count; i++)
								{
									min = ((ToolBar)tmpToolbars[i]).NewLocation.X - Math.Min(offset, difWidth);
									((ToolBar)tmpToolbars[i]).NewLocation = new Point(min, ((ToolBar)tmpToolbars[i]).NewLocation.Y);
								}
							}
							difWidth = ((ToolBar)tmpToolbars[tmpToolbars.Count - 1]).NewLocation.X + ((ToolBar)tmpToolbars[tmpToolbars.Count - 1]).MaxWidth - this.Width;
							i2--;
						}

						// Breite der Toolbars anpassen (wenn noch nicht genug Platz nach der linken Anpassung sonst ist difWidth immernoch größer als 0)						
						difWidth = 0;
						difWidth = ((ToolBar)tmpToolbars[tmpToolbars.Count - 1]).NewLocation.X + ((ToolBar)tmpToolbars[tmpToolbars.Count - 1]).MaxWidth - this.Width;
						if (difWidth > 0)
						{
							ToolBarCollection tmpToolbars2 = new ToolBarCollection();
							for (int i = 0; i < (tmpToolbars.Count); i++)
							{
								// A second ordering of the same row, by GetListIndex_ByMaxWidth;
								// the walk below starts at its last entry, which decides which
								// toolbar is narrowed first.
								tmpToolbars2.Insert(tmpToolbars2.GetListIndex_ByMaxWidth(((ToolBar)tmpToolbars[i]).MaxWidth), ((ToolBar)tmpToolbars[i]));
							}
							i2 = tmpToolbars2.Count - 1;
							while ((i2 >= 0) && (difWidth > 0))
							{
								int newWidth = 0;
								// A toolbar is narrowed by at most MaxWidth minus MinWidth. At
								// width 180, with toolbars at X 0 and 100, MaxWidth 100 and
								// MinWidth 60, the overflow is 20; narrowing one by min(40, 20) =
								// 20 gives NewFixedWidth 80, and the overflow becomes 0.
								newWidth = Math.Min(((ToolBar)tmpToolbars2[i2]).MaxWidth - ((ToolBar)tmpToolbars2[i2]).MinWidth, difWidth);
								if (newWidth > 0)
								{
									((ToolBar)tmpToolbars2[i2]).NewFixedWidth = ((ToolBar)tmpToolbars2[i2]).MaxWidth - newWidth;
									int index = 0;
									index = tmpToolbars.IndexOf(tmpToolbars2[i2]);
									// Toolbars after the narrowed one, in row order, shift left by
									// the width removed.
									for (int i = (index + 1); i < (tmpToolbars.Count); i++)
									{
										int newLocationX = ((ToolBar)tmpToolbars[i]).NewLocation.X - newWidth;
										((ToolBar)tmpToolbars[i]).NewLocation = new Point(newLocationX, ((ToolBar)tmpToolbars[i]).NewLocation.Y);
									}

								}
								// The overflow uses the last toolbar's staged fixed width if it
								// was narrowed, and its MaxWidth otherwise.
								if (((ToolBar)tmpToolbars[tmpToolbars.Count - 1]).NewFixedWidth == -1)
								{
									difWidth = ((ToolBar)tmpToolbars[tmpToolbars.Count - 1]).NewLocation.X + ((ToolBar)tmpToolbars[tmpToolbars.Count - 1]).MaxWidth - this.Width;
								}
								else
								{
									difWidth = ((ToolBar)tmpToolbars[tmpToolbars.Count - 1]).NewLocation.X + ((ToolBar)tmpToolbars[tmpToolbars.Count - 1]).NewFixedWidth - this.Width;
								}
								i2--;
							}
							tmpToolbars2.Clear();
							tmpToolbars2 = null;
						}
						// Atualisieren
						for (int i = 0; i < (tmpToolbars.Count); i++)
						{
							toolbar = tmpToolbars[i];
							if (toolbar != null)
							{
								// Location is written only when it changes, and only such a change
								// causes LayoutChanged to be raised.
								if ((toolbar.NewLocation.X != toolbar.Location.X) || (toolbar.NewLocation.Y != toolbar.Location.Y))
								{
									toolbar.Location = new Point(toolbar.NewLocation.X, toolbar.NewLocation.Y);
									raiseLayoutChanged = true;
								}
								if(toolbar.NewFixedWidth != toolbar.FixedWidth)
								{
									toolbar.FixedWidth = toolbar.NewFixedWidth;
									// A changed fixed width makes the toolbar lay out its own
									// contents again.
									toolbar.DoLayout();
								}
							}
						}
						tmpToolbars.Clear();
						tmpToolbars = null;
					}
					x = 0;
					y = y + maxLineHeight;
				}

				// The width is kept; the height is the sum of the row heights but at least 25
				// pixels, so an empty container stays visible.
				this.Size = new Size(this.Width, Math.Max(y, 25));
			}
			catch{}
			finally
			{
				// Reset even after a failure, so later DoLayout calls are not blocked for good.
				this.m_LoadComplete = true;
				try
				{
					// hashLines is still null if the pass failed early; the catch covers that
					// case.
					hashLines.Clear();
					hashLines = null;
				}
				catch{}
			}
			if (raiseLayoutChanged)
			{
				// Raised after the flag is true again, because FIRE_LayoutChanged checks
				// LoadComplete.
				FIRE_LayoutChanged();
			}
		}

		/// <summary>
		/// Called from OnResize and the menu handler. It does nothing before OnLoad, while
		/// StopUpdate is set, or while a calculation or LoadLayout is running; Invalidate then
		/// repaints the background.
		/// </summary>
		protected internal void DoLayout()
		{
			if ((!this.StopUpdate) && (this.m_LoadComplete) && (this.m_Application_Initialized))
			{
				this.CalcLayout();
				this.Invalidate();
			}
		}

		/// <summary>
		/// x becomes the new DockOffset, and y, compared with the toolbar's top and bottom, picks
		/// the row. A y up to 2 pixels above the top (or equal to it) opens a new row above, and 3
		/// or more above joins the row above. A y 1 to 2 pixels below the bottom opens a new row
		/// below, 3 or more below joins the row below, and anything in between keeps the row. With
		/// Location.Y 25 and Height 25, y 51 opens a row below and y 60 joins the next one.
		/// </summary>
		protected internal void MoveToolBar(ToolBar toolbar, int x, int y)
		{
			this.m_Move_ToolBar = true;
			this.SuspendLayout();			
			try
			{
				toolbar.DockOffset = x;
			
				if ((y <= toolbar.Location.Y) && (toolbar.Location.Y - y < 3))
				{
					if (toolbar.DockLine > 0)
					{
						// After doubling, DockLine - 1 is an odd number no other toolbar uses, so
						// the toolbar gets a row of its own directly above.
						this.DoubleDockLines();
						toolbar.DockLine -= 1;
					}
				}
				else if ((toolbar.Location.Y - y) >= 3)
				{
					if (toolbar.DockLine > 0)
					{
						toolbar.DockLine -= 1;
					}
				}
				else
				{
					if ((y > (toolbar.Location.Y + (toolbar.Height))) && ((y - (toolbar.Location.Y + (toolbar.Height))) < 3))
					{
						this.DoubleDockLines();
						toolbar.DockLine += 1;
					}
					else
					{
						if ((y - (toolbar.Location.Y + (toolbar.Height))) >= 3)
						{
							// From the last row this number is unused, so renumbering turns it
							// into a new last row.
							toolbar.DockLine += 1;						
						}
					}
				}
			}
			catch{}

			try
			{
				this.CalcLayout();
			}
			catch{}
			
			this.m_Move_ToolBar = false;
			this.ResumeLayout();
			// Remembered rows are updated from the result, so later passes keep this arrangement.
			for (int i = 0; i < this.ToolBars.Count; i++)
			{
				if ((this.IsDesignMode) || (this.ToolBars[i].InnerVisible))
				{
					this.ToolBars[i].Prefered_DockLine = this.ToolBars[i].DockLine;
				}
			}
			// Repaints the invalidated areas right away.
			this.Update();			
		}

		/// <summary>
		/// Joins the row above, using the same bookkeeping as MoveToolBar; at row 0 it does
		/// nothing.
		/// </summary>
		protected internal void MoveToolBar_Up(ToolBar toolbar)
		{
			if (toolbar.DockLine > 0)
			{
				this.m_Move_ToolBar = true;
				this.SuspendLayout();
				try
				{
					toolbar.DockLine -= 1;					
					this.CalcLayout();				
				}
				catch{}
				
				this.m_Move_ToolBar = false;
				for (int i = 0; i < this.ToolBars.Count; i++)
				{
					if ((this.IsDesignMode) || (this.ToolBars[i].InnerVisible))
					{
						this.ToolBars[i].Prefered_DockLine = this.ToolBars[i].DockLine;
					}
				}
				this.ResumeLayout();
				this.Update();				
			}
		}

		/// <summary>
		/// There is no upper bound: from the last row, the toolbar ends up in a new last row after
		/// renumbering, unless it was already alone there.
		/// </summary>
		protected internal void MoveToolBar_Down(ToolBar toolbar)
		{			
			this.m_Move_ToolBar = true;
			this.SuspendLayout();
			try
			{
				toolbar.DockLine += 1;				
				this.CalcLayout();				
			}
			catch{}

			this.m_Move_ToolBar = false;
			for (int i = 0; i < this.ToolBars.Count; i++)
			{
				if ((this.IsDesignMode) || (this.ToolBars[i].InnerVisible))
				{
					this.ToolBars[i].Prefered_DockLine = this.ToolBars[i].DockLine;
				}
			}
			this.ResumeLayout();
			this.Update();			
		}

		/// <summary>
		/// Uses the number of existing toolbars as the row. Once CalcLayout has renumbered rows to
		/// 0..n-1, this lies past every row, so the toolbar starts a new bottom row. Controls.Add
		/// registers it through OnControlAdded before the layout runs.
		/// </summary>
		protected internal void AddToolBar_Designer(ToolBar toolbar)
		{
			int newDockline = 0;
			try
			{
				if (this.ToolBars != null)
				{
					newDockline = this.ToolBars.Count;
				}
			}
			catch{}

			toolbar.DockLine = newDockline;
			this.Controls.Add(toolbar);
			this.CalcLayout();
			this.Invalidate();
		}
		#endregion

		#region Protected Methods
		/// <summary>
		/// Order matters. The first layout runs while m_Application_Initialized is still false, so
		/// no remembered rows are restored yet. Then each toolbar's row is remembered and tooltips
		/// are registered, and only after that are DoLayout and LoadLayout enabled.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			try
			{
				ToolBars.CheckGuids();
			}
			catch{}
			this.CalcLayout();
			for (int i = 0; i < this.ToolBars.Count; i++)
			{
				// Every toolbar, hidden ones included, gets a remembered row here.
				this.ToolBars[i].Prefered_DockLine = this.ToolBars[i].DockLine;
				for (int a = 0; a < this.ToolBars[i].Buttons.Count; a++)
				{
					if (this.ToolBars[i].Buttons[a].ToolTipText.Length > 0)
					{
						this.ToolTipProvider.SetToolTip(this.ToolBars[i].Buttons[a], this.ToolBars[i].Buttons[a].ToolTipText);
					}
				}
			}
			this.ToolTipProvider.Active = true;
			this.m_LoadComplete = true;
			this.m_Application_Initialized = true;
			this.m_Renderer.Init();
			base.OnLoad(e);
		}

		/// <summary>
		/// Draws a horizontal gradient (angle 0) across the primary screen's width, starting at the
		/// control's left edge, so the shade at a given x does not depend on the control's width;
		/// the 10-pixel height has no effect on a horizontal gradient.
		/// </summary>
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			try
			{
				Rectangle rec = new Rectangle(0, 0, Screen.PrimaryScreen.Bounds.Width, 10);
				Brush brush = new System.Drawing.Drawing2D.LinearGradientBrush (rec, Renderer.BackColor_Light, Renderer.BackColor_LightLight, 0f, false);				
				e.Graphics.FillRectangle(brush, e.ClipRectangle);
			}
			catch{}
			base.OnPaint (e);
		}	
	
		protected override void OnControlAdded(ControlEventArgs e)
		{
			ToolBar toolbar = null;
			// An exact type comparison, so subclasses of ToolBar are added as plain controls and
			// are not laid out.
			if (e.Control.GetType() == typeof(ToolBar))
			{
				try
				{
	 				toolbar = (ToolBar)e.Control;
					if (toolbar != null)
					{
						toolbar.ToolBarContainer = this;
						toolbar.BackColor = this.Renderer.BackColor;
						for(int i=0; i<toolbar.Buttons.Count; i++)
						{
							toolbar.Buttons[i].BackColor = this.Renderer.BackColor;
						}
						m_ToolBarCollection.Add(toolbar);
					}
				}
				catch{}
			}
			base.OnControlAdded (e);
		}

		protected override void OnControlRemoved(ControlEventArgs e)
		{
			ToolBar toolbar = null;
			if (e.Control.GetType() == typeof(ToolBar))
			{
				try
				{
					toolbar = (ToolBar)e.Control;
					if (toolbar != null)
					{
						m_ToolBarCollection.Remove(toolbar);
						// Runs CalcLayout directly, without DoLayout's gates, so the remaining
						// toolbars close the gap at once.
						CalcLayout();
					}
				}
				catch{}
			}
			base.OnControlRemoved (e);
		}
	
		protected override void OnResize(EventArgs e)
		{
			try
			{
				// Going through DoLayout means that resizes before OnLoad cause no layout.
				this.DoLayout();
			}
			catch{}
			this.Update();
			base.OnResize (e);
		}

		protected internal void _MouseDown(MouseEventArgs e)
		{
			try
			{
				if (this.ParentDesignMode)
				{
					try
					{
						// The arguments are copied into a new MouseEventArgs before they are
						// passed on.
						this.m_ButtonClickDesignTime(this, new MouseEventArgs(e.Button, e.Clicks, e.X, e.Y, e.Delta));
					}
					catch{}
				}
				else
				{
					if (e.Button == MouseButtons.Right)
					{
						RichContextMenu MyPopupMenu = new RichContextMenu();
						// The SortedList orders menu entries by key. A duplicate title gets a
						// numeric suffix, so each toolbar keeps an entry: two toolbars titled Edit
						// get the keys Edit and Edit2, and a third gets Edit3.
						SortedList sl = new SortedList();
						for (int i = 0; i < this.ToolBars.Count; i++)
						{
							if (this.ToolBars[i].DesignTimeVisible)
							{
								string key = this.ToolBars[i].Title;
								string keytmp = key;
								int cnt = 2;
								while (sl.ContainsKey(keytmp))
								{
									keytmp = key + cnt.ToString();
									cnt++;
								}
								try
								{
									sl.Add(keytmp, this.ToolBars[i]);
								}
								catch{}
							}
						}

						IDictionaryEnumerator slEnumerator = sl.GetEnumerator();
						while (slEnumerator.MoveNext())
						{
							ToolBar toolbar = null;
							toolbar = (ToolBar) slEnumerator.Value;
							if (toolbar != null)
							{
								RichMenuItem menu = new RichMenuItem(this.Renderer);
								// The menu shows the plain title; the suffix only serves as a key.
								menu.Text = toolbar.Title;
								// The check mark reflects Visible at the moment the menu is built.
								menu.Checked = toolbar.Visible;
								menu.Tag = toolbar;
								menu.Click += new EventHandler(ContextMenuItem_Click);
								MyPopupMenu.MenuItems.Add(menu);
							}
						}
						MyPopupMenu.Show(this, new Point(e.X, e.Y));
					}
				}
			}
			catch{}
		}

		protected override void OnMouseDown (MouseEventArgs e)
		{
			this._MouseDown(e);
			base.OnMouseDown (e);
		}

		protected override void OnDragDrop(DragEventArgs e)
		{
			base.OnDragDrop (e);
		}

		#endregion

		#region Own Events
		/// <summary>
		/// A checked entry hides its toolbar and an unchecked one shows it; only a real change
		/// triggers a relayout through the toolbar's container.
		/// </summary>
		private void ContextMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				RichMenuItem menu = null;
				menu = (RichMenuItem)sender;
				if (menu != null)
				{
					ToolBar toolbar = null;
					toolbar = (ToolBar)menu.Tag;
					if (toolbar != null)
					{
						bool vis = true;
						if (menu.Checked)
						{
							vis = false;
						}
						else
						{
							vis = true;
						}
						if (toolbar.Visible != vis)
						{
							toolbar.Visible = vis;
							toolbar.ToolBarContainer.DoLayout();
						}
					}
				}
			}
			catch{}
		}
		#endregion

		#region Load/Save Layout
		/// <summary>
		/// Reads XML in the form SaveLayout writes, matching Toolbar elements to toolbars by their
		/// name attribute; unknown names and other elements are skipped. Throws if called before
		/// OnLoad.
		/// </summary>
		public void LoadLayout(string sXml)
		{
			if (!(this.m_Application_Initialized))
				throw new Exception("This method cam only be called after the \"Load\" event was fired.");
			
			// Blocks DoLayout while toolbars change, so that a single layout runs at the end.
			this.m_LoadComplete = false;

			try
			{
				Hashtable hash = new Hashtable();
				for(int i = 0; i < this.ToolBars.Count; i++)
				{
					// Duplicate toolbar names make Add throw, and the outer catch then skips the
					// whole load.
					hash.Add(this.ToolBars[i].Name, this.ToolBars[i]);
				}

				System.Xml.XmlDocument xd = new System.Xml.XmlDocument();
				// With no resolver, external DTDs and entities referenced in the text are not
				// fetched.
				xd.XmlResolver = null;
				xd.LoadXml(sXml);

				System.Xml.XmlNode xn = xd.DocumentElement;
                System.Xml.XmlNode toolbarChild, buttonChild;
				for(int i = 0; i < xn.ChildNodes.Count; i ++)
				{
					toolbarChild = xn.ChildNodes[i];
					if(toolbarChild.NodeType == System.Xml.XmlNodeType.Element && toolbarChild.Name == "Toolbar")
					{
						try
						{
							System.Xml.XmlNode xnAttr = null;
							ToolBar toolbar = null;
                            xnAttr = null;
							xnAttr = toolbarChild.Attributes.GetNamedItem("name", "");
							string sToolbarName = "";
							if (xnAttr != null)
							{
								sToolbarName = xnAttr.Value;
								if (sToolbarName.Length > 0)
								{
									toolbar = (ToolBar)hash[sToolbarName];
								}
							}
							if (toolbar != null)
							{
								bool bRelayout = false;
								for (int buttonIdx = 0; buttonIdx < toolbar.Buttons.Count; buttonIdx ++)
								{
									// Every button is made visible first, and the buttons listed
									// in the XML are hidden again below.
									if (!(toolbar.Buttons[buttonIdx].Visible))
									{
										toolbar.Buttons[buttonIdx].Visible = true;
										bRelayout = true;
									}
								}

								xnAttr = null;
								xnAttr = toolbarChild.Attributes.GetNamedItem("vis", "");
								if (xnAttr != null)
								{
									// Convert.ToBoolean accepts True and False as bool.ToString
									// writes them; any other value throws, and the catch around
									// this toolbar skips its remaining attributes and buttons.
									bool bVis = Convert.ToBoolean(xnAttr.Value);
									if (bVis != toolbar.Visible)
									{
										toolbar.Visible = bVis;	
									}							
								}							

								xnAttr = null;
								xnAttr = toolbarChild.Attributes.GetNamedItem("guid", "");

								xnAttr = null;
								xnAttr = toolbarChild.Attributes.GetNamedItem("offset", "");
								if (xnAttr != null)
								{
									toolbar.DockOffset = Convert.ToInt32(xnAttr.Value);							
								}							

								xnAttr = null;
								xnAttr = toolbarChild.Attributes.GetNamedItem("line", "");
								if (xnAttr != null)
								{
									// The row is stored as both the current and the remembered
									// row, so CalcLayout does not move it back.
									toolbar.DockLine = Convert.ToInt32(xnAttr.Value);
									toolbar.Prefered_DockLine = Convert.ToInt32(xnAttr.Value);
								}
								int btnIdx = 0;
                                for (int s = 0; s < toolbarChild.ChildNodes.Count; s++)
								{
									buttonChild = toolbarChild.ChildNodes[s];
									try
									{
										if(buttonChild.NodeType == System.Xml.XmlNodeType.Element && buttonChild.Name == "Button")
										{
											xnAttr = null;
											xnAttr = buttonChild.Attributes.GetNamedItem("idx", "");
											if (xnAttr != null)
											{
												btnIdx = Convert.ToInt32(xnAttr.Value);
												// An idx outside the Buttons range is ignored.
												if ((btnIdx>=0) && (btnIdx < toolbar.Buttons.Count))
												{
													xnAttr = null;
													xnAttr = buttonChild.Attributes.GetNamedItem("vis", "");
													if (xnAttr != null)
													{
														try
														{
															bool bVis = Convert.ToBoolean(xnAttr.Value);
															if (toolbar.Buttons[btnIdx].Visible != bVis)
															{
																toolbar.Buttons[btnIdx].Visible = bVis;
																bRelayout = true;
															}
														}
														catch{}
													}
												}
											}
										}
									}
									catch{}
								}
								if (bRelayout)
								{
									toolbar.DoLayout();
								}
							}
						}
						catch{}
					}
				}

				// One layout covers all toolbars; afterwards the remembered rows take the
				// renumbered values, for visible toolbars or, in the designer, all of them.
				this.CalcLayout();
				for (int toolbarIdx = 0; toolbarIdx < this.ToolBars.Count; toolbarIdx++)
				{
					if ((this.IsDesignMode) || (this.ToolBars[toolbarIdx].Visible))
					{
						this.ToolBars[toolbarIdx].Prefered_DockLine = this.ToolBars[toolbarIdx].DockLine;
					}
				}
			}
			catch {}

			// Also reached after a failure, so layout is not left blocked.
			this.m_LoadComplete = true;
		}

		/// <summary>
		/// Writes one Toolbar element per toolbar with vis, guid, offset, title, line and name
		/// attributes, plus a Button child holding vis and idx for each hidden button. The result
		/// has no XML declaration, for example &lt;ToolbarConfig&gt;&lt;Toolbar vis='True' ...
		/// line='1' name='Main'&gt;&lt;Button vis='False' idx='3'
		/// /&gt;&lt;/Toolbar&gt;&lt;/ToolbarConfig&gt;.
		/// </summary>
		public string SaveLayout()
		{
			string ret = "";

			System.Xml.XmlDocument xd = new System.Xml.XmlDocument();

			System.Xml.XmlNode xn = null;
			xn = xd.CreateNode(System.Xml.XmlNodeType.Element, "ToolbarConfig", "");
			xd.AppendChild(xn);

			for (int i = 0; i < this.ToolBars.Count; i++)
			{
				System.Xml.XmlNode xtb = null;
				xtb = xd.CreateNode(System.Xml.XmlNodeType.Element, "Toolbar", "");
					
				System.Xml.XmlAttribute xa = null;				
				xa = xd.CreateAttribute("", "vis", "");
				xa.Value = ToolBars[i].Visible.ToString();
				xtb.Attributes.Append(xa);

				xa = xd.CreateAttribute("", "guid", "");
				xa.Value = ToolBars[i].Guid.ToString();
				xtb.Attributes.Append(xa);

				xa = xd.CreateAttribute("", "offset", "");
				xa.Value = ToolBars[i].DockOffset.ToString();
				xtb.Attributes.Append(xa);

				xa = xd.CreateAttribute("", "title", "");
				xa.Value = ToolBars[i].Title;
				xtb.Attributes.Append(xa);

				xa = xd.CreateAttribute("", "line", "");
				xa.Value = ToolBars[i].DockLine.ToString();
				xtb.Attributes.Append(xa);

				xa = xd.CreateAttribute("", "name", "");
				xa.Value = ToolBars[i].Name;
				xtb.Attributes.Append(xa);

				// Buttons nur abspeichern wenn sie versteckt sind
				for (int a = 0; a < this.ToolBars[i].Buttons.Count; a++)
				{				
					if (!(this.ToolBars[i].Buttons[a].Visible))
					{
						System.Xml.XmlNode xb = null;
						xb = xd.CreateNode(System.Xml.XmlNodeType.Element, "Button", "");
					
						xa = xd.CreateAttribute("", "vis", "");
						xa.Value = this.ToolBars[i].Buttons[a].Visible.ToString();
						xb.Attributes.Append(xa);

						xa = xd.CreateAttribute("", "idx", "");
						// idx is the button's position in the Buttons collection, which LoadLayout
						// checks against its range.
						xa.Value = a.ToString();
						xb.Attributes.Append(xa);
					
						xb.Attributes.Append(xa);
					
						xtb.AppendChild(xb);
					}
				}
				xn.AppendChild(xtb);
			}		

			ret = xd.OuterXml;
			// Double quotes are swapped for single quotes, for example vis="True" becomes
			// vis='True', so the string can be embedded in double-quoted text. Apostrophes are
			// escaped first, so a title holding one still loads.
			ret = ret.Replace("'", "&apos;").Replace("\"", "'");
			return ret;
		}
		#endregion				
	}
}
