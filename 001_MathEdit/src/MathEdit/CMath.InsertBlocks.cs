/*
 * Handles the editor's insert commands on a node tree that mixes HTML blocks and MathML. OnInsert
 * records undo state and marks the document changed, then sets UndoStackLOCK so repeated calls
 * during the same edit do nothing while the lock stays set. The insert methods call OnInsert first
 * and then change the tree through the current selection (getSelectedNode/selectNode) and
 * m_SelectedRowNode. They place new paragraphs, headings, equation tables, line breaks and a table
 * of contents relative to the level-2 block around the caret, which the code treats as the
 * top-level block. Render state is then updated for the new or following blocks.
 */
using System;
using System.Xml;
using AM;
using MathEdit.Node;
using MathEdit.Types;


namespace MathEdit
{
  public partial class CMath : CMath_Core
  {
    /// <summary>
    /// Returns true when the selection is on, or has been moved onto, a math element just left of
    /// the caret. An empty mrow returns false. A selected math element is kept when its caret is on
    /// the right or it has no previous sibling. With the caret at position 0, a math previous
    /// sibling is selected instead. Otherwise the method climbs out of skip-flagged parents to find
    /// a math element before them.
    /// </summary>
    private bool getNextMathElementNode()
    {
      CNode selectedNode = getSelectedNode();

      // An empty mrow has nothing to its left to take, so the search stops here.
      if (selectedNode.mType.MathML_Type == enumType.m_row && selectedNode.firstChild == null) {
        return false;
      }

      if (isMathElement(selectedNode))
      {
        if (selectedNode.caretRight)
        { // return current selected node
          return true;
        }
        else if (selectedNode.previousSibling == null)
        { // return current selected node
          return true;
        }
      }
      // A caret of 0 sits before the node's own content, so the element to its left is the
      // previous sibling.
      if (selectedNode.caret == 0 && selectedNode.previousSibling != null && isMathElement(selectedNode.previousSibling))
      {
        selectNode(selectedNode.previousSibling, true);
        return true;
      }
      else if (selectedNode.caret == 0 && selectedNode.previousSibling == null)
      {
        // The caret is at the very start and there is no sibling, so the element to the left can
        // only be found by leaving skip-flagged parents.
        if (selectedNode.parentNode != null && selectedNode.parentNode.bSkip)
        {
          CNode tmpNode = selectedNode.parentNode;

          // Climbs while the node is skip-flagged, has a parent and is a first child. Example:
          // text that is the first child of a skip node, which is itself the first child of
          // another skip node, climbs two levels before its previous sibling is tested.
          while (tmpNode.bSkip && tmpNode.parentNode != null && tmpNode.previousSibling == null)
          {
            tmpNode = tmpNode.parentNode;
          }

          if (tmpNode.previousSibling != null && isMathElement(tmpNode.previousSibling))
          {
            selectNode(tmpNode.previousSibling, true);
            return true;
          }
        }
      }
      return false;
    }


    /// <summary>
    /// True only for the seven cross-reference link kinds listed. Any other link type, a missing
    /// link, or an exception while reading the attributes gives false.
    /// </summary>
    private bool IsCrossReference(CNode node) {
      bool result = false;
      try {
        if (node.styleAttributes != null && node.styleAttributes.link != null) {
          if (node.styleAttributes.link.LinkType == enum_LinkType.bibitem_link ||
              node.styleAttributes.link.LinkType == enum_LinkType.footnote_link ||
              node.styleAttributes.link.LinkType == enum_LinkType.equation_link ||
              node.styleAttributes.link.LinkType == enum_LinkType.figure_link ||
              node.styleAttributes.link.LinkType == enum_LinkType.section_link ||
              node.styleAttributes.link.LinkType == enum_LinkType.table_link ||
              node.styleAttributes.link.LinkType == enum_LinkType.theorem_link) {
            result = true;
          }
        }
      }
      catch {
      }
      return result;
    }


    //=================================================================
    //  OnInsert()
    //  - Store the undo buffer prior to an insert
    //=================================================================
    public void OnInsert(enumInsert insert)
    {
      // The short form allows a multi-selection to be deleted, the same as passing true.
      OnInsert(insert, true);
    }

    //=================================================================
    //  OnInsert()
    //  - Store the undo buffer prior to an insert
    //=================================================================
    public void OnInsert(enumInsert insert, bool bCanDelete)
    {
      // Runs only while the lock is clear. Every path through the try sets the lock afterwards,
      // even when nothing was stored or an exception was swallowed.
      if (UndoStackLOCK == false)
      {
        try
        {
          if (CORE_ApplicationMode == enumApplicationMode.MathML) {
            // Typing-like inserts in MathML mode: a multi-selection is deleted instead of calling
            // StoreUndoBuffer here. Insert kinds not named in either group store no undo but still
            // mark the document changed.
            if (insert == enumInsert.XML_Fragment || insert == enumInsert.Insert_Key ||
              insert == enumInsert.Text_Space ||
              insert == enumInsert.Math_Matrix_RemoveLine || insert == enumInsert.Math_Matrix_AddLine) {
              if (MultiSelect) {
                delete();
              }
              else {
                StoreUndoBuffer(insert);
              }
            }
            else
              if (insert == enumInsert.Delete || insert == enumInsert.Math_Exponent ||
              insert == enumInsert.Math_FormatStyle || insert == enumInsert.Math_ToggleStretchy ||
              insert == enumInsert.Math_PropertiesDialog ||
              insert == enumInsert.Math_Index ||
              insert == enumInsert.HTML_FormatStyle) {
              StoreUndoBuffer(insert);
            }
          }
          else if (CORE_ApplicationMode == enumApplicationMode.HTML) {
            
            if (
              insert == enumInsert.XML_Fragment || insert == enumInsert.Insert_Key ||
              insert == enumInsert.Text_Space ||
              insert == enumInsert.Math_Matrix_RemoveLine || insert == enumInsert.Math_Matrix_AddLine
              ) {
              // With bCanDelete false, a multi-selection is kept and only the undo buffer is
              // stored.
              if (bCanDelete) {
                if (MultiSelect) {
                  delete();
                }
                else {
                  StoreUndoBuffer(insert);
                }
              }
              else {
                StoreUndoBuffer(insert);
              }
            }
            else
              if (insert == enumInsert.Delete || insert == enumInsert.Text_NewLine ||
              insert == enumInsert.HTML_Change_ParagraphFormat ||
              insert == enumInsert.HTML_FormatStyle ||
              insert == enumInsert.HTML_Link ||
              insert == enumInsert.Math_ToggleStretchy ||
              insert == enumInsert.Math_Index ||
              insert == enumInsert.DeleteBack_Merge_PrevBlockNode ||
              insert == enumInsert.Delete_Merge_NextBlockNode ||
              insert == enumInsert.DeleteBack_BlockNode) {
              StoreUndoBuffer(insert);
            }
            else
              if (insert == enumInsert.HTML_Delete_Table_Row || insert == enumInsert.HTML_Delete_Link ||
              insert == enumInsert.HTML_Table ||
              insert == enumInsert.HTML_Image_Properties ||
              insert == enumInsert.HTML_SectionHeader_Properties ||
              insert == enumInsert.HTML_List_Unordered || insert == enumInsert.HTML_List_Ordered ||
              insert == enumInsert.HTML_Image || insert == enumInsert.HTML_TableOfContents ||
              insert == enumInsert.HTML_Equation ||
              insert == enumInsert.HTML_Table_PropertiesDialog ||
              insert == enumInsert.HTML_Table_Col ||
              insert == enumInsert.HTML_Table_Row ||
              insert == enumInsert.HTML_Table_MergeCells ||
              insert == enumInsert.HTML_Equation_Numbered ||
              insert == enumInsert.HTML_Equation_Inline ||
              insert == enumInsert.HTML_Paragraph ||
              insert == enumInsert.HTML_SectionHeading ||
              insert == enumInsert.HTML_CrossReference_Update ||
              insert == enumInsert.HTML_CrossReference ||
              insert == enumInsert.Math_PropertiesDialog ||
              insert == enumInsert.Math_Matrix_AddLine ||
              insert == enumInsert.Math_Matrix_RemoveLine ||
              insert == enumInsert.HTML_TeXCodeBlock ||
              insert == enumInsert.Math_Exponent ||
              insert == enumInsert.Math_Index) {
              // Structural HTML inserts clear MultiSelect before storing, so the selected range is
              // left in place rather than deleted.
              MultiSelect = false;
              StoreUndoBuffer(insert);
            }
          }
          // Set whenever the try completes, including for insert kinds that stored nothing. An
          // exception above skips it, but the lock below is still set.
          ChangedSinceLoad = true;
        }
        catch
        {
        }
        UndoStackLOCK = true;
      }
    }


    //=================================================================
    //  SciWriter_Return_Key()
    //  - Handles the return key insert in HTML mode
    //  The boolean bSectionNumbering_Update flags that the input
    //    is a section header that requires a renumbering of the sections
    //=================================================================
    public bool SciWriter_Return_Key(ref bool bSectionNumbering_Update)
    {
      // The return value is true on every path. result only holds whether the caret is inside an
      // equation, and the out flag starts false.
      bool result = false;
      bSectionNumbering_Update = false;
      try {
        CNode selectedNode = getSelectedNode();
        if (selectedNode == null) {
          // Nothing is selected, so nothing is inserted, but true is still returned.
          return true;
        }
        // Every branch below tests !result, so inside an equation the last branch runs and a new
        // paragraph is added after the enclosing block.
        result = MathEnvironment;  // true if wihtin an equation block

        // Only HTML mode acts. In MathML mode the method returns true without changing the tree.
        if (CORE_ApplicationMode == enumApplicationMode.HTML) {
          // One undo entry covers the whole Return. The helpers below are called with bOnInsert
          // false, and the lock set here stops nested OnInsert calls from storing again.
          OnInsert(enumInsert.HTML_Paragraph);
          // The selection is a top-level block itself, so a fresh paragraph is placed next to it.
          if (!result && selectedNode.level == 2) {
            insertParagraph(false, "p", false, false);
          }
          else if (!result && selectedNode.parentNode != null &&
            (selectedNode.parentNode.mType.MathML_Type == enumType.h_p)) {
            bool is2ndSplitNode = false;
            CNode oldNode = getSelectedNode();
            // With the caret at the very start of the paragraph, an empty paragraph is placed
            // relative to the paragraph. The original node is then reselected so the caret stays
            // on the existing text.
            if (oldNode.previousSibling == null && oldNode.caret == 0) {
              CNode savedNode = null;
              savedNode = oldNode;
              selectNode(oldNode.parentNode, false);
              insertParagraph(false, "p", false, false);
              selectNode(savedNode, false);
            }
            else {
              // Otherwise the paragraph is split at the caret. If no split happens, a paragraph
              // that copies the previous block's properties is inserted and selected instead.
              if (splitParentNode(selectedNode, ref is2ndSplitNode) == null) {
                insertParagraph(false, "p", true, true);
              }
            }
          }
          else if (!result && selectedNode.parentNode != null &&
            (
            selectedNode.parentNode.mType.MathML_Type == enumType.h_h1 ||
            selectedNode.parentNode.mType.MathML_Type == enumType.h_h2 ||
            selectedNode.parentNode.mType.MathML_Type == enumType.h_h3 ||
            selectedNode.parentNode.mType.MathML_Type == enumType.h_h4 ||
            selectedNode.parentNode.mType.MathML_Type == enumType.h_h5 ||
            selectedNode.parentNode.mType.MathML_Type == enumType.h_h6)) {
            bool is2ndSplitNode = false;
            CNode oldNode = getSelectedNode();
            if (oldNode.previousSibling == null && oldNode.caret == 0) {
              CNode savedNode = null;
              savedNode = oldNode;
              selectNode(oldNode.parentNode, false);
              insertParagraph(false, "p", false, false);
              selectNode(savedNode, false);
            }
            else {
              // A successful heading split asks the caller to renumber sections. The fallback
              // inserts a plain paragraph without copying the heading's properties.
              CNode splitNode = splitParentNode(selectedNode, ref is2ndSplitNode);
              if (splitNode != null) {
                bSectionNumbering_Update = true;
              }
              else {
                insertParagraph(false, "p", false, true);
              }
            }
          }
          else if (!result && selectedNode.parentNode != null &&
            (selectedNode.parentNode.mType.MathML_Type == enumType.h_pre)) {
            // inserted text remains inside node properties and style
            insertNewLine(false);
          }
          else {
            // Covers equations and any other parent: a new paragraph is added after the enclosing
            // top-level block and selected.
            insertParagraph(false, "p", false, true);
          }
        }
      }
      catch {
      }
      return true;
    }


    //=================================================================
    //  insertInlineMath()
    //=================================================================
    public bool insertInlineMath()
    {
      // Undo is stored before the checks, so it is recorded even when false is returned.
      OnInsert(enumInsert.HTML_Equation_Inline);
      try
      {
        ChangedSinceLoad = true;
        CNode selectedNode = getSelectedNode();
        if (selectedNode != null) {
          if (selectedNode.mType.Namespace == Types.enumNamespace.html) {
            if (selectedNode.parentNode != null) {
              // Inline math is allowed only when the selection, or its parent, is paragraph-like
              // or a table cell. All other cases, and any exception, return false.
              if (IsHTMLParagraphLikeNode_or_TD(selectedNode.parentNode) || IsHTMLParagraphLikeNode_or_TD(selectedNode)) {
                // The fragment is a math element holding one empty mrow flagged select='true', the
                // same marker the display-equation fragments use.
                insertXMLFragment(@"<math xmlns='http://www.w3.org/1998/Math/MathML' ><mrow select='true' /></math>");
                return true;
              }
            }
          }
        }
      }
      catch
      {
      }
      return false;
    }

    //=================================================================
    //  insertEquation()
    //=================================================================
    public bool insertEquation()
    {
      // Undo is stored before the mode check, so MathML mode records it and then returns false.
      OnInsert(enumInsert.HTML_Equation);
      if (CORE_ApplicationMode == enumApplicationMode.MathML) {
        return false;
      }
      ChangedSinceLoad = true;
      string sXML="";
      // Builds a table of the s4s-eq class, 95% wide, with one centered cell holding block-display
      // math with an empty flagged mrow.
      sXML += "<html xmlns=\"http://www.w3.org/1999/xhtml\">";
      sXML += "<table class=\"s4s-eq\"";
      sXML += " width=\"95%\"";
      sXML += ">";
      sXML += "<tbody>";
      sXML += "<tr>";
      sXML += "<td align=\"center\">";
      sXML += "<math display=\"block\" xmlns=\"http://www.w3.org/1998/Math/MathML\">";
      sXML += "<mrow select=\"true\"/>";
      sXML += "</math>";
      sXML += "</td>";
      sXML += "</tr>";
      sXML += "</tbody>";
      sXML += "</table>";
      sXML += "</html>";

      CNode selectedNode;
      bool bOk = false;
      selectedNode = getSelectedNode();
      CNode oldSelectedRowNode = m_SelectedRowNode;
      // If the caret is on the row node itself, the fragment goes there directly.
      if (selectedNode != null && oldSelectedRowNode != null && selectedNode == oldSelectedRowNode) {
        bOk = true;
      }
      else {
        if (oldSelectedRowNode != null && oldSelectedRowNode.mType.Namespace == Types.enumNamespace.html) {
          // Climbs to level 3 or above. Example: text at level 4 inside a span inside a level-2
          // paragraph stops at the span, which is a direct child of the paragraph.
          while (selectedNode.level > 3) {
            selectedNode = selectedNode.parentNode;
          }
          // Splits the level-2 paragraph at that child, so the equation table can land between the
          // two halves.
          if (selectedNode.parentNode != null && IsHTMLParagraphLikeNode(selectedNode.parentNode) && selectedNode.parentNode.level == 2) {
            bool is2ndSplitNode = false;
            splitParentNode(selectedNode, ref is2ndSplitNode);
          }
        }
        if (oldSelectedRowNode != null) {
          // The insertion point is returned to the row node, and bOk is set.
          selectNode(oldSelectedRowNode, true);
          bOk = true;
        }
      }
      if (bOk) {
        try {
          insertXMLFragment(false, sXML, false);
          // After the fragment is in, the render state of the following block is updated so it is
          // redrawn.
          SetRenderState_To_NextBlockNode();
        }
        catch {
        }
      }
      // True whenever a row node existed, even if the fragment insert threw, because that
      // exception is swallowed.
      return bOk;
    }


    //=================================================================
    //  insertNumberedEquation()
    //=================================================================
    public void insertNumberedEquation()
    {
      OnInsert(enumInsert.HTML_Equation_Numbered);
      if (CORE_ApplicationMode == enumApplicationMode.MathML) {
        return;
      }
      ChangedSinceLoad = true;
      string sXML="";
      sXML += "<html xmlns=\"http://www.w3.org/1999/xhtml\">";
      // Same layout as insertEquation, but the table is 100% wide and has two cells: the math in a
      // 95% centered cell, and an empty right-aligned cell of class s4s-equation-numbered.
      sXML += "<table class=\"s4s-num-eq\"";
      sXML += " width=\"100%\"";
      sXML += ">";
      sXML += "<tbody>";
      sXML += "<tr>";
      sXML += "<td style=\"width:95%\" align=\"center\">";
      sXML += "<math display=\"block\" xmlns=\"http://www.w3.org/1998/Math/MathML\">";
      sXML += "<mrow select=\"true\"/>";
      sXML += "</math>";
      sXML += "</td>";
      sXML += "<td class=\"s4s-equation-numbered\" align=\"right\" />";
      sXML += "</tr>";
      sXML += "</tbody>";
      sXML += "</table>";
      sXML += "</html>";

      CNode selectedNode;
      bool bOk = false;
      selectedNode = getSelectedNode();
      CNode oldSelectedRowNode = m_SelectedRowNode;
      // Uses the same placement rules as insertEquation: the row node directly, or a split of the
      // surrounding level-2 paragraph first. No success value is returned.
      if (selectedNode != null && oldSelectedRowNode != null && selectedNode == oldSelectedRowNode) {
        bOk = true;
      }
      else {
        if (oldSelectedRowNode != null && oldSelectedRowNode.mType.Namespace == Types.enumNamespace.html) {
          while (selectedNode.level > 3) {
            selectedNode = selectedNode.parentNode;
          }
          if (selectedNode.parentNode != null && IsHTMLParagraphLikeNode(selectedNode.parentNode) && selectedNode.parentNode.level == 2) {
            bool is2ndSplitNode = false;
            splitParentNode(selectedNode, ref is2ndSplitNode);
          }
        }
        if (oldSelectedRowNode != null) {
          selectNode(oldSelectedRowNode, true);
          bOk = true;
        }
      }
      if (bOk) {
        try {
          insertXMLFragment(false, sXML, false);
          SetRenderState_To_NextBlockNode();
        }
        catch {
        }
      }
    }


    //=================================================================
    //  insertUnorderedList()
    //=================================================================
    public bool insertUnorderedList() {
      OnInsert(enumInsert.HTML_List_Unordered);
      bool result = false;
      try {
        // Adds a paragraph that copies the previous block's properties and selects it, then
        // applies _setItemList with both flags false to that selection. Any exception gives false.
        insertParagraph(false, "p", false, true);
        _setItemList(false, false);
        result = true;
      }
      catch {
      }
      return result;
    }


    //=================================================================
    //  insertParagraph2()
    //  - compliment to insertParagraph(), use only after MultiSelect
    //    deletion, and only in HTML mode
    //  - does not re-insert a paragraph up one level if the node is
    //    already a paragraph level head node
    //=================================================================
    private bool insertParagraph2(bool bOnInsert, string sTag, bool bNumberedSection)
    {
      // The heading test ignores case here. The header-level and whitespace tests below match only
      // lowercase tags.
      if (bOnInsert) {
        if (sTag.ToUpper() == "H1" || sTag.ToUpper() == "H2" || sTag.ToUpper() == "H3" ||
          sTag.ToUpper() == "H4" || sTag.ToUpper() == "H5" || sTag.ToUpper() == "H6") {
          OnInsert(enumInsert.HTML_SectionHeading);
        }
        else {
          OnInsert(enumInsert.HTML_Paragraph);
        }
      }
      if (CORE_ApplicationMode == enumApplicationMode.MathML) {
        return false;
      }
      ChangedSinceLoad = true;

      CNode selectedNode;
      bool bOk = false;
      // Uses the same placement as the equation inserts. The new block is always added after
      // m_SelectedRowNode, never before it.
      selectedNode = getSelectedNode();
      CNode oldSelectedRowNode = m_SelectedRowNode;
      if (selectedNode != null && oldSelectedRowNode != null && selectedNode == oldSelectedRowNode) {
        bOk = true;
      }
      else {
        if (oldSelectedRowNode != null && oldSelectedRowNode.mType.Namespace == Types.enumNamespace.html) {
          while (selectedNode.level > 3) {
            selectedNode = selectedNode.parentNode;
          }
          if (selectedNode.parentNode != null && IsHTMLParagraphLikeNode(selectedNode.parentNode) && selectedNode.parentNode.level == 2) {
            bool is2ndSplitNode = false;
            splitParentNode(selectedNode, ref is2ndSplitNode);
          }
        }
        if (oldSelectedRowNode != null) {
          selectNode(oldSelectedRowNode, true);
          bOk = true;
        }
      }
      if (bOk) {
        try {
          CNode node;
          node = new CNode();
          node.mType = CORE_Types.getTypeByXMLTag(sTag);
          if (sTag == "h1" || sTag == "h2" || sTag == "h3" || sTag == "h4" || sTag == "h5" || sTag == "h6") {
            // The section-number class is added only when document numbering is on and
            // bNumberedSection is true. Otherwise no attribute list is created.
            if (CORE_DocumentProperties.Numbering.Section_Numbering) {
              if (bNumberedSection) {
                node.mAttributes = new CAttributeList();
                CAttribute attribute = new CAttribute("class", "s4s-section-numbered", "");
                node.mAttributes.appendItem(attribute);
              }
            }
          }
          node.namespaceURI = CORE_HTMLNamespace;
          oldSelectedRowNode.insertAfter(node);
          SetRenderState_Added(node);

          if (sTag == "h1") { node.HTML_HeaderLevel = 1; }
          else if (sTag == "h2") { node.HTML_HeaderLevel = 2; }
          else if (sTag == "h3") { node.HTML_HeaderLevel = 3; }
          else if (sTag == "h4") { node.HTML_HeaderLevel = 4; }
          else if (sTag == "h5") { node.HTML_HeaderLevel = 5; }
          else if (sTag == "h6") { node.HTML_HeaderLevel = 6; }

          try {
            // A non-heading block placed between two theorem blocks that share one Theorem ID
            // joins that theorem, so a paragraph added inside a theorem stays part of it. Missing
            // theorem data throws, and that exception is ignored.
            if (node.HTML_HeaderLevel == 0 &&
              node.previousSibling != null && node.nextSibling != null &&
              (node.previousSibling.isTheorem && node.nextSibling.isTheorem) &&
              node.previousSibling.Theorem.ID == node.nextSibling.Theorem.ID) {
              node.Theorem = node.nextSibling.Theorem;
            }
          }
          catch {
          }

          CNode node2 = null;
          // Paragraphs and headings get a whiteSpace child, so the empty block has a node for the
          // caret. Other tags leave the block itself selected.
          if (sTag == "p" || sTag == "h1" || sTag == "h2" || sTag == "h3" || sTag == "h4" || sTag == "h5" || sTag == "h6") {
            node2 = new CNode();
            node2.mType = CORE_Types.getTypeByXMLTag("whiteSpace");
            node.appendChild(node2);
          }
          if (node2 != null) {
            selectNode(node2, false);
          }
          else {
            selectNode(node, false);
          }
          // Requests a full redraw from the top frame, because a block was added.
          CORE_RenderMode = enumRenderMode.topFrame;
        }
        catch {
        }
      }
      return bOk;
    }

    //=================================================================
    //  insertParagraph()
    //  - Inserts an XML node 'sTag'
    //  - if 'derive_from_previous' is true, then copy the style and
    //    properties of the node prevoius to the new node.
    //=================================================================
    public bool insertParagraph(string sTag, bool derive_from_previous, bool bSelect) {
      // The public short form records undo and allows section numbering.
      return insertParagraph(true, sTag, derive_from_previous, bSelect, true);
    }
    private bool insertParagraph(bool bOnInsert, string sTag, bool derive_from_previous, bool bSelect) {
      return insertParagraph(bOnInsert, sTag, derive_from_previous, bSelect, true);
    }
    /// <summary>
    /// Places a new block before or after the level-2 block around the caret, or hands off to
    /// insertParagraph2 when the caret sits directly inside a top-level paragraph. Returns false in
    /// MathML mode or when the selection lies above level 2.
    /// </summary>
    public bool insertParagraph(bool bOnInsert, string sTag, bool derive_from_previous, bool bSelect, bool bNumberedSection)
    {
      if (bOnInsert) {
        if (sTag.ToUpper() == "H1" || sTag.ToUpper() == "H2" || sTag.ToUpper() == "H3" ||
          sTag.ToUpper() == "H4" || sTag.ToUpper() == "H5" || sTag.ToUpper() == "H6") {
          OnInsert(enumInsert.HTML_SectionHeading);
        }
        else {
          OnInsert(enumInsert.HTML_Paragraph);
        }
      }
      if (CORE_ApplicationMode == enumApplicationMode.MathML) {
        return false;
      }
      ChangedSinceLoad = true;

      bool goto_parent = false;
      CNode selectedNode;
      bool bInsert = false;
      selectedNode = getSelectedNode();
      try
      {
        CNode tmp = null;
        // When the caret is at the start of a cell's content in a top-level table, the table is
        // chosen as the reference block, so the new paragraph goes beside the table and not inside
        // the cell. Four shapes are checked: an unknown-type node at caret 0 in a td; the first
        // child of an unknown-type wrapper in a td; the first child of a td; and the td itself.
        if (CORE_ApplicationMode == enumApplicationMode.HTML && selectedNode.mType.MathML_Type == enumType.tns_unknown && selectedNode.caret == 0 &&
          selectedNode.parentNode != null && selectedNode.parentNode.mType.MathML_Type == enumType.h_td &&
          selectedNode.parentNode.parentNode != null && selectedNode.parentNode.parentNode.mType.MathML_Type == enumType.h_tr &&
          selectedNode.parentNode.parentNode.parentNode != null && selectedNode.parentNode.parentNode.parentNode.mType.MathML_Type == enumType.h_tbody &&
          selectedNode.parentNode.parentNode.parentNode.parentNode != null && selectedNode.parentNode.parentNode.parentNode.parentNode.mType.MathML_Type == enumType.h_table &&
          selectedNode.parentNode.parentNode.parentNode.parentNode.level == 2) {
          tmp = selectedNode.parentNode.parentNode.parentNode.parentNode;
        }
        else if (CORE_ApplicationMode == enumApplicationMode.HTML && selectedNode.caret == 0 && selectedNode.previousSibling == null &&
          selectedNode.parentNode != null && selectedNode.parentNode.mType.MathML_Type == enumType.tns_unknown &&
          selectedNode.parentNode.parentNode != null && selectedNode.parentNode.parentNode.mType.MathML_Type == enumType.h_td &&
          selectedNode.parentNode.parentNode.parentNode != null && selectedNode.parentNode.parentNode.parentNode.mType.MathML_Type == enumType.h_tr &&
          selectedNode.parentNode.parentNode.parentNode.parentNode != null && selectedNode.parentNode.parentNode.parentNode.parentNode.mType.MathML_Type == enumType.h_tbody &&
          selectedNode.parentNode.parentNode.parentNode.parentNode.parentNode != null && selectedNode.parentNode.parentNode.parentNode.parentNode.parentNode.mType.MathML_Type == enumType.h_table &&
          selectedNode.parentNode.parentNode.parentNode.parentNode.parentNode.level == 2) {
          tmp = selectedNode.parentNode.parentNode.parentNode.parentNode.parentNode;
        }
        else if (CORE_ApplicationMode == enumApplicationMode.HTML && selectedNode.caret == 0 && selectedNode.previousSibling == null &&
          selectedNode.parentNode != null && selectedNode.parentNode.mType.MathML_Type == enumType.h_td &&
          selectedNode.parentNode.parentNode != null && selectedNode.parentNode.parentNode.mType.MathML_Type == enumType.h_tr &&
          selectedNode.parentNode.parentNode.parentNode != null && selectedNode.parentNode.parentNode.parentNode.mType.MathML_Type == enumType.h_tbody &&
          selectedNode.parentNode.parentNode.parentNode.parentNode != null && selectedNode.parentNode.parentNode.parentNode.parentNode.mType.MathML_Type == enumType.h_table &&
          selectedNode.parentNode.parentNode.parentNode.parentNode.level == 2) {
          tmp = selectedNode.parentNode.parentNode.parentNode.parentNode;
        }
        else if (CORE_ApplicationMode == enumApplicationMode.HTML && selectedNode.caret == 0 && selectedNode.previousSibling == null &&
          selectedNode.mType.MathML_Type == enumType.h_td &&
          selectedNode.parentNode != null && selectedNode.parentNode.mType.MathML_Type == enumType.h_tr &&
          selectedNode.parentNode.parentNode != null && selectedNode.parentNode.parentNode.mType.MathML_Type == enumType.h_tbody &&
          selectedNode.parentNode.parentNode.parentNode != null && selectedNode.parentNode.parentNode.parentNode.mType.MathML_Type == enumType.h_table &&
          selectedNode.parentNode.parentNode.parentNode.level == 2) {
          tmp = selectedNode.parentNode.parentNode.parentNode;
        }
        // Reselecting the table makes the level tests below treat it as the block to insert next
        // to.
        if (tmp != null && CORE_ApplicationMode == enumApplicationMode.HTML && tmp.level == 2) {
          selectNode(tmp, false);
          selectedNode = getSelectedNode();
        }
      }
      catch {
      }

      // When not deriving, a selection directly inside a top-level paragraph uses
      // insertParagraph2. That path places the block after m_SelectedRowNode.
      if (!derive_from_previous && selectedNode.parentNode != null && IsHTMLParagraphLikeNode(selectedNode.parentNode) && selectedNode.parentNode.level == 2) {
        return insertParagraph2(bOnInsert, sTag, bNumberedSection);
      }
      // From deeper nodes, the code climbs to the enclosing level-2 block and always inserts after
      // it. Example: text at level 3 in a paragraph gives a new block after that paragraph.
      if (selectedNode.level > 2) {
        bInsert = true;
        while (selectedNode != null && selectedNode.level > 2) {
          selectedNode = selectedNode.parentNode;
        }
        goto_parent = true;
      }
      else if (selectedNode.level == 2) {
        // A level-2 selection inserts after the block only with the caret on its right, otherwise
        // before it. Any lower level skips insertion and returns false.
        if (selectedNode.caretRight) {
          bInsert = true;
        }
        goto_parent = true;
      }
      if (goto_parent) {
        CNode node;
        node = new CNode();
        node.mType = CORE_Types.getTypeByXMLTag(sTag);
        // With bNumberedSection true, an attribute list is created even when numbering is off. The
        // class is added only when numbering is on.
        if (sTag == "h1" || sTag == "h2" || sTag == "h3" || sTag == "h4" || sTag == "h5" || sTag == "h6") {
          if (bNumberedSection) {
            node.mAttributes = new CAttributeList();
            if (CORE_DocumentProperties.Numbering.Section_Numbering) {
              CAttribute attribute = new CAttribute("class", "s4s-section-numbered", "");
              node.mAttributes.appendItem(attribute);
            }
          }
        }
        node.namespaceURI = CORE_HTMLNamespace;
        if (bInsert) {
          selectedNode.insertAfter(node);
          // When deriving, properties are copied from the block the new one follows: the selected
          // block when inserting after it, or the block before it when inserting before.
          if (derive_from_previous && IsHTMLParagraphLikeNode(selectedNode)) {
            selectedNode.copyNodeProperties(node);
          }
        }
        else {
          selectedNode.insertBefore(node);
          if (derive_from_previous && node.previousSibling != null && IsHTMLParagraphLikeNode(node.previousSibling)) {
            node.previousSibling.copyNodeProperties(node);
          }
        }

        // Header levels are set only for lowercase h1–h6. Every other tag keeps level 0, which is
        // what the theorem test below relies on.
        if (sTag == "h1") { node.HTML_HeaderLevel = 1; }
        else if (sTag == "h2") { node.HTML_HeaderLevel = 2; }
        else if (sTag == "h3") { node.HTML_HeaderLevel = 3; }
        else if (sTag == "h4") { node.HTML_HeaderLevel = 4; }
        else if (sTag == "h5") { node.HTML_HeaderLevel = 5; }
        else if (sTag == "h6") { node.HTML_HeaderLevel = 6; }

        SetRenderState_Added(node);

        // insert whitespace inside created node
        CNode node2 = null;
        if (sTag == "p" || sTag == "h1" || sTag == "h2" || sTag == "h3" || sTag == "h4" || sTag == "h5" || sTag == "h6") {
          node2 = new CNode();
          node2.mType = CORE_Types.getTypeByXMLTag("whiteSpace");
          node.appendChild(node2);
        }
        CORE_RenderMode = enumRenderMode.topFrame;
        try {
          if (node.HTML_HeaderLevel == 0 &&
            node.previousSibling != null && node.nextSibling != null &&
            (node.previousSibling.isTheorem && node.nextSibling.isTheorem) &&
            node.previousSibling.Theorem.ID == node.nextSibling.Theorem.ID) {
            node.Theorem = node.nextSibling.Theorem;
          }
        }
        catch {
        }
        // With bSelect false the new block is created but the selection does not move.
        if (bSelect) {
          if (node2 != null) {
            selectNode(node2, false);
          }
          else {
            selectNode(node, false);
          }
        }
        // Updates the render state of the block following the selection.
        SetRenderState_To_NextBlockNode();
        return true;
      }
      return false;
    }

    //=================================================================
    //  insertNewLine()
    //=================================================================
    public bool insertNewLine()
    {
      // The public form records its own undo entry. SciWriter_Return_Key uses the private form
      // because it has already done so.
      return insertNewLine(true);
    }
    private bool insertNewLine(bool bOnInsert)
    {
      try
      {
        CNode selectedNode = getSelectedNode();
        if (selectedNode != null) {
          // Acts only on HTML nodes whose parent is pre, p, td or h1–h6. Everything else returns
          // true with no change.
          if (selectedNode.mType.Namespace == Types.enumNamespace.html) {
            if (bOnInsert) {
              OnInsert(enumInsert.Text_NewLine);
            }
            ChangedSinceLoad = true;
            if (selectedNode.parentNode != null) {
              if (selectedNode.parentNode.mType != null) {
                if (selectedNode.parentNode.mType.MathML_Type == enumType.h_pre ||
                  selectedNode.parentNode.mType.MathML_Type == enumType.h_p ||
                  selectedNode.parentNode.mType.MathML_Type == enumType.h_td ||
                  selectedNode.parentNode.mType.MathML_Type == enumType.h_h1 ||
                  selectedNode.parentNode.mType.MathML_Type == enumType.h_h2 ||
                  selectedNode.parentNode.mType.MathML_Type == enumType.h_h3 ||
                  selectedNode.parentNode.mType.MathML_Type == enumType.h_h4 ||
                  selectedNode.parentNode.mType.MathML_Type == enumType.h_h5 ||
                  selectedNode.parentNode.mType.MathML_Type == enumType.h_h6) {
                  // With the caret at the start, the line break goes before the node and the
                  // selection does not move.
                  if (selectedNode.caret == 0) {
                    CNode newLine = new CNode();
                    newLine.mType = CORE_Types.getTypeByXMLTag("newLine");
                    selectedNode.insertBefore(newLine);
                    if (selectedNode.previousSibling != null) {
                      selectedNode.previousSibling.copyStyle(newLine);
                    }
                  }
                  // With the caret at the end, the line break follows the node and takes its
                  // style. When nothing follows, a whiteSpace node is added after it and selected,
                  // so the caret has a node on the new line.
                  if (selectedNode.caret > 0 && selectedNode.caret == selectedNode.caretMax) {
                    CNode newLine = new CNode();
                    newLine.mType = CORE_Types.getTypeByXMLTag("newLine");
                    selectedNode.insertAfter(newLine);
                    selectedNode.copyStyle(newLine);
                    if (newLine.nextSibling == null) {
                      CNode whiteSpace = new CNode();
                      whiteSpace.mType = CORE_Types.getTypeByXMLTag("whiteSpace");
                      newLine.insertAfter(whiteSpace);
                      selectNode(whiteSpace, false);
                    }
                    else {
                      selectNode(newLine, true);
                    }
                  }
                  else if (selectedNode.caret > 0 && selectedNode.caret < selectedNode.caretMax) {
                    CNode textNode = splitTextNode(selectedNode);
                    CNode newLine = new CNode();
                    newLine.mType = CORE_Types.getTypeByXMLTag("newLine");
                    textNode.insertBefore(newLine);
                    selectedNode.copyStyle(newLine);
                    selectNode(textNode, false);
                  }
                }
              }
            }
          }
        }
      }
      catch
      {
        // Only an exception gives false. Doing nothing still counts as success.
        return false;
      }
      return true;
    }


    //=================================================================
    //  Insert_TableofContents()
    //=================================================================
    public bool Insert_TableOfContents()
    {
      // Undo is stored before the checks, so it is recorded even when a table of contents already
      // exists.
      OnInsert(enumInsert.HTML_TableOfContents);
      if (CORE_ApplicationMode == enumApplicationMode.HTML) {
        CNode toc_node = null;
        toc_node = TableOfContents_find_TocNode();
        // Only one table of contents is inserted. If one is found, false is returned with no
        // change.
        if (toc_node == null) {
          CNode selectedRowNode;
          selectedRowNode = m_SelectedRowNode;
          if (CORE_ApplicationMode != enumApplicationMode.HTML) {
            return false;
          }
          if (selectedRowNode != null) {
            ChangedSinceLoad = true;
            string sXML = "";
            sXML += "<html xmlns=\"http://www.w3.org/1999/xhtml\">";
            // The new table holds a single placeholder cell and is flagged select='true'. It is
            // inserted at the current row node.
            sXML += "<table class=\"s4s-toc-table\" width=\"100%\" select=\"true\">";
            sXML += "<tbody>";
            sXML += "<tr><td>" + "Table of Contents" + "</td></tr>";
            sXML += "</tbody>";
            sXML += "</table>";
            sXML += "</html>";
            selectNode(selectedRowNode, false);
            insertXMLFragment(false, sXML);
            return true;
          }
        }
      }
      return false;
    }

    public bool Update_TableOfContents()
    {
      // Rebuilds the existing table of contents in place. Returns false when there is none or it
      // has no tbody child.
      OnInsert(enumInsert.HTML_TableOfContents_Update);
      if (CORE_ApplicationMode == enumApplicationMode.HTML) {
        CNode toc_node = null;
        CNode tbody_node = null;

        XmlNameTable nametable = new NameTable();
        XmlNamespaceManager nsmanager = new XmlNamespaceManager(nametable);
        // Maps the prefix "ns" to the HTML namespace for the recursive overload, which receives
        // this manager.
        nsmanager.AddNamespace("ns", CORE_HTMLNamespace);

        toc_node = TableOfContents_find_TocNode();
        if (toc_node != null && toc_node.hasChildNodes()) {
          CNodeList toc_children = toc_node.getChildNodes();
          int i = 0;
          // Takes the first tbody child and stops searching as soon as one is found.
          while (i < toc_children.Length && tbody_node == null) {
            CNode child = toc_children.getNodebyIndex(i);
            if (child.mType.MathML_Type == enumType.h_tbody) {
              tbody_node = child;
            }
            i++;
          }
          if (tbody_node != null) {
            // Deletes the first child until none remain, which empties the body even as the child
            // list shrinks.
            while (tbody_node.hasChildNodes()) {
              deleteNode(tbody_node.firstChild, false, false);
            }
            // Walks the whole document from the root and fills the emptied body.
            Update_TableOfContents(CORE_RootNode, tbody_node, nsmanager);
            selectNode(toc_node, false);
            SetRenderState_Changed(toc_node);
            CORE_RenderMode = enumRenderMode.topFrame;
            // If the walk added no rows, the placeholder row is loaded back so the table is never
            // left without content.
            if (!tbody_node.hasChildNodes()) {
              string sXML = "";
              sXML += "<html xmlns=\"http://www.w3.org/1999/xhtml\">";
              sXML += "<tr><td>" + "Table of Contents" + "</td></tr>";
              sXML += "</html>";
              XmlDocument xmlDoc = new XmlDocument();
              // The wrapper element carries the XHTML namespace, and its children are loaded into
              // tbody as one placeholder row.
              xmlDoc.LoadXml(sXML);
              tbody_node.loadFromXMLNode(xmlDoc.DocumentElement, CORE_Types, CORE_IDList, CORE_MathMLEntityManager, true, null);
            }
            return true;
          }
        }
      }
      return false;
    }
  }
}
