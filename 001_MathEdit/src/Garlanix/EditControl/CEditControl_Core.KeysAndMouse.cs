/*
 * Turns keyboard and mouse input on the editor control into editing, navigation and selection
 * calls on m_Math, followed by a repaint through _Invalidate. ProcessDialogKey passes a key
 * through up to three switches in order: shortcuts that DisableKeyboardShortcuts can switch off,
 * then cursor, clipboard and deletion keys, then keys handled only in the MathML_NET_Control
 * application. A case that breaks instead of returning moves the key on to the next stage, and a
 * key nobody takes goes to the base class. OnMouseMove drives theorem-split dragging, drag
 * multi-selection and the hover cursor, and OnMouseDown focuses the control and then either
 * extends the selection or selects a node and opens a clicked cross reference. Both mouse handlers
 * catch their own exceptions and still call the base handler.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using MathEdit;
using MathEdit.Node;
using MathEdit.Types;


namespace Garlanix.EditControl
{
	/// <summary>
	/// MathML Editor core
	/// </summary>
	public partial class CEditControl_Core : System.Windows.Forms.UserControl
	{

		#region // Interface messages to document

		#region // Override key process function

		/// <summary>
		/// When overrding this function, it returns true after all keyboard commands has been processed.
		/// Or typed keys has been processed manually. Because this manual command processing, the "accelerator keys"
		/// are disabled during the operations intherit from a windows form. Have to call explicit the base class function "ProcessDialogKey".
		/// Otherwise there is no keyboard reaction or clipboard actions anymore.
		/// </summary>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			CNode		theNode;


			Boolean bMath=false;

			// Every branch below works on the current selection, so a missing selection ends
			// processing here.
			theNode=m_Math.getSelectedNode();
			
			// Returning true with no selected node marks the key as handled, so no shortcut,
			// navigation key or base-class processing runs until something is selected.
			if (theNode==null)
				return true;


			// The math-environment flag is read once, before any key can change the selection;
			// only the Shift+Enter case reads this copy, while the other cases query
			// m_Math.MathEnvironment again.
			bMath=m_Math.MathEnvironment;


			//MathML selected?

			Boolean			bMathML_Selected;
			CSelection_Collection			theSelection_Collection;

			switch(m_Application)
			{
				#region // NET EDIT control inside page

				case enumApplication.MathML_NET_Control:
				{

	    		    if (m_Math!=null && m_Math.MultiSelect)
		            {    
			            // get mathml selected with area selection

			            bMathML_Selected=false;

			            try
			            {
				            if (!m_Math.MultiBlockSelection)
				            {
					            theSelection_Collection=null;

					            theSelection_Collection=m_Math.getSelectedNodes();
					            if (theSelection_Collection!=null)
					            {
						            if (theSelection_Collection.m_parentNode.mType.Namespace==enumNamespace.mathML)
						            {
							            bMathML_Selected=true;
						            }
					            }
				            }
			            }
			            catch{}

		            }

					break;
				}

				#endregion

			}




            // Greek mode survives only plain letter keys and any key combination that includes
            // Shift, because (keyData & Keys.Shift) == Keys.Shift already matches every Shift
            // combination. Anything else clears the field: Keys.A keeps the mode, Shift+D1 keeps
            // it, but Keys.D1, Space or Control+A clear it. Control+G is also cleared here, before
            // the Control+G case further down turns the mode back on.
            if (m_bGreekMode && keyData!=Keys.A && keyData!=Keys.B && keyData!=Keys.C && keyData!=Keys.D && keyData!=Keys.E && keyData!=Keys.F && keyData!=Keys.G && keyData!=Keys.H && keyData!=Keys.I && keyData!=Keys.J && keyData!=Keys.K && keyData!=Keys.L && keyData!=Keys.M && keyData!=Keys.N && keyData!=Keys.U && keyData!=Keys.O && keyData!=Keys.P && keyData!=Keys.Q && keyData!=Keys.R && keyData!=Keys.S && keyData!=Keys.T && keyData!=Keys.V && keyData!=Keys.W && keyData!=Keys.X && keyData!=Keys.Y && keyData!=Keys.Z && ((keyData & Keys.Shift)!= Keys.Shift) && keyData!=(Keys.Shift | Keys.A) && keyData!=(Keys.Shift | Keys.B) && keyData!=(Keys.Shift | Keys.C) && keyData!=(Keys.Shift | Keys.N) && keyData!=(Keys.Shift | Keys.D) && keyData!=(Keys.Shift | Keys.E) && keyData!=(Keys.Shift | Keys.F) && keyData!=(Keys.Shift | Keys.G) && keyData!=(Keys.Shift | Keys.H) && keyData!=(Keys.Shift | Keys.I) && keyData!=(Keys.Shift | Keys.J) && keyData!=(Keys.Shift | Keys.K) && keyData!=(Keys.Shift | Keys.L) && keyData!=(Keys.Shift | Keys.M) && keyData!=(Keys.Shift | Keys.N) && keyData!=(Keys.Shift | Keys.O) && keyData!=(Keys.Shift | Keys.P) && keyData!=(Keys.Shift | Keys.Q) && keyData!=(Keys.Shift | Keys.R) && keyData!=(Keys.Shift | Keys.S) && keyData!=(Keys.Shift | Keys.T) && keyData!=(Keys.Shift | Keys.U) && keyData!=(Keys.Shift | Keys.V) && keyData!=(Keys.Shift | Keys.W) && keyData!=(Keys.Shift | Keys.X) && keyData!=(Keys.Shift | Keys.Y) && keyData!=(Keys.Shift | Keys.Z))
                m_bGreekMode = false;


			#region // Keyboard commands for NET Edit ActiveX

			// Only the shortcuts in this block can be switched off by DisableKeyboardShortcuts;
			// the later switches handle their keys either way.
			if (DisableKeyboardShortcuts==false)
			{
				// The file commands new, save and open are bound only when the control runs as
				// MathML_NET_Control.
				switch(m_Application)
				{
					#region // NET EDIT control inside page

					case enumApplication.MathML_NET_Control:
					{
						switch(keyData)
						{
							case Keys.Control | Keys.N:
								NewMathML();
								return true;	//avoid error sound
							case Keys.Control | Keys.S:
								save();
								return true;	//avoid error sound
							case Keys.Control |Keys.O:
								OpenMathMLFile();
								return true;	//avoid error sound
						}
	            
						break;
					}

					#endregion

				}
          

				// The cases that check MathEnvironment break outside math instead of returning.
				// The same key then reaches the later switches, where in MathML_NET_Control it can
				// mean something else.
				switch(keyData)
				{
					case Keys.F5:
						Reload();
						return true;
					case Keys.Control | Keys.B:
						setTextStyle(enum_textStyle.bold);
						return true;	//avoid error sound
					case Keys.Control | Keys.I:
						setTextStyle(enum_textStyle.italic);
						return true;	//avoid error sound
					// Outside math, Control+H falls through to the third switch, where it inserts
					// an HTML link.
					case Keys.Control | Keys.H:
						if (m_Math.MathEnvironment)
						{
							insertExponent();
							return true;	//avoid error sound
						}
						break;
					case Keys.Control | Keys.J:
						if (m_Math.MathEnvironment)
						{
							insertExponent_and_Index();
							return true;	//avoid error sound
						}
						break;
					case Keys.Control | Keys.L:
						if (m_Math.MathEnvironment)
						{
							insertIndex();
							return true;	//avoid error sound
						}
						break;
					// Control+F in math inserts a fraction. Outside math it breaks, and in
					// MathML_NET_Control the third switch raises the image-insert event instead.
					// The same split applies to Control+L (index or unordered list) and Control+R
					// (square root or cross reference).
					case Keys.Control | Keys.F:
						if (m_Math.MathEnvironment)
						{
							insertFraction();
							return true;	//avoid error sound
						}
						break;
					case Keys.Control | Keys.R:
						if (m_Math.MathEnvironment)
						{
							insertSquareRoot();
							return true;	//avoid error sound
						}
						break;
					case Keys.Control | Keys.P:
						// The attributes dialog can change the node, so the view is repainted
						// after it returns.
						select_AttributesDialog();
						_Invalidate();
						return true;	//avoid error sound
					case Keys.Control | Keys.Alt | Keys.O:
						DoAction(Garlanix.Actions.enum_Action.Math_Insert_OverScript, null);
						_Invalidate();
						return true;	//avoid error sound
					case Keys.Control | Keys.Alt | Keys.V:
						DoAction(Garlanix.Actions.enum_Action.Math_Insert_Accent_rarr, null);
						_Invalidate();
						return true;	//avoid error sound
					// Alt+S and Alt+O open the same entity dialog, which is told through its flag
					// which of the two keys opened it.
					case Keys.Alt | Keys.S:
						insertEntityDialog(true);
						return true;	//avoid error sound
					case Keys.Control | Keys.Alt | Keys.Y:
						show_StyleDialog();
						_Invalidate();
						return true;	//avoid error sound
					case Keys.Alt | Keys.O:
						insertEntityDialog(false);
						return true;	//avoid error sound
					// Keys.Add and Keys.Subtract are the numeric keypad plus and minus keys, so
					// the zoom shortcuts need the keypad.
					case Keys.Control | Keys.Add:
					{
						ZoomIn();
						return true;	//avoid error sound
					}
					case Keys.Control | Keys.Subtract:
					{
						ZoomOut();
						return true;	//avoid error sound
					}
					case Keys.Control | Keys.Alt | Keys.S:
					{
						// The stretchy flag is toggled directly on the document model, with no
						// dialog, and then repainted.
						m_Math.ToggleStretchy();
						_Invalidate();
						return true;	//avoid error sound
					}
					case Keys.Shift | Keys.Alt | Keys.S:
					{
						DoAction(Garlanix.Actions.enum_Action.Math_Insert_Sum, null);
						_Invalidate();
						return true;	//avoid error sound
					}
					case Keys.Shift | Keys.Alt | Keys.I:
					{
						DoAction(Garlanix.Actions.enum_Action.Math_Insert_Int, null);
						_Invalidate();
						return true;	//avoid error sound
					}
					case Keys.Control | Keys.Shift | Keys.A:
					{
						_Invalidate();
						insertAction();
						_Invalidate();
						return true;
					}
					case Keys.Control | Keys.Shift | Keys.F:
					{
						insertFenced();
						_Invalidate();
						return true;
					}
					case Keys.Control | Keys.T:
					{
						insertTable();
						return true;
					}
					// A style of -1 is passed to setTextStyle only in MathML_NET_Control;
					// elsewhere the key falls through to the next stages.
					case Keys.Control | Keys.Shift | Keys.D:
					{
						if (m_Application==enumApplication.MathML_NET_Control)
						{
							setTextStyle(-1);
							return true;
						}
						break;
					}
				}

			}

			#endregion

			


		

			#region // Cursor keys, clipboard commands, new line, delete back

			// This switch runs whatever DisableKeyboardShortcuts says, so navigation, clipboard
			// and undo keys keep working when shortcuts are off.
			switch(keyData)
			{
				// Backspace deletes through the model and then flags node visibility before the
				// repaint.
				case Keys.Back:
				{
					m_Math.deleteBack();
					m_CheckNodeVisible=true;
					// Assigning CORE_RenderMode its own value runs the property setter again while
					// leaving the mode unchanged.
					m_Math.CORE_RenderMode=m_Math.CORE_RenderMode;
					_Invalidate();
					return true;
				}
				case Keys.Enter:
				{
					// In MathML_NET_Control, Enter first tries Math_NL_NewLine. If that returns
					// false the case breaks, and the third switch handles Enter as a paragraph
					// return.
					if (m_Application==enumApplication.MathML_NET_Control && m_Math.Math_NL_NewLine())
					{
						m_CheckNodeVisible=true;
						_Invalidate();
						return true;
					}
					break;
				}
				// Space always reports handled, so it never reaches base processing; a repaint
				// happens only when insertSpace says it inserted something.
				case Keys.Space:
				{
					if (m_Math.insertSpace())
						_Invalidate();
					return true;
				}
                case Keys.PageUp:
                    {
                        PageUp();
                        return true;
                    }
                case Keys.PageDown:
                    {
                        PageDown();
                        return true;
                    }
                case Keys.End:
                    {
                        // Exceptions from end-of-line navigation are swallowed, and End is still
                        // reported as handled.
                        try
                        {
                            if (navigate_EndOfLine()==true)
                            {
                                m_CheckNodeVisible=true;
                                _Invalidate();
                            }
                        }
                        catch{}
                        return true;
                    }
                case Keys.Home:
                    {
                        try
                        {
                            if (navigate_StartOfLine()==true)
                            {
                                m_CheckNodeVisible=true;
                                _Invalidate();
                            }
                        }
                        catch{}
                        return true;
                    }
				// Left and Right return true even when navigation fails, so a blocked cursor at
				// the document edge does not pass the arrow key to base processing.
				case Keys.Left:
				{
					if (m_Math.navigateLeft(true))
					{
						if (m_Application==enumApplication.MathML_NET_Control)
							m_CheckNodeVisible=true;
						_Invalidate();
					}
					return true;
				}
				// Unlike Left and Right, a failed Up breaks, so the key goes on to the later
				// switches and then to the base class.
				case Keys.Up:
				{
					if (m_Math.navigateUp())
					{
						m_CheckNodeVisible=true;
						_Invalidate();
						return true;
					}
					break;
				}
				case Keys.Right:
				{
					if (m_Math.navigateRight(true))
					{
						if (m_Application==enumApplication.MathML_NET_Control)
							m_CheckNodeVisible=true;
						_Invalidate();
					}
					return true;
				}
				case Keys.Down:
				{
					// A failed Down breaks so that, in MathML_NET_Control, the third switch can
					// append a new paragraph after the last block.
					if (m_Math.navigateDown())
					{
						m_CheckNodeVisible=true;
						_Invalidate();
						return true;
					}
					break;
				}
				// Delete always repaints, even if delete() changed nothing.
				case Keys.Delete:
				{
					delete();
					_Invalidate();
					return true;
				}
				// Shift+End and Shift+Home extend the selection to the line end or start only in
				// MathML_NET_Control; elsewhere they fall through.
				case Keys.Shift | Keys.End:
				{
					if (m_Application==enumApplication.MathML_NET_Control)
					{
						m_Math.MathML_SelectToEndOfLine();
						m_CheckNodeVisible=true;
						_Invalidate();
						return true;
					}
					break;
				}
				case Keys.Shift | Keys.Home:
				{
					if (m_Application==enumApplication.MathML_NET_Control)
					{
						m_Math.MathML_SelectToStartOfLine();
						m_CheckNodeVisible=true;
						_Invalidate();
						return true;
					}
					break;
				}
				// The horizontal Shift+arrow cases set m_CheckNodeVisible only in
				// MathML_NET_Control, while the vertical ones set it in every application.
				case Keys.Shift | Keys.Left:
				{
					m_Math.navigateShift(CMath.enum_cursor_direction.left);
					if (m_Application==enumApplication.MathML_NET_Control)
						m_CheckNodeVisible=true;
					_Invalidate();
					return true;
				}
				case Keys.Shift | Keys.Up:
				{
					m_Math.navigateShift(CMath.enum_cursor_direction.up);
					m_CheckNodeVisible=true;
					_Invalidate();
					return true;
				}
				case Keys.Shift | Keys.Right:
				{
					m_Math.navigateShift(CMath.enum_cursor_direction.right);
					if (m_Application==enumApplication.MathML_NET_Control)
						m_CheckNodeVisible=true;
					_Invalidate();
					return true;
				}
				case Keys.Shift | Keys.Down:
				{
					m_Math.navigateShift(CMath.enum_cursor_direction.down);
					m_CheckNodeVisible=true;
					_Invalidate();
					return true;
				}
				// Shift+Insert and Control+V share the paste path.
				case Keys.Shift | Keys.Insert:
				case Keys.Control | Keys.V:
				{
					paste();
					return true;
				}
				// Control+Space inserts an invisible-times element and always reports the key
				// handled.
				case Keys.Control | Keys.Space:
				{
					m_Math.insertInvisibleTimes();
					_Invalidate();
					return true;
				}
				// In MathML_NET_Control this case always returns, moving to the previous
				// first-level math node; it only repaints when that move succeeds.
				case Keys.Control | Keys.Left:
				{
					if (m_Application==enumApplication.MathML_NET_Control)
					{
						if (m_Math.navigate_Previous_Math_FirtLevelNode())
						{
                            m_CheckNodeVisible = true;
                            _Invalidate();
						}
						return true;
					}
					break;
				}
				// Control+Up returns here only when navigateUp succeeds; otherwise the third
				// switch tries block-wise upward navigation.
				case Keys.Control | Keys.Up:
				{
					if (m_Application==enumApplication.MathML_NET_Control && m_Math.navigateUp())
					{
						m_CheckNodeVisible=true;
						_Invalidate();
						return true;
					}
					break;
				}
				case Keys.Control | Keys.Right:
				{
					if (m_Application==enumApplication.MathML_NET_Control)
					{
						if (m_Math.navigate_Next_Math_FirtLevelNode())
						{
                            m_CheckNodeVisible = true;
                            _Invalidate();
						}
						return true;
					}
					break;
				}
				case Keys.Control | Keys.Down:
				{
					if (m_Application==enumApplication.MathML_NET_Control && m_Math.navigateDown())
					{
						m_CheckNodeVisible=true;
						_Invalidate();
						return true;
					}
					break;
				}
				case Keys.Control | Keys.Insert:
				case Keys.Control | Keys.C:
				{
					copy();
					return true;
				}
                // Select-all is bound only in MathML_NET_Control; exceptions are swallowed and the
                // key is still reported handled.
                case Keys.Control | Keys.A:
                {
					if (m_Application==enumApplication.MathML_NET_Control)
					{
						try
						{
							if (m_Math.MathML_SelectAll()==true)
							{
								m_CheckNodeVisible=true;
								_Invalidate();
							}
						}
						catch{}
						return true;
					}
					break;
                }
				// Greek mode is set through the GreekMode property. The reset check at the top has
				// already cleared the field for this key, because Control+G is not a plain letter.
				case Keys.Control | Keys.G:
				{
					if (DisableGreekModeKeyboardShortcut==false)
					{
						GreekMode=true;
						return true;
					}
					break;
				}
				case Keys.Control | Keys.Z:
				{
					Undo();
					return true;
				}
				case Keys.Control | Keys.Y:
				{
					Redo();
					return true;
				}
				// Control+Shift+Up and Control+Shift+Down extend the selection like Shift+Up and
				// Shift+Down, but only in MathML_NET_Control.
				case Keys.Control | Keys.Shift | Keys.Up:
				{
					if (m_Application==enumApplication.MathML_NET_Control)
					{
						m_Math.navigateShift(CMath.enum_cursor_direction.up);
						if (m_Application==enumApplication.MathML_NET_Control)
							m_CheckNodeVisible=true;
						_Invalidate();
						return true;
					}
					break;
				}
				case Keys.Control | Keys.Shift | Keys.Down:
				{
					if (m_Application==enumApplication.MathML_NET_Control)
					{
						m_Math.navigateShift(CMath.enum_cursor_direction.down);
						if (m_Application==enumApplication.MathML_NET_Control)
							m_CheckNodeVisible=true;
						_Invalidate();
						return true;
					}
					break;
				}
				// Control+Alt+Space inserts a very thin math space and repaints only if one was
				// inserted.
				case Keys.Control | Keys.Alt | Keys.Space:
				{
					if (m_Math.insertVeryThinMathSpace())
						_Invalidate();
					return true;	//avoid error sound
				}
				case Keys.Control | Keys.X:
				{
					cut();
					return true;	//avoid error sound
				}
			}
				
			#endregion


			// This last stage handles only MathML_NET_Control. It receives every key the earlier
			// stages did not return for, whether or not keyboard shortcuts are disabled.
			switch(m_Application)
			{
				#region // Wysiwym editor control inside page

				case enumApplication.MathML_NET_Control:
				{

					switch(keyData)
					{
						// Enter reaches this point only when Math_NL_NewLine returned false.
						// SciWriter_Return_Key reports through its ref argument whether numbering
						// changed. If it did, a numbering-and-reference update for the top frame
						// is queued; if not, only the render mode is set to topFrame. The key is
						// reported handled either way.
						case Keys.Enter:
						{
							Boolean bNumbering_Update=false;
							if (m_Math.SciWriter_Return_Key(ref bNumbering_Update))
							{
								m_CheckNodeVisible=true;
								if (bNumbering_Update)
								{
									m_Numbering_and_Reference_Update=new CNumbering_and_Reference_Update(enumRenderMode.topFrame,true);
									_Invalidate();
								}
								else
								{
									m_Math.CORE_RenderMode=enumRenderMode.topFrame;
									_Invalidate();
								}
							}
							return true;
						}
						case Keys.Down:
						{
							try
							{
								// The loop climbs from the selection to its level-2 ancestor, the
								// top-level block. If that block has no next sibling, a new "p"
								// paragraph is inserted after it, so Down at the last block
								// creates a new block. A null selection or parent throws, and the
								// empty catch swallows it.
								CNode theParagraphNode=null;
								theParagraphNode=m_Math.getSelectedNode();
								while (theParagraphNode.parentNode!=null && theParagraphNode.level>2)
									theParagraphNode=theParagraphNode.parentNode;
								if (theParagraphNode.level==2 && theParagraphNode.nextSibling==null)
								{
									m_Math.selectNode(theParagraphNode,true);
									m_Math.insertParagraph("p",true,true);
									m_CheckNodeVisible=true;
									_Invalidate();
								}
							}
							catch{}
							return true;
						}
						// F4 shows the MathML of the document.
						case Keys.F4:
						{
							ShowMathML();
							return true;
						}
						case Keys.F7:
						{
							// F7 flips the debug flag, and the repaint draws the view in its new
							// debug state.
							if (Debug.CDebug.bDebug==true)
								Debug.CDebug.bDebug=false;
							else
								Debug.CDebug.bDebug=true;
							_Invalidate();
							return true;	//avoid error sound
						}
						case Keys.Shift | Keys.Enter:
						{
							// A line break is inserted only outside math, and only when the
							// selected node's parent is a paragraph, caption or heading h1 to h6.
							// Shift+Enter is reported handled even when nothing was inserted.
							if (!bMath && theNode.parentNode!=null)
							{
								if (theNode.parentNode.mType.MathML_Type==enumType.h_p ||
									theNode.parentNode.mType.MathML_Type==enumType.h_caption ||
									theNode.parentNode.mType.MathML_Type==enumType.h_h1 ||
									theNode.parentNode.mType.MathML_Type==enumType.h_h2 ||
									theNode.parentNode.mType.MathML_Type==enumType.h_h3 ||
									theNode.parentNode.mType.MathML_Type==enumType.h_h4 ||
									theNode.parentNode.mType.MathML_Type==enumType.h_h5 ||
									theNode.parentNode.mType.MathML_Type==enumType.h_h6)
								{
									m_Math.insertNewLine();
									_Invalidate();
								}
							}
							return true;
						}
						case Keys.Control | Keys.Enter:
						{
							try
							{
								// Control+Enter falls through to base processing when
								// Math_NL_NewLine returns false or throws.
								if (m_Math.Math_NL_NewLine())
								{
									_Invalidate();
									return true;
								}
							}
							catch{}
							break;
						}
						case Keys.Control | Keys.Left:
						{
							try
							{
								if (m_Math.navigate_PreviousWord())
								{
									m_CheckNodeVisible=true;
									_Invalidate();
								}
							}
							catch{}
							return true;
						}
						// Reached when the second switch's navigateUp failed; it moves up block by
						// block.
						case Keys.Control | Keys.Up:
						{
							try
							{
								if (m_Math.navigateUp_Block())
								{
									m_CheckNodeVisible=true;
									_Invalidate();
								}
							}
							catch{}
							return true;
						}
						case Keys.Control | Keys.Right:
						{
							try
							{
								if (m_Math.navigate_NextWord())
								{
									m_CheckNodeVisible=true;
									_Invalidate();
								}
							}
							catch{}
							return true;
						}
						// Reached when the second switch's navigateDown failed; it moves down
						// block by block.
						case Keys.Control | Keys.Down:
						{
							try
							{
								if (m_Math.navigateDown_Block())
								{
									m_CheckNodeVisible=true;
									_Invalidate();
								}
							}
							catch{}
							return true;
						}
						// Control+1 to Control+6 insert headings h1 to h6 with false as the second
						// argument, while Alt+1 to Alt+6 further down pass true.
						case Keys.Control | Keys.D1:
						{
							insertSectionHeading("h1",false);
							return true;	//avoid error sound
						}
						case Keys.Control | Keys.D2:
						{
							insertSectionHeading("h2",false);
							return true;	//avoid error sound
						}
						case Keys.Control | Keys.D3:
						{
							insertSectionHeading("h3",false);
							return true;	//avoid error sound
						}
						case Keys.Control | Keys.D4:
						{
							insertSectionHeading("h4",false);
							return true;	//avoid error sound
						}
						case Keys.Control | Keys.D5:
						{
							insertSectionHeading("h5",false);
							return true;	//avoid error sound
						}
						case Keys.Control | Keys.D6:
						{
							insertSectionHeading("h6",false);
							return true;	//avoid error sound
						}
						// Control+D inserts a plain equation through the model, while Control+E
						// uses the control's numbered-equation command.
						case Keys.Control | Keys.D:
						{
							m_Math.insertEquation();
							_Invalidate();
							return true;
						}
						case Keys.Control | Keys.E:
						{
							insertNumberedEquation();
							return true;
						}
						// Outside math, Control+F raises the image-insert event for the host;
						// errors from event handlers are swallowed.
						case Keys.Control | Keys.F:
						{
							if (!m_Math.MathEnvironment)
							{
								try
								{
									Event_OnHTML_InsertImage(this, new Event_HTML_InsertImage_EventArgs());
								}
								catch{}
								return true;	//avoid error sound
							}
							break;
						}
						// Outside math, Control+H inserts an HTML link; errors are swallowed and
						// the key is still handled.
						case Keys.Control | Keys.H:
						{
							if (!m_Math.MathEnvironment)
							{
								try
								{
									_insertHTML_Link(false,false);
								}
								catch{}
								return true;
							}
							break;
						}
						// Outside math, Control+L inserts an unordered list.
						case Keys.Control | Keys.L:
						{
							if (!m_Math.MathEnvironment)
							{
								insertUnorderedList();
								return true;	//avoid error sound
							}
							break;
						}
						// Inline math is inserted whatever MathEnvironment says; a repaint happens
						// only if insertInlineMath succeeds.
						case Keys.Control | Keys.M:
						{
							if (m_Math.insertInlineMath())
								_Invalidate();
							return true;
						}
						// Outside math, Control+R inserts a cross reference.
						case Keys.Control | Keys.R:
						{
							if (!m_Math.MathEnvironment)
							{
								_insertCrossReference();
								return true;	//avoid error sound
							}
							break;
						}
						// Underline is bound only here, so it works in MathML_NET_Control even
						// when keyboard shortcuts are disabled.
						case Keys.Control | Keys.U:
						{
							setTextStyle(enum_textStyle.underline);
							return true;	//avoid error sound
						}
						// Control+F7 updates the table of contents and Control+F8 inserts one.
						case Keys.Control | Keys.F7:
						{
							TableOfContents_Update();
							return true;	//avoid error sound
						}
						case Keys.Control | Keys.F8:
						{
							TableOfContents_Insert();
							return true;	//avoid error sound
						}
						case Keys.Control | Keys.Shift | Keys.Left:
						{
							// The row node must exist and sit at level 2, a top-level block,
							// before navigation to it is tried; the key is reported handled either
							// way.
							if (m_Math!=null && m_Math.RowNode!=null && m_Math.RowNode.level==2 && m_Math.Navigate_to_RowNode())
							{
								_Invalidate();
							}
							return true;	//avoid error sound
						}
						case Keys.Control | Keys.Shift | Keys.Up:
						{
							try
							{
								if (m_Math.navigateShiftUp_Block())
								{
									m_CheckNodeVisible=true;
									_Invalidate();
								}
							}
							catch{}
							return true;
						}
						case Keys.Control | Keys.Shift | Keys.Down:
						{
							try
							{
								if (m_Math.navigateShiftDown_Block())
								{
									m_CheckNodeVisible=true;
									_Invalidate();
								}
							}
							catch{}
							return true;
						}
						// Control+Alt+U inserts an under-script, the counterpart of Control+Alt+O
						// in the shortcut block.
						case Keys.Control | Keys.Alt | Keys.U:
						{
							DoAction(Garlanix.Actions.enum_Action.Math_Insert_UnderScript, null);
							_Invalidate();
							return true;	//avoid error sound
						}
						// Alt+1 to Alt+6 call the same heading insertion as Control+1 to
						// Control+6, but with true as the second argument.
						case Keys.Alt | Keys.D1:
							insertSectionHeading("h1",true);
							return true;	//avoid error sound
						case Keys.Alt | Keys.D2:
							insertSectionHeading("h2",true);
							return true;	//avoid error sound
						case Keys.Alt | Keys.D3:
							insertSectionHeading("h3",true);
							return true;	//avoid error sound
						case Keys.Alt | Keys.D4:
							insertSectionHeading("h4",true);
							return true;	//avoid error sound
						case Keys.Alt | Keys.D5:
							insertSectionHeading("h5",true);
							return true;	//avoid error sound
						case Keys.Alt | Keys.D6:
							insertSectionHeading("h6",true);
							return true;	//avoid error sound
					}

					break;
				}

				#endregion

			}


			// Keys no stage returned for go to the base class, which keeps standard dialog-key
			// handling.
			return base.ProcessDialogKey(keyData);
		}

		#endregion
		
        protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
        {

            Boolean bNode;

            try
            {
                // When the left button is held, a move is a drag: either the theorem-split handle
                // moves, or the multi-selection grows.
                if (e.Button == System.Windows.Forms.MouseButtons.Left)
                {

                    #region // Theorem split

                    // Theorem-split dragging works in document coordinates (e.Y + m_OffsetY) and
                    // limits the handle to the range Min to Max. Inside the range, Pos follows the
                    // pointer and Bottom is recomputed from it. Past either end, Pos is set one
                    // pixel inside the range and then snapped to the Bottom that Theorem_GetArea
                    // returns. For example, with Min 100, Max 300, offset 50 and e.Y 20, the
                    // position 70 is below Min, so Pos becomes 101 and is then replaced by the
                    // area bottom for 101.
                    if (m_Application == enumApplication.MathML_NET_Control && m_TheoremSelection != null && m_TheoremSelection.Active)
                    {
                        if (e.Y + m_OffsetY >= m_TheoremSelection.Min && e.Y + m_OffsetY <= m_TheoremSelection.Max)
                        {
                            m_TheoremSelection.Pos = (e.Y + m_OffsetY);
                            m_TheoremSelection.Bottom = m_Math.Theorem_GetArea(m_TheoremSelection.Pos, m_TheoremSelection.Theorem);
                            _Invalidate();
                        }
                        else
                            if (e.Y + m_OffsetY < m_TheoremSelection.Min)
                            {
                                m_TheoremSelection.Pos = m_TheoremSelection.Min + 1;

                                m_TheoremSelection.Bottom = m_Math.Theorem_GetArea(m_TheoremSelection.Pos, m_TheoremSelection.Theorem);

                                m_TheoremSelection.Pos = m_TheoremSelection.Bottom;

                                _Invalidate();
                            }

                        if (e.Y + m_OffsetY > m_TheoremSelection.Max)
                        {
                            m_TheoremSelection.Pos = m_TheoremSelection.Max - 1;

                            m_TheoremSelection.Bottom = m_Math.Theorem_GetArea(m_TheoremSelection.Pos, m_TheoremSelection.Theorem);

                            m_TheoremSelection.Pos = m_TheoremSelection.Bottom;

                            _Invalidate();
                        }
                    }

                    #endregion

                    else
                        if (m_Math.MultiSelect==false)
                            m_Math.MultiSelect=true;
                        else
                        {
                            //update (point+offset2) == mouse down position = e.X,Y
                            bNode=m_Math.selectNode_MultiSelect(e.X+OffsetX-m_LeftMargin,e.Y+OffsetY-m_TopMargin);
                            // Without an active theorem split, the first left-button move only
                            // turns MultiSelect on, and later moves extend it to the pointer. The
                            // pointer is converted with e.X + OffsetX - m_LeftMargin, so e.X 120,
                            // OffsetX 0 and margin 20 select at document x 100.
                            if (bNode==true)
                            {
                                if (m_Application == enumApplication.MathML_NET_Control)
                                    m_CheckNodeVisible = true;
                                _Invalidate();
                            }
                        }
                }
                else
                    if (e.Button != System.Windows.Forms.MouseButtons.Right)
                    {
                        try
                        {

                            switch (m_Application)
                            {
                                #region // NET EDIT control inside page

                                case enumApplication.MathML_NET_Control:
                                    {
                                        if (m_Math == null)
                                            break;
                                        if (m_Math.RootNode == null)
                                            break;
                                        CTheoremButton oButton = null;
                                        oButton = m_Math.select_TheoremButton(e.X + OffsetX - m_LeftMargin, e.Y + OffsetY - m_TopMargin);
                                        if (oButton != null)
                                        {
                                            this.Cursor = Cursors.HSplit;
                                        }
                                        else
                                        {
                                            SelectResult oResult = null;
                                            oResult = new SelectResult();
                                            Point oPoint = new Point(e.X + OffsetX - m_LeftMargin, e.Y + OffsetY - m_TopMargin);
                                            CNode oNode = m_Math.RootNode.findNode(oPoint, oResult);

                                            Boolean bLink = false;

                                            if (oNode != null && oNode.styleAttributes != null && oNode.styleAttributes.link != null)
                                            {
                                                if (oNode.styleAttributes.link.LinkType == enum_LinkType.bibitem_link ||
                                                    oNode.styleAttributes.link.LinkType == enum_LinkType.footnote_link ||
                                                    oNode.styleAttributes.link.LinkType == enum_LinkType.document_link ||
                                                    oNode.styleAttributes.link.LinkType == enum_LinkType.equation_link ||
                                                    oNode.styleAttributes.link.LinkType == enum_LinkType.figure_link ||
                                                    oNode.styleAttributes.link.LinkType == enum_LinkType.section_link ||
                                                    oNode.styleAttributes.link.LinkType == enum_LinkType.table_link ||
                                                    oNode.styleAttributes.link.LinkType == enum_LinkType.theorem_link)
                                                {
                                                    bLink = true;
                                                }
                                            }

                                            // With no button or a non-right button held, only the
                                            // cursor shape changes. It becomes a split cursor over
                                            // a theorem button, a hand over a node whose link is a
                                            // bibitem, footnote, document, equation, figure,
                                            // section, table or theorem link, and the default
                                            // arrow otherwise.
                                            if (bLink)
                                                this.Cursor = Cursors.Hand;
                                            else
                                                this.Cursor = Cursors.Default;

                                        }
                                        break;
                                    }

                                #endregion

                                default:

                                    break;
                            }


                        }
                        catch { }

                    }
			}
			catch
			{

			}
		
			

			// The base handler is called after every path, including swallowed exceptions, so
			// MouseMove event subscribers still run.
			base.OnMouseMove(e);
		}


		/// <summary>
		/// A left click either extends a multi-selection, when Shift is the only modifier held, or
		/// selects at the click point and may follow a cross reference. Other buttons only focus
		/// the control and reach the base handler.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			// A click takes the keyboard, as a click into a UserControl does on Windows: Mono only
			// names the editor its container's ActiveControl, which leaves the focus where it was.
			Focus();

			// Failures in selection or hit testing are swallowed so that base.OnMouseDown still
			// runs.
			try
			{

				#region // Left mouse button

				if (e.Button == System.Windows.Forms.MouseButtons.Left)
				{

					#region // MathML Editor

					if (m_Math!=null)
					{

						#region // Select multiple blocks

						if (Control.ModifierKeys == Keys.Shift)
						{
							if (m_Math.MultiSelect==false)
								m_Math.MultiSelect=true;

							//update (point+offset2) == mouse down position = e.X,Y
							Boolean bNode=m_Math.selectNode_MultiSelect(e.X+OffsetX-m_LeftMargin,e.Y+OffsetY-m_TopMargin);
							// Control.ModifierKeys == Keys.Shift matches only Shift alone, so
							// Control+Shift+click takes the plain-click path; the selection is
							// extended to the click point in document coordinates.
							if (bNode==true)
							{

								_Invalidate();
							}

						}

						#endregion

						else
						{

							#region // select mouse down position: cross reference

							try
							{
								// Select_At_Cursor_Position receives the raw control coordinates,
								// and only a successful selection in MathML_NET_Control goes on to
								// the cross-reference check.
								if (Select_At_Cursor_Position(e.X,e.Y )==true && m_Application == enumApplication.MathML_NET_Control)
								{
									CNode theNode=null;
									theNode=m_Math.getSelectedNode();

                                    // A reference node counts as clicked only when the click lies
                                    // inside its layout box, edges included. For example, with
                                    // layout x 50 and w 30, document x from 50 to 80 is accepted.
                                    // An exception here, such as from a missing selection, is
                                    // swallowed by the surrounding catch.
                                    if (theNode.isRef())
                                    {
                                        int nXpos = 0;
                                        int nYpos = 0;
                                        nXpos = e.X + OffsetX - m_LeftMargin;	//offsets are applied: screen position => document position
                                        nYpos = e.Y + OffsetY - m_TopMargin;
                                        if ((nXpos >= theNode.layout.x())
                                            && (nXpos <= (theNode.layout.x() + theNode.layout.w()))
                                            && (nYpos >= theNode.layout.y())
                                            && (nYpos <= theNode.layout.y() + theNode.layout.h()))
                                        {
                                            Cross_Reference_Node_Clicked();
                                        }

                                    }
                                }
							}
							catch{}

							#endregion

						}
					}

					#endregion

				}

				#endregion

			}
			catch
			{}

			// The base handler always runs last, so MouseDown subscribers see the event after the
			// editor has updated its selection.
			base.OnMouseDown(e);
		}

        #endregion



    }

}
