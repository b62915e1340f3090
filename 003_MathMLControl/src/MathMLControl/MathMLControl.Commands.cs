/*
 * Forwards editor commands to the editor object loaded by reflection: each private command names
 * one of its public methods, and ProxyCall_Args finds the overload by exact parameter types and
 * invokes it on m_MyControl. By-ref results come back in the argument array, which MC_saveAsJPEG
 * and MC_getContent read after the call. MC_getContent then finds the selection's start and end
 * nodes in the returned XML and wraps everything in a CContent.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

namespace MathMLControl
{
	public partial class MathMLControl
	{
		#region Private_Procedures (commands)

		/// <summary>
		/// Calls the editor's method with exactly the given parameter types. Like ProxyCall, calls
		/// are dropped until the editor is loaded and only a missing method is reported.
		/// </summary>
		private object ProxyCall_Args(string method, Type[] paramTypes, object[] parameters)
		{
			// Any exception, including one thrown inside the editor's method, is swallowed and the
			// call returns null, as it does while the editor is not loaded.
			try
			{
				if (m_ControlLoaded && m_MyControlType != null)
				{
					MethodInfo MyMethodInfo = m_MyControlType.GetMethod(method, paramTypes);
					if (MyMethodInfo != null)
						return MyMethodInfo.Invoke(m_MyControl, parameters);
					MessageBox.Show("Method '" + method + "' not found.");
				}
			}
			catch{}
			return null;
		}

		private void MC_command_Copy()
		{
			ProxyCall("pub_Copy");
		}

		private void MC_command_Cut()
		{
			ProxyCall("pub_Cut");
		}

		private void MC_command_Paste()
		{
			ProxyCall("pub_Paste");
		}

		private void MC_command_Undo()
		{
			ProxyCall("pub_Undo");
		}

		private void MC_command_Redo()
		{
			ProxyCall("pub_Redo");
		}

		private void MC_command_SubScript()
		{
			ProxyCall("pub_Command_SubScript");
		}

		private void MC_command_SupScript()
		{
			ProxyCall("pub_Command_SupScript");
		}

		private void MC_command_SubSupScript()
		{
			ProxyCall("pub_Command_SubSupScript");
		}

		private void MC_new(bool bDisplay)
		{
			ProxyCall_Args("pub_NewMathML", new Type[] { typeof(bool) }, new object[] { bDisplay });
		}

		private void MC_dialog_Dictionary_Operators()
		{
			ProxyCall("pub_InsertEntity_Open_OperatorDictionary_Dialog");
		}

		private void MC_dialog_Dictionary_Identifiers()
		{
			ProxyCall("pub_InsertEntity_Open_IdentifierDictionary_Dialog");
		}

		private void MC_dialog_InsertMatrix()
		{
			ProxyCall("pub_InsertMatrixDialog");
		}

		private void MC_insert_Matrix(int rows, int cols)
		{
			ProxyCall_Args("pub_InsertMatrix", new Type[] { typeof(int), typeof(int) }, new object[] { rows, cols });
		}

		private void MC_insert_Entity_Identifier(string entityName, bool bItalic, bool bBold)
		{
			ProxyCall_Args("pub_InsertEntity_Identifier", new Type[] { typeof(string), typeof(bool), typeof(bool) }, new object[] { entityName, bItalic, bBold });
		}

		private void MC_insert_Entity_Operator(string entityName)
		{
			// The operator entity overload takes a second bool, always passed as false here.
			ProxyCall_Args("pub_InsertEntity_Operator", new Type[] { typeof(string), typeof(bool) }, new object[] { entityName, false });
		}

		/// <summary>
		/// Saves the formula as a JPEG of the given resolution (dpi), black on white.
		/// </summary>
		private bool MC_saveAsJPEG(string fileName, float fontSize, int resolution, ref int imageBaseline)
		{
			object[] args = new object[] { fileName, fontSize, System.Drawing.Color.Black, System.Drawing.Color.White, System.Drawing.Imaging.PixelFormat.Format24bppRgb, resolution, imageBaseline };
			// typeof(int).MakeByRefType() selects the overload whose last parameter is ref int;
			// Invoke writes its new value back into args[6].
			object result = ProxyCall_Args("pub_SaveAsJPEG", new Type[] { typeof(string), typeof(float), typeof(System.Drawing.Color), typeof(System.Drawing.Color), typeof(System.Drawing.Imaging.PixelFormat), typeof(int), typeof(int).MakeByRefType() }, args);
			imageBaseline = (int)args[6];
			// Convert.ToBoolean(null) is false, so a dropped call reports failure and leaves
			// imageBaseline as passed in.
			return Convert.ToBoolean(result);
		}

		#endregion

		#region MC_getContent()
		/// <summary>
		/// Returns the document with its selection. The editor marks the selected nodes with a
		/// "selection" attribute (Start, End or StartEnd); null while the editor is not loaded.
		/// </summary>
		public CContent MC_getContent()
		{
			int selectionState = 0, startCaret = 0, startCaret_Max = 0, endCaret = 0, endCaret_Max = 0;
			// Boxed copies of the five ints; the editor's values come back only through these
			// array slots, not through the locals.
			object[] args = new object[] { selectionState, startCaret, startCaret_Max, endCaret, endCaret_Max };
			Type r = typeof(int).MakeByRefType();
			System.Xml.XmlDocument xmlDoc = ProxyCall_Args("pub_getXmlContent", new Type[] { r, r, r, r, r }, args) as System.Xml.XmlDocument;
			if (xmlDoc == null) return null;
			// XPath takes the first marked node in document order; a single StartEnd node serves
			// as both start and end, and either is null when no node carries its mark.
			System.Xml.XmlNode startNode = xmlDoc.SelectSingleNode("//*[@selection='Start' or @selection='StartEnd']");
			System.Xml.XmlNode endNode = xmlDoc.SelectSingleNode("//*[@selection='End' or @selection='StartEnd']");
			// args[0] is unboxed to int and then cast to enum_SelectionState, so the editor's
			// numbers must match that enum's.
			return new CContent(xmlDoc, (enum_SelectionState)(int)args[0], startNode, (int)args[1], (int)args[2], endNode, (int)args[3], (int)args[4]);
		}
		#endregion
	}
}
