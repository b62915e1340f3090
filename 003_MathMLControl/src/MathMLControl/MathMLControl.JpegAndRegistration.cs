/*
 * Adds four groups of members to the control: a JPEG save overload that turns a resolution enum
 * into a dots-per-inch number, a JPEG loader that calls into the hosted control object by
 * reflection, thread-synchronized accessors for eight public events, and COM registration hooks.
 * The loader works only after m_ControlLoaded is true and m_MyControlType is set; before that it
 * returns false without calling anything. Each event accessor adds or removes handlers on a
 * matching m_On delegate field of the class. Two mouse and focus handlers send input focus back to
 * the editor.
 */
using System;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Reflection;
using System.Runtime.CompilerServices;
using Microsoft.Win32;


namespace MathMLControl
{
	public partial class MathMLControl : System.Windows.Forms.UserControl
	{
		#region MathMLControl additional methods
		/// <summary>
		/// Maps the enum to a dpi number and passes it to the MC_saveAsJPEG overload that takes an
		/// int resolution; for example _300dpi becomes 300. imageBaseline is passed on by ref, so
		/// the value the overload sets reaches the caller.
		/// </summary>
		public bool MC_saveAsJPEG(string fileName, float fontSize, enum_ImageResolution imageResolution, ref int imageBaseline)
		{
			bool retVal = false;
			try
			{
				// Default for any enum value the switch does not list.
				int resolution = 96;
				switch( imageResolution )
				{
					case enum_ImageResolution._72dpi:
						resolution = 72; break;
					case enum_ImageResolution._96dpi:
						resolution = 96; break;
					case enum_ImageResolution._100dpi:
						resolution = 100; break;
					case enum_ImageResolution._120dpi:
						resolution = 120; break;
					case enum_ImageResolution._300dpi:
						resolution = 300; break;
					case enum_ImageResolution._600dpi:
						resolution = 600; break;
					case enum_ImageResolution._900dpi:
						resolution = 900; break;
					case enum_ImageResolution._1200dpi:
						resolution = 1200; break;
				}
				// The overload's result is the return value; if it throws, the assignment never
				// happens and retVal stays false.
				retVal = this.MC_saveAsJPEG( fileName, fontSize, resolution, ref imageBaseline );
			}
			catch{ return retVal; }
			return retVal;
		}

		/// <summary>
		/// Loads a JPEG file which was previously saved with method MC_saveAsJPEG.
		/// </summary>
		/// <param name="fileName">File name.</param>
		/// <returns>false if an error occurred, otherwise true.</returns>
		public bool MC_loadFromJPEG(string fileName)
		{
			bool retVal = false;
			try
			{
				// The call is attempted only if both are set; otherwise the method returns false
				// at once.
				if( m_ControlLoaded == true && m_MyControlType != null )
				{
					// The single-string argument type array selects the pub_LoadFromJPEG overload
					// that takes one string, so overloads with other parameters are not matched.
					Type[] argTypes = new Type[]{ Type.GetType("System.String") };
					MethodInfo mi = m_MyControlType.GetMethod( "pub_LoadFromJPEG", argTypes );
					if( mi != null )
					{
						object[] args = new object[]{ fileName };
						object result = mi.Invoke( m_MyControl, args );
						// Convert.ToBoolean turns a null result into false.
						retVal = Convert.ToBoolean(result);
					}
					else
					{
						// The message is shown, but retVal stays false.
						MessageBox.Show( "Method 'pub_LoadFromJPEG()' not found." );
					}
				}
			}
			catch{ retVal = false; }

			return retVal;
		}
		#endregion

		#region MathMLControl events
		/// <summary>
		/// Synchronized on an instance accessor locks the control instance, so adding and removing
		/// handlers from different threads is serialized; the same pattern repeats for every event
		/// below.
		/// </summary>
		public event MC_EventHandler_OnSelectionChanged MC_Event_OnSelectionChanged
		{
			[MethodImplAttribute(MethodImplOptions.Synchronized )]

			add{ m_OnSelectionChanged += value; }
			[MethodImplAttribute(MethodImplOptions.Synchronized)]

			remove{ m_OnSelectionChanged -= value; }
		}

		public event MC_EventHandler_OnCanUndoChanged MC_Event_OnCanUndoChanged
		{
			[MethodImplAttribute(MethodImplOptions.Synchronized )]

			add{ m_OnCanUndoChanged += value; }
			[MethodImplAttribute(MethodImplOptions.Synchronized)]

			remove{ m_OnCanUndoChanged -= value; }
		}

		public event MC_EventHandler_OnCanRedoChanged MC_Event_OnCanRedoChanged
		{
			[MethodImplAttribute(MethodImplOptions.Synchronized )]

			add{ m_OnCanRedoChanged += value; }
			[MethodImplAttribute(MethodImplOptions.Synchronized)]

			remove{ m_OnCanRedoChanged -= value; }
		}

		/// <summary>
		/// These two events use the plain System.EventHandler signature, unlike the custom
		/// MC_EventHandler delegates.
		/// </summary>
		public event System.EventHandler MC_Event_OnEditorLostFocus
		{
			[MethodImplAttribute(MethodImplOptions.Synchronized )]

			add{ m_OnEditorLostFocus += value; }
			[MethodImplAttribute(MethodImplOptions.Synchronized)]

			remove{ m_OnEditorLostFocus -= value; }
		}

		public event System.EventHandler MC_Event_OnEditorGotFocus
		{
			[MethodImplAttribute(MethodImplOptions.Synchronized )]

			add{ m_OnEditorGotFocus += value; }
			[MethodImplAttribute(MethodImplOptions.Synchronized)]

			remove{ m_OnEditorGotFocus -= value; }
		}

		public event MC_EventHandler_OnValidationError MC_Event_OnValidationError
		{
			[MethodImplAttribute(MethodImplOptions.Synchronized )]

			add{ m_OnValidationError += value; }
			[MethodImplAttribute(MethodImplOptions.Synchronized)]

			remove{ m_OnValidationError -= value; }
		}

		public event MC_EventHandler_OnFileNameChanged MC_Event_OnFileNameChanged
		{
			[MethodImplAttribute(MethodImplOptions.Synchronized )]

			add{ m_OnFileNameChanged += value; }
			[MethodImplAttribute(MethodImplOptions.Synchronized)]

			remove{ m_OnFileNameChanged -= value; }
		}

		public event MC_EventHandler_OnContextMenu MC_Event_OnContextMenu
		{
			[MethodImplAttribute(MethodImplOptions.Synchronized )]

			add{ m_OnContextMenu += value; }
			[MethodImplAttribute(MethodImplOptions.Synchronized)]

			remove{ m_OnContextMenu -= value; }
		}
		#endregion

		#region Registration
		// This function is called when the control is registered.
		[System.Runtime.InteropServices.ComRegisterFunctionAttribute]
		public static void RegisterClass( string key )
		{
			// The key arrives with a "HKEY_CLASSES_ROOT\" prefix, which is stripped so it can be
			// opened under Registry.ClassesRoot; for example "HKEY_CLASSES_ROOT\CLSID\{...}"
			// becomes "CLSID\{...}".
			StringBuilder sb = new StringBuilder( key );
			sb.Replace(@"HKEY_CLASSES_ROOT\", "");
			// Opened writable because subkeys are created and values are set below.
			RegistryKey baseKey = Registry.ClassesRoot.OpenSubKey(sb.ToString(),true );
    
			// Add the 'Control' subkey to the registration.
			RegistryKey newKey = baseKey.CreateSubKey("Control");
			// The Control subkey gets no values, so its handle is closed right away.
			newKey.Close();
			// Add the InprocServer32 subkey to the registration.
			RegistryKey ikey = baseKey.OpenSubKey( "InprocServer32", true );
			// The CodeBase value under InprocServer32 is set to the CodeBase path of the executing
			// assembly.
			ikey.SetValue( "CodeBase", Assembly.GetExecutingAssembly().CodeBase );
			ikey.Close();
			baseKey.Close();
		}

		// This function is called when the control is unregistered.
		[System.Runtime.InteropServices.ComUnregisterFunctionAttribute]
		public static void UnregisterClass( string key )
		{
			// Same prefix stripping as in RegisterClass.
			StringBuilder sb = new StringBuilder( key );
			sb.Replace(@"HKEY_CLASSES_ROOT\", "");

			// Open the class key in read/write mode and remove the 'Control' subkey.
			RegistryKey baseKey = Registry.ClassesRoot.OpenSubKey(sb.ToString(),true );
			// The false argument means no exception is thrown if the Control subkey does not
			// exist.
			baseKey.DeleteSubKey("Control", false);

			// Open the InprocServer32 subkey in read/write mode.
			RegistryKey ikey = baseKey.OpenSubKey( "InprocServer32", true );

			// Delete the CodeBase subkey.
			baseKey.DeleteSubKey("CodeBase", false);
			// Close the key.
			baseKey.Close();
		}
		#endregion

		/// <summary>
		/// A mouse press on the toolbar area moves focus back to the editor.
		/// </summary>
		private void m_ToolbarControl_MouseDown(object sender, MouseEventArgs e)
		{
			this.SetFocusToMathMLEditor();
		}

		private void MathMLControl_ReturnFocus(object sender, EventArgs e)
		{
			this.SetFocusToMathMLEditor();
		}
	}
}
