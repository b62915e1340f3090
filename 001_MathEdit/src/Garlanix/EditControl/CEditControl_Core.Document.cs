/*
 * Manages the document lifecycle of the edit control: the autosave timer, zoom and formatting
 * calls passed on to m_Math, loading MathML or XHTML from text, files and open dialogs, saving
 * through the WebEQ path or the plain XML/JPG path, the save-changes prompt, bitmap and JPEG
 * export, and reactions to document property changes. Most members share FileName,
 * ChangedSinceLoad, m_Application and the m_Math document object. The main rule on order is that
 * each action that replaces the document first calls SaveBeforeNew and stops when it returns
 * false. A successful load then scrolls back to the top-left and repaints. Most steps are wrapped
 * in try blocks whose catches ignore errors, so a failed step usually leaves the earlier state in
 * place instead of throwing to the caller.
 */
namespace Garlanix.EditControl
{
  //******************************************************
  public partial class CEditControl_Core : System.Windows.Forms.UserControl
  //******************************************************
  {
    //====================================
    private void RE_Check_Math_Core()
    //====================================
		{
			try
			{
				// The core is built only on the first call, and later calls reuse it. A
				// construction exception is swallowed, so m_Math_Core can stay null;
				// API_Export2Image and API_SaveAsJPEG then fail inside their own try blocks and
				// return null or false.
				if(m_Math_Core==null)
					m_Math_Core = new MathEdit.CMath_Core(this.RE_StrokeRendering, this.m_OperatorDictionary, this.m_FontCollection, this.m_Entities, this.m_MathMLEntityManager, this.m_Types);
			}
			catch
			{
			}
		}

		//====================================
    public bool AutoSave_Active
    //====================================
    {
      get
      {
				// Reports whether a timer object exists, not whether it is currently enabled.
				// AutoSave_StopTimer always nulls the field, so the value goes false after every
				// stop.
				if(this.m_Timer!=null)
					return true;
				return false;
      }
    }
            
    //======================================
    public int AutoSave_Minutes
    //======================================
		{
      get
      {
				return this.m_AutoSave_Minutes;
      }
      // Setting this only stores the number. A running timer keeps its old interval until
      // AutoSave_StartTimer is called again.
      set
      {
				this.m_AutoSave_Minutes = value;
      }
    }
		
		//========================================
		public void AutoSave_StopTimer()
		//========================================
    {
      //=======================================
      // Stop autosave timer and release objects
      //=======================================  
      try
      {
				if(this.m_Timer!=null)
					this.m_Timer.Stop();
				// The reference is dropped even when no timer existed, so AutoSave_Active reads
				// false after every call.
				this.m_Timer=null;
      }
      catch
      {
				// Even if Stop throws, the timer is forgotten, so the control never reports
				// autosave as active after a stop attempt.
				this.m_Timer=null;
      }
    }
    
    //=====================================
    public void AutoSave_StartTimer(int minutes)
		//=====================================
    {
      try
      {
				// Stopping first means a repeated start never leaves an older timer ticking with
				// its own Tick handler beside the new one.
				this.AutoSave_StopTimer();
				this.AutoSave_Minutes = minutes;

				// Zero or negative minutes switch autosave off but are still stored in
				// AutoSave_Minutes.
				if(minutes>0)
				{
					this.m_Timer = new System.Windows.Forms.Timer();
					// A System.Windows.Forms.Timer raises Tick on the UI thread, so AutoSave can
					// touch the cursor and control state directly.
					this.m_Timer.Tick += new System.EventHandler(AutoSave);
					// Minutes become milliseconds; for example, 5 minutes gives 5*60*1000 = 300000
					// ms. The product is int arithmetic, so values above about 35791 minutes
					// exceed Int32 range. Any exception raised while setting up the timer lands in
					// the catch below, which leaves autosave stopped.
					this.m_Timer.Interval = (minutes)*60*1000;
					this.m_Timer.Start();
				}
				else
					this.AutoSave_StopTimer();
      }
      catch
      {
				// After any failure during setup, no timer is left behind, so AutoSave_Active is
				// false.
				this.AutoSave_StopTimer();
      }
    }

    //=========================================================
    public void AutoSave(object sender, System.EventArgs e)
    //=========================================================
    {
      // Adapts the timer's event signature to the parameterless AutoSave.
      AutoSave();
    }
		
		//================================
    public void AutoSave()
		//================================
    {
      //===============================
			// 12.3.2005 Only in WebEQ
			//===============================
			if((this.m_Application==MathEdit.enumApplication.WebEQ))
			{
				// Only WebEQ documents are backed up, so in other modes a running timer just ticks
				// with no effect. The backup goes through save(name, true), whose true flag leaves
				// FileName, ChangedSinceLoad and the after-save event untouched, so the document
				// still counts as unsaved under its real name.
				try
				{
					//====================================
					this.Cursor=System.Windows.Forms.Cursors.WaitCursor;
					//====================================
					try
					{
						//========================================
						// Set Backup file name
						//========================================
						string backup_FileName ="";
						string path            ="";
						string fileTitleWithoutExtension  ="";
						string fileExtension   ="";
						// The backup sits next to the current file with a prefix added to the
						// name; for example, FileName "C:\docs\paper.html" gives
						// "C:\docs\s4s_BAK_paper.html". Any exception from building the name or
						// saving is swallowed by the inner catch, and the refresh and cursor reset
						// below still run.
						path                   = System.IO.Path.GetDirectoryName(FileName);
						fileTitleWithoutExtension = System.IO.Path.GetFileNameWithoutExtension(FileName);
						fileExtension          = System.IO.Path.GetExtension(FileName);
						//=====================================
						backup_FileName        = path + "\\" + "s4s_BAK_"+ fileTitleWithoutExtension + fileExtension;
						//=====================================

						//=====================================
						try
						{
							// A failure while raising the status event is ignored so that the
							// backup save still takes place.
							this.Event_OnUpdateInfo(this,new Event_UpdateInfo_EventArgs("Saving backup file: \"" + backup_FileName + "\" ..."));  
						}
						catch
						{
						}

						//=====================================
						this.save(backup_FileName, true);
						//=====================================
					}
					catch
					{
					}
					//=====================================
					this.Refresh_And_Send_Events();
					//=====================================
					this.Cursor=System.Windows.Forms.Cursors.Default;
					//=====================================
				}
				catch(System.Exception e)
				{
					// Only failures outside the inner try, such as in the refresh, reach this
					// message box.
					System.Windows.Forms.MessageBox.Show(e.Message);
				}
			}
		}
		
    //===============================================
    public void ZoomIn()
    //===============================================
    {
      try
      {
        // Each step scales by 10 percent; for example, 12 becomes 13.2. ZoomOut divides by the
        // same factor, so one step in and one step out return to the start apart from float
        // rounding.
        this.FontSize = (float)this.FontSize*(float)1.10;
      }
      catch
      {
      }
    }
    
    //=============================================
    public void ZoomOut()
    //=============================================
    {
      try
      {
        // For example, 13.2 / 1.10 gives back about 12. Repeated steps shrink the size
        // geometrically and never reach zero.
        this.FontSize = (float)this.FontSize/(float)1.10;
      }
      catch
      {
      }
    }
        
    #region "Configuration"
    //===========================================================
    public void set_XMLSchema(string XHTMLSchema, string MathMLSchema)
    //===========================================================
    {
        // Both schemas go straight to m_Math, with no null check here, unlike setConfiguration.
        this.m_Math.set_XMLSchema(XHTMLSchema,MathMLSchema);
    }

    //===========================================================
    public void setConfiguration(MathEdit.Configuration Configuration)
    //===========================================================
    {
			// The configuration is kept in m_Configuration even when m_Math is null. It is passed
			// on only when m_Math already exists.
			this.m_Configuration = Configuration;
			if(this.m_Math!=null)
				this.m_Math.setConfiguration(Configuration);
    }
    #endregion

    #region "Antialiasing"
		
    //===================================================
    public void setAntiAlias(bool antiAlias)
    //===================================================
    {
      // Only stores the flag; nothing is redrawn in this method.
      this.m_AntiAlias = antiAlias;
		}
		#endregion

    #region "Fonts"
		//=========================================================================
    public void SetFontCollection(Garlanix.FontCollection.CFontCollection FontCollection)
		//=========================================================================
    {
      try
      {
				// The field is assigned before it is passed on, so it keeps the new collection
				// even if m_Math is null and the next line's exception is swallowed.
				this.m_FontCollection = FontCollection;
				this.m_Math.setFontCollection(this.m_FontCollection);
      }
      catch
      {
      }
		}
		#endregion

    #region "Width"    
    //===================================================
    public void setTextWidth(int width)
    //===================================================
    {
      try
      {
        // Any failure to set the width is ignored, so the old width stays in effect.
        this.m_Math.CORE_TextWidth = width;
      }
      catch
      {
      }
		}
		#endregion

    #region "Style/color"
    //===================================================
    public void setTextStyle(int style)
    //===================================================
    {
			// Each style and colour setter follows the same three steps: change m_Math, schedule a
			// repaint, and give focus back to the control so that typing continues in the editor.
			this.m_Math.setTextStyle(style);
			this._Invalidate();
			this.Focus();
    }
    //===================================================
    public void setColor(System.Drawing.Color color)
    //===================================================
    {
			// Same pattern as setTextStyle, for the foreground colour.
			this.m_Math.setColor(color);
			this._Invalidate();
			this.Focus();
    }
    //===================================================
    public void setBackColor(System.Drawing.Color color)
    //===================================================
    {
			// Same pattern, for the background colour.
			this.m_Math.setBackColor(color);
			this._Invalidate();
			this.Focus();
    }
    #endregion

    #region "Font size"
    //==================================================
    public void setFontSize(int fontPTSize)
    //==================================================
    {
			// The float overload below ends here after turning a percentage of CORE_FontSize into
			// whole points with Math.Round. For example, 12 at 150 gives 18, and 10 at 125 gives
			// 12.5, which rounds to even as 12.
			this.m_Math.setFontPTSize(fontPTSize);
			this._Invalidate();
			this.Focus();
		}
    //==================================================
    public void setFontSize(float percentage)
    //==================================================
    {
			// a percentage of the document font size
			this.setFontSize((int)System.Math.Round(this.m_Math.CORE_FontSize * percentage / 100));
		}
		#endregion

    #region "Table of Contents"
    //====================================
    public void TableOfContents_Update()
    //====================================
    {
			// The repaint and the node-visibility check are triggered only when m_Math reports
			// that the table actually changed.
			if(this.m_Math.Update_TableOfContents())
			{
				this.m_CheckNodeVisible = true;
				this._Invalidate();
			}
    }

    //====================================================
    public void TableOfContents_Insert()
    //====================================================
    {
			// A newly inserted table is updated right away so that its entries are filled in. The
			// update then repaints again if it changed anything.
			if(this.m_Math.Insert_TableOfContents())
			{
				this.m_CheckNodeVisible = true;
				this._Invalidate();
				this.TableOfContents_Update();
			}
    }
		#endregion

    #region "Numbering and Crossreference update"
    //=======================================================================
    public void _Numbering_and_Reference_Update(MathEdit.Node.enumRenderMode RenderMode)
    //=======================================================================
    {
      // Runs both numbering passes and then picks the render mode. With no change, the caller's
      // RenderMode is used as given. With a change, the caller's mode is not used: the mode
      // becomes topFrame unless it was already complete.
      try
      {
	      //=================================================
				bool RELATIVE_Numberings_and_References_UPDATED=false;
				bool CROSS_Numberings_and_References_UPDATED=false;
	      //=================================================
				RELATIVE_Numberings_and_References_UPDATED = this.m_Math.Update_SectionNumbering();
				// Both updates run before the check, so cross-references are refreshed even when
				// section numbering has already changed; a single || expression would skip the
				// second call.
				CROSS_Numberings_and_References_UPDATED    = this.m_Math.Update_CrossReferences();
	      //=================================================
	      if(!(RELATIVE_Numberings_and_References_UPDATED || CROSS_Numberings_and_References_UPDATED)) //  no  update
		      //=================================================
	      {
				  // With nothing renumbered, the caller decides how much is redrawn.
				  this.m_Math.CORE_RenderMode = RenderMode;
	      }
	      else//  update
      	{
	      //=================================================
					if(this.m_Math.CORE_RenderMode != MathEdit.Node.enumRenderMode.complete)
						this.m_Math.CORE_RenderMode = MathEdit.Node.enumRenderMode.topFrame;

						// After the step above, the mode is complete or topFrame, so this branch
						// runs on each update that changed something.
						if(this.m_Math.CORE_RenderMode == MathEdit.Node.enumRenderMode.topFrame || this.m_Math.CORE_RenderMode == MathEdit.Node.enumRenderMode.complete)
						{	
						// Marks the root row as changed so that it is laid out again, but an
						// 'added' state is left alone so it is not replaced.
						if(this.m_Math.RowNode.renderState != MathEdit.Node.enumRenderState.added)
							this.m_Math.RowNode.renderState  = MathEdit.Node.enumRenderState.changed;
	      //=================================================
						}
	      }
      }
      catch
      {
      }
    }//procedure
    #endregion

    #region "Load MathML"
    //=========================================================================
		public void LoadMathML(string sXML, bool bValidate)
    //=========================================================================
    {
      // Null or empty text does nothing at all, not even a repaint or a focus change. W3CMathML is
      // true only when a customizing configuration exists and asks for WebEQ compliance.
      if(sXML!=null && sXML.Length>0)
      {
				// 30-7-2004
				bool W3CMathML = false;
				//=========================================
				// disable math bug fix
				if(this.m_CustomizingConfiguration!=null  && this.m_CustomizingConfiguration.m_WebEQ_Compliant==true )
					W3CMathML = true;
				
				//=========================================
				if(this.m_Math.LoadMathML(sXML, bValidate, W3CMathML))
				{
					// On success the view scrolls back to the top-left corner and FileName is
					// cleared. The text has no file behind it, so a later save() goes through
					// SaveAs.
					this.OffsetX=0;
					this.OffsetY=0;
					this.m_vScrollBar.Value = 0;                                           
					this.m_vScrollBar.Invalidate();
					this.m_hScrollBar.Value = 0;                                           
					this.m_hScrollBar.Invalidate();
					// Clearing the name is also what lets NewMathMLDocument leave FileName unset
					// without clearing it itself.
					this.FileName = "";
				}
				//=========================================
				this._Invalidate();
				//=========================================
				this.Focus();
      }
    }//procedure

    #region "from File"    
		//========================================================================
    public void LoadMathML_FromFile(string sFileName)
		//========================================================================
    {
      try
      {
        if(sFileName !=null && sFileName.Length>0)
        {
					// A cancel in the save prompt returns here, but the finally block below still
					// raises the load-complete event.
					if(!SaveBeforeNew()) return;
					this.Cursor=System.Windows.Forms.Cursors.WaitCursor;
					//=================================
					this.Cursor=System.Windows.Forms.Cursors.WaitCursor;
					//=================================
          try
          {
						//================================
            if(this.m_Math.LoadMathML_FromFile(sFileName))
						{
							this.OffsetX=0;
							this.OffsetY=0;
							this.m_vScrollBar.Value = 0;                                           
							this.m_vScrollBar.Invalidate();
							this.m_hScrollBar.Value = 0;                                           
							this.m_hScrollBar.Invalidate();
							// A freshly loaded file is rendered completely, and Update paints it
							// at once instead of waiting for the message loop. This method does
							// not assign FileName itself.
							this._Invalidate(MathEdit.Node.enumRenderMode.complete);
							//===================================
							this.Update();
						}
						//===================================
          }
          catch
          {
          }
          // Reached whether or not the load succeeded, since the inner catch swallows errors.
          this.Cursor=System.Windows.Forms.Cursors.Default;
						  this.Focus();
        }
		  }
		  catch
		  {
			}
      finally
      {	
				try
				{
					// Raised exactly once per call: after a success, a failure, a cancelled save
					// prompt or an empty file name.
					this.Event_OnLoadComplete(this,new Event_LoadComplete_EventArgs());
				}
				catch
				{
				}
			}
    }//procedure
		#endregion

		#region "NewMathML"
    //==============================================================
		public bool NewMathML()
    //==============================================================
    {
      // Returns true whenever the dialog is confirmed, whether or not the SaveBeforeNew inside the
      // chosen method let the new document through.
      MathEditor.CDlgNew dlg = new MathEditor.CDlgNew();
      if(dlg.ShowDialog()==System.Windows.Forms.DialogResult.OK)
      {
    		if(dlg.DisplayStyle) //display
    			this.NewMathMLDocument();
  			else // Inline
  			  this.NewMathMLDocument_Inline();
  			return true;
      }
      return false;
    }
    
    //==============================================================
		public void NewMathMLDocument()
    //==============================================================
		{
			if(!this.SaveBeforeNew()) return;
			
			// display='block' makes the empty formula display style. The inline variant omits the
			// attribute, which in MathML means inline.
			string xmlHeader="<?xml version='1.0' ?><math xmlns='http://www.w3.org/1998/Math/MathML' display='block'><mrow/></math>"; 
			// The mode is set before loading because SaveAs later reads m_ApplicationMode to
			// choose its file filters.
			this.m_ApplicationMode = enum_Mode.MathML;
			this.LoadMathML(xmlHeader,false);
    }

    //=========================================================================
		public void NewMathMLDocument_Inline()
    //=========================================================================
		{
			if(!this.SaveBeforeNew()) return;
			// Unlike the block variant, FileName is cleared here before the load as well as on
			// success inside LoadMathML.
			this.FileName="";
			string xmlHeader="<?xml version='1.0' ?><math xmlns='http://www.w3.org/1998/Math/MathML' ><mrow/></math>"; 
			this.m_ApplicationMode = enum_Mode.MathML;
			this.LoadMathML(xmlHeader,false);
		}
		#endregion

		#region "OpenMathMLFile"
    //==============================================================
		public void OpenMathMLFile()
    //==============================================================
		{
			try
			{
				//=====================
				System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();
				//=====================
				try
				{
					//=====================
					dlg.Filter = "XML|*.xml|MML|*.mml|JPG|*.jpg";
					// FilterIndex is 1-based, so the XML entry is preselected.
					dlg.FilterIndex = 1;
					dlg.AddExtension = true;
					dlg.DefaultExt = "xml";
					//=====================
      		if(dlg.ShowDialog()==System.Windows.Forms.DialogResult.OK && dlg.FileName.Length>0)
						this.LoadMathML_FromFile(dlg.FileName);
				}
				catch
				{
				}
				// Focus returns to the editor whether the dialog was confirmed, cancelled or
				// failed.
				this.Focus();
			}
			catch
			{
			}
		}
		#endregion

    //==============================================================
		public void NewXHTMLDocument()
    //==============================================================
		{
			// Does not ask to save. Callers such as load(string) have already run SaveBeforeNew
			// before they fall back to this.
			this.m_Math.NewXHTMLDocument();
			// A fresh empty document starts as unchanged, so the next SaveBeforeNew does not
			// prompt for it unless a file name is set but missing on disk.
			this.m_Math.ChangedSinceLoad=false;
			this._Invalidate();
		}
		#endregion
		
		#region "file load"
		
    //=============================================================================
    public void load()
    //=============================================================================
    {
      System.Windows.Forms.OpenFileDialog _OpenFileDialog =new System.Windows.Forms.OpenFileDialog();
      try
      {
      //===============================
      // 12.3.2005   Only WebEQ
      //===============================
			if(this.m_Application==MathEdit.enumApplication.WebEQ)
			{		  
			  //=============================================================
			  string currentFileExtension = "";
			  
			  // Turns the current file's extension into a bare upper-case word; for example,
			  // "paper.Html" gives ".Html", then "HTML". An empty or failing FileName leaves the
			  // word empty, which falls to the XML filter.
			  try
			  {
				//=============================================================
				currentFileExtension   = System.IO.Path.GetExtension(FileName);
				//=============================================================
	      //===============================
	      if(currentFileExtension.Length>0)
		      //===============================
				{
					if(currentFileExtension[0]=='.')
		  		currentFileExtension = currentFileExtension.Substring(1, currentFileExtension.Length-1);
					currentFileExtension = currentFileExtension.Trim();
					currentFileExtension = currentFileExtension.ToUpper();
				}
				//=============================================================
			  }
			  catch
			  {
			  }
			  //==============================================================
			  
			  if(currentFileExtension=="HTML")
			  {
					// When the open file is HTML, HTML is listed first and so preselected;
					// otherwise XML comes first.
					_OpenFileDialog.Filter = "HTML|*.html|XML|*.xml";
					_OpenFileDialog.FilterIndex = 1;
					_OpenFileDialog.AddExtension = true;
					_OpenFileDialog.DefaultExt = "html";
				}
			  else//"XML"
			  {
					_OpenFileDialog.Filter = "XML|*.xml|HTML|*.html";
					_OpenFileDialog.FilterIndex = 1;
					_OpenFileDialog.AddExtension = true;
					_OpenFileDialog.DefaultExt = "xml";
				}  
			}
			else//MATHEML
			{
				// Outside WebEQ, the dialog offers XML, MML and JPG.
				_OpenFileDialog.Filter = "XML|*.xml|MML|*.mml|JPG|*.jpg";
				_OpenFileDialog.FilterIndex = 1;
				_OpenFileDialog.AddExtension = true;
				_OpenFileDialog.DefaultExt = "xml";
			} 
			//=====================
  		if(_OpenFileDialog.ShowDialog()==System.Windows.Forms.DialogResult.OK && _OpenFileDialog.FileName.Length>0)
			{
      	//===========================
      	this.load(_OpenFileDialog.FileName);						
			}
      }
      catch
      {
      }
      finally
      {
      	//=========================
      	try
      	{
          // The dialog is disposed in finally, so it is released even when loading throws.
          _OpenFileDialog.Dispose();
      	}
      	catch
      	{
      	}
        //=========================
      }
      // Runs after the finally block, on success and on cancel.
      this.Focus();
    }//procedure

    //==================================================================
    public void load(string sFileName)
    //==================================================================
		{
	  	try
	  	{
				//====================================================
				// Verify access rights to load from xml file
				//====================================================
				if(sFileName !=null && sFileName.Length>0)
				{
					// A path that fails validateForLoad is ignored without a message; only Focus
					// and the load-complete event follow.
					MathEdit.CFilePath f = new MathEdit.CFilePath(sFileName);
					if(f.validateForLoad())
					{
						//===============================
						if(!this.SaveBeforeNew()) return;
						// The wait cursor is set only after SaveBeforeNew has passed, so a
						// cancelled prompt leaves the cursor unchanged.
						this.Cursor=System.Windows.Forms.Cursors.WaitCursor;
						//===============================

						//===============================
						bool LOAD_WITH_SUCCESS = true;
						// Stays at initial if the inner load throws, which, together with the flag
						// below, sends the call into the new-document branch.
						MathEdit.enum_LoadResult loadfile =MathEdit.enum_LoadResult.initial;
						//=================================
						this.Cursor=System.Windows.Forms.Cursors.WaitCursor;
						//=================================
						try
						{
							//================
							loadfile = this.load(sFileName, this.m_Application);
							//================
						}
						catch
						{
							// An exception counts as failure, just like a result other than
							// file_OK.
							LOAD_WITH_SUCCESS = false;
	  				}
						//=================================
						this.Cursor=System.Windows.Forms.Cursors.Default;
						//=================================
	      	
				
						//=================================
						if(LOAD_WITH_SUCCESS && loadfile == MathEdit.enum_LoadResult.file_OK)
						{
							//===================================
		          if(this.m_Application==MathEdit.enumApplication.WebEQ)
		          //===================================
		          {
									// The extension of the file just loaded picks the save format:
									// .HTML turns on images for formulas, .XML turns it off, and
									// any other extension keeps the current setting.
									if(System.IO.Path.GetExtension(this.FileName).ToUpper()==".HTML")
										this.XHTML_plus_MathImages = true;
									else if(System.IO.Path.GetExtension(this.FileName).ToUpper()==".XML")
										this.XHTML_plus_MathImages = false;
		          }
						}
						else//ERROR => NEW DOCUMENT
						{
							//===================================
							this.FileName = "";
							//===================================
							if(this.m_Application==MathEdit.enumApplication.WebEQ)
							{
								// After a failed load FileName is empty and a blank document
								// replaces the old one: an XHTML page in WebEQ, otherwise the
								// new-formula dialog. The return skips Focus, but the finally
								// block still raises the load-complete event.
								this.NewXHTMLDocument();
								return;
							}
							// NewMathML asks again through SaveBeforeNew before it replaces the
							// document.
							this.NewMathML();
							return;
						}
					}
					//=========================================
  				this.Focus();
				}//
	  	}
      catch
      {
      }
      finally
		  {	
		  	try
		  	{
		  	  // Raised exactly once per call, including early returns and ignored file names.
		  	  this.Event_OnLoadComplete(this,new Event_LoadComplete_EventArgs());
		  	}
		  	catch
		  	{
		  	}
			}
		}//procedure
		
    #region "LOADING - subprocedures"
    //======================================================================================================================
    private MathEdit.enum_LoadResult load(string sFileName, MathEdit.enumApplication application)
    //======================================================================================================================
    {
      // The old name is kept so that any outcome other than file_OK restores it.
      string sCurrrentFile = "";
      
      sCurrrentFile = this.FileName;
			this.Cursor=System.Windows.Forms.Cursors.WaitCursor;
      MathEdit.enum_LoadResult FILE_STATE = MathEdit.enum_LoadResult.initial;
      try
      {
				// The XHTML loader is used whatever the application argument is. The result
				// decides whether the control takes over the new name and view state.
				FILE_STATE = this.m_Math.LoadXHTML(sFileName);
        if(FILE_STATE == MathEdit.enum_LoadResult.file_OK)
				{
          // FileName changes only on file_OK. Scroll offsets and scrollbars reset to the origin,
          // and a complete render plus Update paints the new document at once.
          this.FileName = sFileName;
					this.OffsetX=0;
					this.OffsetY=0;
					this.m_vScrollBar.Value = 0;                                           
					this.m_vScrollBar.Invalidate();
					this.m_hScrollBar.Value = 0;                                           
					this.m_hScrollBar.Invalidate();
					this._Invalidate(MathEdit.Node.enumRenderMode.complete);
					
					this.Update();

					//===============================================================
	  			try
	  			{
						// A running autosave is restarted with the same minutes, so the next
						// backup comes a full interval after loading. An inactive autosave is not
						// started here.
						if(this.m_Application==MathEdit.enumApplication.WebEQ && this.AutoSave_Active && this.AutoSave_Minutes>0)
							this.AutoSave_StartTimer(this.AutoSave_Minutes);  
	  			}
	  			catch
	  			{
	  			}
				}
      }
      catch
      {
      }
      
      // A failure, or an exception before the state became file_OK, leaves FileName as it was
      // before the call.
      if(FILE_STATE != MathEdit.enum_LoadResult.file_OK)
        this.FileName = sCurrrentFile;

      this.Cursor=System.Windows.Forms.Cursors.Default;
      // Returns initial when LoadXHTML threw, otherwise the loader's own result.
      return FILE_STATE;
    }
		#endregion
    #endregion
        
    #region "SAVING - procedures"
    #region "save"
		//================================================
    public void save()
		//================================================
    {
      // A document without a file name goes through the Save As dialog instead.
      if(this.FileName.Length>0)
      {
				//===============================================================
				this.Cursor=System.Windows.Forms.Cursors.WaitCursor;
				//===============================================================
				try
				{
	        // false marks a user save, so FileName, ChangedSinceLoad and the after-save event are
	        // updated inside.
	        this.save(this.FileName, false);
				}
				catch
				{
				}
				this.Cursor=System.Windows.Forms.Cursors.Default;
      }
      else
        this.SaveAs();
    }
    
    //======================================================
    public void save(string sFile, bool bAutoSave_Engine)
    //======================================================
    {
			//================================================
			if(this.m_Application==MathEdit.enumApplication.WebEQ)
			//================================================
			{
				// When the check fails, nothing is written and neither FileName nor
				// ChangedSinceLoad changes.
				if(this.SciWriter_Trial_Check())
				{
					//=============================
					if(this.XHTML_plus_MathImages)
					//=============================
					{
						//==============================
						if(!bAutoSave_Engine) this.Cursor=System.Windows.Forms.Cursors.WaitCursor;
						//==============================
						try
						{
							//=========================================================================
							string fileTitleWithoutExtension      = System.IO.Path.GetFileNameWithoutExtension(sFile);
							// Formula images go into a folder named after the file title; for
							// example, "paper.html" gives "paper_files". The name is passed
							// without a directory. After the images are saved, altimg attributes
							// are removed from the document, and a failure there is ignored.
							string image_FolderPath  = fileTitleWithoutExtension + "_files";
							//=========================================================================
							//=======================================
							this.m_Math.Save_XHTML_Math2Images(sFile, image_FolderPath, false);
							//=======================================
							try
							{
								//===============================
								this.m_Math.Remove_Math_altimg_Attributes();
								//===============================
							}
							catch
							{
							}
							//======================================
							if(!bAutoSave_Engine)
								this.ChangedSinceLoad=false;
							//=======================================
						}
						catch
						{
						}
						//======================================================
						if(!bAutoSave_Engine) this.Cursor=System.Windows.Forms.Cursors.Default;
						//======================================================
					}//true conditions
					else
					{
						// For a user save in plain XML mode, an active autosave first writes a
						// backup of the file under its current FileName, before sFile is written.
						if(!bAutoSave_Engine)
						{
							try
							{
								//===================
								if(this.m_Application==MathEdit.enumApplication.WebEQ && this.AutoSave_Active)
									this.AutoSave();
								//===================
							}
							catch
							{
							}
						}

						//================================
						// Check file path
						// security reasons
						//================================
						MathEdit.CFilePath f = null;
						// Starts true, and becomes false when validateForSave rejects the path or
						// throws. In that case nothing is written and ChangedSinceLoad keeps its
						// value.
						bool bRightToSave =true;
						
						try
						{
							try
							{
								f = new MathEdit.CFilePath(sFile);
								if(!f.validateForSave())
									bRightToSave =false;
							}
							//====================================================
							catch
							{
								bRightToSave=false;
							}
							//================================
							if(bRightToSave)
							{
								//=========================
								if(this.m_Math!=null && sFile.Length>0)
									this.m_Math.save(sFile, false);
								//========================================
								if(!bAutoSave_Engine)
									this.ChangedSinceLoad=false;
							}
						}
						catch
						{
						}
					}//---check for permissions
					//================================
					if(!bAutoSave_Engine)
					{
						// Runs after either WebEQ branch for each user save that passed the trial
						// check: FileName takes the target name and listeners, if any, are told.
						this.FileName = sFile;
						if(this.Event_OnAfterDocumentSaved!=null)
							this.Event_OnAfterDocumentSaved(this, new Event_AfterDocumentSaved_EventArgs(this.FileName));
					}
				}
			}//WebEQ
			//==============================================
      else//MathEditor
      {
	      //===================================
	      if(System.IO.Path.GetExtension(sFile).ToUpper()==".JPG")
	      {
	        int ImgBaseline=0;
	    	  int ImgResolution = 0;
		      //===============================
	        try
	        {
			    	// A resolution of 0 becomes 96 dpi. If reading the property throws,
			    	// ImgResolution stays 0 and is passed on as it is.
			    	ImgResolution = this.JpegImageResolution;
			    	if(ImgResolution==0)
			    	  ImgResolution = 96;
			  	}
				  catch
				  {
				  }
	        // Writes black on white with no bold or italic at the current font size. The baseline
	        // it reports is not used. The return skips Focus and changes neither FileName nor
	        // ChangedSinceLoad.
	        this.API_SaveAsJPEG(sFile, this.FontSize, System.Drawing.Color.Black, System.Drawing.Color.White, false, false, System.Drawing.Imaging.PixelFormat.Format32bppArgb, ImgResolution, ref ImgBaseline);
	        return;
        }
	      //===============================
        else//XML
        {
					// Any other extension is written as XML and becomes the current file, now
					// unchanged.
					if(this.m_Math!=null && sFile.Length>0)
      	  	  this.m_Math.save(sFile, false);
					this.FileName=sFile;
					this.ChangedSinceLoad=false;
      	}//XML
      }
			this.Focus();
    }
    #endregion

		#region "save as"
		//================================================
		public void SaveAs()
		//================================================
    {
      // The old name decides below whether the old document is offered for saving before writing
      // the new one.
      string oldFileName = "";
      oldFileName = this.FileName;
      
      string sFileName_New = "";
      // If a file was already open, SaveBeforeNew runs after the dialog, so unsaved edits can
      // first be written under the old name. The document is then saved under the new name and
      // marked unchanged.
      if(this.SaveAs(ref sFileName_New))
      {
				//=============================================
				if(oldFileName.Length>0)
				  this.SaveBeforeNew();
				//=============================================
	      this.save(sFileName_New, false);
	      // Clears the flag even on the JPG path, which does not clear it itself.
	      this.ChangedSinceLoad=false;
  	  }  
    }
    
    //================================================
    public bool SaveAs(ref string sFileName_New)
    //================================================
    {
      bool bSaveAs=false;
      //=========================
      System.Windows.Forms.SaveFileDialog _SaveFileDialog =new System.Windows.Forms.SaveFileDialog();
      //=========================
      try
      {
			  // Reset returns the dialog's properties to their defaults before they are filled in.
			  _SaveFileDialog.Reset();
				//===============================
				string path              ="";
				string fileExtension     ="";
				//===============================
        if(this.FileName!=null && this.FileName.Length>0)
        {
					//===============================
					path              = System.IO.Path.GetDirectoryName(this.FileName);
					// The filter follows the current file's extension; for example,
					// "C:\docs\a.mml" gives "MML|*.mml". A name without an extension falls back to
					// xml.
					fileExtension     = System.IO.Path.GetExtension(this.FileName);
					//===============================
	  	   	if(fileExtension.Length>0)
			   	{
				   	if(fileExtension[0]=='.')
					   	fileExtension = fileExtension.Substring(1, fileExtension.Length-1);
				   	}
					else 
					 fileExtension = "xml";
					    
					_SaveFileDialog.InitialDirectory = path;
					// The full current path is prefilled, and its folder is used as the starting
					// directory.
					_SaveFileDialog.FileName         = this.FileName;
					_SaveFileDialog.Filter           = fileExtension.ToUpper() + "|*." + fileExtension;
				}
				else
				{
					
					// Without a file, the dialog starts in the recent folder. In WebEQ mode the
					// extension follows XHTML_plus_MathImages: html with images, xml without.
					_SaveFileDialog.InitialDirectory = this.m_RecentFilePath;
					//=======================
    			if(this.m_ApplicationMode == enum_Mode.WebEQ)
					//=======================
		     	{
		    		if(XHTML_plus_MathImages)
		    	  {
							fileExtension = "html";
					    _SaveFileDialog.Filter           = fileExtension.ToUpper() + "|*." + fileExtension;
				  	}
		    	  else
					  {
							fileExtension = "xml";
					    _SaveFileDialog.Filter           = fileExtension.ToUpper() + "|*." + fileExtension;
				  	}
		    	}
		    	else
		    	{
						fileExtension = "xml";
				    _SaveFileDialog.Filter           = fileExtension.ToUpper() + "|*." + fileExtension;
					}
				}
		    
		    _SaveFileDialog.FilterIndex      = 1;
		    _SaveFileDialog.AddExtension     = true;
		    //=======================
	  		if(this.m_ApplicationMode == enum_Mode.WebEQ)
		    	_SaveFileDialog.DefaultExt       = fileExtension;
        else
        {
					// Outside WebEQ mode, this replaces any filter chosen above, so the XML and
					// MML pair is always offered there.
					_SaveFileDialog.Filter           = "XML|*.xml|MML|*.mml";
		    	_SaveFileDialog.DefaultExt       = "xml";
	      }
	      //=========================
				_SaveFileDialog.CheckPathExists  = true;
				// RestoreDirectory puts the process's current directory back after the dialog
				// closes.
				_SaveFileDialog.RestoreDirectory = true;
	      //=========================
      if(_SaveFileDialog.ShowDialog()==System.Windows.Forms.DialogResult.OK && _SaveFileDialog.FileName.Length>0)
      {
				// Only a confirmed dialog with a non-empty name fills the ref argument. Otherwise
				// it keeps the caller's value.
				sFileName_New = _SaveFileDialog.FileName;
				bSaveAs=true;
			}
      }
      catch
      {
      }
      finally
      {
			//=========================
			try
			{
				// Disposed in finally so the dialog is released on every path.
				_SaveFileDialog.Dispose();
			}
			catch
			{
			}
			//=========================
      }
      // false on cancel, on an empty name or on any exception.
      return bSaveAs;
		}
		#endregion
		
		#region "SaveBeforeNew()"
    //===================================================
    public bool SaveBeforeNew()
    //===================================================
    {
			//=======================
			bool backupFileIsMissing=false;
			//=======================
			try
			{
				// A named file that no longer exists on disk also counts as needing a save, even
				// with no edits since loading.
				if(this.FileName.Length>0 && !System.IO.File.Exists(this.FileName))
					backupFileIsMissing=true;
			}
			catch
			{
			}
			//=======================
    	if(this.ChangedSinceLoad || backupFileIsMissing)
    	{
    		//==============================
    		if(this.Enable_BuiltIn_SaveChangesDialog)
    		{
					//==============================
					if(this.m_Application==MathEdit.enumApplication.WebEQ)
					//==============================
					{
        	  //=======================
      	  	MathEdit.CDlgSaveChanges dlg = new MathEdit.CDlgSaveChanges(this.FileName,backupFileIsMissing);
      	  	//=======================
			  		try
			  		{
      	    // In the WebEQ branch the following action cannot be stopped: whatever the dialog
      	    // answer, the method goes on to clear ChangedSinceLoad and return true.
      	    dlg.ShowDialog();
      	    if(dlg.OK)
        	  //=======
        	  {
		        	// With no file name, Save As opens the dialog; otherwise the file is saved
		        	// under its current name.
		        	if(this.FileName=="")
      	  	  	this.SaveAs();
      	  	  else
      	  	    this.save();
      	  	}
      	  	}
      	  	catch
      	  	{
      	  	}
      	  	finally
					  {
				      //=========================
				      try
				      {
				        dlg.Dispose();
				      }
				      catch
				      {
				      }
			  	      //=========================
					}
					}
					else//MathEditor
					{
						// The prompt names the file when one exists; for example, "C:\docs\a.xml"
						// gives "Save changes to a.xml ?".
						string message="";
						string sTitle ="";
	  				try
	  				{
							if(this.FileName.Length>0)
							{
								sTitle            = System.IO.Path.GetFileName(this.FileName);
							}
	      		}
				    catch
				    {
				    }
						//=========================
						if(sTitle.Length>0)
							message = "Save changes to " + sTitle + " ?";
						else
							message = "Save changes?";
						//=========================
						System.Windows.Forms.DialogResult answer = System.Windows.Forms.MessageBox.Show(this, message, "MathML .NET Control", System.Windows.Forms.MessageBoxButtons.YesNoCancel, System.Windows.Forms.MessageBoxIcon.Exclamation);
						// Cancel stops the action that follows; only Yes saves, No just goes on; a Yes
						// whose save did not happen (Save As cancelled) stops it too.
						if(answer==System.Windows.Forms.DialogResult.Cancel)
							return false;
				   	if(answer==System.Windows.Forms.DialogResult.Yes)
			   	  //=======
			   	  {
	        	if(this.FileName=="")
    	  	  	  this.SaveAs();
		      	  else
		      	    this.save();
		      	  if(this.ChangedSinceLoad) return false;
		      	}
					}//mathEditor
				}//show dialog
	     	//=========================
	     	this.ChangedSinceLoad=false;
	     	//=========================
      }
      // true means the caller may go on. With the built-in dialog turned off, the changes are
      // simply dropped, since ChangedSinceLoad was cleared above.
      return true;
    }
		#endregion    
    #endregion

		#region "Export to bitmap"
		//===================================================================================
    public System.Drawing.Bitmap API_Export2Image(float fontSize, System.Drawing.Color ForeColor, System.Drawing.Color BackColor, 
    System.Drawing.Imaging.PixelFormat PixelFormat, 
    int nResolution, ref int ImgBaseLine)
    //===================================================================================
    {
      // Renders the current document XML to a bitmap through the lazily built core. Returns null
      // when the core is missing or rendering throws; ImgBaseLine is filled in by the core.
      System.Drawing.Bitmap saveImage=null;
      try
      {
				// Receives a status text from the core that this method does not use.
				string strMathExpressionConvertionISHandled="";
				//=============================
	      this.RE_Check_Math_Core();
				//=============================
        saveImage = this.m_Math_Core.CORE_MathML2Bitmap(this.getXML(false), fontSize, BackColor, ForeColor, false, false, PixelFormat, nResolution, ref ImgBaseLine, ref strMathExpressionConvertionISHandled);
      }
      catch
      {
      }
      return saveImage;
    }
		#endregion

    #region "Save as JPG"
    //=============================================================================================================
    public bool API_SaveAsJPEG(string fileName, float fontSize, System.Drawing.Color ForeColor, System.Drawing.Color BackColor, bool Bold, bool Italic, System.Drawing.Imaging.PixelFormat PixelFormat, int ImgResolution, ref int ImgBaseline)
    //=============================================================================================================
    {
      // Stays false unless the core reports success. A missing core or an exception also gives
      // false.
      bool bOK=false;
      string strMathExpressionConvertionISHandled="";
      
			try
			{
			//=============================
      this.RE_Check_Math_Core();
			//=============================
        this.SetRootNode_PT_FontSize(fontSize);
				//=======================
      	bOK = this.m_Math_Core.CORE_SaveAsJPG (fileName, this.getXML(false), fontSize, BackColor, ForeColor, Bold, Italic, PixelFormat, ImgResolution, ref ImgBaseline, ref strMathExpressionConvertionISHandled);
      	//=======================
			}
			catch
			{
			}
			finally
			{
        // Always runs, so the root-node font size call made before rendering is followed by this
        // call with -1 whether or not the save succeeded.
        this.SetRootNode_PT_FontSize(-1);
			}
      return bOK;
    }
    #endregion

    #region "Reload"
    //====================================
    private void Reload()
    //====================================
    {
      try
      {
      // Does nothing without a file name. In WebEQ the reload is left to Event_OnReload listeners;
      // otherwise the file is reloaded directly, which includes the SaveBeforeNew prompt.
      if(this.FileName.Length>0 && this.FileName.Length>0)
      {
        //========================================================================
        if(this.m_Application == MathEdit.enumApplication.WebEQ)
        //========================================================================
        {
        	try
        	{
        	  // A failure while raising the event is ignored.
        	  this.Event_OnReload(this,new Event_Reload_EventArgs());
        	}
        	catch
        	{
        	}
        }
        else
          this.LoadMathML_FromFile(this.FileName);
      }
      }
      catch
      {
      }
    }//procedure
    #endregion

   //======================================================================
    public bool DocumentProperties_Event_Enabled
    //======================================================================
    {
      // Gates the document-properties handler: when false, most changes are neither applied nor
      // marked as unsaved.
      get
      {
        return this.m_DocumentProperties_Event_Enabled;
      }
      set
      {
        this.m_DocumentProperties_Event_Enabled=value;
      }     
    }

		//=========================================
    private void DocumentProperties_Event_On_DocumentProperties_Changed(object sender, Garlanix.SciWriter_DocumentProperties.Event_DocumentProperties_EventArgs e)
    //=========================================
    {
      //====================================
      // AVOID BUG: ORDER OF FILE LOADING AND SETTING OF DOCUMENT PROPERTIES 
      //====================================
      if(this.m_LoadComplete)
      {
        //==========================================
        if(e.m_Change==Garlanix.SciWriter_DocumentProperties.enum_DocumentProperties_Changed.General)
        //==========================================
        {
          //================
          try
          {
            // Nothing in this handler runs until m_LoadComplete is set. For General changes,
            // listeners are told before the enabled check, so they hear of the change even when
            // the flag is off.
            this.Event_OnDocumentProperties_Changed(this,new Event_DocumentProperties_Changed_EventArgs(e.m_Change));
          }
          catch
          {
          }
          //================
          if(this.DocumentProperties_Event_Enabled)
          {
            // With events enabled, a General change marks the document dirty, restyles it, and
            // queues a complete numbering and reference update before the repaint.
            this.ChangedSinceLoad=true;
            this.Cursor=System.Windows.Forms.Cursors.WaitCursor;
            try
            {
        			this.m_Math.CORE_RenderMode =MathEdit.Node.enumRenderMode.complete;
              this.m_Math.setFontStyle(this.DocumentProperties);
			      	// Stores a pending update request; this handler does not run the update
			      	// itself.
			      	this.m_Numbering_and_Reference_Update = new CNumbering_and_Reference_Update(MathEdit.Node.enumRenderMode.complete, true);
        			this._Invalidate();
					
              //====================================
              this.Focus();
              //====================================
            }
            catch
            {
            }
            this.Cursor=System.Windows.Forms.Cursors.Default;
          }
          else
          {
            //================
            try
            {
              // With events disabled, only the font style is applied, and the document is not
              // marked as changed.
              this.m_Math.setFontStyle(this.DocumentProperties);
            }
            catch
            {
            }
            //================
	          this.DocumentProperties_Event_Enabled=true;
	          //================
	          try
	          {
              // The flag is switched on only for this event and off again afterwards. Changes that
              // listeners make while handling it are processed here as enabled ones, and the flag
              // ends false as it started.
              this.Event_OnTextWidthChanged_InDocumentProperties(this,new Event_TextWidthChanged_InDocumentProperties_EventArgs());
	  			  }
	  			  catch
	  			  {
	  			  }
	          //================
	          this.DocumentProperties_Event_Enabled=false;
	          //================
          }
          //================
        }

        //==========================================
        else if(e.m_Change==Garlanix.SciWriter_DocumentProperties.enum_DocumentProperties_Changed.GeneralProperties)
        //==========================================
        {
          // Only marks the document as changed and tells listeners; nothing is re-rendered.
          if(this.DocumentProperties_Event_Enabled)
          {
            this.ChangedSinceLoad=true;
            //================
            try
            {
              this.Event_OnDocumentProperties_Changed(this,new Event_DocumentProperties_Changed_EventArgs(e.m_Change));
            }
            catch
            {
            }
            //================
          }
        }
        //==========================================
        else if(e.m_Change==Garlanix.SciWriter_DocumentProperties.enum_DocumentProperties_Changed.LaTeX_Preamble)
        //==========================================
        {
          // Same as for general properties: mark and notify, with no repaint.
          if(this.DocumentProperties_Event_Enabled)
          {
            this.ChangedSinceLoad=true;
            //================
            try
            {
              this.Event_OnDocumentProperties_Changed(this,new Event_DocumentProperties_Changed_EventArgs(e.m_Change));
            }
            catch
            {
            }
            //================
          }
        }

        //==========================================
        else if(e.m_Change==Garlanix.SciWriter_DocumentProperties.enum_DocumentProperties_Changed.GeneralText 
					|| e.m_Change==Garlanix.SciWriter_DocumentProperties.enum_DocumentProperties_Changed.Headings)
        //==========================================
        {
          // Text and heading changes restyle the document, render it completely, paint at once
          // with Update, then invalidate the page before telling listeners.
          if(this.DocumentProperties_Event_Enabled)
          {
            this.Cursor=System.Windows.Forms.Cursors.WaitCursor;
            this.ChangedSinceLoad=true;
            this.m_Math.setFontStyle(this.DocumentProperties);
		        this._Invalidate(MathEdit.Node.enumRenderMode.complete);
						this.Update();
            //================
		        this._Invalidate_Page();
		        this.Cursor=System.Windows.Forms.Cursors.Default;
            //================
            this.ChangedSinceLoad=true;
            try
            {
              this.Event_OnDocumentProperties_Changed(this,new Event_DocumentProperties_Changed_EventArgs(e.m_Change));
            }
            catch
            {
            }
            //================
          }
        }
        //==========================================
        else if(e.m_Change==Garlanix.SciWriter_DocumentProperties.enum_DocumentProperties_Changed.PageMargins)
        //==========================================
        {
          if(this.DocumentProperties_Event_Enabled)
          {
            // Page margins need a complete invalidation. The wait cursor covers that work.
            this.Cursor=System.Windows.Forms.Cursors.WaitCursor;
            //===============================
            this.ChangedSinceLoad=true;
            //===============================
            this._InvalidateComplete();
            //===============================
            this.Focus();
            //===============================
            this.Cursor=System.Windows.Forms.Cursors.Default;
            //===============================
            this.ChangedSinceLoad=true;
            //===============================
            try
            {
              this.Event_OnDocumentProperties_Changed(this,new Event_DocumentProperties_Changed_EventArgs(e.m_Change));
            }
            catch
            {
            }
            //===============================
          }
        }
        //==========================================
        else if(e.m_Change==Garlanix.SciWriter_DocumentProperties.enum_DocumentProperties_Changed.ParagraphMargins)
        //==========================================
        {
          // Same as for page margins, without the wait cursor.
          if(this.DocumentProperties_Event_Enabled)
          {
            //===============================
            this.ChangedSinceLoad=true;
            //===============================
            this._InvalidateComplete();
            //===============================
            this.Focus();
            //===============================
            this.ChangedSinceLoad=true;
            //===============================
            try
            {
              this.Event_OnDocumentProperties_Changed(this,new Event_DocumentProperties_Changed_EventArgs(e.m_Change));
            }
            catch
            {
            }
            //===============================
          }
        }
        //==========================================
        else if(e.m_Change==Garlanix.SciWriter_DocumentProperties.enum_DocumentProperties_Changed.Numbering)
        //==========================================
        {
          if(this.DocumentProperties_Event_Enabled)
          {
            //==============
            this.ChangedSinceLoad=true;
            //==============
            this.m_Numbering_and_Reference_Update = new CNumbering_and_Reference_Update(this.m_Math.CORE_RenderMode, false);
            // Queues a numbering update that keeps the current render mode, with false as the
            // second flag, unlike the General case.
            this._Invalidate();
            
            //==============
            this.ChangedSinceLoad=true;
            //==============
            try
            {
              this.Event_OnDocumentProperties_Changed(this,new Event_DocumentProperties_Changed_EventArgs(e.m_Change));
            }
            catch
            {
            }
            //==============
          }
        }
        //======================================================================
        else if(e.m_Change==Garlanix.SciWriter_DocumentProperties.enum_DocumentProperties_Changed.MetaData)
        //======================================================================
        {
          // Metadata changes only mark the document as unsaved; no repaint and no listener event.
          if(this.DocumentProperties_Event_Enabled)
          {
            this.ChangedSinceLoad=true;
          }
        }
        //======================================================================
        else if(e.m_Change==Garlanix.SciWriter_DocumentProperties.enum_DocumentProperties_Changed.TextWidth_Changed)
        //======================================================================
        {
          if(this.DocumentProperties_Event_Enabled)
          {
           	//=======================
            try
            {
              // The text-width event goes out before the general change event, so width listeners
              // act before the others hear of the change.
              this.Event_OnTextWidthChanged_InDocumentProperties(this,new Event_TextWidthChanged_InDocumentProperties_EventArgs());
            }
            catch
            {
            }
            //================
            this.ChangedSinceLoad=true;
            //================
            try
            {
              this.Event_OnDocumentProperties_Changed(this,new Event_DocumentProperties_Changed_EventArgs(e.m_Change));
            }
            catch
            {
            }
            //================
          }
        }
        //======================================================================
        else if(e.m_Change==Garlanix.SciWriter_DocumentProperties.enum_DocumentProperties_Changed.ShowRuler_Changed)
        //======================================================================
        {
        if(this.DocumentProperties_Event_Enabled)
          {
	           	//=======================
	            try
	            {
	              // Same order as the text-width case: the ruler event first, then the general
	              // change event.
	              this.Event_OnRulerVisibilityChanged_InDocumentProperties(this,new Event_RulerVisibilityChanged_InDocumentProperties_EventArgs());
	            }
	            catch
	            {
	            }
	            //================
            this.ChangedSinceLoad=true;
            //================
            try
            {
              this.Event_OnDocumentProperties_Changed(this,new Event_DocumentProperties_Changed_EventArgs(e.m_Change));
            }
            catch
            {
            }
            //================
          }
        }
      }
    }
    
    #region "Visible Rectangle"
    //========================================================================
    public System.Drawing.Rectangle VisibleRectangle
    //========================================================================
    {
      get
      {
        // Stays empty at 0,0,0,0 if reading the control state throws.
        System.Drawing.Rectangle VisibleRectangle=new System.Drawing.Rectangle(0,0,0,0);
        
        try
        {
          //================
          int _X      = this.m_OffsetX;
          int _Y      = this.m_OffsetY;
          // The size is the client area minus any visible scrollbar; for example, 800x600 with
          // 17-pixel bars on both sides gives 783x583. The position comes from m_OffsetX and
          // m_OffsetY.
          int _Width  = this.ClientRectangle.Width;
          int _Height = this.ClientRectangle.Height;
          //================
          if(this.m_hScrollBar.Visible)
              _Height =  _Height - this.m_hScrollBar.Height;
          if(this.m_vScrollBar.Visible)
              _Width  =  _Width  - this.m_vScrollBar.Width;
          //================
          VisibleRectangle = new System.Drawing.Rectangle(_X, _Y, _Width,_Height);

        }
        catch
        {
        }        
        
        return VisibleRectangle;
      }
    }
    
    #endregion
    
  } //class
} // namespace
