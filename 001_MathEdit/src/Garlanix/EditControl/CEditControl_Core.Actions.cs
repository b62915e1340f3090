/*
 * Routes editor commands, accessors and rendering requests for the edit control to the document
 * model m_Math and the renderer m_Math_Core. DoAction maps each enum_Action value to one file,
 * clipboard or insert routine, and for file actions it picks the XHTML-document or the MathML
 * routine from m_Application. The event accessors only add or remove handlers on private delegate
 * fields, and the settings properties either wrap a field or forward to m_Math. The count check
 * reads the number of children of the HTML body node, but only in View mode. The RE_ methods make
 * sure m_Math_Core is ready before they hand MathML to it, and they swallow any exception,
 * returning an empty size or a null bitmap.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;

using MathEdit;
using MathEdit.Types;
using MathEdit.Node;
using Garlanix.Actions;

namespace Garlanix.EditControl
{
	public partial class CEditControl_Core : System.Windows.Forms.UserControl
	{
        /// <summary>
        /// Runs exactly one routine for the given action; Entity is read only by the four
        /// entity-insert cases, and any action value without a case does nothing. Only the
        /// File_Load and File_Reload branches look at m_Application, so every insert behaves the
        /// same in both application modes.
        /// </summary>
        public  virtual void DoAction(enum_Action Action, CMathEntity Entity)
        {
            switch(Action)
            {
                // In sciweb_mathml4 mode the document is loaded with the parameterless load();
                // otherwise the MathML open path runs inside a try whose catch discards every
                // exception, so a failed open never reaches the caller of DoAction.
                case enum_Action.File_Load:
                    if (m_Application == enumApplication.sciweb_mathml4)
                    {
                        load();
                    }
                    else
                    {
								try
								{				
                            OpenMathMLFile();
								}
								catch
								{
								}
					    }
					    break;
				// SaveBeforeNew runs while FileName still holds the current name, and the name is
				// cleared only afterwards, so any use it makes of FileName sees the document being
				// replaced. The empty name also makes a later File_Reload do nothing.
				case enum_Action.File_New:
					    SaveBeforeNew();
					    FileName = "";
                    if (m_Application == enumApplication.sciweb_mathml4)
                    {
                        NewXHTMLDocument();
                    }
                    else
                    {
                        NewMathML();
                    }
					    break;
                // Reload runs only when FileName is non-empty; FileName must not be null here,
                // because reading Length on null would throw. Unlike File_Load, this branch has no
                // try/catch, so a failing load or LoadMathML_FromFile propagates to the caller.
                case enum_Action.File_Reload:
                    if (FileName.Length > 0)
                    {
                        if (m_Application == enumApplication.sciweb_mathml4)
                        {
							    	load(FileName);
                        }
                        else
                        {
						        LoadMathML_FromFile(FileName);
						    }
                    }
					    break;
				// Save and the three clipboard commands are passed straight to their routines with
				// no mode or selection checks here; those routines decide what to do with the
				// current selection.
				case enum_Action.File_Save:
					    save();
					    break;
				case enum_Action.Edit_Copy:
					    copy();
					    break;
				case enum_Action.Edit_Cut:
					    cut();
					    break;
				case enum_Action.Edit_Paste:
					     paste();
					     break;
				// The same dialog routine serves both commands: false opens it for operators and
				// true opens it for symbols, as the two case labels show.
				case enum_Action.Math_InsertOperator_Dialog:
					     insertEntityDialog(false);
					     break;
				case enum_Action.Math_InsertSymbol_Dialog:
					     insertEntityDialog(true);
					     break;
				case enum_Action.Math_Insert_Fraction:	
					     insertFraction();
					     break;
				case enum_Action.Math_Insert_Fraction_Bevelled:	
                              insertFraction_Bevelled();
					     break;
				case enum_Action.Math_Insert_BinomialCoefficient:
                              insertBinomialCoefficient();
                              break;
				case enum_Action.Math_Insert_SquareRoot:
					     insertSquareRoot();
					     break;
				case enum_Action.Math_Insert_SupScript:
					     insertSuperscript();
					     break;
				case enum_Action.Math_Insert_SubScript:
					     insertSubscript();
					     break;
				case enum_Action.Math_Insert_SubSupScript:
					     insertSubSupscript();
					     break;
                // The three prescript routines are told apart only by their number; by the case
                // labels, 1 is subscript-only, 2 is superscript-only and 3 carries both
                // prescripts.
                case enum_Action.Math_Insert_SubPreScript:
                         insertPrescripts1();
                         break;
                case enum_Action.Math_Insert_SupPreScript:
                        insertPrescripts2();
                        break;
                case enum_Action.Math_Insert_SubSupPreScript:
                        insertPrescripts3();
                        break;
				case enum_Action.Math_Insert_OverScript:
					    insertMOver();
					    break;
				case enum_Action.Math_Insert_UnderScript:
					    insertMUnder();
					    break;
				case enum_Action.Math_Insert_UnderOverScript:
					    insertMUnderOver();
					    break;
                case enum_Action.Math_Insert_Root:
                        insertRoot();
                        break;
                // insertBrackets takes the opening and closing delimiter as strings. Some are
                // plain characters such as "{" and "}", others are named entity references such as
                // "&verbar;" or "&langle;". Both strings are passed as written, so "&Verbar;"
                // (double bar) and "&verbar;" (single bar) differ only in case.
                case enum_Action.Math_Insert_Braces:
                        insertBrackets("{","}");
					    break;
				case enum_Action.Math_Insert_Brackets:
					    insertBrackets("[","]");
					    break;
				case enum_Action.Math_Insert_Parentheses:
					    insertBrackets("(",")");
					    break;
				case enum_Action.Math_Insert_VerticalBars:
					    insertBrackets("&verbar;","&verbar;");
					    break;
                case enum_Action.Math_Insert_AngleBrackets:
                        insertBrackets("&langle;","&rangle;");
					    break;
                case enum_Action.Math_Insert_DoubleVerticalBars:
                        insertBrackets("&Verbar;","&Verbar;");
                        break;
                // Floor and ceiling delimiters use routines of their own instead of insertBrackets
                // with a pair of strings.
                case enum_Action.Math_Insert_FloorBars:
                        insertBrackets_Floor();
                        break;
                case enum_Action.Math_Insert_CeilBars:
                        insertBrackets_Ceil();
                        break;
                // Sum, Product, CoProduct, BigCap and BigCup each come in five forms: plain, Sub,
                // SubSup, Under and UnderOver. Every form has its own insert routine with a
                // matching name, so adding a form means adding both an enum value and a case here.
                case enum_Action.Math_Insert_Sum:
                        insertSum();
                        break;
                case enum_Action.Math_Insert_Sum_Sub:
                        insertSum_Sub();
                        break;
                case enum_Action.Math_Insert_Sum_SubSup:
                        insertSum_SubSup();
                        break;
                case enum_Action.Math_Insert_Sum_Under:
                        insertSum_Under();
                        break;
                case enum_Action.Math_Insert_Sum_UnderOver:
                        insertSum_UnderOver();
                        break;
                case enum_Action.Math_Insert_Product:
                        insertProduct();
                        break;
                case enum_Action.Math_Insert_Product_Sub:
                        insertProduct_Sub();
                        break;
                case enum_Action.Math_Insert_Product_SubSup:
                        insertProduct_SubSup();
                        break;
                case enum_Action.Math_Insert_Product_Under:
                        insertProduct_Under();
                        break;
                case enum_Action.Math_Insert_Product_UnderOver:
                        insertProduct_UnderOver();
                        break;
                case enum_Action.Math_Insert_CoProduct:
                        insertCoProduct();
                        break;
                case enum_Action.Math_Insert_CoProduct_Sub:
                        insertCoProduct_Sub();
                        break;
                case enum_Action.Math_Insert_CoProduct_SubSup:
                        insertCoProduct_SubSup();
                        break;
                case enum_Action.Math_Insert_CoProduct_Under:
                        insertCoProduct_Under();
                        break;
                case enum_Action.Math_Insert_CoProduct_UnderOver:
                        insertCoProduct_UnderOver();
                        break;
                case enum_Action.Math_Insert_BigCap:
                        insertBigCap();
                        break;
                case enum_Action.Math_Insert_BigCap_Sub:
                        insertBigCap_Sub();
                        break;
                case enum_Action.Math_Insert_BigCap_SubSup:
                        insertBigCap_SubSup();
                        break;
                case enum_Action.Math_Insert_BigCap_Under:
                        insertBigCap_Under();
                        break;
                case enum_Action.Math_Insert_BigCap_UnderOver:
                        insertBigCap_UnderOver();
                        break;
                case enum_Action.Math_Insert_BigCup: 
                        insertBigCup();
                        break;
                case enum_Action.Math_Insert_BigCup_Sub:
                        insertBigCup_Sub();
                        break;
                case enum_Action.Math_Insert_BigCup_SubSup:
                        insertBigCup_SubSup();
                        break;
                case enum_Action.Math_Insert_BigCup_Under:
                        insertBigCup_Under();
                        break;
                case enum_Action.Math_Insert_BigCup_UnderOver:
                        insertBigCup_UnderOver();
                        break;				
				// The plain integral has Under, UnderOver, Sub and SubSup forms. The contour,
				// surface, volume, double, triple, clockwise and anticlockwise integrals each have
				// only plain, Under and Sub forms.
				case enum_Action.Math_Insert_Int:
                        insertInt();
                        break;
                case enum_Action.Math_Insert_Int_Under:
                        insertInt_Under();
                        break;
                case enum_Action.Math_Insert_Int_UnderOver:
                        insertInt_UnderOver();
                        break;
                case enum_Action.Math_Insert_Int_Sub:
                        insertInt_Sub();
                        break;
                case enum_Action.Math_Insert_Int_SubSup:
                        insertInt_SubSup();
                        break;
                case enum_Action.Math_Insert_Int_Contour:
                        insertInt_Contour();
                        break;
                case enum_Action.Math_Insert_Int_Contour_Under:
                        insertInt_Contour_Under();
                        break;
                case enum_Action.Math_Insert_Int_Contour_Sub:
                        insertInt_Contour_Sub();
                        break;
                case enum_Action.Math_Insert_Int_Surface:
                        insertInt_Surface();
                        break;
                case enum_Action.Math_Insert_Int_Surface_Under:
                        insertInt_Surface_Under();
                        break;
                case enum_Action.Math_Insert_Int_Surface_Sub:
                        insertInt_Surface_Sub();
                        break;
                case enum_Action.Math_Insert_Int_Volume:
                        insertInt_Volume();
                        break;
                case enum_Action.Math_Insert_Int_Volume_Under:
                        insertInt_Volume_Under();
                        break;
                case enum_Action.Math_Insert_Int_Volume_Sub:
                        insertInt_Volume_Sub();
                        break;
                case enum_Action.Math_Insert_Int_Double:
                        insertInt_Double();
                        break;
                case enum_Action.Math_Insert_Int_Double_Under:
                        insertInt_Double_Under();
                        break;
                case enum_Action.Math_Insert_Int_Double_Sub:
                        insertInt_Double_Sub();
                        break;
                case enum_Action.Math_Insert_Int_Tripple:
                        insertInt_Tripple();
                        break;
                case enum_Action.Math_Insert_Int_Tripple_Under:
                        insertInt_Tripple_Under();
                        break;
                case enum_Action.Math_Insert_Int_Tripple_Sub:
                        insertInt_Tripple_Sub();
                        break;
                case enum_Action.Math_Insert_Int_Clockwise:
                        insertInt_Clockwise();
                        break;
                case enum_Action.Math_Insert_Int_Clockwise_Under:
                        insertInt_Clockwise_Under();
                        break;
                case enum_Action.Math_Insert_Int_Clockwise_Sub:
                        insertInt_Clockwise_Sub();
                        break;
                case enum_Action.Math_Insert_Int_Anticlockwise:
                        insertInt_Anticlockwise();
                        break;
                case enum_Action.Math_Insert_Int_Anticlockwise_Under:
                        insertInt_Anticlockwise_Under();
                        break;
                case enum_Action.Math_Insert_Int_Anticlockwise_Sub:
                        insertInt_Anticlockwise_Sub();
                        break;
                // The two numbers passed follow the digits of the action name in order:
                // Math_Insert_Matrix_31 passes 3, then 1. Only the sizes 2x1, 2x2, 3x1 and 3x3 are
                // reachable from here.
                case enum_Action.Math_Insert_Matrix_21:
                        insertMatrix(2,1);
                        break;
                case enum_Action.Math_Insert_Matrix_22:
                        insertMatrix(2,2);
                        break;
                case enum_Action.Math_Insert_Matrix_31:
                        insertMatrix(3,1);
                        break;
                case enum_Action.Math_Insert_Matrix_33:
                        insertMatrix(3,3);
                        break;
                // insertAccent receives a name string that is not always the action's suffix:
                // Accent_dddot passes "TripleDot" and Accent_ddddot passes "DotDot". The name's
                // case matters, as "Dot" and "dot" are separate cases.
                case enum_Action.Math_Insert_Accent_circ:
                        insertAccent("circ");
                        break;
                case enum_Action.Math_Insert_Accent_Dot:
                        insertAccent("Dot");
                        break;
                case enum_Action.Math_Insert_Accent_dot:
                        insertAccent("dot");
                        break;
                case enum_Action.Math_Insert_Accent_dddot:
                        insertAccent("TripleDot");
                        break;
                case enum_Action.Math_Insert_Accent_ddddot:
                        insertAccent("DotDot");
                        break;
                case enum_Action.Math_Insert_Accent_harr:
                        insertAccent("harr");
                        break;
                case enum_Action.Math_Insert_Accent_larr:
                        insertAccent("larr");
                        break;
                case enum_Action.Math_Insert_Accent_macr:
                        insertAccent("macr");
                        break;
                case enum_Action.Math_Insert_Accent_OverBrace:
                        insertAccent("OverBrace");
                        break;
                // The four prime actions go to insertPrime rather than insertAccent, even though
                // their enum names sit among the accents.
                case enum_Action.Math_Insert_Accent_Prime:
                        insertPrime("Prime");
                        break;
                case enum_Action.Math_Insert_Accent_prime:
                        insertPrime("prime");
                        break;
                case enum_Action.Math_Insert_Accent_tprime:
                        insertPrime("tprime");
                        break;
                case enum_Action.Math_Insert_Accent_qprime:
                        insertPrime("qprime");
                        break;
                case enum_Action.Math_Insert_Accent_rarr:
                        insertAccent("rarr");
                        break;
                case enum_Action.Math_Insert_Accent_rharu:
                        insertAccent("rharu");
                        break;
                case enum_Action.Math_Insert_Accent_tilde:
                        insertAccent("tilde");
                        break;
                // Under-accents use a separate routine, so the same name (for example "rarr")
                // gives an over-accent through insertAccent and an under-accent through
                // insertUnderAccent.
                case enum_Action.Math_Insert_UnderAccent_rharu:
                        insertUnderAccent("rharu");
                        break;
                case enum_Action.Math_Insert_UnderAccent_larr:
                        insertUnderAccent("larr");
                        break;
                case enum_Action.Math_Insert_UnderAccent_rarr:
                        insertUnderAccent("rarr");
                        break;
                case enum_Action.Math_Insert_UnderAccent_harr:
                        insertUnderAccent("harr");
                        break;
                case enum_Action.Math_Insert_UnderAccent_UnderBrace:
                        insertUnderAccent("UnderBrace");
                        break;
                case enum_Action.Math_Insert_UnderAccent_UnderBar:
                        insertUnderAccent("UnderBar");
                        break;
                // Four action values share one branch that inserts the entity supplied by the
                // caller; with a null Entity nothing is inserted and no error is raised.
                case enum_Action.Math_Insert_greek:
                case enum_Action.Math_Insert_Arrow:
                case enum_Action.Math_Insert_Operator:
                case enum_Action.Math_Insert_Greek:
					    if (Entity != null)	insertEntity(Entity);
                    break;
                case enum_Action.View_in_IE:
                        insertAccent("Hat");
                        break;
            }
        }
        
        /// <summary>
        /// Read-only view of m_FontHeight_Pixel; nothing in this part of the class assigns it.
        /// </summary>
        public float FontHeight_Pixel
        {
            get
            {
                return m_FontHeight_Pixel;
            }
        }

		// occurs when the EditControl changes its size an must be scrolled
		public event EventHandler Event_OnScroll
		{
			// Like every event below, this accessor pair only combines handlers into, or removes
			// them from, the private multicast field m_OnScroll; the event is raised through that
			// field.
			add { m_OnScroll += value; }
			remove { m_OnScroll -= value; }
		}

        // occurs when the theCaret changes is position
        public event Event_CaretChanged_EventHandler Event_OnCaretChanged
        {
            add { m_OnCaretChanged += value; }
            remove { m_OnCaretChanged -= value; }
        }

        // occurs when the current selection in the UndoStack changes
        public event Event_SelectionChanged_EventHandler Event_OnSelectionChanged
        {
            add { m_OnSelectionChanged += value; }
            remove { m_OnSelectionChanged -= value; }
        }
        // occurs when a new state was added to the undoStack
        public event EventHandler Event_OnUndoRedoStackChanged
        {
            add { m_OnUndoRedoStackChanged += value; }
            remove { m_OnUndoRedoStackChanged -= value; }
        }

        // occurs when the control gets focus
        public event EventHandler Event_OnGotFocus
        {
            add { m_OnGotFocus += value; }
            remove { m_OnGotFocus -= value; }
        }

        // occurs when the control looses focus
        public event EventHandler Event_OnLostFocus
        {
            add { m_OnLostFocus += value; }
            remove { m_OnLostFocus -= value; }
        }

        // occurs if a node is invalid according to schema
        public event Event_ValidationError Event_OnValidationError
        {
            add { m_OnValidationError += value; }
            remove { m_OnValidationError -= value; }
        }

        // occurs if the application mode was changed (View/Layout)
        public event Event_ApplicationMode_EventHandler Event_OnApplicationModeChanged
        {
            add { m_OnApplicationModeChanged += value; }
            remove { m_OnApplicationModeChanged -= value; }
        }

        // occurs if the toolbar might need updating
        public event Event_UpdateToolbar_EventHandler Event_OnUpdateToolbar
        {
            add { m_OnUpdateToolbar += value; }
            remove { m_OnUpdateToolbar -= value; }
        }

        // occurs if the type info should be updated
        public event Event_UpdateTypeInfo_EventHandler Event_OnUpdateTypeInfo
        {
            add { m_OnUpdateTypeInfo += value; }
            remove { m_OnUpdateTypeInfo -= value; }
        }

        // occurs if the about dialog should be shown
        public event Event_ShowAboutDialog_EventHandler Event_OnShowAboutDialog
        {
            add { m_OnShowAboutDialog += value; }
            remove { m_OnShowAboutDialog -= value; }
        }

		/// <summary>
		/// Raises Event_OnUpdateInfo with the given text. It has no null test, so an exception
		/// thrown while raising it, including one from raising it with no handler attached or one
		/// from a handler, is discarded by the empty catch.
		/// </summary>
		public void Event_InfoText(string text)
		{
			try
			{
				Event_OnUpdateInfo(this, new Event_UpdateInfo_EventArgs(text));
			}
			catch
			{
			}
		}
        
        /// <summary>
        /// Plain wrapper over m_bAutoClosingBrackets; the setter has no side effects, so changing
        /// the value does nothing until the key handling code reads it again.
        /// </summary>
        public bool AutoClosingBrackets
        {
            get
            {
                return m_bAutoClosingBrackets;
            }
            set
            {
                m_bAutoClosingBrackets = value;
            }
        }

		/// <summary>
		/// Plain wrapper over m_bDisableGreekModeKeyboardShortcut, kept apart from
		/// DisableKeyboardShortcuts below so the Greek-mode shortcut can be switched on its own.
		/// </summary>
		public bool DisableGreekModeKeyboardShortcut
		{
			get
			{
				return m_bDisableGreekModeKeyboardShortcut;
			}
			set
			{
				m_bDisableGreekModeKeyboardShortcut = value;
			}
		}

		// Shortcuts
		public bool DisableKeyboardShortcuts
		{
			get
			{
				return m_bDisableKeyboardShortcuts;
			}
			set
			{
				m_bDisableKeyboardShortcuts = value;
			}
		}

		/// <summary>
		/// Stored inverted on m_Math.StretchyBrackets instead of in a field of this control. While
		/// m_Math is null the getter reports false and the setter drops the value. For example,
		/// with StretchyBrackets true the getter returns false, and setting true writes false to
		/// the model.
		/// </summary>
		public bool DisableStretchyBrackets
		{
			get
			{
				bool bDisableStretchyBrackets = false;
				if (m_Math != null) bDisableStretchyBrackets = !m_Math.StretchyBrackets;
				return bDisableStretchyBrackets;
			}
			set
			{
				if (m_Math != null) m_Math.StretchyBrackets = !value;
			}
		}

        /// <summary>
        /// Read-only; m_SciWriterTrial is not assigned anywhere in this part of the class.
        /// </summary>
        public bool SciWriterTrial
		{
			get
			{
				return m_SciWriterTrial;
			}
        }

        private int SciWriterTrial_MaxNodes
        {
            get
            {
                return m_SciWriterTrial_MaxNodes;
            }
        }


        /// <summary>
        /// Returns false only when SciWriterTrial is set and the block-level count is strictly
        /// above the limit. In that case it raises Event_OnSciWriterTrial with both numbers if a
        /// handler is attached. For example, with a limit of 10, a count of 11 fails and a count of
        /// 10 passes. Any exception makes the method return true.
        /// </summary>
        public bool SciWriter_Trial_Check()
        {
            try
            {
                // BlockLevelNodes is read again when the event arguments are built, so the count
                // is computed twice.
                if (SciWriterTrial && BlockLevelNodes > SciWriterTrial_MaxNodes)
                {
				    // show error message
				    if (Event_OnSciWriterTrial !=null) Event_OnSciWriterTrial(this, new Event_SciWriterTrial_EventArgs(BlockLevelNodes, SciWriterTrial_MaxNodes));			
				    return false;
                }
            }
            catch
            {
            }
            return true;
        }

        /// <summary>
        /// Counts only the direct children of the HTML body node, not their descendants. It yields
        /// 0 outside View mode, when m_Math or the body node is null, or when an exception occurs,
        /// so the limit check cannot fail in those cases unless the limit is negative.
        /// </summary>
        int BlockLevelNodes
        {
            get
            {
                int iBlockLevelNodes = 0;
			
				try
				{
					if (m_ApplicationMode  == enum_Mode.View && m_Math != null)
					{
						CNode node = null;					  
						node = m_Math.getHTMLBodyNode();
						if (node != null)
						{   
							iBlockLevelNodes = node.childCount;
						}
					}
				}
				catch
				{
				}
				return iBlockLevelNodes;
            }
        }

		/// <summary>
		/// Fills the context-menu flags. Every flag is set to false first, so a flag whose step is
		/// never reached because of an exception stays false.
		/// </summary>
		public void MC_BeforeContextMenu(ref bool bCopy_Active,ref bool bCut_Active, ref bool bUndo_Active,ref bool bRedo_Active,ref bool bProp_Fraction_Active,ref bool bProp_Table_Active,ref bool bProp_Fenced_Active,ref bool bProp_Action_Active,ref bool bStyle_Active)
		{
			bCopy_Active = false;
			bCut_Active = false;
			bUndo_Active = false;
			bRedo_Active = false;
			bProp_Fraction_Active = false;
			bProp_Table_Active = false;
			bProp_Fenced_Active = false;
			bProp_Action_Active = false;
			bStyle_Active = false;

			try
			{	
				// The four clipboard and undo flags are set before the selected node is read. If a
				// later step throws, these flags keep their computed values while the properties
				// and style flags remain false.
				bCopy_Active = this.CopyActive ();
				bCut_Active = CutActive ();
				bUndo_Active = UndoActive ();
				bRedo_Active = RedoActive ();
				
				// Properties-Dialog
				CNode foundNode = m_Math.getSelectedNode();
				if (foundNode.mType != null && foundNode.mType.MathML_Type == enumType.m_frac) bProp_Fraction_Active = true;
				else
					if (foundNode.mType != null && foundNode.mType.MathML_Type == enumType.m_table) bProp_Table_Active = true;
					else
						if (foundNode.mType != null && foundNode.mType.MathML_Type == enumType.m_fenced) bProp_Fenced_Active = true;
						else
							if (foundNode.mType != null && foundNode.mType.MathML_Type == enumType.m_action) bProp_Action_Active = true;

				// Style-Dialog
				CSelection_Collection collection = null;

				try
				{
					// Style is offered when the parent of the selection is an HTML paragraph-like
					// node or a table cell as judged by m_Math, or lies in the MathML namespace.
					// This step has its own try, so a failure here clears only the style flag.
					collection = m_Math.getSelectedNodes();
					if (collection != null && collection.m_parentNode != null)
					{
						if (m_Math.IsHTMLParagraphLikeNode_or_TD(collection.m_parentNode) || collection.m_parentNode.mType.Namespace == enumNamespace.mathML)
						{
							bStyle_Active = true;					
						}
					}
				}
				catch
				{

				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Forwards to the model when one exists; with m_Math null, or if the call throws, nothing
		/// is refreshed and no error reaches the caller.
		/// </summary>
		public void Refresh_And_Send_Events()
		{
			try
			{
				if (m_Math != null) m_Math.Refresh_And_Send_Events();
			}
			catch
			{
			}
		}

		/// <summary>
		/// Wrapper over m_StrokeRendering; none of the RE_ methods shown pass it on directly.
		/// </summary>
		public bool RE_StrokeRendering
		{
			get
			{
				return m_StrokeRendering;
			}
			set
			{
				m_StrokeRendering = value;
			}
		}

        // Render into Graphics
        // errors are returned in error.
        public void RE_Draw(System.String MathML, 
                            System.Drawing.Graphics g,
                            System.Drawing.Rectangle rect,
                            float fontSize, 
                            bool bold, 
                            bool italic, 
                            System.Drawing.Color foreColor,
                            System.Drawing.Color backColor,
                            ref System.String error)
        {
			// Check256ColorMode inspects the target Graphics and runs before the draw, because
			// m_256ColorMode is passed to CORE_Draw. RE_Check_Math_Core runs before m_Math_Core is
			// used. Errors that the core reports arrive in error, while exceptions are swallowed,
			// leaving error unchanged and nothing drawn.
			try
			{
				Check256ColorMode(g);
				RE_Check_Math_Core();

				m_Math_Core.CORE_Draw (MathML,g,m_256ColorMode,rect,fontSize,bold, italic,backColor,foreColor,ref error);
			}
			catch
			{
			}
        }

        // Measure 
        // errors are returned in error.
        public System.Drawing.Size RE_Measure(System.String MathML,
                                              System.Drawing.Graphics g,
                                              float fontSize,
                                              bool bold, 
                                              bool italic,
												ref int imgBaseline,
                                              ref System.String error)
        {
            // Starts as 0x0 so the caller gets an empty size if the colour check, the core setup
            // or the measurement throws. imgBaseline is written only by the core call.
            System.Drawing.Size siz = new System.Drawing.Size(0,0);

			try
			{
				Check256ColorMode(g);
				RE_Check_Math_Core();
				siz = m_Math_Core.CORE_Render_Size(MathML,g,m_256ColorMode,fontSize,bold,italic,ref imgBaseline,ref error);
			}
			catch
			{
			}
            return siz;

        }

        // CreateBitmap
        // errors are returned in error.
		public System.Drawing.Bitmap RE_CreateBitmap(System.String MathML,
			float fontSize, 
			bool bold,
			bool italic,
			System.Drawing.Color foreColor,
			System.Drawing.Color backColor,
			System.Drawing.Imaging.PixelFormat pixelFormat, 
			int imgResolution,
			ref int imgBaseline,
			ref System.String error)
        {
            // Unlike RE_Draw and RE_Measure, no Graphics is given, so there is no colour-mode
            // check and the pixel format and resolution are chosen by the caller. The result stays
            // null if anything throws, so callers must test it before use.
            System.Drawing.Bitmap bmp = null;
			try
			{
				RE_Check_Math_Core();
				// create Bitmap for rendering
				bmp = m_Math_Core.CORE_MathML2Bitmap(MathML,fontSize,backColor,foreColor,bold,italic,pixelFormat,imgResolution,ref imgBaseline,ref error);
			}
			catch
			{
			}
            return bmp;
        }
	}
}
