/*
 * Handles mouse, wheel and double-click input on the editing surface, and forwards insert and edit
 * requests either as events to the host or as local dialogs. All of this works on the shared
 * document object m_Math. Client coordinates become document coordinates by adding the scroll
 * offset and subtracting the margin before they are handed to m_Math. In SciWriter mode, a click
 * on a theorem button starts a drag kept in m_TheoremSelection, which OnMouseUp ends by applying
 * the new area. Most properties pass through to m_Math and fall back to fixed values when it is
 * null, and nearly every call sits in an empty catch, so failures pass silently.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Printing;
using Garlanix.SciWriter_DocumentProperties;

#pragma warning disable 0162

namespace Garlanix.EditControl
{
	/// <summary>
	/// These handler types pair the sender with one of the argument classes declared with the
	/// events below, and the control raises its insert, mode and table events through them.
	/// </summary>
	public delegate void Event_InsertCrossReference_EventHandler(Object sender, Event_InsertCrossReference_EventArgs e);
    public delegate void Event_InsertLink_EventHandler(Object sender, Event_InsertLink_EventArgs e);
    public delegate void Event_ApplicationMode_EventHandler(Object sender, Event_ApplicationMode_EventArgs e);
    public delegate void Event_HTML_InsertTable_EventHandler(Object sender, Event_HTML_InsertTable_EventArgs e);

    public partial class CEditControl_Core : UserControl
	{
		// Funktionen --------------------------------------------------------------------------------
        static public short BITSPIXEL = 12;
        static public short PLANES = 14;

        /// <summary>
        /// Selects whatever lies under the client point (x, y). It returns false when m_Math is
        /// null, and also when a theorem button was hit; in that case a theorem-area drag starts
        /// instead of a selection. Otherwise it selects the node, resets the action type to
        /// standard, repaints and returns true.
        /// </summary>
        public bool Select_At_Cursor_Position(int x, int y)
        {
            bool bSelected = false;
            bool bMultiBlockSelection = false;

            // The multi-block flag is read before selectNode runs below, so it reflects the
            // selection as it was before this click.
            if (m_Math != null)
            {
                if (m_Math.MultiBlockSelection)
                {
                    bMultiBlockSelection = true;
                }
            }

            if (m_Math != null)
            {
                // Theorem buttons are hit-tested only in SciWriter mode; in the other application
                // modes a click always goes straight to node selection.
                if (m_Application == MathEdit.enumApplication.SciWriter)
                {
                    MathEdit.CTheoremButton TheoremButton = null;

                    // Converts client to document coordinates. For example, x 100 with OffsetX 40
                    // and m_LeftMargin 5 becomes 135.
                    TheoremButton = m_Math.select_TheoremButton(x + this.OffsetX - m_LeftMargin, y + this.OffsetY - m_TopMargin);

                    if (TheoremButton != null)
                    {
                        m_TheoremSelection.Active = true;
                        // Pos is stored in document space, the mouse y plus the vertical offset,
                        // and OnMouseUp later hands it to Theorem_ChangeArea.
                        m_TheoremSelection.Pos = y + m_OffsetY;
                        m_TheoremSelection.Top = TheoremButton.Top;
                        m_TheoremSelection.Min = TheoremButton.Min;
                        m_TheoremSelection.Max = TheoremButton.Max;
                        m_TheoremSelection.Left = TheoremButton.Left;
                        m_TheoremSelection.Right = TheoremButton.Right;
                        m_TheoremSelection.Theorem = TheoremButton.Theorem;
                        // Bottom is computed by m_Math from Pos and Theorem, so both must be set
                        // before this line.
                        m_TheoremSelection.Bottom = m_Math.Theorem_GetArea(m_TheoremSelection.Pos, m_TheoremSelection.Theorem);

                        // The split cursor marks the running drag, and OnMouseUp restores the
                        // default cursor when the drag ends.
                        this.Cursor = System.Windows.Forms.Cursors.HSplit;

                        _Invalidate();

                        // Returns false so the caller knows that no node was selected by this
                        // click.
                        return false;
                    }
                }

                // Clearing MultiSelect first makes this click a fresh single selection rather than
                // an extension of an earlier range.
                m_Math.MultiSelect = false;
                m_Math.selectNode(x + this.OffsetX - m_LeftMargin, y + this.OffsetY - m_TopMargin);

                bSelected = true;

                if (bMultiBlockSelection)
                {
                    m_Math.m_ActionType = MathEdit.enumActionType.standard;
                }

                m_Math.m_ActionType = MathEdit.enumActionType.standard;

                _Invalidate();

                // Update paints the invalidated region right away instead of waiting for the next
                // paint message.
                this.Update();
            }

            return bSelected;
        }

        /// <summary>
        /// Ends what mouse-down started. In SciWriter mode, an active theorem drag is committed
        /// through Theorem_ChangeArea at the stored position and the cursor is reset. Otherwise, an
        /// open multi-selection is checked by m_Math. The base handler runs in every case.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (m_Application == MathEdit.enumApplication.SciWriter)
            {
                if (m_TheoremSelection.Active)
                {
                    // The flag is cleared before the area change, so a second mouse-up cannot
                    // enter this branch again, even if the change throws.
                    m_TheoremSelection.Active = false;
                    this.Cursor = System.Windows.Forms.Cursors.Default;
                    m_Math.Theorem_ChangeArea(m_TheoremSelection.Pos, m_TheoremSelection.Theorem);
                    _Invalidate();
                }
                else if (m_Math != null && m_Math.MultiSelect)
                {
                    m_Math.checkMultiSelect();
                }
            }
            else if (m_Math != null && m_Math.MultiSelect)
            {
                m_Math.checkMultiSelect();
            }

            base.OnMouseUp(e);
        }

        /// <summary>
        /// Acts on a double-click only in SciWriter mode. A double-click while m_DragMode is set
        /// just clears that flag. Otherwise the selected node decides the action: links raise a
        /// link event by link type, images open the image dialog, headings h1 to h6 or a node
        /// directly inside one open the heading dialog, and a word inside a paragraph, pre block or
        /// table cell is selected.
        /// </summary>
        protected override void OnDoubleClick(EventArgs e)
        {
            if (m_Application == MathEdit.enumApplication.SciWriter)
            {
                if (m_DragMode)
                {
                    m_DragMode = false;
                }
                else
                {
                    if (m_Math != null)
                    {
                        try
                        {
                            MathEdit.Node.CNode node = null;

                            // With no selected node nothing happens, and any exception from the
                            // type checks below is swallowed by the outer catch.
                            node = m_Math.getSelectedNode();

                            if (node != null)
                            {
                                // Document links raise InsertLink with (false, true), link targets
                                // raise it with (true, false), and hyperlinks with (false, false).
                                // Any other link type does nothing.
                                if (node.isLink() && node.styleAttributes != null && node.styleAttributes.link != null)
                                {
                                    try
                                    {
                                        if (node.styleAttributes.link.LinkType == MathEdit.enum_LinkType.document_link)
                                        {
                                            _insertCrossReference_ToMarker();
                                        }
                                        else if (node.styleAttributes.link.LinkType == MathEdit.enum_LinkType.linktarget)
                                        {
                                            _insertHTML_Link(true, false);
                                        }
                                        else if (node.styleAttributes.link.LinkType == MathEdit.enum_LinkType.hyperlink)
                                        {
                                            _insertHTML_Link(false, false);
                                        }
                                    }
                                    catch { }
                                }
                                else if (node.mType != null && node.mType.MathML_Type == MathEdit.Types.enumType.h_img)
                                {
                                    try
                                    {
                                        show_Dialog_Image();
                                    }
                                    catch { }
                                }
                                else if (node.parentNode != null && (node.parentNode.mType.MathML_Type == MathEdit.Types.enumType.h_h1 || node.parentNode.mType.MathML_Type == MathEdit.Types.enumType.h_h2 || node.parentNode.mType.MathML_Type == MathEdit.Types.enumType.h_h3 || node.parentNode.mType.MathML_Type == MathEdit.Types.enumType.h_h4 || node.parentNode.mType.MathML_Type == MathEdit.Types.enumType.h_h5 || node.parentNode.mType.MathML_Type == MathEdit.Types.enumType.h_h6))
                                {
                                    try
                                    {
                                        // The parent test comes before the node's own type, so a
                                        // node inside a heading opens the dialog for that heading;
                                        // the next branch covers a heading node that is itself
                                        // selected.
                                        show_Dialog_Atributes_SectionHeading(node.parentNode);
                                    }
                                    catch { }
                                }
                                else if (node.mType.MathML_Type == MathEdit.Types.enumType.h_h1 || node.mType.MathML_Type == MathEdit.Types.enumType.h_h2 || node.mType.MathML_Type == MathEdit.Types.enumType.h_h3 || node.mType.MathML_Type == MathEdit.Types.enumType.h_h4 || node.mType.MathML_Type == MathEdit.Types.enumType.h_h5 || node.mType.MathML_Type == MathEdit.Types.enumType.h_h6)
                                {
                                    try
                                    {
                                        show_Dialog_Atributes_SectionHeading(node);
                                    }
                                    catch { }
                                }
                                else if (node.mType.MathML_Type == MathEdit.Types.enumType.s4s_word && node.parentNode != null)
                                {
                                    if (node.parentNode.mType.MathML_Type == MathEdit.Types.enumType.h_p || node.parentNode.mType.MathML_Type == MathEdit.Types.enumType.h_pre || node.parentNode.mType.MathML_Type == MathEdit.Types.enumType.h_td)
                                    {
                                        // Word selection is limited to words whose direct parent
                                        // is a paragraph, pre block or table cell, and words
                                        // elsewhere get no action.
                                        SelectWord();
                                    }
                                }
                            }
                        }
                        catch { }
                    }
                }
            }

            base.OnDoubleClick(e);
        }

        /// <summary>
        /// Asks m_Math to select a word. A failure there is swallowed, but the repaint below still
        /// runs.
        /// </summary>
        void SelectWord()
        {
            try
            {
                m_Math.SelectWord();
            }
            catch { }


            _Invalidate();
        }

        /// <summary>
        /// For a selected reference whose link href starts with '#', either jumps to the target
        /// node or raises the cross-reference event. It jumps only when the id contains SECTION and
        /// the node sits in a table cell whose fourth ancestor is a table of class s4s-toc-table.
        /// Every other internal reference raises the event.
        /// </summary>
        private void Cross_Reference_Node_Clicked()
        {
            if (m_Application == MathEdit.enumApplication.SciWriter)
            {
                try
                {
                    MathEdit.Node.CNode node = null;

                    node = m_Math.getSelectedNode();

                    if (node != null)
                    {
                        if (node.isRef())
                        {
                            try
                            {
                                if (node.styleAttributes != null)
                                {
                                    if (node.styleAttributes.link != null)
                                    {
                                        string href = "";

                                        href = node.styleAttributes.link.href;
                                        
                                        // Only hrefs with a leading '#' qualify, so an empty href
                                        // does nothing. For example, '#SECTION_2' yields the id
                                        // 'SECTION_2'.
                                        if (href.Length > 0 && href[0] == '#')
                                        {
                                            string sID = "";

                                            sID = href.Substring(1, href.Length - 1);

                                            bool bInsertSection = false;

                                            try
                                            {
                                                if (sID.IndexOf("SECTION") != -1)
                                                {
                                                    if (node.parentNode != null)
                                                    {
                                                        if (node.parentNode.mType.MathML_Type == MathEdit.Types.enumType.h_td)
                                                        {
                                                            if (node.parentNode.parentNode != null)
                                                            {
                                                                if (node.parentNode.parentNode.parentNode != null)
                                                                {
                                                                    if (node.parentNode.parentNode.parentNode.parentNode != null)
                                                                    {
                                                                        // The walk goes from the cell up three more parents
                                                                        // and tests only the fourth ancestor as a table. A
                                                                        // missing level anywhere ends the check with
                                                                        // bInsertSection still false.
                                                                        if (node.parentNode.parentNode.parentNode.parentNode.mType.MathML_Type == MathEdit.Types.enumType.h_table)
                                                                        {
                                                                            MathEdit.Node.CNode tableNode = null;

                                                                            tableNode = node.parentNode.parentNode.parentNode.parentNode;

                                                                            if (tableNode.Class == "s4s-toc-table")
                                                                            {
                                                                                bInsertSection = true;
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            catch { }


                                            if (bInsertSection)
                                            {
                                                MathEdit.Node.CNode n = null;
                                                // If no node has that id, nothing happens at all,
                                                // and the cross-reference event is not raised
                                                // either.
                                                n = m_Math.getNodeById(sID);
                                                if (n != null)
                                                {
                                                    m_Math.selectNode(n, false);
                                                    // As in ScrollToCaret, the visibility flag is raised
                                                    // before invalidating so the following repaint can
                                                    // account for the newly selected node.
                                                    m_CheckNodeVisible = true;

                                                    _Invalidate();
                                                }
                                            }
                                            else
                                            {
                                                _insertCrossReference();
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

        /// <summary>
        /// Delta is negated before scrolling, so one wheel notch of 120 calls scrollV(-120); a
        /// negative step moves toward the top, as CheckNodeVisible also assumes.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            try
            {
                scrollV(-e.Delta);
            }
            catch { }

            base.OnMouseWheel(e);
        }

        /// <summary>
        /// Returns true only when m_Math reports that everything was selected; the flag is then
        /// raised and the view repainted. A null m_Math throws inside the try and yields false.
        /// </summary>
        public bool SelectAll()
        {
            try
            {
                if (m_Math.MathML_SelectAll())
                {
                    m_CheckNodeVisible = true;
                    _Invalidate();
                    return true;
                }
            }
            catch { }

            return false;
        }

        /// <summary>
        /// Scrolls so the selected node becomes visible. IsNodeVisible reports through x and y how
        /// far the view must move, and these steps are adjusted near the document edges before
        /// going to scrollV and scrollH. Horizontal scrolling happens only in MathML_NET_Control
        /// mode.
        /// </summary>
        private void CheckNodeVisible(bool bShowOnTop)
        {
            bool bAnimation_Y = false;
            bool bAnimation_X = false;

            try
            {
                int x = 0;
                int y = 0;

                if (!m_Math.IsNodeVisible(ref x, ref y, bShowOnTop))
                {
                    // Calculates Top or Bottom
                    if (y != 0)
                    {
                        try
                        {
                            // When scrolling up would land within the top margin, it scrolls all
                            // the way to the top instead. For example, Value 30, y -25 and margin
                            // 6 give 5 <= 6, so y becomes -30.
                            if (y < 0)
                            {
                                if (m_vScrollBar.Visible)
                                {
                                    if (m_vScrollBar.Value + y <= m_TopMargin)
                                    {
                                        y = -m_vScrollBar.Value;
                                    }
                                }
                            }
                        }
                        catch { }

                        try
                        {
                            if (y > 0)
                            {
                                // The usable height leaves out the horizontal scroll bar whenever
                                // it is shown.
                                int H = this.ClientRectangle.Height;

                                if (m_hScrollBar.Visible)
                                {
                                    H -= m_hScrollBar.Height;
                                }

                                if (m_vScrollBar.Visible)
                                {
                                    // Near the end of the document the bottom margin is added to
                                    // the step. For example, offset 400, height 300, y 60, size
                                    // 760 and margin 6 give 760 >= 754, so y becomes 66.
                                    if (m_OffsetY + H + y >= m_DocumentSizeY - m_BottomMargin)
                                    {
                                        y += m_BottomMargin;
                                    }
                                }
                            }
                        }
                        catch { }

                        scrollV(y);

                        bAnimation_Y = true;
                    }


                    // Calculates Left or Right
                    if (x != 0 && m_Application == MathEdit.enumApplication.MathML_NET_Control)
                    {
                        try
                        {
                            if (x < 0)
                            {
                                if (m_hScrollBar.Visible)
                                {
                                    // Same clamp as the vertical case, this time against the left
                                    // margin.
                                    if (m_hScrollBar.Value + x <= m_LeftMargin)
                                    {
                                        x = -m_hScrollBar.Value;
                                    }
                                }
                            }
                        }
                        catch { }

                        try
                        {
                            if (x > 0)
                            {
                                int W = this.ClientRectangle.Width;

                                if (m_vScrollBar.Visible)
                                {
                                    W -= m_vScrollBar.Width;
                                }

                                if (m_hScrollBar.Visible)
                                {
                                    // Same end-of-document rule as the vertical case, this time
                                    // using the right margin.
                                    if (m_OffsetX + W + x >= m_DocumentSizeX - m_RightMargin)
                                    {
                                        x += m_RightMargin;
                                    }
                                }
                            }
                        }
                        catch { }

                        scrollH(x);

                        bAnimation_X = true;
                    }

                    if (bAnimation_X || bAnimation_Y)
                    {
                        // Update paints at once after a scroll so the moved view shows before the
                        // method returns.
                        this.Update();
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Raises InsertLink only when a handler is attached, and passes both flags through
        /// unchanged.
        /// </summary>
        private void _insertHTML_Link(bool bAnchor, bool bLinkToAnchor)
        {
            if (Event_OnInsertLink != null)
            {
                Event_OnInsertLink(this, new Event_InsertLink_EventArgs(bAnchor, bLinkToAnchor));
            }
        }

        /// <summary>
        /// Raises the same event as _insertHTML_Link, with bAnchor false and bLinkToAnchor true.
        /// </summary>
        private void _insertCrossReference_ToMarker()
        {
            if (Event_OnInsertLink != null)
            {
                Event_OnInsertLink(this, new Event_InsertLink_EventArgs(false, true));
            }
        }

        /// <summary>
        /// Raises the cross-reference event with empty arguments, and only when a handler is
        /// attached.
        /// </summary>
        private void _insertCrossReference()
        {
            if (Event_OnInsertCrossReference != null)
            {
                Event_OnInsertCrossReference(this, new Event_InsertCrossReference_EventArgs());
            }
        }

		/// <summary>
		/// Raises m_CheckNodeVisible, then invalidates and calls Update so the repaint runs before
		/// the method returns.
		/// </summary>
		public void ScrollToCaret()
		{
			try
			{
				m_CheckNodeVisible = true;
				_Invalidate();
				this.Update();
			}
			catch{}
		}

		

		public void insertTable_Dialog()
		{
			try
			{
                // Invoke throws when no handler is attached, and the empty catch turns that into a
                // no-op.
                Event_OnHTML_InsertTable.Invoke(this, new Event_HTML_InsertTable_EventArgs());
			}
			catch{}
        }
		
		/// <summary>
		/// Shows the modal matrix dialog and inserts a matrix of the chosen rows and columns only
		/// when the dialog sets m_Return. The finally block disposes the form whether showing or
		/// inserting failed.
		/// </summary>
		public void insertMatrix_Dialog()
		{
			MathEditor.DlgNewMatrix Form = new MathEditor.DlgNewMatrix();

			try
			{
				try
				{		
					Form.ShowDialog(this);
		
					if (Form.m_Return)
					{
						m_Math.insertMatrix(Form.m_Rows, Form.m_Cols);

						_Invalidate();
					}
				}
				catch{}
			}
			finally
			{
				try
				{
					Form.Dispose();
				}
				catch {}
			}
		}

		/// <summary>
		/// Inside a math environment a table request becomes a matrix chosen locally; otherwise the
		/// host is asked through the table event.
		/// </summary>
		private void insertTable()
		{
			if (m_Math.MathEnvironment)
			{
				insertMatrix_Dialog();
			}
			else
			{
				insertTable_Dialog();
			}
		}

        // Komponente 1 --------------------------------------------------------------------------------------------------
		public CCaret Caret
		{
			get
			{
				return m_Caret;
			}
		}

        /// <summary>
        /// Reads the value from m_Math when present, and the stored m_MaxUndoLevel otherwise; 30 is
        /// returned only if reading throws.
        /// </summary>
        public int MaxUndoLevel
        {
            get
            {
                int level = 30;
                
                try
                {
                    if (m_Math != null)
                    {
                        level = m_Math.MaxUndoLevel;
                    }
                    else
                    {
                        level = m_MaxUndoLevel;
                    }
                }
                catch { }

                return level;
            }
            // Clamps the value to 0 to 300 before storing it, so 500 becomes 300 and -5 becomes 0.
            // It is kept locally even when m_Math is null, and the getter returns it in that case.
            set
            {
                try
                {
                    int level = 30;

                    level = value;

                    // Cannot be smaller as 0
                    if(level < 0)
                    {
                        level = 0;
                    }

                    // Cannot be bigger as 300
                    if(level > 300)
                    {
                        level = 300;
                    }

                    m_MaxUndoLevel = level;

                    // Write new Value to MathObject
                    try
                    {
                        if (m_Math != null)
                        {
                            m_Math.MaxUndoLevel = m_MaxUndoLevel;
                        }
                    }
                    catch { }
                }
                catch { }
            }
        }

		/// <summary>
		/// Null when m_Math is null or when reading the properties throws.
		/// </summary>
		public CSciWriter_DocumentProperties DocumentProperties
        {
            get
            {
                CSciWriter_DocumentProperties doc_props = null;

                try
                {
                    if (m_Math != null)
                    {
                        doc_props = m_Math.CORE_DocumentProperties;
                    }
                }
                catch { }
                
                return doc_props;
            }
        }

        /// <summary>
        /// Zero when no m_Math is attached or when the read throws.
        /// </summary>
        public int JpegImageResolution
        {
            get
            {
                int resolution = 0;
                
                try
                {
                    if (m_Math != null)
                    {
                        resolution = m_Math.CORE_JpegImageResolution;
                    }
                }
                catch {}

                return resolution;
            }
        }

        public bool Enable_BuiltIn_SaveChangesDialog
        {
            get
            {
                return m_Enable_BuiltIn_SaveChangesDialog;
            }
            set
            {
                m_Enable_BuiltIn_SaveChangesDialog = value;
            }
        }

        /// <summary>
        /// Without m_Math this reports no changes and ignores writes.
        /// </summary>
        public bool ChangedSinceLoad
        {
            get
            {
                if (m_Math != null)
                {
                    return m_Math.ChangedSinceLoad;
                }
                return false;
            }
            set
            {
                if (m_Math != null)
                {
                    m_Math.ChangedSinceLoad = value;
                }
            }
        }

        /// <summary>
        /// Empty string when m_Math is null, and the setter drops the value in that case.
        /// </summary>
        public string FileName
        {
            get
            {
                string file = "";

                if (m_Math != null)
                {
                    file = m_Math.FileName;
                }

                return file;
            }
            set
            {
                string file = "";

                file = value;

                if (m_Math != null)
                {
                    m_Math.FileName = file;
                }
            }
        }

        public bool XHTML_plus_MathImages
        {
            get
            {
                bool bMathImages = false;
                if (m_Math != null)
                {
                    bMathImages = m_Math.XHTML_plus_MathImages;
                }
                return bMathImages;
            }
            set
            {
                if (m_Math != null)
                {
                    m_Math.XHTML_plus_MathImages = value;
                }
            }
        }

        /// <summary>
        /// Defaults to 18 when m_Math is null or the read throws.
        /// </summary>
        public float FontSize
        {
            get
            {
                float size = 18.0f;

                if (m_Math != null)
                {
                    try
                    {
                        size = m_Math.CORE_FontSize;
                    }
                    catch { }
                }

                return size;
            }
            // Stores the size in m_Math, recomputes the margins, and repaints fully only once
            // loading has completed.
            set
            {
                try
                {
                    float size = 18.0f;

                    try
                    {
                        size = value;
                    }
                    catch { }

                    if (m_Math != null)
                    {
                        m_Math.CORE_FontSize = size;
                    }

                    try
                    {
                        // SetMargins reads the FontSize getter, so with m_Math null the margins
                        // come from 18, not from the value just set.
                        SetMargins();
                    }
                    catch { }

                    // Before loading completes only the values change and no repaint is requested.
                    if (m_LoadComplete == true)
                    {
                        _InvalidateComplete();
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Sets all four margins to 27% of the font size, converted to an integer with a minimum of
        /// 2. For example, 18 gives 4.86, which becomes 5, and 6 gives 1.62, which becomes 2.
        /// </summary>
        private void SetMargins()
        {
            try
            {
                float size = 0;

                size = FontSize;

                float d = 0f;

                d = size * 0.27f;

                int sizeMargin = Convert.ToInt32(d);

                m_LeftMargin = Math.Max(2, sizeMargin);
                m_TopMargin = Math.Max(2, sizeMargin);
                m_RightMargin = Math.Max(2, sizeMargin);
                m_BottomMargin = Math.Max(2, sizeMargin);
            }
            catch { }
        }

        /// <summary>
        /// Returns UTF-8 when m_Math is null, and the setter drops the value in that case.
        /// </summary>
        public string Encoding
        {
            get
            {
                string encoding = "UTF-8";

                if (m_Math != null)
                {
                    encoding = m_Math.Encoding;
                }

                return encoding;
            }
            set
            {
                if (m_Math != null)
                {
                    m_Math.Encoding = value;
                }
            }
        }

        public enum enum_Mode { MathML, HTML, View, WebEQ };
        /// <summary>
        /// Only the core MathML mode maps to MathML, and everything else, a null m_Math or an error
        /// reads as HTML. View and WebEQ are never returned, and setting either one stores HTML.
        /// </summary>
        public enum_Mode m_ApplicationMode
        {
            get
            {
                try
                {
                    if (m_Math != null)
                    {
                        if (m_Math.CORE_ApplicationMode == MathEdit.enumApplicationMode.MathML)
                        {
                            return enum_Mode.MathML;
                        }
                        else
                        {
                            return enum_Mode.HTML;
                        }
                    }
                    else
                    {
                        return enum_Mode.HTML;
                    }
                }
                catch
                {
                    return enum_Mode.HTML;
                }
            }
            set
            {
                if (m_Math != null)
                {
                    if (value == enum_Mode.MathML)
                    {
                        m_Math.CORE_ApplicationMode = MathEdit.enumApplicationMode.MathML;
                    }
                    else
                    {
                        m_Math.CORE_ApplicationMode = MathEdit.enumApplicationMode.HTML;
                    }
                }
            }
        }

        public bool GreekMode
        {
            get
            {
                return m_bGreekMode;
            }
            set
            {
                m_bGreekMode = value;
            }
        }

        /// <summary>
        /// After the base load, reports the current mode, file name, math-image flag and encoding
        /// through m_OnApplicationModeChanged; any failure in that call is swallowed.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            try
            {
                if (m_ApplicationMode == enum_Mode.MathML)
                {
                    try
                    {
                        m_OnApplicationModeChanged(this, new Event_ApplicationMode_EventArgs(MathEdit.enumApplicationMode.MathML, this.FileName, this.XHTML_plus_MathImages, this.Encoding));
                    }
                    catch { }
                }
                else
                {
                    try
                    {
                        m_OnApplicationModeChanged(this, new Event_ApplicationMode_EventArgs(MathEdit.enumApplicationMode.HTML, this.FileName, this.XHTML_plus_MathImages, this.Encoding));
                    }
                    catch { }
                }
            }
            catch { }
        }

        /// <summary>
        /// Clears the active child and focuses the control itself, so a clicked scroll bar does not
        /// keep the keyboard focus.
        /// </summary>
        private void m_vScrollBar_GotFocus(object sender, EventArgs e)
        {
            base.ActiveControl = null;
            base.Focus();
        }

        private void m_hScrollBar_GotFocus(object sender, EventArgs e)
        {
            base.ActiveControl = null;
            base.Focus();
        }

        /// <summary>
        /// Only a color preference change sets m_Check_256ColorMode, and nothing here clears it.
        /// </summary>
        private void SystemEvents_UserPreferenceChanged(object sender, Microsoft.Win32.UserPreferenceChangedEventArgs e)
        {
            if (e.Category == Microsoft.Win32.UserPreferenceCategory.Color)
            {
                m_Check_256ColorMode = true;
            }
        }

        private void m_Math_OnUpdateSectionNumbering(object sender, System.EventArgs e)
        {
            try
            {
                // Stores a new request for topFrame render mode without the visibility check,
                // replacing any request already held in the field.
                m_Numbering_and_Reference_Update = new CNumbering_and_Reference_Update(MathEdit.Node.enumRenderMode.topFrame, false);
            }
            catch { }
        }
    }
}
