/*
 * Wraps an editor control that is created by reflection from the assembly that AssemblyLoader
 * supplies, and places it in a WinForms UserControl with an optional toolbar above it and an
 * optional info box below it. The constructor builds the image lists, creates the inner control
 * and attaches handlers to its events by name. OnLoad then builds the toolbar and info box and
 * sets m_LoadComplete, which lets _Resize start laying things out. _Resize sizes the inner control
 * through its pub_SetSize method. Nearly every step swallows its exceptions, so a failure leaves
 * that part missing instead of stopping the control.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using Garlanix.ToolbarLib;
using Microsoft.Win32;


namespace MathMLControl
{    
	public partial class MathMLControl : System.Windows.Forms.UserControl
	{        
        #region VARIABLES

        private bool m_Prev_CanUndo_State = false;
        private bool m_Prev_CanRedo_State = false;

		/// <summary>
		/// The inner control instance. It is cast to Control when it is added, sized or focused,
		/// and it is the target of every reflected call made through m_MyControlType.
		/// </summary>
		private object m_MyControl = null;
		/// <summary>
		/// Set by the constructor after createControl returns, even if creation failed, because
		/// createControl swallows its errors. resizeControl therefore also checks m_MyControlType.
		/// </summary>
		private bool m_ControlLoaded = false;
		private System.Type m_MyControlType = null;

        private System.IntPtr m_Library = System.IntPtr.Zero;

        /// <summary>
        /// Added to or removed from Controls by _Resize according to MC_Toolbar. Its Height is the
        /// vertical offset of the inner control.
        /// </summary>
        private Garlanix.ToolbarLib.ToolBarContainer m_ToolbarControl = null;
		private System.Drawing.Color m_BackgroundColor = System.Drawing.SystemColors.Control;
        /// <summary>
        /// Stops CreateToolbar from building the toolbar more than once.
        /// </summary>
        private bool m_ToolBarCreated = false;

        private CTBC m_TBC_Default = new CTBC();

		/// <summary>
		/// When this is hidden, OnLoad creates no toolbar.
		/// </summary>
		private enum_Toolbar m_ToolbarState = enum_Toolbar.web;
		private bool m_ShowInfobox = false;
		/// <summary>
		/// Set at the start of OnLoad. CreateToolbar and CreateInfoBox do nothing until it is true.
		/// </summary>
		private bool m_OnLoad = false;

		private CInfoBox m_InfoBox = null;
		private string m_ToolbarConfig = "";
		/// <summary>
		/// _Resize does nothing until this is set, so resize events that arrive before OnLoad are
		/// ignored.
		/// </summary>
		private bool m_LoadComplete = false;

		#endregion


		#region CONSTRUCTOR

		public MathMLControl()
		{
			try 
			{
				// This call is required by the Windows.Forms Designer.
				InitializeComponent();

				try
				{
					this.BackColor = MC_BackgroundColor;
				}
				catch
				{
				}

				System.Reflection.Assembly callingAssembly = null;
				try
				{
					// If the calling assembly cannot be read, null is passed to createControl
					// instead.
					callingAssembly = Assembly.GetCallingAssembly();
				}
				catch						
				{
					callingAssembly = null;
				}

				// Create the new control and add it to the form. 
				createControl(callingAssembly);

				// This is set whether or not createControl succeeded.
				m_ControlLoaded = true;

				#region EVENTS
				// Each event is looked up by name and hooked in its own try. If the inner control
				// is null or has no such event, GetEvent yields null and the call throws, which
				// skips only that one handler.
				try
					{
                        System.Reflection.EventInfo ei1 = m_MyControlType.GetEvent("Event_OnFileName_Changed");
                        ei1.AddEventHandler(m_MyControl, new System.EventHandler(OnFileName_Changed));
					}
				catch(Exception ex)
					{
					}
				try
					{
                        System.Reflection.EventInfo ei3 = m_MyControlType.GetEvent("Event_MouseDown");
                        ei3.AddEventHandler(m_MyControl, new System.Windows.Forms.MouseEventHandler(OnMouseDown));
			        }
				catch(Exception ex)
					{
					}

                try
                {
                     System.Reflection.EventInfo ei33 = m_MyControlType.GetEvent("Event_OnTypeInfo");
                    ei33.AddEventHandler(m_MyControl, new System.EventHandler(OnTypeInfo));
                }
				catch(Exception ex)
				{
				}

				try
				{
                    // KeyPress is the standard Control event, so it takes a KeyPressEventHandler
                    // rather than an EventHandler.
                    System.Reflection.EventInfo ei34 = m_MyControlType.GetEvent("KeyPress");
                    ei34.AddEventHandler(m_MyControl, new System.Windows.Forms.KeyPressEventHandler(_OnKeyPress));
				}
				catch(Exception ex)
				{
				}
				
				try
				{
                    System.Reflection.EventInfo ei35 = m_MyControlType.GetEvent("Event_OnValidationError");
                    ei35.AddEventHandler(m_MyControl, new System.EventHandler(OnValidationError));
				}
				catch(Exception ex)
				{
				}
				
				try
				{
                    System.Reflection.EventInfo ei36 = m_MyControlType.GetEvent("Event_OnGotFocus");
                    ei36.AddEventHandler(m_MyControl, new System.EventHandler(MathMLControl_GotFocus));
				}
				catch(Exception ex)
				{
				}

				try
				{
                    System.Reflection.EventInfo ei37 = m_MyControlType.GetEvent("Event_OnLostFocus");
                    ei37.AddEventHandler(m_MyControl, new System.EventHandler(MathMLControl_LostFocus));
				}
				catch(Exception ex)
				{
				}

				try
				{
                    System.Reflection.EventInfo ei38 = m_MyControlType.GetEvent("Event_OnUndoRedoStackChanged");
                    ei38.AddEventHandler(m_MyControl, new System.EventHandler(MathMLControl_UndoRedoStackChanged));
				}
				catch(Exception ex)
				{
				}

				try
				{
                    System.Reflection.EventInfo ei39 = m_MyControlType.GetEvent("Event_OnSelectionChanged");
                    ei39.AddEventHandler(m_MyControl, new System.EventHandler(MathMLControl_SelectionChanged));
				}
				catch(Exception ex)
				{
				}
				#endregion
			}
			catch ( System.Exception )
			{
			}
		}
		#endregion

		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MathMLControl));
            this.TB_imageList_SUM = new System.Windows.Forms.ImageList(this.components);
            this.TB_imageList_Vectors = new System.Windows.Forms.ImageList(this.components);
            this.TB_imageList_Matrix = new System.Windows.Forms.ImageList(this.components);
            this.TB_imageList_Arrows = new System.Windows.Forms.ImageList(this.components);
            this.TB_imageList_File = new System.Windows.Forms.ImageList(this.components);
            this.TB_imageList_SymbolDialog = new System.Windows.Forms.ImageList(this.components);
            this.TB_imageList_Symbols = new System.Windows.Forms.ImageList(this.components);
            this.TB_imageList_GreekSmall = new System.Windows.Forms.ImageList(this.components);
            this.TB_imageList_NegatedRelations = new System.Windows.Forms.ImageList(this.components);
            this.TB_imageList_Greek_Big = new System.Windows.Forms.ImageList(this.components);
            this.TB_imageList_Relations = new System.Windows.Forms.ImageList(this.components);
            this.TB_imageList_INT = new System.Windows.Forms.ImageList(this.components);
            this.TB_imageList_BasicOperators = new System.Windows.Forms.ImageList(this.components);
            this.TB_imageList_Mathematical_Temlates = new System.Windows.Forms.ImageList(this.components);
            this.TB_imageList_LongArrow = new System.Windows.Forms.ImageList(this.components);
            this.TB_imageList_Opf2 = new System.Windows.Forms.ImageList(this.components);
            this.TB_imageList_STANDARD = new System.Windows.Forms.ImageList(this.components);
            // 
            // TB_imageList_SUM
            // 
            this.TB_imageList_SUM.ImageSize = new System.Drawing.Size(20, 20);
            this.TB_imageList_SUM.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("TB_imageList_SUM.ImageStream")));
            this.TB_imageList_SUM.TransparentColor = System.Drawing.Color.White;
            // 
            // TB_imageList_Vectors
            // 
            this.TB_imageList_Vectors.ImageSize = new System.Drawing.Size(16, 16);
            this.TB_imageList_Vectors.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("TB_imageList_Vectors.ImageStream")));
            this.TB_imageList_Vectors.TransparentColor = System.Drawing.Color.White;
            // 
            // TB_imageList_Matrix
            // 
            this.TB_imageList_Matrix.ImageSize = new System.Drawing.Size(16, 16);
            this.TB_imageList_Matrix.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("TB_imageList_Matrix.ImageStream")));
            this.TB_imageList_Matrix.TransparentColor = System.Drawing.Color.White;
            // 
            // TB_imageList_Arrows
            // 
            this.TB_imageList_Arrows.ImageSize = new System.Drawing.Size(20, 20);
            this.TB_imageList_Arrows.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("TB_imageList_Arrows.ImageStream")));
            this.TB_imageList_Arrows.TransparentColor = System.Drawing.Color.White;
            // 
            // TB_imageList_File
            // 
            this.TB_imageList_File.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.TB_imageList_File.ImageSize = new System.Drawing.Size(16, 16);
            this.TB_imageList_File.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("TB_imageList_File.ImageStream")));
            this.TB_imageList_File.TransparentColor = System.Drawing.Color.White;
            // 
            // TB_imageList_SymbolDialog
            // 
            this.TB_imageList_SymbolDialog.ImageSize = new System.Drawing.Size(75, 16);
            this.TB_imageList_SymbolDialog.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("TB_imageList_SymbolDialog.ImageStream")));
            this.TB_imageList_SymbolDialog.TransparentColor = System.Drawing.Color.White;
            // 
            // TB_imageList_Symbols
            // 
            this.TB_imageList_Symbols.ImageSize = new System.Drawing.Size(20, 20);
            this.TB_imageList_Symbols.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("TB_imageList_Symbols.ImageStream")));
            this.TB_imageList_Symbols.TransparentColor = System.Drawing.Color.White;
            // 
            // TB_imageList_GreekSmall
            // 
            this.TB_imageList_GreekSmall.ImageSize = new System.Drawing.Size(20, 20);
            this.TB_imageList_GreekSmall.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("TB_imageList_GreekSmall.ImageStream")));
            this.TB_imageList_GreekSmall.TransparentColor = System.Drawing.Color.White;
            // 
            // TB_imageList_NegatedRelations
            // 
            this.TB_imageList_NegatedRelations.ImageSize = new System.Drawing.Size(20, 20);
            this.TB_imageList_NegatedRelations.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("TB_imageList_NegatedRelations.ImageStream")));
            this.TB_imageList_NegatedRelations.TransparentColor = System.Drawing.Color.White;
            // 
            // TB_imageList_Greek_Big
            // 
            this.TB_imageList_Greek_Big.ImageSize = new System.Drawing.Size(20, 20);
            this.TB_imageList_Greek_Big.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("TB_imageList_Greek_Big.ImageStream")));
            this.TB_imageList_Greek_Big.TransparentColor = System.Drawing.Color.White;
            // 
            // TB_imageList_Relations
            // 
            this.TB_imageList_Relations.ImageSize = new System.Drawing.Size(20, 20);
            this.TB_imageList_Relations.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("TB_imageList_Relations.ImageStream")));
            this.TB_imageList_Relations.TransparentColor = System.Drawing.Color.White;
            // 
            // TB_imageList_INT
            // 
            this.TB_imageList_INT.ImageSize = new System.Drawing.Size(20, 20);
            this.TB_imageList_INT.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("TB_imageList_INT.ImageStream")));
            this.TB_imageList_INT.TransparentColor = System.Drawing.Color.White;
            // 
            // TB_imageList_BasicOperators
            // 
            this.TB_imageList_BasicOperators.ImageSize = new System.Drawing.Size(20, 20);
            this.TB_imageList_BasicOperators.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("TB_imageList_BasicOperators.ImageStream")));
            this.TB_imageList_BasicOperators.TransparentColor = System.Drawing.Color.White;
            // 
            // TB_imageList_Mathematical_Temlates
            // 
            this.TB_imageList_Mathematical_Temlates.ImageSize = new System.Drawing.Size(16, 16);
            this.TB_imageList_Mathematical_Temlates.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("TB_imageList_Mathematical_Temlates.ImageStream")));
            this.TB_imageList_Mathematical_Temlates.TransparentColor = System.Drawing.Color.White;
            // 
            // TB_imageList_LongArrow
            // 
            this.TB_imageList_LongArrow.ImageSize = new System.Drawing.Size(16, 16);
            this.TB_imageList_LongArrow.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("TB_imageList_LongArrow.ImageStream")));
            this.TB_imageList_LongArrow.TransparentColor = System.Drawing.Color.White;
            // 
            // TB_imageList_Opf2
            // 
            this.TB_imageList_Opf2.ImageSize = new System.Drawing.Size(20, 20);
            this.TB_imageList_Opf2.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("TB_imageList_Opf2.ImageStream")));
            this.TB_imageList_Opf2.TransparentColor = System.Drawing.Color.White;
            // 
            // TB_imageList_STANDARD
            // 
            this.TB_imageList_STANDARD.ImageSize = new System.Drawing.Size(16, 16);
            this.TB_imageList_STANDARD.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("TB_imageList_STANDARD.ImageStream")));
            this.TB_imageList_STANDARD.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // MathMLControl
            // 
            this.Name = "MathMLControl";
            this.Size = new System.Drawing.Size(800, 500);

		}

		#region ON_LOAD
		protected override void OnLoad(System.EventArgs e)
		{
			try
			{
				m_OnLoad = true;

				if (m_ToolbarState != enum_Toolbar.hidden)
				{
					CreateToolbar();
				}

				if (m_ShowInfobox)
				{
					try
					{
						// This works only because m_OnLoad was set just above. CreateInfoBox
						// checks that flag.
						CreateInfoBox();
						m_InfoBox.Visible = true;
					}
					catch
					{
					}
				}

				// In design mode, true is passed to the inner control's ParentControl_DesignMode
				// setter, but only if that property exists and is writable.
				if (IsDesignMode)
				{
					try
					{
						if (m_MyControlType != null)
						{
							System.Reflection.PropertyInfo pi;
							System.Type[] param = new System.Type[1];
							param[0] = System.Type.GetType("System.Boolean");
							pi = m_MyControlType.GetProperty("ParentControl_DesignMode");
							if (pi != null)
							{
								System.Reflection.MethodInfo setter = pi.GetSetMethod();
								if (setter != null)
								{
									object[] Param = { true };
									setter.Invoke(m_MyControl, Param);
								}
							}
						}
					}
					catch
					{
					}
				}
			}
			catch
			{
			}

			// This is set outside the main try, so layout still runs when toolbar or info box
			// creation threw.
			m_LoadComplete = true;
			_Resize();

			// Resumes layout on the container and on each toolbar strip. The false argument means
			// no layout is forced at this point. _Resize has already positioned everything.
			if (m_ToolbarState != enum_Toolbar.hidden && m_ToolbarControl != null)
			{
				try
				{
					m_ToolbarControl.ResumeLayout(false);
					TB_File.ResumeLayout(false);
					TB_SymbolDictionary.ResumeLayout(false);
					TB_GreekUpper.ResumeLayout(false);
					TB_GreekLower.ResumeLayout(false);
					TB_DoubleStruck.ResumeLayout(false);
					TB_Arrows.ResumeLayout(false);
					TB_Vectors.ResumeLayout(false);
					TB_Summations.ResumeLayout(false);
					TB_Integrals.ResumeLayout(false);
					TB_StretchyArrows.ResumeLayout(false);
					TB_Operators.ResumeLayout(false);
					TB_Relations.ResumeLayout(false);
					TB_NegatedRelations.ResumeLayout(false);
					TB_Brackets.ResumeLayout(false);
					TB_Matrices.ResumeLayout(false);
					TB_MiscellaneousSymbols.ResumeLayout(false);
					TB_MathTemplates.ResumeLayout(false);
				}
				catch
				{
				}
			}

			try
			{
				ResumeLayout(false);
			}
			catch
			{
			}

			try
			{
				((System.Windows.Forms.Control)m_MyControl).Focus();
			}
			catch
			{
			}

			try
			{
				// Reports undo and redo as unavailable when loading. Any exception from these
				// calls is ignored.
				m_OnCanUndoChanged(this, new MC_CanUndoChangedEventArgs(false));
			}
			catch
			{
			}

			try
			{
				m_OnCanRedoChanged(this, new MC_CanRedoChangedEventArgs(false));
			}
			catch
			{
			}

			// The base OnLoad runs last, so Load subscribers see the finished toolbar and layout.
			base.OnLoad(e);
		}

		/// <summary>
		/// Setting this back to false lets CreateToolbar build the toolbar again.
		/// </summary>
		protected internal bool ToolBarCreated
		{
			get { return m_ToolBarCreated; }
			set { m_ToolBarCreated = value; }
		}

		#endregion

		#region DISPOSE
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if( components != null )
				{
                    components.Dispose();
				}              
            }

			base.Dispose( disposing );
        }
		#endregion

		#region _Resize
		/// <summary>
		/// Places the toolbar, the inner control and the info box. Example with Width 800, Height
		/// 500, toolbar 50 high and info box 30 high: h = max(20, 450) = 450, minus 30 gives 420.
		/// The info box goes to (0, 470, 800, 30) and the editor to (0, 50, 800, 420). With the
		/// toolbar hidden, the info box goes to y 470 and the editor to (0, 0, 800, 470).
		/// </summary>
		private void _Resize()
		{
			if (m_LoadComplete)
			{
				int w = 20;
				int h = 20;

				try
				{
					SuspendLayout();
				}
				catch
				{
				}

				try
				{
					// Set the size of the MathMLControl control.
					if ( MC_Toolbar == enum_Toolbar.hidden )
					{
						// hidden
						if( Controls.Contains( m_ToolbarControl ) )
						{
							Controls.Remove( m_ToolbarControl );
						}
					
						w = Width;
						h = Height;

						if (m_ShowInfobox && m_InfoBox != null && m_InfoBox.Visible)
						{
							try
							{				
								h -= m_InfoBox.Height;
								// Bounds are reset only when the position or width differ, which
								// avoids repeating layout work on every resize.
								if (m_InfoBox.Location.X != 0 || m_InfoBox.Location.Y != h || m_InfoBox.Size.Width != w) 
								{
									m_InfoBox.SetBounds(0, h, w, m_InfoBox.Height);
								}
							} 
							catch 
							{
							}
						}
						resizeControl( 0, 0, w, h );
					} 
					else 
					{
						if( !Controls.Contains( m_ToolbarControl ) )
						{
							Controls.Add( m_ToolbarControl );
							// Index 0 puts the toolbar at the front of the z-order.
							Controls.SetChildIndex( m_ToolbarControl, 0 );
						}
                        // The minimum of 20 is applied before the info box height is subtracted,
                        // so h can still end up below 20.
                        w = System.Math.Max(20, Width);
                        h = System.Math.Max(20, Height - ((System.Windows.Forms.Control)m_ToolbarControl).Height);

						if (m_ShowInfobox && m_InfoBox != null && m_InfoBox.Visible) 
						{
							
							try 
							{
								h -= m_InfoBox.Height;
                                if (m_InfoBox.Location.X != 0 || m_InfoBox.Location.Y != ((System.Windows.Forms.Control)m_ToolbarControl).Height + h || m_InfoBox.Size.Width != w) 
								{
                                    m_InfoBox.SetBounds(0, ((System.Windows.Forms.Control)m_ToolbarControl).Height + h, w, m_InfoBox.Height);
								}
							} 
							catch 
							{
							}
						}

                        resizeControl(0, ((System.Windows.Forms.Control)m_ToolbarControl).Height, w, h);
					}
				}
				catch 
				{
				}
				// This pairs with SuspendLayout above and runs even if the layout code threw.
				ResumeLayout();
			}
		}

		/// <summary>
		/// Looks up pub_SetSize(int, int, int, int) on the inner control's type and invokes it with
		/// the given bounds. If the method is missing, a message box appears on every call.
		/// </summary>
		private void resizeControl( int x, int y, int w, int h )
		{
			try
			{
				if (m_ControlLoaded && m_MyControlType != null) 
				{
					System.Type[] param = new System.Type[4];
					param[0] = System.Type.GetType("System.Int32");
					param[1] = System.Type.GetType("System.Int32");
					param[2] = System.Type.GetType("System.Int32");
					param[3] = System.Type.GetType("System.Int32");
					System.Reflection.MethodInfo m = m_MyControlType.GetMethod( "pub_SetSize", param );
					if( m != null )
					{
						object[] Param = { x, y, w, h };
						m.Invoke(m_MyControl, Param);
					}
					else
					{
						System.Windows.Forms.MessageBox.Show("Method 'SetSize()' not found.");
					}
				}
			}
			catch
			{
			}
		}

        protected override void OnResize(System.EventArgs e)
		{
			try
			{
				_Resize();
			}
			catch
			{
			}

			try
			{
                base.OnResize(e);
			}
			catch
			{
			}
            // Update repaints any invalidated areas right away, after the inner control has been
            // moved.
            this.Update();
		}
		#endregion

		#region SetFocusToMathMLEditor
		private void SetFocusToMathMLEditor()
		{
			try
			{
				((System.Windows.Forms.Control)m_MyControl).Focus();
			}
			catch
			{
			}
		}
		#endregion

		#region createControl

        /// <summary>
        /// Takes the assembly from AssemblyLoader and creates its MathMLControl.MathMLControl type,
        /// matching the name case-sensitively. Dock is None because _Resize positions the control
        /// explicitly through pub_SetSize.
        /// </summary>
        private void createControl( System.Reflection.Assembly callingAssembly )
		{
			try
			{
				// Create the enclosed control.
                m_ControlAssembly = AssemblyLoader.Get().LoadedAssembly;

				if( m_ControlAssembly != null)
				{
					// Get the type of the "MathMLControl" class Control. 
                    m_MyControl = m_ControlAssembly.CreateInstance("MathMLControl.MathMLControl", false);
                    m_MyControlType = m_ControlAssembly.GetType("MathMLControl.MathMLControl");
					
					// Add the control to the host UserControl's Controls collection.
					Controls.AddRange(new System.Windows.Forms.Control[] { ((System.Windows.Forms.Control)m_MyControl) });
					((System.Windows.Forms.Control)m_MyControl).Dock = System.Windows.Forms.DockStyle.None;
				}
			}
			catch
			{
			}
		}

		#endregion
		
		#region CreateInfoBox
		/// <summary>
		/// Each call makes a new CInfoBox. The Contains check only stops that same instance from
		/// being added twice.
		/// </summary>
		private void CreateInfoBox()
		{
			if (m_OnLoad == true)
			{
				// create InfoBox
				try
				{
					m_InfoBox = new CInfoBox();
                    m_InfoBox.BackColor = MC_BackgroundColor;
					if (!Controls.Contains(m_InfoBox))
					{
						Controls.Add(m_InfoBox);
					}
				} 
				catch 
				{
				}
			}
		}
		#endregion			 

        #region CreateToolbar
        /// <summary>
        /// Builds the toolbar with _CreateToolbar and then _CreateToolbar2. It returns true only
        /// when both finish without throwing. The created flag is set even after a failure, so a
        /// failed build is not retried.
        /// </summary>
        private bool CreateToolbar()
        {
            bool result = false;
            if (m_OnLoad && m_ToolBarCreated == false)
            {
                try
                {
                    _CreateToolbar();
                    _CreateToolbar2();
                    result = true;
                }
                catch
                {   
                }
                m_ToolBarCreated = true;
            }
            return result;
        }
        #endregion

    }
}
