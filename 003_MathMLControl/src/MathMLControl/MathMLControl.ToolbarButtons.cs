/*
 * Declares four public enums and, as one part of the partial MathMLControl user control, sets up
 * its toolbars in _CreateToolbar2. The method holds off toolbar updates while it writes tooltips
 * by button position and gives each button a CButtonTag that carries an entity name, an
 * enum_ToolbarAction, or both. It then walks every toolbar to record each button's index in its
 * tag. It wires design-time or run-time handlers depending on IsDesignMode, loads the configured
 * toolbar definition and sets design-time visibility from m_ToolbarState. Only after updates
 * resume does it attach run-time click handlers and lay the toolbars out, and each stage sits in
 * its own try block, so a failure in one does not stop the next.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Garlanix.ToolbarLib;

namespace MathMLControl
{
	/// <summary>
	/// Simple YES/NO Dialog with Title, Text and Settings of the 2 MessageBox-Buttons
	/// </summary>
	public enum Enum_YesNo{No,Yes};

	/// <summary>
	/// Bitmaps of the UserControl MathMLControl (contains the toolbar symbols for the MathMLControl)
	/// </summary>
	public enum Enum_UserControlBitmaps{MMLT_COM,MMLT_COM_PH,MMLT_INT,MMLT_INT_PH,MMLT_SUM,MMLT_SUM_PH,MMLT_STA,MMLT_STA_PH,
		   /// <summary>
		   /// Members take consecutive values from zero in declaration order, so MMLT_WEB is 8 and
		   /// MathematicalSymbolDictionary is 16; inserting or reordering a member shifts every
		   /// later value and changes the meaning of any stored or compared number.
		   /// </summary>
		   MMLT_WEB,MMLT_WEB_DS,MMLT_WEB_PH,MMLT_WEB_RE,MMLT_WEB_RE_PH,MMLT_WEB_TE,MMLT_WEB_TE_PH,SymbolDictionary,MathematicalSymbolDictionary};


	/// <summary>
	/// Action of an Dialog
	/// </summary>
	public enum enum_Dialog{/// <summary>
	/// Dialog_InsertMatrix
	/// </summary>
	Dialog_InsertMatrix,/// <summary>
	/// Dialog_InsertOperator
	/// </summary>
	Dialog_InsertOperator,/// <summary>
	/// Dialog_InsertSymbol
	/// </summary>
	Dialog_InsertSymbol};


	/// <summary>
	/// Button specification used in customized toolbars
	/// </summary>
	public enum enum_ToolbarConfig{/// <summary>
	/// unknow
	/// </summary>
	unknow,/// <summary>
	/// Complete (all toolbars are displayed)
	/// </summary>
	complete,/// <summary>
	/// Compact (no Communication Toolbar)
	/// </summary>
	compact,/// <summary>
	/// Web (with Demo)
	/// </summary>
	web,/// <summary>
	/// User (loaded from a specified path)
	/// </summary>
	user};

	#region MathMLControl

	/// <content>
	/// MathMLControl
	/// </content>
	public partial class MathMLControl : UserControl
	{
		#region Create Toolbar2

		/// <summary>
		/// Configures every toolbar of m_ToolbarControl in a fixed order: tooltips, button tags,
		/// per-button indices, design-time or run-time event wiring, loading the toolbar
		/// definition, design-time visibility, then click handlers and layout. All tags must be
		/// assigned before the index loop, because that loop only records positions in tags already
		/// present and gives bare buttons a fresh tag. Most steps sit in try blocks with empty
		/// catches, so an exception ends the current block silently and execution moves on to the
		/// next one.
		/// </summary>
		private void _CreateToolbar2()
		{ 
			// Holds off toolbar updates while the many properties below change; it is cleared
			// again after the large try block, whose empty catch means the reset is reached even
			// if configuration throws part way through.
			m_ToolbarControl.StopUpdate = true;
			
			// Everything from the tooltips through design-time visibility runs in this one block;
			// an exception at any statement skips every later statement in it, for example leaving
			// later buttons without tags and the design-time handlers unattached, and control
			// resumes at the StopUpdate reset.
			try
			{
				/*****************
					Set ToolTips
				 *****************/
				m_ToolbarControl.ToolTipProvider.Active = false;

				#region Relations, Operators etc          

				// Operators
				TB_Operators.Buttons[0].ToolTipText				= " = ";
				// Tooltips are assigned by position in Buttons, and the tag section further down
				// uses the same positions, so index 1 here pairs with the eDot tag at index 1
				// there; reordering buttons means editing both lists together. Named entities are
				// shown in quotes, while plain characters such as = are shown bare with spaces
				// around them.
				TB_Operators.Buttons[1].ToolTipText				= "\"eDot\"";
				TB_Operators.Buttons[2].ToolTipText				= "\"esdot\"";
				TB_Operators.Buttons[3].ToolTipText				= "\"triangleq\"";
				TB_Operators.Buttons[4].ToolTipText				= "\"wedgeq\"";
				TB_Operators.Buttons[5].ToolTipText				= "\"Assign\"";
				TB_Operators.Buttons[6].ToolTipText				= "\"ecolon\"";
				TB_Operators.Buttons[7].ToolTipText				= "\"equiv\"";
				TB_Operators.Buttons[8].ToolTipText				= "\"asymp\"";
				// The tooltip shows the bare character while the tag at index 9 below is named
				// sim, so tooltip text and tag name do not have to match.
				TB_Operators.Buttons[9].ToolTipText				= " ~ ";
				TB_Operators.Buttons[10].ToolTipText			= "\"approx\"";
				TB_Operators.Buttons[11].ToolTipText			= "\"sime\"";
				TB_Operators.Buttons[12].ToolTipText			= "\"TildeFullEqual\"";
				TB_Operators.Buttons[13].ToolTipText			= " + ";
				TB_Operators.Buttons[14].ToolTipText			= "\"pm\"";
				TB_Operators.Buttons[15].ToolTipText			= "\"dotplus\"";
				TB_Operators.Buttons[16].ToolTipText			= "\"plusdu\"";
				TB_Operators.Buttons[17].ToolTipText			= " - ";
				TB_Operators.Buttons[18].ToolTipText			= "\"mp\"";
				TB_Operators.Buttons[19].ToolTipText			= "\"dotminus\"";
				TB_Operators.Buttons[20].ToolTipText			= "\"minusdu\"";
				TB_Operators.Buttons[21].ToolTipText			= "\"middot\"";
				// Shown as an asterisk, but the tag at index 22 below is times.
				TB_Operators.Buttons[22].ToolTipText			= " * ";
				// This tooltip also names a key combination; the text is only for display, and
				// nothing in this method binds those keys.
				TB_Operators.Buttons[23].ToolTipText			= "InvisibleTimes [Ctrl][Space]";
				TB_Operators.Buttons[24].ToolTipText			= "\"lowast\"";
				TB_Operators.Buttons[25].ToolTipText			= "\"divide\"";
				TB_Operators.Buttons[26].ToolTipText			= "\"sol\"";
				TB_Operators.Buttons[27].ToolTipText			= "\"oplus\"";
				TB_Operators.Buttons[28].ToolTipText			= "\"otimes\"";
				TB_Operators.Buttons[29].ToolTipText			= "\"ominus\"";
				TB_Operators.Buttons[30].ToolTipText			= "\"odiv\"";
				TB_Operators.Buttons[31].ToolTipText			= "\"odot\"";
				TB_Operators.Buttons[32].ToolTipText			= "\"osol\"";
				TB_Operators.Buttons[33].ToolTipText			= "\"oast\"";
				TB_Operators.Buttons[34].ToolTipText			= "\"odot\"";
				TB_Operators.Buttons[35].ToolTipText			= "\"omid\"";

				// Miscellaneous Symbols
				TB_MiscellaneousSymbols.Buttons[0].ToolTipText	= "\"forall\"";
				// Miscellaneous Symbols follow the same position rule: each tooltip quotes the
				// entity name given to the tag at the same index in the MiscellaneousSymbols tag
				// list, for example index 9 with Element.
				TB_MiscellaneousSymbols.Buttons[1].ToolTipText	= "\"exist\"";
				TB_MiscellaneousSymbols.Buttons[2].ToolTipText	= "\"therefore\"";
				TB_MiscellaneousSymbols.Buttons[3].ToolTipText	= "\"becaus\"";
				TB_MiscellaneousSymbols.Buttons[4].ToolTipText	= "\"part\"";
				TB_MiscellaneousSymbols.Buttons[5].ToolTipText	= "\"Del\"";
				TB_MiscellaneousSymbols.Buttons[6].ToolTipText	= "\"ell\"";
				TB_MiscellaneousSymbols.Buttons[7].ToolTipText	= "\"plankv\"";
				TB_MiscellaneousSymbols.Buttons[8].ToolTipText	= "\"percnt\"";
				TB_MiscellaneousSymbols.Buttons[9].ToolTipText	= "\"Element\"";
				TB_MiscellaneousSymbols.Buttons[10].ToolTipText	= "\"NotElement\"";
				TB_MiscellaneousSymbols.Buttons[11].ToolTipText	= "\"emptyv\"";
				TB_MiscellaneousSymbols.Buttons[12].ToolTipText	= "\"prop\"";
				TB_MiscellaneousSymbols.Buttons[13].ToolTipText	= "\"infin\"";
				TB_MiscellaneousSymbols.Buttons[14].ToolTipText	= "\"cap\"";
				TB_MiscellaneousSymbols.Buttons[15].ToolTipText	= "\"cup\"";
				TB_MiscellaneousSymbols.Buttons[16].ToolTipText	= "\"sub\"";
				TB_MiscellaneousSymbols.Buttons[17].ToolTipText	= "\"sup\"";
				TB_MiscellaneousSymbols.Buttons[18].ToolTipText	= "\"sube\"";
				TB_MiscellaneousSymbols.Buttons[19].ToolTipText	= "\"supe\"";
				TB_MiscellaneousSymbols.Buttons[20].ToolTipText	= "\"NotSubset\"";
				TB_MiscellaneousSymbols.Buttons[21].ToolTipText	= "\"and\"";
				TB_MiscellaneousSymbols.Buttons[22].ToolTipText	= "\"or\"";
				TB_MiscellaneousSymbols.Buttons[23].ToolTipText	= "\"not\"";
				TB_MiscellaneousSymbols.Buttons[24].ToolTipText	= "\"ang\"";
				TB_MiscellaneousSymbols.Buttons[25].ToolTipText	= "\"angmsd\"";
				TB_MiscellaneousSymbols.Buttons[26].ToolTipText	= "\"angsph\"";
				TB_MiscellaneousSymbols.Buttons[27].ToolTipText	= "\"parallel\"";
				TB_MiscellaneousSymbols.Buttons[28].ToolTipText	= "\"bottom\"";
				TB_MiscellaneousSymbols.Buttons[29].ToolTipText	= "\"hellip\"";
				TB_MiscellaneousSymbols.Buttons[30].ToolTipText	= "\"ctdot\"";
				TB_MiscellaneousSymbols.Buttons[31].ToolTipText	= "\"vellip\"";
				TB_MiscellaneousSymbols.Buttons[32].ToolTipText	= "\"utdot\"";
				TB_MiscellaneousSymbols.Buttons[33].ToolTipText	= "\"dtdot\"";
				TB_MiscellaneousSymbols.Buttons[34].ToolTipText	= "\"RightTee\"";
				TB_MiscellaneousSymbols.Buttons[35].ToolTipText	= "\"DoubleRightTee\"";

				// Vectors
				TB_Vectors.Buttons[0].ToolTipText				= "Overscript with right arrow";
				// Vector tooltips are plain descriptions rather than entity names. They are set
				// through TB_Vectors.Buttons by position, while the tags below go through the
				// named fields TB_Vectors_Button1 to TB_Vectors_Button22, and the descriptions at
				// positions 0 to 21 read in the same order as those tags.
				TB_Vectors.Buttons[1].ToolTipText				= "Overscript with right harpoon";
				TB_Vectors.Buttons[2].ToolTipText				= "Overscript with left arrow";
				TB_Vectors.Buttons[3].ToolTipText				= "Overscript with horizontal arrow";
				TB_Vectors.Buttons[4].ToolTipText				= "Overscript with overbar";
				TB_Vectors.Buttons[5].ToolTipText				= "Overscript with tilde";
				TB_Vectors.Buttons[6].ToolTipText				= "Overscript with hat";
				TB_Vectors.Buttons[7].ToolTipText				= "Overscript with overbrace";
				TB_Vectors.Buttons[8].ToolTipText				= "Overscript with dot";
				TB_Vectors.Buttons[9].ToolTipText				= "Overscript with two dots";
				TB_Vectors.Buttons[10].ToolTipText				= "Overscript with three dots";
				TB_Vectors.Buttons[11].ToolTipText				= "Overscript with four dots";
				TB_Vectors.Buttons[12].ToolTipText				= "Overscript with prime";
				TB_Vectors.Buttons[13].ToolTipText				= "Overscript with double prime";
				TB_Vectors.Buttons[14].ToolTipText				= "Overscript with tripple prime";
				TB_Vectors.Buttons[15].ToolTipText				= "Overscript with quadruple prime";
				// From position 16 the descriptions switch from overscript to underscript, in step
				// with TB_Vectors_Button17 onward, which carry Template_Stretchy_UnderScript.
				TB_Vectors.Buttons[16].ToolTipText				= "Underscript with right harpoon";
				TB_Vectors.Buttons[17].ToolTipText				= "Underscript with right arrow";
				TB_Vectors.Buttons[18].ToolTipText				= "Underscript with left arrow";
				TB_Vectors.Buttons[19].ToolTipText				= "Underscript with horizontal arrow";
				TB_Vectors.Buttons[20].ToolTipText				= "Underscript with underbrace";
				TB_Vectors.Buttons[21].ToolTipText				= "Underscript with underbar";

				// Relations
				TB_Relations.Buttons[0].ToolTipText				= " < ";
				// Relation tooltips: positions 0 and 9 show bare < and > while their tags below
				// are lt and gt; every other position quotes its tag's entity name.
				TB_Relations.Buttons[1].ToolTipText				= "\"le\"";
				TB_Relations.Buttons[2].ToolTipText				= "\"lE\"";
				TB_Relations.Buttons[3].ToolTipText				= "\"lessapprox\"";
				TB_Relations.Buttons[4].ToolTipText				= "\"ll\"";
				TB_Relations.Buttons[5].ToolTipText				= "\"Ll\"";
				TB_Relations.Buttons[6].ToolTipText				= "\"pr\"";
				TB_Relations.Buttons[7].ToolTipText				= "\"prap\"";
				TB_Relations.Buttons[8].ToolTipText				= "\"prcue\"";
				TB_Relations.Buttons[9].ToolTipText				= " > ";
				TB_Relations.Buttons[10].ToolTipText			= "\"ge\"";
				TB_Relations.Buttons[11].ToolTipText			= "\"gE\"";
				TB_Relations.Buttons[12].ToolTipText			= "\"GreaterTilde\"";
				TB_Relations.Buttons[13].ToolTipText			= "\"gg\"";
				TB_Relations.Buttons[14].ToolTipText			= "\"ggg\"";
				TB_Relations.Buttons[15].ToolTipText			= "\"succ\"";
				TB_Relations.Buttons[16].ToolTipText			= "\"succapprox\"";
				TB_Relations.Buttons[17].ToolTipText			= "\"succcurlyeq\"";

				// Negated Relations
				TB_NegatedRelations.Buttons[0].ToolTipText		= "\"ne\"";
				// Negated relation tooltips fill positions 0 to 34, 35 in all, and each quotes the
				// name that the tag at that position is given below.
				TB_NegatedRelations.Buttons[1].ToolTipText		= "\"nequiv\"";
				TB_NegatedRelations.Buttons[2].ToolTipText		= "\"NotCupCap\"";
				TB_NegatedRelations.Buttons[3].ToolTipText		= "\"nsim\"";
				TB_NegatedRelations.Buttons[4].ToolTipText		= "\"napprox\"";
				TB_NegatedRelations.Buttons[5].ToolTipText		= "\"nsime\"";
				TB_NegatedRelations.Buttons[6].ToolTipText		= "\"NotTildeFullEqual\"";
				TB_NegatedRelations.Buttons[7].ToolTipText		= "\"nlt\"";
				TB_NegatedRelations.Buttons[8].ToolTipText		= "\"nlE\"";
				TB_NegatedRelations.Buttons[9].ToolTipText		= "\"nlsim\"";
				TB_NegatedRelations.Buttons[10].ToolTipText		= "\"ngt\"";
				TB_NegatedRelations.Buttons[11].ToolTipText		= "\"ngE\"";
				TB_NegatedRelations.Buttons[12].ToolTipText		= "\"ngsim\"";
				TB_NegatedRelations.Buttons[13].ToolTipText		= "\"NotGreaterLess\"";
				TB_NegatedRelations.Buttons[14].ToolTipText		= "\"NotLessGreater\"";
				TB_NegatedRelations.Buttons[15].ToolTipText		= "\"npr\"";
				TB_NegatedRelations.Buttons[16].ToolTipText		= "\"precnsim\"";
				TB_NegatedRelations.Buttons[17].ToolTipText		= "\"nprcue\"";
				TB_NegatedRelations.Buttons[18].ToolTipText		= "\"precneqq\"";
				TB_NegatedRelations.Buttons[19].ToolTipText		= "\"nsc\"";
				TB_NegatedRelations.Buttons[20].ToolTipText		= "\"succnapprox\"";
				TB_NegatedRelations.Buttons[21].ToolTipText		= "\"nsccue\"";
				TB_NegatedRelations.Buttons[22].ToolTipText		= "\"succneqq\"";
				TB_NegatedRelations.Buttons[23].ToolTipText		= "\"NotSubset\"";
				TB_NegatedRelations.Buttons[24].ToolTipText		= "\"NotSubsetEqual\"";
				TB_NegatedRelations.Buttons[25].ToolTipText		= "\"NotSuperset\"";
				TB_NegatedRelations.Buttons[26].ToolTipText		= "\"NotSupersetEqual\"";
				TB_NegatedRelations.Buttons[27].ToolTipText		= "\"NotLeftTriangle\"";
				TB_NegatedRelations.Buttons[28].ToolTipText		= "\"NotLeftTriangleEqual\"";
				TB_NegatedRelations.Buttons[29].ToolTipText		= "\"NotRightTriangle\"";
				TB_NegatedRelations.Buttons[30].ToolTipText		= "\"NotRightTriangleEqual\"";
				TB_NegatedRelations.Buttons[31].ToolTipText		= "\"NotVerticalBar\"";
				TB_NegatedRelations.Buttons[32].ToolTipText		= "\"NotDoubleVerticalBar\"";
				TB_NegatedRelations.Buttons[33].ToolTipText		= "\"NotExists\"";
				TB_NegatedRelations.Buttons[34].ToolTipText		= "\"NotElement\"";

				// Arrows
				TB_Arrows.Buttons[0].ToolTipText				= "\"rarr\"";
				// Arrow tooltips at positions 0 to 38 quote the entity name of the tag at the same
				// position in the Arrows tag list.
				TB_Arrows.Buttons[1].ToolTipText				= "\"nrarr\"";
				TB_Arrows.Buttons[2].ToolTipText				= "\"larr\"";
				TB_Arrows.Buttons[3].ToolTipText				= "\"nlarr\"";
				TB_Arrows.Buttons[4].ToolTipText				= "\"harr\"";
				TB_Arrows.Buttons[5].ToolTipText				= "\"uparrow\"";
				TB_Arrows.Buttons[6].ToolTipText				= "\"darr\"";
				TB_Arrows.Buttons[7].ToolTipText				= "\"updownarrow\"";
				TB_Arrows.Buttons[8].ToolTipText				= "\"nearr\"";
				TB_Arrows.Buttons[9].ToolTipText				= "\"swarr\"";
				TB_Arrows.Buttons[10].ToolTipText				= "\"searr\"";
				TB_Arrows.Buttons[11].ToolTipText				= "\"nwarr\"";
				TB_Arrows.Buttons[12].ToolTipText				= "\"rrarr\"";
				TB_Arrows.Buttons[13].ToolTipText				= "\"llarr\"";
				TB_Arrows.Buttons[14].ToolTipText				= "\"uuarr\"";
				TB_Arrows.Buttons[15].ToolTipText				= "\"ddarr\"";
				TB_Arrows.Buttons[16].ToolTipText				= "\"rlarr\"";
				TB_Arrows.Buttons[17].ToolTipText				= "\"lrarr\"";
				TB_Arrows.Buttons[18].ToolTipText				= "\"udarr\"";
				TB_Arrows.Buttons[19].ToolTipText				= "\"duarr\"";
				TB_Arrows.Buttons[20].ToolTipText				= "\"rArr\"";
				TB_Arrows.Buttons[21].ToolTipText				= "\"nrArr\"";
				TB_Arrows.Buttons[22].ToolTipText				= "\"lArr\"";
				TB_Arrows.Buttons[23].ToolTipText				= "\"nlArr\"";
				TB_Arrows.Buttons[24].ToolTipText				= "\"hArr\"";
				TB_Arrows.Buttons[25].ToolTipText				= "\"nhArr\"";
				TB_Arrows.Buttons[26].ToolTipText				= "\"uArr\"";
				TB_Arrows.Buttons[27].ToolTipText				= "\"dArr\"";
				TB_Arrows.Buttons[28].ToolTipText				= "\"Updownarrow\"";
				TB_Arrows.Buttons[29].ToolTipText				= "\"rharu\"";
				TB_Arrows.Buttons[30].ToolTipText				= "\"rhard\"";
				TB_Arrows.Buttons[31].ToolTipText				= "\"LeftVector\"";
				TB_Arrows.Buttons[32].ToolTipText				= "\"lhard\"";
				TB_Arrows.Buttons[33].ToolTipText				= "\"uharl\"";
				TB_Arrows.Buttons[34].ToolTipText				= "\"uharr\"";
				TB_Arrows.Buttons[35].ToolTipText				= "\"dharl\"";
				TB_Arrows.Buttons[36].ToolTipText				= "\"dharr\"";
				TB_Arrows.Buttons[37].ToolTipText				= "\"crarr\"";
				TB_Arrows.Buttons[38].ToolTipText				= "\"map\"";

				// Double-Struck
				TB_DoubleStruck.Buttons[0].ToolTipText			= "\"Aopf\"";
				// Double-struck tooltips fill positions 0 to 25, each matching the tag at the same
				// position further down.
				TB_DoubleStruck.Buttons[1].ToolTipText			= "\"Bopf\"";
				TB_DoubleStruck.Buttons[2].ToolTipText			= "\"Copf\"";
				TB_DoubleStruck.Buttons[3].ToolTipText			= "\"Dopf\"";
				TB_DoubleStruck.Buttons[4].ToolTipText			= "\"Eopf\"";
				TB_DoubleStruck.Buttons[5].ToolTipText			= "\"Fopf\"";
				TB_DoubleStruck.Buttons[6].ToolTipText			= "\"Gopf\"";
				TB_DoubleStruck.Buttons[7].ToolTipText			= "\"Hopf\"";
				TB_DoubleStruck.Buttons[8].ToolTipText			= "\"Iopf\"";
				TB_DoubleStruck.Buttons[9].ToolTipText			= "\"Jopf\"";
				TB_DoubleStruck.Buttons[10].ToolTipText			= "\"Kopf\"";
				TB_DoubleStruck.Buttons[11].ToolTipText			= "\"Lopf\"";
				TB_DoubleStruck.Buttons[12].ToolTipText			= "\"Mopf\"";
				TB_DoubleStruck.Buttons[13].ToolTipText			= "\"Nopf\"";
				TB_DoubleStruck.Buttons[14].ToolTipText			= "\"Oopf\"";
				TB_DoubleStruck.Buttons[15].ToolTipText			= "\"Popf\"";
				TB_DoubleStruck.Buttons[16].ToolTipText			= "\"Qopf\"";
				TB_DoubleStruck.Buttons[17].ToolTipText			= "\"Ropf\"";
				TB_DoubleStruck.Buttons[18].ToolTipText			= "\"Sopf\"";
				TB_DoubleStruck.Buttons[19].ToolTipText			= "\"Topf\"";
				TB_DoubleStruck.Buttons[20].ToolTipText			= "\"Uopf\"";
				TB_DoubleStruck.Buttons[21].ToolTipText			= "\"Vopf\"";
				TB_DoubleStruck.Buttons[22].ToolTipText			= "\"Wopf\"";
				TB_DoubleStruck.Buttons[23].ToolTipText			= "\"Xopf\"";
				TB_DoubleStruck.Buttons[24].ToolTipText			= "\"Yopf\"";
				TB_DoubleStruck.Buttons[25].ToolTipText			= "\"Zopf\"";
				#endregion

				// The tooltip provider was switched off before the first tooltip was written and
				// is switched back on only once every tooltip is in place.
				m_ToolbarControl.ToolTipProvider.Active = true;

				#region Actions

				// MathematicalTemplates
				TB_MathTemplates_Button1.Tag  = new CButtonTag("", enum_ToolbarAction.Template_Fraction);
				// Templates are tagged through named button fields; the empty first argument
				// supplies no entity name, so only the action tells these buttons apart.
				TB_MathTemplates_Button2.Tag  = new CButtonTag("", enum_ToolbarAction.Template_Fraction_Bevelled);
				TB_MathTemplates_Button3.Tag  = new CButtonTag("", enum_ToolbarAction.Template_SquareRoot);
				TB_MathTemplates_Button4.Tag  = new CButtonTag("", enum_ToolbarAction.Template_Root);
				TB_MathTemplates_Button5.Tag  = new CButtonTag("", enum_ToolbarAction.Template_SupScript);
				TB_MathTemplates_Button6.Tag  = new CButtonTag("", enum_ToolbarAction.Template_SubScript);
				TB_MathTemplates_Button7.Tag  = new CButtonTag("", enum_ToolbarAction.Template_SubSupScript);
				// Buttons 8 to 10 repeat the script layouts of buttons 5 to 7 but carry Command_
				// actions instead of Template_ actions, so the click handling can tell the two
				// groups apart.
				TB_MathTemplates_Button8.Tag  = new CButtonTag("", enum_ToolbarAction.Command_SupScript);
				TB_MathTemplates_Button9.Tag  = new CButtonTag("", enum_ToolbarAction.Command_SubScript);
				TB_MathTemplates_Button10.Tag = new CButtonTag("", enum_ToolbarAction.Command_SubSupScript);
				TB_MathTemplates_Button11.Tag = new CButtonTag("", enum_ToolbarAction.Template_OverScript);
				TB_MathTemplates_Button12.Tag = new CButtonTag("", enum_ToolbarAction.Template_UnderScript);
				TB_MathTemplates_Button13.Tag = new CButtonTag("", enum_ToolbarAction.Template_UnderOverScript);
				TB_MathTemplates_Button14.Tag = new CButtonTag("", enum_ToolbarAction.Template_SubPreScript);
				TB_MathTemplates_Button15.Tag = new CButtonTag("", enum_ToolbarAction.Template_SupPreScript);
				TB_MathTemplates_Button16.Tag = new CButtonTag("", enum_ToolbarAction.Template_SubSupPreScript);

				// Matrices
				TB_Matrices_Button1.Tag = new CButtonTag("", enum_ToolbarAction.Template_Matrix_21);
				// Buttons 1 to 6 carry fixed-size matrix templates, while button 7 carries
				// Dialog_InsertMatrix, an enum_ToolbarAction member with the same name as a member
				// of enum_Dialog declared above.
				TB_Matrices_Button2.Tag = new CButtonTag("", enum_ToolbarAction.Template_Matrix_22);
				TB_Matrices_Button3.Tag = new CButtonTag("", enum_ToolbarAction.Template_Matrix_31);
				TB_Matrices_Button4.Tag = new CButtonTag("", enum_ToolbarAction.Template_Matrix_33);
				TB_Matrices_Button5.Tag = new CButtonTag("", enum_ToolbarAction.Template_Matrix_41);
				TB_Matrices_Button6.Tag = new CButtonTag("", enum_ToolbarAction.Template_Matrix_44);
				// The only matrix button whose action is a dialog rather than a fixed-size
				// template.
				TB_Matrices_Button7.Tag = new CButtonTag("", enum_ToolbarAction.Dialog_InsertMatrix);

				// Brackets
				TB_Brackets_Button_1.Tag  = new CButtonTag("lpar",   "rpar",   enum_ToolbarAction.Template_PairOfBrackets);
				// The bracket constructor takes an opening and a closing entity name plus the
				// action; all fifteen buttons share Template_PairOfBrackets and differ only in
				// those two names.
				TB_Brackets_Button_2.Tag  = new CButtonTag("lbrack", "rbrack", enum_ToolbarAction.Template_PairOfBrackets);
				TB_Brackets_Button_3.Tag  = new CButtonTag("lbrace", "rbrace", enum_ToolbarAction.Template_PairOfBrackets);
				TB_Brackets_Button_4.Tag  = new CButtonTag("verbar", "verbar", enum_ToolbarAction.Template_PairOfBrackets);
				TB_Brackets_Button_5.Tag  = new CButtonTag("Verbar", "Verbar", enum_ToolbarAction.Template_PairOfBrackets);
				TB_Brackets_Button_6.Tag  = new CButtonTag("langle", "rangle", enum_ToolbarAction.Template_PairOfBrackets);
				TB_Brackets_Button_7.Tag  = new CButtonTag("lfloor", "rfloor", enum_ToolbarAction.Template_PairOfBrackets);
				TB_Brackets_Button_8.Tag  = new CButtonTag("lceil",  "rceil",  enum_ToolbarAction.Template_PairOfBrackets);
				// From here the two sides need not match: this one opens with lbrack and closes
				// with rpar. Buttons 13 to 15 use two brackets facing the same way or a reversed
				// pair, for example rbrack followed by lbrack.
				TB_Brackets_Button_9.Tag  = new CButtonTag("lbrack", "rpar",   enum_ToolbarAction.Template_PairOfBrackets);
				TB_Brackets_Button_10.Tag = new CButtonTag("lpar",   "rbrack", enum_ToolbarAction.Template_PairOfBrackets);
				TB_Brackets_Button_11.Tag = new CButtonTag("verbar", "rangle", enum_ToolbarAction.Template_PairOfBrackets);
				TB_Brackets_Button_12.Tag = new CButtonTag("langle", "verbar", enum_ToolbarAction.Template_PairOfBrackets);
				TB_Brackets_Button_13.Tag = new CButtonTag("lbrack", "lbrack", enum_ToolbarAction.Template_PairOfBrackets);
				TB_Brackets_Button_14.Tag = new CButtonTag("rbrack", "rbrack", enum_ToolbarAction.Template_PairOfBrackets);
				TB_Brackets_Button_15.Tag = new CButtonTag("rbrack", "lbrack", enum_ToolbarAction.Template_PairOfBrackets);

				// File
				TB_File_Button1.Tag = new CButtonTag(enum_ToolbarAction.File_New);
				// The File toolbar uses the action-only constructor; buttons 4 to 8 sit on this
				// toolbar but carry Edit_ actions.
				TB_File_Button2.Tag = new CButtonTag(enum_ToolbarAction.File_Open);
				TB_File_Button3.Tag = new CButtonTag(enum_ToolbarAction.File_Save);
				TB_File_Button4.Tag = new CButtonTag(enum_ToolbarAction.Edit_Cut);
				TB_File_Button5.Tag = new CButtonTag(enum_ToolbarAction.Edit_Copy);
				TB_File_Button6.Tag = new CButtonTag(enum_ToolbarAction.Edit_Paste);
				TB_File_Button7.Tag = new CButtonTag(enum_ToolbarAction.Edit_Undo);
				TB_File_Button8.Tag = new CButtonTag(enum_ToolbarAction.Edit_Redo);

				// Arrows
				TB_StretchyArrows_Button1.Tag  = new CButtonTag("xrarr", enum_ToolbarAction.Template_Stretchy_Base_OverScript);
				// Seven base arrow names each get three buttons in a fixed cycle: over, under,
				// then under-and-over. Button 3k+1 is the overscript form of base k, 3k+2 the
				// underscript and 3k+3 both; for example, Button8 is xharr (k=2) with
				// Template_Stretchy_Base_UnderScript.
				TB_StretchyArrows_Button2.Tag  = new CButtonTag("xrarr", enum_ToolbarAction.Template_Stretchy_Base_UnderScript);
				TB_StretchyArrows_Button3.Tag  = new CButtonTag("xrarr", enum_ToolbarAction.Template_Stretchy_Base_UnderOverScript);
				TB_StretchyArrows_Button4.Tag  = new CButtonTag("xlarr", enum_ToolbarAction.Template_Stretchy_Base_OverScript);
				TB_StretchyArrows_Button5.Tag  = new CButtonTag("xlarr", enum_ToolbarAction.Template_Stretchy_Base_UnderScript);
				TB_StretchyArrows_Button6.Tag  = new CButtonTag("xlarr", enum_ToolbarAction.Template_Stretchy_Base_UnderOverScript);
				TB_StretchyArrows_Button7.Tag  = new CButtonTag("xharr", enum_ToolbarAction.Template_Stretchy_Base_OverScript);
				TB_StretchyArrows_Button8.Tag  = new CButtonTag("xharr", enum_ToolbarAction.Template_Stretchy_Base_UnderScript);
				TB_StretchyArrows_Button9.Tag  = new CButtonTag("xharr", enum_ToolbarAction.Template_Stretchy_Base_UnderOverScript);
				TB_StretchyArrows_Button10.Tag = new CButtonTag("rlarr", enum_ToolbarAction.Template_Stretchy_Base_OverScript);
				TB_StretchyArrows_Button11.Tag = new CButtonTag("rlarr", enum_ToolbarAction.Template_Stretchy_Base_UnderScript);
				TB_StretchyArrows_Button12.Tag = new CButtonTag("rlarr", enum_ToolbarAction.Template_Stretchy_Base_UnderOverScript);
				TB_StretchyArrows_Button13.Tag = new CButtonTag("lrarr", enum_ToolbarAction.Template_Stretchy_Base_OverScript);
				TB_StretchyArrows_Button14.Tag = new CButtonTag("lrarr", enum_ToolbarAction.Template_Stretchy_Base_UnderScript);
				TB_StretchyArrows_Button15.Tag = new CButtonTag("lrarr", enum_ToolbarAction.Template_Stretchy_Base_UnderOverScript);
				TB_StretchyArrows_Button16.Tag = new CButtonTag("rlhar", enum_ToolbarAction.Template_Stretchy_Base_OverScript);
				TB_StretchyArrows_Button17.Tag = new CButtonTag("rlhar", enum_ToolbarAction.Template_Stretchy_Base_UnderScript);
				TB_StretchyArrows_Button18.Tag = new CButtonTag("rlhar", enum_ToolbarAction.Template_Stretchy_Base_UnderOverScript);
				TB_StretchyArrows_Button19.Tag = new CButtonTag("lrhar", enum_ToolbarAction.Template_Stretchy_Base_OverScript);
				TB_StretchyArrows_Button20.Tag = new CButtonTag("lrhar", enum_ToolbarAction.Template_Stretchy_Base_UnderScript);
				TB_StretchyArrows_Button21.Tag = new CButtonTag("lrhar", enum_ToolbarAction.Template_Stretchy_Base_UnderOverScript);

				// Big Symbols (Summations)
				TB_Summations_Button1.Tag  = new CButtonTag("sum",    enum_ToolbarAction.BigSymbol);
				// Five big symbols each get five buttons in the order plain, under limits,
				// under-over limits, sub limits, sub-sup limits. Button 5k+m uses symbol k
				// (counted from 0) and variant m (counted from 1); for example, Button12 is coprod
				// (k=2, m=2) with BigSymbol_UnderScript_Limits.
				TB_Summations_Button2.Tag  = new CButtonTag("sum",    enum_ToolbarAction.BigSymbol_UnderScript_Limits);
				TB_Summations_Button3.Tag  = new CButtonTag("sum",    enum_ToolbarAction.BigSymbol_UnderOverScript_Limits);
				TB_Summations_Button4.Tag  = new CButtonTag("sum",    enum_ToolbarAction.BigSymbol_SubScript_Limits);
				TB_Summations_Button5.Tag  = new CButtonTag("sum",    enum_ToolbarAction.BigSymbol_SubSupScript_Limits);
				TB_Summations_Button6.Tag  = new CButtonTag("prod",   enum_ToolbarAction.BigSymbol);
				TB_Summations_Button7.Tag  = new CButtonTag("prod",   enum_ToolbarAction.BigSymbol_UnderScript_Limits);
				TB_Summations_Button8.Tag  = new CButtonTag("prod",   enum_ToolbarAction.BigSymbol_UnderOverScript_Limits);
				TB_Summations_Button9.Tag  = new CButtonTag("prod",   enum_ToolbarAction.BigSymbol_SubScript_Limits);
				TB_Summations_Button10.Tag = new CButtonTag("prod",   enum_ToolbarAction.BigSymbol_SubSupScript_Limits);
				TB_Summations_Button11.Tag = new CButtonTag("coprod", enum_ToolbarAction.BigSymbol);
				TB_Summations_Button12.Tag = new CButtonTag("coprod", enum_ToolbarAction.BigSymbol_UnderScript_Limits);
				TB_Summations_Button13.Tag = new CButtonTag("coprod", enum_ToolbarAction.BigSymbol_UnderOverScript_Limits);
				TB_Summations_Button14.Tag = new CButtonTag("coprod", enum_ToolbarAction.BigSymbol_SubScript_Limits);
				TB_Summations_Button15.Tag = new CButtonTag("coprod", enum_ToolbarAction.BigSymbol_SubSupScript_Limits);
				TB_Summations_Button16.Tag = new CButtonTag("bigcap", enum_ToolbarAction.BigSymbol);
				TB_Summations_Button17.Tag = new CButtonTag("bigcap", enum_ToolbarAction.BigSymbol_UnderScript_Limits);
				TB_Summations_Button18.Tag = new CButtonTag("bigcap", enum_ToolbarAction.BigSymbol_UnderOverScript_Limits);
				TB_Summations_Button19.Tag = new CButtonTag("bigcap", enum_ToolbarAction.BigSymbol_SubScript_Limits);
				TB_Summations_Button20.Tag = new CButtonTag("bigcap", enum_ToolbarAction.BigSymbol_SubSupScript_Limits);
				TB_Summations_Button21.Tag = new CButtonTag("bigcup", enum_ToolbarAction.BigSymbol);
				TB_Summations_Button22.Tag = new CButtonTag("bigcup", enum_ToolbarAction.BigSymbol_UnderScript_Limits);
				TB_Summations_Button23.Tag = new CButtonTag("bigcup", enum_ToolbarAction.BigSymbol_UnderOverScript_Limits);
				TB_Summations_Button24.Tag = new CButtonTag("bigcup", enum_ToolbarAction.BigSymbol_SubScript_Limits);
				TB_Summations_Button25.Tag = new CButtonTag("bigcup", enum_ToolbarAction.BigSymbol_SubSupScript_Limits);

				// Vectors
				TB_Vectors_Button1.Tag  = new CButtonTag("rarr",       enum_ToolbarAction.Template_Stretchy_OverScript);
				// Buttons 1 to 12 use Template_Stretchy_OverScript, each with the entity named in
				// its tag placed over the base.
				TB_Vectors_Button2.Tag  = new CButtonTag("rharu",      enum_ToolbarAction.Template_Stretchy_OverScript);
				TB_Vectors_Button3.Tag  = new CButtonTag("larr",       enum_ToolbarAction.Template_Stretchy_OverScript);
				TB_Vectors_Button4.Tag  = new CButtonTag("harr",       enum_ToolbarAction.Template_Stretchy_OverScript);
				TB_Vectors_Button5.Tag  = new CButtonTag("macr",       enum_ToolbarAction.Template_Stretchy_OverScript);
				TB_Vectors_Button6.Tag  = new CButtonTag("tilde",      enum_ToolbarAction.Template_Stretchy_OverScript);
				TB_Vectors_Button7.Tag  = new CButtonTag("Hat",        enum_ToolbarAction.Template_Stretchy_OverScript);
				TB_Vectors_Button8.Tag  = new CButtonTag("OverBrace",  enum_ToolbarAction.Template_Stretchy_OverScript);
				TB_Vectors_Button9.Tag  = new CButtonTag("dot",        enum_ToolbarAction.Template_Stretchy_OverScript);
				TB_Vectors_Button10.Tag = new CButtonTag("Dot",        enum_ToolbarAction.Template_Stretchy_OverScript);
				TB_Vectors_Button11.Tag = new CButtonTag("TripleDot",  enum_ToolbarAction.Template_Stretchy_OverScript);
				TB_Vectors_Button12.Tag = new CButtonTag("DotDot",     enum_ToolbarAction.Template_Stretchy_OverScript);
				// Buttons 13 to 16 use Template_SupScript_Prime instead; prime and Prime are
				// different names, so the case of the first letter matters.
				TB_Vectors_Button13.Tag = new CButtonTag("prime",      enum_ToolbarAction.Template_SupScript_Prime);
				TB_Vectors_Button14.Tag = new CButtonTag("Prime",      enum_ToolbarAction.Template_SupScript_Prime);
				TB_Vectors_Button15.Tag = new CButtonTag("tprime",     enum_ToolbarAction.Template_SupScript_Prime);
				TB_Vectors_Button16.Tag = new CButtonTag("qprime",     enum_ToolbarAction.Template_SupScript_Prime);

				// Buttons 17 to 22 use Template_Stretchy_UnderScript; rharu, rarr, larr and harr
				// appear again here after being used with the overscript action above.
				TB_Vectors_Button17.Tag = new CButtonTag("rharu",      enum_ToolbarAction.Template_Stretchy_UnderScript);
				TB_Vectors_Button18.Tag = new CButtonTag("rarr",       enum_ToolbarAction.Template_Stretchy_UnderScript);
				TB_Vectors_Button19.Tag = new CButtonTag("larr",       enum_ToolbarAction.Template_Stretchy_UnderScript);
				TB_Vectors_Button20.Tag = new CButtonTag("harr",       enum_ToolbarAction.Template_Stretchy_UnderScript);
				TB_Vectors_Button21.Tag = new CButtonTag("UnderBrace", enum_ToolbarAction.Template_Stretchy_UnderScript);
				TB_Vectors_Button22.Tag = new CButtonTag("UnderBar",   enum_ToolbarAction.Template_Stretchy_UnderScript);

				// Integrals
				TB_Integrals_Button1.Tag  = new CButtonTag("int",      enum_ToolbarAction.BigSymbol);
				// Only the plain int sign gets all five big-symbol variants, matching the
				// summation pattern.
				TB_Integrals_Button2.Tag  = new CButtonTag("int",      enum_ToolbarAction.BigSymbol_UnderScript_Limits);
				TB_Integrals_Button3.Tag  = new CButtonTag("int",      enum_ToolbarAction.BigSymbol_UnderOverScript_Limits);
				TB_Integrals_Button4.Tag  = new CButtonTag("int",      enum_ToolbarAction.BigSymbol_SubScript_Limits);
				TB_Integrals_Button5.Tag  = new CButtonTag("int",      enum_ToolbarAction.BigSymbol_SubSupScript_Limits);

				// Every other integral sign gets three buttons (plain, under limits and sub
				// limits) with no under-over or sub-sup form. Sign n, counted from 0 at Int, uses
				// Buttons 6+3n to 8+3n, so awconint (n=6) ends at Button26.
				TB_Integrals_Button6.Tag  = new CButtonTag("Int",      enum_ToolbarAction.BigSymbol);
				TB_Integrals_Button7.Tag  = new CButtonTag("Int",      enum_ToolbarAction.BigSymbol_UnderScript_Limits);
				TB_Integrals_Button8.Tag  = new CButtonTag("Int",      enum_ToolbarAction.BigSymbol_SubScript_Limits);

				// tint follows the three-button pattern: Button9 plain, Button10 under limits,
				// Button11 sub limits.
				TB_Integrals_Button9.Tag  = new CButtonTag("tint",     enum_ToolbarAction.BigSymbol);
				TB_Integrals_Button10.Tag = new CButtonTag("tint",     enum_ToolbarAction.BigSymbol_UnderScript_Limits);
				TB_Integrals_Button11.Tag = new CButtonTag("tint",     enum_ToolbarAction.BigSymbol_SubScript_Limits);

				TB_Integrals_Button12.Tag = new CButtonTag("conint",   enum_ToolbarAction.BigSymbol);
				TB_Integrals_Button13.Tag = new CButtonTag("conint",   enum_ToolbarAction.BigSymbol_UnderScript_Limits);
				TB_Integrals_Button14.Tag = new CButtonTag("conint",   enum_ToolbarAction.BigSymbol_SubScript_Limits);

				TB_Integrals_Button15.Tag = new CButtonTag("Conint",   enum_ToolbarAction.BigSymbol);
				TB_Integrals_Button16.Tag = new CButtonTag("Conint",   enum_ToolbarAction.BigSymbol_UnderScript_Limits);
				TB_Integrals_Button17.Tag = new CButtonTag("Conint",   enum_ToolbarAction.BigSymbol_SubScript_Limits);

				TB_Integrals_Button18.Tag = new CButtonTag("Cconint",  enum_ToolbarAction.BigSymbol);
				TB_Integrals_Button19.Tag = new CButtonTag("Cconint",  enum_ToolbarAction.BigSymbol_UnderScript_Limits);
				TB_Integrals_Button20.Tag = new CButtonTag("Cconint",  enum_ToolbarAction.BigSymbol_SubScript_Limits);

				TB_Integrals_Button21.Tag = new CButtonTag("cwconint", enum_ToolbarAction.BigSymbol);
				TB_Integrals_Button22.Tag = new CButtonTag("cwconint", enum_ToolbarAction.BigSymbol_UnderScript_Limits);
				TB_Integrals_Button23.Tag = new CButtonTag("cwconint", enum_ToolbarAction.BigSymbol_SubScript_Limits);

				TB_Integrals_Button24.Tag = new CButtonTag("awconint", enum_ToolbarAction.BigSymbol);
				TB_Integrals_Button25.Tag = new CButtonTag("awconint", enum_ToolbarAction.BigSymbol_UnderScript_Limits);
				TB_Integrals_Button26.Tag = new CButtonTag("awconint", enum_ToolbarAction.BigSymbol_SubScript_Limits);

				// Greek Lower Case Letters
				TB_GreekLower.Buttons[0].Tag  = new CButtonTag("alpha",  enum_ToolbarAction.Symbol_Identifier);
				// Lower-case Greek tags are set by position in TB_GreekLower.Buttons with
				// Symbol_Identifier, whereas the upper-case letters below use named fields and
				// Symbol_Identifier_Normal.
				TB_GreekLower.Buttons[1].Tag  = new CButtonTag("beta",   enum_ToolbarAction.Symbol_Identifier);
				TB_GreekLower.Buttons[2].Tag  = new CButtonTag("chi",    enum_ToolbarAction.Symbol_Identifier);
				TB_GreekLower.Buttons[3].Tag  = new CButtonTag("delta",  enum_ToolbarAction.Symbol_Identifier);
				TB_GreekLower.Buttons[4].Tag  = new CButtonTag("epsi",   enum_ToolbarAction.Symbol_Identifier);
				TB_GreekLower.Buttons[5].Tag  = new CButtonTag("epsiv",  enum_ToolbarAction.Symbol_Identifier);
				TB_GreekLower.Buttons[6].Tag  = new CButtonTag("phi",    enum_ToolbarAction.Symbol_Identifier);
				TB_GreekLower.Buttons[7].Tag  = new CButtonTag("gamma",  enum_ToolbarAction.Symbol_Identifier);
				TB_GreekLower.Buttons[8].Tag  = new CButtonTag("eta",    enum_ToolbarAction.Symbol_Identifier);
				TB_GreekLower.Buttons[9].Tag  = new CButtonTag("iota",   enum_ToolbarAction.Symbol_Identifier);
				TB_GreekLower.Buttons[10].Tag = new CButtonTag("phiv",   enum_ToolbarAction.Symbol_Identifier);
				TB_GreekLower.Buttons[11].Tag = new CButtonTag("kappa",  enum_ToolbarAction.Symbol_Identifier);
				TB_GreekLower.Buttons[12].Tag = new CButtonTag("lambda", enum_ToolbarAction.Symbol_Identifier);
				TB_GreekLower.Buttons[13].Tag = new CButtonTag("mu",     enum_ToolbarAction.Symbol_Identifier);
				TB_GreekLower.Buttons[14].Tag = new CButtonTag("nu",     enum_ToolbarAction.Symbol_Identifier);
				TB_GreekLower.Buttons[15].Tag = new CButtonTag("pi",     enum_ToolbarAction.Symbol_Identifier);
				TB_GreekLower.Buttons[16].Tag = new CButtonTag("theta",  enum_ToolbarAction.Symbol_Identifier);
				TB_GreekLower.Buttons[17].Tag = new CButtonTag("rho",    enum_ToolbarAction.Symbol_Identifier);
				TB_GreekLower.Buttons[18].Tag = new CButtonTag("sigma",  enum_ToolbarAction.Symbol_Identifier);
				TB_GreekLower.Buttons[19].Tag = new CButtonTag("tau",    enum_ToolbarAction.Symbol_Identifier);
				TB_GreekLower.Buttons[20].Tag = new CButtonTag("upsi",   enum_ToolbarAction.Symbol_Identifier);
				TB_GreekLower.Buttons[21].Tag = new CButtonTag("piv",    enum_ToolbarAction.Symbol_Identifier);
				TB_GreekLower.Buttons[22].Tag = new CButtonTag("omega",  enum_ToolbarAction.Symbol_Identifier);
				TB_GreekLower.Buttons[23].Tag = new CButtonTag("xi",     enum_ToolbarAction.Symbol_Identifier);
				TB_GreekLower.Buttons[24].Tag = new CButtonTag("psi",    enum_ToolbarAction.Symbol_Identifier);
				TB_GreekLower.Buttons[25].Tag = new CButtonTag("zeta",   enum_ToolbarAction.Symbol_Identifier);

				// Greek Upper Case Letters
				TB_GreekUpper_Button1.Tag  = new CButtonTag("Delta",  enum_ToolbarAction.Symbol_Identifier_Normal);
				// Eleven upper-case letters, Button1 to Button11, all with
				// Symbol_Identifier_Normal.
				TB_GreekUpper_Button2.Tag  = new CButtonTag("Phi",    enum_ToolbarAction.Symbol_Identifier_Normal);
				TB_GreekUpper_Button3.Tag  = new CButtonTag("Gamma",  enum_ToolbarAction.Symbol_Identifier_Normal);
				TB_GreekUpper_Button4.Tag  = new CButtonTag("Lambda", enum_ToolbarAction.Symbol_Identifier_Normal);
				TB_GreekUpper_Button5.Tag  = new CButtonTag("Pi",     enum_ToolbarAction.Symbol_Identifier_Normal);
				TB_GreekUpper_Button6.Tag  = new CButtonTag("Theta",  enum_ToolbarAction.Symbol_Identifier_Normal);
				TB_GreekUpper_Button7.Tag  = new CButtonTag("Sigma",  enum_ToolbarAction.Symbol_Identifier_Normal);
				TB_GreekUpper_Button8.Tag  = new CButtonTag("Upsi",   enum_ToolbarAction.Symbol_Identifier_Normal);
				TB_GreekUpper_Button9.Tag  = new CButtonTag("Omega",  enum_ToolbarAction.Symbol_Identifier_Normal);
				TB_GreekUpper_Button10.Tag = new CButtonTag("Xi",     enum_ToolbarAction.Symbol_Identifier_Normal);
				TB_GreekUpper_Button11.Tag = new CButtonTag("Psi",    enum_ToolbarAction.Symbol_Identifier_Normal);

				// Operators
				TB_Operators.Buttons[0].Tag  = new CButtonTag("equals");
				// Operator tags use the name-only constructor, so no enum_ToolbarAction is passed
				// here; the positions match the operator tooltips set at the start.
				TB_Operators.Buttons[1].Tag  = new CButtonTag("eDot");
				TB_Operators.Buttons[2].Tag  = new CButtonTag("esdot");
				TB_Operators.Buttons[3].Tag  = new CButtonTag("triangleq");
				TB_Operators.Buttons[4].Tag  = new CButtonTag("wedgeq");
				TB_Operators.Buttons[5].Tag  = new CButtonTag("Assign");
				TB_Operators.Buttons[6].Tag  = new CButtonTag("ecolon");
				TB_Operators.Buttons[7].Tag  = new CButtonTag("equiv");
				TB_Operators.Buttons[8].Tag  = new CButtonTag("asymp");
				TB_Operators.Buttons[9].Tag  = new CButtonTag("sim");
				TB_Operators.Buttons[10].Tag = new CButtonTag("approx");
				TB_Operators.Buttons[11].Tag = new CButtonTag("sime");
				TB_Operators.Buttons[12].Tag = new CButtonTag("TildeFullEqual");
				// plus here, minus and times further down are the names behind the bare +, - and *
				// tooltips.
				TB_Operators.Buttons[13].Tag = new CButtonTag("plus");
				TB_Operators.Buttons[14].Tag = new CButtonTag("pm");
				TB_Operators.Buttons[15].Tag = new CButtonTag("dotplus");
				TB_Operators.Buttons[16].Tag = new CButtonTag("plusdu");
				TB_Operators.Buttons[17].Tag = new CButtonTag("minus");
				TB_Operators.Buttons[18].Tag = new CButtonTag("mp");
				TB_Operators.Buttons[19].Tag = new CButtonTag("dotminus");
				TB_Operators.Buttons[20].Tag = new CButtonTag("minusdu");
				TB_Operators.Buttons[21].Tag = new CButtonTag("middot");
				TB_Operators.Buttons[22].Tag = new CButtonTag("times");
				TB_Operators.Buttons[23].Tag = new CButtonTag("InvisibleTimes");
				TB_Operators.Buttons[24].Tag = new CButtonTag("lowast");
				TB_Operators.Buttons[25].Tag = new CButtonTag("divide");
				TB_Operators.Buttons[26].Tag = new CButtonTag("sol");
				TB_Operators.Buttons[27].Tag = new CButtonTag("oplus");
				TB_Operators.Buttons[28].Tag = new CButtonTag("otimes");
				TB_Operators.Buttons[29].Tag = new CButtonTag("ominus");
				TB_Operators.Buttons[30].Tag = new CButtonTag("odiv");
				TB_Operators.Buttons[31].Tag = new CButtonTag("odot");
				TB_Operators.Buttons[32].Tag = new CButtonTag("osol");
				TB_Operators.Buttons[33].Tag = new CButtonTag("oast");
				TB_Operators.Buttons[34].Tag = new CButtonTag("odot");
				TB_Operators.Buttons[35].Tag = new CButtonTag("omid");

				// MiscellaneousSymbols
				TB_MiscellaneousSymbols.Buttons[0].Tag  = new CButtonTag("forall");
				// Miscellaneous symbol tags are set by position and name only, except position 7.
				TB_MiscellaneousSymbols.Buttons[1].Tag  = new CButtonTag("exist");
				TB_MiscellaneousSymbols.Buttons[2].Tag  = new CButtonTag("therefore");
				TB_MiscellaneousSymbols.Buttons[3].Tag  = new CButtonTag("becaus");
				TB_MiscellaneousSymbols.Buttons[4].Tag  = new CButtonTag("part");
				TB_MiscellaneousSymbols.Buttons[5].Tag  = new CButtonTag("Del");
				TB_MiscellaneousSymbols.Buttons[6].Tag  = new CButtonTag("ell");
				// The only entry in this list given an explicit action; every other miscellaneous
				// symbol uses the name-only constructor.
				TB_MiscellaneousSymbols.Buttons[7].Tag  = new CButtonTag("plankv", enum_ToolbarAction.Symbol_Identifier_Normal);
				TB_MiscellaneousSymbols.Buttons[8].Tag  = new CButtonTag("percnt");
				TB_MiscellaneousSymbols.Buttons[9].Tag  = new CButtonTag("Element");
				TB_MiscellaneousSymbols.Buttons[10].Tag = new CButtonTag("NotElement");
				TB_MiscellaneousSymbols.Buttons[11].Tag = new CButtonTag("emptyv");
				TB_MiscellaneousSymbols.Buttons[12].Tag = new CButtonTag("prop");
				TB_MiscellaneousSymbols.Buttons[13].Tag = new CButtonTag("infin");
				TB_MiscellaneousSymbols.Buttons[14].Tag = new CButtonTag("cap");
				TB_MiscellaneousSymbols.Buttons[15].Tag = new CButtonTag("cup");
				TB_MiscellaneousSymbols.Buttons[16].Tag = new CButtonTag("sub");
				TB_MiscellaneousSymbols.Buttons[17].Tag = new CButtonTag("sup");
				TB_MiscellaneousSymbols.Buttons[18].Tag = new CButtonTag("sube");
				TB_MiscellaneousSymbols.Buttons[19].Tag = new CButtonTag("supe");
				TB_MiscellaneousSymbols.Buttons[20].Tag = new CButtonTag("NotSubset");
				TB_MiscellaneousSymbols.Buttons[21].Tag = new CButtonTag("and");
				TB_MiscellaneousSymbols.Buttons[22].Tag = new CButtonTag("or");
				TB_MiscellaneousSymbols.Buttons[23].Tag = new CButtonTag("not");
				TB_MiscellaneousSymbols.Buttons[24].Tag = new CButtonTag("ang");
				TB_MiscellaneousSymbols.Buttons[25].Tag = new CButtonTag("angmsd");
				TB_MiscellaneousSymbols.Buttons[26].Tag = new CButtonTag("angsph");
				TB_MiscellaneousSymbols.Buttons[27].Tag = new CButtonTag("parallel");
				TB_MiscellaneousSymbols.Buttons[28].Tag = new CButtonTag("bottom");
				TB_MiscellaneousSymbols.Buttons[29].Tag = new CButtonTag("hellip");
				TB_MiscellaneousSymbols.Buttons[30].Tag = new CButtonTag("ctdot");
				TB_MiscellaneousSymbols.Buttons[31].Tag = new CButtonTag("vellip");
				TB_MiscellaneousSymbols.Buttons[32].Tag = new CButtonTag("utdot");
				TB_MiscellaneousSymbols.Buttons[33].Tag = new CButtonTag("dtdot");
				TB_MiscellaneousSymbols.Buttons[34].Tag = new CButtonTag("RightTee");
				TB_MiscellaneousSymbols.Buttons[35].Tag = new CButtonTag("DoubleRightTee");

				// Relations
				TB_Relations.Buttons[0].Tag  = new CButtonTag("lt");
				// Relation tags are set by position with the name-only constructor; lt at 0 and gt
				// at 9 are behind the bare < and > tooltips.
				TB_Relations.Buttons[1].Tag  = new CButtonTag("le");
				TB_Relations.Buttons[2].Tag  = new CButtonTag("lE");
				TB_Relations.Buttons[3].Tag  = new CButtonTag("lessapprox");
				TB_Relations.Buttons[4].Tag  = new CButtonTag("ll");
				TB_Relations.Buttons[5].Tag  = new CButtonTag("Ll");
				TB_Relations.Buttons[6].Tag  = new CButtonTag("pr");
				TB_Relations.Buttons[7].Tag  = new CButtonTag("prap");
				TB_Relations.Buttons[8].Tag  = new CButtonTag("prcue");
				TB_Relations.Buttons[9].Tag  = new CButtonTag("gt");
				TB_Relations.Buttons[10].Tag = new CButtonTag("ge");
				TB_Relations.Buttons[11].Tag = new CButtonTag("gE");
				TB_Relations.Buttons[12].Tag = new CButtonTag("GreaterTilde");
				TB_Relations.Buttons[13].Tag = new CButtonTag("gg");
				TB_Relations.Buttons[14].Tag = new CButtonTag("ggg");
				TB_Relations.Buttons[15].Tag = new CButtonTag("succ");
				TB_Relations.Buttons[16].Tag = new CButtonTag("succapprox");
				TB_Relations.Buttons[17].Tag = new CButtonTag("succcurlyeq");

				// NegatedRelations
				TB_NegatedRelations.Buttons[0].Tag  = new CButtonTag("ne");
				// Negated relation tags, name only, at positions 0 to 34 in the same order as
				// their tooltips.
				TB_NegatedRelations.Buttons[1].Tag  = new CButtonTag("nequiv");
				TB_NegatedRelations.Buttons[2].Tag  = new CButtonTag("NotCupCap");
				TB_NegatedRelations.Buttons[3].Tag  = new CButtonTag("nsim");
				TB_NegatedRelations.Buttons[4].Tag  = new CButtonTag("napprox");
				TB_NegatedRelations.Buttons[5].Tag  = new CButtonTag("nsime");
				TB_NegatedRelations.Buttons[6].Tag  = new CButtonTag("NotTildeFullEqual");
				TB_NegatedRelations.Buttons[7].Tag  = new CButtonTag("nlt");
				TB_NegatedRelations.Buttons[8].Tag  = new CButtonTag("nlE");
				TB_NegatedRelations.Buttons[9].Tag  = new CButtonTag("nlsim");
				TB_NegatedRelations.Buttons[10].Tag = new CButtonTag("ngt");
				TB_NegatedRelations.Buttons[11].Tag = new CButtonTag("ngE");
				TB_NegatedRelations.Buttons[12].Tag = new CButtonTag("ngsim");
				TB_NegatedRelations.Buttons[13].Tag = new CButtonTag("NotGreaterLess");
				TB_NegatedRelations.Buttons[14].Tag = new CButtonTag("NotLessGreater");
				TB_NegatedRelations.Buttons[15].Tag = new CButtonTag("npr");
				TB_NegatedRelations.Buttons[16].Tag = new CButtonTag("precnsim");
				TB_NegatedRelations.Buttons[17].Tag = new CButtonTag("nprcue");
				TB_NegatedRelations.Buttons[18].Tag = new CButtonTag("precneqq");
				TB_NegatedRelations.Buttons[19].Tag = new CButtonTag("nsc");
				TB_NegatedRelations.Buttons[20].Tag = new CButtonTag("succnapprox");
				TB_NegatedRelations.Buttons[21].Tag = new CButtonTag("nsccue");
				TB_NegatedRelations.Buttons[22].Tag = new CButtonTag("succneqq");
				TB_NegatedRelations.Buttons[23].Tag = new CButtonTag("NotSubset");
				TB_NegatedRelations.Buttons[24].Tag = new CButtonTag("NotSubsetEqual");
				TB_NegatedRelations.Buttons[25].Tag = new CButtonTag("NotSuperset");
				TB_NegatedRelations.Buttons[26].Tag = new CButtonTag("NotSupersetEqual");
				TB_NegatedRelations.Buttons[27].Tag = new CButtonTag("NotLeftTriangle");
				TB_NegatedRelations.Buttons[28].Tag = new CButtonTag("NotLeftTriangleEqual");
				TB_NegatedRelations.Buttons[29].Tag = new CButtonTag("NotRightTriangle");
				TB_NegatedRelations.Buttons[30].Tag = new CButtonTag("NotRightTriangleEqual");
				TB_NegatedRelations.Buttons[31].Tag = new CButtonTag("NotVerticalBar");
				TB_NegatedRelations.Buttons[32].Tag = new CButtonTag("NotDoubleVerticalBar");
				TB_NegatedRelations.Buttons[33].Tag = new CButtonTag("NotExists");
				TB_NegatedRelations.Buttons[34].Tag = new CButtonTag("NotElement");

				// Arrows
				TB_Arrows.Buttons[0].Tag  = new CButtonTag("rarr");
				// Arrow tags, name only, positions 0 to 38; several of these names, such as rarr,
				// larr, harr and rharu, also appear with template actions on the Vectors toolbar.
				TB_Arrows.Buttons[1].Tag  = new CButtonTag("nrarr");
				TB_Arrows.Buttons[2].Tag  = new CButtonTag("larr");
				TB_Arrows.Buttons[3].Tag  = new CButtonTag("nlarr");
				TB_Arrows.Buttons[4].Tag  = new CButtonTag("harr");
				TB_Arrows.Buttons[5].Tag  = new CButtonTag("uparrow");
				TB_Arrows.Buttons[6].Tag  = new CButtonTag("darr");
				TB_Arrows.Buttons[7].Tag  = new CButtonTag("updownarrow");
				TB_Arrows.Buttons[8].Tag  = new CButtonTag("nearr");
				TB_Arrows.Buttons[9].Tag  = new CButtonTag("swarr");
				TB_Arrows.Buttons[10].Tag = new CButtonTag("searr");
				TB_Arrows.Buttons[11].Tag = new CButtonTag("nwarr");
				TB_Arrows.Buttons[12].Tag = new CButtonTag("rrarr");
				TB_Arrows.Buttons[13].Tag = new CButtonTag("llarr");
				TB_Arrows.Buttons[14].Tag = new CButtonTag("uuarr");
				TB_Arrows.Buttons[15].Tag = new CButtonTag("ddarr");
				TB_Arrows.Buttons[16].Tag = new CButtonTag("rlarr");
				TB_Arrows.Buttons[17].Tag = new CButtonTag("lrarr");
				TB_Arrows.Buttons[18].Tag = new CButtonTag("udarr");
				TB_Arrows.Buttons[19].Tag = new CButtonTag("duarr");
				TB_Arrows.Buttons[20].Tag = new CButtonTag("rArr");
				TB_Arrows.Buttons[21].Tag = new CButtonTag("nrArr");
				TB_Arrows.Buttons[22].Tag = new CButtonTag("lArr");
				TB_Arrows.Buttons[23].Tag = new CButtonTag("nlArr");
				TB_Arrows.Buttons[24].Tag = new CButtonTag("hArr");
				TB_Arrows.Buttons[25].Tag = new CButtonTag("nhArr");
				TB_Arrows.Buttons[26].Tag = new CButtonTag("uArr");
				TB_Arrows.Buttons[27].Tag = new CButtonTag("dArr");
				TB_Arrows.Buttons[28].Tag = new CButtonTag("Updownarrow");
				TB_Arrows.Buttons[29].Tag = new CButtonTag("rharu");
				TB_Arrows.Buttons[30].Tag = new CButtonTag("rhard");
				TB_Arrows.Buttons[31].Tag = new CButtonTag("LeftVector");
				TB_Arrows.Buttons[32].Tag = new CButtonTag("lhard");
				TB_Arrows.Buttons[33].Tag = new CButtonTag("uharl");
				TB_Arrows.Buttons[34].Tag = new CButtonTag("uharr");
				TB_Arrows.Buttons[35].Tag = new CButtonTag("dharl");
				TB_Arrows.Buttons[36].Tag = new CButtonTag("dharr");
				TB_Arrows.Buttons[37].Tag = new CButtonTag("crarr");
				TB_Arrows.Buttons[38].Tag = new CButtonTag("map");

				// Double_Struck
				TB_DoubleStruck.Buttons[0].Tag = new CButtonTag("Aopf", enum_ToolbarAction.Symbol_Identifier_Normal);                   
				// Double-struck letters use Symbol_Identifier_Normal, like upper-case Greek,
				// rather than the name-only constructor of the operator lists.
				TB_DoubleStruck.Buttons[1].Tag = new CButtonTag("Bopf", enum_ToolbarAction.Symbol_Identifier_Normal);                   
				TB_DoubleStruck.Buttons[2].Tag = new CButtonTag("Copf", enum_ToolbarAction.Symbol_Identifier_Normal);                   
				TB_DoubleStruck.Buttons[3].Tag = new CButtonTag("Dopf", enum_ToolbarAction.Symbol_Identifier_Normal);                   
				TB_DoubleStruck.Buttons[4].Tag = new CButtonTag("Eopf", enum_ToolbarAction.Symbol_Identifier_Normal);                   
				TB_DoubleStruck.Buttons[5].Tag = new CButtonTag("Fopf", enum_ToolbarAction.Symbol_Identifier_Normal);                   
				TB_DoubleStruck.Buttons[6].Tag = new CButtonTag("Gopf", enum_ToolbarAction.Symbol_Identifier_Normal);                   
				TB_DoubleStruck.Buttons[7].Tag = new CButtonTag("Hopf", enum_ToolbarAction.Symbol_Identifier_Normal);                   
				TB_DoubleStruck.Buttons[8].Tag = new CButtonTag("Iopf", enum_ToolbarAction.Symbol_Identifier_Normal);                   
				TB_DoubleStruck.Buttons[9].Tag = new CButtonTag("Jopf", enum_ToolbarAction.Symbol_Identifier_Normal);                   
				TB_DoubleStruck.Buttons[10].Tag = new CButtonTag("Kopf", enum_ToolbarAction.Symbol_Identifier_Normal);                  
				TB_DoubleStruck.Buttons[11].Tag = new CButtonTag("Lopf", enum_ToolbarAction.Symbol_Identifier_Normal);                  
				TB_DoubleStruck.Buttons[12].Tag = new CButtonTag("Mopf", enum_ToolbarAction.Symbol_Identifier_Normal);                  
				TB_DoubleStruck.Buttons[13].Tag = new CButtonTag("Nopf", enum_ToolbarAction.Symbol_Identifier_Normal);                  
				TB_DoubleStruck.Buttons[14].Tag = new CButtonTag("Oopf", enum_ToolbarAction.Symbol_Identifier_Normal);                  
				TB_DoubleStruck.Buttons[15].Tag = new CButtonTag("Popf", enum_ToolbarAction.Symbol_Identifier_Normal);                  
				TB_DoubleStruck.Buttons[16].Tag = new CButtonTag("Qopf", enum_ToolbarAction.Symbol_Identifier_Normal);                  
				TB_DoubleStruck.Buttons[17].Tag = new CButtonTag("Ropf", enum_ToolbarAction.Symbol_Identifier_Normal);                  
				TB_DoubleStruck.Buttons[18].Tag = new CButtonTag("Sopf", enum_ToolbarAction.Symbol_Identifier_Normal);                  
				TB_DoubleStruck.Buttons[19].Tag = new CButtonTag("Topf", enum_ToolbarAction.Symbol_Identifier_Normal);                  
				TB_DoubleStruck.Buttons[20].Tag = new CButtonTag("Uopf", enum_ToolbarAction.Symbol_Identifier_Normal);                  
				TB_DoubleStruck.Buttons[21].Tag = new CButtonTag("Vopf", enum_ToolbarAction.Symbol_Identifier_Normal);                  
				TB_DoubleStruck.Buttons[22].Tag = new CButtonTag("Wopf", enum_ToolbarAction.Symbol_Identifier_Normal);                  
				TB_DoubleStruck.Buttons[23].Tag = new CButtonTag("Xopf", enum_ToolbarAction.Symbol_Identifier_Normal);                  
				TB_DoubleStruck.Buttons[24].Tag = new CButtonTag("Yopf", enum_ToolbarAction.Symbol_Identifier_Normal);                  
				TB_DoubleStruck.Buttons[25].Tag = new CButtonTag("Zopf", enum_ToolbarAction.Symbol_Identifier_Normal);                  

				// Symbol dictionary and Operator dictionary
				TB_SymbolDictionary_Button1.Tag = new CButtonTag(enum_ToolbarAction.Dialog_InsertSymbol);
				// Both dictionary buttons carry action-only tags, one with Dialog_InsertSymbol and
				// one with Dialog_InsertOperator.
				TB_SymbolDictionary_Button2.Tag = new CButtonTag(enum_ToolbarAction.Dialog_InsertOperator);
				#endregion

				// Hidden at design time first. The visibility switch further down shows every
				// toolbar again for the complete, compact and web states, then hides this one
				// again for compact and web. It ends up hidden for those two states and for any
				// state the switch does not list.
				TB_DoubleStruck.DesignTimeVisible = false;

				// Subscribed inside the large try block, so an exception earlier in that block
				// leaves the size handler unattached.
				m_ToolbarControl.SizeChanged += new EventHandler(m_ToolbarControl_SizeChanged);
				
				// Walks every toolbar and every button on it, so buttons not tagged above also end
				// up with a CButtonTag.
				for (int i=0;i<m_ToolbarControl.ToolBars.Count;i++)
				{
					if (!IsDesignMode)
					{
						// ReturnFocus is wired only at run time; in design mode no toolbar sends
						// its ReturnFocus event to this control.
						m_ToolbarControl.ToolBars[i].ReturnFocus += new ReturnFocusEventHandler(MathMLControl_ReturnFocus);
					}
					for (int j=0;j < m_ToolbarControl.ToolBars[i].Buttons.Count;j++)
					{
						// Starting from null lets a failed cast and a missing Tag lead to the same
						// branch below.
						CButtonTag tag = null;

						try
						{
							// A Tag of another type throws InvalidCastException on this cast, and
							// the catch turns that into null; a null Tag casts to null without
							// throwing.
							tag = (CButtonTag)m_ToolbarControl.ToolBars[i].Buttons[j].Tag;
						}
						catch
						{
							tag = null;
						}
						// Tagged buttons keep their entity and action and only get their position,
						// for example the sim tag at TB_Operators.Buttons[9] gets Index 9.
						if (tag != null)
						{
							tag.Index = j;
						}
						else
						{
							// Untagged buttons, and any whose Tag was not a CButtonTag, get a new
							// tag built from their position, which replaces whatever Tag they had.
							m_ToolbarControl.ToolBars[i].Buttons[j].Tag = new CButtonTag(j);
						}
					}
				}

				#region DesignMode

				// Design mode and run time get different handler sets, and only one of the two
				// branches runs.
				if (IsDesignMode)
				{
					// Just the Parent should be set, not each single toolbar
					m_ToolbarControl.ParentDesignMode            = true;
					// In design mode, clicks and add/remove requests are routed to designer
					// handlers; the run-time ButtonClick below is never attached in this mode.
					m_ToolbarControl.ButtonClickDesignTime      += new ButtonClickDesignTimeEventHandler(m_ToolbarControl_ButtonClickDesignTime);
					m_ToolbarControl.AddRemoveButtonsDesignTime += new AddRemoveButtonsDesignTimeEventHandler(m_ToolbarControl_AddRemoveButtonsDesignTime);
					// The default configuration snapshot is taken here, after all tags and indices
					// are set but before Load_ToolbarConfig_From_Designer runs, so it records the
					// built-in layout rather than the loaded one.
					m_TBC_Default = _ToolbarConfig_Save(false);
					// Attached after the snapshot is saved and before the definition is loaded, so
					// any LayoutChanged raised by that load reaches this design-time handler.
					m_ToolbarControl.LayoutChanged += new LayoutChangedEventHandler(m_ToolbarControl_LayoutChanged);
				}
				else
				{
					// At run time, layout changes go to a separate handler, and MouseDown is
					// handled on the toolbar control itself.
					m_ToolbarControl.LayoutChanged += new LayoutChangedEventHandler(m_ToolbarControl_LayoutChanged_Runtime);
					m_ToolbarControl.MouseDown += new MouseEventHandler(m_ToolbarControl_MouseDown);
				}

				#region Load Toolbar-Definition-File
				try
				{
					// Loads the toolbar definition selected by m_ToolbarConfig; its own empty
					// catch means a failed load keeps the layout built above and still lets the
					// visibility step run.
					Load_ToolbarConfig_From_Designer(m_ToolbarConfig);
				}
				catch
				{
				}

				#endregion

				#endregion


				#region DesignMode-Visibility
				// Design-time visibility depends on m_ToolbarState: this switch shows every
				// toolbar for the three listed states, and the second switch then hides the ones a
				// state leaves out.
				switch (m_ToolbarState)
				{
					case enum_Toolbar.complete:
					case enum_Toolbar.compact:
					case enum_Toolbar.web:
						for (int i=0;i<m_ToolbarControl.ToolBars.Count;i++)
						{
							// Sets every toolbar visible at design time, which undoes the earlier
							// hiding of TB_DoubleStruck for the complete state.
							m_ToolbarControl.ToolBars[i].DesignTimeVisible = true;
						}
						break;
				}
				switch (m_ToolbarState)
				{
					// Compact hides the double-struck toolbar, both Greek toolbars and the
					// stretchy arrow toolbar.
					case enum_Toolbar.compact:
						TB_DoubleStruck.DesignTimeVisible     = false;
						TB_GreekUpper.DesignTimeVisible       = false;
						TB_GreekLower.DesignTimeVisible       = false;
						TB_StretchyArrows.DesignTimeVisible    = false;
						break;
					// Web hides the File toolbar and the double-struck toolbar.
					case enum_Toolbar.web:
						TB_File.DesignTimeVisible			 = false;
						TB_DoubleStruck.DesignTimeVisible    = false;
						break;
				}

				#endregion
			}
			catch
			{
			}

			// Updates resume here whether or not the block above completed, because its catch
			// swallows every exception.
			m_ToolbarControl.StopUpdate = false;


			// ButtonClick done here:
			try
			{
				// Click handlers and per-toolbar layout are set up after updates resume and
				// outside the large try block, so they run even when configuration failed part way
				// through.
				for (int i=0;i<m_ToolbarControl.ToolBars.Count;i++)
				{
					try
					{
						// ButtonClick is attached only at run time; in design mode, clicks go to
						// the ButtonClickDesignTime handler instead.
						if (!IsDesignMode)
						{
							m_ToolbarControl.ToolBars[i].ButtonClick += new ButtonClickEventHandler(CMathMLControl_Toolbar_ButtonClick);
						}
						// Only toolbars whose LayoutChanged flag is set are laid out again here,
						// each with false passed to DoLayout.
						if (m_ToolbarControl.ToolBars[i].LayoutChanged)
						{
							m_ToolbarControl.ToolBars[i].DoLayout(false);
						}
					}
					catch
					{
					}

					try
					{
						// The flag is cleared in its own try block, so it is reset even if
						// attaching the handler or DoLayout threw.
						m_ToolbarControl.ToolBars[i].LayoutChanged = false;
					}
					catch
					{
					}
				}
			}
			catch
			{
			}

			// We should make sure that the Toolbar(s) are layouted correctly
			// the LayoutChanged PropertyChanged in each Toolbar are ignored (they dont refer to disp-changes)
			try
			{
				// A final layout of the whole control runs whether or not any toolbar was flagged
				// above.
				m_ToolbarControl.DoLayout();
			}
			catch
			{
			}
		}

		#endregion
	}
	#endregion
}
