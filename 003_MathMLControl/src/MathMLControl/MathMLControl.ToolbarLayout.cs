/*
 * Saves and restores the toolbar layout in three forms. The designer XML records only where
 * toolbars differ from the defaults in m_TBC_Default. The runtime XML records each toolbar shown
 * in the designer with its user-visible state and dock position. The CTBC object form is what the
 * configurator dialog exchanges. Each load looks up existing toolbars, by "TB_"-prefixed name or
 * by Guid, and sets StopUpdate while it applies changes. It then lays out again only the toolbars
 * whose LayoutChanged flag was set, followed by the container. Design-time events push changes
 * back to the designer host, and runtime button clicks become DoToolbarAction calls.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Collections;
using System.Xml;
using System.Runtime.InteropServices;

namespace MathMLControl
{
	public partial class MathMLControl : System.Windows.Forms.UserControl
	{
		#region ToolbarConfig
		/// <summary>
		/// Applies designer-format XML to toolbars that already exist; attributes that are absent
		/// keep the toolbar's current value. Toolbar names get the "TB_" prefix when they lack it:
		/// "Edit" becomes "TB_Edit", "TB_Edit" stays unchanged, and any name of three characters or
		/// fewer is always prefixed. A conversion error in a visible, offset, line or index value
		/// stops the remaining elements. Toolbars changed before that point keep their changes.
		/// </summary>
		private void Load_ToolbarConfig_From_Designer(string sXml)
		{
			try
			{
				XmlDocument xDOM = null;
				
				xDOM = new XmlDocument();
				// LoadXml throws on malformed input, and the outer catch then turns the whole call
				// into a no-op.
				xDOM.LoadXml(sXml);

				XmlNode xData = xDOM.DocumentElement;
				// Only direct children of the root are read. Name is the qualified name, so
				// elements written in a default namespace by Save_ToolbarConfig_To_Designer still
				// match "Toolbar".
				for (int k = 0; k < xData.ChildNodes.Count; k++)
				{
					XmlNode xToolbar = xData.ChildNodes[k];
					if (xToolbar.NodeType == XmlNodeType.Element && xToolbar.Name == "Toolbar")
					{
						XmlNode xAttribute;
						xAttribute = null;

						Garlanix.ToolbarLib.ToolBar oToolbar = null;
						string sName = "";
						try
						{
							// Looking the attribute up in the empty namespace matches the
							// unprefixed attributes that the save methods write.
							xAttribute = xToolbar.Attributes.GetNamedItem("name", "");
							if (xAttribute != null)
							{
								sName = xAttribute.Value;
								if (sName.Length > 3)
								{
									if (sName.Substring(0, 3) != "TB_")
										sName = "TB_" + sName;
								}
								else
									sName = "TB_" + sName;
								
								// If the lookup throws, the empty catch leaves oToolbar null and
								// this element is skipped.
								oToolbar = (Garlanix.ToolbarLib.ToolBar)m_ToolbarControl.ToolBars[sName];

							}
						}
						catch
						{
						}
						if (oToolbar != null)
						{
							// Cleared here so the flag ends up true only if a button's design-time
							// visibility actually changes in this element.
							oToolbar.LayoutChanged = false;

							xAttribute = xToolbar.Attributes.GetNamedItem("visible", "");
							if (xAttribute != null)
							{
								// Convert.ToBoolean accepts "true" and "false" in any letter case,
								// as written by the save methods.
								oToolbar.DesignTimeVisible = Convert.ToBoolean(xAttribute.Value);
							}

							xAttribute = null;
							xAttribute = xToolbar.Attributes.GetNamedItem("text", "");
							if (xAttribute != null)
							{
								string sText = "";
								sText = xAttribute.Value;
								// The "@@NULL" marker maps to an empty title. Any other value,
								// including an empty string, is used as written.
								if (sText == "@@NULL")
									oToolbar.Title = "";
								else
									oToolbar.Title = sText;

							}
							xAttribute = null;
							xAttribute = xToolbar.Attributes.GetNamedItem("offset", "");
							if (xAttribute != null)
							{
								oToolbar.DockOffset = Convert.ToInt32(xAttribute.Value);
							}

							xAttribute = null;
							xAttribute = xToolbar.Attributes.GetNamedItem("line", "");
							if (xAttribute != null)
							{
								// The current and preferred dock line are set together, so the
								// requested line is also remembered as the preferred one.
								oToolbar.DockLine = Convert.ToInt32(xAttribute.Value);
								oToolbar.Prefered_DockLine = Convert.ToInt32(xAttribute.Value);
							}

							for (int j = 0; j < xToolbar.ChildNodes.Count; j++)
							{
								XmlNode xButton = null;
								xButton = xToolbar.ChildNodes[j];

								if (xButton != null && xButton.NodeType == XmlNodeType.Element && xButton.Name == "Button")
								{
									// A Button element without an index keeps -1, fails the range
									// check and is ignored.
									int nIndex = -1;
									xAttribute = null;
									xAttribute = xButton.Attributes.GetNamedItem("index", "");
									if (xAttribute != null)
									{
										nIndex = Convert.ToInt32(xAttribute.Value);
									}

									// Out-of-range indexes are skipped, so a layout saved for a
									// toolbar with more buttons does not throw here.
									if (nIndex >= 0 && nIndex < oToolbar.Buttons.Count)
									{
										xAttribute = null;
										xAttribute = xButton.Attributes.GetNamedItem("visible", "");
										if (xAttribute != null)
										{
											bool bBttnVisible = true;
											bBttnVisible = Convert.ToBoolean(xAttribute.Value);
											// Only a real change marks the toolbar, so unchanged
											// buttons cause no relayout.
											if (bBttnVisible != oToolbar.Buttons[nIndex].DesignTimeVisible)
											{
												oToolbar.Buttons[nIndex].DesignTimeVisible = bBttnVisible;
												oToolbar.LayoutChanged = true;
											}
										}

										xAttribute = null;
										xAttribute = xButton.Attributes.GetNamedItem("text", "");
										if (xAttribute != null)
										{
											// Tooltips are applied as written, without the
											// "@@NULL" mapping used for titles.
											oToolbar.Buttons[nIndex].ToolTipText = xAttribute.Value;
										}
									}
								}
							}
						}
					}
				}
			}
			catch
			{
				
			}
		}

		/// <summary>
		/// Applies runtime-format XML. It sets the user-visible Visible state instead of
		/// DesignTimeVisible and does not touch titles. Nothing happens when m_ToolbarControl is
		/// null. Parsing, per-toolbar relayout and container layout each catch their own errors.
		/// Because of this, updates are re-enabled and layout runs even when the XML is malformed.
		/// </summary>
		private void Load_ToolbarConfig_From_RuntimeLayout(string sXml)
		{
			try
			{
				if (m_ToolbarControl != null)
				{
					// Drawing stays suspended for the whole parse. The inner try makes sure the
					// reset below is reached even if parsing fails.
					m_ToolbarControl.StopUpdate = true;
					
					try
					{
						XmlDocument xDOM = null;
						XmlNode xData = null;
						XmlNode xToolbar = null;
						xDOM = new XmlDocument();
						xDOM.LoadXml(sXml);

						xData = xDOM.DocumentElement;
						if (xData != null)
						{
							for (int k = 0; k < xData.ChildNodes.Count; k++)
							{
								xToolbar = xData.ChildNodes[k];
								if (xToolbar != null && xToolbar.NodeType == XmlNodeType.Element && xToolbar.Name == "Toolbar")
								{
									XmlNode xAttribute;
									xAttribute = null;

									Garlanix.ToolbarLib.ToolBar oToolbar = null;
									string sName = "";
									try
									{
										xAttribute = xToolbar.Attributes.GetNamedItem("name", "");
										if (xAttribute != null)
										{
											sName = xAttribute.Value;
											if (sName.Length > 3)
											{
												if (sName.Substring(0, 3) != "TB_")
													sName = "TB_" + sName;
											}
											else
												sName = "TB_" + sName;
											oToolbar = (Garlanix.ToolbarLib.ToolBar)m_ToolbarControl.ToolBars[sName];
										}
									}
									catch
									{
									}
									if (oToolbar != null)
									{
										oToolbar.LayoutChanged = false;

										xAttribute = xToolbar.Attributes.GetNamedItem("visible", "");
										if (xAttribute != null)
										{
											// Only the runtime visibility changes; the design-time
											// visibility set in the designer is kept.
											oToolbar.Visible = Convert.ToBoolean(xAttribute.Value);
										}

										xAttribute = null;
										xAttribute = xToolbar.Attributes.GetNamedItem("offset", "");
										if (xAttribute != null)
										{
											oToolbar.DockOffset = Convert.ToInt32(xAttribute.Value);
										}

										xAttribute = null;
										xAttribute = xToolbar.Attributes.GetNamedItem("line", "");
										if (xAttribute != null)
										{
											oToolbar.DockLine = Convert.ToInt32(xAttribute.Value);
											oToolbar.Prefered_DockLine = Convert.ToInt32(xAttribute.Value);
										}
										
										for (int j = 0; j < xToolbar.ChildNodes.Count; j++)
										{
											XmlNode xButton = null;
											xButton = xToolbar.ChildNodes[j];

											if (xButton != null && xButton.NodeType == XmlNodeType.Element && xButton.Name == "Button")
											{
												int nIndex = -1;
												xAttribute = null;
												xAttribute = xButton.Attributes.GetNamedItem("index", "");
												if (xAttribute != null)
												{
													nIndex = Convert.ToInt32(xAttribute.Value);
												}

												if (nIndex >= 0 && nIndex < oToolbar.Buttons.Count)
												{
													xAttribute = null;
													xAttribute = xButton.Attributes.GetNamedItem("visible", "");
													if (xAttribute != null)
													{
														bool bBttnVisible = true;
														bBttnVisible = Convert.ToBoolean(xAttribute.Value);
														// A button changes only when the saved value differs
														// from its design-time visibility. For example,
														// visible="false" on a button shown in the designer
														// hides it and marks the toolbar, while
														// visible="true" on that button does nothing.
														if (bBttnVisible != oToolbar.Buttons[nIndex].DesignTimeVisible)
														{
															oToolbar.Buttons[nIndex].Visible = bBttnVisible;
															oToolbar.LayoutChanged = true;
														}

													}
												}
											}
										}
									}
								}
							}

						}
					}
					catch
					{
					}

					// Updates are re-enabled before the relayout below so that those layouts take
					// effect.
					m_ToolbarControl.StopUpdate = false;
					
					try
					{
						// Each toolbar has its own try blocks, so one failing toolbar does not
						// block the rest. The flag is cleared in a separate try so it resets even
						// when DoLayout throws.
						for (int t = 0; t < m_ToolbarControl.ToolBars.Count; t++)
						{
							try
							{
								if (m_ToolbarControl.ToolBars[t].LayoutChanged)
									m_ToolbarControl.ToolBars[t].DoLayout(false);
							}
							catch
							{
							}
							try
							{
								m_ToolbarControl.ToolBars[t].LayoutChanged = false;
							}
							catch
							{
							}
						}
					}
					catch
					{
					}
					try
					{
						// The container is laid out last, after the individual toolbars have
						// changed size or visibility.
						m_ToolbarControl.DoLayout();
					}
					catch
					{
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Builds designer-format XML by comparing each toolbar with the default entry that has the
		/// same Guid. Toolbars without a default entry are left out. A Toolbar element appears only
		/// if the toolbar or one of its buttons differs, and only the differing attributes are
		/// written. Names lose their "TB_" prefix, which Load_ToolbarConfig_From_Designer adds
		/// back. Returns an empty string if anything throws.
		/// </summary>
		private string Save_ToolbarConfig_To_Designer()
		{
			string sXml = "";
			try
			{
				XmlDocument xDOM = null;
				xDOM = new XmlDocument();
				XmlNode xData = null;
				xData = xDOM.CreateNode(XmlNodeType.Element, "ToolbarLayout", "http://toolbarlayout.example/MC/ToolbarLayout/Designtime");
				xDOM.AppendChild(xData);

				for (int k = 0; k < m_ToolbarControl.ToolBars.Count; k++)
				{
					string sText = "";
					string sText_Default = "";
					bool  bVisible = true;
					bool  bVisible_Default = true;

					int nDockOffset = 0;
					int nDockOffset_Default = 0;
					int nDockLine= 0;
					int nDockLine_Default = 0;

					sText = m_ToolbarControl.ToolBars[k].Title;
					bVisible = m_ToolbarControl.ToolBars[k].DesignTimeVisible;
  
					nDockOffset = m_ToolbarControl.ToolBars[k].DockOffset;
					nDockLine = m_ToolbarControl.ToolBars[k].DockLine;

					// An empty title is compared as "@@NULL", the form _ToolbarConfig_Save uses
					// for empty titles. A title of "" against a default text of "@@NULL" therefore
					// counts as unchanged.
					if (sText.Length == 0)
						sText = "@@NULL";

					CTBC_Toolbar tbc_Default = null;
					tbc_Default = m_TBC_Default.Toolbars[m_ToolbarControl.ToolBars[k].Guid];

					if (tbc_Default != null)
					{
						sText_Default = tbc_Default.Text;
						bVisible_Default = tbc_Default.Visible;
						nDockOffset_Default = tbc_Default.DockOffset;
						nDockLine_Default = tbc_Default.DockLine;

						XmlNode xToolbar = null;
						XmlAttribute xAttr;

						// The element is created here only for toolbar-level differences.
						// Otherwise xToolbar stays null until a button needs it.
						if (sText != sText_Default || bVisible != bVisible_Default || nDockOffset != nDockOffset_Default || nDockLine != nDockLine_Default)
						{
							xToolbar = xDOM.CreateNode(XmlNodeType.Element, "Toolbar", "http://toolbarlayout.example/MC/ToolbarLayout/Designtime");

							xAttr = xDOM.CreateAttribute("", "name","");
							
							{
								string sName = "";
								sName = m_ToolbarControl.ToolBars[k].Name;
								// The prefix is stripped only from names longer than three
								// characters: "TB_Edit" becomes "Edit", while "TB_" stays "TB_".
								if (sName.Length > 3)
								{
									if (sName.Substring(0, 3) == "TB_")
										sName = sName.Substring(3, sName.Length - 3);
								}
								xAttr.Value = sName;
							}
							xToolbar.Attributes.Append(xAttr);
							
							if (bVisible != bVisible_Default)
							{
								xAttr = xDOM.CreateAttribute("", "visible", "");
								
								if (m_ToolbarControl.ToolBars[k].DesignTimeVisible)
									xAttr.Value = "true";
								else
									xAttr.Value = "false";
								xToolbar.Attributes.Append(xAttr);
							}
							
							if (sText != sText_Default)
							{
								xAttr = xDOM.CreateAttribute("", "text","");
								// The real title is written, so an empty title becomes an empty
								// attribute rather than "@@NULL".
								xAttr.Value = m_ToolbarControl.ToolBars[k].Title;
								xToolbar.Attributes.Append(xAttr);
							}
							
							if (nDockOffset != nDockOffset_Default)
							{
								xAttr = xDOM.CreateAttribute("", "offset","");
								xAttr.Value = m_ToolbarControl.ToolBars[k].DockOffset.ToString();
								xToolbar.Attributes.Append(xAttr);
							}

							if (nDockLine != nDockLine_Default)
							{
								xAttr = xDOM.CreateAttribute("", "line","");
								xAttr.Value = m_ToolbarControl.ToolBars[k].DockLine.ToString();
								xToolbar.Attributes.Append(xAttr);
							}
						}

						// Default buttons are read at the same position i. The default entry must
						// therefore list at least as many buttons as the toolbar, or the outer
						// catch returns an empty string.
						for (int i = 0; i < m_ToolbarControl.ToolBars[k].Buttons.Count; i++)
						{
							string sTooltip = "";
							string sTooltip_Default = "";
							bVisible = true;
							bVisible_Default = true;
      
							sTooltip =  m_ToolbarControl.ToolBars[k].Buttons[i].ToolTipText;
							bVisible = m_ToolbarControl.ToolBars[k].Buttons[i].DesignTimeVisible;
      
							// Uses the same "@@NULL" normalization as titles, so an empty tooltip
							// matches a default stored that way.
							if (sTooltip.Length == 0)
								sTooltip = "@@NULL";
							sTooltip_Default = tbc_Default.Buttons[i].ToolTipText;
							bVisible_Default = tbc_Default.Buttons[i].Visible;

							if (sTooltip != sTooltip_Default || bVisible != bVisible_Default)
							{
								XmlNode xButton = null;
								xButton = null;

								xButton = xDOM.CreateNode(XmlNodeType.Element, "Button", "http://toolbarlayout.example/MC/ToolbarLayout/Designtime");

								// When only buttons differ, the toolbar element is created here
								// with just its name. The loader can then find the toolbar while
								// its other settings stay untouched.
								if (xToolbar == null)
								{
									xToolbar = xDOM.CreateNode(XmlNodeType.Element, "Toolbar", "http://toolbarlayout.example/MC/ToolbarLayout/Designtime");
									XmlAttribute xNameAttr = xDOM.CreateAttribute("", "name", "");
									string sToolbarName = m_ToolbarControl.ToolBars[k].Name;
									if (sToolbarName.Length > 3 && sToolbarName.Substring(0, 3) == "TB_")
										sToolbarName = sToolbarName.Substring(3, sToolbarName.Length - 3);
									xNameAttr.Value = sToolbarName;
									xToolbar.Attributes.Append(xNameAttr);
								}
					
								xAttr = xDOM.CreateAttribute("", "index","");
								// The index is the button's position, which the loader checks
								// against Buttons.Count.
								xAttr.Value = i.ToString();
								xButton.Attributes.Append(xAttr);

								if (sTooltip != sTooltip_Default)
								{
									xAttr = xDOM.CreateAttribute("", "text","");
									xAttr.Value = m_ToolbarControl.ToolBars[k].Buttons[i].ToolTipText;
									xButton.Attributes.Append(xAttr);
								}

								if (bVisible != bVisible_Default)
								{
									xAttr = xDOM.CreateAttribute("", "visible", "");
									
									if (m_ToolbarControl.ToolBars[k].Buttons[i].DesignTimeVisible)
										xAttr.Value = "true";
									else
										xAttr.Value = "false";
									xButton.Attributes.Append(xAttr);
								}
								
								xToolbar.AppendChild(xButton);
							}
						}

						// Toolbars with no differences produce no element at all.
						if (xToolbar != null)
							xData.AppendChild(xToolbar);
					}
				}
				sXml = xDOM.OuterXml;
				// Every attribute delimiter becomes a single quote, e.g. name="Edit" turns into
				// name='Edit'. XmlDocument still escapes quote characters inside attribute values,
				// and apostrophes are escaped first, so the result still loads with LoadXml.
				sXml = sXml.Replace("'", "&apos;").Replace("\"", "'");
			}
			catch
			{
				// On failure an empty string is returned, never partial XML.
				sXml = "";
			}
			return sXml;
		}

		/// <summary>
		/// Builds runtime-format XML for every toolbar that is visible in the designer. Each gets
		/// its name without the prefix, its current Visible state, its dock offset and its dock
		/// line. Toolbars hidden in the designer are omitted. When m_ToolbarControl is null, the
		/// result holds only the root element. On error the empty string is returned.
		/// </summary>
		private string Save_ToolbarConfig_To_RuntimeLayout()
		{
			string sXml = "";
			try
			{
				XmlDocument xDOM = null;
				xDOM = new XmlDocument();
				XmlNode xData = null;
				xData = xDOM.CreateNode(XmlNodeType.Element, "ToolbarLayout", "http://toolbarlayout.example/MC/ToolbarLayout/Runtime");
				xDOM.AppendChild(xData);

				if (m_ToolbarControl != null)
				{
					for (int k = 0; k < m_ToolbarControl.ToolBars.Count; k++)
					{
						if (m_ToolbarControl.ToolBars[k].DesignTimeVisible)
						{
							XmlNode xToolbar = null;
							xToolbar = xDOM.CreateNode(XmlNodeType.Element, "Toolbar", "http://toolbarlayout.example/MC/ToolbarLayout/Runtime");
							XmlAttribute xAttr;

							xAttr = xDOM.CreateAttribute("", "name","");

							{
								string sName = "";
								sName = m_ToolbarControl.ToolBars[k].Name;
								if (sName.Length > 3)
								{
									if (sName.Substring(0, 3) == "TB_")
										sName = sName.Substring(3, sName.Length - 3);
								}
								xAttr.Value = sName;
							}
							xToolbar.Attributes.Append(xAttr);

							xAttr = xDOM.CreateAttribute("", "visible", "");
							if (m_ToolbarControl.ToolBars[k].Visible)
								xAttr.Value = "true";
							else
								xAttr.Value = "false";
							xToolbar.Attributes.Append(xAttr);

							xAttr = xDOM.CreateAttribute("", "offset","");
							xAttr.Value = m_ToolbarControl.ToolBars[k].DockOffset.ToString();
							xToolbar.Attributes.Append(xAttr);

							xAttr = xDOM.CreateAttribute("", "line","");
							xAttr.Value = m_ToolbarControl.ToolBars[k].DockLine.ToString();
							xToolbar.Attributes.Append(xAttr);

							for (int i = 0; i < m_ToolbarControl.ToolBars[k].Buttons.Count; i++)
							{
								// Only buttons that the designer shows but that are currently
								// hidden are recorded, each as visible="false". Buttons that are
								// not listed keep whatever Visible state they have when the layout
								// is loaded.
								if (m_ToolbarControl.ToolBars[k].Buttons[i].DesignTimeVisible && !m_ToolbarControl.ToolBars[k].Buttons[i].Visible)
								{

									XmlNode xButton = null;
									xButton = null;

									xButton = xDOM.CreateNode(XmlNodeType.Element, "Button", "http://toolbarlayout.example/MC/ToolbarLayout/Runtime");

									xAttr = xDOM.CreateAttribute("", "index","");
									xAttr.Value = i.ToString();
									xButton.Attributes.Append(xAttr);

									xAttr = xDOM.CreateAttribute("", "visible", "");

									xAttr.Value = "false";
									xButton.Attributes.Append(xAttr);

									xToolbar.AppendChild(xButton);
								}
							}

							if (xToolbar != null)
								xData.AppendChild(xToolbar);
						}
					}
				}

				sXml = xDOM.OuterXml;
				// Attribute delimiters are switched to single quotes, as in the designer format.
				sXml = sXml.Replace("\"", "'");
			}
			catch
			{
			}
			return sXml;
		}

		/// <summary>
		/// Parses a CTBC XML string through its Xml property and applies the result. Any exception
		/// from parsing or applying is swallowed.
		/// </summary>
		private void ToolbarConfig_Load(string ToolbarConfig)
		{
			try
			{
				CTBC tbc = new CTBC();

				tbc.Xml = ToolbarConfig;

				ToolbarConfig_Load(tbc);
			}
			catch
			{
			}

		}
		private void ToolbarConfig_Load(CTBC TBC)
		{
			try
			{
				m_ToolbarControl.StopUpdate = true;
				

				try
				{
					for (int i = 0; i < m_ToolbarControl.ToolBars.Count; i++)
					{
						CTBC_Toolbar tbc_tb = null;
						// Toolbars without an entry in the configuration are left as they are.
						tbc_tb = TBC.Toolbars[m_ToolbarControl.ToolBars[i].Guid];
						if (tbc_tb != null)
						{
							m_ToolbarControl.ToolBars[i].DockOffset = tbc_tb.DockOffset;

							if (m_ToolbarControl.ToolBars[i].DockLine != tbc_tb.DockLine)
							{
								m_ToolbarControl.ToolBars[i].DockLine = tbc_tb.DockLine;
								m_ToolbarControl.ToolBars[i].Prefered_DockLine = tbc_tb.DockLine;
							}
							if (m_ToolbarControl.ToolBars[i].DesignTimeVisible != tbc_tb.Visible)
							{
								m_ToolbarControl.ToolBars[i].DesignTimeVisible = tbc_tb.Visible;
								m_ToolbarControl.ToolBars[i].LayoutChanged = true;
							}
							if (tbc_tb.Text == "@@NULL")
							{
								if (m_ToolbarControl.ToolBars[i].Title != "")
									m_ToolbarControl.ToolBars[i].Title = "";
							}
							else if (m_ToolbarControl.ToolBars[i].Title != tbc_tb.Text)
								m_ToolbarControl.ToolBars[i].Title = tbc_tb.Text;

							for (int j = 0; j < tbc_tb.Buttons.Count; j++)
							{
								try
								{
									if (m_ToolbarControl.ToolBars[i].Buttons[tbc_tb.Buttons[j].Index].DesignTimeVisible != tbc_tb.Buttons[j].Visible)
									{
										m_ToolbarControl.ToolBars[i].Buttons[tbc_tb.Buttons[j].Index].DesignTimeVisible = tbc_tb.Buttons[j].Visible;
										m_ToolbarControl.ToolBars[i].LayoutChanged = true;
									}
								}
								catch
								{
								}
								try
								{
									if (tbc_tb.Buttons[j].ToolTipText == "@@NULL")
									{
										if (m_ToolbarControl.ToolBars[i].Buttons[tbc_tb.Buttons[j].Index].ToolTipText != "")

											m_ToolbarControl.ToolBars[i].Buttons[tbc_tb.Buttons[j].Index].ToolTipText = "";
									}
									else if (m_ToolbarControl.ToolBars[i].Buttons[tbc_tb.Buttons[j].Index].ToolTipText != tbc_tb.Buttons[j].ToolTipText)
										m_ToolbarControl.ToolBars[i].Buttons[tbc_tb.Buttons[j].Index].ToolTipText = tbc_tb.Buttons[j].ToolTipText;
								}
								catch
								{
								}
							}
						}
					}
				}
				catch
				{
				}
				// The inner catch makes sure updates are re-enabled even if applying the
				// configuration failed partway.
				m_ToolbarControl.StopUpdate = false;

				for (int i = 0; i < m_ToolbarControl.ToolBars.Count; i++)
				{
					if (m_ToolbarControl.ToolBars[i].LayoutChanged)
					{
						// The flag is cleared before DoLayout, so it resets even when DoLayout
						// throws.
						m_ToolbarControl.ToolBars[i].LayoutChanged = false;
						try
						{
							m_ToolbarControl.ToolBars[i].DoLayout();
						}
						catch
						{
						}

					}
				}
				try
				{
					m_ToolbarControl.DoLayout();
				}
				catch
				{
				}
            
			}
			catch
			{
			}
		}

		private CTBC _ToolbarConfig_Save(bool bImageList)
		{
			CTBC tbc = null;
			try
			{
				tbc = new CTBC();

				for (int i = 0; i < m_ToolbarControl.ToolBars.Count; i++)
				{
					CTBC_Toolbar tbc_tb = null;

					tbc_tb = new CTBC_Toolbar();
					tbc_tb.Visible = m_ToolbarControl.ToolBars[i].DesignTimeVisible;
					tbc_tb.Guid = m_ToolbarControl.ToolBars[i].Guid;
					tbc_tb.Name = m_ToolbarControl.ToolBars[i].Name;
					if (m_ToolbarControl.ToolBars[i].Title.Length == 0)
						tbc_tb.Text = "@@NULL";
					else
						tbc_tb.Text = m_ToolbarControl.ToolBars[i].Title;

					tbc_tb.DockOffset = m_ToolbarControl.ToolBars[i].DockOffset;
					tbc_tb.DockLine = m_ToolbarControl.ToolBars[i].DockLine;

					if (bImageList)
						tbc_tb.ImageList = m_ToolbarControl.ToolBars[i].ImageList;

					for (int j = 0; j < m_ToolbarControl.ToolBars[i].Buttons.Count; j++)
					{
						CTBC_Button tbc_bttn = new CTBC_Button();
						Garlanix.ToolbarLib.ButtonItem oBttn = null;
						
						tbc_bttn.Index = j;

						tbc_bttn.Visible = m_ToolbarControl.ToolBars[i].Buttons[j].DesignTimeVisible;
						if (m_ToolbarControl.ToolBars[i].Buttons[j].ToolTipText.Length == 0)
							tbc_bttn.ToolTipText = "@@NULL";
						else
							tbc_bttn.ToolTipText = m_ToolbarControl.ToolBars[i].Buttons[j].ToolTipText;

						if (bImageList)
						{
							try
							{
								oBttn = m_ToolbarControl.ToolBars[i].Buttons[j];
							}
							catch
							{
								oBttn = null;
							}

							if (oBttn != null)
							{
								tbc_bttn.ImageIndex = oBttn.ImageIndex;
							}
						}
						tbc_tb.Buttons.Add(tbc_bttn);
					}

					tbc.Toolbars.Add(tbc_tb);

				}
			}
			catch
			{
				tbc = null;
			}
			return tbc;
		}

		/// <summary>
		/// Serializes a snapshot without image data to CTBC XML.
		/// </summary>
		private string ToolbarConfig_Save()
		{
			string sXml = "";
			
			CTBC tbc = _ToolbarConfig_Save(false);
			sXml = tbc.Xml;
			return sXml;

		}
		#endregion

		#region ToolBar-Handling
		/// <summary>
		/// True only when the control is sited in a host that reports DesignMode. An exception from
		/// the site counts as not in design mode.
		/// </summary>
		private bool IsDesignMode
		{
			get
			{
				try
				{
					if (Site != null && Site.DesignMode == true)
						return true;
				}
				catch
				{
					return false;
				}
				return false;
			}
		}

		/// <summary>
		/// In design mode, wraps a changing/changed notification pair in a named designer
		/// transaction. A null member tells the host the component as a whole was modified.
		/// </summary>
		private void ToolbarVisibleChanged()
		{
			try
			{
				if (IsDesignMode)
				{
					IDesignerHost host = (IDesignerHost)this.GetService(typeof(System.ComponentModel.Design.IDesignerHost));
					DesignerTransaction t;
					IComponentChangeService svchange = (IComponentChangeService)this.GetService(typeof(System.ComponentModel.Design.IComponentChangeService));

					t = host.CreateTransaction("ToolbarVisible Changed");
					svchange.OnComponentChanging(this, null);
					svchange.OnComponentChanged(this, null, null, null);
					t.Commit();
				}
			}
			catch
			{
			}
		}
		/// <summary>
		/// Runs only after loading has completed and only in design mode, so layout events raised
		/// during initialization write nothing back. It regenerates the designer XML. When the
		/// result differs from m_ToolbarConfig, it stores the result through
		/// MC_ToolbarLayout_Designtime and notifies the host inside a transaction.
		/// </summary>
		private void LayoutChanged()
		{
			try
			{
				if (m_LoadComplete)
				{
					if (IsDesignMode)
					{
						string sXml = Save_ToolbarConfig_To_Designer();
						if (sXml != m_ToolbarConfig)
						{
							MC_ToolbarLayout_Designtime = sXml;
							IDesignerHost host = (IDesignerHost)this.GetService(typeof(System.ComponentModel.Design.IDesignerHost));
							DesignerTransaction t;
							IComponentChangeService svchange = (IComponentChangeService)this.GetService(typeof(System.ComponentModel.Design.IComponentChangeService));
							t = host.CreateTransaction("Layout Changed");
							svchange.OnComponentChanging(this, null);
							svchange.OnComponentChanged(this, null, null, null);
							t.Commit();
						}
					}
				}
			}
			catch
			{
			}
		}

		protected internal void Show_ToolbarsConfigurator()
		{
			Show_ToolbarsConfigurator(null);
		}
		/// <summary>
		/// Creates the toolbars if needed, then opens the configurator on a snapshot that includes
		/// image data. The toolbar passed in, possibly null, is handed on to the dialog. On OK with
		/// new, non-empty XML, the state becomes custom and the configuration is applied with
		/// layout suspended. The control is then updated and the change is reported to the
		/// designer. The dialog is disposed in every case.
		/// </summary>
		private void Show_ToolbarsConfigurator(Garlanix.ToolbarLib.ToolBar toolbar)
		{
			if (!ToolBarCreated)
				CreateToolbar();

			string sTBC = "";
			CTBC r = _ToolbarConfig_Save(true);
			sTBC = r.Xml;
			if (r != null)
			{
				Garlanix.ToolbarLib.CDlgToolbarConfig dlg = new Garlanix.ToolbarLib.CDlgToolbarConfig(r, toolbar);
				try
				{
					dlg.ShowDialog();
					if (dlg.OK == true)
					{
						string strnew = "";
						strnew = dlg.TBConfig.Xml;
						// Comparing the XML strings skips reapplying when the user confirms
						// without making changes.
						if (strnew.Length > 0 && strnew != sTBC)
						{
							m_ToolbarState = enum_Toolbar.custom;
							m_ToolbarControl.SuspendLayout();
							try
							{
								ToolbarConfig_Load(dlg.TBConfig);
							}
							catch
							{
							}
							m_ToolbarControl.ResumeLayout();
							Update();
							LayoutChanged();
						}
					}
				}
				catch
				{
				}
				finally
				{
					try
					{
						dlg.Dispose();
					}
					catch
					{
					}
				}
        }
     }
		#endregion

		#region SelectControl_DesignTime
		/// <summary>
		/// In design mode, selects this control in the designer, then opens the configurator on a
		/// right click that came from a toolbar. The two try blocks let the configurator open even
		/// if selecting fails.
		/// </summary>
		private void SelectControl_DesignTime(bool bToolbar, MouseEventArgs e)
		{
			try
			{
				if (IsDesignMode)
				{
					ISelectionService oSelService;
					ArrayList oControlList = new ArrayList();
					oSelService = (ISelectionService)GetService(typeof(ISelectionService));

					if (oSelService != null)
					{
						oControlList = new ArrayList();
						oControlList.Add(this);
						oSelService.SetSelectedComponents(oControlList);
					}
				}
			}
			catch
			{
			}
			try
			{
				if (IsDesignMode)
				{
					if (bToolbar && e.Button == MouseButtons.Right)
					{
						Show_ToolbarsConfigurator();
					}
				}
			}
			catch
			{
			}
      }
      #endregion

		/// <summary>
		/// Ignores layout events raised before loading has completed.
		/// </summary>
		private void m_ToolbarControl_LayoutChanged(object sender, EventArgs e)
		{
			if (m_LoadComplete)
				LayoutChanged();
		}
		/// <summary>
		/// Returns keyboard focus to the editor after a runtime layout change.
		/// </summary>
		private void m_ToolbarControl_LayoutChanged_Runtime(object sender, EventArgs e)
		{
			SetFocusToMathMLEditor();
		}
		private void m_ToolbarControl_ButtonClickDesignTime(object sender, MouseEventArgs e)
		{
			SelectControl_DesignTime(true, e);
		}
		/// <summary>
		/// Opens the configurator for the toolbar that raised the event; a sender that is not a
		/// ToolBar throws and is caught.
		/// </summary>
		private void m_ToolbarControl_AddRemoveButtonsDesignTime(object sender, EventArgs e)
		{
			try
			{
				if (IsDesignMode)
				{
					Garlanix.ToolbarLib.ToolBar tb = null;
					tb = (Garlanix.ToolbarLib.ToolBar)sender;
					if (tb != null)
						Show_ToolbarsConfigurator(tb);
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// At runtime, turns a button click into a DoToolbarAction call carrying the toolbar name
		/// and the button's CButtonTag index, entity names and action. Focus then returns to
		/// m_MyControl. Failed casts leave nulls, so clicks from other senders, or items without a
		/// CButtonTag, are ignored.
		/// </summary>
		private void CMathMLControl_Toolbar_ButtonClick(object sender, Garlanix.ToolbarLib.ToolBarItemEventArgs e)
		{
            try
            {
               if (!IsDesignMode)
               {
                  Garlanix.ToolbarLib.ToolBar toolbar = null;
                  CButtonTag tag = null;

                  try
                  {
                     toolbar = (Garlanix.ToolbarLib.ToolBar)sender;
                  }
                  catch
                  {
                  }
                  try
                  {
                     tag = (CButtonTag)e.Item.Tag;
                  }
                  catch
                  {
                  }

                  if (toolbar != null && tag != null)
                  {
                     DoToolbarAction(new ButtonClick_EventArgs(toolbar.Name, tag.Index, tag.EntityNames, tag.Action));
                     try
                     {
                        ((Control)m_MyControl).Focus();
                     }
                     catch
                     {
                     }
                  }
               }
            }
            catch
            {
            }
         }

		#region MC_ContextMenuProxyCalls 
		/// <summary>
		/// Fills the context-menu enabled flags by querying each state by name through
		/// ProxyCall_Bool. If one call throws, that flag and all later ones keep their incoming
		/// values.
		/// </summary>
		private void MC_BeforeContextMenuOpen(ref bool bCopy_Active, ref bool bCut_Active, ref bool bUndo_Active, ref bool bRedo_Active, ref bool bProp_Fraction_Active, ref bool bProp_Table_Active, ref bool bProp_Fenced_Active, ref bool bProp_Action_Active, ref bool bStyle_Active)
		{
			try
			{
				bCopy_Active = ProxyCall_Bool("pub_CopyActive");
				bCut_Active = ProxyCall_Bool("pub_CutActive");
				bUndo_Active = ProxyCall_Bool("pub_UndoActive");
				bRedo_Active = ProxyCall_Bool("pub_RedoActive");

				bProp_Fraction_Active = ProxyCall_Bool("pub_Prop_Fraction_Active");
				bProp_Table_Active = ProxyCall_Bool("pub_Prop_Table_Active");
				bProp_Fenced_Active = ProxyCall_Bool("pub_Prop_Fenced_Active");
				bProp_Action_Active = ProxyCall_Bool("pub_Prop_Action_Active");
				bStyle_Active = ProxyCall_Bool("pub_Prop_Style_Active");
			}
			catch
			{
			}
		}
		#endregion

		#region Handler
		/// <summary>
		/// Takes the message from the first public property of the event args by reflection. It is
		/// shown only when m_ShowInfobox is set.
		/// </summary>
		private void OnTypeInfo(object sender, EventArgs e)
		{
			string sMsg = "";
			try
			{

				sMsg = (string)e.GetType().GetProperties()[0].GetValue(e, null);
				if  (m_ShowInfobox)
					m_InfoBox.InfoText1 = sMsg;
            }
            catch
            {
            }
        }
        /// <summary>
        /// Reads ErrorMessage, ErrorLine and ErrorPos by reflection, each in its own try. A missing
        /// or unconvertible property leaves that value at "" or 0, and the message is trimmed. The
        /// collected values are then raised as an MC_ValidationErrorEventArgs.
        /// </summary>
        private void OnValidationError(object sender, EventArgs e)
        {
            string sMsg = "";
            int nError_Line = 0;
            int nError_Pos = 0;
            try
            {

                sMsg = (string)e.GetType().GetProperty("ErrorMessage").GetValue(e, null);
                sMsg = sMsg.Trim();

            }
            catch
            {
            }
            try
            {

                nError_Line = Convert.ToInt32(e.GetType().GetProperty("ErrorLine").GetValue(e, null));
            }

            catch
            {
            }
            try
            {

                nError_Pos = Convert.ToInt32(e.GetType().GetProperty("ErrorPos").GetValue(e, null));
            }

            catch
            {
            }
            try
            {
                // Any exception from raising the event is swallowed.
                m_OnValidationError(this, new MC_ValidationErrorEventArgs(sMsg, nError_Line, nError_Pos));
            }

            catch
            {
            }

        }

        /// <summary>
        /// Forwards the focus gain with this control as sender, swallowing any exception.
        /// </summary>
        private void MathMLControl_GotFocus(object sender, System.EventArgs e)
        {
            try
            {
                m_OnEditorGotFocus(this, new EventArgs());
            }
            catch
            {
            }
        }

        /// <summary>
        /// Forwards the focus loss with this control as sender, swallowing any exception.
        /// </summary>
        private void MathMLControl_LostFocus(object sender, System.EventArgs e)
        {
            try
            {
                m_OnEditorLostFocus(this, new EventArgs());
            }
            catch
            {
            }
        }


        #endregion
    }
}
