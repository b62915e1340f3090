/*
 * Creates the toolbar container at the top of the control and its 17 toolbars, with 369 buttons in
 * all, then binds the buttons of ten toolbars to named fields. _NewToolbar builds each toolbar
 * with numbered buttons whose image indexes follow their order, gives it an image list, a dock
 * line and a dock offset, and adds it to m_ToolbarControl, so the container must exist before any
 * call. Layout of the container and of each toolbar is suspended in these methods and not resumed
 * in them.
 */
using System.Windows.Forms;
using ToolBar = Garlanix.ToolbarLib.ToolBar;
using Garlanix.ToolbarLib;

namespace MathMLControl
{
	public partial class MathMLControl
	{
		#region Designer fields
		private System.ComponentModel.IContainer components = null;
		private System.Reflection.Assembly m_ControlAssembly = null;

		private MC_EventHandler_OnSelectionChanged m_OnSelectionChanged;
		private MC_EventHandler_OnCanUndoChanged m_OnCanUndoChanged;
		private MC_EventHandler_OnCanRedoChanged m_OnCanRedoChanged;
		private System.EventHandler m_OnEditorLostFocus;
		private System.EventHandler m_OnEditorGotFocus;
		private MC_EventHandler_OnValidationError m_OnValidationError;
		private MC_EventHandler_OnFileNameChanged m_OnFileNameChanged;
		private MC_EventHandler_OnContextMenu m_OnContextMenu;

		/// <summary>
		/// Each list backs one toolbar; button i of that toolbar uses image i, so TB_imageList_INT
		/// serves the 26 Integrals buttons with images 0 to 25.
		/// </summary>
		private ImageList TB_imageList_SUM, TB_imageList_Vectors, TB_imageList_Matrix, TB_imageList_Arrows, TB_imageList_File, TB_imageList_SymbolDialog, TB_imageList_Symbols, TB_imageList_GreekSmall, TB_imageList_NegatedRelations, TB_imageList_Greek_Big, TB_imageList_Relations, TB_imageList_INT, TB_imageList_BasicOperators, TB_imageList_Mathematical_Temlates, TB_imageList_LongArrow, TB_imageList_Opf2, TB_imageList_STANDARD;

		private ToolBar TB_File, TB_SymbolDictionary, TB_MathTemplates, TB_Matrices, TB_Brackets, TB_Summations, TB_Integrals, TB_Vectors, TB_StretchyArrows, TB_Operators, TB_Relations, TB_NegatedRelations, TB_Arrows, TB_MiscellaneousSymbols, TB_GreekLower, TB_GreekUpper, TB_DoubleStruck;
		/// <summary>
		/// Each field refers to the same ButtonItem as the toolbar's Buttons list, so settings made
		/// through the field show on the toolbar.
		/// </summary>
		private ButtonItem TB_File_Button1, TB_File_Button2, TB_File_Button3, TB_File_Button4, TB_File_Button5, TB_File_Button6, TB_File_Button7, TB_File_Button8;
		private ButtonItem TB_SymbolDictionary_Button1, TB_SymbolDictionary_Button2;
		private ButtonItem TB_MathTemplates_Button1, TB_MathTemplates_Button2, TB_MathTemplates_Button3, TB_MathTemplates_Button4, TB_MathTemplates_Button5, TB_MathTemplates_Button6, TB_MathTemplates_Button7, TB_MathTemplates_Button8, TB_MathTemplates_Button9, TB_MathTemplates_Button10, TB_MathTemplates_Button11, TB_MathTemplates_Button12, TB_MathTemplates_Button13, TB_MathTemplates_Button14, TB_MathTemplates_Button15, TB_MathTemplates_Button16;
		private ButtonItem TB_Matrices_Button1, TB_Matrices_Button2, TB_Matrices_Button3, TB_Matrices_Button4, TB_Matrices_Button5, TB_Matrices_Button6, TB_Matrices_Button7;
		/// <summary>
		/// These field names carry an extra underscore that the buttons' Name values lack:
		/// TB_Brackets_Button_1 is named TB_Brackets_Button1.
		/// </summary>
		private ButtonItem TB_Brackets_Button_1, TB_Brackets_Button_2, TB_Brackets_Button_3, TB_Brackets_Button_4, TB_Brackets_Button_5, TB_Brackets_Button_6, TB_Brackets_Button_7, TB_Brackets_Button_8, TB_Brackets_Button_9, TB_Brackets_Button_10, TB_Brackets_Button_11, TB_Brackets_Button_12, TB_Brackets_Button_13, TB_Brackets_Button_14, TB_Brackets_Button_15;
		private ButtonItem TB_Summations_Button1, TB_Summations_Button2, TB_Summations_Button3, TB_Summations_Button4, TB_Summations_Button5, TB_Summations_Button6, TB_Summations_Button7, TB_Summations_Button8, TB_Summations_Button9, TB_Summations_Button10, TB_Summations_Button11, TB_Summations_Button12, TB_Summations_Button13, TB_Summations_Button14, TB_Summations_Button15, TB_Summations_Button16, TB_Summations_Button17, TB_Summations_Button18, TB_Summations_Button19, TB_Summations_Button20, TB_Summations_Button21, TB_Summations_Button22, TB_Summations_Button23, TB_Summations_Button24, TB_Summations_Button25;
		private ButtonItem TB_Integrals_Button1, TB_Integrals_Button2, TB_Integrals_Button3, TB_Integrals_Button4, TB_Integrals_Button5, TB_Integrals_Button6, TB_Integrals_Button7, TB_Integrals_Button8, TB_Integrals_Button9, TB_Integrals_Button10, TB_Integrals_Button11, TB_Integrals_Button12, TB_Integrals_Button13, TB_Integrals_Button14, TB_Integrals_Button15, TB_Integrals_Button16, TB_Integrals_Button17, TB_Integrals_Button18, TB_Integrals_Button19, TB_Integrals_Button20, TB_Integrals_Button21, TB_Integrals_Button22, TB_Integrals_Button23, TB_Integrals_Button24, TB_Integrals_Button25, TB_Integrals_Button26;
		private ButtonItem TB_Vectors_Button1, TB_Vectors_Button2, TB_Vectors_Button3, TB_Vectors_Button4, TB_Vectors_Button5, TB_Vectors_Button6, TB_Vectors_Button7, TB_Vectors_Button8, TB_Vectors_Button9, TB_Vectors_Button10, TB_Vectors_Button11, TB_Vectors_Button12, TB_Vectors_Button13, TB_Vectors_Button14, TB_Vectors_Button15, TB_Vectors_Button16, TB_Vectors_Button17, TB_Vectors_Button18, TB_Vectors_Button19, TB_Vectors_Button20, TB_Vectors_Button21, TB_Vectors_Button22;
		private ButtonItem TB_StretchyArrows_Button1, TB_StretchyArrows_Button2, TB_StretchyArrows_Button3, TB_StretchyArrows_Button4, TB_StretchyArrows_Button5, TB_StretchyArrows_Button6, TB_StretchyArrows_Button7, TB_StretchyArrows_Button8, TB_StretchyArrows_Button9, TB_StretchyArrows_Button10, TB_StretchyArrows_Button11, TB_StretchyArrows_Button12, TB_StretchyArrows_Button13, TB_StretchyArrows_Button14, TB_StretchyArrows_Button15, TB_StretchyArrows_Button16, TB_StretchyArrows_Button17, TB_StretchyArrows_Button18, TB_StretchyArrows_Button19, TB_StretchyArrows_Button20, TB_StretchyArrows_Button21;
		/// <summary>
		/// Of the line-5 toolbars only TB_GreekUpper has named button fields; the seven toolbars
		/// without fields are reached only through their Buttons lists.
		/// </summary>
		private ButtonItem TB_GreekUpper_Button1, TB_GreekUpper_Button2, TB_GreekUpper_Button3, TB_GreekUpper_Button4, TB_GreekUpper_Button5, TB_GreekUpper_Button6, TB_GreekUpper_Button7, TB_GreekUpper_Button8, TB_GreekUpper_Button9, TB_GreekUpper_Button10, TB_GreekUpper_Button11;
		#endregion

		#region Create Toolbar

		/// <summary>
		/// Builds the toolbar container with every toolbar and button. _CreateToolbar2 then sets tooltips, tags and visibility.
		/// </summary>
		private void _CreateToolbar()
		{
			m_ToolbarControl = new ToolBarContainer(m_BackgroundColor, System.Drawing.SystemColors.Highlight);
			// Layout stays suspended while the 17 toolbars are added, so they are not laid out one
			// by one.
			m_ToolbarControl.SuspendLayout();
			m_ToolbarControl.Name = "m_ToolbarControl";
			m_ToolbarControl.Dock = DockStyle.Top;
			// Docked to the top; its starting width is the control's width at this moment.
			m_ToolbarControl.Width = Width;

			// Each call passes the button count, the dock line and a fixed GUID string; changing a
			// count changes how many buttons and image indexes the toolbar gets.
			TB_File = _NewToolbar("TB_File", "File", TB_imageList_File, 8, 0, "2360a455-7b99-48a2-b73f-a55c560bb0b0");
			TB_SymbolDictionary = _NewToolbar("TB_SymbolDictionary", "Dictionaries", TB_imageList_SymbolDialog, 2, 0, "c9eb9763-f2ea-4708-8f59-c2974630a23e");
			TB_MathTemplates = _NewToolbar("TB_MathTemplates", "Templates", TB_imageList_Mathematical_Temlates, 16, 0, "3cbe8397-f869-4f4e-b76b-cee2f7f24b79");
			TB_Matrices = _NewToolbar("TB_Matrices", "Matrices", TB_imageList_Matrix, 7, 0, "be371214-5401-4ffd-b598-bc61974db25a");
			TB_Brackets = _NewToolbar("TB_Brackets", "Brackets", TB_imageList_STANDARD, 15, 1, "9646f826-1013-4068-8a94-976721a8486d");
			TB_Summations = _NewToolbar("TB_Summations", "Sums and Products", TB_imageList_SUM, 25, 1, "cda98eab-467e-479e-a27b-ae6e38af7a96");
			TB_Integrals = _NewToolbar("TB_Integrals", "Integrals", TB_imageList_INT, 26, 2, "5f855918-31a2-473a-9e50-3f67be9e420a");
			TB_Vectors = _NewToolbar("TB_Vectors", "Accents", TB_imageList_Vectors, 22, 2, "a15f50b2-ec73-457a-b8fc-6d7acf0f8b79");
			TB_StretchyArrows = _NewToolbar("TB_StretchyArrows", "Stretchy Arrows", TB_imageList_LongArrow, 21, 2, "77fa235a-a23c-4fdf-b1b3-e3d0e5c79ad3");
			// Operators, Relations and NegatedRelations, with 36, 18 and 35 buttons, get no named
			// fields below.
			TB_Operators = _NewToolbar("TB_Operators", "Operators", TB_imageList_BasicOperators, 36, 3, "2cb8f6fa-eac1-46d9-9196-19049214f242");
			TB_Relations = _NewToolbar("TB_Relations", "Relations", TB_imageList_Relations, 18, 3, "a43bc4a2-7790-44be-8b84-2e101432077c");
			TB_NegatedRelations = _NewToolbar("TB_NegatedRelations", "Negated Relations", TB_imageList_NegatedRelations, 35, 3, "9fa21b88-e45f-4910-ae5a-997bebdb905e");
			TB_Arrows = _NewToolbar("TB_Arrows", "Arrows", TB_imageList_Arrows, 39, 4, "4b7c4e3b-cabd-4152-bb61-55f42a22aa50");
			TB_MiscellaneousSymbols = _NewToolbar("TB_MiscellaneousSymbols", "Miscellaneous Symbols", TB_imageList_Symbols, 36, 4, "a7816e1a-a1fb-4307-b958-266b46139eb7");
			TB_GreekLower = _NewToolbar("TB_GreekLower", "Greek Lower Case", TB_imageList_GreekSmall, 26, 5, "ec46f197-647c-4490-a071-31ff8b66a901");
			TB_GreekUpper = _NewToolbar("TB_GreekUpper", "Greek Upper Case", TB_imageList_Greek_Big, 11, 5, "3d05777b-e101-4665-a174-a6bc91c3e3de");
			TB_DoubleStruck = _NewToolbar("TB_DoubleStruck", "Double-Struck", TB_imageList_Opf2, 26, 5, "9e274eea-7dd8-4a36-9eed-c02aaa7403ee");

			// Buttons[k] is the button added when i was k in _NewToolbar, so field n takes index n
			// - 1 and must stay within the count passed above, 8 for TB_File.
			TB_File_Button1 = TB_File.Buttons[0];
			TB_File_Button2 = TB_File.Buttons[1];
			TB_File_Button3 = TB_File.Buttons[2];
			TB_File_Button4 = TB_File.Buttons[3];
			TB_File_Button5 = TB_File.Buttons[4];
			TB_File_Button6 = TB_File.Buttons[5];
			TB_File_Button7 = TB_File.Buttons[6];
			TB_File_Button8 = TB_File.Buttons[7];
			// TB_SymbolDictionary has just two buttons, named TB_SymbolDictionary_Button1 and
			// _Button2, with images 0 and 1.
			TB_SymbolDictionary_Button1 = TB_SymbolDictionary.Buttons[0];
			TB_SymbolDictionary_Button2 = TB_SymbolDictionary.Buttons[1];
			// All 16 template buttons are bound; TB_MathTemplates_Button16 is index 15, the last
			// one a count of 16 creates.
			TB_MathTemplates_Button1 = TB_MathTemplates.Buttons[0];
			TB_MathTemplates_Button2 = TB_MathTemplates.Buttons[1];
			TB_MathTemplates_Button3 = TB_MathTemplates.Buttons[2];
			TB_MathTemplates_Button4 = TB_MathTemplates.Buttons[3];
			TB_MathTemplates_Button5 = TB_MathTemplates.Buttons[4];
			TB_MathTemplates_Button6 = TB_MathTemplates.Buttons[5];
			TB_MathTemplates_Button7 = TB_MathTemplates.Buttons[6];
			TB_MathTemplates_Button8 = TB_MathTemplates.Buttons[7];
			TB_MathTemplates_Button9 = TB_MathTemplates.Buttons[8];
			TB_MathTemplates_Button10 = TB_MathTemplates.Buttons[9];
			TB_MathTemplates_Button11 = TB_MathTemplates.Buttons[10];
			TB_MathTemplates_Button12 = TB_MathTemplates.Buttons[11];
			TB_MathTemplates_Button13 = TB_MathTemplates.Buttons[12];
			TB_MathTemplates_Button14 = TB_MathTemplates.Buttons[13];
			TB_MathTemplates_Button15 = TB_MathTemplates.Buttons[14];
			TB_MathTemplates_Button16 = TB_MathTemplates.Buttons[15];
			// The seven Matrices buttons, images 0 to 6 of TB_imageList_Matrix.
			TB_Matrices_Button1 = TB_Matrices.Buttons[0];
			TB_Matrices_Button2 = TB_Matrices.Buttons[1];
			TB_Matrices_Button3 = TB_Matrices.Buttons[2];
			TB_Matrices_Button4 = TB_Matrices.Buttons[3];
			TB_Matrices_Button5 = TB_Matrices.Buttons[4];
			TB_Matrices_Button6 = TB_Matrices.Buttons[5];
			TB_Matrices_Button7 = TB_Matrices.Buttons[6];
			// Bracket fields use the underscored names but index the same way: field _15 takes
			// index 14.
			TB_Brackets_Button_1 = TB_Brackets.Buttons[0];
			TB_Brackets_Button_2 = TB_Brackets.Buttons[1];
			TB_Brackets_Button_3 = TB_Brackets.Buttons[2];
			TB_Brackets_Button_4 = TB_Brackets.Buttons[3];
			TB_Brackets_Button_5 = TB_Brackets.Buttons[4];
			TB_Brackets_Button_6 = TB_Brackets.Buttons[5];
			TB_Brackets_Button_7 = TB_Brackets.Buttons[6];
			TB_Brackets_Button_8 = TB_Brackets.Buttons[7];
			TB_Brackets_Button_9 = TB_Brackets.Buttons[8];
			TB_Brackets_Button_10 = TB_Brackets.Buttons[9];
			TB_Brackets_Button_11 = TB_Brackets.Buttons[10];
			TB_Brackets_Button_12 = TB_Brackets.Buttons[11];
			TB_Brackets_Button_13 = TB_Brackets.Buttons[12];
			TB_Brackets_Button_14 = TB_Brackets.Buttons[13];
			TB_Brackets_Button_15 = TB_Brackets.Buttons[14];
			// All 25 Sums and Products buttons; raising the count in the TB_Summations call adds
			// buttons without fields here.
			TB_Summations_Button1 = TB_Summations.Buttons[0];
			TB_Summations_Button2 = TB_Summations.Buttons[1];
			TB_Summations_Button3 = TB_Summations.Buttons[2];
			TB_Summations_Button4 = TB_Summations.Buttons[3];
			TB_Summations_Button5 = TB_Summations.Buttons[4];
			TB_Summations_Button6 = TB_Summations.Buttons[5];
			TB_Summations_Button7 = TB_Summations.Buttons[6];
			TB_Summations_Button8 = TB_Summations.Buttons[7];
			TB_Summations_Button9 = TB_Summations.Buttons[8];
			TB_Summations_Button10 = TB_Summations.Buttons[9];
			TB_Summations_Button11 = TB_Summations.Buttons[10];
			TB_Summations_Button12 = TB_Summations.Buttons[11];
			TB_Summations_Button13 = TB_Summations.Buttons[12];
			TB_Summations_Button14 = TB_Summations.Buttons[13];
			TB_Summations_Button15 = TB_Summations.Buttons[14];
			TB_Summations_Button16 = TB_Summations.Buttons[15];
			TB_Summations_Button17 = TB_Summations.Buttons[16];
			TB_Summations_Button18 = TB_Summations.Buttons[17];
			TB_Summations_Button19 = TB_Summations.Buttons[18];
			TB_Summations_Button20 = TB_Summations.Buttons[19];
			TB_Summations_Button21 = TB_Summations.Buttons[20];
			TB_Summations_Button22 = TB_Summations.Buttons[21];
			TB_Summations_Button23 = TB_Summations.Buttons[22];
			TB_Summations_Button24 = TB_Summations.Buttons[23];
			TB_Summations_Button25 = TB_Summations.Buttons[24];
			// The 26 Integrals buttons, the largest group bound to fields.
			TB_Integrals_Button1 = TB_Integrals.Buttons[0];
			TB_Integrals_Button2 = TB_Integrals.Buttons[1];
			TB_Integrals_Button3 = TB_Integrals.Buttons[2];
			TB_Integrals_Button4 = TB_Integrals.Buttons[3];
			TB_Integrals_Button5 = TB_Integrals.Buttons[4];
			TB_Integrals_Button6 = TB_Integrals.Buttons[5];
			TB_Integrals_Button7 = TB_Integrals.Buttons[6];
			TB_Integrals_Button8 = TB_Integrals.Buttons[7];
			TB_Integrals_Button9 = TB_Integrals.Buttons[8];
			TB_Integrals_Button10 = TB_Integrals.Buttons[9];
			TB_Integrals_Button11 = TB_Integrals.Buttons[10];
			TB_Integrals_Button12 = TB_Integrals.Buttons[11];
			TB_Integrals_Button13 = TB_Integrals.Buttons[12];
			TB_Integrals_Button14 = TB_Integrals.Buttons[13];
			TB_Integrals_Button15 = TB_Integrals.Buttons[14];
			TB_Integrals_Button16 = TB_Integrals.Buttons[15];
			TB_Integrals_Button17 = TB_Integrals.Buttons[16];
			TB_Integrals_Button18 = TB_Integrals.Buttons[17];
			TB_Integrals_Button19 = TB_Integrals.Buttons[18];
			TB_Integrals_Button20 = TB_Integrals.Buttons[19];
			TB_Integrals_Button21 = TB_Integrals.Buttons[20];
			TB_Integrals_Button22 = TB_Integrals.Buttons[21];
			TB_Integrals_Button23 = TB_Integrals.Buttons[22];
			TB_Integrals_Button24 = TB_Integrals.Buttons[23];
			TB_Integrals_Button25 = TB_Integrals.Buttons[24];
			TB_Integrals_Button26 = TB_Integrals.Buttons[25];
			// TB_Vectors is titled Accents; its 22 buttons map to TB_imageList_Vectors images 0 to
			// 21.
			TB_Vectors_Button1 = TB_Vectors.Buttons[0];
			TB_Vectors_Button2 = TB_Vectors.Buttons[1];
			TB_Vectors_Button3 = TB_Vectors.Buttons[2];
			TB_Vectors_Button4 = TB_Vectors.Buttons[3];
			TB_Vectors_Button5 = TB_Vectors.Buttons[4];
			TB_Vectors_Button6 = TB_Vectors.Buttons[5];
			TB_Vectors_Button7 = TB_Vectors.Buttons[6];
			TB_Vectors_Button8 = TB_Vectors.Buttons[7];
			TB_Vectors_Button9 = TB_Vectors.Buttons[8];
			TB_Vectors_Button10 = TB_Vectors.Buttons[9];
			TB_Vectors_Button11 = TB_Vectors.Buttons[10];
			TB_Vectors_Button12 = TB_Vectors.Buttons[11];
			TB_Vectors_Button13 = TB_Vectors.Buttons[12];
			TB_Vectors_Button14 = TB_Vectors.Buttons[13];
			TB_Vectors_Button15 = TB_Vectors.Buttons[14];
			TB_Vectors_Button16 = TB_Vectors.Buttons[15];
			TB_Vectors_Button17 = TB_Vectors.Buttons[16];
			TB_Vectors_Button18 = TB_Vectors.Buttons[17];
			TB_Vectors_Button19 = TB_Vectors.Buttons[18];
			TB_Vectors_Button20 = TB_Vectors.Buttons[19];
			TB_Vectors_Button21 = TB_Vectors.Buttons[20];
			TB_Vectors_Button22 = TB_Vectors.Buttons[21];
			// The 21 Stretchy Arrows buttons, drawn from TB_imageList_LongArrow.
			TB_StretchyArrows_Button1 = TB_StretchyArrows.Buttons[0];
			TB_StretchyArrows_Button2 = TB_StretchyArrows.Buttons[1];
			TB_StretchyArrows_Button3 = TB_StretchyArrows.Buttons[2];
			TB_StretchyArrows_Button4 = TB_StretchyArrows.Buttons[3];
			TB_StretchyArrows_Button5 = TB_StretchyArrows.Buttons[4];
			TB_StretchyArrows_Button6 = TB_StretchyArrows.Buttons[5];
			TB_StretchyArrows_Button7 = TB_StretchyArrows.Buttons[6];
			TB_StretchyArrows_Button8 = TB_StretchyArrows.Buttons[7];
			TB_StretchyArrows_Button9 = TB_StretchyArrows.Buttons[8];
			TB_StretchyArrows_Button10 = TB_StretchyArrows.Buttons[9];
			TB_StretchyArrows_Button11 = TB_StretchyArrows.Buttons[10];
			TB_StretchyArrows_Button12 = TB_StretchyArrows.Buttons[11];
			TB_StretchyArrows_Button13 = TB_StretchyArrows.Buttons[12];
			TB_StretchyArrows_Button14 = TB_StretchyArrows.Buttons[13];
			TB_StretchyArrows_Button15 = TB_StretchyArrows.Buttons[14];
			TB_StretchyArrows_Button16 = TB_StretchyArrows.Buttons[15];
			TB_StretchyArrows_Button17 = TB_StretchyArrows.Buttons[16];
			TB_StretchyArrows_Button18 = TB_StretchyArrows.Buttons[17];
			TB_StretchyArrows_Button19 = TB_StretchyArrows.Buttons[18];
			TB_StretchyArrows_Button20 = TB_StretchyArrows.Buttons[19];
			TB_StretchyArrows_Button21 = TB_StretchyArrows.Buttons[20];
			// Binding ends with the 11 TB_GreekUpper buttons; index 10 is its last.
			TB_GreekUpper_Button1 = TB_GreekUpper.Buttons[0];
			TB_GreekUpper_Button2 = TB_GreekUpper.Buttons[1];
			TB_GreekUpper_Button3 = TB_GreekUpper.Buttons[2];
			TB_GreekUpper_Button4 = TB_GreekUpper.Buttons[3];
			TB_GreekUpper_Button5 = TB_GreekUpper.Buttons[4];
			TB_GreekUpper_Button6 = TB_GreekUpper.Buttons[5];
			TB_GreekUpper_Button7 = TB_GreekUpper.Buttons[6];
			TB_GreekUpper_Button8 = TB_GreekUpper.Buttons[7];
			TB_GreekUpper_Button9 = TB_GreekUpper.Buttons[8];
			TB_GreekUpper_Button10 = TB_GreekUpper.Buttons[9];
			TB_GreekUpper_Button11 = TB_GreekUpper.Buttons[10];
		}

		/// <summary>
		/// Makes one toolbar of buttonCount buttons and adds it to the container; the returned
		/// toolbar still has its layout suspended.
		/// </summary>
		private ToolBar _NewToolbar(string name, string title, ImageList imageList, int buttonCount, int dockLine, string guid)
		{
			ToolBar toolbar = new ToolBar();
			// Suspended like the container, so adding the buttons does not lay the toolbar out
			// each time.
			toolbar.SuspendLayout();
			toolbar.Name = name;
			// new System.Guid throws FormatException on a malformed string, so each guid argument
			// must be a valid GUID.
			toolbar.Guid = new System.Guid(guid);
			toolbar.Title = title;
			for (int i = 0; i < buttonCount; i++)
			{
				ButtonItem button = new ButtonItem();
				// Names count from 1 while image indexes count from 0: i = 2 on TB_File makes
				// TB_File_Button3 with ImageIndex 2.
				button.Name = name + "_Button" + (i + 1).ToString();
				button.ImageIndex = i;
				toolbar.Buttons.Add(button);
			}
			// The image list is assigned after the buttons, which already hold their indexes into
			// it.
			toolbar.ImageList = imageList;
			toolbar.DockLine = dockLine;
			// Read before this toolbar is added, so the offset depends on how many toolbars the
			// container lists at that moment and changes if the calls in _CreateToolbar are
			// reordered.
			toolbar.DockOffset = m_ToolbarControl.ToolBars.Count;
			// Adding to Controls places the toolbar in the container; the caller keeps the
			// returned reference in its field.
			m_ToolbarControl.Controls.Add(toolbar);
			return toolbar;
		}

		#endregion
	}
}
