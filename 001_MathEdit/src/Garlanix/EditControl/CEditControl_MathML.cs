/*
 * Extends the core math editing control with a right-click context menu, text drag-and-drop and a
 * LaTeX export call. The full constructor runs the MathML validator setup, the component setup,
 * the menu build and the drag wiring, in that order. The menu must be built before any
 * right-click, because showContextMenu writes straight into the menu item fields. On a
 * right-click, showContextMenu asks MC_BeforeContextMenu which actions apply, resets the items it
 * controls and then enables or reveals only those; each menu click forwards to one editing method
 * or dialog. During a drag, DragEnter saves the current selection, DragEnter and DragOver move the
 * selection under the pointer, DragLeave restores the saved one, and DragDrop passes the dropped
 * string to Event_DragDrop subscribers.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;  
using System.Windows.Forms;
using MathEdit.Node;


namespace Garlanix.EditControl
{
    /// <summary>
    /// Descriere sumară pentru CEditControl_MathML.
    /// Descriere de tip WebEQ Object
    /// </summary>
    public class CEditControl_MathML : CEditControl_Core{
        #region VARIABLE
        /// <summary>
        /// Container that owns imageList, so disposing it also releases the image list; it is
        /// created in InitializeComponent.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Image list of 16 by 16 images, loaded from this class's resources in
        /// InitializeComponent.
        /// </summary>
        private System.Windows.Forms.ImageList imageList;
        #endregion
	
        #region CONTEXT MENU
        /// <summary>
        /// Public so a host can reach the menu; InitMenu replaces it with a fresh RichContextMenu,
        /// and showContextMenu shows it at the click point.
        /// </summary>
        public RichContextMenu m_DefaultContextMenu;
        /// <summary>
        /// One renderer instance shared by every RichMenuItem built in InitMenu, so all owner-drawn
        /// items use the same drawing object. The field initializer runs before any constructor
        /// body, so the renderer exists by the time InitMenu uses it.
        /// </summary>
        private ToolBarRenderer m_ToolBarRenderer = new ToolBarRenderer();
        /// <summary>
        /// Edit items. Undo, Redo, Cut and Copy are enabled or disabled on each right-click by
        /// showContextMenu; Paste and Delete are never toggled and stay enabled.
        /// </summary>
        private RichMenuItem CM_MenuItem_Undo;
        private RichMenuItem CM_MenuItem_Redo;
        private RichMenuItem CM_MenuItem_Cut;
        private RichMenuItem CM_MenuItem_Copy;
        private RichMenuItem CM_MenuItem_Paste;
        private RichMenuItem CM_MenuItem_Delete;
        private RichMenuItem CM_MenuItem_Insert;
        private RichMenuItem CM_MenuItem_InsertFraction;
        private RichMenuItem CM_MenuItem_InsertSquareRoot;
        private RichMenuItem CM_MenuItem_InsertRoot;
        private RichMenuItem CM_MenuItem_InsertMatrix;
        private RichMenuItem CM_MenuItem_InsertSuperscript;
        private RichMenuItem CM_MenuItem_InsertSubscript;
        private RichMenuItem CM_MenuItem_InsertFenced;
        private RichMenuItem CM_MenuItem_InsertOperator;
        private RichMenuItem CM_MenuItem_InsertIdentifier;
        private RichMenuItem CM_MenuItem_IndertMText;
        private RichMenuItem CM_MenuItem_IndertPhantom;
        private RichMenuItem CM_MenuItem_IndertAction;
        /// <summary>
        /// Properties items, one per element kind. showContextMenu makes at most one of them
        /// visible at a time.
        /// </summary>
        private RichMenuItem CM_MenuItem_Fraction_Properties;
        private RichMenuItem CM_MenuItem_Fenced_Properties;
        private RichMenuItem CM_MenuItem_Matrix_Properties;
        private RichMenuItem CM_MenuItem_Action_Properties;
        /// <summary>
        /// Backing field for UseDefaultContextMenu; starts true, so the menu appears on right-click
        /// until a host turns it off.
        /// </summary>
        private bool m_DefaultContextMenu_Enabled = true;
        /// <summary>
        /// Separator items. Each is a RichMenuItem whose Text is "-", and a menu item with that
        /// text is drawn by Windows Forms as a separator line.
        /// </summary>
        private RichMenuItem CM_Sep_Undo;
        private RichMenuItem CM_Sep_Insert1;
        private RichMenuItem CM_Sep_Matrix1;
        private RichMenuItem CM_Sep_Matrix2;
        private RichMenuItem CM_Sep_Operator1;
        private RichMenuItem CM_Sep_Operrator2;
        private RichMenuItem CM_Sep_Action;
        private RichMenuItem CM_Sep_Properties_1;
        private RichMenuItem CM_Sep_Properties_2;
        /// <summary>
        /// Separator between the identifier item and the text item in the Insert submenu, set up
        /// the same way as the CM_Sep fields.
        /// </summary>
        private RichMenuItem menuItem1;
        /// <summary>
        /// Style Properties item; showContextMenu toggles its Enabled state rather than its
        /// visibility, so it always takes up a row.
        /// </summary>
        private RichMenuItem CM_MenuItem_Style;
        #endregion
	
        #region DRAG_DROP_EVENT
        /// <summary>
        /// Drag & Drop Event
        /// </summary>
        public event Event_DragDrop_EventHandler Event_DragDrop;
        /// <summary>
        /// MouseDown Event
        /// </summary>
        public event System.Windows.Forms.MouseEventHandler Event_MouseDown;
        #endregion

        #region USE_DEFAULT_CONTEXT_MENU
        /// <summary>
        /// Activate or deactivate the default context menu
        /// </summary>
        public bool UseDefaultContextMenu{
            // Read by OnMouseDown on every right-click. When it is false, Event_MouseDown is still
            // raised and base handling still runs; only the menu is skipped.
            get{return m_DefaultContextMenu_Enabled;}
            set{m_DefaultContextMenu_Enabled = value;}
        }
	    #endregion
	
        #region InitMenu
        /// <summary>
        /// Builds the whole default context menu. It creates the items, attaches the top level and
        /// the Insert submenu, and then sets each item's position, text, shortcut label and click
        /// handler. The Index values match the AddRange order, so setting them keeps the order: 0
        /// to 15 on the top level and 0 to 17 inside Insert.
        /// </summary>
        private void InitMenu(){
            // 
            // m_DefaultContextMenu
            // 
            m_DefaultContextMenu = new RichContextMenu();
            // Every item, separators included, gets the shared m_ToolBarRenderer so that owner
            // drawing looks the same everywhere.
            CM_MenuItem_Undo = new RichMenuItem(m_ToolBarRenderer);
            CM_MenuItem_Redo = new RichMenuItem(m_ToolBarRenderer);
            CM_Sep_Undo = new RichMenuItem(m_ToolBarRenderer);
            CM_MenuItem_Cut = new RichMenuItem(m_ToolBarRenderer);
            CM_MenuItem_Copy = new RichMenuItem(m_ToolBarRenderer);
            CM_MenuItem_Paste = new RichMenuItem(m_ToolBarRenderer);
            CM_MenuItem_Delete = new RichMenuItem(m_ToolBarRenderer);
            CM_Sep_Insert1 = new RichMenuItem(m_ToolBarRenderer);
            CM_MenuItem_Insert = new RichMenuItem(m_ToolBarRenderer);
            CM_MenuItem_InsertFraction = new RichMenuItem(m_ToolBarRenderer);
            CM_MenuItem_InsertSquareRoot = new RichMenuItem(m_ToolBarRenderer);
            CM_MenuItem_InsertRoot = new RichMenuItem(m_ToolBarRenderer);
            CM_Sep_Matrix1 = new RichMenuItem(m_ToolBarRenderer);
            CM_MenuItem_InsertMatrix = new RichMenuItem(m_ToolBarRenderer);
            CM_Sep_Matrix2 = new RichMenuItem(m_ToolBarRenderer);
            CM_MenuItem_InsertSuperscript = new RichMenuItem(m_ToolBarRenderer);
            CM_MenuItem_InsertSubscript = new RichMenuItem(m_ToolBarRenderer);
            CM_MenuItem_InsertFenced = new RichMenuItem(m_ToolBarRenderer);
            CM_Sep_Operator1 = new RichMenuItem(m_ToolBarRenderer);
            CM_MenuItem_InsertOperator = new RichMenuItem(m_ToolBarRenderer);
            CM_MenuItem_InsertIdentifier = new RichMenuItem(m_ToolBarRenderer);
            menuItem1 = new RichMenuItem(m_ToolBarRenderer);
            CM_MenuItem_IndertMText = new RichMenuItem(m_ToolBarRenderer);
            CM_Sep_Operrator2 = new RichMenuItem(m_ToolBarRenderer);
            CM_MenuItem_IndertPhantom = new RichMenuItem(m_ToolBarRenderer);
            CM_Sep_Action = new RichMenuItem(m_ToolBarRenderer);
            CM_MenuItem_IndertAction = new RichMenuItem(m_ToolBarRenderer);
            CM_Sep_Properties_1 = new RichMenuItem(m_ToolBarRenderer);
            CM_MenuItem_Fraction_Properties = new RichMenuItem(m_ToolBarRenderer);
            CM_MenuItem_Fenced_Properties = new RichMenuItem(m_ToolBarRenderer);
            CM_MenuItem_Matrix_Properties = new RichMenuItem(m_ToolBarRenderer);
            CM_MenuItem_Action_Properties = new RichMenuItem(m_ToolBarRenderer);
            CM_Sep_Properties_2 = new RichMenuItem(m_ToolBarRenderer);
            CM_MenuItem_Style = new RichMenuItem(m_ToolBarRenderer);
            // 
            // m_DefaultContextMenu
            // 
            this.m_DefaultContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                                 this.CM_MenuItem_Undo,
                                                                                                 this.CM_MenuItem_Redo,
                                                                                                 this.CM_Sep_Undo,
                                                                                                 this.CM_MenuItem_Cut,
                                                                                                 this.CM_MenuItem_Copy,
                                                                                                 this.CM_MenuItem_Paste,
                                                                                                 this.CM_MenuItem_Delete,
                                                                                                 this.CM_Sep_Insert1,
                                                                                                 this.CM_MenuItem_Insert,
                                                                                                 this.CM_Sep_Properties_1,
                                                                                                 this.CM_MenuItem_Fraction_Properties,
                                                                                                 this.CM_MenuItem_Fenced_Properties,
                                                                                                 this.CM_MenuItem_Matrix_Properties,
                                                                                                 this.CM_MenuItem_Action_Properties,
                                                                                                 this.CM_Sep_Properties_2,
                                                                                                 this.CM_MenuItem_Style});
            // 
            // CM_MenuItem_Undo
            // 
            this.CM_MenuItem_Undo.Icon = null;
            // Index is the position inside the parent menu; Undo is first on the top level.
            this.CM_MenuItem_Undo.Index = 0;
            // OwnerDraw hands the drawing of the item to its own code, RichMenuItem with the
            // shared renderer, instead of the default menu look.
            this.CM_MenuItem_Undo.OwnerDraw = true;
            // ShortcutText is only a string shown in the item; this code does not bind a key with
            // it.
            this.CM_MenuItem_Undo.ShortcutText = "Ctrl+Z";
            this.CM_MenuItem_Undo.Text = "Undo";
            // Each Click handler in this class forwards to exactly one editing method.
            this.CM_MenuItem_Undo.Click += new System.EventHandler(this.CM_MenuItem_Undo_Click);
            // 
            // CM_MenuItem_Redo
            // 
            this.CM_MenuItem_Redo.Icon = null;
            this.CM_MenuItem_Redo.Index = 1;
            this.CM_MenuItem_Redo.OwnerDraw = true;
            this.CM_MenuItem_Redo.ShortcutText = "Ctrl+Y";
            this.CM_MenuItem_Redo.Text = "Redo";
            this.CM_MenuItem_Redo.Click += new System.EventHandler(this.CM_MenuItem_Redo_Click);
            // 
            // CM_Sep_Undo
            // 
            this.CM_Sep_Undo.Icon = null;
            this.CM_Sep_Undo.Index = 2;
            this.CM_Sep_Undo.OwnerDraw = true;
            this.CM_Sep_Undo.ShortcutText = "";
            // A Text of "-" makes this item a separator, so it gets no Click handler.
            this.CM_Sep_Undo.Text = "-";
            // 
            // CM_MenuItem_Cut
            // 
            this.CM_MenuItem_Cut.Icon = null;
            this.CM_MenuItem_Cut.Index = 3;
            this.CM_MenuItem_Cut.OwnerDraw = true;
            this.CM_MenuItem_Cut.ShortcutText = "Ctrl+X";
            // The trailing spaces in the Text strings are part of the displayed label and line up
            // the owner-drawn text.
            this.CM_MenuItem_Cut.Text = "Cut    ";
            this.CM_MenuItem_Cut.Click += new System.EventHandler(this.CM_MenuItem_Cut_Click);
            // 
            // CM_MenuItem_Copy
            // 
            this.CM_MenuItem_Copy.Icon = null;
            this.CM_MenuItem_Copy.Index = 4;
            this.CM_MenuItem_Copy.OwnerDraw = true;
            // Two alternative key combinations are shown in one label string.
            this.CM_MenuItem_Copy.ShortcutText = "Ctrl+C or Ctrl+Ins";
            this.CM_MenuItem_Copy.Text = "Copy   ";
            this.CM_MenuItem_Copy.Click += new System.EventHandler(this.CM_MenuItem_Copy_Click);
            // 
            // CM_MenuItem_Paste
            // 
            this.CM_MenuItem_Paste.Icon = null;
            this.CM_MenuItem_Paste.Index = 5;
            this.CM_MenuItem_Paste.OwnerDraw = true;
            this.CM_MenuItem_Paste.ShortcutText = "Ctrl+V or Shift+Ins";
            this.CM_MenuItem_Paste.Text = "Paste ";
            this.CM_MenuItem_Paste.Click += new System.EventHandler(this.CM_MenuItem_Paste_Click);
            // 
            // CM_MenuItem_Delete
            // 
            this.CM_MenuItem_Delete.Icon = null;
            this.CM_MenuItem_Delete.Index = 6;
            this.CM_MenuItem_Delete.OwnerDraw = true;
            this.CM_MenuItem_Delete.ShortcutText = "Del";
            this.CM_MenuItem_Delete.Text = "Delete ";
            this.CM_MenuItem_Delete.Click += new System.EventHandler(this.CM_MenuItem_Delete_Click);
            // 
            // CM_Sep_Insert1
            // 
            this.CM_Sep_Insert1.Icon = null;
            this.CM_Sep_Insert1.Index = 7;
            this.CM_Sep_Insert1.OwnerDraw = true;
            this.CM_Sep_Insert1.ShortcutText = "";
            this.CM_Sep_Insert1.Text = "-";
            // 
            // CM_MenuItem_Insert
            // 
            this.CM_MenuItem_Insert.Icon = null;
            // Insert sits at position 8 on the top level, between the two separators at 7 and 9.
            this.CM_MenuItem_Insert.Index = 8;
            // The Insert submenu takes 18 entries: insert actions grouped by separators, ending
            // with the action element item. Its own child indexes run from 0.
            this.CM_MenuItem_Insert.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                                this.CM_MenuItem_InsertFraction,
                                                                                                this.CM_MenuItem_InsertSquareRoot,
                                                                                                this.CM_MenuItem_InsertRoot,
                                                                                                this.CM_Sep_Matrix1,
                                                                                                this.CM_MenuItem_InsertMatrix,
                                                                                                this.CM_Sep_Matrix2,
                                                                                                this.CM_MenuItem_InsertSuperscript,
                                                                                                this.CM_MenuItem_InsertSubscript,
                                                                                                this.CM_MenuItem_InsertFenced,
                                                                                                this.CM_Sep_Operator1,
                                                                                                this.CM_MenuItem_InsertOperator,
                                                                                                this.CM_MenuItem_InsertIdentifier,
                                                                                                this.menuItem1,
                                                                                                this.CM_MenuItem_IndertMText,
                                                                                                this.CM_Sep_Operrator2,
                                                                                                this.CM_MenuItem_IndertPhantom,
                                                                                                this.CM_Sep_Action,
                                                                                                this.CM_MenuItem_IndertAction});
            // Insert has no Click handler; it only opens its submenu.
            this.CM_MenuItem_Insert.OwnerDraw = true;
            this.CM_MenuItem_Insert.ShortcutText = "";
            this.CM_MenuItem_Insert.Text = "Insert";
            // 
            // CM_MenuItem_InsertFraction
            // 
            this.CM_MenuItem_InsertFraction.Icon = null;
            // Submenu indexes restart at 0 because they are positions inside Insert, not inside
            // the top-level menu.
            this.CM_MenuItem_InsertFraction.Index = 0;
            this.CM_MenuItem_InsertFraction.OwnerDraw = true;
            this.CM_MenuItem_InsertFraction.ShortcutText = "Ctrl+F";
            this.CM_MenuItem_InsertFraction.Text = "Fraction";
            this.CM_MenuItem_InsertFraction.Click += new System.EventHandler(this.CM_MenuItem_InsertFraction_Click);
            // 
            // CM_MenuItem_InsertSquareRoot
            // 
            this.CM_MenuItem_InsertSquareRoot.Icon = null;
            this.CM_MenuItem_InsertSquareRoot.Index = 1;
            this.CM_MenuItem_InsertSquareRoot.OwnerDraw = true;
            this.CM_MenuItem_InsertSquareRoot.ShortcutText = "Ctrl+R";
            this.CM_MenuItem_InsertSquareRoot.Text = "Square Root";
            this.CM_MenuItem_InsertSquareRoot.Click += new System.EventHandler(this.CM_MenuItem_InsertSquareRoot_Click);
            // 
            // CM_MenuItem_InsertRoot
            // 
            this.CM_MenuItem_InsertRoot.Icon = null;
            this.CM_MenuItem_InsertRoot.Index = 2;
            this.CM_MenuItem_InsertRoot.OwnerDraw = true;
            this.CM_MenuItem_InsertRoot.ShortcutText = "";
            this.CM_MenuItem_InsertRoot.Text = "Root ";
            // Root shows no shortcut label, unlike Square Root.
            this.CM_MenuItem_InsertRoot.Click += new System.EventHandler(this.CM_MenuItem_InsertRoot_Click);
            // 
            // CM_Sep_Matrix1
            // 
            this.CM_Sep_Matrix1.Icon = null;
            this.CM_Sep_Matrix1.Index = 3;
            this.CM_Sep_Matrix1.OwnerDraw = true;
            this.CM_Sep_Matrix1.ShortcutText = "";
            this.CM_Sep_Matrix1.Text = "-";
            // 
            // CM_MenuItem_InsertMatrix
            // 
            this.CM_MenuItem_InsertMatrix.Icon = null;
            this.CM_MenuItem_InsertMatrix.Index = 4;
            this.CM_MenuItem_InsertMatrix.OwnerDraw = true;
            this.CM_MenuItem_InsertMatrix.ShortcutText = "Ctrl+T";
            this.CM_MenuItem_InsertMatrix.Text = "Matrix  ";
            this.CM_MenuItem_InsertMatrix.Click += new System.EventHandler(this.CM_MenuItem_InsertMatrix_Click);
            // 
            // CM_Sep_Matrix2
            // 
            this.CM_Sep_Matrix2.Icon = null;
            this.CM_Sep_Matrix2.Index = 5;
            this.CM_Sep_Matrix2.OwnerDraw = true;
            this.CM_Sep_Matrix2.ShortcutText = "";
            this.CM_Sep_Matrix2.Text = "-";
            // 
            // CM_MenuItem_InsertSuperscript
            // 
            this.CM_MenuItem_InsertSuperscript.Icon = null;
            this.CM_MenuItem_InsertSuperscript.Index = 6;
            this.CM_MenuItem_InsertSuperscript.OwnerDraw = true;
            this.CM_MenuItem_InsertSuperscript.ShortcutText = "Ctrl+H";
            this.CM_MenuItem_InsertSuperscript.Text = "Superscript";
            this.CM_MenuItem_InsertSuperscript.Click += new System.EventHandler(this.CM_MenuItem_InsertSuperscript_Click);
            // 
            // CM_MenuItem_InsertSubscript
            // 
            this.CM_MenuItem_InsertSubscript.Icon = null;
            this.CM_MenuItem_InsertSubscript.Index = 7;
            this.CM_MenuItem_InsertSubscript.OwnerDraw = true;
            this.CM_MenuItem_InsertSubscript.ShortcutText = "Ctrl+L";
            this.CM_MenuItem_InsertSubscript.Text = "Subscript ";
            this.CM_MenuItem_InsertSubscript.Click += new System.EventHandler(this.CM_MenuItem_InsertSubscript_Click);
            // 
            // CM_MenuItem_InsertFenced
            // 
            this.CM_MenuItem_InsertFenced.Icon = null;
            this.CM_MenuItem_InsertFenced.Index = 8;
            this.CM_MenuItem_InsertFenced.OwnerDraw = true;
            this.CM_MenuItem_InsertFenced.ShortcutText = "Ctrl+Shift+F";
            this.CM_MenuItem_InsertFenced.Text = "Fenced    ";
            this.CM_MenuItem_InsertFenced.Click += new System.EventHandler(this.CM_MenuItem_InsertFenced_Click);
            // 
            // CM_Sep_Operator1
            // 
            this.CM_Sep_Operator1.Icon = null;
            this.CM_Sep_Operator1.Index = 9;
            this.CM_Sep_Operator1.OwnerDraw = true;
            this.CM_Sep_Operator1.ShortcutText = "";
            this.CM_Sep_Operator1.Text = "-";
            // 
            // CM_MenuItem_InsertOperator
            // 
            this.CM_MenuItem_InsertOperator.Icon = null;
            this.CM_MenuItem_InsertOperator.Index = 10;
            this.CM_MenuItem_InsertOperator.OwnerDraw = true;
            this.CM_MenuItem_InsertOperator.ShortcutText = "Alt+O";
            // The label shows the MathML tag the item inserts; this item and the identifier item
            // both open insertEntityDialog, with false and true as the argument.
            this.CM_MenuItem_InsertOperator.Text = "Mathematical Operator     <mo> ";
            this.CM_MenuItem_InsertOperator.Click += new System.EventHandler(this.CM_MenuItem_InsertOperator_Click);
            // 
            // CM_MenuItem_InsertIdentifier
            // 
            this.CM_MenuItem_InsertIdentifier.Icon = null;
            this.CM_MenuItem_InsertIdentifier.Index = 11;
            this.CM_MenuItem_InsertIdentifier.OwnerDraw = true;
            this.CM_MenuItem_InsertIdentifier.ShortcutText = "Alt+S";
            this.CM_MenuItem_InsertIdentifier.Text = "Mathematical Identifier     <mi>  ";
            this.CM_MenuItem_InsertIdentifier.Click += new System.EventHandler(this.CM_MenuItem_InsertIdentifier_Click);
            // 
            // menuItem1
            // 
            this.menuItem1.Icon = null;
            this.menuItem1.Index = 12;
            this.menuItem1.OwnerDraw = true;
            this.menuItem1.ShortcutText = "";
            this.menuItem1.Text = "-";
            // 
            // CM_MenuItem_IndertMText
            // 
            this.CM_MenuItem_IndertMText.Icon = null;
            this.CM_MenuItem_IndertMText.Index = 13;
            this.CM_MenuItem_IndertMText.OwnerDraw = true;
            this.CM_MenuItem_IndertMText.ShortcutText = "";
            this.CM_MenuItem_IndertMText.Text = "Text             <mtext>";
            this.CM_MenuItem_IndertMText.Click += new System.EventHandler(this.CM_MenuItem_IndertMText_Click);
            // 
            // CM_Sep_Operrator2
            // 
            this.CM_Sep_Operrator2.Icon = null;
            this.CM_Sep_Operrator2.Index = 14;
            this.CM_Sep_Operrator2.OwnerDraw = true;
            this.CM_Sep_Operrator2.ShortcutText = "";
            this.CM_Sep_Operrator2.Text = "-";
            // 
            // CM_MenuItem_IndertPhantom
            // 
            this.CM_MenuItem_IndertPhantom.Icon = null;
            this.CM_MenuItem_IndertPhantom.Index = 15;
            this.CM_MenuItem_IndertPhantom.OwnerDraw = true;
            this.CM_MenuItem_IndertPhantom.ShortcutText = "";
            this.CM_MenuItem_IndertPhantom.Text = "Phantom      <mphantom>";
            this.CM_MenuItem_IndertPhantom.Click += new System.EventHandler(this.CM_MenuItem_IndertPhantom_Click);
            // 
            // CM_Sep_Action
            // 
            this.CM_Sep_Action.Icon = null;
            this.CM_Sep_Action.Index = 16;
            this.CM_Sep_Action.OwnerDraw = true;
            this.CM_Sep_Action.ShortcutText = "";
            this.CM_Sep_Action.Text = "-";
            // 
            // CM_MenuItem_IndertAction
            // 
            this.CM_MenuItem_IndertAction.Icon = null;
            this.CM_MenuItem_IndertAction.Index = 17;
            this.CM_MenuItem_IndertAction.OwnerDraw = true;
            this.CM_MenuItem_IndertAction.ShortcutText = "";
            this.CM_MenuItem_IndertAction.Text = "Action         <maction>";
            this.CM_MenuItem_IndertAction.Click += new System.EventHandler(this.CM_MenuItem_IndertAction_Click);
            // 
            // CM_Sep_Properties_1
            // 
            this.CM_Sep_Properties_1.Icon = null;
            // Index 9 places the first properties separator directly after Insert (8).
            // showContextMenu never hides it, so it always shows.
            this.CM_Sep_Properties_1.Index = 9;
            this.CM_Sep_Properties_1.OwnerDraw = true;
            this.CM_Sep_Properties_1.ShortcutText = "";
            this.CM_Sep_Properties_1.Text = "-";
            // 
            // CM_MenuItem_Fraction_Properties
            // 
            this.CM_MenuItem_Fraction_Properties.Icon = null;
            this.CM_MenuItem_Fraction_Properties.Index = 10;
            this.CM_MenuItem_Fraction_Properties.OwnerDraw = true;
            // All four properties items carry the same "Ctrl+P" label. showContextMenu shows at
            // most one of them, so only one label appears at a time.
            this.CM_MenuItem_Fraction_Properties.ShortcutText = "Ctrl+P";
            this.CM_MenuItem_Fraction_Properties.Text = "Fraction Properties";
            this.CM_MenuItem_Fraction_Properties.Click += new System.EventHandler(this.CM_MenuItem_Fraction_Properties_Click);
            // 
            // CM_MenuItem_Fenced_Properties
            // 
            this.CM_MenuItem_Fenced_Properties.Icon = null;
            this.CM_MenuItem_Fenced_Properties.Index = 11;
            this.CM_MenuItem_Fenced_Properties.OwnerDraw = true;
            this.CM_MenuItem_Fenced_Properties.ShortcutText = "Ctrl+P";
            this.CM_MenuItem_Fenced_Properties.Text = "Fenced Properties";
            this.CM_MenuItem_Fenced_Properties.Click += new System.EventHandler(this.CM_MenuItem_Fenced_Properties_Click);
            // 
            // CM_MenuItem_Matrix_Properties
            // 
            this.CM_MenuItem_Matrix_Properties.Icon = null;
            this.CM_MenuItem_Matrix_Properties.Index = 12;
            this.CM_MenuItem_Matrix_Properties.OwnerDraw = true;
            this.CM_MenuItem_Matrix_Properties.ShortcutText = "Ctrl+P";
            this.CM_MenuItem_Matrix_Properties.Text = "Matrix Properties";
            this.CM_MenuItem_Matrix_Properties.Click += new System.EventHandler(this.CM_MenuItem_Matrix_Properties_Click);
            // 
            // CM_MenuItem_Action_Properties
            // 
            this.CM_MenuItem_Action_Properties.Icon = null;
            this.CM_MenuItem_Action_Properties.Index = 13;
            this.CM_MenuItem_Action_Properties.OwnerDraw = true;
            this.CM_MenuItem_Action_Properties.ShortcutText = "Ctrl+P";
            this.CM_MenuItem_Action_Properties.Text = "Action Properties";
            this.CM_MenuItem_Action_Properties.Click += new System.EventHandler(this.CM_MenuItem_Action_Properties_Click);
            // 
            // CM_Sep_Properties_2
            // 
            this.CM_Sep_Properties_2.Icon = null;
            // The second properties separator is hidden or shown by showContextMenu together with
            // whichever properties item is visible.
            this.CM_Sep_Properties_2.Index = 14;
            this.CM_Sep_Properties_2.OwnerDraw = true;
            this.CM_Sep_Properties_2.ShortcutText = "";
            this.CM_Sep_Properties_2.Text = "-";
            // 
            // CM_MenuItem_Style
            // 
            this.CM_MenuItem_Style.Icon = null;
            // Last top-level entry, index 15, after CM_Sep_Properties_2 at 14.
            this.CM_MenuItem_Style.Index = 15;
            this.CM_MenuItem_Style.OwnerDraw = true;
            this.CM_MenuItem_Style.ShortcutText = "";
            this.CM_MenuItem_Style.Text = "Style Properties";
            this.CM_MenuItem_Style.Click += new System.EventHandler(this.CM_MenuItem_Style_Click);
        }
        #endregion

        #region CONSTRUCTOR_DESTRUCTOR
        /// <summary>
        /// Connection MathVaribles
        /// Description Control Initializer
        /// </summary>
        public CEditControl_MathML(bool DM, Garlanix.MathML.Entities.CMathMLEntityManager MathMLEntityManager, Garlanix.FontCollection.CFontCollection FontCollection, Garlanix.WebEQ_Entities.CWebEQ_Entities WebEQ_Entities):base(DM, MathMLEntityManager, FontCollection, WebEQ_Entities){
            // The full constructor sets up the MathML validator first, then the designer
            // components, the menu and the drag handlers. The menu must exist before OnMouseDown
            // can show it.
            InitMathMLValidator();
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            // Must run before the first right-click, because showContextMenu sets Enabled and
            // Visible on these item fields directly.
            InitMenu();
            // Turns on AllowDrop and attaches the four drag handlers; without this call the
            // control accepts no drops.
            InitDragDrop();
        }
        
        /// <summary>
        /// DO NOT ERASE
        /// Used to load in designer
        /// -there is no use in calling this
        /// -constructor. It was implimented
        /// -to add a control to a container
        /// </summary>
        public CEditControl_MathML(){
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            // The parameterless constructor implicitly calls the base class's parameterless
            // constructor and skips InitMathMLValidator. It still builds the menu and drag
            // handling, so the control behaves the same in a designer container.
            InitMenu();
            InitDragDrop();
        }

        #endregion

        #region InitializeComponent
        /// <summary>
        /// Creates components and loads imageList from the resource "imageList.ImageStream" of this
        /// class; it also sets the control's Name.
        /// </summary>
        private void InitializeComponent(){
            // 
            // imageList
            // 
            components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CEditControl_MathML));
            imageList = new System.Windows.Forms.ImageList(components);
            this.imageList.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(192)), ((System.Byte)(192)));
            this.Name = "CEditControl_MathML";
        }
        #endregion

        #region InitDragDrop
        /// <summary>
        /// Lets the control accept drops and attaches the four drag handlers. DragEnter saves the
        /// selection, DragOver follows the pointer, DragLeave restores the selection, and DragDrop
        /// raises Event_DragDrop.
        /// </summary>
        private void InitDragDrop(){
            // Without AllowDrop set to true, Windows Forms raises none of the drag events below
            // for this control.
            this.AllowDrop = true;
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.CEditControl_MathML_DragDrop);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.CEditControl_MathML_DragEnter);
            this.DragOver += new DragEventHandler(CEditControl_MathML_DragOver);
            this.DragLeave += new System.EventHandler(this.CEditControl_MathML_DragLeave);
        }
        #endregion
	
        #region HELP_VARIABLE
        /// <summary>
        /// Selected node saved at DragEnter so DragLeave can restore it; null means there is
        /// nothing to restore.
        /// </summary>
        private MathEdit.Node.CNode m_DragEnterNode = null;
        /// <summary>
        /// Caret side of the saved node, passed back to selectNode in DragLeave so the caret
        /// returns to the same side.
        /// </summary>
        private bool m_DragEnterNode_CaretRight = false;
        #endregion

        #region EVENT
        /// <summary>
        /// Set by the host when it is in design mode; while true, OnMouseDown never shows the
        /// context menu.
        /// </summary>
        private bool m_ParentControl_DesignMode = false;
        public bool ParentControl_DesignMode{
            get{return m_ParentControl_DesignMode;}
            set{m_ParentControl_DesignMode = value;}
        }
        /// <summary>
        /// Raises Event_MouseDown with a new MouseEventArgs built from the same values. On a
        /// right-click, it shows the context menu when the menu is enabled and the host is not in
        /// design mode, and then calls the base handler.
        /// </summary>
        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e){
		try{
                // There is no null check here; when no handler is attached, Invoke throws and the
                // empty catch swallows it, so the menu and base handling still run. Exceptions
                // from handlers are swallowed the same way.
                Event_MouseDown.Invoke(this, new System.Windows.Forms.MouseEventArgs(e.Button, e.Clicks, e.X, e.Y, e.Delta));
            }catch{}
            
            // All three conditions are needed: a right button, UseDefaultContextMenu true, and
            // ParentControl_DesignMode false. A left click or any other button only reaches
            // base.OnMouseDown.
            if(e.Button == MouseButtons.Right && this.UseDefaultContextMenu && !m_ParentControl_DesignMode)
                showContextMenu(e.X, e.Y);
            
            // Base handling runs after the menu is shown, for every button, whether or not the
            // menu appeared.
            base.OnMouseDown(e);
        }
    	
	    /// <summary>
	    /// Gets the state flags from MC_BeforeContextMenu, first disables or hides every item it
	    /// controls, and then turns on only the items whose flags are true, so state from the last
	    /// right-click never carries over. The x and y values are client coordinates from the mouse
	    /// event and are used as the menu position relative to this control.
	    /// </summary>
	    private void showContextMenu(int x, int y){
            bool CM_M_Cal_Copy = false;
            bool CM_M_Cal_Cut = false;

            bool CM_M_Cal_Undo = false;
            bool CM_M_Cal_Redo = false;

            bool CM_M_Pro_Fraction = false;
            bool CM_M_Pro_Matrix = false;
            bool CM_M_Pro_Fenced = false;
            bool CM_M_Pro_Action = false;
            bool CM_M_Pro_Style = false;

            // MC_BeforeContextMenu fills the nine flags by reference; all start false, so a flag
            // it leaves untouched keeps its item off.
            MC_BeforeContextMenu(ref CM_M_Cal_Copy, ref CM_M_Cal_Cut, ref CM_M_Cal_Undo, ref CM_M_Cal_Redo, ref CM_M_Pro_Fraction,
            ref CM_M_Pro_Matrix, ref CM_M_Pro_Fenced, ref CM_M_Pro_Action, ref CM_M_Pro_Style);

            //EditUndo
            this.CM_MenuItem_Undo.Enabled = false;
            this.CM_MenuItem_Redo.Enabled = false;
            //EditCopy
            this.CM_MenuItem_Copy.Enabled = false;
            //EditCut
            this.CM_MenuItem_Cut.Enabled = false;
            //EditFractionProperties
            this.CM_MenuItem_Fraction_Properties.Visible = false;
            //EditFencedProperties
            this.CM_MenuItem_Fenced_Properties.Visible = false;
            //EditActionhProperties
            this.CM_MenuItem_Action_Properties.Visible = false;
            //EditMatrixProperties
            this.CM_MenuItem_Matrix_Properties.Visible = false;
            //EditStyleProperties
            this.CM_Sep_Properties_2.Visible = false;
            // Style is disabled rather than hidden, so its row always shows and is greyed out
            // unless CM_M_Pro_Style is set.
            this.CM_MenuItem_Style.Enabled = false;

            //------Messages------
            if(CM_M_Cal_Undo)    this.CM_MenuItem_Undo.Enabled = true;
            if(CM_M_Cal_Redo)    this.CM_MenuItem_Redo.Enabled = true;
            if(CM_M_Cal_Copy)    this.CM_MenuItem_Copy.Enabled = true;
            if(CM_M_Cal_Cut)     this.CM_MenuItem_Cut.Enabled = true;

            // At most one properties item is shown, in the order Fraction, Matrix, Fenced, Action.
            // For example, if both CM_M_Pro_Fraction and CM_M_Pro_Matrix are true, only Fraction
            // Properties appears, together with the second separator.
            if(CM_M_Pro_Fraction){
                this.CM_MenuItem_Fraction_Properties.Visible = true;
                this.CM_Sep_Properties_2.Visible = true;
            }else if(CM_M_Pro_Matrix){
                this.CM_MenuItem_Matrix_Properties.Visible = true;
                this.CM_Sep_Properties_2.Visible = true;
            }else if(CM_M_Pro_Fenced){
                this.CM_MenuItem_Fenced_Properties.Visible = true;
                this.CM_Sep_Properties_2.Visible = true;
            }else if(CM_M_Pro_Action){
                this.CM_MenuItem_Action_Properties.Visible = true;
                this.CM_Sep_Properties_2.Visible = true;
            }else
                this.CM_Sep_Properties_2.Visible = false;
            
            // Style is checked apart from the chain above, so it can be enabled together with any
            // one properties item, or with none.
            if(CM_M_Pro_Style) this.CM_MenuItem_Style.Enabled = true;

            // Shows the menu at the given point relative to this control.
            this.m_DefaultContextMenu.Show(this, new System.Drawing.Point(x, y));
        }
        #endregion
	
        #region MENU_Seletect_Edit
        //MENU_Select_Edit
        private void CM_MenuItem_Undo_Click(object sender, System.EventArgs e){
            // The edit handlers call the editing methods with no checks; whether an action can
            // apply is left to those methods and to the enabling done in showContextMenu.
            Undo();
        }
        private void CM_MenuItem_Redo_Click(object sender, System.EventArgs e) {
            Redo();
        }
        private void CM_MenuItem_Cut_Click(object sender, System.EventArgs e){
            cut();
        }
        private void CM_MenuItem_Copy_Click(object sender, System.EventArgs e){
            copy();
        }
        private void CM_MenuItem_Paste_Click(object sender, System.EventArgs e){
            paste();
        }
        private void CM_MenuItem_Delete_Click(object sender, System.EventArgs e){
            delete();
        }
        private void CM_MenuItem_InsertFraction_Click(object sender, System.EventArgs e){
            // The insert handlers apply to the current selection of the editor through the called
            // method; they take no arguments from the menu.
            insertFraction();
        }
        private void CM_MenuItem_InsertSquareRoot_Click(object sender, System.EventArgs e){
            insertSquareRoot();
        }
        private void CM_MenuItem_InsertRoot_Click(object sender, System.EventArgs e){
            insertRoot();
        }
        private void CM_MenuItem_InsertMatrix_Click(object sender, System.EventArgs e){
            // Matrix insertion goes through a dialog, unlike fraction or root insertion, which
            // happen directly.
            insertMatrix_Dialog();
        }
        private void CM_MenuItem_InsertSuperscript_Click(object sender, System.EventArgs e){
            insertSuperscript();
        }
        private void CM_MenuItem_InsertSubscript_Click(object sender, System.EventArgs e){
            insertSubscript();
        }
        private void CM_MenuItem_InsertFenced_Click(object sender, System.EventArgs e){
            insertFenced();
        }
        private void CM_MenuItem_InsertOperator_Click(object sender, System.EventArgs e){
            // The Boolean chooses the entity dialog mode: false from the operator item, true from
            // the identifier item.
            insertEntityDialog(false);
        }
        private void CM_MenuItem_InsertIdentifier_Click(object sender, System.EventArgs e){
            insertEntityDialog(true);
        }
        private void CM_MenuItem_IndertMText_Click(object sender, System.EventArgs e){
            insertMText();
        }
        private void CM_MenuItem_IndertPhantom_Click(object sender, System.EventArgs e){
            insertPhantom();
        }
        private void CM_MenuItem_IndertAction_Click(object sender, System.EventArgs e){
            insertAction();
        }
        private void CM_MenuItem_Fraction_Properties_Click(object sender, System.EventArgs e){
            show_Dialog_Properties_Fraction();
        }
        private void CM_MenuItem_Fenced_Properties_Click(object sender, System.EventArgs e){
            show_Dialog_Properties_Fenced();
        }
        private void CM_MenuItem_Matrix_Properties_Click(object sender, System.EventArgs e){
            show_Dialog_Properties_Matrix();
        }
        private void CM_MenuItem_Action_Properties_Click(object sender, System.EventArgs e){
            show_Dialog_Properties_Action();
        }
        private void CM_MenuItem_Style_Click(object sender, System.EventArgs e){
            show_StyleDialog();
        }
        #endregion

        #region FUNCTION
        /// <summary>
        /// Gets the current content of the control in LaTeX format
        /// </summary>
        public string ConvertToLaTeX()
        {
            // Starts as an empty string, so callers get "" when there is no math object or when
            // the export throws.
            string temp = "";
            try{
                // m_Math can be null before content is loaded; in that case the export is skipped.
                if(m_Math != null){
                    temp = m_Math.CORE_MathML_ExportLaTeX();
                }
            }catch{}
            // Any exception from the export is swallowed, so this method never throws and returns
            // either the LaTeX text or "".
            return temp;
        }
        #endregion
	
        #region DRAG_DROP_EVENT
        /// <summary>
        /// Runs only when string data is present and the effect is Copy or Move. It moves the
        /// selection to the drop point and passes the text to Event_DragDrop subscribers instead of
        /// inserting it here. Exceptions are swallowed.
        /// </summary>
        private void CEditControl_MathML_DragDrop(object sender, System.Windows.Forms.DragEventArgs e){
            try{
                // Dropped data of other types is ignored without raising the event.
                if(e.Data.GetDataPresent(typeof(System.String))){
                    // DragEnter and DragOver set Copy for text, so a normal text drop passes this
                    // check; an effect of None skips the event.
                    if((e.Effect == DragDropEffects.Copy) || (e.Effect == DragDropEffects.Move)){
                        // The drag event reports screen coordinates, so they are converted to
                        // client coordinates before hit-testing the math layout.
                        System.Drawing.Point mouse_pos = this.PointToClient(new System.Drawing.Point(e.X, e.Y));
                        Select_At_Cursor_Position(mouse_pos.X, mouse_pos.Y);
                        // Unlike Event_MouseDown, this event is checked for null, so a drop with
                        // no subscriber only moves the selection.
                        if(Event_DragDrop != null)
                            Event_DragDrop.Invoke(this, new Event_DragDrop_EventArgs((string)e.Data.GetData(typeof(string))));
                    }
                }
            }catch{}
        }
	
        /// <summary>
        /// Saves the current selected node and its caret side for DragLeave. It then selects under
        /// the pointer and accepts text as a copy. Data without text gets the None effect, so no
        /// drop is offered.
        /// </summary>
        private void CEditControl_MathML_DragEnter(object sender, System.Windows.Forms.DragEventArgs e){
            try{
                if(e.Data.GetDataPresent(System.Windows.Forms.DataFormats.Text)){
                    // Focus is taken so the moved selection and caret are drawn as active while
                    // the drag is over the control.
                    this.Focus();
                    // The node is saved before Select_At_Cursor_Position changes the selection; in
                    // the other order, DragLeave would restore the position under the pointer.
                    m_DragEnterNode = m_Math.getSelectedNode();
                    m_DragEnterNode_CaretRight = m_DragEnterNode.caretRight; 
                    System.Drawing.Point mouse_pos = this.PointToClient(new System.Drawing.Point(e.X, e.Y));
                    // Moves the selection to the node under the pointer so the user sees where the
                    // drop will land; Invalidate then repaints it.
                    Select_At_Cursor_Position(mouse_pos.X, mouse_pos.Y);
                    this.Invalidate();
                    // Copy is the effect DragDrop checks for, so setting it here lets a later drop
                    // pass the effect test.
                    e.Effect = DragDropEffects.Copy;
                }else
                    e.Effect = DragDropEffects.None;
            }catch{}
        }
	
        /// <summary>
        /// Repeats the selection-follow step on every pointer move during the drag so the drop
        /// target tracks the cursor. It does not touch the saved node.
        /// </summary>
        private void CEditControl_MathML_DragOver(object sender, System.Windows.Forms.DragEventArgs e){
            try{
                if(e.Data.GetDataPresent(System.Windows.Forms.DataFormats.Text)){
                    this.Focus();
                    System.Drawing.Point mouse_pos = this.PointToClient(new System.Drawing.Point(e.X, e.Y));
                    // The coordinates are converted from screen to client each time, because
                    // DragEventArgs carries screen coordinates.
                    Select_At_Cursor_Position(mouse_pos.X, mouse_pos.Y);
                    this.Invalidate();
                    e.Effect = DragDropEffects.Copy;
                }else
                    e.Effect = DragDropEffects.None;
            }catch{}
        }
        
        /// <summary>
        /// Runs when the drag leaves without dropping. If a node was saved on entry, it reselects
        /// that node on its saved caret side and repaints, undoing the selection moves made by
        /// DragEnter and DragOver.
        /// </summary>
        private void CEditControl_MathML_DragLeave(object sender, System.EventArgs e){
            try{
                if(m_DragEnterNode != null){
                    this.Focus();
                    // Restores both the node and the caret side recorded in DragEnter.
                    m_Math.selectNode(m_DragEnterNode, m_DragEnterNode_CaretRight);
                    this.Invalidate();
                }
            }catch{}
            // The saved node is cleared outside the try block, so it is reset even if the restore
            // throws, and a later leave without a new enter restores nothing.
            m_DragEnterNode = null;
        }
        #endregion

        
    }
    /// <summary>
    /// Carries the dropped string from CEditControl_MathML_DragDrop to Event_DragDrop subscribers.
    /// </summary>
    public class Event_DragDrop_EventArgs:System.EventArgs{
        /// <summary>
        /// Public field holding the dropped text; it defaults to "" and is always replaced by the
        /// constructor argument.
        /// </summary>
        public string m_Text = "";
        public Event_DragDrop_EventArgs(string text){
            m_Text = text;
        }
    }
    
    /// <summary>
    /// Summary description for RichContextMenu.
    /// </summary>
    public class RichContextMenu : System.Windows.Forms.ContextMenu
    {
        /// <summary>
        /// Adds no members to ContextMenu; it is the type of m_DefaultContextMenu, which InitMenu
        /// fills with RichMenuItem entries.
        /// </summary>
        public RichContextMenu() { }
    } 
} 
