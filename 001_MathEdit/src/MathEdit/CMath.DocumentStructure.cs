/*
 * Keeps section, caption and theorem numbers of a document tree up to date, and inserts MathML
 * fragments for the editor. Update_SectionNumbering walks nodes depth-first in document order.
 * Section, table, figure and equation counters travel through ref parameters, while theorem
 * counters live on the document's theorem environments. Each computed label goes into a system
 * attribute or onto the theorem object, and Update_SectionNumbering_SetBlockNode_RenderState is
 * called when it differs. The Set_Properties methods call OnInsert with the properties-dialog kind
 * before saving, swallow exceptions and return true. The insert methods build a one-element math
 * fragment as a string, mark the child to select or the side to select, and pass it to
 * insertXMLFragment.
 */
using System;
using MathEdit.Types;
using MathEdit.Node;

namespace MathEdit
{
    public partial class CMath : CMath_Core
    {
        /// <summary>
        /// Renumbers one node, then walks down into its children in document order. The ref
        /// counters carry state between calls, so sibling order decides every number. lastLevel is
        /// the heading level of the last section seen, h1 to h6 are the per-level section counters,
        /// and table, figure and equation are the running caption counters. bChanges is only ever
        /// set to true here, never cleared. Theorem counters live on the theorem environments and
        /// are reset here only at a new top-level section, so they must be zeroed before the walk
        /// starts.
        /// </summary>
        private void Update_SectionNumbering(CNode node, ref int lastLevel, ref int h1, ref int h2, ref int h3, ref int h4, ref int h5, ref int h6, ref int table, ref int figure, ref int equation, ref bool bChanges)
        {                        
            // nLevel stays 0 unless the node is an h1 to h6 heading with the section class, and
            // sNumber holds the label built for this node. bRendering is set when a label changes
            // length, when a theorem's caption, style, postfix or stale number changes, or when a
            // number attribute is removed; it alone decides whether bChanges is raised at the end.
            int nLevel = 0;
            string sNumber = "";
            bool bRendering = false;

            // A null node returns at once and leaves every counter untouched, so null children can
            // sit in a list without shifting the numbering.
            if (node != null)
            {
                // At most one of these flags ends up true, because the class value is compared
                // against four distinct strings for exact equality.
                bool bIsSection = false;
                bool bIsTable = false;
                bool bIsFigure = false;
                bool bIsEquation = false;

                //Test for certain types of nodes:
                //Section, Table, Figure, Equation
                if (node.mType.MathML_Type == enumType.h_h1 ||
                    node.mType.MathML_Type == enumType.h_h2 ||
                    node.mType.MathML_Type == enumType.h_h3 ||
                    node.mType.MathML_Type == enumType.h_h4 ||
                    node.mType.MathML_Type == enumType.h_h5 ||
                    node.mType.MathML_Type == enumType.h_h6 ||
                    node.mType.MathML_Type == enumType.h_td ||
                    node.mType.MathML_Type == enumType.h_caption)
                {
                   
                    // Only headings, table cells and captions are tested for a numbering class. A
                    // node without attributes, or without a class attribute, gets no label here
                    // but can still be descended into by the level rule at the end.
                    if (node.mAttributes != null)
                    {
                        CAttribute myClass = node.mAttributes.getNamedAttribute("class");
                        if (myClass != null)
                        {



                            // The comparison is exact and case-sensitive on the whole attribute
                            // value, so a class attribute listing extra tokens besides the
                            // numbering class does not match.
                            if (myClass.val == "bradato-section-numbered")
                            {
                                bIsSection = true;
                            }
                            if (myClass.val == "bradato-table-numbered")
                            {
                                bIsTable = true;
                            }
                            if (myClass.val == "bradato-figure-numbered")
                            {
                                bIsFigure = true;
                            }
                            if (myClass.val == "bradato-equation-numbered")
                            {
                                bIsEquation = true;
                            }

                        }
                    }
                }
                else
                {
                    //Look for THEOREM Nodes
                    if (node.isTheorem && CTheorem.isFirstTheorem(node))
                    {
                        // Reached only for nodes outside the heading, cell and caption types whose
                        // isTheorem is true and for which CTheorem.isFirstTheorem returns true. A
                        // null Theorem skips all theorem work for the node.
                        CTheorem theorem = null;
                        theorem = node.Theorem;
                        if (theorem != null)
                        {
                            bool bUpdateTheorem = false;

                            Garlanix.SciWriter_DocumentProperties.CTheoremEnvironment objTheoremEnvironment = null;
                            // The environment is looked up by the theorem's Type, and any
                            // exception from the indexer is swallowed and leaves it null. A null
                            // environment skips the theorem entirely: no counter advances, nothing
                            // is updated, and the node is not added to the document structure.
                            try { objTheoremEnvironment = this.CORE_DocumentProperties.TheoremEnvironments[theorem.Type]; }
                            catch { }

                            if (objTheoremEnvironment != null)
                            {
                                // For numbered environments the label is rebuilt on every pass
                                // from counters advanced during this walk. The bibliography and
                                // footnote names are matched case-insensitively through ToUpper,
                                // both here and in the caption handling below.
                                if (objTheoremEnvironment.Numbered == true)
                                {                                    
                                    //Handle special case: Bibliography
                                    if (objTheoremEnvironment.Name.ToUpper() == "BIBITEM")
                                    {
                                        //Bibliography - the theorem numbering is recounted every time the command executes
                                        //because it can be made significant by deleting or adding a theorem.
                                        objTheoremEnvironment.Counter = objTheoremEnvironment.Counter + 1;

                                        // Bibliography items get a bracketed running number with
                                        // no section prefix and no postfix. For example, the third
                                        // item reached in the walk gets "[3]".
                                        sNumber = "";
                                        sNumber = sNumber + "[" + objTheoremEnvironment.Counter.ToString() + "]";
                                    }
                                    else if (objTheoremEnvironment.Name.ToUpper() == "FOOTNOTE")
                                    {
                                        //Footnotes - the theorem numbering is recounted every time the command executes
                                        //because it can be made significant by deleting or adding a theorem.
                                        objTheoremEnvironment.Counter = objTheoremEnvironment.Counter + 1;

                                        // Footnotes get a bare running number such as "4", with no
                                        // postfix. Their counter is skipped by the per-section
                                        // reset further down, so footnotes count through the whole
                                        // document.
                                        sNumber = "";
                                        sNumber = sNumber + objTheoremEnvironment.Counter.ToString();
                                    }
                                    else
                                    {
                                        // Within_Sections prefixes the environment's own counter
                                        // with the current top-level section number once an h1 has
                                        // been counted. With h1 = 2 and the counter reaching 3 the
                                        // label is "2.3" plus the postfix; before the first h1 it
                                        // is "3" plus the postfix.
                                        if (this.CORE_DocumentProperties.Numbering.Theorem_Numbering == Garlanix.SciWriter_DocumentProperties.enum_NumberingStyle_Theorems.Within_Sections)
                                        {
                                            objTheoremEnvironment.Counter = objTheoremEnvironment.Counter + 1;

                                            sNumber = "";
                                            if (h1 > 0)
                                            {
                                                sNumber = sNumber + h1.ToString();
                                                sNumber = sNumber + "." + objTheoremEnvironment.Counter.ToString();
                                            }
                                            else
                                            {
                                                sNumber = sNumber + objTheoremEnvironment.Counter.ToString();
                                            }
                                            sNumber = sNumber + objTheoremEnvironment.Postfix;
                                        }
                                        else if (this.CORE_DocumentProperties.Numbering.Theorem_Numbering == Garlanix.SciWriter_DocumentProperties.enum_NumberingStyle_Theorems.Within_Sections_SharedCounter)
                                        {
                                            //Increment the shared counter...
                                            this.CORE_DocumentProperties.TheoremEnvironments.Counter = this.CORE_DocumentProperties.TheoremEnvironments.Counter + 1;

                                            // The shared counter sits on the environment
                                            // collection, so every numbered environment under this
                                            // style draws from one sequence. A theorem followed by
                                            // a lemma in section 1 become "1.1" and "1.2", each
                                            // followed by its own environment's postfix.
                                            sNumber = "";
                                            if (h1 > 0)
                                            {
                                                sNumber = sNumber + h1.ToString();
                                                sNumber = sNumber + "." + this.CORE_DocumentProperties.TheoremEnvironments.Counter.ToString();
                                            }
                                            else
                                            {
                                                sNumber = sNumber + this.CORE_DocumentProperties.TheoremEnvironments.Counter.ToString();
                                            }
                                            sNumber = sNumber + objTheoremEnvironment.Postfix;
                                        }
                                        else if (this.CORE_DocumentProperties.Numbering.Theorem_Numbering == Garlanix.SciWriter_DocumentProperties.enum_NumberingStyle_Theorems.Simple)
                                        {
                                            // Simple numbering ignores sections and counts each
                                            // environment on its own across the document. The
                                            // second lemma is "2" plus postfix even when it sits
                                            // in section 5.
                                            objTheoremEnvironment.Counter = objTheoremEnvironment.Counter + 1;

                                            sNumber = "";
                                            sNumber = sNumber + objTheoremEnvironment.Counter.ToString();
                                            sNumber = sNumber + objTheoremEnvironment.Postfix;
                                        }
                                        else if (this.CORE_DocumentProperties.Numbering.Theorem_Numbering == Garlanix.SciWriter_DocumentProperties.enum_NumberingStyle_Theorems.Simple_SharedCounter)
                                        {
                                            //Increment the shared counter...
                                            this.CORE_DocumentProperties.TheoremEnvironments.Counter = this.CORE_DocumentProperties.TheoremEnvironments.Counter + 1;

                                            // Simple_SharedCounter uses the collection counter
                                            // without a section prefix, giving one document-wide
                                            // sequence shared by all numbered environments.
                                            sNumber = "";
                                            sNumber = sNumber + this.CORE_DocumentProperties.TheoremEnvironments.Counter.ToString();
                                            sNumber = sNumber + objTheoremEnvironment.Postfix;
                                        }
                                        else if (this.CORE_DocumentProperties.Numbering.Theorem_Numbering == Garlanix.SciWriter_DocumentProperties.enum_NumberingStyle_Theorems.None)
                                        {
                                            // None leaves the label empty and advances no counter.
                                            // Any style value not matched above also leaves
                                            // sNumber at its empty initial value.
                                            sNumber = "";
                                        }
                                    }


                                    //Handle special case: Bibliography --> No caption!
                                    if (objTheoremEnvironment.Name.ToUpper() == "BIBITEM")
                                    {
                                        // Bibliography and footnote captions are forced to empty
                                        // whatever caption their environment defines. Every other
                                        // environment copies the environment's caption when it
                                        // differs.
                                        if (theorem.Caption != "")
                                        {
                                            bRendering = true;
                                            bUpdateTheorem = true;
                                            theorem.Caption = "";
                                        }
                                    }
                                    else if (objTheoremEnvironment.Name.ToUpper() == "FOOTNOTE")
                                    {
                                        if (theorem.Caption != "")
                                        {
                                            bRendering = true;
                                            bUpdateTheorem = true;
                                            theorem.Caption = "";
                                        }
                                    }
                                    else if (theorem.Caption != objTheoremEnvironment.Caption)
                                    {
                                        bRendering = true;
                                        bUpdateTheorem = true;
                                        theorem.Caption = objTheoremEnvironment.Caption;
                                    }
                                    // Each style field is compared and copied separately. Any
                                    // difference marks the theorem for update and sets bRendering,
                                    // so a style change always counts toward bChanges.
                                    if (theorem.Caption_Bold != objTheoremEnvironment.Style.Caption_Bold)
                                    {
                                        bRendering = true;
                                        bUpdateTheorem = true;
                                        theorem.Caption_Bold = objTheoremEnvironment.Style.Caption_Bold;
                                    }
                                    if (theorem.Caption_Italic != objTheoremEnvironment.Style.Caption_Italic)
                                    {
                                        bRendering = true;
                                        bUpdateTheorem = true;
                                        theorem.Caption_Italic = objTheoremEnvironment.Style.Caption_Italic;
                                    }
                                    if (theorem.Text_Italic != objTheoremEnvironment.Style.Text_Italic)
                                    {
                                        bRendering = true;
                                        bUpdateTheorem = true;
                                        theorem.Text_Italic = objTheoremEnvironment.Style.Text_Italic;
                                    }
                                    if (theorem.Postfix != objTheoremEnvironment.Postfix)
                                    {
                                        bRendering = true;
                                        bUpdateTheorem = true;
                                        theorem.Postfix = objTheoremEnvironment.Postfix;
                                    }
                                    // A differing number is always stored, but bRendering is set
                                    // only when the length differs. For example, "1.9" to "2.1"
                                    // updates the theorem without bRendering, while "1.9" to
                                    // "1.10" sets it.
                                    if (theorem.Number != sNumber)
                                    {
                                        if (theorem.Number.Length != sNumber.Length)
                                        {
                                            bRendering = true;
                                        }
                                        bUpdateTheorem = true;
                                        theorem.Number = sNumber;
                                    }

                                    if (bUpdateTheorem)
                                    {
                                        // The edited theorem is assigned back through the Theorem
                                        // property before the render-state call. Both happen only
                                        // when at least one field differed, and the call receives
                                        // bRendering as it stands.
                                        node.Theorem = theorem;
                                        Update_SectionNumbering_SetBlockNode_RenderState(node, bRendering);
                                    }
                                    // Every numbered first theorem with a known environment is
                                    // registered with the document structure on each pass, whether
                                    // or not anything changed.
                                    DocumentStructure_AddNode(node);
                                }
                                else //theorem is not numbered
                                {
                                    // Unnumbered environments still have their style, postfix and
                                    // caption synchronised with the environment, and a leftover
                                    // number is cleared below. They are not registered with
                                    // DocumentStructure_AddNode.
                                    if (theorem.Caption_Bold != objTheoremEnvironment.Style.Caption_Bold)
                                    {
                                        bRendering = true;
                                        bUpdateTheorem = true;
                                        theorem.Caption_Bold = objTheoremEnvironment.Style.Caption_Bold;
                                    }
                                    if (theorem.Caption_Italic != objTheoremEnvironment.Style.Caption_Italic)
                                    {
                                        bRendering = true;
                                        bUpdateTheorem = true;
                                        theorem.Caption_Italic = objTheoremEnvironment.Style.Caption_Italic;
                                    }
                                    if (theorem.Text_Italic != objTheoremEnvironment.Style.Text_Italic)
                                    {
                                        bRendering = true;
                                        bUpdateTheorem = true;
                                        theorem.Text_Italic = objTheoremEnvironment.Style.Text_Italic;
                                    }
                                    if (theorem.Postfix != objTheoremEnvironment.Postfix)
                                    {
                                        bRendering = true;
                                        bUpdateTheorem = true;
                                        theorem.Postfix = objTheoremEnvironment.Postfix;
                                    }
                                    //Handle special case: Bibliography --> No caption!
                                    if (objTheoremEnvironment.Name.ToUpper() == "BIBITEM")
                                    {
                                        // The same caption rule as for numbered environments
                                        // applies: bibliography and footnote captions are emptied,
                                        // and other captions follow the environment.
                                        if (theorem.Caption != "")
                                        {
                                            bRendering = true;
                                            bUpdateTheorem = true;
                                            theorem.Caption = "";
                                        }
                                    }
                                    else if (objTheoremEnvironment.Name.ToUpper() == "FOOTNOTE")
                                    {
                                        if (theorem.Caption != "")
                                        {
                                            bRendering = true;
                                            bUpdateTheorem = true;
                                            theorem.Caption = "";
                                        }
                                    }
                                    else if (theorem.Caption != objTheoremEnvironment.Caption)
                                    {
                                        bRendering = true;
                                        bUpdateTheorem = true;
                                        theorem.Caption = objTheoremEnvironment.Caption;
                                    }
                                    // A leftover number on an unnumbered theorem is cleared, and
                                    // this always counts as a rendering change.
                                    if (theorem.Number != "")
                                    {
                                        bRendering = true;
                                        bUpdateTheorem = true;
                                        theorem.Number = "";
                                    }                                   

                                    if (bUpdateTheorem)
                                    {
                                        node.Theorem = theorem;
                                        Update_SectionNumbering_SetBlockNode_RenderState(node, bRendering);
                                    }
                                }
                            }                                      
                        }
                    }
                }           

                // The four branches are exclusive because of the exact class match. Only section
                // nodes call setSectionID and update lastLevel.
                if (bIsSection)
                {                    
                    //Is a Section

                    //1. Mark the Section Node -> into which the Reference should Link
                    this.setSectionID(node);

                    //2. Set level string                    

                    if (node.mType.MathML_Type == enumType.h_h1) nLevel = 1;
                    // A table cell or caption carrying the section class matches none of these
                    // types. nLevel then stays 0, nothing is numbered, and lastLevel is still set
                    // to 0 at the end of this branch.
                    if (node.mType.MathML_Type == enumType.h_h2) nLevel = 2;
                    if (node.mType.MathML_Type == enumType.h_h3) nLevel = 3;
                    if (node.mType.MathML_Type == enumType.h_h4) nLevel = 4;
                    if (node.mType.MathML_Type == enumType.h_h5) nLevel = 5;
                    if (node.mType.MathML_Type == enumType.h_h6) nLevel = 6;

                    if (nLevel > 0)
                    {
                        //Reset Lower Levels
                        if (nLevel < lastLevel)
                        {
                            // When the walk moves up to a shallower heading, the counters for
                            // levels nLevel+1 through 6 are zeroed. After 1.2.3, an h2 sees
                            // lastLevel 3, clears h3 to h6 and becomes 1.3, so the next h3 is
                            // 1.3.1. Going deeper or staying at the same level resets nothing.
                            for (int i = nLevel + 1; i < 7; i++)
                            {
                                if (i == 1) h1 = 0;
                                if (i == 2) h2 = 0;
                                if (i == 3) h3 = 0;
                                if (i == 4) h4 = 0;
                                if (i == 5) h5 = 0;
                                if (i == 6) h6 = 0;
                            }
                        }

                        //Increase Current Level
                        if (nLevel == 1)
                        {
                            // A new top-level section restarts each caption counter whose style is
                            // Within_Sections. Counters using Simple_Numbering, or any other
                            // style, keep running across sections.
                            h1 = h1 + 1;

                            //...also reset table, figure, equation numbering                    
                            if (CORE_DocumentProperties.Numbering.Table_Numbering == Garlanix.SciWriter_DocumentProperties.enum_NumberingStyle.Within_Sections) table = 0;
                            if (CORE_DocumentProperties.Numbering.Figure_Numbering == Garlanix.SciWriter_DocumentProperties.enum_NumberingStyle.Within_Sections) figure = 0;
                            if (CORE_DocumentProperties.Numbering.Equation_Numbering == Garlanix.SciWriter_DocumentProperties.enum_NumberingStyle_Equations.Within_Sections) equation = 0;
                            // Both within-section theorem styles reset the shared collection
                            // counter here. Within_Sections also resets each environment's own
                            // counter; bibliography and footnotes keep counting through the document.
                            if (CORE_DocumentProperties.Numbering.Theorem_Numbering == Garlanix.SciWriter_DocumentProperties.enum_NumberingStyle_Theorems.Within_Sections ||
                                CORE_DocumentProperties.Numbering.Theorem_Numbering == Garlanix.SciWriter_DocumentProperties.enum_NumberingStyle_Theorems.Within_Sections_SharedCounter) CORE_DocumentProperties.TheoremEnvironments.Counter = 0;
                            // The per-environment reset loops over every environment in the
                            // collection by index, including unnumbered ones. It runs only for the
                            // Within_Sections theorem style.
                            if (CORE_DocumentProperties.Numbering.Theorem_Numbering == Garlanix.SciWriter_DocumentProperties.enum_NumberingStyle_Theorems.Within_Sections)
                                for (int i = 0; i < CORE_DocumentProperties.TheoremEnvironments.Count; i++)
                                {
                                    Garlanix.SciWriter_DocumentProperties.CTheoremEnvironment environment = CORE_DocumentProperties.TheoremEnvironments[i];
                                    if (environment.Name.ToUpper() != "BIBITEM" && environment.Name.ToUpper() != "FOOTNOTE") environment.Counter = 0;
                                }

                        }
                        // Only the counter for the heading's own level is incremented. Shallower
                        // counters keep their values and form the prefix of the label.
                        if (nLevel == 2) h2 = h2 + 1;
                        if (nLevel == 3) h3 = h3 + 1;
                        if (nLevel == 4) h4 = h4 + 1;
                        if (nLevel == 5) h5 = h5 + 1;
                        if (nLevel == 6) h6 = h6 + 1;

                        //Set Number String                    
                        if (nLevel > 0) sNumber = sNumber + h1.ToString();
                        // The label joins h1 through the heading's level with dots, so an h3 with
                        // counters 2, 1 and 4 gives "2.1.4". A document that starts with an h2
                        // before any h1 gives "0.1", because h1 is still 0.
                        if (nLevel > 1)
                        {
                            sNumber = sNumber + ".";
                            sNumber = sNumber + h2.ToString();
                        }
                        if (nLevel > 2)
                        {
                            sNumber = sNumber + ".";
                            sNumber = sNumber + h3.ToString();
                        }
                        if (nLevel > 3)
                        {
                            sNumber = sNumber + ".";
                            sNumber = sNumber + h4.ToString();
                        }
                        if (nLevel > 4)
                        {
                            sNumber = sNumber + ".";
                            sNumber = sNumber + h5.ToString();
                        }
                        if (nLevel > 5)
                        {
                            sNumber = sNumber + ".";
                            sNumber = sNumber + h6.ToString();
                        }

                        //Set Label Number
                        if (SectionNumbering)
                        {
                            // With section numbering on, the attribute is rewritten only when the
                            // label differs from the stored one, and bRendering follows only a
                            // length change. The node is registered with the document structure on
                            // every pass.
                            string oldValue = "";
                            oldValue = Update_SectionNumbering_GetAttribute(node, "bradato_section_number");
                            if (oldValue != sNumber)
                            {
                                if (oldValue.Length != sNumber.Length) bRendering = true;
                                node.mAttributes.setSystemAttribute("bradato_section_number", sNumber);
                                Update_SectionNumbering_SetBlockNode_RenderState(node, bRendering);
                            }                            
                            DocumentStructure_AddNode(node);
                        }
                        else
                        {
                            // With section numbering off, an existing section number attribute is
                            // deleted, which always sets bRendering. The counters were still
                            // advanced above, so h1 prefixes used by later tables, figures,
                            // equations and theorems do not depend on this switch.
                            if (node.mAttributes != null)
                            {
                                CAttribute attr = null;
                                attr = node.mAttributes.getNamedAttribute("bradato_section_number");
                                if (attr != null)
                                {
                                    bRendering = true;
                                    node.mAttributes.deleteAttribute(attr);
                                    Update_SectionNumbering_SetBlockNode_RenderState(node, bRendering);
                                }
                            }
                        }

                    }

                    // lastLevel changes only on section nodes, so tables, figures and theorems
                    // between headings do not affect the reset rule.
                    lastLevel = nLevel;
                }
                else if (bIsTable)
                {
                    // The table counter advances before the style check, so it counts tables even
                    // when table numbering is off. Under Within_Sections, with h1 = 3 and table
                    // reaching 2, the label is the table label text, a space, then "3.2:".
                    table = table + 1;
                    sNumber = "";
                    if (CORE_DocumentProperties.Numbering.Table_Numbering == Garlanix.SciWriter_DocumentProperties.enum_NumberingStyle.Within_Sections ||
                        CORE_DocumentProperties.Numbering.Table_Numbering == Garlanix.SciWriter_DocumentProperties.enum_NumberingStyle.Simple_Numbering)
                    {
                        sNumber = this.CORE_DocumentProperties.Numbering.Table_Label_Text;
                        sNumber = sNumber + " ";
                        if (CORE_DocumentProperties.Numbering.Table_Numbering == Garlanix.SciWriter_DocumentProperties.enum_NumberingStyle.Within_Sections)
                        {
                            if (h1 > 0)
                            {
                                sNumber = sNumber + h1.ToString();
                                sNumber = sNumber + "." + table.ToString() + ":";
                            }
                            else
                            {
                                sNumber = sNumber + table.ToString() + ":";
                            }
                        }
                        else
                        {
                            // Simple_Numbering drops the section prefix: the seventh table gets
                            // the label text, a space and "7:".
                            sNumber = sNumber + table.ToString() + ":";
                        }

                        string oldValue = "";
                        oldValue = Update_SectionNumbering_GetAttribute(node, "bradato_table_number");
                        if (oldValue != sNumber)
                        {
                            if (oldValue.Length != sNumber.Length) bRendering = true;
                            node.mAttributes.setSystemAttribute("bradato_table_number", sNumber);
                            Update_SectionNumbering_SetBlockNode_RenderState(node, bRendering);
                        }                        
                    }
                    else
                    {
                        // Any other table style deletes an existing table number attribute and
                        // sets bRendering.
                        if (node.mAttributes != null)
                        {
                            CAttribute attr = null;
                            attr = node.mAttributes.getNamedAttribute("bradato_table_number");
                            if (attr != null)
                            {
                                bRendering = true;
                                node.mAttributes.deleteAttribute(attr);
                                Update_SectionNumbering_SetBlockNode_RenderState(node, bRendering);
                            }
                        }
                    }
                    
                }
                else if (bIsFigure)
                {
                    // Figures follow the same rules as tables, with their own counter, label text,
                    // style setting and attribute name. The counter also advances before the style
                    // check.
                    figure = figure + 1;
                    sNumber = "";
                    if (CORE_DocumentProperties.Numbering.Figure_Numbering == Garlanix.SciWriter_DocumentProperties.enum_NumberingStyle.Within_Sections ||
                        CORE_DocumentProperties.Numbering.Figure_Numbering == Garlanix.SciWriter_DocumentProperties.enum_NumberingStyle.Simple_Numbering)
                    {
                        sNumber = this.CORE_DocumentProperties.Numbering.Figure_Label_Text;
                        sNumber = sNumber + " ";
                        if (CORE_DocumentProperties.Numbering.Figure_Numbering == Garlanix.SciWriter_DocumentProperties.enum_NumberingStyle.Within_Sections)
                        {
                            if (h1 > 0)
                            {
                                sNumber = sNumber + h1.ToString();
                                sNumber = sNumber + "." + figure.ToString() + ":";
                            }
                            else
                            {
                                sNumber = sNumber + figure.ToString() + ":";
                            }
                        }
                        else
                        {
                            sNumber = sNumber + figure.ToString() + ":";
                        }

                        string oldValue = "";
                        oldValue = Update_SectionNumbering_GetAttribute(node, "bradato_figure_number");
                        if (oldValue != sNumber)
                        {
                            if (oldValue.Length != sNumber.Length) bRendering = true;
                            node.mAttributes.setSystemAttribute("bradato_figure_number", sNumber);
                            Update_SectionNumbering_SetBlockNode_RenderState(node, bRendering);
                        }
                    }
                    else
                    {
                        if (node.mAttributes != null)
                        {
                            CAttribute attr = null;
                            attr = node.mAttributes.getNamedAttribute("bradato_figure_number");
                            if (attr != null)
                            {
                                bRendering = true;
                                node.mAttributes.deleteAttribute(attr);
                                Update_SectionNumbering_SetBlockNode_RenderState(node, bRendering);
                            }
                        }
                    }
                    
                }
                else if (bIsEquation)
                {
                    // Equations have no off style. Within_Sections gives "(h1.n)", such as
                    // "(2.5)", or "(n)" before the first h1; every other style gives "(n)".
                    // Equation labels are never deleted or registered with the document structure
                    // here.
                    equation = equation + 1;
                    sNumber = "";
                    sNumber = sNumber + "(";
                    if (CORE_DocumentProperties.Numbering.Equation_Numbering == Garlanix.SciWriter_DocumentProperties.enum_NumberingStyle_Equations.Within_Sections)
                    {
                        if (h1 > 0)
                        {
                            sNumber = sNumber + h1.ToString();
                            sNumber = sNumber + "." + equation.ToString();
                        }
                        else
                        {
                            sNumber = sNumber + equation.ToString();
                        }
                    }
                    else
                    {
                        sNumber = sNumber + equation.ToString();
                    }
                    sNumber = sNumber + ")";

                    string oldValue = "";
                    oldValue = Update_SectionNumbering_GetAttribute(node, "bradato_equation_number");
                    if (oldValue != sNumber)
                    {
                        if (oldValue.Length != sNumber.Length) bRendering = true;
                        node.mAttributes.setSystemAttribute("bradato_equation_number", sNumber);
                        Update_SectionNumbering_SetBlockNode_RenderState(node, bRendering);
                    }
                }

                // bChanges is only ever raised, so after the whole walk it is true if any visited
                // node set bRendering.
                if (bRendering) bChanges = true;


                // Recursion descends only into nodes whose level is below 2 and into table, tr and
                // tbody nodes. Headings, cells and captions deeper than that are reached only
                // through tables; other deeper content is not visited.
                if (node.level < 2 ||
                    node.mType.MathML_Type == enumType.h_table ||
                    node.mType.MathML_Type == enumType.h_tr ||
                    node.mType.MathML_Type == enumType.h_tbody)
                {

                    if (node.hasChildNodes())
                    {
                        CNodeList children = null;
                        children = node.getChildNodes();

                        // Children are visited in index order with the same ref counters, so
                        // earlier siblings and all their descendants are numbered before later
                        // siblings.
                        for (int i = 0; i < children.Length; i++)
                        {
                            CNode child = null;
                            child = children.getNodebyIndex(i);
                            if (child != null)
                            {
                                Update_SectionNumbering(child, ref lastLevel, ref h1, ref h2, ref h3, ref h4, ref h5, ref h6, ref table, ref figure, ref equation, ref bChanges);
                            }
                        }
                    }
                }
            }          
        }



		/// <summary>
		/// Store a fenced node's new attribute values
		/// </summary>
		public bool Set_Properties_Fenced(CNode node, AM.CFencedAttributes FencedAttributes)
		{
			// OnInsert runs before the attributes are saved. An exception from either call is
			// swallowed and the method still returns true, so the result carries no information
			// about whether the save happened.
			try
			{
				this.OnInsert(enumInsert.Math_PropertiesDialog);
				AM.CAttributeManager.saveAttributes_Fenced(node, FencedAttributes);
			}
			catch {}

			return true;
		}

		/// <summary>
		/// Store a fraction node's new attribute values
		/// </summary>
		public bool Set_Properties_Fraction(CNode node, AM.CFractionAttributes FractionAttributes)
		{
			// Same pattern as the fenced case: OnInsert first, then the fraction attributes are
			// saved through the attribute manager, with any exception swallowed and true returned.
			try
			{
				this.OnInsert(enumInsert.Math_PropertiesDialog);
                AM.CAttributeManager.saveAttributes_Fraction(node, FractionAttributes);
			}
			catch {}

			return true;
		}

		/// <summary>
		/// Store an action node's new attribute values
		/// </summary>        
		public bool Set_Properties_Action(CNode node, AM.CActionAttributes ActionAttributes, string statusLine)
		{
			// OnInsert, the text update and the attribute save run inside one outer try, and the
			// method returns true whatever happens inside it.
			try
			{
				this.OnInsert(enumInsert.Math_PropertiesDialog);
                // For statusline and tooltip actions the shown text is the action's second child.
                // It is replaced only when the node has at least two children and the second is an
                // mtext, which matches the layout insertAction produces.
                if (ActionAttributes.actiontype == AM.enum_actiontype.statusline || ActionAttributes.actiontype == AM.enum_actiontype.tooltip)
				{
					// This inner catch keeps a failure while updating the text from stopping the
					// attribute save below.
					try
					{
                        if (node.hasChildNodes())
                        {
                            CNode action_child = node.firstChild;
                            if (action_child != null &&  action_child.nextSibling != null)
                            {
                                action_child = action_child.nextSibling;
                                if (action_child.mType.MathML_Type == enumType.m_text)
                                {
                                    action_child.text = statusLine;
                                }
                            }
                        }
					}
					catch {}
				}

                // Attributes are saved only when both the node and the attribute object are
                // non-null. Any exception here is swallowed by the outer catch.
                if (node != null && ActionAttributes != null)
                {
                    AM.CAttributeManager.saveAttributes_Action(node, ActionAttributes);
                }
			}
			catch {}

			return true;
		}

		/// <summary>
		/// Store a matrix node's new attribute values
		/// </summary>
		public bool Set_Properties_Matrix(Matrix.CMatrix Matrix)
		{
			try
			{
				// The matrix object is told to save itself after OnInsert. An error from either
				// call is swallowed and true is returned.
				this.OnInsert(enumInsert.Math_PropertiesDialog);
				Matrix.save();
			}
			catch {}

			return true;
		}



		/// <summary>
		/// Insert an invisible times entity.
		/// </summary>
		public void insertInvisibleTimes()
		{
			// Invisible times is inserted as an operator marked selectRight, the marker the
			// single-symbol inserts in this class use instead of a select attribute on an empty
			// slot.
			insertXMLFragment("<math xmlns='http://www.w3.org/1998/Math/MathML'><mo selectRight='true'>&InvisibleTimes;</mo></math>");
		}

		/// <summary>
		/// Create a Matrix.
		/// </summary>
		/// <param name="nRows">Number of rows</param>
		/// <param name="nCols">Number of cols</param>
		public void insertMatrix(int nRows, int nCols)
		{
            // When CheckInsert returns false nothing happens. A row or column count of zero or
            // less also inserts nothing.
            if (!CheckInsert())
                return;

			if ( nRows > 0 && nCols > 0 )
			{
				int x = 0;
				int i = 0;
				string cmd = "";

				// For nRows = 2 and nCols = 2 the fragment is one mtable with two mtr rows of two
				// mtd cells each, every cell holding an empty mrow. Only the first cell's mrow
				// carries select='true'.
				cmd = "<math xmlns='http://www.w3.org/1998/Math/MathML'><mtable>";
				for ( x = 0; x < nRows; x++ )
				{
					cmd = cmd + "<mtr>";
					for ( i = 0; i < nCols; i++ )
					{
						if ( x == 0 && i == 0 )
						{
							cmd = cmd + "<mtd><mrow select='true'/></mtd>";
						}
						else
						{
							cmd = cmd + "<mtd><mrow/></mtd>";
						}
					}
					cmd = cmd + "</mtr>";
				}
				cmd = cmd + "</mtable></math>";

				insertXMLFragment(cmd);
            }
		}

		/// <summary>
		/// Insert a stretchy arrow with an over symbol by name.
		/// </summary>
		/// <param name="entityName">Name of the symbol</param>
		public void insertStretchyArrow_Over(string entityName)
		{
			try
			{
				// entityName is placed between & and ; to form an entity reference, so it must be
				// a name the fragment parser resolves. Any exception from insertXMLFragment is
				// swallowed here. The selected empty mrow is the overscript.
				insertXMLFragment("<math xmlns=\"http://www.w3.org/1998/Math/MathML\"><mover><mo>&" + entityName + ";</mo><mrow select=\"true\"/></mover></math>");
			}
			catch {}
		}

		/// <summary>
		/// Insert a stretchy arrow with an under symbol by name.
		/// </summary>
		/// <param name="entityName">Name of the symbol</param>
		public void insertStretchyArrow_Under(string entityName)
		{
			try
			{
				// Same as the over form, but the arrow goes in an munder and the selected empty
				// mrow is the underscript.
				insertXMLFragment("<math xmlns=\"http://www.w3.org/1998/Math/MathML\"><munder><mo>&" + entityName + ";</mo><mrow select=\"true\"/></munder></math>");
			}
			catch {}
		}

		/// <summary>
		/// Insert a stretchy arrow with an under and an over symbol by name.
		/// </summary>
		/// <param name="entityName">Name of the symbol</param>
		public void insertStretchyArrow_UnderOver(string entityName)
		{
			try
			{
				// In munderover the first mrow is the underscript and is selected; the second, the
				// overscript, starts empty.
				insertXMLFragment("<math xmlns=\"http://www.w3.org/1998/Math/MathML\"><munderover><mo>&" + entityName + ";</mo><mrow select=\"true\"/><mrow/></munderover></math>");
			}
			catch {}
		}

		/// <summary>
		/// Insert a Greek Small symbol.
		/// </summary>
		public void insertEntity_Greek_Small(string entityName)
		{
			// Lower-case Greek goes in an mi with no mathvariant, so a single-character identifier
			// renders italic by the MathML default.
			insertXMLFragment("<math xmlns='http://www.w3.org/1998/Math/MathML'><mi selectRight='true'>&" + entityName + ";</mi></math>");
		}

		/// <summary>
		/// Insert a Greek Big symbol.
		/// </summary>
		public void insertEntity_Greek_Big(string entityName)
		{
			// Upper-case Greek gets mathvariant normal so it renders upright, unlike the
			// lower-case form above.
			insertXMLFragment("<math xmlns='http://www.w3.org/1998/Math/MathML'><mi selectRight='true' mathvariant=\"normal\">&" + entityName + ";</mi></math>");
		}

		/// <summary>
		/// Insert an entity by entity specification
		/// </summary>
        public void insertEntity(CMathEntity entity)
        {
            // Category greek uses the italic identifier form and _Greek the upright one. Every
            // other category goes through the operator path by name, which inserts nothing when
            // the entity manager finds no entity.
            if (entity.symbolCategory == enumSymbolCategory.greek)
            {
                insertXMLFragment("<math xmlns='http://www.w3.org/1998/Math/MathML'><mi selectRight='true'>&" + entity.name + ";</mi></math>");
            }
            else if (entity.symbolCategory == enumSymbolCategory._Greek)
            {
                insertXMLFragment("<math xmlns='http://www.w3.org/1998/Math/MathML'><mi selectRight='true' mathvariant=\"normal\">&" + entity.name + ";</mi></math>");
            }
            else
            {
                insertEntity_Operator(entity.name);
            }
        }

		/// <summary>
		/// Insert an Operator by name.
		/// </summary>
		public void insertEntity_Operator(string entityName)
		{
			Garlanix.MathML.Entities.CMathMLEntity entity = null;
            // A lookup exception is swallowed, and a null or failed lookup inserts nothing and
            // reports nothing.
            try { entity = CORE_MathMLEntityManager.getEntity_ByEntityName(entityName); }
            catch {}
            if (entity != null) insertEntity_Operator(entity);
		}

		/// <summary>
		/// Insert a bold operator by name
		/// </summary>
		/// <param name="entityName">The name of the operator</param>
		public void insertEntity_Operator(string entityName, bool bBold)
		{
			Garlanix.MathML.Entities.CMathMLEntity entity = null;
			// Same lookup as the plain overload, then the bold flag is passed on. A failed lookup
			// inserts nothing.
			try { entity = CORE_MathMLEntityManager.getEntity_ByEntityName(entityName); }
			catch {}
			if (entity != null) insertEntity_Operator(entity, bBold);
		}

		/// <summary>
		/// Insert an Operator by entity specification.
		/// </summary>
		/// <param name="entity">The operator to insert</param>
		public void insertEntity_Operator(Garlanix.MathML.Entities.CMathMLEntity entity)
		{
			// Delegates with bold set to false, so the stretch rules below apply unchanged.
			insertEntity_Operator(entity, false);
		}

		/// <summary>
		/// Insert an Operator by entity specification - bold or not.
		/// </summary>
		/// <param name="entity">The operator to insert</param>
		/// <param name="bBold">true - if it should be bold, false - if not bold</param>
		public void insertEntity_Operator(Garlanix.MathML.Entities.CMathMLEntity entity, bool bBold)
		{
			// In StaticMathML mode brackets never stretch; otherwise the StretchyBrackets setting
			// decides. stretchy="false" is written only when stretching is off and IsFenceOperator
			// accepts the entity; all other operators are left to the MathML default.
			bool bStretchy = true;
			if (this.CORE_ApplicationMode == enumApplicationMode.StaticMathML)
			{
				bStretchy = false;
			}
			else
			{
				bStretchy = this.StretchyBrackets;
			}

            // Bold only adds mathvariant="bold" to the operator. The stretchy rule is the same in
            // both branches, giving four possible fragments.
            if (bBold)
			{
				//IsFenceOperator
                if (bStretchy == false && IsFenceOperator(entity))
				{
                    insertXMLFragment("<math xmlns='http://www.w3.org/1998/Math/MathML'><mo stretchy=\"false\" mathvariant=\"bold\" selectRight='true'>&" + entity.Name + ";</mo></math>");
                }
				else
				{
					insertXMLFragment("<math xmlns='http://www.w3.org/1998/Math/MathML'><mo mathvariant=\"bold\" selectRight='true'>&" + entity.Name + ";</mo></math>");
				}
			}
			else
			{
				//IsFenceOperator
				if (bStretchy == false && IsFenceOperator(entity))
				{
					insertXMLFragment("<math xmlns='http://www.w3.org/1998/Math/MathML'><mo stretchy=\"false\" selectRight='true'>&" + entity.Name + ";</mo></math>");
				}
				else
				{
					insertXMLFragment("<math xmlns='http://www.w3.org/1998/Math/MathML'><mo selectRight='true'>&" + entity.Name + ";</mo></math>");
				}
			}
		}

		/// <summary>
		/// Insert an Identifier by name.
		/// Inserts an XML fragment string that [should] cause the correct type of identifier to be inserted.
		/// </summary>
		/// <param name="entityName">The entity specification to insert.</param>
		/// <param name="bItalic">IF TRUE THEN italics</param>
		/// <param name="bBold">IF TRUE THEN bold</param>
		public void insertEntity_Identifier(string entityName, bool bItalic, bool bBold)
		{
			// Mapping: neither flag gives normal, bold alone gives bold, and both give
			// bold-italic. Italic alone omits mathvariant and relies on MathML's italic default
			// for a single-character identifier.
			if (bItalic == false && bBold == false)
			{
				insertXMLFragment("<math xmlns='http://www.w3.org/1998/Math/MathML'><mi selectRight='true' mathvariant=\"normal\">&" + entityName + ";</mi></math>");
			}
			else if (bItalic == false && bBold == true )
			{
				insertXMLFragment("<math xmlns='http://www.w3.org/1998/Math/MathML'><mi selectRight='true' mathvariant=\"bold\">&" + entityName + ";</mi></math>");
			}
			else if (bItalic == true && bBold == true)
			{
				insertXMLFragment("<math xmlns='http://www.w3.org/1998/Math/MathML'><mi selectRight='true' mathvariant=\"bold-italic\">&" + entityName + ";</mi></math>");			
			}
			else
			{
				insertXMLFragment("<math xmlns='http://www.w3.org/1998/Math/MathML'><mi selectRight='true'>&" + entityName + ";</mi></math>");			
			}
		}

		/// <summary>
		/// Insert an Identifier by entity specification.
		/// </summary>
		public void insertEntity_Identifier(Garlanix.MathML.Entities.CMathMLEntity entity, bool bItalic, bool bBold)
		{
			// Delegates through entity.Name, so the produced fragment is the same as for the name
			// overload.
			insertEntity_Identifier(entity.Name, bItalic, bBold);
		}

		/// <summary>
		/// Insert a fraction.
		/// </summary>
		public void insertFraction()
		{
			// The numerator mrow is selected and the denominator starts empty.
			insertXMLFragment("<math xmlns='http://www.w3.org/1998/Math/MathML'><mfrac><mrow select='true'/><mrow/></mfrac></math>");
		}

		/// <summary>
		/// Insert a bevelled fraction.
		/// </summary>
		public void insertFraction_Bevelled()
		{
			// The bevelled attribute asks the renderer for the slanted form of the fraction; the
			// slots and selection are the same as the plain fraction.
			insertXMLFragment("<math xmlns='http://www.w3.org/1998/Math/MathML'><mfrac bevelled=\"true\"><mrow select='true'/><mrow/></mfrac></math>");
		}

		/// <summary>
		/// Insert a binomial coefficient
		/// </summary>
		public void insertBinomialCoefficient()
		{
			// mfenced defaults to parentheses and linethickness 0 removes the fraction bar, which
			// gives the stacked binomial form. The upper slot is selected.
			insertXMLFragment("<math xmlns='http://www.w3.org/1998/Math/MathML'><mfenced><mfrac linethickness=\"0\"><mrow select='true'/><mrow/></mfrac></mfenced></math>");
		}

		/// <summary>
		/// Insert an mtext node
		/// </summary>
		public void insertMText()
		{
			// The mtext holds a single space rather than nothing, and it is selected as a whole.
			insertXMLFragment("<math xmlns='http://www.w3.org/1998/Math/MathML'><mtext select='true'> </mtext></math>");
		}

		/// <summary>
		/// Insert an action node
		/// </summary>
		public void insertAction()
		{
			// A statusline action with selection 1 shows its first child, the selected mrow. The
			// mtext placeholder is the second child, the one Set_Properties_Action replaces with
			// the status line text.
			insertXMLFragment("<math xmlns='http://www.w3.org/1998/Math/MathML'><maction actiontype='statusline' selection='1'><mrow select='true'/><mtext>..[Insert Text]...</mtext></maction></math>");
		}

		/// <summary>
		/// Insert a fenced node
		/// </summary>
		public void insertFenced()
		{
			// The two mrows in mfenced are separated by MathML's default comma inside default
			// parentheses, and the first one is selected.
			insertXMLFragment("<math xmlns='http://www.w3.org/1998/Math/MathML'><mfenced><mrow select='true'/><mrow/></mfenced></math>");
		}

		/// <summary>
		/// Insert a phantom node
		/// </summary>
		public void insertPhantom()
		{
			// mphantom takes up space but draws nothing. Its single mrow is selected for typing.
			insertXMLFragment("<math xmlns='http://www.w3.org/1998/Math/MathML'><mphantom><mrow select='true'/></mphantom></math>");
		}

		/// <summary>
		/// Insert a sum symbol under and over
		/// </summary>
		public void insertSum_UnderOver()
		{
			// Under-over limits stack under and over the operator, with the lower limit selected
			// first and the upper one empty. The same moveablelimits attribute is written in each
			// under and under-over form of this class.
			insertXMLFragment("<math xmlns='http://www.w3.org/1998/Math/MathML'><munderover><mo moveablelimits=\"false\">&sum;</mo><mrow select='true'/><mrow/></munderover></math>");
		}

		/// <summary>
		/// Insert a sum symbol under
		/// </summary>
		public void insertSum_Under()
		{
			// Only a lower limit slot is created, under the operator, and it is selected.
			insertXMLFragment("<math xmlns='http://www.w3.org/1998/Math/MathML'><munder><mo moveablelimits=\"false\">&sum;</mo><mrow select='true'/></munder></math>");
		}

		/// <summary>
		/// Insert a sum symbol subsup
		/// </summary>
		public void insertSum_SubSup()
		{
			// The subsup form attaches the limits as subscript and superscript instead of stacking
			// them. The subscript is selected.
			insertXMLFragment("<math xmlns='http://www.w3.org/1998/Math/MathML'><msubsup><mo>&sum;</mo><mrow select='true'/><mrow/></msubsup></math>");
		}

		/// <summary>
		/// Insert a sum symbol sub
		/// </summary>
		public void insertSum_Sub()
		{
			// Only a subscript slot is created, and it is selected.
			insertXMLFragment("<math xmlns='http://www.w3.org/1998/Math/MathML'><msub><mo>&sum;</mo><mrow select='true'/></msub></math>");
		}

		/// <summary>
		/// Insert a sum symbol plain
		/// </summary>
		public void insertSum()
		{
			// The plain forms insert just the operator with selectRight and create no limit slots.
			insertXMLFragment("<math xmlns='http://www.w3.org/1998/Math/MathML'><mo selectRight=\"True\">&sum;</mo></math>");
		}

		/// <summary>
		/// Insert a sum symbol under and over
		/// </summary>
		public void insertSum_UnderOver(string sEntity)
		{
			// The string overloads splice sEntity into an entity reference, so one method serves
			// any big operator by name with the same layout as the sum forms.
			insertXMLFragment("<math xmlns='http://www.w3.org/1998/Math/MathML'><munderover><mo moveablelimits=\"false\">&" + sEntity + ";</mo><mrow select='true'/><mrow/></munderover></math>");
		}

		/// <summary>
		/// Insert a sum symbol under
		/// </summary>
		public void insertSum_Under(string sEntity)
		{
			// Same layout as insertSum_Under, with the named operator in place of the sum sign.
			insertXMLFragment("<math xmlns='http://www.w3.org/1998/Math/MathML'><munder><mo moveablelimits=\"false\">&" + sEntity + ";</mo><mrow select='true'/></munder></math>");
		}

		/// <summary>
		/// Insert a sum symbol subsup
		/// </summary>
		public void insertSum_SubSup(string sEntity)
		{
			// Same layout as insertSum_SubSup, with the named operator.
			insertXMLFragment("<math xmlns='http://www.w3.org/1998/Math/MathML'><msubsup><mo>&" + sEntity + ";</mo><mrow select='true'/><mrow/></msubsup></math>");
		}

		/// <summary>
		/// Insert a sum symbol sub
		/// </summary>
		public void insertSum_Sub(string sEntity)
		{
			// Same layout as insertSum_Sub, with the named operator.
			insertXMLFragment("<math xmlns='http://www.w3.org/1998/Math/MathML'><msub><mo>&" + sEntity + ";</mo><mrow select='true'/></msub></math>");
		}

		/// <summary>
		/// Insert a sum symbol plain
		/// </summary>
		public void insertSum(string sEntity)
		{
			// Inserts only the named operator with selectRight and no limit slots.
			insertXMLFragment("<math xmlns='http://www.w3.org/1998/Math/MathML'><mo selectRight=\"True\">&" + sEntity + ";</mo></math>");
		}

		/// <summary>
		/// Insert a product symbol under and over
		/// </summary>
		public void insertProduct_UnderOver()
		{
			// The product variants mirror the sum variants one to one, with the prod entity as the
			// base.
			insertXMLFragment("<math xmlns='http://www.w3.org/1998/Math/MathML'><munderover><mo moveablelimits=\"false\">&prod;</mo><mrow select='true'/><mrow/></munderover></math>");
		}

		/// <summary>
		/// Insert a product symbol under
		/// </summary>
		public void insertProduct_Under()
		{
			// A single selected lower limit under the product sign.
			insertXMLFragment("<math xmlns='http://www.w3.org/1998/Math/MathML'><munder><mo moveablelimits=\"false\">&prod;</mo><mrow select='true'/></munder></math>");
		}

		/// <summary>
		/// Insert a product symbol subsup
		/// </summary>
		public void insertProduct_SubSup()
		{
			// Limits as subscript and superscript on the product sign, subscript selected.
			insertXMLFragment("<math xmlns='http://www.w3.org/1998/Math/MathML'><msubsup><mo>&prod;</mo><mrow select='true'/><mrow/></msubsup></math>");
		}

		/// <summary>
		/// Insert a product symbol sub
		/// </summary>
		public void insertProduct_Sub()
		{
			// A single selected subscript on the product sign.
			insertXMLFragment("<math xmlns='http://www.w3.org/1998/Math/MathML'><msub><mo>&prod;</mo><mrow select='true'/></msub></math>");
		}

		/// <summary>
		/// Insert a product symbol plain
		/// </summary>
		public void insertProduct()
		{
			// The product sign alone, with no slots.
			insertXMLFragment("<math xmlns='http://www.w3.org/1998/Math/MathML'><mo selectRight=\"True\">&prod;</mo></math>");
		}

		/// <summary>
		/// Insert a coproduct symbol under and over
		/// </summary>
		public void insertCoProduct_UnderOver()
		{
			// The coproduct variants follow the same five layouts, with coprod as the base.
			insertXMLFragment("<math xmlns='http://www.w3.org/1998/Math/MathML'><munderover><mo moveablelimits=\"false\">&coprod;</mo><mrow select='true'/><mrow/></munderover></math>");
		}

		/// <summary>
		/// Insert a coproduct symbol under
		/// </summary>
		public void insertCoProduct_Under()
		{
			// A single selected lower limit under the coproduct sign.
			insertXMLFragment("<math xmlns='http://www.w3.org/1998/Math/MathML'><munder><mo moveablelimits=\"false\">&coprod;</mo><mrow select='true'/></munder></math>");
		}

		/// <summary>
		/// Insert a coproduct symbol subsup
		/// </summary>
		public void insertCoProduct_SubSup()
		{
			// Limits as subscript and superscript on the coproduct sign, subscript selected.
			insertXMLFragment("<math xmlns='http://www.w3.org/1998/Math/MathML'><msubsup><mo>&coprod;</mo><mrow select='true'/><mrow/></msubsup></math>");
		}

		/// <summary>
		/// Insert a coproduct symbol sub
		/// </summary>
		public void insertCoProduct_Sub()
		{
			// A single selected subscript on the coproduct sign.
			insertXMLFragment("<math xmlns='http://www.w3.org/1998/Math/MathML'><msub><mo>&coprod;</mo><mrow select='true'/></msub></math>");
		}

		/// <summary>
		/// Insert a coproduct symbol plain
		/// </summary>
		public void insertCoProduct()
		{
			// The coproduct sign alone, with no slots.
			insertXMLFragment("<math xmlns='http://www.w3.org/1998/Math/MathML'><mo selectRight=\"True\">&coprod;</mo></math>");
		}

		/// <summary>
		/// Insert a bigcap symbol under and over
		/// </summary>
		public void insertBigCap_UnderOver()
		{
			// The big intersection variants follow the same layouts, with bigcap as the base.
			insertXMLFragment("<math xmlns='http://www.w3.org/1998/Math/MathML'><munderover><mo moveablelimits=\"false\">&bigcap;</mo><mrow select='true'/><mrow/></munderover></math>");
		}

		/// <summary>
		/// Insert a bigcap symbol under
		/// </summary>
		public void insertBigCap_Under()
		{
			// A single selected lower limit under the big intersection sign.
			insertXMLFragment("<math xmlns='http://www.w3.org/1998/Math/MathML'><munder><mo moveablelimits=\"false\">&bigcap;</mo><mrow select='true'/></munder></math>");
		}

		/// <summary>
		/// Insert a bigcap symbol subsup
		/// </summary>
		public void insertBigCap_SubSup()
		{
			// Limits as subscript and superscript on the big intersection sign, subscript
			// selected.
			insertXMLFragment("<math xmlns='http://www.w3.org/1998/Math/MathML'><msubsup><mo>&bigcap;</mo><mrow select='true'/><mrow/></msubsup></math>");
		}

		/// <summary>
		/// Insert a bigcap symbol sub
		/// </summary>
		public void insertBigCap_Sub()
		{
			// A single selected subscript on the big intersection sign.
			insertXMLFragment("<math xmlns='http://www.w3.org/1998/Math/MathML'><msub><mo>&bigcap;</mo><mrow select='true'/></msub></math>");
		}

		/// <summary>
		/// Insert a bigcap symbol plain
		/// </summary>
		public void insertBigCap()
		{
			// The big intersection sign alone, with no slots.
			insertXMLFragment("<math xmlns='http://www.w3.org/1998/Math/MathML'><mo selectRight=\"True\">&bigcap;</mo></math>");
		}

		/// <summary>
		/// Insert a bigcup symbol under and over
		/// </summary>
		public void insertBigCup_UnderOver()
		{
			// The big union variants use bigcup as the base: two stacked limits, the lower one
			// selected.
			insertXMLFragment("<math xmlns='http://www.w3.org/1998/Math/MathML'><munderover><mo moveablelimits=\"false\">&bigcup;</mo><mrow select='true'/><mrow/></munderover></math>");
		}

		/// <summary>
		/// Insert a bigcup symbol under
		/// </summary>
		public void insertBigCup_Under()
		{
			// A single selected lower limit under the big union sign.
			insertXMLFragment("<math xmlns='http://www.w3.org/1998/Math/MathML'><munder><mo moveablelimits=\"false\">&bigcup;</mo><mrow select='true'/></munder></math>");
		}
    }
}
