/*
 * Hosts a math editor control as a WinForms UserControl. The editor is docked to fill it, and the
 * host's properties, commands and events are passed through to that editor. The constructor runs a
 * fixed sequence: it finds an install directory in the registry, validates a license through
 * LicenseManager, builds the font collection and entity manager, creates and configures the inner
 * m_EditControl, and subscribes to its events. The Load event then starts the caret thread, sets
 * the schema and loads the MathML held in m_sXML. Most public members forward to m_EditControl and
 * swallow exceptions, returning a neutral default instead. Events from m_EditControl are raised
 * again with this control as sender, and entity-handling settings are stored both in enum fields
 * and in a preferences object that is handed to the configuration.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Garlanix.MCoreLib;
using Garlanix.EditControl;
using Garlanix.FontCollection;
using Garlanix.MathML.Entities;
using Garlanix.WebEQ_Entities;
using Microsoft.Win32;
using MathEdit;
using MathEdit.Node;
using System.Drawing.Imaging;
using System.Xml;
using System.IO;
using System.Text;

using System.Reflection;

namespace MathMLControl
{
	/// <summary>
	/// LicenseManager.Validate in the constructor uses the provider named here. Its result is cast
	/// to CMathMLControl_License, and a null result or a thrown exception sends construction down
	/// the timer branch instead of the licensed one.
	/// </summary>
	[LicenseProviderAttribute(typeof(x3))]
	public class MathMLControl : System.Windows.Forms.UserControl
	{
        internal bool m_Garlanix_MathML_Editor = false;
        internal string m_Embdded_Xml_LicenseString = "";
        internal bool m_Embdded_Xml_License = false;

        /// <summary>
        /// Returned by the internal MathMLControlAssembly property; _createMathMLControl assigns it
        /// from its executingAssembly argument.
        /// </summary>
        internal Assembly m_CallingAssembly = null;
        internal Assembly m_MathMLControlAssembly = null;
        /// <summary>
        /// Set to true only in the constructor branch where license validation produced no license.
        /// Together with license, it decides whether the RE_ rendering methods reach m_EditControl.
        /// </summary>
        private bool m_RE_StrokeRendering = false;
        /// <summary>
        /// Created only in the unlicensed branch of the constructor; its Tick handler shows
        /// CTrialDialog modally and then re-arms itself.
        /// </summary>
        private Timer m_Timer;
        /// <summary>
        /// When true, both _Resize and MathMLControl_Load return without touching m_EditControl.
        /// </summary>
        private bool m_bExitOnStart = false;
		#region Enumerations
		/// <summary>
		/// Exposed to callers as plain integers by MC_EntityHandling_File and
		/// MC_EntityHandling_Clipboard: EntityNames is 0 and NumericEntities is 1.
		/// </summary>
		public enum enum_EntityHandling : int
		{
			EntityNames,
			NumericEntities
		}
		#endregion

#region Private Members
		/// <summary>
		/// Undo depth handed to m_EditControl during construction. The MC_MaxUndoLevel setter keeps
		/// it within 0 to 300.
		/// </summary>
		private int m_MaxUndoLevel						= 30;
		/// <summary>
		/// Stays null when LicenseManager.Validate throws or yields nothing. Dispose releases it,
		/// and the RE_ methods test it.
		/// </summary>
		private CMathMLControl_License license			= null;
		/// <summary>
		/// The docked inner editor created in _createMathMLControl. If construction failed before
		/// it was created, it stays null, which is why many members below test for null or catch.
		/// </summary>
		private Garlanix.EditControl.CEditControl_MathML m_EditControl		= null;
		private MathEdit.Configuration m_Configuration	= null;
		private System.ComponentModel.Container components	= null;
        /// <summary>
        /// Entity handling used when saving to a file. Each change is mirrored into
        /// m_MathMLPreferences.m_SaveEntitiesAsCodes, where true means numeric entities.
        /// </summary>
        private enum_EntityHandling m_EntityHandling_File = enum_EntityHandling.NumericEntities;
        /// <summary>
        /// Entity handling used for clipboard output, mirrored into
        /// m_MathMLPreferences.m_Clipboard_SaveEntitiesAsCodes in the same way as the file setting.
        /// </summary>
        private enum_EntityHandling m_EntityHandling_Clipboard = enum_EntityHandling.NumericEntities;
        /// <summary>
        /// Handed to m_Configuration during construction. The entity-handling setters and
        /// pub_SaveUTF16 change fields on this same object in place rather than replacing it.
        /// </summary>
        private MathEdit.CMathMLPreferences m_MathMLPreferences = null;
		private string m_LicenseType					= "";
		private string m_LicenseKey						= "";
        private string m_OEM_Company = "";
        private string m_OEM_Product = "";
		private string m_InstallPath					= "";
		private string m_Version						= "";
		private string m_Directory						= "";
		/// <summary>
		/// Schema file name passed to m_EditControl.set_XMLSchema when the control loads.
		/// </summary>
		private string m_Schema_MathML					= "bradato_MathML_XMLSchema.xsd";
		/// <summary>
		/// Document loaded into the editor on Load, an empty block-display math element by default.
		/// pub_LoadXML and pub_GetXML overwrite it, so a string loaded before Load is the one shown
		/// at Load.
		/// </summary>
		private string m_sXML							= "<?xml version='1.0' ?>" + 
			"<math xmlns='http://www.w3.org/1998/Math/MathML' display='block'><mrow/></math>";
		/// <summary>
		/// Backing value for MC_BackgroundColor; the setter also copies it to this control's
		/// BackColor.
		/// </summary>
		private System.Drawing.Color m_BackgroundColor	= Color.White;
		private CFontCollection m_FontCollection		= null;
		private CMathMLEntityManager m_MathMLEntityManager	= null;
		private CWebEQ_Entities m_WebEQ_Entities			= null;
        /// <summary>
        /// Private delegate fields behind the public events below. Only the m_EditControl_ handlers
        /// near the end of the class invoke them, passing this control as sender.
        /// </summary>
        private EventHandler OnSelectionChangedEvent;
        private EventHandler OnUndoRedoStackChangedEvent;
        private EventHandler OnFileName_ChangedEvent;
        private MouseEventHandler OnMouseDownEvent;
        private EventHandler OnTypeInfoEvent;
        private EventHandler OnValidationErrorEvent;
        private EventHandler OnGotFocusEvent;
        private EventHandler OnLostFocusEvent;
        private EventHandler OnCaretChangedEvent;
        private EventHandler OnScrollEvent;
        private EventHandler OnDragDropEvent;
        private EventHandler OnUpdateToolbarEvent;
#endregion

#region Public Events
        /// <summary>
        /// Each public event uses explicit add and remove accessors that combine into or remove
        /// from the matching private delegate field. Subscribers therefore attach to this control,
        /// never directly to m_EditControl.
        /// </summary>
        public event EventHandler Event_OnSelectionChanged
        {
            add
            {
                OnSelectionChangedEvent += value;
            }
            remove
            {
                OnSelectionChangedEvent -= value;
            }
        }
        public event EventHandler Event_OnUndoRedoStackChanged
        {
            add
            {
                OnUndoRedoStackChangedEvent += value;
            }
            remove
            {
                OnUndoRedoStackChangedEvent -= value;
            }
        }
        public event EventHandler Event_OnFileName_Changed
        {
            add
            {
                OnFileName_ChangedEvent += value;
            }
            remove
            {
                OnFileName_ChangedEvent -= value;
            }
        }
        public event MouseEventHandler Event_MouseDown
        {
            add
            {
                OnMouseDownEvent += value;
            }
            remove
            {
                OnMouseDownEvent -= value;
            }
        }
        public event EventHandler Event_OnTypeInfo
        {
            add
            {
                OnTypeInfoEvent += value;
            }
            remove
            {
                OnTypeInfoEvent -= value;
            }
        }
        public event EventHandler Event_OnValidationError
        {
            add
            {
                OnValidationErrorEvent += value;
            }
            remove
            {
                OnValidationErrorEvent -= value;
            }
        }
        public event EventHandler Event_OnGotFocus
        {
            add
            {
                OnGotFocusEvent += value;
            }
            remove
            {
                OnGotFocusEvent -= value;
            }
        }
        public event EventHandler Event_OnLostFocus
        {
            add
            {
                OnLostFocusEvent += value;
            }
            remove
            {
                OnLostFocusEvent -= value;
            }
        }
        public event EventHandler Event_OnCaretChanged
        {
            add
            {
                OnCaretChangedEvent += value;
            }
            remove
            {
                OnCaretChangedEvent -= value;
            }
        }
        public event EventHandler Event_OnScroll
        {
            add
            {
                OnScrollEvent += value;
            }
            remove
            {
                OnScrollEvent -= value;
            }
        }
        public event EventHandler Event_OnDragDrop
        {
            add
            {
                OnDragDropEvent += value;
            }
            remove
            {
                OnDragDropEvent -= value;
            }
        }
        public event EventHandler Event_OnUpdateToolbar
        {
            add
            {
                OnUpdateToolbarEvent += value;
            }
            remove
            {
                OnUpdateToolbarEvent -= value;
            }
        }
#endregion

        /// <summary>
        /// Pushes the client width to the editor as its text width, so the layout wraps to the
        /// visible area. The null check matters because InitializeComponent sets Size, which raises
        /// OnResize before m_EditControl exists.
        /// </summary>
        private void _Resize()
        {
            if (!m_bExitOnStart)
            {
                if (m_EditControl != null)
                {
                    m_EditControl.setTextWidth(this.ClientRectangle.Width);
                }
            }
        }

        /// <summary>
        /// The base handler runs first so ClientRectangle already reflects the new size when
        /// _Resize reads it.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            _Resize();
        }

        /// <summary>
        /// Passes the design-mode flag through to m_EditControl. If the editor is missing, the
        /// catch makes the getter return false and the setter do nothing.
        /// </summary>
        public bool ParentControl_DesignMode
        {
            get
            {
                try
                {
                    return m_EditControl.ParentControl_DesignMode;
                }
                catch
                {
                    return false;
                }
            }
            set
            {
                try
                {
                    m_EditControl.ParentControl_DesignMode = value;
                }
                catch
                {
                }
            }
        }

		#region Constructor
		/// <summary>
		/// Records the calling assembly and then runs the shared construction routine with no
		/// assemblies supplied.
		/// </summary>
		public MathMLControl()
		{
            m_MathMLControlAssembly = System.Reflection.Assembly.GetCallingAssembly();
            _createMathMLControl(null, null);
		}


		/// <summary>
		/// Lets a host pass in the calling and executing assemblies; both go straight to the shared
		/// construction routine.
		/// </summary>
		public MathMLControl(
            System.Reflection.Assembly callingAssembly,
            System.Reflection.Assembly executingAssembly
            )
		{
            _createMathMLControl(callingAssembly, executingAssembly);
		}
        #endregion

        /// <summary>
        /// The order of steps matters. The static CLicensing_AssemblyInfo.sInstallPath is set
        /// before LicenseManager.Validate, the static license type and key are read after it, and
        /// the OEM values are read before every static field is cleared. Moving the clearing block
        /// earlier would lose those values. An exception anywhere in the outer try shows its
        /// message in a box and leaves the control partly built.
        /// </summary>
        public void _createMathMLControl(
            System.Reflection.Assembly callingAssembly,
            System.Reflection.Assembly executingAssembly
            )
        {
            try
            {
                m_MathMLControlAssembly = executingAssembly;

                #region Find installation directory (deprecated)
                //1. look for the installation directory from the registry
				string path = "";

				RegistryKey HKEY_CURRENT_USER;
				RegistryKey registryKey_CurrentUser;

				// Looks up an InstallPath value under the control's subkey of HKEY_CURRENT_USER. A
				// missing key leaves path empty, and read errors are ignored so that the search
				// can continue.
				try
				{
					HKEY_CURRENT_USER	= Registry.CurrentUser;
					registryKey_CurrentUser	= HKEY_CURRENT_USER.OpenSubKey("Software\\MathMLControl20");
					if(registryKey_CurrentUser != null)
					{
						path = (string)registryKey_CurrentUser.GetValue("InstallPath");
					}
				}
				catch
				{
				}


				//2. if the installation directory was not found, then look in
				//	  "Programms ausführen in" that is in HKEY_LOCAL_MACHINE
				if(path == null || path.Length == 0)
				{
					RegistryKey HKEY_LOCAL_MACHINE;
					RegistryKey registryKey_LocalMachine;

					// Falls back to the same subkey under HKEY_LOCAL_MACHINE. Unlike the
					// current-user lookup, a failure here shows a message box but still lets
					// construction go on.
					try
					{
						HKEY_LOCAL_MACHINE	= Registry.LocalMachine;
						registryKey_LocalMachine = HKEY_LOCAL_MACHINE.OpenSubKey("Software\\MathMLControl20");
						if(registryKey_LocalMachine != null)
						{
							path = (string)registryKey_LocalMachine.GetValue("InstallPath");
						}
					}
					catch
					{
						MessageBox.Show ("Can not read from registry \"Local Machine\"");
					}

				}

				//3. if the installation directory was not found, then use the 
				//     current directory
				try
				{
					// A non-empty registry value becomes m_Directory; a null or empty one falls
					// back to the process's current working directory.
					if(path != null && (path.Length > 0 || Directory.Exists(path)))
					{
						m_Directory = path;
					}
					else
					{
						m_Directory = System.Environment.CurrentDirectory;
					}
				}
				catch{}
                #endregion

                // Makes the directory visible to the static licensing info before validation runs;
                // the reset block below clears it again.
                CLicensing_AssemblyInfo.sInstallPath = m_Directory;
			
				// This call is required by the Windows.Forms Designer.
				try
				{
					// Sets Size, BackColor and Name and subscribes MathMLControl_Load to the Load
					// event. Any exception is ignored so that the rest of construction still runs.
					InitializeComponent();
				}
				catch (System.Exception)
				{
				}

				#region read the license
				try
				{
					license = null;
					try
					{
						// LicenseManager.Validate(Type, object) throws a LicenseException when no
						// valid license is granted. The catches absorb that and leave license
						// null, which selects the unlicensed branch below.
						license = (CMathMLControl_License)
							LicenseManager.Validate(typeof(MathMLControl), this);
					}
					catch(System.Exception)
					{
					}
					catch
					{
					}

					// These static values are copied here, before the reset block further down
					// clears them to empty strings.
					m_LicenseType	= CLicensing_AssemblyInfo.sLicenseType;
					m_LicenseKey	= CLicensing_AssemblyInfo.sLicenseKey;

					if(license != null)
					{
						string sLicenseMode		= license.LicenseMode.ToString();
						string sLicenseKey		= license.LicenseKey;
					}
					else
					{
                        // Unlicensed branch: it enables the RE_StrokeRendering flag and starts the
                        // timer that shows CTrialDialog.
                        m_RE_StrokeRendering = true;

						m_Timer		 = new System.Windows.Forms.Timer();
						// The first tick comes 5000 ms (5 s) after construction; m_Timer_Tick then
						// changes the interval to 120000 ms, so later dialogs appear every 2
						// minutes.
						m_Timer.Interval = 5000;
						m_Timer.Tick += new EventHandler(this.m_Timer_Tick);
						m_Timer.Start();
					}
				}
				catch(System.Exception)
				{
				}
				catch
				{
				}
				#endregion

				// One font collection is built here and shared by the entity manager, the editor
				// constructor and SetFontCollection in Load.
				Garlanix.MCoreLib.CFontLoader fontLoader = new Garlanix.MCoreLib.CFontLoader();
				m_FontCollection			= fontLoader.InstallFontCollection();
				m_MathMLEntityManager		= new Garlanix.MathML.Entities.CMathMLEntityManager(m_FontCollection);

				try
				{
					// If this entity table cannot be built, the field stays null and null is
					// passed to the editor constructor.
					m_WebEQ_Entities			= new Garlanix.WebEQ_Entities.CWebEQ_Entities();
				}
				catch{}

				// Creates the inner editor with a leading false flag and the shared font and
				// entity objects built above.
				m_EditControl = new Garlanix.EditControl.CEditControl_MathML(false, m_MathMLEntityManager, m_FontCollection, m_WebEQ_Entities);
				try
				{
					// These two assignments are wrapped separately so that a failing setter does
					// not stop the rest of the configuration.
					m_EditControl.RE_StrokeRendering			= m_RE_StrokeRendering;
				}
				catch{}
				try
				{
					m_EditControl.MaxUndoLevel					= m_MaxUndoLevel;
				}
				catch{}

				// Fixed start-up settings: white background, docked to fill, empty file name and
				// encoding, unchanged since load, shortcuts enabled, Greek mode off, default
				// context menu on and MathML mode.
				m_EditControl.AutoSave_Minutes          					= 1;
				m_EditControl.BackColor                 					= Color.White;
				m_EditControl.ChangedSinceLoad          					= false;
				m_EditControl.DisableKeyboardShortcuts  					= false;
				m_EditControl.Dock                      					= DockStyle.Fill;
				m_EditControl.Encoding                  					= "";
				m_EditControl.FileName                  					= "";
				m_EditControl.GreekMode                 					= false;
				m_EditControl.Location                  					= new System.Drawing.Point(0, 0);
				m_EditControl.m_Application             					= MathEdit.enumApplication.MathML_NET_Control;
				m_EditControl.m_ApplicationMode							= CEditControl_Core.enum_Mode.MathML;
				m_EditControl.Name                      					= "m_EditControl";
				m_EditControl.OffsetX                   					= 0;
				m_EditControl.OffsetY                   					= 0;
				m_EditControl.Size                      					= new System.Drawing.Size(598, 226);
				m_EditControl.TabIndex                  					= 0;
				m_EditControl.UseDefaultContextMenu     					= true;
				m_EditControl.XHTML_plus_MathImages     					= false;

				try
				{
					// Zeroes all four page margins, but only when the editor exposes
					// DocumentProperties.
					if(m_EditControl.DocumentProperties != null)
					{
						m_EditControl.DocumentProperties.PageMargins.Margin_Bottom	= 0;
						m_EditControl.DocumentProperties.PageMargins.Margin_Top		= 0;
						m_EditControl.DocumentProperties.PageMargins.Margin_Left	= 0;
						m_EditControl.DocumentProperties.PageMargins.Margin_Right	= 0;
					}
				}
				catch{}

				// Once added to Controls with Dock set to Fill, the editor follows this control's
				// size from here on.
				this.Controls.Add(m_EditControl);

				// Sets the bounds and the editor's own size to this control's current size right
				// away rather than waiting for a layout pass. _Resize then pushes the client width
				// as the text width.
				m_EditControl.SetBounds(0, 0, this.Size.Width, this.Size.Height);
                
				m_EditControl.setSize(this.Size.Width, this.Size.Height, true, false );

				_Resize();

				// Builds the preferences from the enum defaults. With both fields at
				// NumericEntities, m_SaveEntitiesAsCodes and m_Clipboard_SaveEntitiesAsCodes both
				// start as true.
				m_Configuration								= new MathEdit.Configuration();
				m_MathMLPreferences							= new CMathMLPreferences();
				m_MathMLPreferences.m_SaveEntitiesAsCodes	= m_EntityHandling_File == enum_EntityHandling.NumericEntities;
				m_MathMLPreferences.m_Clipboard_SaveEntitiesAsCodes	= m_EntityHandling_Clipboard == enum_EntityHandling.NumericEntities;


 
				// Preferences go into the configuration first and the configuration then goes into
				// the editor, so the editor receives settings that are already filled in.
				m_Configuration.setMathMLPreferences(m_MathMLPreferences);

				m_EditControl.setConfiguration(m_Configuration);
				
                #region Determine OEM
				// The OEM company and product must be read before the reset below empties them.
				m_OEM_Company = CLicensing_AssemblyInfo.Company;
				m_OEM_Product = CLicensing_AssemblyInfo.Product;
                #endregion

                #region Reset License settings of the ClientControl (do not delete)
				// Clears every static licensing value, including the install path set earlier, so
				// none of this construction's values stay in the shared static fields.
				CLicensing_AssemblyInfo.sFinalExpireDate	= "";
				CLicensing_AssemblyInfo.sFinalFinalExpireDate = "";
				CLicensing_AssemblyInfo.AssemblyName		= "";
				CLicensing_AssemblyInfo.bDesignTime			= false;
				CLicensing_AssemblyInfo.Company				= "";
				CLicensing_AssemblyInfo.Product				= "";
				CLicensing_AssemblyInfo.sLicenseKey			= "";
				CLicensing_AssemblyInfo.sLicenseType		= "";
				CLicensing_AssemblyInfo.Version				= "";
				CLicensing_AssemblyInfo.sInstallPath		= "";
                #endregion

                // m_Configuration now refers to a new Configuration; the editor keeps the instance
                // it was handed above.
                m_Configuration								= new Configuration();

                // Connects the editor's events to the forwarding handlers below. The about-dialog
                // and type-info handlers are connected later, in MathMLControl_Load.
                m_EditControl.Event_OnUndoRedoStackChanged	+= new System.EventHandler(this.m_EditControl_Event_OnUndoRedoStackChanged);
                m_EditControl.Event_OnValidationError		+= new Garlanix.EditControl.Event_ValidationError(this.m_EditControl_Event_OnValidationError);
                m_EditControl.Event_OnApplicationModeChanged += new Garlanix.EditControl.Event_ApplicationMode_EventHandler(this.m_EditControl_Event_OnApplicationModeChanged);
                m_EditControl.Event_MouseDown				+= new MouseEventHandler(this.m_EditControl_Event_MouseDown);
                m_EditControl.Event_OnGotFocus				+= new System.EventHandler(this.m_EditControl_Event_OnGotFocus);
                m_EditControl.Event_OnLostFocus				+= new System.EventHandler(this.m_EditControl_Event_OnLostFocus);
                m_EditControl.KeyPress						+= new KeyPressEventHandler(this.m_EditControl_KeyPress);
                m_EditControl.Event_OnSelectionChanged		+= new Garlanix.EditControl.Event_SelectionChanged_EventHandler(this.m_EditControl_Event_OnSelectionChanged);
                m_EditControl.Event_OnCaretChanged			+= new Garlanix.EditControl.Event_CaretChanged_EventHandler(this.m_EditControl_Event_OnCaretChanged);
                m_EditControl.Event_OnScroll				+= new System.EventHandler(this.m_EditControl_Event_OnScroll);
                m_EditControl.Event_OnUpdateToolbar			+= new Garlanix.EditControl.Event_UpdateToolbar_EventHandler(this.m_EditControl_Event_OnUpdateToolbar);
                m_EditControl.Event_DragDrop				+= new Garlanix.EditControl.Event_DragDrop_EventHandler(this.m_EditControl_Event_DragDrop);

                // Gives keyboard focus to the editor so typing goes into it rather than into the
                // empty host.
                m_EditControl.Focus();
            }
            catch(System.Exception ex)
            {
                // Any exception not caught by an inner block ends construction here, with only its
                // message shown.
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Runs on the Load event wired in InitializeComponent, so it happens after construction
        /// and after the host has added the control.
        /// </summary>
        private void MathMLControl_Load(object sender, System.EventArgs e)
        {
            if (!m_bExitOnStart)
            {
                try
                {
                    // Starts the editor's caret thread; a failure is ignored and loading goes on.
                    m_EditControl.Start_CaretThread();
                }
                catch
                {
                }

                // Records the version of the assembly that contains this code, not the host
                // application's.
                System.Reflection.Assembly ExecutingAssembly = System.Reflection.Assembly.GetExecutingAssembly();
                System.Reflection.AssemblyName an = ExecutingAssembly.GetName();
                m_Version = an.Version.ToString();

                // Copies the install directory found in the constructor into m_InstallPath.
                m_InstallPath = m_Directory;
                m_EditControl.m_Application			= MathEdit.enumApplication.MathML_NET_Control;
                // Points the editor at the MathML schema file, passing an empty string as the
                // first argument.
                m_EditControl.set_XMLSchema			("", m_Schema_MathML);
                m_EditControl.m_ApplicationMode		= CEditControl_Core.enum_Mode.MathML;
                // Subscribed here rather than in the constructor, so type-info updates reach
                // Event_OnTypeInfo only after Load has run.
                m_EditControl.Event_OnShowAboutDialog += new Garlanix.EditControl.Event_ShowAboutDialog_EventHandler(this.On_ShowAboutDialog);
                m_EditControl.Event_OnUpdateTypeInfo += new Garlanix.EditControl.Event_UpdateTypeInfo_EventHandler(this.m_EditControl_Event_OnUpdateTypeInfo);
                m_EditControl.SetFontCollection(m_FontCollection);
                try
                {
                    // Loads whatever m_sXML holds at this moment. Load errors are swallowed, and
                    // the editor is still repainted and focused.
                    m_EditControl.LoadMathML(m_sXML, false);
                }
                catch
                {
                }
                m_EditControl.Invalidate();
                m_EditControl.Focus();
            }
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.BackColor = System.Drawing.Color.White;
            this.Name = "MathMLControl";
            this.Size = new System.Drawing.Size(1060, 448);
            this.Load += new System.EventHandler(this.MathMLControl_Load);
        }
        #endregion

        #region Clean up any resources being used
        /// <summary>
        /// Releases the license object first, then the designer components, then the base control.
        /// A failing license Dispose is ignored so that the rest of the clean-up still runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (license != null)
                {
                    license.Dispose();
                    license = null;
                }
            }
            catch { }

            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// Read-only access to the assembly recorded during construction.
        /// </summary>
        internal Assembly MathMLControlAssembly
        {
            get
            {
                return m_MathMLControlAssembly;
            }
        }

        /// <summary>
        /// Read-only view of the flag that gates the RE_ rendering methods.
        /// </summary>
        internal bool RE_StrokeRendering
        {
            get
            {
                return m_RE_StrokeRendering;
            }
        }
        /// <summary>
        /// Loads the identifier and operator Unicode-category filters from a folder. The folder
        /// must exist, and each of the two XML files is loaded only if it is present, so a folder
        /// holding only the operator file updates only that filter.
        /// </summary>
        public void load_UnicodeCategories_Filter(string sPath)
        {
            try
            {
                string path_mi = "";
                string path_mo = "";
                string path = "";

                if (Directory.Exists(sPath))
                {
       
                    path_mi = "UnicodeCategories_Filter_mi.xml";
                    path_mo = "UnicodeCategories_Filter_mo.xml";

                    // Path.Combine is used only for the existence check. The loader receives the
                    // folder and the bare file name separately.
                    path = Path.Combine(sPath, path_mi);
                    if (File.Exists(path))
                    {
                        m_EditControl.m_MathMLEntityManager.m_UnicodeCategories_Filter_mi
                            .load_UnicodeCategories_Filter(sPath, path_mi);
                    }

                    path = Path.Combine(sPath, path_mo);
                    if (File.Exists(path))
                    {
                        m_EditControl.m_MathMLEntityManager.m_UnicodeCategories_Filter_mo
                            .load_UnicodeCategories_Filter(sPath, path_mo);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Writes both Unicode-category filters into an existing folder, operator file first, then
        /// identifier file. Unlike loading, existing files are not checked first, and any error is
        /// swallowed.
        /// </summary>
        public void save_UnicodeCategories_Filter(string sPath)
        {
            try
            {
                string path_mi = "";
                string path_mo = "";

                if (Directory.Exists(sPath))
                {
                    path_mo = "UnicodeCategories_Filter_mo.xml";
                    path_mi = "UnicodeCategories_Filter_mi.xml";

                    m_EditControl.m_MathMLEntityManager.m_UnicodeCategories_Filter_mo
                        .save_UnicodeCategories_Filter(sPath, path_mo);
                    m_EditControl.m_MathMLEntityManager.m_UnicodeCategories_Filter_mi
                        .save_UnicodeCategories_Filter(sPath, path_mi);
                }
            }
            catch
            {
            }
        }

        #region API-Functions

        /// <summary>
        /// Returns the root node's point size, or -1 if the editor is missing or the call throws,
        /// so callers can tell a failure from any size the editor reports.
        /// </summary>
        public float pub_RootNode_GetFontSize()
        {
            float n_PT_FontSize = -1;

            try
            {
                n_PT_FontSize = m_EditControl.GetRootNode_PT_FontSize();
            }
            catch
            {
            }
 
            return n_PT_FontSize;
        }

        /// <summary>
        /// Sets the root node's point size; failures are ignored.
        /// </summary>
        public void pub_RootNode_SetFontSize(float nFontSize)
        {
            try
            {
                m_EditControl.SetRootNode_PT_FontSize(nFontSize);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns the editor's visible area, or an empty 0,0,0,0 rectangle when there is no editor
        /// or the call fails.
        /// </summary>
        public Rectangle MC_VisibleRectangle
        {
            get
            {
                Rectangle rect = new Rectangle(0, 0, 0, 0);

                try
                {
                    if (m_EditControl != null)
                    {
                        rect = m_EditControl.VisibleRectangle;
                    }
                }
                catch
                {
                }

                return rect;
            }
        }

        /// <summary>
        /// The getter prefers the editor's live value and uses the stored field only when there is
        /// no editor. If reading throws, it reports 30.
        /// </summary>
        public int MC_MaxUndoLevel
        {
            get
            {
                int nL = 30;
                try
                {
                    if (m_EditControl != null)
                    {
                        nL = m_EditControl.MaxUndoLevel;
                    }
                    else
                    {
                        nL = m_MaxUndoLevel;
                    }
                }
                catch
                {
                }
                return nL;
            }
            set
            {
                try
                {
                    int nL = 30;

                    nL = value;
                    // Clamps to the range 0 to 300: a value of -5 is stored as 0 and 500 as 300.
                    // The result is then stored and passed on to the editor.
                    if (nL < 0)
                    {
                        nL = 0;
                    }
                    if (nL > 300)
                    {
                        nL = 300;
                    }
                    m_MaxUndoLevel = nL;
                    if (m_EditControl != null)
                    {
                        m_EditControl.MaxUndoLevel = m_MaxUndoLevel;
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Plain pass-through to the editor's customizing string; it reads as an empty string when
        /// there is no editor.
        /// </summary>
        public string MC_CustomizingConfiguration
        {
            get
            {
                string s = "";
                if (m_EditControl != null)
                {
                    s = m_EditControl.CustomizingConfiguration;
                }
                return s;
            }
            set
            {
                if (m_EditControl != null)
                {
                    m_EditControl.CustomizingConfiguration = value;
                }
            }
        }

        /// <summary>
        /// Passes the editor's built-in save-changes dialog switch through. It reads false when
        /// there is no editor.
        /// </summary>
        public bool MC_Enable_BuiltIn_SaveChangesDialog
        {
            get
            {
                bool b = false;
                if (m_EditControl != null)
                {
                    b = m_EditControl.Enable_BuiltIn_SaveChangesDialog;
                }
                return b;
            }
            set
            {
                if (m_EditControl != null)
                {
                    m_EditControl.Enable_BuiltIn_SaveChangesDialog = value;
                }
            }
        }

        /// <summary>
        /// Maps to the editor's ChangedSinceLoad flag, so setting false marks the current document
        /// as unchanged.
        /// </summary>
        public bool MC_UnsavedChanges
        {
            get
            {
                bool b = false;
                if (m_EditControl != null)
                {
                    b = m_EditControl.ChangedSinceLoad;
                }
                return b;
            }
            set
            {
                if (m_EditControl != null)
                {
                    m_EditControl.ChangedSinceLoad = value;
                }
            }
        }

        /// <summary>
        /// The public flag is the inverse of the editor's DisableGreekModeKeyboardShortcut: setting
        /// true stores false there.
        /// </summary>
        public bool MC_EnableGreekModeKeyboardShortcut
        {
            get
            {
                bool bEnable = true;

                if (m_EditControl.DisableGreekModeKeyboardShortcut)
                {
                    bEnable = false;
                }

                return bEnable;
            }
            set
            {
                bool bEnable = value;

                if (m_EditControl != null)
                {
                    if (bEnable)
                    {
                        m_EditControl.DisableGreekModeKeyboardShortcut = false;
                    }
                    else
                    {
                        m_EditControl.DisableGreekModeKeyboardShortcut = true;
                    }
                }
            }
        }

        /// <summary>
        /// Passes the editor's AutoClosingBrackets setting through. It reads true when there is no
        /// editor.
        /// </summary>
        public bool MC_EnableInsertClosingBrackets
        {
            get
            {
                bool bEnable = true;

                if (m_EditControl != null)
                {
                    bEnable = m_EditControl.AutoClosingBrackets;
                }

                return bEnable;
            }
            set
            {
                if (m_EditControl != null)
                {
                    m_EditControl.AutoClosingBrackets = value;
                }
            }
        }

        /// <summary>
        /// The inverse of DisableStretchyBrackets; with no editor, it reads true and writes are
        /// dropped.
        /// </summary>
        public bool MC_EnableStretchyBrackets
        {
            get
            {
                bool bEnable = true;

                if (m_EditControl != null)
                {
                    if (m_EditControl.DisableStretchyBrackets)
                    {
                        bEnable = false;
                    }
                }

                return bEnable;
            }
            set
            {
                bool bEnable = value;

                if (m_EditControl != null)
                {
                    if (bEnable)
                    {
                        m_EditControl.DisableStretchyBrackets = false;
                    }
                    else
                    {
                        m_EditControl.DisableStretchyBrackets = true;
                    }
                }
            }
        }

        /// <summary>
        /// The inverse of the editor's DisableKeyboardShortcuts. Note that the constructor sets
        /// that flag to false, so this starts as true.
        /// </summary>
        public bool MC_EnableDefaultKeyboardShortcuts
        {
            get
            {
                bool bEnable = true;

                if (m_EditControl != null)
                {
                    if (m_EditControl.DisableKeyboardShortcuts)
                    {
                        bEnable = false;
                    }
                }

                return bEnable;
            }
            set
            {
                bool bEnable = value;

                if (m_EditControl != null)
                {
                    if (bEnable)
                    {
                        m_EditControl.DisableKeyboardShortcuts = false;
                    }
                    else
                    {
                        m_EditControl.DisableKeyboardShortcuts = true;
                    }
                }
            }
        }

        /// <summary>
        /// The editor's font height in pixels, or 0 if it cannot be read.
        /// </summary>
        public float MC_FontHeight_Pixel
        {
            get
            {
                float nF = 0;
                try
                {
                    nF = m_EditControl.FontHeight_Pixel;
                }
                catch
                {
                }
                return nF;
            }
        }

        /// <summary>
        /// Passes the editor's default context menu switch through. It reads true when there is no
        /// editor.
        /// </summary>
        public bool MC_UseDefaultContextMenu
        {
            get
            {
                bool bUseDefaultContextMenu = true;
                if (m_EditControl != null)
                {
                    bUseDefaultContextMenu = m_EditControl.UseDefaultContextMenu;
                }
                return bUseDefaultContextMenu;
            }
            set
            {
                if (m_EditControl != null)
                {
                    m_EditControl.UseDefaultContextMenu = value;
                }
            }
        }

        /// <summary>
        /// Only this host's BackColor changes; the docked editor keeps the white background it was
        /// given in the constructor.
        /// </summary>
        public Color MC_BackgroundColor
        {
            get
            {
                return m_BackgroundColor;
            }
            set
            {
                m_BackgroundColor = value;
                BackColor = m_BackgroundColor;
            }
        }

        /// <summary>
        /// Maps the enum to an integer: EntityNames gives 0 and NumericEntities gives 1.
        /// </summary>
        public int MC_EntityHandling_File
        {
            get
            {
                int result = 0;

                if (m_EntityHandling_File == enum_EntityHandling.EntityNames)
                {
                    result = 0;
                }
                else if (m_EntityHandling_File == enum_EntityHandling.NumericEntities)
                {
                    result = 1;
                }
                return result;
            }
            set
            {
                int ID = 0;
                ID = value;

                // Only 0 and 1 change the setting. For example, 5 leaves the current enum value as
                // it was, but the preference flag below is still set again from it.
                if (ID == 0)
                {
                    m_EntityHandling_File = enum_EntityHandling.EntityNames;
                }
                else if (ID == 1)
                {
                    m_EntityHandling_File = enum_EntityHandling.NumericEntities;
                }

                // Keeps the shared preferences in step: EntityNames stores false for
                // m_SaveEntitiesAsCodes, and NumericEntities stores true.
                if (m_MathMLPreferences != null)
                {
                    if (m_EntityHandling_File == enum_EntityHandling.EntityNames)
                    {
                        m_MathMLPreferences.m_SaveEntitiesAsCodes = false;
                    }
                    else
                    {
                        m_MathMLPreferences.m_SaveEntitiesAsCodes = true;
                    }
                }

            }
        }

        /// <summary>
        /// Same integer mapping as the file setting, but for the clipboard enum.
        /// </summary>
        public int MC_EntityHandling_Clipboard
        {
            get
            {
                int result = 0;

                if (m_EntityHandling_Clipboard == enum_EntityHandling.EntityNames)
                {
                    result = 0;
                }
                else if (m_EntityHandling_Clipboard == enum_EntityHandling.NumericEntities)
                {
                    result = 1;
                }
                return result;
            }
            set
            {
                int ID = 0;
                ID = value;

                // Only 0 and 1 change the clipboard setting; other values leave it unchanged
                // before the flag is set again.
                if (ID == 0)
                {
                    m_EntityHandling_Clipboard = enum_EntityHandling.EntityNames;
                }
                else if (ID == 1)
                {
                    m_EntityHandling_Clipboard = enum_EntityHandling.NumericEntities;
                }

                // Mirrors the clipboard setting into m_Clipboard_SaveEntitiesAsCodes, with true
                // for numeric entities.
                if (m_MathMLPreferences != null)
                {
                    if (m_EntityHandling_Clipboard == enum_EntityHandling.EntityNames)
                    {
                        m_MathMLPreferences.m_Clipboard_SaveEntitiesAsCodes = false;
                    }
                    else
                    {
                        m_MathMLPreferences.m_Clipboard_SaveEntitiesAsCodes = true;
                    }
                }

            }
        }

        /// <summary>
        /// Reads the editor's font size, falling back to 18 if there is no editor or reading fails.
        /// </summary>
        public float MC_FontSize
        {
            get
            {
                float n_FontSize = 18;
                if(m_EditControl != null)
                {
                    try
                    {
                        n_FontSize = m_EditControl.FontSize;
                    }
                    catch
                    {
                    }
                }

                return n_FontSize;
            }
            set
            {
                // set font size (point size)
                if(m_EditControl != null)
                {
                    try
                    {
                        m_EditControl.FontSize = value;
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Reads the display-style flag from the root node of the current document; it is false
        /// when there is no document or root.
        /// </summary>
        public bool MC_DisplayStyle
        {
            get
            {
                bool displayStyle = false;
                try
                {
                    if(m_EditControl.m_Math != null)
                    {
                        CNode nd = null;
                        nd = m_EditControl.m_Math.getRootNode();
                        if(nd != null )
                        {
                            displayStyle = nd.mathML_DisplayStyle;
                        }
                    }
                }
                catch
                {
                }

                return displayStyle;
            }
        }

        /// <summary>
        /// The editor's current file name, or an empty string if it cannot be read.
        /// </summary>
        public string MC_FileName
        {
            get
            {
                string sFN = "";
                try
                {
                    sFN = m_EditControl.FileName;
                }
                catch
                {
                    sFN = "";
                }
                return sFN;
            }
        }

        /// <summary>
        /// The rectangle's top is the caret's bottom edge. For example, a caret at Y 40 with height
        /// 18 gives a rectangle at Y 58, 18 high, with the caret's X and width.
        /// </summary>
        [Browsable(false)]
        public Rectangle MC_CaretRectangle
        {
            get
            {
                Rectangle rect = new Rectangle(0, 0, 0, 0);
                try
                {
                    rect = new Rectangle(	m_EditControl.Caret.X,
                        m_EditControl.Caret.Y + m_EditControl.Caret.Height,
                        m_EditControl.Caret.Width,
                        m_EditControl.Caret.Height
                        );
                }
                catch
                {
                }
                return rect;
            }
        }

        /// <summary>
        /// This override and the three after it only call the base members; Browsable(false) hides
        /// them from the designer's property grid.
        /// </summary>
        [Browsable(false)]
        public override System.Drawing.Color BackColor
        {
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

        #region Zoom

        /// <summary>
        /// These zoom calls are not wrapped in try/catch, so editor exceptions reach the caller.
        /// </summary>
        public void pub_ZoomIn()
        {
            m_EditControl.ZoomIn();
        }

        public void pub_ZoomOut()
        {
            m_EditControl.ZoomOut();
        }

        #endregion

        #region LaTeX

        /// <summary>
        /// Returns the editor's LaTeX conversion of the current document; exceptions are not
        /// caught.
        /// </summary>
        public string pub_GetLaTeX()
        {
            return m_EditControl.ConvertToLaTeX();
        }

        #endregion

        #region Renderer
        /// <summary>
        /// Draws the given MathML string onto a caller's Graphics inside rect. It needs either a
        /// license or the RE_StrokeRendering flag; otherwise it puts a message in error and draws
        /// nothing. Exceptions are swallowed.
        /// </summary>
        public void RE_Draw(
            string MathML,
            System.Drawing.Graphics g,
            System.Drawing.Rectangle rect,
            float fontSize,
            bool bold,
            bool italic,
            System.Drawing.Color foreColor,
            System.Drawing.Color backColor,
            ref string error)
        {
            try
            {
                if (license != null || this.RE_StrokeRendering)
                {
                    m_EditControl.RE_Draw(MathML, g, rect, fontSize, bold, italic, foreColor, backColor, ref error);
                }
                else
                {
                    error = "No valid license for MathML .NET Control.";
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Measures the given MathML string under the same license check as RE_Draw. It returns 0x0
        /// when blocked or when the call throws; the baseline comes back through imgBaseline.
        /// </summary>
        public System.Drawing.Size RE_Measure(
            string MathML,
            System.Drawing.Graphics g,
            float fontSize,
            bool bold,
            bool italic,
            ref int imgBaseline,
            ref string error)
        {
            System.Drawing.Size sz = new Size(0, 0);
            try
            {
                if (license != null || this.RE_StrokeRendering)
                {
                    sz = m_EditControl.RE_Measure(MathML, g, fontSize, bold, italic, ref imgBaseline,
                        ref error);
                }
                else
                {
                    error = "No valid license for MathML .NET Control.";
                }
            }
            catch
            {
            }

            return sz;
        }

        /// <summary>
        /// Renders a MathML string to a new Bitmap under the same license check. It returns null
        /// when blocked or on failure, so callers must check for null before using it.
        /// </summary>
        public System.Drawing.Bitmap RE_CreateBitmap(
            string MathML,
            float fontSize,
            bool bold,
            bool italic,
            System.Drawing.Color foreColor,
            System.Drawing.Color backColor,
            System.Drawing.Imaging.PixelFormat pixelFormat,
            int imgResolution,
            ref int imgBaseline,
            ref string error)
        {
            System.Drawing.Bitmap image = null;
            try
            {
                if (license != null || this.RE_StrokeRendering)
                {
                    image = m_EditControl.RE_CreateBitmap(
                        MathML,
                        fontSize, bold, italic,
                        foreColor, backColor,
                        pixelFormat, imgResolution,
                        ref imgBaseline,
                        ref error);
                }
                else
                {
                    error = "No valid license for MathML .NET Control.";
                }
            }
            catch
            {
            }

            return image;
        }

        /// <summary>
        /// Exports the document currently in the editor, not a passed string, to a bitmap. Unlike
        /// the RE_ methods it does no license check, and it returns null on failure.
        /// </summary>
        public System.Drawing.Bitmap pub_Export2Image(
            float fontSize,
            System.Drawing.Color ForeColor,
            System.Drawing.Color BackColor,
            System.Drawing.Imaging.PixelFormat PixelFormat,
            int nResolution,
            ref int ImgBaseline)
        {


            Bitmap image = null;
            try
            {
                image = m_EditControl.API_Export2Image(
                    fontSize, ForeColor, BackColor, PixelFormat, nResolution,
                    ref ImgBaseline);
            }
            catch
            {
            }

            return image;
        }

        /// <summary>
        /// Saves the current document as a JPEG through the editor, passing two fixed false flags.
        /// It returns false if the editor reports failure or throws.
        /// </summary>
        public bool pub_SaveAsJPEG(string fileName,
            float fontSize,
            System.Drawing.Color ForeColor,
            System.Drawing.Color BackColor,
           System.Drawing.Imaging.PixelFormat PixelFormat,
            int ImgResolution, ref int ImgBaseline)
        {
            bool bResult = false;
            try
            {
                bResult = m_EditControl.API_SaveAsJPEG(fileName, fontSize,
                    ForeColor, BackColor, false, false,
                    PixelFormat, ImgResolution,
                    ref ImgBaseline);
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }


        /// <summary>
        /// Loads a document through the editor's file loader, but only for an existing file with a
        /// jpg extension. A missing file or any other extension returns false before anything is
        /// loaded.
        /// </summary>
        public bool pub_LoadFromJPEG(string fileName)
        {
            try
            {
                if (!File.Exists(fileName))
                {
                    return false;
                }

                string extension = "";
                extension = Path.GetExtension(fileName);
                // Path.GetExtension includes the leading dot, so ".jpg" becomes "jpg"; an empty
                // extension stays empty and fails the check below.
                if (extension.Length > 0)
                {
                    if (extension[0] == '.')
                    {
                        extension = extension.Substring(1, extension.Length - 1);
                    }
                }
                // The comparison is case-insensitive through ToUpper. For example, "photo.JPG" and
                // "photo.jpg" pass, but "photo.jpeg" returns false.
                if (extension.ToUpper() != "JPG")
                {
                    return false;
                }

                // Select moves focus to the editor after a successful load.
                m_EditControl.LoadMathML_FromFile(fileName);
                m_EditControl.Select();

                return true;
            }
            catch
            {
            }

            return false;
        }
        #endregion

        #region EditControl - Internals
        /// <summary>
        /// Passes the stretchy toggle straight to the editor without catching exceptions.
        /// </summary>
        public void pub_ToggleStretchy()
        {
            m_EditControl.ToggleStretchy();
        }

        /// <summary>
        /// Calls save_UnicodeCategories_Filter for the given folder.
        /// </summary>
        public void pub_dialog_Dictionary_SaveSettings(string path)
        {
            try
            {
                this.save_UnicodeCategories_Filter(path);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Calls load_UnicodeCategories_Filter for the given folder.
        /// </summary>
        public void pub_dialog_Dictionary_LoadSettings(string path)
        {

            try
            {
                this.load_UnicodeCategories_Filter(path);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Switches Greek input mode off directly on the editor.
        /// </summary>
        public void pub_GreekModeOff()
        {
            m_EditControl.GreekMode = false;
        }

        public void pub_ScrollToCaret()
        {
            try
            {
                m_EditControl.ScrollToCaret();
            }
            catch
            {
            }
        }

        /// <summary>
        /// True only when the selected node's MathML type is a fraction. A null selection throws
        /// inside the try and yields false.
        /// </summary>
        public bool pub_Prop_Fraction_Active()
        {
            bool active = false;
            try
            {
                CNode nd = m_EditControl.m_Math.getSelectedNode();
                if (nd.mType != null)
                {
                    if (nd.mType.MathML_Type == MathEdit.Types.enumType.m_frac)
                    {
                        active = true;
                    }
                }
            }
            catch
            {
            }
            return active;
        }

        /// <summary>
        /// True only when the selected node is a table; a missing node or type gives false.
        /// </summary>
        public bool pub_Prop_Table_Active()
        {
            bool active = false;
            try
            {
                CNode nd = m_EditControl.m_Math.getSelectedNode();
                if (nd.mType != null)
                {
                    {
                        if (nd.mType.MathML_Type == MathEdit.Types.enumType.m_table)
                        {
                            active = true;
                        }
                    }
                }
            }
            catch
            {
            }
            return active;
        }

        /// <summary>
        /// True only when the selected node is a fenced element.
        /// </summary>
        public bool pub_Prop_Fenced_Active()
        {
            bool active = false;
            try
            {
                CNode nd = m_EditControl.m_Math.getSelectedNode();
                if (nd.mType != null)
                {
                    if (nd.mType.MathML_Type == MathEdit.Types.enumType.m_fenced)
                    {
                        active = true;
                    }
                }
            }
            catch
            {
            }
            return active;
        }

        /// <summary>
        /// True only when the selected node is an action element.
        /// </summary>
        public bool pub_Prop_Action_Active()
        {
            bool active = false;
            try
            {
                CNode nd = m_EditControl.m_Math.getSelectedNode();
                if (nd.mType != null)
                {
                    if (nd.mType.MathML_Type == MathEdit.Types.enumType.m_action)
                    {
                        active = true;
                    }
                }
            }
            catch
            {
            }
            return active;
        }

        /// <summary>
        /// Unlike the other checks, this one looks at the parent of the current selection
        /// collection. It is true when that parent belongs to the MathML namespace.
        /// </summary>
        public bool pub_Prop_Style_Active()
        {
            bool active = false;
            try
            {
                CSelection_Collection sc = null;
                sc = m_EditControl.m_Math.getSelectedNodes();
                if (sc != null)
                {
                    if (sc.m_parentNode != null)
                    {
                        if (sc.m_parentNode.mType.Namespace == MathEdit.Types.enumNamespace.mathML)
                        {
                            active = true;
                        }
                    }
                }

            }
            catch
            {
            }
            return active;
        }

        /// <summary>
        /// This and the three queries below return the editor's copy, cut, undo or redo
        /// availability, or false if the call throws.
        /// </summary>
        public bool pub_CopyActive()
        {
            bool active = false;
            try
            {
                active = m_EditControl.CopyActive();
            }
            catch
            {
            }
            return active;
        }

        public bool pub_CutActive()
        {
            bool active = false;
            try
            {
                active = m_EditControl.CutActive();
            }
            catch
            {
            }
            return active;
        }

        public bool pub_UndoActive()
        {
            bool active = false;
            try
            {
                active = m_EditControl.UndoActive();
            }
            catch
            {
            }
            return active;
        }

        public bool pub_RedoActive()
        {
            bool active = false;
            try
            {
                active = m_EditControl.RedoActive();
            }
            catch
            {
            }
            return active;
        }

        /// <summary>
        /// Passes -1 instead of an enum_textStyle member. Focus is returned to the editor even if
        /// the call fails.
        /// </summary>
        public void pub_RemoveStyleAttributes()
        {
            try
            {
                m_EditControl.setTextStyle(-1);
            }

            catch
            {
            }
            m_EditControl.Focus();
        }


        /// <summary>
        /// Bold and italic are not wrapped in try/catch, so editor errors reach the caller; focus
        /// is returned afterwards.
        /// </summary>
        public void pub_SetStyle_Bold()
        {
            m_EditControl.setTextStyle((int)MathEdit.Node.enum_textStyle.bold);
            m_EditControl.Focus();
        }

        public void pub_SetStyle_Italic()
        {
            m_EditControl.setTextStyle((int)MathEdit.Node.enum_textStyle.italic);
            m_EditControl.Focus();
        }

        /// <summary>
        /// ColorTranslator.FromHtml accepts forms such as "#FF0000" or the name "Red". An
        /// unparsable string throws, the error is swallowed, and no colour is set, but focus still
        /// returns to the editor.
        /// </summary>
        public void pub_SetStyle_Color(string color)
        {
            try
            {
                m_EditControl.setColor(System.Drawing.ColorTranslator.FromHtml(color));
            }

            catch
            {
            }
            m_EditControl.Focus();
        }

        /// <summary>
        /// Same parsing and focus handling as pub_SetStyle_Color, applied to the background colour.
        /// </summary>
        public void pub_SetStyle_Backgroundcolor(string color)
        {
            try
            {
                m_EditControl.setBackColor(System.Drawing.ColorTranslator.FromHtml(color));
            }

            catch
            {
            }
            m_EditControl.Focus();
        }

        /// <summary>
        /// These clipboard and undo commands pass straight to the editor with no exception
        /// handling.
        /// </summary>
        public void pub_Copy()
        {
            m_EditControl.copy();
        }

        public void pub_Cut()
        {
            m_EditControl.cut();
        }

        public void pub_Paste()
        {
            m_EditControl.paste();
        }

        public void pub_Delete()
        {
            m_EditControl.delete();
        }
        public void pub_Undo()
        {
            m_EditControl.Undo();
        }

        public void pub_Redo()
        {
            m_EditControl.Redo();
        }

        public void pub_SelectAll()
        {
            try
            {
                m_EditControl.SelectAll();
            }
            catch
            {
            }
        }

        /// <summary>
        /// These three call insertIndex, insertExponent and insertExponent_and_Index, which are
        /// different editor methods from those behind pub_InsertSubScript and the related insert
        /// methods further down.
        /// </summary>
        public void pub_Command_SubScript()
        {
            m_EditControl.insertIndex();
        }

        public void pub_Command_SupScript()
        {
            m_EditControl.insertExponent();
        }

        public void pub_Command_SubSupScript()
        {
            m_EditControl.insertExponent_and_Index();
        }

        public void pub_ShowPropertiesDialog()
        {
            m_EditControl.select_AttributesDialog();
        }

        /// <summary>
        /// This and the insert commands below forward directly to the editor; none catches
        /// exceptions.
        /// </summary>
        public void pub_ShowStyleDialog()
        {
            m_EditControl.show_StyleDialog();
        }

        public void pub_InsertText()
        {
            m_EditControl.insertMText();
        }

        public void pub_InsertAction()
        {
            m_EditControl.insertAction();
        }

        public void pub_InsertPhantom()
        {
            m_EditControl.insertPhantom();
        }        
        
        public void pub_InsertFenced()
        {
            m_EditControl.insertFenced();
        }

        public void pub_InsertMatrixDialog()
        {
            m_EditControl.insertMatrix_Dialog();
        }

        public void pub_InsertFraction()
        {
            m_EditControl.insertFraction();
        }

        public void pub_InsertFraction_Bevelled()
        {
            m_EditControl.insertFraction_Bevelled();
        }

        public void pub_insertBinomialCoefficient()
        {
            m_EditControl.insertBinomialCoefficient();
        }        
        
        public void pub_InsertSqrt()
        {
            m_EditControl.insertSquareRoot();
        }

        public void pub_InsertRoot()
        {
            m_EditControl.insertRoot();
        }

        public void pub_InsertSuperScript()
        {
            m_EditControl.insertSuperscript();
        }

        public void pub_InsertSubScript()
        {
            m_EditControl.insertSubscript();
        }

        public void pub_InsertSubSupScript()
        {
            m_EditControl.insertSubSupscript();
        }

        public void pub_InsertUnder()
        {
            m_EditControl.insertMUnder();
        }

        public void pub_InsertOver()
        {
            m_EditControl.insertMOver();
        }

        public void pub_InsertUnderOver()
        {
            m_EditControl.insertMUnderOver();
        }

        public void pub_InsertPrescriptSub()
        {
            m_EditControl.insertPrescripts1();
        }

        public void pub_InsertPrescriptSup()
        {
            m_EditControl.insertPrescripts2();
        }

        public void pub_InsertPrescriptSubSup()
        {
            m_EditControl.insertPrescripts3();
        }

        /// <summary>
        /// The entity string is passed unchanged to the editor's insertSum family; the suffix picks
        /// where the scripts are placed.
        /// </summary>
        public void pub_InsertBigSymbol(string sEntity)
        {
            m_EditControl.insertSum(sEntity);
        }

        public void pub_InsertBigSymbol_Under(string sEntity)
        {
            m_EditControl.insertSum_Under(sEntity);
        }

        public void pub_InsertBigSymbol_UnderOver(string sEntity)
        {
            m_EditControl.insertSum_UnderOver(sEntity);
        }

        public void pub_InsertBigSymbol_Sub(string sEntity)
        {
            m_EditControl.insertSum_Sub(sEntity);
        }

        public void pub_InsertBigSymbol_SubSup(string sEntity)
        {
            m_EditControl.insertSum_SubSup(sEntity);
        }

        /// <summary>
        /// Passes both bracket entity names and the stretchy flag to the editor.
        /// </summary>
        public void pub_InsertBrackets(string sEntityName_Left, string sEntityName_Right, bool bStretchy)
        {
            m_EditControl.insertBrackets(sEntityName_Left, sEntityName_Right, bStretchy);
        }

        public void pub_InsertStretchyArrow_Under(string entityName)
        {
            m_EditControl.insertStretchyArrow_Under(entityName);
        }

        public void pub_InsertStretchyArrow_Over(string entityName)
        {
            m_EditControl.insertStretchyArrow_Over(entityName);
        }

        public void pub_InsertStretchyArrow_UnderOver(string entityName)
        {
            m_EditControl.insertStretchyArrow_UnderOver(entityName);
        }

        /// <summary>
        /// m_sXML is overwritten before loading, so it holds the new string even if loading fails
        /// and false is returned.
        /// </summary>
        public bool pub_LoadXML(string sXML)
        {
            bool bResult = false;
            try
            {
                m_sXML = sXML;
                m_EditControl.LoadMathML(sXML, true);
                bResult = true;
            }
            catch
            {
                bResult = false;
            }
            return bResult;
        }

        /// <summary>
        /// Loads from a file path and reports success as true; any exception gives false.
        /// </summary>
        public bool pub_Load(string fileName)
        {
            bool bResult = false;
            try
            {
                m_EditControl.LoadMathML_FromFile(fileName);
                bResult = true;
            }
            catch
            {
                bResult = false;
            }
            return bResult;
        }

        /// <summary>
        /// Uses the editor's own OpenMathMLFile routine and then refocuses the editor; errors are
        /// ignored.
        /// </summary>
        public void pub_Load2()
        {
            try
            {
                m_EditControl.OpenMathMLFile();
                m_EditControl.Focus();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Calls the editor's parameterless save; errors are ignored.
        /// </summary>
        public void pub_Save2()
        {
            try
            {
                m_EditControl.save();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Inserts a rows-by-cols matrix; errors from the editor are ignored.
        /// </summary>
        public void pub_InsertMatrix(int rows, int cols)
        {
            try
            {
                m_EditControl.insertMatrix(rows, cols);
            }
            catch
            {
            }
        }

        public void pub_InsertOverAccent(string entityName)
        {
            m_EditControl.insertAccent(entityName);
        }

        public void pub_InsertUnderAccent(string entityName)
        {
            m_EditControl.insertUnderAccent(entityName);
        }

        public void pub_InsertPrime(string entityName)
        {
            m_EditControl.insertPrime(entityName);
        }

        public void pub_InsertEntity_Greek_Small(string entityName)
        {
            m_EditControl.insertEntity_Greek_Small(entityName);
        }

        public void pub_InsertEntity_Greek_Big(string entityName)
        {
            m_EditControl.insertEntity_Greek_Big(entityName);
        }

        public void pub_InsertEntity_Identifier(string entityName, bool bItalic, bool bBold)
        {
            m_EditControl.insertEntity_Identifier(entityName, bItalic, bBold);
        }

        public void pub_InsertEntity_Operator(string entityName, bool bBold)
        {
            m_EditControl.insertEntity_Operator(entityName, bBold);
        }

        public void pub_InsertEntity_Open_IdentifierDictionary_Dialog()
        {
            m_EditControl.insertEntityDialog(true);
        }

        public void pub_InsertEntity_Open_OperatorDictionary_Dialog()
        {
            m_EditControl.insertEntityDialog(false);
        }

        /// <summary>
        /// Switches the root node between block and inline display. It changes the root's display
        /// attribute, its display-style flag and, for a multiline first child, that child's
        /// displaystyle attribute, then repaints.
        /// </summary>
        public void pub_SetDisplayStyle(bool bDisplayStyle)
        {
            try
            {
                if (m_EditControl.m_Math != null)
                {
                    CNode nd = null;
                    nd = m_EditControl.m_Math.getRootNode();
                    if (nd != null)
                    {
                        if (bDisplayStyle)
                        {
                            // When the root already has an attribute list, only an existing
                            // display attribute is set to block; a list without one gets none
                            // added. A root with no list gets a new list holding display="block".
                            if (nd.mAttributes != null)
                            {
                                CAttribute att = nd.mAttributes.getNamedAttribute("display");
                                if (att != null)
                                {
                                    att.val = "block";
                                }
                            }
                            else
                            {
                                nd.mAttributes = new MathEdit.Node.CAttributeList();
                                nd.mAttributes.appendItem(new CAttribute("display", "block", ""));
                            }
                        }
                        else if (nd.mAttributes != null)
                        {
                            // Turning display style off removes the display attribute when it
                            // exists.
                            CAttribute att = nd.mAttributes.getNamedAttribute("display");
                            if (att != null)
                            {
                                nd.mAttributes.deleteAttribute(att);
                            }
                        }

                        nd.mathML_DisplayStyle = bDisplayStyle;

                        try
                        {
                            if (nd.firstChild != null)
                            {
                                // XmlConvert.ToString writes the lowercase form, so the attribute
                                // becomes "true" or "false".
                                if (nd.firstChild.Class == "multiline")
                                {
                                    nd.firstChild.mathML_DisplayStyle = bDisplayStyle;
                                    nd.firstChild.mAttributes.setAttribute("displaystyle", XmlConvert.ToString(bDisplayStyle));
                                }
                            }
                        }
                        catch
                        {
                        }

                        // Repaints the editor so the layout change becomes visible.
                        m_EditControl._Invalidate();
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Switches the shared preferences to UTF-16 for this one save and then puts the previous
        /// encoding back, whether or not the save succeeded.
        /// </summary>
        public bool pub_SaveUTF16(string fileName)
        {
            bool bResult = false;
            string encoding = "";

            try
            {
                encoding = m_MathMLPreferences.m_XMLEncoding;
                m_MathMLPreferences.m_XMLEncoding = "UTF-16";
            }
            catch
            {
            }

            try
            {
                m_EditControl.save(fileName, false);

                bResult = true;
            }
            catch
            {
                bResult = false;
            }

            try
            {
                m_MathMLPreferences.m_XMLEncoding = encoding;
            }
            catch
            {
            }

            return bResult;
        }

        /// <summary>
        /// Saves with the current preferences; it returns true unless the editor throws.
        /// </summary>
        public bool pub_Save(string fileName)
        {
            bool bResult = false;

            try
            {
                m_EditControl.save(fileName, false);

                bResult = true;
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// The integer is cast directly to float and passed on, so 150 becomes 150f.
        /// </summary>
        public void pub_SetStyleRelativeFontSize(int percentage)
        {
            try
            {
                m_EditControl.setFontSize((float)(percentage));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Fetches the current XML and also caches it in m_sXML; it returns an empty string on
        /// failure.
        /// </summary>
        public string pub_GetXML(bool bStrip_Namespace)
        {
            string s = "";
            try
            {
                m_sXML = m_EditControl.getXML(bStrip_Namespace);
                s = m_sXML;
            }

            catch
            {
                s = "";
            }
            return s;
        }

        /// <summary>
        /// Returns a new empty XmlDocument on failure, never null, unlike pub_getXmlContent.
        /// </summary>
        public XmlDocument pub_getXMLDOM(bool bNumeric_Character_Entities)
        {
            try
            {
                return (m_EditControl.getXMLDOM(bNumeric_Character_Entities));
            }
            catch
            {
            }
            return new XmlDocument();
        }

        /// <summary>
        /// Returns the document as a DOM and marks the selection in it with a "selection"
        /// attribute. The start and end positions are returned through the ref parameters, and the
        /// result is null on failure.
        /// </summary>
        public XmlDocument pub_getXmlContent(
            ref int selectionState,
            ref int startCaret,
            ref int startCaret_Max,
            ref int endCaret,
            ref int endCaret_Max)
        {
            XmlDocument xmldoc = null;
            try
            {
                XmlNode startNode = null;
                XmlNode endNode = null;
                xmldoc = m_EditControl.getXMLDOM(false,
                    ref selectionState, ref startNode, ref startCaret, ref startCaret_Max,
                    ref endNode, ref endCaret, ref endCaret_Max);
                if (xmldoc != null)
                {
                    // When start and end are the same node, that node gets the single value
                    // "StartEnd" instead of separate Start and End marks.
                    if (startNode != null && endNode != null && startNode == endNode)
                    {
                        XmlAttribute att = null;
                        att = xmldoc.CreateAttribute("", "selection", "");
                        att.Value = "StartEnd";
                        startNode.Attributes.SetNamedItem(att);
                    }
                    else
                    {
                        if (startNode != null)
                        {
                            XmlAttribute att1 = null;
                            att1 = xmldoc.CreateAttribute("", "selection", "");
                            att1.Value = "Start";
                            startNode.Attributes.SetNamedItem(att1);
                        }
                        if (endNode != null)
                        {
                            // The End mark is added only when selectionState is 1 or 2; other
                            // states mark only the start node.
                            if (selectionState == 1 || selectionState == 2)
                            {
                                XmlAttribute att2 = null;
                                att2 = xmldoc.CreateAttribute("", "selection", "");
                                att2.Value = "End";
                                endNode.Attributes.SetNamedItem(att2);
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            return xmldoc;
        }

        /// <summary>
        /// Returns the editor's result for a new document, or false if it throws.
        /// </summary>
        public bool pub_NewMathMLDialog()
        {
            bool bResult = false;
            try
            {
                bResult = m_EditControl.NewMathML();
            }
            catch
            {
            }
            return bResult;
        }

        /// <summary>
        /// True creates a block-display document and false an inline one.
        /// </summary>
        public void pub_NewMathML(bool bDisplay)
        {
            try
            {
                if (bDisplay)
                {
                    m_EditControl.NewMathMLDocument();
                }
                else
                {
                    m_EditControl.NewMathMLDocument_Inline();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Moves and resizes this host; the resulting OnResize passes the new width on to the
        /// editor.
        /// </summary>
        public void pub_SetSize(int x, int y, int w, int h)
        {
            try
            {
                this.SetBounds(x, y, w, h);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Inserts a MathML fragment at the editor's position, with optional validation; errors are
        /// ignored.
        /// </summary>
        public void pub_Insert_MathML(string sXML, bool bValidate)
        {
            try
            {
                m_EditControl.insert_MatML_Fragment(sXML, bValidate);
            }
            catch
            {
            }
        }

        #endregion EditControl	

        #endregion

		#region MathMLControl - Eventhandling

        private static int m_ty = 10;
        private static string m_tm = "05";
        private static string m_td = "01";

        /// <summary>
        /// Subscribed in Load; the about request is received and nothing is done with it.
        /// </summary>
        private void On_ShowAboutDialog(object sender, Event_ShowAboutDialog_EventArgs e)
        {
        }

        /// <summary>
        /// Raises Event_OnCaretChanged with this control as sender and empty arguments, so the
        /// editor's own caret data is not passed on.
        /// </summary>
        private void m_EditControl_Event_OnCaretChanged(object sender,
			Garlanix.EditControl.Event_CaretChanged_EventArgs e)
		{
			try
			{
                if (this.OnCaretChangedEvent != null)
				{
                    this.OnCaretChangedEvent(this, new System.EventArgs());
				}
			}
			catch
			{
			}
		}

        /// <summary>
        /// Raises the undo/redo event again so hosts can refresh the state of undo and redo
        /// buttons.
        /// </summary>
        private void m_EditControl_Event_OnUndoRedoStackChanged(object sender,
			System.EventArgs e)
		{
			try
			{
                if (this.OnUndoRedoStackChangedEvent != null)
				{
                    this.OnUndoRedoStackChangedEvent(this, new System.EventArgs());
				}
			}
			catch
			{
			}
		}

        /// <summary>
        /// Application-mode changes from the editor are raised to subscribers as
        /// Event_OnFileName_Changed.
        /// </summary>
        private void m_EditControl_Event_OnApplicationModeChanged(object sender,
			Garlanix.EditControl.Event_ApplicationMode_EventArgs e)
		{
			try
			{
                if (this.OnFileName_ChangedEvent != null)
				{
                    this.OnFileName_ChangedEvent(this, new System.EventArgs());
				}
			}
			catch
			{
			}
		}

       

        /// <summary>
        /// Copies the mouse arguments into a new instance and raises Event_MouseDown with this
        /// control as sender. The editor sits at 0,0 and fills the host, so the X and Y values
        /// match this control's client coordinates.
        /// </summary>
        private void m_EditControl_Event_MouseDown(object sender,
			System.Windows.Forms.MouseEventArgs e)
		{
			try
			{
                if (this.OnMouseDownEvent != null)
                {
                    MouseEventArgs e1 = new MouseEventArgs(e.Button, e.Clicks, e.X, e.Y, e.Delta);
                    this.OnMouseDownEvent(this, e1);
                }
			}
			catch
			{
			}
		}

		/// <summary>
		/// Wraps the editor's text in a TypeInfoEventArgs for Event_OnTypeInfo; it is connected
		/// only after Load.
		/// </summary>
		private void m_EditControl_Event_OnUpdateTypeInfo(object sender,
			Garlanix.EditControl.Event_UpdateTypeInfo_EventArgs e)
		{
			try
			{
                if (this.OnTypeInfoEvent != null)
				{
                    this.OnTypeInfoEvent(this, new TypeInfoEventArgs(e.m_Text));
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Calls this control's OnKeyPress, so handlers on the host's standard KeyPress event see
		/// keys typed into the editor.
		/// </summary>
		private void m_EditControl_KeyPress(object sender,
			System.Windows.Forms.KeyPressEventArgs e)
		{
			try
			{
				this.OnKeyPress(e);
			}
			catch
			{
			}
		}



		/// <summary>
		/// Passes the validation message, line and position on in a ValidationErrorEventArgs.
		/// </summary>
		private void m_EditControl_Event_OnValidationError(object sender,
			Garlanix.EditControl.Event_ValidationError_EventArgs e)
		{
			try
			{
                if (this.OnValidationErrorEvent != null)
				{
                    this.OnValidationErrorEvent(this,
						new ValidationErrorEventArgs(e.Message, e.Line, e.Pos));
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Raises the focus events again with this control as sender and empty arguments.
		/// </summary>
		private void m_EditControl_Event_OnGotFocus(object sender, System.EventArgs e)
		{
			try
			{
                if (this.OnGotFocusEvent != null)
				{
					OnGotFocusEvent(this, new System.EventArgs());
				}
			}
			catch
			{
			}
		}

		private void m_EditControl_Event_OnLostFocus(object sender, System.EventArgs e)
		{
			try
			{
                if (this.OnLostFocusEvent != null)
				{
					OnLostFocusEvent(this, new System.EventArgs());
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Converts the editor's SelectionState to an int with Convert.ToInt32 before wrapping it
		/// in SelectionChangedEventArgs.
		/// </summary>
		private void m_EditControl_Event_OnSelectionChanged(object sender,
			Garlanix.EditControl.Event_SelectionChanged_EventArgs e)
		{
			try
			{
                if (this.OnSelectionChangedEvent != null)
				{
                    int nSS = 0;
					nSS = System.Convert.ToInt32(e.SelectionState);
                    this.OnSelectionChangedEvent(this, new SelectionChangedEventArgs(nSS));
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Raises Event_OnScroll with this control as sender.
		/// </summary>
		private void m_EditControl_Event_OnScroll(object sender, System.EventArgs e)
		{
			try
			{
				if (this.OnScrollEvent != null)
				{
					this.OnScrollEvent(this, new System.EventArgs());
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Passes the dropped text on in an Event_DragDrop_EventArgs.
		/// </summary>
		private void m_EditControl_Event_DragDrop(object sender,
			Garlanix.EditControl.Event_DragDrop_EventArgs e)
		{
			try
			{
				if (this.OnDragDropEvent != null)
				{
					OnDragDropEvent(this, new Event_DragDrop_EventArgs(e.m_Text));
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Passes the editor's font size on to toolbar subscribers.
		/// </summary>
		private void m_EditControl_Event_OnUpdateToolbar(object sender,
			Garlanix.EditControl.Event_UpdateToolbar_EventArgs e)
		{
			try
			{
				if (this.OnUpdateToolbarEvent != null)
				{
                    this.OnUpdateToolbarEvent(this, new Event_UpdateToolbar_EventArgs(e.FontSize));
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Stops the timer so that no tick arrives while the modal CTrialDialog is open. Afterwards
		/// the interval becomes 120000 ms and the timer restarts, so the dialog appears again every
		/// 2 minutes.
		/// </summary>
		private void m_Timer_Tick(object sender, EventArgs e)
		{
			CTrialDialog td = new CTrialDialog();
			m_Timer.Stop();
			try
			{
                td.ShowDialog();
			}
			catch
			{
			}
			m_Timer.Interval = 120000;
			m_Timer.Start();
		}
		#endregion
    }
}
