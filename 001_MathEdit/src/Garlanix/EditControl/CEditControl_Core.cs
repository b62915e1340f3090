/*
 * Hosts a MathEdit.CMath editing engine inside a WinForms user control. Each constructor runs
 * InitializeComponent to create the scroll bars and the corner panel, then create connects the
 * engine to fonts, entity managers, the operator dictionary, type and entity collections, pens and
 * a configuration. Engine events come in through private handlers, which re-raise them as the
 * control's own events with the control as sender. Several handlers forward only once
 * m_LoadComplete is set, and it is set only after create returns. The handlers swallow their
 * exceptions. Dispose unhooks the system preference event, frees the core, stops auto-save, aborts
 * the caret thread and, in SciWriter mode, offers to save.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using MathEdit;
using MathEdit.Types;


namespace Garlanix.EditControl
{
  /// <summary>
  /// Summary description for CEditControl_Core.
  /// </summary>
  public partial class CEditControl_Core : System.Windows.Forms.UserControl
  {
    /// <summary>
    /// Built from XML in the CustomizingConfiguration setter. If parsing throws, it keeps its
    /// previous value, which is null until a parse succeeds.
    /// </summary>
    private CCustomizingConfiguration m_CustomizingConfiguration;

    //Events******************************************************
    private System.EventHandler    Event_OnDocumentChanged;
    /// <summary>
    /// Delegate fields that back the control's outward events. Most forwarding handlers below check
    /// them for null before invoking.
    /// </summary>
    private Event_UnsavedChanges_EventHandler Event_OnUnsavedChangesChanged;

    private Event_CaretChanged_EventHandler   m_OnCaretChanged;

    private Event_InsertCrossReference_EventHandler Event_OnInsertCrossReference;
    private Event_InsertLink_EventHandler Event_OnInsertLink;
    
    private Event_ShowPropertiesDialog_EventHandler Event_OnShowPropertiesDialog;

    private Event_SelectionChanged_EventHandler m_OnSelectionChanged;
    /// <summary>
    /// m_OnUndoRedoStackChanged is invoked by m_Math_OnUndoRedoStackChanged without a null check,
    /// so with no subscriber the call throws and the surrounding catch absorbs it.
    /// </summary>
    private System.EventHandler    m_OnUndoRedoStackChanged;
    private System.EventHandler    m_OnScroll, m_OnGotFocus, m_OnLostFocus;
    private System.EventHandler    Event_OnFilenameChanged;
    private System.EventHandler    Event_OnModeChanged;
    private Event_ValidationError    m_OnValidationError;

    //OffsetX property event******************************
    private Event_OffsetX_Changed_EventHandler Event_OnOffsetX_Changed;

    //ScriptLevel events*********************************
    private Event_ApplicationMode_EventHandler m_OnApplicationModeChanged;
    private Event_UpdateToolbar_EventHandler m_OnUpdateToolbar;
    private Event_UpdateTypeInfo_EventHandler m_OnUpdateTypeInfo;
    private Event_UpdateScriptLevel_EventHandler Event_OnUpdateScriptLevel;
    private Event_UpdateInfo_EventHandler Event_OnUpdateInfo;
    private Event_ShowAboutDialog_EventHandler m_OnShowAboutDialog;
    private Event_DocumentStructure_EventHandler Event_OnDocumentStructureChanged;

    private System.ComponentModel.IContainer components;

    //Event -Insert Dialog
    private Event_HTML_InsertImage_EventHandler Event_OnHTML_InsertImage;
    private Event_HTML_InsertTable_EventHandler Event_OnHTML_InsertTable;

    //Event -File...
    private Event_Reload_EventHandler Event_OnReload;
    private Event_Load_EventHandler Event_OnLoad;
    private Event_Save_EventHandler Event_OnSave;
    private Event_AfterDocumentSaved_EventHandler Event_OnAfterDocumentSaved;
    
    //Event -Document Properties...
    private Event_TextWidthChanged_InDocumentProperties_EventHandler  Event_OnTextWidthChanged_InDocumentProperties;
    private Event_RulerVisibilityChanged_InDocumentProperties_EventHandler  Event_OnRulerVisibilityChanged_InDocumentProperties;
    private Event_DocumentProperties_Changed_EventHandler       Event_OnDocumentProperties_Changed;
    private Event_LoadComplete_EventHandler Event_OnLoadComplete;
    private Event_SciWriterTrial_EventHandler Event_OnSciWriterTrial;

    //****************************************************
    public Garlanix.MathML.Entities.CMathMLEntityManager     m_MathMLEntityManager;

    private int                                                  m_Printing_Page;

    //****************************************************
    public MathEdit.CMath                                        m_Math;

    //****************************************************
    private int     m_DocumentSizeX      = 0;
    /// <summary>
    /// Both sizes are reset to 0 in create before SizeScrollBars runs, so the scroll bars start out
    /// sized for an empty document.
    /// </summary>
    private int     m_DocumentSizeY      = 0;

    //****************************************************
    public int      m_LeftMargin  = 0;
    /// <summary>
    /// The margins feed the engine origin in create as (LeftMargin - OffsetX, TopMargin - OffsetY).
    /// For example, a left margin of 20 with OffsetX 5 gives an origin x of 15.
    /// </summary>
    public int      m_RightMargin = 0;
    public int      m_TopMargin   = 0;
    public int      m_BottomMargin= 0;

    //Caret***********************************************
    private Thread m_CaretThread;
    private CCaretBox m_Caret_Horizontal = new CCaretBox();

    //****************************
    private CCaret  m_Caret = new CCaret(0, 0, 1, 1);
    private bool    m_CaretVisible = false;

    //Offset Y of Editor-View*
    private int      m_OffsetY = 0;

    //Offset X of Editor-View
    private int      m_OffsetX = 0;

    //*****************************
    private Pen     m_Pen;
    /// <summary>
    /// create makes m_Pen black and m_PenMath blue.
    /// </summary>
    private Pen     m_PenMath;

    //****************************
    private System.Windows.Forms.VScrollBar m_vScrollBar;
    private System.Windows.Forms.HScrollBar m_hScrollBar;

    //Auswahl-Farbe***************************************

    private Brush   m_SelectBrush;


    //Parent-Window***************************************
    private System.Windows.Forms.Form m_MainWindow = null;

    /// <summary>
    /// Win32 GetDeviceCaps returns one capability value of a device context. The handle is
    /// marshalled as a 32-bit unsigned value and the capability index as a 16-bit one.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("gdi32.dll")]
    public static extern short GetDeviceCaps(
      [System.Runtime.InteropServices.InAttribute]
      [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U4)] int hDc, 
      [System.Runtime.InteropServices.InAttribute]
      [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U2)] short funct
      );

    //**********************************
    private System.Drawing.Rectangle m_InvalidateRectangle;

    /// <summary>
    /// create sets anti-aliasing again through setAntiAlias(true), so this initial value is
    /// overwritten during construction.
    /// </summary>
    private bool m_AntiAlias = true;

    //********************************
    //Eingabe mit Griechischen Buchstaben
    private bool m_bGreekMode = false;

    //Eingabe vom Boxed Operaotren
    private bool m_bMultiSelect = false;

    //Drag & Drop-Mode
    public bool m_DragMode = false;

    //*************************************************************
    //Sind die ScrollBars im richtigen Verhältnis????
    private bool m_bScrollBarsOk = false;

    //******************************************************
    //File-Name des zuletzt geladenen Dokumentes
    private string m_RecentFilePath = "";

    /// <summary>
    /// create replaces this with a fresh Configuration and passes it to setConfiguration before
    /// margins and sizes are applied.
    /// </summary>
    public MathEdit.Configuration m_Configuration = null;

    private bool m_SciWriterTrial     = false;
    private int  m_SciWriterTrial_MaxNodes = 50;

    /// <summary>
    /// Auto-save timer. Dispose stops it through AutoSave_StopTimer only when m_Application is
    /// SciWriter.
    /// </summary>
    private System.Windows.Forms.Timer m_Timer = null;
    private int m_AutoSave_Minutes = 1;

    private bool m_StrokeRendering     = false;

    /// <summary>
    /// m_Math_OnAfterInsert sets this to true for certain insert methods, and only in
    /// MathML_NET_Control mode. Nothing in this class resets it.
    /// </summary>
    private bool m_CheckNodeVisible    = false;
    private bool m_CheckNodeVisible_ShowOnTop = false;

    //***************************************************
    public MathEdit.enumApplication m_Application = MathEdit.enumApplication.SciWriter;

    //***************************************************
    public MathEdit.CMath_Core m_Math_Core = null;

    //***************************************************
    private CNumbering_and_Reference_Update m_Numbering_and_Reference_Update = null;

    //***************************************************
    private bool m_Check_256ColorMode = true;
    private bool m_256ColorMode = false;

    //***************************************************
    private CInvalidation m_Invalidation = null;

    //***************************************************
    private CSelectionInfo m_SelectionInfo = null;

    /// <summary>
    /// Null when the default constructor is used. The value is handed both to CMath and to a newly
    /// created entity manager.
    /// </summary>
    private Garlanix.FontCollection.CFontCollection m_FontCollection = null;

    //LaTeX - Symbole für Hierarchy - Navigator - Symbol - Suche
    private Garlanix.LaTeX_Symbols.CLaTeX_Symbol_Manager m_LaTeX_Symbol_Manager = null;

    //WebEQ - Entities - Symbole für Hierarchy - Navigator - Symbol - Suche
    private Garlanix.WebEQ_Entities.CWebEQ_Entities m_WebEQ_Entities = null;

    //***************************************************
    private CTheoremSelection m_TheoremSelection = null;

    /// <summary>
    /// A 20x20 panel that InitializeComponent creates hidden in the bottom-right corner of the
    /// client area.
    /// </summary>
    private System.Windows.Forms.Panel m_Corner = null;

    /// <summary>
    /// Raw XML as last assigned. It is kept even when it fails to parse, so the getter can return
    /// text that produced no configuration.
    /// </summary>
    private string m_CustomizingConfiguration_XML = "";

    /// <summary>
    /// Created in create before CMath, because the CMath constructor takes the dictionary as an
    /// argument.
    /// </summary>
    private Garlanix.Operator_Dictionary.COperatorDictionary m_OperatorDictionary = null;

    //***************************************************
    private int m_MaxUndoLevel = 30;

    //*********************************************************
    private bool m_DocumentProperties_Event_Enabled = false;

    //*********************************************************
    private float m_FontHeight_Pixel = 0;

    //*********************************************************
    private bool m_bDisableGreekModeKeyboardShortcut = false;
    private bool m_bDisableKeyboardShortcuts = false;

    private bool m_bAutoClosingBrackets = true;

    private bool m_Enable_BuiltIn_SaveChangesDialog = true;

    /// <summary>
    /// Stays false while create runs and is set to true by a constructor only after create returns
    /// without throwing. The gated event handlers forward nothing while it is false.
    /// </summary>
    private bool m_LoadComplete = false;

    /// <summary>
    /// create allocates both collections and attaches them to m_Math. Dispose only drops the
    /// references.
    /// </summary>
    private MathEdit.Types.CMathTypeCollection m_Types = null;
    private MathEdit.Types.CMathEntityCollection m_Entities = null;

    //**********************************************************
    public string CustomizingConfiguration
    {
      // The text is stored before parsing, so the getter returns the assigned value whether or not
      // parsing succeeds.
      set
      {
        m_CustomizingConfiguration_XML = value;
        // A parse failure is ignored and the previous m_CustomizingConfiguration stays in effect.
        try
        {
          m_CustomizingConfiguration = new CCustomizingConfiguration(m_CustomizingConfiguration_XML);
        }
        catch (Exception)
        {
        }
      }

      get
      {
        return m_CustomizingConfiguration_XML;
      }
    }

    /// <summary>
    /// Default constructor. With no entity manager passed in, create builds its own. The font
    /// collection, WebEQ entities and LaTeX manager stay null, and DM is true.
    /// </summary>
    public CEditControl_Core()
    {
      try
      {
        InitializeComponent();

        // Any exception from create is swallowed below, which skips the next line and leaves
        // m_LoadComplete false.
        create(true, null, null, null, null);

        m_LoadComplete = true;
      }
      catch (Exception)
      {
      }
    }

    //************************************************************************************
    public void InitMathMLValidator()
    {
      // Does nothing when m_Math is null, for example when construction failed before the engine
      // was assigned.
      if (m_Math != null)
      {
        m_Math.InitMathMLValidator();
      }
    }
    //************************************************************************************
    public CEditControl_Core(bool DM, 
                             Garlanix.MathML.Entities.CMathMLEntityManager MathMLEntityManager, Garlanix.FontCollection.CFontCollection FontCollection,
                             Garlanix.WebEQ_Entities.CWebEQ_Entities WebEQ_Entities)
    {
      try
      {
        InitializeComponent();

        // The LaTeX symbol manager is always passed as null from both constructors.
        create(DM, MathMLEntityManager, FontCollection, WebEQ_Entities, null);

        m_LoadComplete = true;
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// The order of steps matters here. The operator dictionary must exist before CMath. CMath must
    /// exist before any m_Math call or event hookup. The scroll bars from InitializeComponent must
    /// exist before SizeScrollBars and before their Width is read.
    /// </summary>
    private void create(bool DM, 
                        Garlanix.MathML.Entities.CMathMLEntityManager MathMLEntityManager, Garlanix.FontCollection.CFontCollection FontCollection, 
                        Garlanix.WebEQ_Entities.CWebEQ_Entities WebEQ_Entities, 
                        Garlanix.LaTeX_Symbols.CLaTeX_Symbol_Manager LaTeX_Symbol_Manager)
    {
      try
      {
        // A static event subscription that keeps a reference to this control until Dispose removes
        // it.
        Microsoft.Win32.SystemEvents.UserPreferenceChanged += new Microsoft.Win32.UserPreferenceChangedEventHandler(SystemEvents_UserPreferenceChanged);
      }
      catch (Exception)
      {
      }

      m_TheoremSelection = new CTheoremSelection();

      m_FontCollection     = FontCollection;
      m_WebEQ_Entities     = WebEQ_Entities;

      //LaTeX - Suche
      m_LaTeX_Symbol_Manager = LaTeX_Symbol_Manager;

      m_SelectBrush   = new SolidBrush(Color.LightBlue);

      m_OperatorDictionary = new Garlanix.Operator_Dictionary.COperatorDictionary();

      // The initial text width is the client width minus 20. With the 800x560 size from
      // InitializeComponent that is 780, and setTextWidth further down changes it.
      m_Math = new MathEdit.CMath(DM, this.ClientRectangle.Width - 20, m_OperatorDictionary);

      try
      {
        // Applies the undo depth of 30 from m_MaxUndoLevel. A failure leaves the engine's own
        // default in place.
        m_Math.MaxUndoLevel = m_MaxUndoLevel;
      }
      catch (Exception)
      {
      }

      m_Math.setFontCollection(m_FontCollection);
      //**********************************
      m_Math.CORE_setOrigin(m_LeftMargin - this.OffsetX, m_TopMargin - this.OffsetY);

      {
        // A shared entity manager passed in by the caller is reused. Otherwise a new one is built
        // over this control's font collection.
        if (MathMLEntityManager == null)
        {
          m_MathMLEntityManager = new Garlanix.MathML.Entities.CMathMLEntityManager(this.m_FontCollection);
        }
        else
        {
          m_MathMLEntityManager = MathMLEntityManager;
        }

        m_Math.setEntityManager(m_MathMLEntityManager);
      }

      //Event-Handler für das Undo-Redo-History-Window
      m_Math.OnUndoRedoStackChanged += new EventHandler(m_Math_OnUndoRedoStackChanged);
      m_Math.OnUpdateSectionNumbering += new EventHandler(m_Math_OnUpdateSectionNumbering);
      m_Math.OnApplicationModeChanged += new MathEdit.ApplicationMode_EventHandler(this.On_ApplicationModeChanged);
      // The engine events are routed to the forwarding handlers below, which wrap the engine's
      // event args in this control's own event arg types.
      m_Math.OnUnsavedChangesChanged  += new MathEdit.UnsavedChanges_EventHandler(this.m_Math_OnUnsavedChangesChanged);

      m_Math.OnValidationError += new MathEdit.ValidationError_EventHandler(this.On_ValidationError);
      m_Math.OnUpdateToolbar += new MathEdit.UpdateToolbar_EventHandler(this.On_UpdateToolbar);
      m_Math.OnUpdateTypeInfo += new MathEdit.UpdateTypeInfo_EventHandler(this.On_UpdateTypeInfo);
      m_Math.OnUpdateInfo += new MathEdit.UpdateInfo_EventHandler(this.On_UpdateInfo);
      m_Math.OnDocumentStructureChanged += new MathEdit.DocumentStructure_EventHandler(this.On_DocumentStructureChanged);

      m_Math.OnAfterInsert += new MathEdit.AfterInsert_EventHandler(this.m_Math_OnAfterInsert);

      // These three styles together make the control paint itself during WM_PAINT without a
      // separate background erase, drawing through an off-screen buffer to reduce flicker.
      SetStyle(ControlStyles.UserPaint, true);
      SetStyle(ControlStyles.AllPaintingInWmPaint, true);
      SetStyle(ControlStyles.DoubleBuffer, true);
      
      m_Pen           = new Pen(Color.Black);
      m_PenMath       = new Pen(Color.Blue);

      m_DocumentSizeX      = 0;
      m_DocumentSizeY      = 0;

      // Sizes the bars for the zero document size set just above. The bars are then hidden until
      // later size changes.
      this.SizeScrollBars();

      m_hScrollBar.Visible = false;
      m_vScrollBar.Visible = false;

      // Keeps Tab navigation from moving focus onto the scroll bars.
      this.m_vScrollBar.TabStop = false;
      this.m_hScrollBar.TabStop = false;

      m_vScrollBar.GotFocus += new EventHandler(m_vScrollBar_GotFocus);
      m_hScrollBar.GotFocus += new EventHandler(m_hScrollBar_GotFocus);

      // The engine receives empty entity and type collections owned by this control.
      m_Entities = new CMathEntityCollection();
      m_Math.setEntityCollection(m_Entities);
      m_Types = new CMathTypeCollection();
      m_Math.setTypeCollection(m_Types);

      //*********************************************** 
      this.m_Configuration = new MathEdit.Configuration();
      this.setConfiguration( this.m_Configuration );
      //*********************************************** 

      this.setAntiAlias(true);
      try
      {
        // If SetMargins throws, the margins keep their current values, 0 unless already changed.
        this.SetMargins();
      }
      catch (Exception)
      {
      }
      // Sizes the view to the current client area. The two flags are passed as true and false.
      this.setSize(this.ClientRectangle.Width, this.ClientRectangle.Height, true, false);
      
      // Leaves room for the vertical scroll bar plus 2 pixels. With an 800-pixel client and a
      // 20-pixel bar the width is 778. At 50 pixels or less the width is fixed at 50.
      if ( this.ClientRectangle.Width > 50 )
      {
        this.setTextWidth(this.ClientRectangle.Width - m_vScrollBar.Width - 2);
      }
      else
      {
        this.setTextWidth(50);
      }
      
      // Document-properties change notifications are subscribed only in SciWriter mode, and only
      // when DocumentProperties is not null.
      if (DocumentProperties != null)
      {
        if (this.m_Application == MathEdit.enumApplication.SciWriter)
        {
          DocumentProperties.Event_On_DocumentProperties_Changed += new Garlanix.SciWriter_DocumentProperties.Event_DocumentProperties_EventHandler(this.DocumentProperties_Event_On_DocumentProperties_Changed);
        }
      }
    }

    //**********************************************************
    public void Start_CaretThread()
    {
      // Runs ShowCaret on a new thread each time it is called. Dispose aborts only the thread
      // currently held in m_CaretThread.
      m_CaretThread = new Thread(new ThreadStart(ShowCaret));
      m_CaretThread.Start();
    }

    //**********************************************************
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // With disposing false, only base.Dispose runs.
      if (disposing) 
      {
        try
        {
          // Removes the static subscription added in create, so SystemEvents no longer holds a
          // reference to this control.
          Microsoft.Win32.SystemEvents.UserPreferenceChanged -= new Microsoft.Win32.UserPreferenceChangedEventHandler(SystemEvents_UserPreferenceChanged);
        }
        catch (Exception)
        {
        }

        try
        {
          m_OperatorDictionary = null;
          m_Entities = null;
          m_Types = null;
          m_FontCollection = null;
          m_MathMLEntityManager = null;
        }
        catch (Exception)
        {
        }

        try
        {
          // Frees m_Math_Core only if one was assigned, then clears the reference in either case.
          if (m_Math_Core != null)
          {
            m_Math_Core.CORE_free();
          }
          m_Math_Core = null;
        }
        catch (Exception)
        {
        }

        try
        {
          if (this.m_Application == MathEdit.enumApplication.SciWriter)
          {
            AutoSave_StopTimer();
          }
        }
        catch (Exception)
        {
        }

        try
        {
          // If Start_CaretThread was never called, m_CaretThread is null and the exception is
          // caught.
          this.m_CaretThread.Abort();
          this.m_CaretThread = null;
        }
        catch (Exception)
        {
        }

        // In SciWriter mode the user may be asked to save while the control is being disposed.
        if (this.m_Application == MathEdit.enumApplication.SciWriter)
        {
          try
          {
            //Der Benutzer soll die Möglichkeit haben, vor dem Beenden noch ein wichtiges 
            //Word-Dokument zu sichern.
            SaveBeforeNew();
          }
          catch (Exception)
          {
          }
        }

        // Disposes the designer container only when one exists.
        if (components != null) 
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// The scroll bars get placeholder positions and sizes here, and SizeScrollBars repositions
    /// them. The corner panel uses the client rectangle as it is at this point.
    /// </summary>
    private void InitializeComponent()
    {
      this.m_hScrollBar = new System.Windows.Forms.HScrollBar();
      this.m_vScrollBar = new System.Windows.Forms.VScrollBar();
      this.m_Corner = new System.Windows.Forms.Panel();

      //m_Corner
      // 
      this.m_Corner.Size = new System.Drawing.Size(20, 20);
      this.m_Corner.Location = new System.Drawing.Point(this.ClientRectangle.Width - 20, this.ClientRectangle.Height - 20);
      this.m_Corner.Visible = false;
      this.m_Corner.BackColor = System.Drawing.SystemColors.Control;

      //m_hScrollBar
      // 
      this.m_hScrollBar.Location = new System.Drawing.Point(0, 60);
      this.m_hScrollBar.Name = "m_hScrollBar";
      this.m_hScrollBar.Size = new System.Drawing.Size(100, 20);
      this.m_hScrollBar.SmallChange = 10;
      this.m_hScrollBar.TabIndex = 1;
      this.m_hScrollBar.Visible = false;
      this.m_hScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.ScrollHoricontal);
      // 
      // m_vScrollBar
      // 
      this.m_vScrollBar.Location = new System.Drawing.Point(100, 0);
      this.m_vScrollBar.Name = "m_vScrollBar";
      this.m_vScrollBar.Size = new System.Drawing.Size(20, 100);
      this.m_vScrollBar.SmallChange = 10;
      this.m_vScrollBar.TabIndex = 0;
      this.m_vScrollBar.Visible = false;
      this.m_vScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.ScrollVertical);

      try
      {
      this.Controls.AddRange(new System.Windows.Forms.Control[] { this.m_hScrollBar, this.m_vScrollBar, this.m_Corner });
      }
      catch (Exception)
      {
      }
      // 
      // CEditControl_Core
      // 
      this.BackColor = System.Drawing.Color.White;
      this.Name = "CEditControl_Core";
      this.Size = new System.Drawing.Size(800, 560);
    }

    /// <summary>
    /// Forwarded whether or not m_LoadComplete is set, and only when a subscriber exists. The
    /// unsaved-changes flag is copied into this control's arg type.
    /// </summary>
    private void m_Math_OnUnsavedChangesChanged(object sender, MathEdit.UnsavedChanges_EventArgs e)
    {
      try
      {
        if ( this.Event_OnUnsavedChangesChanged != null )
        {
          this.Event_OnUnsavedChangesChanged(this, new Event_UnsavedChanges_EventArgs(e.UnsavedChanges));
        }
      }
      catch (Exception)
      {
      }

    }

    /// <summary>
    /// Re-raises the engine's undo/redo notification with this control as sender.
    /// </summary>
    private void m_Math_OnUndoRedoStackChanged(object sender, EventArgs e)
    {
      try
      {
        this.m_OnUndoRedoStackChanged(this, new EventArgs());
      }
      catch (Exception)
      {
      }
    }

    //**********************************************
    private void On_ApplicationModeChanged(object sender, MathEdit.ApplicationMode_EventArgs e)
    {
      try
      {
        // Mode changes fired while create is building the editor are not passed to the host; only
        // those after construction reach ar.
        if (this.m_LoadComplete == true)
        {
          // Copies mode, file name, math images and encoding into this control's event args.
          if (this.m_OnApplicationModeChanged != null)
          {
            this.m_OnApplicationModeChanged( this, new Event_ApplicationMode_EventArgs(e.m_ApplicationMode, e.m_FileName, e.m_MathImages, e.m_Encoding) );
          }
        }
      }
      catch (Exception)
      {
      }
    }

    //**********************************************
    private void On_ValidationError(object sender, MathEdit.ValidationError_EventArgs e)
    {
      // Runs only after load is complete. In SciWriter mode the control shows its own modal
      // dialog. In other modes the message, line and position go to m_OnValidationError.
      try
      {
        if (this.m_LoadComplete == true)
        {
          if(this.m_Application == MathEdit.enumApplication.SciWriter)
          {
            MathEdit.CDlgValidationError DlgValidationError;

            // Both branches pass a file name. An empty name becomes "", and a null FileName throws
            // into the outer catch.
            if (e.FileName.Length > 0)
            {
              DlgValidationError = new MathEdit.CDlgValidationError(e.FileName, e.Message, this.m_Application);
            }
            else
            {
              DlgValidationError = new MathEdit.CDlgValidationError("", e.Message, this.m_Application);
            }

            try
            {
              // Shown modally. The finally block disposes the dialog even if ShowDialog throws.
              DlgValidationError.ShowDialog();
            }
            catch (Exception)
            {
            }
            finally
            {
              try
              {
                DlgValidationError.Dispose();
              }
              catch (Exception)
              {
              }
            }
          }
          else
          {
            try
            {
              // Only non-SciWriter hosts receive the error details as an event.
              if (this.m_OnValidationError != null)
              {
                this.m_OnValidationError(this, new Event_ValidationError_EventArgs(e.Message, e.Line, e.Pos));
              } 
            }
            catch (Exception)
            {
            }
          }
        }
      }
      catch (Exception)
      {
      }
    }

    //**********************************************
    private void On_UpdateToolbar(object sender, MathEdit.UpdateToolbar_EventArgs e)
    {
      try
      {
        if (this.m_LoadComplete == true)
        {
          if (this.m_OnUpdateToolbar != null)
          {
            // Forwards the toolbar mode, font family, font size, their enable flags and the
            // selected row node unchanged.
            this.m_OnUpdateToolbar( this, new Event_UpdateToolbar_EventArgs(e.m_UpdateToolbar_Mode, e.m_FontFamily, e.m_FontFamily_Enable, e.m_FontSize, e.m_FontSize_Enable, e.m_SelectedRowNode) );
          }
        }
      }
      catch (Exception)
      {
      }
    }

    //**********************************************
    private void On_UpdateTypeInfo(object sender, MathEdit.UpdateTypeInfo_EventArgs e)
    {
      try
      {
        if (this.m_LoadComplete == true)
        {
          if (this.m_OnUpdateTypeInfo != null)
          {
            // Passes the engine's type-info text through, and only after load is complete.
            this.m_OnUpdateTypeInfo( this, new Event_UpdateTypeInfo_EventArgs(e.m_Text) );
          }
        }
      }
      catch (Exception)
      {
      }
    }

    //**********************************************
    private void On_UpdateInfo(object sender, MathEdit.UpdateInfo_EventArgs e)
    {
      try
      {
        if (this.m_LoadComplete == true)
        {
          // Passes the engine's info text through, and only after load is complete.
          if (this.Event_OnUpdateInfo != null)
          {
            this.Event_OnUpdateInfo( this, new Event_UpdateInfo_EventArgs(e.m_Text) );
          }
        }
      }
      catch (Exception)
      {
      }
    }

    //**********************************************
    private void On_DocumentStructureChanged(object sender, MathEdit.DocumentStructure_EventArgs e)
    {
      try
      {
        // Not gated by m_LoadComplete. The structure nodes and row node are forwarded whenever a
        // subscriber exists.
        if (this.Event_OnDocumentStructureChanged != null)
        {
          this.Event_OnDocumentStructureChanged(this, new Event_DocumentStructure_EventArgs(e.m_StructureNodes, e.m_RowNode));
        }
      }
      catch (Exception)
      {
      }
    }

    //**********************************************
    private void m_Math_OnAfterInsert(object sender, MathEdit.AfterInsert_EventArgs e)
    {
      // The six listed insert methods set m_CheckNodeVisible, and only in MathML_NET_Control mode.
      // Any other method or application mode leaves the flag unchanged.
      switch (e.InsertMethod)
      {
        case MathEdit.enumInsertMethod.InsertXmlFragment:
        case MathEdit.enumInsertMethod.InsertExponent:
        case MathEdit.enumInsertMethod.InsertIndex:
        case MathEdit.enumInsertMethod.InsertIndexAndExponent:
        case MathEdit.enumInsertMethod.InsertKey:
        case MathEdit.enumInsertMethod.InsertSpace:

          if (this.m_Application == MathEdit.enumApplication.MathML_NET_Control)
          {
            m_CheckNodeVisible = true;
          }

          break;
      }
    }
  }
}
