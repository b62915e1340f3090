using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Garlanix.ToolbarLib;
using System.Reflection;
using System.ComponentModel;
using System.Drawing;


namespace MathMLControl
{
	public partial class MathMLControl : UserControl
	{
		#region MC_EnableStretchyBrackets Property (public)
		/// <summary>
		/// <p>MC_EnableStretchyBrackets Property (public)</p>
		/// <p>Default: True</p>
		/// <p>If true, bracket operator entities (brackets, parentheses, braces, ...) are inserted
		/// with the attribute "stretchy" set to true.</p>
		/// </summary>
		/// <example>Using C#, Java, Visual Basic:<code>MathMLEditor1.MC_EnableStretchyBrackets = true;</code></example>
		/// <example>Using JavaScript:<code>MathMLEditor1.MC_EnableStretchyBrackets = true;</code></example>
		[CategoryAttribute("Appearance")]
		[DescriptionAttribute("If set to true the following operator entities (brackets, parentheses, braces, ...) will be inserted with attribute \"stretchy\" set to true:\nlpar   , \"(\", (left parentheses)\nrpar   , \")\", (right parentheses)\nlbrace , \"{\", (left brace)\nrbrace , \"}\", (right brace)\nlbrack , \"[\", (left bracket)\nrbrack , \"]\", (right bracket)\nvbar   , \"|\", (vertical bar)\nVbar   , \"||\", (double vertical bar)\nlangle , \"<\", (left angle)\nrangle , \">\", (right angle)\nlfloor\nrfloor\nlceil\nrceil\n")]
		public bool MC_EnableStretchyBrackets
		{
			// The reflected getters in this file share one pattern. The editor's property of the
			// same name is read by reflection. The local default is returned when the editor type
			// is not yet known, when the property or its public getter is missing, when it returns
			// null, or when anything throws. Callers cannot tell a real value from the default.
			get
			{
				bool ret = true;
				try
				{
					if (m_MyControlType != null)
					{
						PropertyInfo pi = m_MyControlType.GetProperty("MC_EnableStretchyBrackets");
						if (pi != null)
						{
							MethodInfo mi = pi.GetGetMethod();
							if (mi != null)
							{
								object o = mi.Invoke(m_MyControl, null);
								if (o != null)
								{
									ret = (bool)o;
								}
							}
						}
					}
				}
				catch { }

				return ret;
			}
			// Nothing is stored in this wrapper. When m_MyControlType is null, or the editor
			// exposes no public setter for the property, the assignment is dropped and the getter
			// keeps answering with its default. Exceptions thrown by the editor's setter are
			// swallowed.
			set
			{
				bool bData = true;
				bData = (bool)value;

				try
				{
					if (m_MyControlType != null)
					{
						Type t = Type.GetType("System.Boolean");
						PropertyInfo pi = m_MyControlType.GetProperty("MC_EnableStretchyBrackets");
						if (pi != null)
						{
							MethodInfo mi = pi.GetSetMethod();
							if (mi != null)
							{
								object[] _ob = { bData };
								mi.Invoke(m_MyControl, _ob);
							}
						}
					}
				}
				catch { }

			}
		}
		#endregion
		#region MC_EnableInsertClosingBrackets Property (public)
		/// <summary>
		/// <p>MC_EnableInsertClosingBrackets Property (public)</p>
		/// <p>Default: True</p>
		/// <p>If true, typing a left bracket (parentheses, or brace)
		/// will insert a pair of brackets (parentheses, or braces) by adding the appropriate closing bracket (parentheses, or brace) automatically.
		/// Typing: "(" -> Inserts " ( ) "
		/// Typing: "{" -> Inserts " { } "
		/// Typing: "[" -> Inserts " [ ] "</p>
		/// </summary>
		/// <example>Using C#, Java, Visual Basic:<code>MathMLEditor1.MC_EnableInsertClosingBrackets = true;</code></example>
		/// <example>Using JavaScript:<code>MathMLEditor1.MC_EnableInsertClosingBrackets = true;</code></example>
		[CategoryAttribute("Appearance")]
		[DescriptionAttribute("If set to true, typing a left bracket (parentheses, or brace)\nwill insert a pair of brackets (parentheses, or braces) by adding the appropriate closing bracket (parentheses, or brace) automatically.\nTyping: \"(\" -> Inserts \" ( ) \"\nTyping: \"{\" -> Inserts \" { } \"\nTyping: \"[\" -> Inserts \" [ ] \"")]
		public bool MC_EnableInsertClosingBrackets
		{
			get
			{
				bool ret = true;
				try
				{
					if (m_MyControlType != null)
					{
						PropertyInfo pi = m_MyControlType.GetProperty("MC_EnableInsertClosingBrackets");
						if (pi != null)
						{
							MethodInfo mi = pi.GetGetMethod();
							if (mi != null)
							{
								object o = mi.Invoke(m_MyControl, null);
								if (o != null)
								{
									ret = (bool)o;
								}
							}
						}
					}
				}
				catch { }

				return ret;
			}
			set
			{
				bool bData = true;
				bData = (bool)value;

				try
				{
					if (m_MyControlType != null)
					{
						Type t = Type.GetType("System.Boolean");
						PropertyInfo pi = m_MyControlType.GetProperty("MC_EnableInsertClosingBrackets");
						if (pi != null)
						{
							MethodInfo mi = pi.GetSetMethod();
							if (mi != null)
							{
								object[] _ob = { bData };
								mi.Invoke(m_MyControl, _ob);
							}
						}
					}
				}
				catch { }

			}
		}
		#endregion
		#region MC_UseDefaultContextMenu Property (public)
		/// <summary>
		/// <p>Use Default Context Menu</p>
		/// <p>Default: True</p>
		/// </summary>
		/// <example>Using C#, Java, Visual Basic:<code>MathMLEditor1.MC_UseDefaultContextMenu = true;</code></example>
		/// <example>Using JavaScript:<code>MathMLEditor1.MC_UseDefaultContextMenu = true;</code></example>
		[CategoryAttribute("Appearance")]
		[DescriptionAttribute("If set to true the Default Context Menu will be used")]
		public bool MC_UseDefaultContextMenu
		{
			get
			{
				bool ret = true;
				try
				{
					if (m_MyControlType != null)
					{
						PropertyInfo pi = m_MyControlType.GetProperty("MC_UseDefaultContextMenu");
						if (pi != null)
						{
							MethodInfo mi = pi.GetGetMethod();
							if (mi != null)
							{
								object o = mi.Invoke(m_MyControl, null);
								if (o != null)
								{
									ret = (bool)o;
								}
							}
						}
					}
				}
				catch { }

				return ret;
			}
			set
			{
				bool bData = true;
				bData = (bool)value;

				try
				{
					if (m_MyControlType != null)
					{
						Type t = Type.GetType("System.Boolean");
						PropertyInfo pi = m_MyControlType.GetProperty("MC_UseDefaultContextMenu");
						if (pi != null)
						{
							MethodInfo mi = pi.GetSetMethod();
							if (mi != null)
							{
								object[] _ob = { bData };
								mi.Invoke(m_MyControl, _ob);
							}
						}
					}
				}
				catch { }
			}
		}
		#endregion
		#region MC_FontSize Property (public)
		/// <summary>
		/// <p>MC_FontSize Property (public)</p>
		/// <p>Defines the Font Size</p>
		/// <p>Default: 12</p>
		/// </summary>
		/// <example>Using C#, Java, Visual Basic:<code>MathMLEditor1.MC_FontSize = 12;</code></example>
		/// <example>Using JavaScript:<code>MathMLEditor1.MC_FontSize = 12;</code></example>
		[CategoryAttribute("Appearance")]
		[DescriptionAttribute("Defines the font size")]
		public float MC_FontSize
		{
			get
			{
				// 12 is the fallback whenever the editor cannot be read.
				float ret = 12;
				try
				{
					if (m_MyControlType != null)
					{
						PropertyInfo pi = m_MyControlType.GetProperty("MC_FontSize");
						if (pi != null)
						{
							MethodInfo mi = pi.GetGetMethod();
							if (mi != null)
							{
								object o = mi.Invoke(m_MyControl, null);
								if (o != null)
								{
									// Unboxing needs the editor to return exactly a float. Any
									// other numeric type throws, the exception is swallowed, and
									// 12 is returned.
									ret = (float)o;
								}
							}
						}
					}
				}
				catch { }

				return ret;
			}
			set
			{
				float fontSize = 12;
				fontSize = (float)value;

				try
				{
					if (m_MyControlType != null)
					{
						Type t = Type.GetType("System.Single");
						PropertyInfo pi = m_MyControlType.GetProperty("MC_FontSize");
						if (pi != null)
						{
							MethodInfo mi = pi.GetSetMethod();
							if (mi != null)
							{
								object[] _ob = { fontSize };
								mi.Invoke(m_MyControl , _ob);
							}
						}
					}
				}
				catch { }
			}
		}
		#endregion

		#region MC_UnsavedChanges Property (public)
		/// <summary>
		/// <p>MC_UnsavedChanges Property (public)</p>
		/// <p>Sets, or Returns whether a document has unsaved changes.</p>
		/// </summary>
		/// <example>Using C#, Java, Visual Basic:<code>MathMLEditor1.MC_UnsavedChanges = false;</code></example>
		/// <example>Using JavaScript:<code>MathMLEditor1.MC_UnsavedChanges = false;</code></example>
		[CategoryAttribute("Appearance")]
		public bool MC_UnsavedChanges
		{
			get
			{
				// false is the fallback whenever the editor cannot be read.
				bool ret = false;
				try
				{
					if (m_MyControlType != null)
					{
						PropertyInfo pi = m_MyControlType.GetProperty("MC_UnsavedChanges");
						if (pi != null)
						{
							MethodInfo mi = pi.GetGetMethod();
							if (mi != null)
							{
								object o = mi.Invoke(m_MyControl, null);
								if (o != null)
								{
									ret = (bool)o;
								}
							}
						}
					}
				}
				catch { }

				return ret;
			}
			set
			{
				bool bData = false;
				bData = (bool)value;

				try
				{
					if (m_MyControlType != null)
					{
						Type t = Type.GetType("System.Boolean");
						PropertyInfo pi = m_MyControlType.GetProperty("MC_UnsavedChanges");
						if (pi != null)
						{
							MethodInfo mi = pi.GetSetMethod();
							if (mi != null)
							{
								object[] _ob = { bData };
								mi.Invoke(m_MyControl, _ob);
							}
						}
					}
				}
				catch { }
			}
		}
		#endregion
		#region MC_Enable_BuiltIn_SaveChangesDialog Property (public)
		/// <summary>
		/// <p>MC_Enable_BuiltIn_SaveChangesDialog Property (public)</p>
		/// <p>Default: True</p> 
		/// <p>If set to true MathML .NET Control will show a "Save Changes" dialog if a document has any unsaved changes.</p>
		/// <p>Setting this property to false should be done with caution. If you set this property to false it is recommanded to use the "MC_UnsavedChanges" property to handle unsaved changes by your application.</p>
		/// </summary>
		/// <example>Using C#, Java, Visual Basic:<code>MathMLEditor1.MC_Enable_BuiltIn_SaveChangesDialog = true;</code></example>
		/// <example>Using JavaScript:<code>MathMLEditor1.MC_Enable_BuiltIn_SaveChangesDialog = true;</code></example>
		[DescriptionAttribute("If set to true MathML .NET Control will show a \"Save Changes\" dialog if a document has any unsaved changes. Setting this property to false should be done with caution. If you set this property to false it is recommanded to use the \"MC_UnsavedChanges\" property to handle unsaved changes by your application.")]
		[CategoryAttribute("Appearance")]
		public bool MC_Enable_BuiltIn_SaveChangesDialog
		{
			get
			{
				// The fallback here is false, and false is also what is returned when the editor
				// is unavailable.
				bool ret = false;
				try
				{
					if (m_MyControlType != null)
					{
						PropertyInfo pi = m_MyControlType.GetProperty("MC_Enable_BuiltIn_SaveChangesDialog");
						if (pi != null)
						{
							MethodInfo mi = pi.GetGetMethod();
							if (mi != null)
							{
								object o = mi.Invoke(m_MyControl, null);
								if (o != null)
								{
									ret = (bool)o;
								}
							}
						}
					}
				}
				catch { }

				return ret;
			}
			set
			{
				bool bData = false;
				bData = (bool)value;

				try
				{
					if (m_MyControlType != null)
					{
						Type t = Type.GetType("System.Boolean");
						PropertyInfo pi = m_MyControlType.GetProperty("MC_Enable_BuiltIn_SaveChangesDialog");
						if (pi != null)
						{
							MethodInfo mi = pi.GetSetMethod();
							if (mi != null)
							{
								object[] _ob = { bData };
								mi.Invoke(m_MyControl, _ob);
							}
						}
					}
				}
				catch { }
			}
		}
		#endregion
		#region MC_Toolbar Property (public)
		/// <summary>
		/// Toolbar Configuration
		/// enum_Toolbar.none - The ToolBar will be hidden.
		/// enum_Toolbar.compact - Compact Version (Math Templates, Brackets, MathML Templates, Matrices, Relations)
		/// enum_Toolbar.complete - Complete Version (All ToolBars)
		/// </summary>
		/// <example>Using C#, Java, Visual Basic:<code>MathMLEditor1.MC_Toolbar = enum_Toolbar.complete;</code></example>
		/// <example>Using JavaScript:<code>MathMLEditor1.MC_Toolbar = 2;</code></example>
		[DescriptionAttribute("Toolbar Configuration")]
		[CategoryAttribute("Appearance")]
		public enum_Toolbar MC_Toolbar
		{
			get
			{
				// Returns the last requested mode, even if no toolbar has been built for it yet.
				return m_ToolbarState;
			}
			set
			{
				// Assigning the mode that is already set does nothing, not even a resize.
				if (value != m_ToolbarState)
				{
					m_ToolbarState = (enum_Toolbar)value;
					// Stays false for enum_Toolbar.none, so choosing none skips both blocks below
					// and only _Resize runs.
					bool contLoaded = false;
					if (m_ToolbarState != enum_Toolbar.none)
						contLoaded = CreateToolbar();
					// Layout is resumed only for a toolbar that CreateToolbar has just built, and
					// only once loading has completed. Before that, the mode is merely recorded in
					// m_ToolbarState.
					if (contLoaded && m_LoadComplete && m_ToolbarState != enum_Toolbar.none && m_ToolbarControl != null)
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
						catch { }
						try { this.ResumeLayout(false); }
						catch { }

					}
					// This branch runs only when the toolbar already existed (CreateToolbar
					// returned false). The new mode is applied by toggling DesignTimeVisible on
					// the existing bars instead of building them again.
					if (m_ToolbarState != enum_Toolbar.none && !contLoaded && m_LoadComplete)
					{
						// StopUpdate stays true while visibility is toggled bar by bar, and is
						// cleared before DoLayout. The layout is then computed once for the final
						// set of bars rather than after each single change.
						m_ToolbarControl.StopUpdate = true;

						try
						{
							// All bars are made visible first, and the current mode's exceptions
							// are hidden afterwards. This way, switching from compact or web to a
							// fuller layout brings back bars that an earlier mode had hidden.
							// Reversing the two switches would leave them hidden.
							switch (m_ToolbarState)
							{
								case enum_Toolbar.compact:
								case enum_Toolbar.complete:
								case enum_Toolbar.web:
									for (int i = 0; i < m_ToolbarControl.ToolBars.Count; i++)
									{
										m_ToolbarControl.ToolBars[i].DesignTimeVisible = true;
									}
									break;
							}

							switch (m_ToolbarState)
							{
								case enum_Toolbar.compact:
									TB_DoubleStruck.DesignTimeVisible = false;
									TB_GreekUpper.DesignTimeVisible = false;
									TB_GreekLower.DesignTimeVisible = false;
									TB_StretchyArrows.DesignTimeVisible = false;
									break;

								case enum_Toolbar.web:
									TB_File.DesignTimeVisible = false;
									TB_DoubleStruck.DesignTimeVisible = false;

									break;

							}
						}
						catch { }

						m_ToolbarControl.StopUpdate = false;
						// Each bar sizes itself before the container places it: a bar shown here
						// for the first time was loaded under StopUpdate and was never laid out.
						for (int i = 0; i < m_ToolbarControl.ToolBars.Count; i++)
							m_ToolbarControl.ToolBars[i].DoLayout(false);
						try { m_ToolbarControl.DoLayout(); }
						catch { }
					}

					// Runs after every change of mode, including a change to none and changes made
					// before loading has completed.
					_Resize();
				}
			}
		}
		#endregion
		#region MC_ToolbarLayout_Designtime Property (public)
		/// <summary>
		/// Toolbar Layout Designtime
		/// </summary>
		[BrowsableAttribute(false)]
		public string MC_ToolbarLayout_Designtime
		{
			get
			{
				// The string is only stored here; nothing in this file applies it to the toolbar.
				return m_ToolbarConfig;
			}
			set
			{
				m_ToolbarConfig = value;
			}
		}
		#endregion
		#region MC_BackgroundColor Property (public)
		/// <summary>
		/// <p>Sets the background color of the "ToolBar" and "InfoBox" (this property has no effect on the background color of the editor control itself).</p>
		/// <p>Default: White</p>
		/// </summary>
		/// <example>Using C#, Java, Visual Basic:<code>MathMLEditor1.MC_BackgroundColor = System.Drawing.Color.White;</code></example>
		/// <example>Using JavaScript:<code>MathMLEditor1.MC_BackgroundColor = System.Drawing.Color.White;</code></example>
		[DescriptionAttribute("Sets the background color of the \"ToolBar\" and \"InfoBox\" (this property has no effect on the background color of the editor control itself).")]
		[CategoryAttribute("Appearance")]
		public Color MC_BackgroundColor
		{
			get
			{
				return m_BackgroundColor;
			}
			set
			{
				Color tColor = System.Drawing.SystemColors.Control;
				tColor = (Color)value;
				m_BackgroundColor = tColor;
				// The control's own BackColor is changed as well as the colours of the info box
				// and toolbar.
				this.BackColor = tColor;
				try
				{
					if (m_InfoBox != null)
					{
						m_InfoBox.BackColor = tColor;
						// Repainting waits until loading has completed; before that, only the
						// colour is assigned.
						if (m_LoadComplete)
							m_InfoBox.Invalidate();
					}
				}
				catch { }
				try
				{
					if (m_ToolbarControl != null)
					{
						m_ToolbarControl.BackColor = m_BackgroundColor;
						// Both the toolbar control and its renderer receive the colour.
						m_ToolbarControl.Renderer.BackColor = m_BackgroundColor;
						if (m_LoadComplete)
						{
							try
							{
								m_ToolbarControl.Invalidate();
								// Each visible toolbar, and each visible button on it, is
								// invalidated so it repaints with the renderer's new colour. Bars
								// and buttons that are not visible are skipped.
								for (int i = 0; i < m_ToolbarControl.ToolBars.Count; i++)
								{
									if (m_ToolbarControl.ToolBars[i].InnerVisible)
									{
										m_ToolbarControl.ToolBars[i].Invalidate();
										for (int j = 0; j < m_ToolbarControl.ToolBars[i].Buttons.Count; j++)
										{
											if (m_ToolbarControl.ToolBars[i].Buttons[j].InnerVisible)
											{
												m_ToolbarControl.ToolBars[i].Buttons[j].Invalidate();
											}
										}
									}
								}
							}
							catch { }
						}
					}
				}
				catch { }
			}
		}
		#endregion
		#region MC_EntityHandling_File Property (public)
		/// <summary>
		/// Entity Handling when content is saved to file
		/// enum_EntityHandling.EntityNames - Saving Entities as Entity-Names (eg. "&Aacute;")
		/// enum_EntityHandling.NumericEntities - Saving Entities as Numeric-Entities (eg. "&200;")
		/// </summary>
		/// <example>Using C#, Java, Visual Basic:<code>MathMLEditor1.MC_EntityHandling_File = enum_EntityHandling.EntityNames;</code></example>
		/// <example>Using JavaScript:<code>MathMLEditor1.MC_EntityHandling_File = enum_EntityHandling.EntityNames;</code></example>
		[DescriptionAttribute("Entity handling when content is saved to file")]
		[CategoryAttribute("MathML .NET Control Configuration")]
		public enum_EntityHandling MC_EntityHandling_File
		{
			get
			{
				enum_EntityHandling ret = enum_EntityHandling.EntityNames;
				try
				{
					if (m_MyControlType != null)
					{
						PropertyInfo pi = m_MyControlType.GetProperty("MC_EntityHandling_File");
						if (pi != null)
						{
							MethodInfo mi = pi.GetGetMethod();
							if (mi != null)
							{
								object o = mi.Invoke(m_MyControl, null);
								if (o != null)
								{
									// The editor exchanges this setting as an int: 0 maps to
									// EntityNames and 1 maps to NumericEntities. Any other number,
									// or a failed cast, yields EntityNames.
									int it = 0;
									it = (int)o;
									if (it == 0)
									{
										ret = enum_EntityHandling.EntityNames;
									}
									else if (it == 1)
									{
										ret = enum_EntityHandling.NumericEntities;
									}
								}
							}
						}
					}
				}
				catch
				{
					ret = enum_EntityHandling.EntityNames;
				}
				return ret;
			}
			set
			{
				enum_EntityHandling iData = enum_EntityHandling.EntityNames;
				iData = (enum_EntityHandling)value;

				try
				{
					if (m_MyControlType != null)
					{
						Type t = Type.GetType("System.Int32");
						PropertyInfo pi = m_MyControlType.GetProperty("MC_EntityHandling_File");
						if (pi != null)
						{
							MethodInfo mi = pi.GetSetMethod();
							if (mi != null)
							{
								// The slot starts as 0, so an enum value other than the two known
								// ones is sent as 0, the same as EntityNames.
								object[] _ob ={ 0 };
								if (iData == enum_EntityHandling.EntityNames)
									_ob[0] = 0;
								else if (iData == enum_EntityHandling.NumericEntities)
									_ob[0] = 1;
								mi.Invoke(m_MyControl, _ob);
							}
						}
					}
				}
				catch { }
			}
		}
		#endregion
		#region MC_EntityHandling_Clipboard Property (public)
		/// <summary>
		/// Entity Handling when content is copied to the clipboard
		/// enum_EntityHandling.EntityNames - Saving Entities as Entity-Names (eg. "&Aacute;")
		/// enum_EntityHandling.NumericEntities - Saving Entities as Numeric-Entities (eg. "&200;")
		/// </summary>
		/// <example>Using C#, Java, Visual Basic:<code>MathMLEditor1.MC_EntityHandling_Clipboard = enum_EntityHandling.EntityNames;</code></example>
		/// <example>Using JavaScript:<code>MathMLEditor1.MC_EntityHandling_Clipboard = enum_EntityHandling.EntityNames;</code></example>
		[CategoryAttribute("MathML .NET Control Configuration")]
		[DescriptionAttribute("Entity handling when content is copied to the clipboard")]
		public enum_EntityHandling MC_EntityHandling_Clipboard
		{
			get
			{
				enum_EntityHandling ret = enum_EntityHandling.EntityNames;
				try
				{
					if (m_MyControlType != null)
					{
						PropertyInfo pi = m_MyControlType.GetProperty("MC_EntityHandling_Clipboard");
						if (pi != null)
						{
							MethodInfo mi = pi.GetGetMethod();
							if (mi != null)
							{
								object o = mi.Invoke(m_MyControl, null);
								if (o != null)
								{
									// Same int mapping as for files: 0 is EntityNames, 1 is
									// NumericEntities, and anything else falls back to
									// EntityNames.
									int it = 0;
									it = (int)o;
									if (it == 0)
									{
										ret = enum_EntityHandling.EntityNames;
									}
									else if (it == 1)
									{
										ret = enum_EntityHandling.NumericEntities;
									}
								}
							}
						}
					}
				}
				catch
				{
					ret = enum_EntityHandling.EntityNames;
				}
				return ret;
			}
			set
			{
				enum_EntityHandling iData = enum_EntityHandling.EntityNames;
				iData = (enum_EntityHandling)value;

				try
				{
					if (m_MyControlType != null)
					{
						Type t = Type.GetType("System.Int32");
						PropertyInfo pi = m_MyControlType.GetProperty("MC_EntityHandling_Clipboard");
						if (pi != null)
						{
							MethodInfo mi = pi.GetSetMethod();
							if (mi != null)
							{
								// As for files, an unknown enum value is sent as 0.
								object[] _ob ={ 0 };
								if (iData == enum_EntityHandling.EntityNames)
									_ob[0] = 0;
								else if (iData == enum_EntityHandling.NumericEntities)
									_ob[0] = 1;
								mi.Invoke(m_MyControl, _ob);
							}
						}
					}
				}
				catch { }
			}
		}
		#endregion
		#region MC_ShowInfoBox Property (public)
		/// <summary>
		/// Shows a InfoBox on the bottom of the control
		/// True/False
		/// </summary>
		/// <example>Using C#, Java, Visual Basic:<code>MathMLEditor1.MC_ShowInfoBox = false;</code></example>
		/// <example>Using JavaScript:<code>MathMLEditor1.MC_ShowInfoBox = false;</code></example>
		[DescriptionAttribute("Shows a InfoBox on the bottom of the control")]
		[CategoryAttribute("Appearance")]
		public bool MC_ShowInfoBox
		{
			get
			{
				return m_ShowInfobox;
			}
			set
			{
				bool tRef = false;
				tRef = (bool)value;
				// Assigning the value that is already set is ignored.
				if (tRef != m_ShowInfobox)
				{
					m_ShowInfobox = tRef;
					// Before loading has completed, only the flag is stored; the info box is
					// neither created nor shown.
					if (m_LoadComplete)
					{
						try
						{
							if (m_ShowInfobox)
							{
								// The info box is created on its first show only. Hiding it keeps
								// the instance for later use.
								if (m_InfoBox == null)
								{
									CreateInfoBox();
									m_InfoBox.Visible = true;
									_Resize();
								}
								else if (!m_InfoBox.Visible)
								{
									m_InfoBox.Visible = true;
									_Resize();
								}
							}
							else
							{
								if (m_InfoBox != null)
								{
									if (m_InfoBox.Visible)
									{
										m_InfoBox.Visible = false;
										// _Resize runs only when the visibility actually changes.
										_Resize();
									}
								}
							}
						}
						catch { }
					}
				}
			}
		}
		#endregion
		#region MC_FileName Property (public)
		/// <summary>
		/// <p>Filename</p>
		/// <p>Return the filename as a string</p>
		/// </summary>
		/// <example>Using C#, Java, Visual Basic:<code>string str = MathMLEditor1.MC_FileName;</code></example>
		/// <example>Using JavaScript:<code>var str = MathMLEditor1.MC_FileName;</code></example>
		[DescriptionAttribute("FileName Property (Readonly")]
		[BrowsableAttribute(false)]
		public string MC_FileName
		{
			get
			{
				// An empty string is returned when the editor is unavailable or reports null.
				string ret = "";
				try
				{
					if (m_MyControlType != null)
					{
						PropertyInfo pi = m_MyControlType.GetProperty("MC_FileName");
						if (pi != null)
						{
							MethodInfo mi = pi.GetGetMethod();
							if (mi != null)
							{
								object o = mi.Invoke(m_MyControl, null);
								if (o != null)
								{
									ret = (string)o;
								}
							}
						}
					}
				}
				catch { }

				return ret;
			}
		}
		#endregion

		#region BackColor Property (public)
		/// <summary>
		/// Hide Backcolor Property
		/// </summary>
		[BrowsableAttribute(false)]
		public override System.Drawing.Color BackColor
		{
			get
			{
				// This override exists only to carry Browsable(false), which hides the property
				// from the designer. Reads and writes go straight to the base control.
				return base.BackColor;
			}
			set
			{
				base.BackColor = value;
			}
		}
		#endregion
		#region BackgroundImage Property (public)
		/// <summary>
		/// Hide BackgroundImage Property
		/// </summary>
		[BrowsableAttribute(false)]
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
		#endregion
		#region ForeColor Property (public)
		/// <summary>
		/// Hide Forecolor Property
		/// </summary>
		[BrowsableAttribute(false)]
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
		#endregion
		#region Font Property (public)
		/// <summary>
		/// Hide Font Property (Set Font)
		/// </summary>
		[BrowsableAttribute(false)]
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
		#endregion
		#region AutoScrollMargin Property (public)
		/// <summary>
		/// Hide AutoScrollMargin Property
		/// </summary>
		[CategoryAttribute("Layout")]
		[BrowsableAttribute(false)]
		public System.Drawing.Size AutoScrollMargin
		{
			get
			{
				// Declared without override, so this member hides the base one. Code that holds
				// the control as a UserControl reaches the base property directly; the result is
				// the same either way.
				return base.AutoScrollMargin;
			}
			set
			{
				base.AutoScrollMargin = value;
			}
		}
		#endregion
		#region AutoScrollMinSize Property (public)
		/// <summary>
		/// Hide AutoScrollMinSize Property
		/// </summary>
		[CategoryAttribute("Layout")]
		[BrowsableAttribute(false)]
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
		#endregion
		#region AutoScroll Property (public)
		/// <summary>
		/// Hide AutoScroll Property
		/// </summary>
		[BrowsableAttribute(false)]
		[CategoryAttribute("Layout")]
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
		#endregion
		#region ImeMode Property (public)

		/// <summary>
		/// Hide ImeMode Property
		/// </summary>
		[BrowsableAttribute(false)]
		public new System.Windows.Forms.ImeMode ImeMode
		{
			get
			{
				// Declared with new, so this member hides the base one. Reads and writes still go
				// to the base property.
				return base.ImeMode;
			}
			set
			{
				base.ImeMode = value;
			}
		}
		#endregion
		#region Cursor Property (public)

		/// <summary>
		/// Hide Cursor Property
		/// </summary>
		[BrowsableAttribute(false)]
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
		#endregion
		#region AllowDrop Property (public)
		/// <summary>
		/// Hide AllowDrop Property
		/// </summary>
		[BrowsableAttribute(false)]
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
		#endregion
		#region RightToLeft Property (public)
		/// <summary>
		/// Hide RightToLeft Property
		/// </summary>
		[BrowsableAttribute(false)]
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
		#endregion

		#region MC_ToolBarRuntimeLayout_Load()
		/// <summary>
		/// Load toolbar layout
		/// </summary>
		/// <example>Using C#: 
		/// <code>axMathMLEditor1.MC_ToolBarRuntimeLayout_Load(toolbarstr);</code>
		/// </example>
		/// <example>Using JavaScript: 
		/// <code>axMathMLEditor1.MC_ToolBarRuntimeLayout_Load(toolbarstr);</code>
		/// </example>
		public void MC_ToolBarRuntimeLayout_Load(string sXml)
		{
			// Any failure while applying the layout string is swallowed and not reported to the
			// caller.
			try { Load_ToolbarConfig_From_RuntimeLayout(sXml); }
			catch { }
		}
		#endregion
		#region MC_ToolBarRuntimeLayout_Save()
		/// <summary>
		/// Save toolbar layout
		/// </summary>
		/// <example>Using C#:
		/// <code>string toolbarstr = axMathMLEditor1.MC_ToolBarRuntimeLayout_Save();</code>
		/// </example>
		/// <example>Using JavaScript:
		/// <code>var toolbarstr = axMathMLEditor1.MC_ToolBarRuntimeLayout_Save();</code>
		/// </example>
		public string MC_ToolBarRuntimeLayout_Save()
		{
			string ret = "";
			// An empty string is returned when the layout cannot be produced.
			try { ret = Save_ToolbarConfig_To_RuntimeLayout(); }
			catch { }

			return ret;
		}
		#endregion
		#region MC_dialog_Dictionary_SaveSettings()
		/// <summary>
		/// <p>The Symbol Dictionary allows to set and save user preferences, such as the dock/float state of the Symbol Dictionary. Users can specify a folder (folder parameter) for saving settings to.</p>
		/// <p>MC_dialog_Dictionary_SaveSettings Method must be called before closing your application.</p>
		/// <p>With 'MC_dialog_Dictionary_LoadSettings' the earlier saved settings can be retrieved.</p>
		/// <p>Note: Method call will be ignored, if folder has no 'write'-permission.</p>
		/// <p>If folder == "" (empty string), then no settings will be saved.</p> 
		/// </summary>
		/// <example>Using C#: 
		/// <code>axMathMLEditor1.MC_dialog_Dictionary_SaveSettings(settingsFolder);</code>
		/// </example>
		/// <example>Using JavaScript: 
		/// <code>axMathMLEditor1.MC_dialog_Dictionary_SaveSettings(settingsFolder);</code>
		/// </example>
		public void MC_dialog_Dictionary_SaveSettings(string folder)
		{
			// ProxyCall forwards the folder to the editor method of this name. Any exception is
			// swallowed, so a failed save is silent.
			try { ProxyCall("pub_dialog_Dictionary_SaveSettings", folder); }
			catch { }
		}

		#endregion
		#region MC_dialog_Dictionary_LoadSettings()
		/// <summary>
		/// <p>The Symbol Dictionary allows to set and save user preferences, such as the dock/float state of the Symbol Dictionary. Users can specify a folder (folder parameter) for loading settings to.</p>
		/// <p>Should be called after 'MC_dialog_Dictionary_SaveSettings'.</p>
		/// <p>Note: Method call will be ignored, if folder has no 'write'-permission.</p>
		/// <p>If folder == "" (empty string), then no settings will be loaded.</p> 
		/// </summary>
		/// <example>Using C#: 
		/// <code>axMathMLEditor1.MC_dialog_Dictionary_LoadSettings(settingsFolder);</code>
		/// </example>
		/// <example>Using JavaScript: 
		/// <code>axMathMLEditor1.MC_dialog_Dictionary_LoadSettings(settingsFolder);</code>
		/// </example>
		public void MC_dialog_Dictionary_LoadSettings(string folder)
		{
			// Forwarded the same way as saving; a failed load is silent as well.
			try { ProxyCall("pub_dialog_Dictionary_LoadSettings", folder); }
			catch { }
		}

		#endregion
		#region MC_rootNode_GetFontSize()
		/// <summary>
		/// <p>Get Font-Size of MathML Root-Element (<math>...</math>)</p>
		/// </summary>
		/// <example>Using C#: 
		/// <code>axMathMLEditor1.MC_rootNode_GetFontSize();</code>
		/// </example>
		/// <example>Using JavaScript: 
		/// <code>axMathMLEditor1.MC_rootNode_GetFontSize();</code>
		/// </example>
		public float MC_rootNode_GetFontSize()
		{
			// -1 is returned when the editor is not loaded, the method is missing, or the call
			// fails. A null result also ends here, because unboxing null throws and the exception
			// is swallowed.
			float result = -1;
			try
			{
				// Unlike the property getters, the pub_ method wrappers also require
				// m_ControlLoaded. They do nothing until the editor is loaded, even if its type is
				// already known.
				if (m_ControlLoaded && m_MyControlType != null)
				{
					MethodInfo mi = m_MyControlType.GetMethod("pub_RootNode_GetFontSize");
					if (mi != null)
					{
						object o = mi.Invoke(m_MyControl, null);
						result = (float)o;
					}
					else
					{
						// A missing method is reported to the user with a message box, not by an
						// exception or a distinct return value.
						MessageBox.Show("Method 'pub_RootNode_GetFontSize()' not found.");
					}
				}
			}
			catch { }
			return result;
		}
		#endregion
		#region MC_rootNode_SetFontSize()
		/// <summary>
		/// <p>Set font-size of MathML Root-Element (<math>...</math>)</p>
		/// </summary>
		/// <example>Using C#: 
		/// <code>axMathMLEditor1.MC_rootNode_SetFontSize(fontSize);</code>
		/// </example>
		/// <example>Using JavaScript: 
		/// <code>axMathMLEditor1.MC_rootNode_SetFontSize(fontSize);</code>
		/// </example>
		public void MC_rootNode_SetFontSize(float fontSize)
		{
			try
			{
				if (m_ControlLoaded && m_MyControlType != null)
				{
					Type t = Type.GetType("System.Single");
					// GetMethod matches the exact parameter list, so the editor must expose an
					// overload that takes a single float.
					MethodInfo mi = m_MyControlType.GetMethod("pub_RootNode_SetFontSize", new Type[] { t });
					if (mi != null)
					{
						object[] ob = new object[1];
						ob[0] = fontSize;
						mi.Invoke(m_MyControl, ob);
					}
					else
					{
						MessageBox.Show("Method 'pub_RootNode_SetFontSize()' not found.");
					}
				}
			}
			catch { }
		}
		#endregion
		#region MC_rootNode_GetDisplayStyle()
		/// <summary>
		/// <p>Get Displaystyle of MathML Root-Element (<math>...</math>)</p>
		/// </summary>
		/// <returns>True if Displaystyle exists on MathML root element or if no MathML root
		///          element exists in the document; false otherwise.</returns>
		/// <example>Using C#: 
		/// <code>axMathMLEditor1.MC_rootNode_GetDisplayStyle();</code>
		/// </example>
		/// <example>Using JavaScript: 
		/// <code>axMathMLEditor1.MC_rootNode_GetDisplayStyle();</code>
		/// </example>
		public bool MC_rootNode_GetDisplayStyle()
		{
			bool ret = false;
			try
			{
				// Only m_MyControlType is checked here, not m_ControlLoaded, so the
				// MC_DisplayStyle property is read whenever the type is known. In every other case
				// false is returned.
				if (m_MyControlType != null)
				{
					PropertyInfo pi = m_MyControlType.GetProperty("MC_DisplayStyle");
					if (pi != null)
					{
						MethodInfo mi = pi.GetGetMethod();
						if (mi != null)
						{
							object o = mi.Invoke(m_MyControl, null);
							if (o != null)
							{
								ret = (bool)o;
							}
						}
					}
				}
			}
			catch { }

			return ret;
		}
		#endregion
		#region MC_rootNode_SetDisplayStyle()
		/// <summary>
		/// <p>Set displaystyle of MathML Root-Element (<math>...</math>)</p>
		/// </summary>
		/// <param name="DisplayStyle"/>True|False
		/// <example>Using C#: 
		/// <code>axMathMLEditor1.MC_rootNode_SetDisplayStyle(displayStyle);</code>
		/// </example>
		/// <example>Using JavaScript: 
		/// <code>axMathMLEditor1.MC_rootNode_SetDisplayStyle(displayStyle);</code>
		/// </example>
		public void MC_rootNode_SetDisplayStyle(bool DisplayStyle)
		{
			try
			{
				if (m_ControlLoaded && m_MyControlType != null)
				{
					Type t = Type.GetType("System.Boolean");
					// Display style is written through the pub_SetDisplayStyle method, not through
					// the MC_DisplayStyle property that the getter reads.
					MethodInfo mi = m_MyControlType.GetMethod("pub_SetDisplayStyle", new Type[] { t });
					if (mi != null)
					{
						object[] ob = new object[1];
						ob[0] = DisplayStyle;
						mi.Invoke(m_MyControl, ob);
					}
					else
					{
						MessageBox.Show("Method 'MC_SetDisplayStyle()' not found.");
					}
				}
			}
			catch { }
		}
		#endregion
		#region MC_GreekModeOff()
		/// <summary>
		/// Method for switching off Greek Input Mode.
		/// </summary>
		/// <example>Using C#: 
		/// <code>axMathMLEditor1.MC_GreekModeOff();</code>
		/// </example>
		/// <example>Using JavaScript: 
		/// <code>axMathMLEditor1.MC_GreekModeOff();</code>
		/// </example>
		public void MC_GreekModeOff()
		{
			// This call has no try/catch of its own, so whatever ProxyCall lets through reaches
			// the caller.
			ProxyCall("pub_GreekModeOff");
		}
		#endregion
		#region MC_insert_MathML()
		/// <summary>
		/// Insert MathML fragment into document.
		/// </summary>
		/// <param name="sXML">String containing MathML fragment</param>
		/// <param name="bValidate">Enables/Disables MathML validation before insertion (set true/false).</param>
		/// <example>Using C#: 
		/// <code>axMathMLEditor1.MC_insert_MathML(sXML, bValidate);</code>
		/// </example>
		/// <example>Using JavaScript: 
		/// <code>axMathMLEditor1.MC_insert_MathML(sXML, bValidate);</code>
		/// </example>
		public void MC_insert_MathML(string sXML, bool bValidate)
		{
			try
			{
				if (m_ControlLoaded && m_MyControlType != null)
				{
					// The parameter types and their order (string, then bool) must match the
					// editor's method exactly. Otherwise GetMethod returns null and the message
					// box is shown instead.
					Type[] t ={ Type.GetType("System.String"), Type.GetType("System.Boolean") };
					MethodInfo mi = m_MyControlType.GetMethod("pub_Insert_MathML", t);
					if (mi != null)
					{
						object[] ob ={ sXML, bValidate };
						mi.Invoke(m_MyControl, ob);
					}
					else
					{
						MessageBox.Show("Method 'pub_Insert_MathML()' not found.");
					}
				}
			}
			catch { }
		}
		#endregion
	}
}
