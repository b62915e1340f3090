using System;
using System.Xml;
using System.ComponentModel;
using System.Windows.Forms;
using Garlanix.MathML.Entities;
using MathEdit;
using MathEditor;
using Garlanix.FontCollection;
using MathEdit.Node;
using MathEdit.Types;
using Garlanix.EditControl;
using System.Windows.Forms.VisualStyles;
using Garlanix.WebEQ_Entities;
using System.Media;
using Garlanix.MathML;

namespace Garlanix.EditControl
{
    public partial class CEditControl_Core : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Opens the entity picker and inserts the chosen entity. bIdentifier only sets the mode
        /// the dialog starts in. The kind actually inserted follows the dialog's own flag.
        /// </summary>
        public void insertEntityDialog(bool bIdentifier)
        {
            DlgInsertEntity dlg = null;
            bool bWebEQ_Compliant = false;
            try
            {
                // Reading the WebEQ compliance flag is guarded, so a missing or faulty customizing
                // configuration falls back to false.
                if (m_CustomizingConfiguration != null)
                {
                    bWebEQ_Compliant = m_CustomizingConfiguration.m_WebEQ_Compliant;
                }
            }
            catch { }
            // The dialog is built outside the try, so a constructor exception reaches the caller
            // and is not swallowed.
            dlg = new DlgInsertEntity(m_MathMLEntityManager, m_FontCollection, m_WebEQ_Entities, m_Application, bWebEQ_Compliant, bIdentifier, m_Configuration);
            try
            {
                // Passing this makes the control the owner, so the dialog stays modal over it.
                dlg.ShowDialog(this);
                if (dlg.OK)
                {
                    CMathMLEntity entity = dlg.getEntity();
                    if (entity != null)
                    {
                        // The dialog's own Identifier flag decides the insertion type, so the user
                        // can switch from the mode the dialog was opened with. Italic and bold
                        // apply only to identifiers.
                        if (dlg.Identifier)
                        {
                            insertEntity_Identifier(entity, dlg.Italic, dlg.Bold);
                        }
                        else
                        {
                            insertEntity_Operator(entity);
                        }
                        _Invalidate();//update the new state of the edit control 
                    }
                }
            }
            catch { }
            finally
            {
                // The dialog is disposed even when insertion throws. All exceptions here are
                // swallowed, so a failed insert leaves the document unchanged and silent.
                try { dlg.Dispose(); }
                catch { }
            }
        }

        public void show_StyleDialog()
        {
            // The selection is read outside the try, so a missing model throws to the caller.
            CNode node = m_Math.getSelectedNode();
            try
            {
                if (node != null && node.mType != null && node.mType.Namespace == enumNamespace.mathML)
                {
                    // The style dialog opens only when there is a multi-node selection whose
                    // selected node is in the MathML namespace; otherwise nothing happens.
                    if (m_Math.MultiSelect == true)
                    {
                        AM.CStyleAttributes oStyleAttributes = null;
                        // The dialog starts from the style of the current selection. A single
                        // table can then override its script style below.
                        oStyleAttributes = m_Math.getStyle();
                        try
                        {
                            CSelection_Collection collection = null;
                            collection = m_Math.getSelectedNodes();
                            if (collection != null && collection.m_nodes.Length == 1 && collection.firstNode != null)
                            {
                                // A single selected m_table pre-fills the dialog's script style
                                // from its displaystyle flag: true maps to display, false to
                                // inline.
                                if (collection.firstNode.mType.MathML_Type == enumType.m_table)
                                {
                                    // Equation-array tables have no style dialog, so the whole
                                    // method returns without showing anything.
                                    if (CNode.Is_mtable_EqnArray(collection.firstNode))
                                    {
                                        return;
                                    }
                                    if (collection.firstNode.mathML_DisplayStyle == true)
                                    {
                                        oStyleAttributes.ScriptStyle = AM.enumScriptStyle.display;
                                    }
                                    else
                                    {
                                        oStyleAttributes.ScriptStyle = AM.enumScriptStyle.inline;
                                    }
                                }
                            }
                        }
                        catch { }
                        // The selected node's parent is passed along as context for the dialog.
                        DlgStyle dlg = new DlgStyle(oStyleAttributes, node.parentNode);
                        try
                        {
                            dlg.ShowDialog(this);
                            // This dialog is checked through DialogResult, not through an OK
                            // property as the other property dialogs are.
                            if (dlg.DialogResult == DialogResult.OK)
                            {
                                // The chosen style goes to the model as a whole, with no node
                                // argument.
                                m_Math.setStyle(dlg.m_StyleAttributes);
                                _Invalidate();//update the new state of the edit control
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
                            { }
                        }
                    }
                }
            }
            catch
            {
            }

        }

        /// <summary>
        /// Opens the properties dialog that fits the selected node's type. A type with no dialog of
        /// its own falls through to the heading and table-cell redirects. Anything else opens
        /// nothing.
        /// </summary>
        public void select_AttributesDialog()
        {
            // Read outside any try, so a missing model throws to the caller.
            CNode node = m_Math.getSelectedNode();
            if (node != null && node.mType != null)
            {
                if (node.mType.MathML_Type == enumType.m_frac)
                {
                    show_Dialog_Properties_Fraction();
                }
                else if (node.mType.MathML_Type == enumType.m_table)
                {
                    bool bValid = true;
                    try
                    {
                        // Each level is tested for null before the next parentNode is read, so a
                        // shallow tree simply leaves bValid true.
                        if (node.parentNode != null && node.parentNode.mType.MathML_Type == enumType.m_row)
                        {
                            if (node.parentNode.parentNode != null && node.parentNode.parentNode.mType.MathML_Type == enumType.h_td)
                            {
                                if (node.parentNode.parentNode.parentNode != null && node.parentNode.parentNode.parentNode.mType.MathML_Type == enumType.h_tr)
                                {
                                    if (node.parentNode.parentNode.parentNode.parentNode != null && node.parentNode.parentNode.parentNode.parentNode.mType.MathML_Type == enumType.h_tbody)
                                    {
                                        if (node.parentNode.parentNode.parentNode.parentNode.parentNode != null && node.parentNode.parentNode.parentNode.parentNode.parentNode.mType.MathML_Type == enumType.h_table)
                                        {
                                            // A matrix that sits as the single content of a cell
                                            // in a table of class bradato-eqnarray or
                                            // bradato-num-eqnarray gets no matrix dialog. The
                                            // path checked is mrow, td, tr, tbody, table, each
                                            // step one parent up.
                                            if (node.parentNode.parentNode.parentNode.parentNode.parentNode.Class == "bradato-eqnarray" || node.parentNode.parentNode.parentNode.parentNode.parentNode.Class == "bradato-num-eqnarray")
                                            {
                                                bValid = false;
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
                    // The matrix dialog opens for any m_table outside that exact five-level
                    // pattern, including when the walk throws and the catch leaves bValid
                    // untouched.
                    if (bValid == true)
                        show_Dialog_Properties_Matrix();
                }
                else if (node.mType.MathML_Type == enumType.h_table)
                {
                    bool bValid = true;
                    if (node.mAttributes != null)
                    {
                        CAttribute attr = null;
                        attr = node.mAttributes.getNamedAttribute("class");
                        if (attr != null)
                        {
                            // Tables with these classes wrap equations and figures, so the HTML
                            // table dialog is not offered for them. Eqnarray tables are excluded
                            // here too, because a directly selected h_table carries its own class.
                            if (attr.val == "bradato-num-eq" || attr.val == "bradato-eq" || attr.val == "bradato-eqnarray" || attr.val == "bradato-num-eqnarray" || attr.val == "bradato-figure")
                                bValid = false;
                        }
                    }
                    if (bValid == true)
                    {
                        show_Dialog_Atributes_HTMLTable(node);
                    }
                }
                else if (node.mType.MathML_Type == enumType.m_fenced)
                {
                    show_Dialog_Properties_Fenced();
                }
                else if (node.mType.MathML_Type == enumType.m_action)
                {
                    show_Dialog_Properties_Action();
                }
                else if (node.mType.MathML_Type == enumType.m_style)
                {
                    show_StyleDialog();
                }
                else if (node.mType.MathML_Type == enumType.h_img)
                {
                    show_Dialog_Image();
                }
                else if (node.mType.MathML_Type == enumType.h_h1 ||
                            node.mType.MathML_Type == enumType.h_h2 ||
                            node.mType.MathML_Type == enumType.h_h3 ||
                            node.mType.MathML_Type == enumType.h_h4 ||
                            node.mType.MathML_Type == enumType.h_h5 ||
                            node.mType.MathML_Type == enumType.h_h6)
                {
                    show_Dialog_Atributes_SectionHeading(node);
                }
                else
                {
                    // In the HTML editor, a node directly inside a heading opens the heading
                    // dialog for that heading and stops there. This runs before the cell check, so
                    // a heading inside a cell wins.
                    if (m_Application == enumApplication.controlHTMLEditor)
                    {
                        if (node.parentNode != null)
                        {
                            if (node.parentNode.mType.MathML_Type == enumType.h_h1 ||
                            node.parentNode.mType.MathML_Type == enumType.h_h2 ||
                            node.parentNode.mType.MathML_Type == enumType.h_h3 ||
                            node.parentNode.mType.MathML_Type == enumType.h_h4 ||
                            node.parentNode.mType.MathML_Type == enumType.h_h5 ||
                            node.parentNode.mType.MathML_Type == enumType.h_h6)
                            {
                                show_Dialog_Atributes_SectionHeading(node.parentNode);
                                return;
                            }
                        }
                    }
                    // A selected cell, or a node whose parent is a cell, is redirected to the
                    // enclosing h_table, so the table dialog edits the whole table rather than the
                    // cell.
                    if (node.mType.MathML_Type == enumType.h_td || (node.parentNode != null && node.parentNode.mType.MathML_Type == enumType.h_td))
                    {
                        // Only a cell or a direct child of a cell gets here. A node two or more
                        // levels below a cell gets no dialog.
                        CNode nodeTable = null;
                        nodeTable = node;

                        // Walks up to the nearest h_table ancestor. If there is none, nodeTable
                        // ends as null and no dialog opens.
                        while (nodeTable != null)
                        {
                            if (nodeTable.mType.MathML_Type == MathEdit.Types.enumType.h_table)
                            {
                                break;
                            }
                            nodeTable = nodeTable.parentNode;
                        }

                        if (nodeTable != null && nodeTable.mType.MathML_Type == MathEdit.Types.enumType.h_table)
                        {
                            // From here on, node is the table, so the host receives the table and
                            // not the cell.
                            node = nodeTable;
                            bool bValid = true;
                            if (node.mAttributes != null)
                            {
                                CAttribute attr = null;
                                attr = node.mAttributes.getNamedAttribute("class");
                                if (attr != null)
                                {
                                    // This list omits the two eqnarray classes that the direct
                                    // h_table branch rejects, so a cell inside an eqnarray table
                                    // still reaches the table dialog.
                                    if (attr.val == "bradato-num-eq" || attr.val == "bradato-eq" || attr.val == "bradato-figure")
                                        bValid = false;
                                }
                            }

                            if (bValid == true)
                            {
                                show_Dialog_Atributes_HTMLTable(node);
                            }

                        }
                    }
                }

            }

        }

        public void show_Dialog_Image()
        {
            // Image and heading properties are handled by the host through
            // Event_OnShowPropertiesDialog. The image dialog uses the current selection; the
            // heading overload uses its node argument.
            ShowPropertiesDialog_EditControl();
        }

        public void show_Dialog_Atributes_SectionHeading(CNode node)
        {
            ShowPropertiesDialog_EditControl(node);
        }

        private void ShowPropertiesDialog_EditControl()
        {
            // This overload forwards whatever node is selected, of any type.
            CNode node = m_Math.getSelectedNode();
            ShowPropertiesDialog_EditControl(node);
        }

        private void ShowPropertiesDialog_EditControl(CNode node)
        {
            if (node != null)
            {
                if (node.mType != null)
                {
                    // Without a subscriber, property dialogs for images, headings and HTML tables
                    // do nothing.
                    if (Event_OnShowPropertiesDialog != null)
                    {
                        // The handler runs synchronously, before this method returns.
                        Event_ShowPropertiesDialog_EventArgs e = new Event_ShowPropertiesDialog_EventArgs(node);
                        Event_OnShowPropertiesDialog(this, e);
                    }
                }
            }
        }

        public void show_Dialog_Atributes_HTMLTable(CNode node)
        {
            if (node != null && node.mType != null)
            {
                // Only an h_table node is forwarded. Callers resolve cells to their table
                // beforehand.
                if (node.mType.MathML_Type == enumType.h_table)
                {
                    ShowPropertiesDialog_EditControl(node);
                }
            }
        }

        public void show_Dialog_Properties_Matrix()
        {
            CNode node = null;
            node = m_Math.getSelectedNode();
            if (node != null && node.mType != null && node.mType.MathML_Type == enumType.m_table)
            {
                // Built outside the try, so a constructor exception reaches the caller. The dialog
                // is filled from the node by load before it is shown.
                CDlgProperties_Matrix dlg = new CDlgProperties_Matrix();
                try
                {
                    dlg.load(node);
                    dlg.ShowDialog(this);
                    // The matrix values go to the model without the node, unlike the fenced,
                    // action and fraction setters.
                    if (dlg.OK == true)
                    {
                        // The view repaints only when the model reports that the properties
                        // actually changed.
                        if (m_Math.Set_Properties_Matrix(dlg.m_Matrix) == true)
                        {
                            _Invalidate();//update the new state of the edit control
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
                    { }
                }

            }
        }

        public void show_Dialog_Properties_Fenced()
        {
            CNode node = null;
            node = m_Math.getSelectedNode();
            if (node != null && node.mType != null && node.mType.MathML_Type == enumType.m_fenced)
            {
                // The dialog reads its starting values from node. Construction is outside the try,
                // so its exceptions reach the caller.
                CDlgProperties_Fenced dlg = new CDlgProperties_Fenced(node);
                try
                {
                    dlg.ShowDialog(this);
                    if (dlg.Ok == true)
                    {
                        // A dialog confirmed with OK can still return no attributes; in that case
                        // nothing is applied.
                        if (dlg.m_FencedAttributes != null)
                        {
                            if (m_Math.Set_Properties_Fenced(node, dlg.m_FencedAttributes) == true)
                            {
                                _Invalidate();//update the new state of the edit control
                            }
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
                    { }
                }
            }
        }

        public void show_Dialog_Properties_Action()
        {
            CNode node = null;
            node = m_Math.getSelectedNode();
            if (node != null && node.mType != null && node.mType.MathML_Type == enumType.m_action)
            {
                // As with the fenced dialog, construction errors are not caught here.
                CDlgProperties_MAction dlg = new CDlgProperties_MAction(node);
                try
                {
                    dlg.ShowDialog(this);
                    if (dlg.OK == true)
                    {
                        // The status line text from the dialog is passed together with the action
                        // attributes.
                        if (m_Math.Set_Properties_Action(node, dlg.m_ActionAttributes,dlg.StatusLine) == true)
                        {
                            _Invalidate();//update the new state of the edit control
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
                    { }
                }
            }
        }

        public void show_Dialog_Properties_Fraction()
        {
            CNode node = null;
            node = m_Math.getSelectedNode();
            if (node != null && node.mType != null && node.mType.MathML_Type == enumType.m_frac)
            {
                // As with the fenced dialog, construction errors are not caught here.
                CDlgProperties_Fraction dlg = new CDlgProperties_Fraction(node);
                try
                {
                    dlg.ShowDialog(this);
                    if (dlg.OK == true)
                    {
                        // OK with no attributes applies nothing, the same as in the fenced dialog.
                        if (dlg.m_FractionAttributes != null)
                        {
                            if (m_Math.Set_Properties_Fraction(node, dlg.m_FractionAttributes) == true)
                            {
                                _Invalidate();//update the new state of the edit control
                            }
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
                    { }
                }
            }
        }

        /// <summary>
        /// This is a convenience overload that discards the selection data. It never throws and
        /// never returns null.
        /// </summary>
        public XmlDocument getXMLDOM(bool bNumeric_Character_Entities)
        {
            int selectionState = 0;
            XmlNode startNode = null;
            int startCaret = 0;
            int startCaret_Max = 0;
            XmlNode endNode = null;
            int endCaret = 0;
            int endCaret_Max = 0;
            try
            {
                return getXMLDOM(bNumeric_Character_Entities, ref selectionState, ref startNode, ref startCaret, ref startCaret_Max, ref endNode, ref endCaret, ref endCaret_Max);
            }
            catch
            { }
            return new XmlDocument();
        }

        public XmlDocument getXMLDOM(bool bNumeric_Character_Entities, ref int selectionState, ref XmlNode startNode, ref int startCaret, ref int startCaret_Max, ref XmlNode endNode, ref int endCaret, ref int endCaret_Max)
        {
            try
            {
                // The out parameters are reset first, so callers see an empty selection when the
                // document is not loaded or serialization fails. startCaret_Max and endCaret_Max
                // keep the caller's values.
                selectionState = 0;
                startNode = null;
                startCaret = 0;
                endNode = null;
                endCaret = 0;
            }
            catch { }
            try
            {
                // Before loading completes, or without a model, an empty XmlDocument is returned
                // instead of null.
                if (m_LoadComplete == true && m_Math != null)
                {
                    return m_Math.getXMLDOM(bNumeric_Character_Entities, ref selectionState, ref startNode, ref startCaret, ref startCaret_Max, ref endNode, ref endCaret, ref endCaret_Max);
                }
            }
            catch { }
            return new XmlDocument();
        }

        private void ShowMathML()
        {
            try
            {
                string sValue_Xml = "";
                if (m_Math != null)
                {
                    // The text is used only when the model reports success. A false result shows
                    // no dialog.
                    if (m_Math.ShowMathML(ref sValue_Xml) == true)
                    {
                        // An empty serialization shows no source dialog.
                        if (sValue_Xml.Length > 0)
                        {
                            DlgSourceView dlg = new DlgSourceView(sValue_Xml);
                            try
                            {
                                dlg.ShowDialog(this);
                            }
                            catch
                            { }
                            finally
                            {
                                try
                                {
                                    dlg.Dispose();
                                }
                                catch { }
                            }
                        }
                    }

                }
            }
            catch
            {
            }
        }

        public void ToggleStretchy()
        {
            try
            {
                // Any failure, including a missing model, is swallowed, so toggling has no effect
                // and no repaint occurs.
                m_Math.ToggleStretchy();
                _Invalidate();//update the new state of the edit control
            }
            catch
            {
            }
        }

        public void insertNumberedEquation()
        {
            // m_Math is not tested for null. Without a model this throws to the caller before any
            // update is scheduled.
            m_Math.insertNumberedEquation();
            // A numbered equation changes the numbering of the equations after it, so a numbering
            // and reference update is scheduled for the top frame before the repaint.
            m_Numbering_and_Reference_Update = new CNumbering_and_Reference_Update(enumRenderMode.topFrame, true);
            _Invalidate();//update the new state of the edit control
        }

        public void insertEntity_Greek_Small(string entityName)
        {
            // These entity inserts tolerate a missing model but still take focus back, so keyboard
            // input returns to the control after a toolbar click.
            if (m_Math != null)
            {
                m_Math.insertEntity_Greek_Small(entityName);
                _Invalidate();//update the new state of the edit control
            }
            this.Focus();
        }

        public void insertEntity_Greek_Big(string entityName)
        {
            if (m_Math != null)
            {
                m_Math.insertEntity_Greek_Big(entityName);
                _Invalidate();//update the new state of the edit control
            }
            this.Focus();
        }
        public void insertEntity(CMathEntity entity)
        {
            if (m_Math != null)
            {
                m_Math.insertEntity(entity);
                _Invalidate();//update the new state of the edit control
            }
            this.Focus();
        }
        public void insertEntity_Operator(CMathMLEntity entity)
        {
            if (m_Math != null)
            {
                m_Math.insertEntity_Operator(entity);
                _Invalidate();//update the new state of the edit control
            }
            this.Focus();
        }
        public void insertEntity_Operator(string entityName, bool bBold)
        {
            if (m_Math != null)
            {
                m_Math.insertEntity_Operator(entityName, bBold);
                _Invalidate();//update the new state of the edit control
            }
            this.Focus();
        }
        public void insertStretchyArrow_Under(string entityName)
        {
            if (m_Math != null)
            {
                m_Math.insertStretchyArrow_Under(entityName);
                _Invalidate();//update the new state of the edit control
            }
            this.Focus();
        }
        public void insertStretchyArrow_Over(string entityName)
        {
            if (m_Math != null)
            {
                m_Math.insertStretchyArrow_Over(entityName);
                _Invalidate();//update the new state of the edit control
            }
            this.Focus();
        }
        public void insertStretchyArrow_UnderOver(string entityName)
        {
            if (m_Math != null)
            {
                m_Math.insertStretchyArrow_UnderOver(entityName);
                _Invalidate();//update the new state of the edit control
            }
            this.Focus();
        }
        public void insertEntity_Identifier(CMathMLEntity entity, bool bItalic, bool bBold)
        {
            if (m_Math != null)
            {
                m_Math.insertEntity_Identifier(entity, bItalic, bBold);
                _Invalidate();//update the new state of the edit control
            }
            this.Focus();
        }
        public void insertEntity_Identifier(string entityName, bool bItalic, bool bBold)
        {
            if (m_Math != null)
            {
                m_Math.insertEntity_Identifier(entityName, bItalic, bBold);
                _Invalidate();//update the new state of the edit control
            }
            this.Focus();
        }
        /// <summary>
        /// The structure inserts assume m_Math exists and let exceptions reach the caller.
        /// </summary>
        public void insertFraction()
        {
            m_Math.insertFraction();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }
        public void insertFraction_Bevelled()
        {
            m_Math.insertFraction_Bevelled();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }
        public void insertBinomialCoefficient()
        {
            m_Math.insertBinomialCoefficient();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }
        public void insertMText()
        {
            m_Math.insertMText();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }
        public void insertAction()
        {
            m_Math.insertAction();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }
        public void insertFenced()
        {
            m_Math.insertFenced();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }
        public void insertPhantom()
        {
            m_Math.insertPhantom();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }
        public void insertMatrix(int Rows, int Cols)
        {
            // Unlike the other inserts, this does not take focus back.
            m_Math.insertMatrix(Rows, Cols);
            _Invalidate();//update the new state of the edit control
        }

        public void insertExponent()
        {
            // The view repaints only when the model reports that the exponent was inserted; focus
            // is returned in either case.
            if (m_Math.insertExponent() == true)
            {
                _Invalidate();//update the new state of the edit control
            }
            this.Focus();
        }

        public void insertExponent_and_Index()
        {
            if (m_Math.insertExponent_and_Index() == true)
            {
                _Invalidate();//update the new state of the edit control
            }
            this.Focus();
        }

        public void insertIndex()
        {
            if (m_Math.insertIndex() == true)
            {
                _Invalidate();//update the new state of the edit control
            }
            this.Focus();
        }

        public void insertSum_UnderOver()
        {
            m_Math.insertSum_UnderOver();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertSum_Under()
        {
            m_Math.insertSum_Under();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertSum_SubSup()
        {
            m_Math.insertSum_SubSup();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertSum_Sub()
        {
            m_Math.insertSum_Sub();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertSum()
        {
            m_Math.insertSum();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        /// <summary>
        /// These sEntity overloads pass the caller's entity name to the model. The parameterless
        /// ones leave the choice to the model.
        /// </summary>
        public void insertSum_UnderOver(string sEntity)
        {
            m_Math.insertSum_UnderOver(sEntity);
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertSum_Under(string sEntity)
        {
            m_Math.insertSum_Under(sEntity);
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertSum_SubSup(string sEntity)
        {
            m_Math.insertSum_SubSup(sEntity);
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }
        public void insertSum_Sub(string sEntity)
        {
            m_Math.insertSum_Sub(sEntity);
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }
        public void insertSum(string sEntity)
        {
            m_Math.insertSum(sEntity);
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertProduct_UnderOver()
        {
            m_Math.insertProduct_UnderOver();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertProduct_Under()
        {
            m_Math.insertProduct_Under();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertProduct_SubSup()
        {
            m_Math.insertProduct_SubSup();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertProduct_Sub()
        {
            m_Math.insertProduct_Sub();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertProduct()
        {
            m_Math.insertProduct();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertCoProduct_UnderOver()
        {
            m_Math.insertCoProduct_UnderOver();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertCoProduct_Under()
        {
            m_Math.insertCoProduct_Under();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertCoProduct_SubSup()
        {
            m_Math.insertCoProduct_SubSup();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertCoProduct_Sub()
        {
            m_Math.insertCoProduct_Sub();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertCoProduct()
        {
            m_Math.insertCoProduct();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertBigCap_UnderOver()
        {
            m_Math.insertBigCap_UnderOver();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertBigCap_Under()
        {
            m_Math.insertBigCap_Under();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertBigCap_SubSup()
        {
            m_Math.insertBigCap_SubSup();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertBigCap_Sub()
        {
            m_Math.insertBigCap_Sub();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertBigCap()
        {
            m_Math.insertBigCap();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertBigCup_UnderOver()
        {
            m_Math.insertBigCup_UnderOver();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertBigCup_Under()
        {
            m_Math.insertBigCup_Under();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertBigCup_SubSup()
        {
            m_Math.insertBigCup_SubSup();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertBigCup_Sub()
        {
            m_Math.insertBigCup_Sub();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertBigCup()
        {
            m_Math.insertBigCup();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertInt_UnderOver()
        {
            m_Math.insertInt_UnderOver();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertInt_Under()
        {
            m_Math.insertInt_Under();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertInt_SubSup()
        {
            m_Math.insertInt_SubSup();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertInt_Sub()
        {
            m_Math.insertInt_Sub();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertInt()
        {
            m_Math.insertInt();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertInt_Contour()
        {
            m_Math.insertInt_Contour();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertInt_Contour_Under()
        {
            m_Math.insertInt_Contour_Under();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertInt_Contour_Sub()
        {
            m_Math.insertInt_Contour_Sub();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertInt_Surface()
        {
            m_Math.insertInt_Surface();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertInt_Surface_Under()
        {
            m_Math.insertInt_Surface_Under();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertInt_Surface_Sub()
        {
            m_Math.insertInt_Surface_Sub();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertInt_Volume()
        {
            m_Math.insertInt_Volume();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertInt_Volume_Under()
        {
            m_Math.insertInt_Volume_Under();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertInt_Volume_Sub()
        {
            m_Math.insertInt_Volume_Sub();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertInt_Double()
        {
            m_Math.insertInt_Double();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertInt_Double_Under()
        {
            m_Math.insertInt_Double_Under();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertInt_Double_Sub()
        {
            m_Math.insertInt_Double_Sub();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertInt_Tripple()
        {
            m_Math.insertInt_Tripple();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertInt_Tripple_Under()
        {
            m_Math.insertInt_Tripple_Under();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertInt_Tripple_Sub()
        {
            m_Math.insertInt_Tripple_Sub();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertInt_Clockwise()
        {
            m_Math.insertInt_Clockwise();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertInt_Clockwise_Under()
        {
            m_Math.insertInt_Clockwise_Under();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertInt_Clockwise_Sub()
        {
            m_Math.insertInt_Clockwise_Sub();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertInt_Anticlockwise()
        {
            m_Math.insertInt_Anticlockwise();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertInt_Anticlockwise_Under()
        {
            m_Math.insertInt_Anticlockwise_Under();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertInt_Anticlockwise_Sub()
        {
            m_Math.insertInt_Anticlockwise_Sub();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertMUnder()
        {
            m_Math.insertMUnder();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertMOver()
        {
            m_Math.insertMOver();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }
        public void insertMUnderOver()
        {
            m_Math.insertMUnderOver();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        /// <summary>
        /// sEntity must not be null. Its Length is read without a test, and no catch surrounds this
        /// code.
        /// </summary>
        public void insertAccent(string sEntity)
        {
            // An empty entity name inserts nothing, but focus still returns to the control.
            if (sEntity.Length > 0)
            {
                m_Math.insertAccent(sEntity);
                _Invalidate();//update the new state of the edit control
            }
            this.Focus();
        }

        public void insertUnderAccent(string sEntity)
        {
            if (sEntity.Length > 0)
            {
                m_Math.insertUnderAccent(sEntity);
                _Invalidate();//update the new state of the edit control
            }
            this.Focus();
        }

        public void insertPrime(string sEntity)
        {
            if (sEntity.Length > 0)
            {
                m_Math.insertPrime(sEntity);
                _Invalidate();//update the new state of the edit control
            }
            this.Focus();
        }

        public void insertSquareRoot()
        {
            m_Math.insertSquareRoot();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertRoot()
        {
            m_Math.insertRoot();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertBrackets(string sEntityName_Left, string sEntityName_Right, bool bStretchy)
        {
            m_Math.insertBrackets(sEntityName_Left, sEntityName_Right, bStretchy);
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertBrackets(string sCharL, string sCharR)
        {
            m_Math.insertBrackets(sCharL, sCharR);
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertBrackets_Ceil()
        {
            m_Math.insertBrackets_Ceil();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertBrackets_Floor()
        {
            m_Math.insertBrackets_Floor();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertSubscript()
        {
            m_Math.insertSubscript();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertSuperscript()
        {
            m_Math.insertSuperscript();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertSubSupscript()
        {
            m_Math.insertSubSupscript();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertPrescripts1()
        {
            m_Math.insertPrescripts1();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertPrescripts2()
        {
            m_Math.insertPrescripts2();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertPrescripts3()
        {
            m_Math.insertPrescripts3();
            _Invalidate();//update the new state of the edit control
            this.Focus();
        }

        public void insertUnorderedList()
        {
            // The view repaints only when the model reports that a list was inserted.
            if (m_Math.insertUnorderedList() == true)
            {
                _Invalidate();//update the new state of the edit control
            }
            this.Focus();
        }

        public void insertSectionHeading(string sTag, bool bNumbered)
        {
            try
            {
                bool bValid = false;
                CNode rowNode = null;
                CNode selected_node = null;

                // Without a model this throws, and the outer catch ends the call silently.
                selected_node = m_Math.getSelectedNode();

                rowNode = m_Math.RowNode;
                // Outside the HTML editor, or when no row node exists, this method does nothing.
                if (m_Application == enumApplication.controlHTMLEditor)
                {
                    if (rowNode != null)
                    {
                        if (rowNode.mType.MathML_Type == enumType.h_h1 ||
                            rowNode.mType.MathML_Type == enumType.h_h2 ||
                            rowNode.mType.MathML_Type == enumType.h_h3 ||
                            rowNode.mType.MathML_Type == enumType.h_h4 ||
                            rowNode.mType.MathML_Type == enumType.h_h5 ||
                            rowNode.mType.MathML_Type == enumType.h_h6)
                        {
                            // The heading is replaced in place only when the caret sits at offset
                            // 0 of the first child of the current heading row. The heading itself
                            // is selected first, so insertParagraph acts on it.
                            if (selected_node.parentNode != null && selected_node.parentNode == rowNode)
                            {
                                // selected_node is dereferenced without a null test; any exception
                                // is swallowed by the outer catch.
                                if (selected_node.previousSibling == null && selected_node.caret == 0)
                                {
                                    bValid = true;
                                    m_Math.selectNode(selected_node.parentNode, false);
                                    insertParagraph(sTag, false, true, bNumbered);
                                }
                            }
                        }
                        // In every other case, a new paragraph with the tag is inserted at the
                        // current position.
                        if (bValid == false)
                        {
                            insertParagraph(sTag, false, true, bNumbered);
                        }
                    }
                }
            }
            catch
            {
            }

        }

        public void insertParagraph(string sTag, bool derive_from_previous, bool bSelect, bool bNumberedSection)
        {
            // Paragraph and heading structures exist only in document mode. In pure MathML mode
            // the call is ignored without feedback.
            if (m_ApplicationMode == enum_Mode.MathML)
            {
                return;
            }
            // Exceptions from the model are not caught here, though insertSectionHeading wraps its
            // calls in a catch.
            m_Math.insertParagraph(true, sTag, derive_from_previous, bSelect, bNumberedSection);
            // Only numbered h1 to h6 headings schedule a numbering and reference update for the
            // top frame before repainting. Other tags just repaint.
            if (bNumberedSection == true)
            {
                // The tag test is case-sensitive, so "H1" only repaints and schedules no numbering
                // update.
                if (sTag == "h1" || sTag == "h2" || sTag == "h3" || sTag == "h4" || sTag == "h5" || sTag == "h6")
                {
                    m_Numbering_and_Reference_Update = new CNumbering_and_Reference_Update(enumRenderMode.topFrame, true);
                    _Invalidate();//update the new state of the edit control
                }
                else
                {
                    _Invalidate();//update the new state of the edit control
                }
            }
            else
            {
                _Invalidate();//update the new state of the edit control
            }
            this.Focus();
        }

        public void delete()
        {
            try
            {
                m_Math.delete();
                // A deletion can pull content into the caret position from off-screen, so
                // visibility is checked on the next paint.
                m_CheckNodeVisible = true;
                _Invalidate();//update the new state of the edit control
            }
            catch
            {

            }
        }

        public void cut()
        {
            try
            {
                if (m_Math.MultiSelect == true)
                {
                    // The order is copy, repaint, forced synchronous paint, then delete, so the
                    // clipboard holds the content before it is removed. Cut does nothing without a
                    // multi-node selection.
                    copy_for_cut();
                    _Invalidate();//update the new state of the edit control
                    this.Update();
                    this.delete();
                }
            }
            catch
            { }
        }

        public bool CopyActive()
        {
            bool bValue = false;
            if (m_Math != null)
            {
                // Copy and cut are enabled under the same condition: a multi-node selection.
                bValue = m_Math.MultiSelect;
            }
            return bValue;
        }
        public bool CutActive()
        {
            bool bValue = false;
            if (m_Math != null)
            {
                bValue = m_Math.MultiSelect;
            }
            return bValue;
        }

        public bool UndoActive()
        {
            bool bValue = false;
            if (m_Math != null)
            {
                bValue = m_Math.UndoActive();
            }
            return bValue;
        }

        public bool RedoActive()
        {
            bool bValue = false;
            if (m_Math != null)
            {
                bValue = m_Math.RedoActive();
            }
            return bValue;
        }

        public void Undo()
        {
            try
            {
                // A ref argument must be assigned before the call. It stays false when the model
                // does not change it.
                bool bMathNeedsMacroExpansion = false;
                if (m_Math.Undo(m_Application, ref bMathNeedsMacroExpansion) == true)
                {
                    // Undo can move the caret out of view, so visibility is checked on the next
                    // paint.
                    m_CheckNodeVisible = true;
                    // When the restored state needs macro expansion, numbering and references are
                    // recomputed in the current render mode. Either way the view repaints and
                    // scrolls the caret into view.
                    if (bMathNeedsMacroExpansion == true)
                    {
                        m_Numbering_and_Reference_Update = new CNumbering_and_Reference_Update(m_Math.CORE_RenderMode, true);
                        _Invalidate();//update the new state of the edit control
                    }
                    else
                    {
                        _Invalidate();//update the new state of the edit control
                    }
                }
            }
            catch
            { }
        }

        public void Redo()
        {
            try
            {
                bool bMathNeedsMacroExpansion = false;
                if (m_Math.Redo(m_Application, ref bMathNeedsMacroExpansion) == true)
                {
                    // Same rules as Undo: caret visibility is rechecked, and numbering is
                    // refreshed when macro expansion is requested.
                    m_CheckNodeVisible = true;
                    if (bMathNeedsMacroExpansion == true)
                    {
                        m_Numbering_and_Reference_Update = new CNumbering_and_Reference_Update(m_Math.CORE_RenderMode, true);
                        _Invalidate();//update the new state of the edit control
                    }
                    else
                    {
                        _Invalidate();//update the new state of the edit control
                    }
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Does not test MultiSelect itself. cut tests it before calling this.
        /// </summary>
        public void copy_for_cut()
        {
            string MathML = "";
            DataObject d = new DataObject();
            try
            {
                // Cut mode is passed so the model can serialize differently than for a plain copy.
                // The text is trimmed and placed as Unicode text, and the second argument of
                // SetDataObject keeps it on the clipboard after the application exits.
                MathML = m_Math.copy(enum_Save_Mode.Cut);
                MathML = MathML.Trim();
                // autoConvert set to true lets readers ask for the text in other compatible text
                // formats.
                d.SetData(DataFormats.UnicodeText, true, MathML);
                Clipboard.SetDataObject(d, true);
            }
            catch (Exception es)
            {
                // Clipboard failures are reported through the info text event instead of being
                // thrown.
                Event_InfoText("Error: " + es.Message);
            }
        }

        public void copy()
        {
            try
            {
                // Copy needs a multi-node selection; a caret-only state copies nothing.
                if (m_Math.MultiSelect == true)
                {
                    string MathML = "";
                    DataObject d = new DataObject();
                    try
                    {
                        // Same steps as copy_for_cut but in Copy mode. Errors are reported the
                        // same way.
                        MathML = m_Math.copy(enum_Save_Mode.Copy);
                        MathML = MathML.Trim();
                        d.SetData(DataFormats.UnicodeText, true, MathML);
                        Clipboard.SetDataObject(d, true);
                    }
                    catch (Exception es)
                    {
                        Event_InfoText("Error: " + es.Message);
                    }
                }
            }
            catch
            { }
        }

    }
}
