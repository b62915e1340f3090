/*
 * Forwards this wrapper's public properties, toolbar commands and rendering calls to an inner
 * control object held in m_MyControl, looking up its members by name on m_MyControlType through
 * reflection and invoking them. Most paths first check m_MyControlType, and often m_ControlLoaded,
 * then swallow any exception, so an absent or unloaded inner control yields default values instead
 * of errors. Handlers for selection, undo/redo-stack and file-name changes turn those
 * notifications into the wrapper's own events and into enabled states of toolbar buttons. Toolbar
 * clicks enter DoToolbarAction and are dispatched to MC_ helpers, most of which call ProxyCall
 * with a fixed method name, while the RE_ methods read out-values back from the argument array and
 * rethrow failures with a prefixed message.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Microsoft.Win32;
using Garlanix.ToolbarLib;


namespace MathMLControl
{
    public partial class MathMLControl : System.Windows.Forms.UserControl
	{
		#region public_properties
		/// <summary>
		/// Hidden from the designer; the getter always returns null and the setter discards the
		/// value, so no ContextMenu can be attached to the wrapper itself and right-click menus are
		/// raised through OnMouseDown instead.
		/// </summary>
		[BrowsableAttribute(false)]
		public override ContextMenu ContextMenu
		{
			get {return null;}
			set {return;}
		}

		/// <summary>
		/// Reads and writes the same-named property of the inner control by reflection; 30 is both
		/// the designer default and the value the getter falls back to.
		/// </summary>
		[CategoryAttribute("Undo")]
		[DescriptionAttribute("Gets or sets the maximum amount of undoable actions that can be kept in the undo/redo stack")]
		[DefaultValue(30)]
		public int MC_MaxUndoLevel
		{
			get 
			{
				int iVal = 30;
				try
				{
					// Unlike the setter, the getter also requires m_ControlLoaded, so before
					// loading it returns 30 whatever was set.
					if (m_ControlLoaded && m_MyControlType != null)
					{
						PropertyInfo MyPropertyInfo = null;
						MyPropertyInfo = m_MyControlType.GetProperty("MC_MaxUndoLevel");
						if (MyPropertyInfo != null)
						{
							System.Reflection.MethodInfo MyGetMethod = MyPropertyInfo.GetGetMethod();
							if (MyGetMethod != null)
							{
								object retFromGet = MyGetMethod.Invoke(m_MyControl, null);
								// Convert.ToInt32 accepts any convertible numeric return; a null
								// return keeps the fallback of 30.
								if (retFromGet != null) iVal = System.Convert.ToInt32(retFromGet);
							}
						}
						else
						{
							// The message box appears only when the control is loaded but lacks
							// the property; every other failure is silent because of the empty
							// catch below.
							MessageBox.Show("Property MC_MaxUndoLevel not found.");
						}
					}
				}
				catch{}

				return iVal;
			}
			set
			{
				int iVal = 30;
				iVal = value;

				try
				{
					// The setter checks only that the type is known; a missing property or setter
					// is ignored without any message.
					if (m_MyControlType != null)
					{
						PropertyInfo MyPropertyInfo;
						Type[] ParamTypes = new Type[1];
						ParamTypes[0] = System.Type.GetType("System.Int32");
						MyPropertyInfo = m_MyControlType.GetProperty("MC_MaxUndoLevel");
						if (MyPropertyInfo != null)
						{
							System.Reflection.MethodInfo MySetMethod  = MyPropertyInfo.GetSetMethod();
							if (MySetMethod != null)
							{
								object[] SetMethodParams = new object[1];
								SetMethodParams[0] = iVal;
								// Exceptions thrown by the inner setter reach here wrapped by
								// Invoke and are discarded by the empty catch.
								MySetMethod.Invoke(m_MyControl, SetMethodParams);
							}
						}
					}
				}
				catch{}
			}
		}

		/// <summary>
		/// ProxyCall_Bool already returns false when the control is not loaded or the method is
		/// missing, so this is false in all those cases.
		/// </summary>
		public bool MC_CanUndo
		{
			get 
			{
				bool bRes = false;

				try
				{
					bRes = this.ProxyCall_Bool("pub_UndoActive");
				}
				catch{}

				return bRes;
			}
		}

		/// <summary>
		/// Same pattern as MC_CanUndo, asking the inner control for its redo state.
		/// </summary>
		public		bool		MC_CanRedo
		{
			get 
			{
				bool bRes = false;
				try
				{
					bRes = this.ProxyCall_Bool("pub_RedoActive");
				}
				catch{}
				return bRes;
			}
		}

		/// <summary>
		/// Maps onto the inner property MC_CustomizingConfiguration, whose name differs from this
		/// one; it is hidden from the property grid.
		/// </summary>
		[BrowsableAttribute(false)]
		public		string		MC_Configuration
		{
			set
			{
				string strValue = "";
				strValue = value;

				try
				{
					if (m_MyControlType != null)
					{
						PropertyInfo MyPropertyInfo;
						Type[] ParamTypes = new Type[1];
						ParamTypes[0] = System.Type.GetType("System.String");
						MyPropertyInfo = m_MyControlType.GetProperty("MC_CustomizingConfiguration");
						if (MyPropertyInfo != null)
						{
							System.Reflection.MethodInfo MySetMethod  = MyPropertyInfo.GetSetMethod();
							if (MySetMethod != null)
							{
								object[] SetMethodParams = new object[1];
								SetMethodParams[0] = strValue;
								MySetMethod.Invoke(m_MyControl, SetMethodParams);
							}
						}
					}
				}
				catch{}
			}

			// Returns an empty string when the type is unknown or the property is absent; a
			// non-string return makes the cast throw, which is swallowed and leaves the empty
			// string.
			get 
			{
				string	strVal = "";
				try
				{
					if (m_MyControlType != null)
					{
						PropertyInfo MyPropertyInfo = null;
						MyPropertyInfo = m_MyControlType.GetProperty("MC_CustomizingConfiguration");
						if (MyPropertyInfo != null)
						{
							System.Reflection.MethodInfo MyGetMethod = MyPropertyInfo.GetGetMethod();
							if (MyGetMethod != null)
							{
								object retFromGet = MyGetMethod.Invoke(m_MyControl, null);
								if (retFromGet != null) strVal = (string) retFromGet;
							}
						}
					}
				}
				catch{}

				return strVal;
			}	
		}

        /// <summary>
        /// Same reflection pattern as the other flags, targeting the inner property of the same
        /// name.
        /// </summary>
        [CategoryAttribute("Appearance")]
        [DescriptionAttribute("If set to true, the keyboard shortcut [Ctrl][G] for inserting greek symbols will be activated.\n([Ctrl][G] \"a\" -> inserts greek alpha,\n[Ctrl][G] \"b\" -> inserts greek beta,\n...,\n[Ctrl][G] \"D\" -> inserts upper case greek Delta,\n[Ctrl][G] \"P\" -> inserts upper case greek Pi,\n...)")]
        public bool MC_EnableGreekModeKeyboardShortcut
        {
            set
            {
                bool b = false;
                b = value;

                try
                {
                    if (m_MyControlType != null)
                    {
                        PropertyInfo MyPropertyInfo;
                        Type[] ParamTypes = new Type[1];
                        ParamTypes[0] = System.Type.GetType("System.Boolean");
                        MyPropertyInfo = m_MyControlType.GetProperty("MC_EnableGreekModeKeyboardShortcut");
                        if (MyPropertyInfo != null)
                        {
                            System.Reflection.MethodInfo MySetMethod = MyPropertyInfo.GetSetMethod();
                            if (MySetMethod != null)
                            {
                                object[] SetMethodParams = new object[1];
                                SetMethodParams[0] = b;
                                MySetMethod.Invoke(m_MyControl, SetMethodParams);
                            }
                        }
                    }
                }
                catch { }
            }

            get
            {
                // The getter falls back to true, so an unloaded or unknown inner control reports
                // the shortcut as enabled.
                bool b = true;
                try
                {
                    if (m_MyControlType != null)
                    {
                        PropertyInfo MyPropertyInfo = null;
                        MyPropertyInfo = m_MyControlType.GetProperty("MC_EnableGreekModeKeyboardShortcut");
                        if (MyPropertyInfo != null)
                        {
                            System.Reflection.MethodInfo MyGetMethod = MyPropertyInfo.GetGetMethod();
                            if (MyGetMethod != null)
                            {
                                object retFromGet = MyGetMethod.Invoke(m_MyControl, null);
                                // The unboxing cast throws on a non-bool return; the exception is
                                // swallowed and the fallback true is returned.
                                if (retFromGet != null) b = (bool)retFromGet;
                            }
                        }
                    }
                }
                catch { }

                return b;
            }
        }

        /// <summary>
        /// Same reflection pattern; both setter and getter fall back to true when nothing can be
        /// read.
        /// </summary>
        [CategoryAttribute("Appearance")]
        [DescriptionAttribute("If set to true the Default Keyboard Shortcuts built-in MathML .NET Control are enabled")]
        public bool MC_EnableDefaultKeyboardShortcuts
        {
            set
            {
                bool b = true;
                b = value;

                try
                {
                    if (m_MyControlType != null)
                    {
                        PropertyInfo MyPropertyInfo;
                        Type[] ParamTypes = new Type[1];
                        ParamTypes[0] = System.Type.GetType("System.Boolean");
                        MyPropertyInfo = m_MyControlType.GetProperty("MC_EnableDefaultKeyboardShortcuts");
                        if (MyPropertyInfo != null)
                        {
                            System.Reflection.MethodInfo MySetMethod = MyPropertyInfo.GetSetMethod();
                            if (MySetMethod != null)
                            {
                                object[] SetMethodParams = new object[1];
                                SetMethodParams[0] = b;
                                MySetMethod.Invoke(m_MyControl, SetMethodParams);
                            }
                        }
                    }
                }
                catch { }
            }

            get
            {
                bool b = true;
                try
                {
                    if (m_MyControlType != null)
                    {
                        PropertyInfo MyPropertyInfo = null;
                        MyPropertyInfo = m_MyControlType.GetProperty("MC_EnableDefaultKeyboardShortcuts");
                        if (MyPropertyInfo != null)
                        {
                            System.Reflection.MethodInfo MyGetMethod = MyPropertyInfo.GetGetMethod();
                            if (MyGetMethod != null)
                            {
                                object retFromGet = MyGetMethod.Invoke(m_MyControl, null);
                                if (retFromGet != null) b = (bool)retFromGet;
                            }
                        }
                    }
                }
                catch { }

                return b;
            }
        }
		#endregion

		#region Event_Handlers

		/// <summary>
		/// Two independent try blocks, so a failure while updating toolbar buttons does not stop
		/// the selection event from being raised.
		/// </summary>
		private void MathMLControl_SelectionChanged(object sender, EventArgs e)
		{
			try
			{
				bool bCopyActive = false;
				bool bCutActive = false;
				bCopyActive = ProxyCall_Bool("pub_CopyActive");
				bCutActive = ProxyCall_Bool("pub_CutActive");
				// Buttons are touched only when a toolbar is configured, created and visible
				// together with the file bar; otherwise the button states are left as they are.
				if (m_ToolbarState != enum_Toolbar.none && m_ToolbarControl != null && m_ToolbarControl.Visible && m_ToolBarCreated && TB_File.Visible)
				{
					// Comparing with the current Enabled value first avoids a needless Invalidate
					// repaint; Button4 follows the cut state and Button5 the copy state.
					if (TB_File_Button4.Visible && (TB_File_Button4.Enabled != bCutActive))
					{
						TB_File_Button4.Enabled = bCutActive;
						TB_File_Button4.Invalidate();
					}
					if (TB_File_Button5.Visible && (TB_File_Button5.Enabled != bCopyActive))
					{
						TB_File_Button5.Enabled = bCopyActive;
						TB_File_Button5.Invalidate();
					}
				}
			}
			catch{}
      
			try
			{
				int iSelectionState = 0;
				// SelectionState is read by reflection because the event args come from the inner
				// control; if the property is missing the resulting null reference is caught and
				// no event is raised.
				iSelectionState = System.Convert.ToInt32(e.GetType().GetProperty("SelectionState").GetValue(e, null));
				enum_SelectionState tSelectionState = enum_SelectionState.None;
				// Maps the raw value onto the wrapper's enum: 0 and 3 give None, 1 gives Sequence,
				// 2 gives MultiLine, and any other number leaves None; for example 2 is raised as
				// MultiLine.
				switch (iSelectionState)
				{
					case 0:
						tSelectionState = enum_SelectionState.None;
						break;
					case 1:
						tSelectionState = enum_SelectionState.Sequence;
						break;
					case 2:
						tSelectionState = enum_SelectionState.MultiLine;
						break;
					case 3:
						tSelectionState = enum_SelectionState.None;
						break;
				}
				// Invoked directly; with no subscriber the delegate is null, the call throws and
				// the catch hides it.
				m_OnSelectionChanged(this, new MC_SelectionChangedEventArgs(tSelectionState));
			}
			catch{}
		}

		/// <summary>
		/// Compares against the cached previous states so events fire only on a real change; for
		/// example with m_Prev_CanUndo_State false and MC_CanUndo now true, CanUndoChanged(true) is
		/// raised and Button7 enabled, and a later stack change that keeps true does nothing.
		/// </summary>
		private void MathMLControl_UndoRedoStackChanged(object sender, EventArgs e)
		{
			bool bNewState = MC_CanUndo;
			if (bNewState != m_Prev_CanUndo_State)
			{
				// The cache is updated before raising the event, so a throwing subscriber cannot
				// cause the same change to be reported again.
				m_Prev_CanUndo_State = bNewState;
				try
				{
					m_OnCanUndoChanged(this, new MC_CanUndoChangedEventArgs(bNewState));
				}
				catch{}
				try
				{
					if (m_ToolbarState != enum_Toolbar.none && m_ToolbarControl != null && m_ToolbarControl.Visible && m_ToolBarCreated && TB_File.Visible && TB_File_Button7.Visible && TB_File_Button7.Enabled != bNewState)
					{
						TB_File_Button7.Enabled = bNewState;
						TB_File_Button7.Invalidate();
					}
				}
				catch{}
			}
			// Redo is checked independently after undo, reusing the same local; Button8 follows
			// the redo state.
			bNewState = MC_CanRedo;
			if (bNewState != m_Prev_CanRedo_State)
			{
				m_Prev_CanRedo_State = bNewState;
				try
				{
					m_OnCanRedoChanged(this, new MC_CanRedoChangedEventArgs(bNewState));
				}
				catch{}
				try
				{
					if (m_ToolbarState != enum_Toolbar.none && m_ToolbarControl != null && m_ToolbarControl.Visible && m_ToolBarCreated && TB_File.Visible && TB_File_Button8.Visible && TB_File_Button8.Enabled != bNewState)
					{
						TB_File_Button8.Enabled = bNewState;
						TB_File_Button8.Invalidate();
					}
				}
				catch{}
			}
		}

		/// <summary>
		/// Re-raises a key press through the wrapper's own OnKeyPress so its KeyPress subscribers
		/// see it; exceptions from those handlers are swallowed.
		/// </summary>
		private void _OnKeyPress(object sender, KeyPressEventArgs e)
		{
			try
			{
				this.OnKeyPress(e);
			}
			catch{}
		}

		#endregion

		#region Toolbar

		/// <summary>
		/// Dispatches a toolbar click on e.Action; actions that carry entity names check the array
		/// length before reading it, and actions not listed do nothing; any exception from a
		/// command is swallowed.
		/// </summary>
		private void DoToolbarAction(ButtonClick_EventArgs e)
		{
			try
			{
				switch (e.Action)
				{
					case enum_ToolbarAction.Dialog_InsertOperator:
						MC_dialog_Dictionary_Operators();
						break;
					case enum_ToolbarAction.Dialog_InsertSymbol:
						MC_dialog_Dictionary_Identifiers();
						break;
                    case enum_ToolbarAction.Dialog_InsertMatrix:
                        MC_dialog_InsertMatrix();
                        break;                        
                    case enum_ToolbarAction.Edit_Copy:
						MC_command_Copy();
						break;
					case enum_ToolbarAction.Edit_Cut:
						MC_command_Cut();
						break;
					case enum_ToolbarAction.Edit_Paste:
						MC_command_Paste();
						break;
					case enum_ToolbarAction.Edit_Undo:
						MC_command_Undo();
						break;
					case enum_ToolbarAction.Edit_Redo:
						MC_command_Redo();
						break;
					case enum_ToolbarAction.File_New:
						MC_new(true);
						break;
					case enum_ToolbarAction.File_Open:
						MC_load();
						break;
					case enum_ToolbarAction.File_Save:
						MC_save();
						break;
					case enum_ToolbarAction.BigSymbol:
						if (e.EntityNames != null && e.EntityNames.Length > 0)
						{
							MC_insertBigSymbol(e.EntityNames[0]);
						}
						break;
					case enum_ToolbarAction.BigSymbol_SubScript_Limits:
						if (e.EntityNames != null && e.EntityNames.Length > 0)
						{
							MC_insertBigSymbol_Sub(e.EntityNames[0]);
						}
						break;
					case enum_ToolbarAction.BigSymbol_SubSupScript_Limits:
						if (e.EntityNames != null && e.EntityNames.Length > 0)
						{
							MC_insertBigSymbol_SubSup(e.EntityNames[0]);
						}
						break;
					case enum_ToolbarAction.BigSymbol_UnderOverScript_Limits:
						if (e.EntityNames != null && e.EntityNames.Length > 0)
						{
							MC_insertBigSymbol_UnderOver(e.EntityNames[0]);
						}
						break;
					case enum_ToolbarAction.BigSymbol_UnderScript_Limits:
						if (e.EntityNames != null && e.EntityNames.Length > 0)
						{
							MC_insertBigSymbol_Under(e.EntityNames[0]);
						}
						break;
					case enum_ToolbarAction.Command_SubScript:
						MC_command_SubScript();
						break;
					case enum_ToolbarAction.Command_SubSupScript:
						MC_command_SubSupScript();
						break;
					case enum_ToolbarAction.Command_SupScript:
						MC_command_SupScript();
						break;
					case enum_ToolbarAction.Symbol_Identifier:
						MC_insert_Entity_Identifier(e.EntityNames[0], true, false);
						break;
					case enum_ToolbarAction.Symbol_Identifier_Normal:
						if (e.EntityNames != null && e.EntityNames.Length > 0)
						{
								MC_insert_Entity_Identifier(e.EntityNames[0], false, false);
						}
						break;
					case enum_ToolbarAction.Symbol_Operator:
						if (e.EntityNames != null && e.EntityNames.Length > 0)
						{
							MC_insert_Entity_Operator(e.EntityNames[0]);
						}
						break;
					case enum_ToolbarAction.Template_Fraction:
						MC_insertFraction();
						break;
					case enum_ToolbarAction.Template_Fraction_Bevelled:
						MC_insertFraction_Bevelled();
						break;
					// Each fixed matrix template passes the two numbers from its action name in
					// the same order, e.g. Template_Matrix_31 calls MC_insert_Matrix(3, 1).
					case enum_ToolbarAction.Template_Matrix_21:
						MC_insert_Matrix(2, 1);
						break;
					case enum_ToolbarAction.Template_Matrix_22:
						MC_insert_Matrix(2, 2);
						break;
					case enum_ToolbarAction.Template_Matrix_31:
						MC_insert_Matrix(3, 1);
						break;
					case enum_ToolbarAction.Template_Matrix_33:
						MC_insert_Matrix(3, 3);
						break;
					case enum_ToolbarAction.Template_Matrix_41:
						MC_insert_Matrix(4, 1);
						break;
					case enum_ToolbarAction.Template_Matrix_44:
						MC_insert_Matrix(4, 4);
						break;
					case enum_ToolbarAction.Template_OverScript:
						MC_insertOverScript();
						break;
					case enum_ToolbarAction.Template_PairOfBrackets:
						// The bracket pair needs two names, hence Length > 1; the first and second
						// names are passed in order with stretchy set to true.
						if (e.EntityNames != null && e.EntityNames.Length > 1)
						{
							MC_insertBrackets(e.EntityNames[0], e.EntityNames[1], true);
						}
						break;
					case enum_ToolbarAction.Template_Root:
						MC_insertRoot();
						break;
					case enum_ToolbarAction.Template_SquareRoot:
						MC_insertSqrt();
						break;
					case enum_ToolbarAction.Template_Stretchy_Base_OverScript:
						if (e.EntityNames != null && e.EntityNames.Length > 0)
						{
							MC_insertStretchyArrow_Over(e.EntityNames[0]);
						}
						break;
					case enum_ToolbarAction.Template_Stretchy_Base_UnderOverScript:
						if (e.EntityNames != null && e.EntityNames.Length > 0)
						{
							MC_insertStretchyArrow_UnderOver(e.EntityNames[0]);
						}
						break;
					case enum_ToolbarAction.Template_Stretchy_Base_UnderScript:
						if (e.EntityNames != null && e.EntityNames.Length > 0)
						{
							MC_insertStretchyArrow_Under(e.EntityNames[0]);
						}
						break;
					case enum_ToolbarAction.Template_Stretchy_OverScript:
						if (e.EntityNames != null && e.EntityNames.Length > 0)
						{
							MC_insertOverScriptAccent(e.EntityNames[0]);
						}
						break;
					case enum_ToolbarAction.Template_Stretchy_UnderScript:
						if (e.EntityNames != null && e.EntityNames.Length > 0)
						{
							MC_insertUnderScriptAccent(e.EntityNames[0]);
						}
						break;
					case enum_ToolbarAction.Template_SubPreScript:
						MC_insertPreSubScript();
						break;
					case enum_ToolbarAction.Template_SubScript:
						MC_insertSubScript();
						break;
					case enum_ToolbarAction.Template_SubSupPreScript:
						MC_insertPreSubSupScript();
						break;
					case enum_ToolbarAction.Template_SubSupScript:
						MC_insertSubSupScript();
						break;
					case enum_ToolbarAction.Template_SupPreScript:
						MC_insertPreSupScript();
						break;
					case enum_ToolbarAction.Template_SupScript:
						MC_insertSupScript();
						break;
					case enum_ToolbarAction.Template_SupScript_Prime:
						if (e.EntityNames != null && e.EntityNames.Length > 0)
						{
							MC_insertPrime(e.EntityNames[0]);
						}
						break;
					case enum_ToolbarAction.Template_UnderOverScript:
						MC_insertUnderOverScript();
						break;
					case enum_ToolbarAction.Template_UnderScript:
						MC_insertUnderScript();
						break;
				}
			}
			catch{}
		}

		/// <summary>
		/// Recomputes the layout whenever the toolbar changes size.
		/// </summary>
		private void m_ToolbarControl_SizeChanged(object sender, EventArgs e)
		{
			_Resize();
		}

		#endregion

		#region ProxyCall
		/// <summary>
		/// Invokes a parameterless method by name; the lookup ignores overloads, so a name with
		/// several overloads throws AmbiguousMatchException, which the catch hides. A message box
		/// appears only when the control is loaded and the name is missing.
		/// </summary>
		private void ProxyCall(string method)
		{
			try
			{
				if (m_ControlLoaded && m_MyControlType != null)
				{
					MethodInfo MyMethodInfo;
					MyMethodInfo = m_MyControlType.GetMethod(method);
					if (MyMethodInfo != null)
					{
						MyMethodInfo.Invoke(m_MyControl, null);
					}
					else
					{
						MessageBox.Show("Method '" + method + "' not found.");
					}
				}
			}
			catch{}
		}
		/// <summary>
		/// Looks the method up by name and the exact signature (string), so only the single-string
		/// overload is found and invoked with the given parameter.
		/// </summary>
		private void ProxyCall(string method, string parameter)
		{
			try
			{
				if (m_ControlLoaded && m_MyControlType != null)
				{
					MethodInfo MyMethodInfo;
					System.Type[] ParamTypes = new Type[1];
					ParamTypes[0] = System.Type.GetType("System.String");
					MyMethodInfo = m_MyControlType.GetMethod(method, ParamTypes);
					if (MyMethodInfo != null)
					{
						object[] MethodParams = new object[1];
						MethodParams[0] = parameter;
						MyMethodInfo.Invoke(m_MyControl, MethodParams);
					}
					else
					{
						MessageBox.Show("Method '" + method + "' not found.");
					}
				}
			}
			catch{}
		}
        
		/// <summary>
		/// Invokes a parameterless method and converts its return with Convert.ToBoolean, so a null
		/// return gives false; every failure also gives false.
		/// </summary>
		private bool ProxyCall_Bool(string method)
		{
			bool bRes = false;
			try
			{
				if (m_ControlLoaded && m_MyControlType != null)
				{
					MethodInfo MyMethodInfo;
					MyMethodInfo = m_MyControlType.GetMethod(method);
					if (MyMethodInfo != null)
					{
						object ret;
						ret = MyMethodInfo.Invoke(m_MyControl, null);
						bRes = System.Convert.ToBoolean(ret);
					}
					else
					{
						MessageBox.Show("Property '" + method + "' not found.");
					}
				}
			}
			catch{}

			return bRes;
		}

		#endregion

		#region Private_Procedures

		/// <summary>
		/// Returns the folder of the assembly running this code, or an empty string if the location
		/// cannot be read.
		/// </summary>
		private string getBinDirectory()
		{
			string strLocation = "";
			string strDirectory = "";
			try
			{
				strLocation = System.Reflection.Assembly.GetExecutingAssembly().Location;
				strDirectory = System.IO.Path.GetDirectoryName(strLocation);
			}
			catch{}

			return strDirectory;
		}

		/*MathML control methods*/

		private void MC_insertFraction()
		{
			// Each of these helpers forwards one editing command to the inner control through
			// ProxyCall with a fixed method name and inherits its checks: nothing happens until
			// the control is loaded.
			ProxyCall("pub_InsertFraction");
		}

		private void MC_insertFraction_Bevelled()
		{
			ProxyCall("pub_InsertFraction_Bevelled");
		}

		private void MC_insertAction()
		{
			ProxyCall("pub_InsertAction");
		}

		private void MC_insertPhantom()
		{
			ProxyCall("pub_InsertPhantom");
		}

		private void MC_insertFenced()
		{
			ProxyCall("pub_InsertFenced");
		}

		private void MC_insertSqrt()
		{
			ProxyCall("pub_InsertSqrt");
		}

		private void MC_insertRoot()
		{
			ProxyCall("pub_InsertRoot");
		}

		private void MC_insertSupScript()
		{
			ProxyCall("pub_InsertSuperScript");
		}

		private void MC_insertSubScript()
		{
			ProxyCall("pub_InsertSubScript");
		}

		private void MC_insertSubSupScript()
		{
			ProxyCall("pub_InsertSubSupScript");
		}

		private void MC_insertUnderScript()
		{
			ProxyCall("pub_InsertUnder");
		}

		private void MC_insertOverScript()
		{
			ProxyCall("pub_InsertOver");
		}

		private void MC_insertUnderOverScript()
		{
			ProxyCall("pub_InsertUnderOver");
		}

		private void MC_insertPreSubScript()
		{
			ProxyCall("pub_InsertPrescriptSub");
		}

		private void MC_insertPreSupScript()
		{
			ProxyCall("pub_InsertPrescriptSup");
		}

		private void MC_insertPreSubSupScript()
		{
			ProxyCall("pub_InsertPrescriptSubSup");
		}

		/// <summary>
		/// The entity name is passed unchanged as the single string argument of the inner method.
		/// </summary>
		private void MC_insertStretchyArrow_Over(string entityName)
		{
			ProxyCall("pub_InsertStretchyArrow_Over", entityName);
		}

		private void MC_insertStretchyArrow_Under(string entityName)
		{
			ProxyCall("pub_InsertStretchyArrow_Under", entityName);
		}

		private void MC_insertStretchyArrow_UnderOver(string entityName)
		{
			ProxyCall("pub_InsertStretchyArrow_UnderOver", entityName);
		}

		/// <summary>
		/// The big-symbol helpers below differ only in the inner method name, which selects how
		/// limits are attached to the symbol.
		/// </summary>
		private void MC_insertBigSymbol(string entityName)
		{
			ProxyCall("pub_InsertBigSymbol", entityName);
		}

		private void MC_insertBigSymbol_Under(string entityName)
		{
			ProxyCall("pub_InsertBigSymbol_Under", entityName);
		}

		private void MC_insertBigSymbol_UnderOver(string entityName)
		{
			ProxyCall("pub_InsertBigSymbol_UnderOver", entityName);
		}

		private void MC_insertBigSymbol_Sub(string entityName)
		{
			ProxyCall("pub_InsertBigSymbol_Sub", entityName);
		}

		private void MC_insertBigSymbol_SubSup(string entityName)
		{
			ProxyCall("pub_InsertBigSymbol_SubSup", entityName);
		}

		private void MC_insertSum(string entityName)
		{
			ProxyCall("pub_InsertBigSymbol", entityName);
		}

		private void MC_insertSumUnder(string entityName)
		{
			ProxyCall("pub_InsertBigSymbol_Under", entityName);
		}

		private void MC_insertSumUnderOver(string entityName)
		{
			ProxyCall("pub_InsertBigSymbol_UnderOver", entityName);
		}

		private void MC_insertSumSub(string entityName)
		{
			ProxyCall("pub_InsertBigSymbol_Sub", entityName);
		}

		private void MC_insertSumSubSup(string entityName)
		{
			ProxyCall("pub_InsertBigSymbol_SubSup", entityName);
		}

		/// <summary>
		/// This overload passes the literal entity name "int"; the overloads taking a string pass
		/// the caller's name to the same inner methods.
		/// </summary>
		private void MC_insertInt()
		{
			ProxyCall("pub_InsertBigSymbol", "int");
		}

		private void MC_insertIntUnder()
		{
			ProxyCall("pub_InsertBigSymbol_Under", "int");
		}

		private void MC_insertIntUnderOver()
		{
			ProxyCall("pub_InsertBigSymbol_UnderOver", "int");
		}

		private void MC_insertIntSub()
		{
			ProxyCall("pub_InsertBigSymbol_Sub", "int");
		}

		private void MC_insertIntSubSup()
		{
			ProxyCall("pub_InsertBigSymbol_SubSup", "int");
		}

		private void MC_insertInt(string entityName)
		{
			ProxyCall("pub_InsertBigSymbol", entityName);
		}

		private void MC_insertIntUnder(string entityName)
		{
			ProxyCall("pub_InsertBigSymbol_Under", entityName);
		}

		private void MC_insertIntSub(string entityName)
		{
			ProxyCall("pub_InsertBigSymbol_Sub", entityName);
		}

		/// <summary>
		/// Load and save take no arguments here; any file choice is left to the inner methods.
		/// </summary>
		private void MC_load()
		{
			ProxyCall("pub_Load2");
		}

		private void MC_save()
		{
			ProxyCall("pub_Save2");
		}

		/// <summary>
		/// Builds a (string, string, bool) signature so that only the matching overload of
		/// pub_InsertBrackets is found; requires a loaded control like ProxyCall.
		/// </summary>
		private void MC_insertBrackets(string sEntityName1, string sEntityName2, bool bStretchy)
		{
			try
			{
				if (m_ControlLoaded && m_MyControlType != null)
				{
					MethodInfo MyMethodInfo;
					System.Type[] ParamTypes = new Type[3];
					ParamTypes[0] = System.Type.GetType("System.String");
					ParamTypes[1] = System.Type.GetType("System.String");
					ParamTypes[2] = System.Type.GetType("System.Boolean");
					MyMethodInfo = m_MyControlType.GetMethod("pub_InsertBrackets", ParamTypes);
					if (MyMethodInfo != null)
					{
						object[] MethodParams = new object[3];
						MethodParams[0] = sEntityName1;
						MethodParams[1] = sEntityName2;
						MethodParams[2] = bStretchy;
						MyMethodInfo.Invoke(m_MyControl, MethodParams);
					}
					else
					{
						MessageBox.Show("Method 'pub_InsertBrackets()' not found.");
					}
				}
			}
			catch{}
		}

		/// <summary>
		/// Accent and prime helpers forward the entity name through the single-string ProxyCall.
		/// </summary>
		private void MC_insertOverScriptAccent(string entityName)
		{
			ProxyCall("pub_InsertOverAccent", entityName);
		}

		private void MC_insertPrime(string entityName)
		{
			ProxyCall("pub_InsertPrime", entityName);
		}

		private void MC_insertUnderScriptAccent(string entityName)
		{
			ProxyCall("pub_InsertUnderAccent", entityName);
		}

		/// <summary>
		/// In design mode a click selects the control; at run time a right click, when the default
		/// context menu is off, collects permissions and raises m_OnContextMenu instead.
		/// </summary>
		private void OnMouseDown(object sender, MouseEventArgs e)
		{
            if (IsDesignMode)
            {
                SelectControl_DesignTime(false, e);
            }
            else
            {
                #region Context_Menu
                if (!MC_UseDefaultContextMenu && e.Button == MouseButtons.Right)
                {
                    int iMathML_Left = 0;
                    int iMathML_Top = 0;
                    bool bAllow_CopyMathML = false;
                    bool bAllow_Cut = false;
                    bool bAllow_Copy = false;
                    bool bAllow_CopyImage = false;
                    bool bAllow_Paste = false;
                    bool bAllow_SelectAll = false;
                    bool bAllow_LaunchMathMLEditor = false;
                    bool bAllow_LaunchDocumentationDialog = false;
                    bool bAllow_Ungroup = false;

                    try
                    {
                        // All permission flags start false and are set by reference in
                        // MC_BeforeContextMenuOpen; if it throws, the event is still raised with
                        // the flags as far as they got.
                        this.MC_BeforeContextMenuOpen(ref bAllow_CopyMathML, ref bAllow_Cut, ref bAllow_Copy, ref bAllow_CopyImage, ref bAllow_Paste, ref bAllow_SelectAll, ref bAllow_LaunchMathMLEditor, ref bAllow_LaunchDocumentationDialog, ref bAllow_Ungroup);
                    }
                    catch { }

                    try
                    {
                        // The click point is offset by the inner control's Location; for example a
                        // click at (10, 5) with the inner control at (0, 30) is reported as (10,
                        // 35). If m_MyControl is not a Control the cast throws and no menu event
                        // is raised.
                        iMathML_Left = ((Control)this.m_MyControl).Location.X;
                        iMathML_Top = ((Control)this.m_MyControl).Location.Y;
                        m_OnContextMenu(this, new MC_ContextMenuEventArgs(e.X + iMathML_Left, e.Y + iMathML_Top, bAllow_CopyMathML, bAllow_Cut, bAllow_Copy, bAllow_CopyImage, bAllow_Paste, bAllow_SelectAll, bAllow_LaunchMathMLEditor, bAllow_LaunchDocumentationDialog, bAllow_Ungroup));
                    }
                    catch { }
                }
                #endregion
            }
            // Called in every case, so MouseDown subscribers of the wrapper always get the event
            // with its original coordinates.
            base.OnMouseDown(e);
		}

        /// <summary>
        /// Shows the new file name in the info box when it is enabled, then raises the file-name
        /// event; the separate try blocks keep one failure from stopping the other.
        /// </summary>
        private void OnFileName_Changed(object sender, EventArgs e)
		{
			string strFileName = "";
			try
			{
				strFileName = this.MC_FileName;
				if (m_ShowInfobox) m_InfoBox.InfoText2 = strFileName;
			}
			catch{}

			try
			{
				m_OnFileNameChanged(this, new MC_FileNameChangedEventArgs(MC_FileName));
			}
			catch{}
		}

		#region RE_Methods
		/// <summary>
		/// Unlike the other proxies, failures are thrown to the caller. The inner method's last
		/// argument is a ref or out error string, placed in slot 8 and read back after Invoke,
		/// because reflection writes ref values back into the argument array.
		/// </summary>
		public void RE_Draw(string MathML, Graphics g, Rectangle rect, float FontSize, bool Bold, bool Italic, Color ForeColor, Color BackColor)
		{
			string	strError = "";

			try
			{
				// Only the type is checked, not m_ControlLoaded; when the type is unknown the
				// method returns without drawing or throwing.
				if (m_MyControlType != null)
				{
					MethodInfo MyMethodInfo;
					MyMethodInfo = m_MyControlType.GetMethod("RE_Draw");
					if (MyMethodInfo != null)
					{
						object[] MethodParams = new object[9];
						MethodParams[0] = MathML;
						MethodParams[1] = g;
						MethodParams[2] = rect;
						MethodParams[3] = FontSize;
						MethodParams[4] = Bold;
						MethodParams[5] = Italic;
						MethodParams[6] = ForeColor;
						MethodParams[7] = BackColor;
						MethodParams[8] = strError;
						MyMethodInfo.Invoke(m_MyControl, MethodParams);
						strError = System.Convert.ToString(MethodParams[8]);
					}
					else
					{
						strError = "Method 'RE_Draw()' not found.";
					}
				}
			}
			catch(Exception ex)
			{
				// Any failure, including one wrapped by Invoke, becomes a plain Exception carrying
				// only the prefixed message of the caught exception.
				throw new System.Exception("[RE_Draw] " + ex.Message);
			}

			// A non-empty error string from the inner method, or the missing-method text set
			// above, is thrown with the same prefix.
			if (strError.Length > 0) throw new System.Exception("[RE_Draw] " + strError);
		}

		/// <summary>
		/// The baseline is passed in slot 5 and the error string in slot 6, both read back after
		/// Invoke; the returned Size stays (0, 0) if the inner method returns null or the type is
		/// unknown.
		/// </summary>
		public Size RE_Measure(string MathML, Graphics g, float FontSize, bool Bold, bool Italic, ref int ImgBaseline)
		{
			Size MySize = new Size(0, 0);
			string	strError = "";


			try
			{
				if (m_MyControlType != null)
				{
					MethodInfo MyMethodInfo;
					MyMethodInfo = m_MyControlType.GetMethod("RE_Measure");
					if (MyMethodInfo != null)
					{
						object[] MethodParams = new object[7];
						MethodParams[0] = MathML;
						MethodParams[1] = g;
						MethodParams[2] = FontSize;
						MethodParams[3] = Bold;
						MethodParams[4] = Italic;
						MethodParams[5] = ImgBaseline;
						MethodParams[6] = strError;

						object MethodReturn = null;
						MethodReturn = MyMethodInfo.Invoke(m_MyControl, MethodParams);
						ImgBaseline = System.Convert.ToInt32(MethodParams[5]);
						if (MethodReturn != null)
						{
							// Unboxes the returned value; a return of another type throws and is
							// rethrown below with the prefix.
							MySize = (System.Drawing.Size) MethodReturn;
						}
						strError = System.Convert.ToString(MethodParams[6]);
					}
					else
					{
						strError = "Method 'RE_Measure()' not found.";
					}
				}
			}
			catch(Exception ex)
			{
				throw new System.Exception("[RE_Measure] " + ex.Message);
			}

			if (strError.Length > 0) throw new System.Exception("[RE_Measure] " + strError);

			return MySize;
		}

		/// <summary>
		/// Always requests a Format32bppArgb bitmap through slot 6; returns null when the type is
		/// unknown or the inner method returns null.
		/// </summary>
		public System.Drawing.Bitmap RE_CreateBitmap(string MathML, float FontSize, bool Bold, bool Italic, Color ForeColor, Color BackColor, int ImgResolution, ref int ImgBaseline)
		{
			string	strError = "";
			System.Drawing.Bitmap MyBitmap = null;

			try
			{
				if (m_MyControlType != null)
				{
					MethodInfo MyMethodInfo;
                    MyMethodInfo = m_MyControlType.GetMethod("RE_CreateBitmap");
					if (MyMethodInfo != null)
					{
                        object[] MethodParams = new object[10];
                        MethodParams[0] = MathML;
                        MethodParams[1] = FontSize;
                        MethodParams[2] = Bold;
                        MethodParams[3] = Italic;
                        MethodParams[4] = ForeColor;
                        MethodParams[5] = BackColor;
                        MethodParams[6] = System.Drawing.Imaging.PixelFormat.Format32bppArgb;
                        MethodParams[7] = ImgResolution;
                        MethodParams[8] = ImgBaseline;
                        MethodParams[9] = strError;

						object MethodReturn = null;
						MethodReturn = MyMethodInfo.Invoke(m_MyControl, MethodParams);
						// As in RE_Measure, the ref baseline is read back from slot 8 of the
						// argument array once Invoke returns.
						ImgBaseline = System.Convert.ToInt32(MethodParams[8]);
						if (MethodReturn != null)
						{
							// The bitmap returned by the inner method is handed to the caller as
							// it is.
							MyBitmap = (Bitmap) MethodReturn;
						}
                        // The error string in slot 9 is read back the same way as the baseline.
                        strError = System.Convert.ToString(MethodParams[9]);
					}
					else
					{
                        strError = "Method 'RE_CreateBitmap()' not found.";
					}
				}
			}
			catch(Exception ex)
			{
				throw new System.Exception("[RE_CreateBitmap] " + ex.Message);
			}

			// A non-empty error is thrown even when a bitmap was returned.
			if (strError.Length > 0) throw new System.Exception("[RE_CreateBitmap] " + strError);

			return MyBitmap;
		}
		#endregion

		#endregion
	}
}
