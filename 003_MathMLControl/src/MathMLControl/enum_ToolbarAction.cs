/*
 * Actions a toolbar button can trigger, from symbol and template insertion to dialogs, file, edit
 * and format commands.
 */
namespace MathMLControl
{
    public enum enum_ToolbarAction
    {
        none,
        
        /// <summary>
        /// Explicit 3 leaves 1 and 2 without a member; Template_Fraction's 6 equals the implicit
        /// next value after Symbol_Identifier_Normal at 5.
        /// </summary>
        Symbol_Operator=3,
        Symbol_Identifier,
        Symbol_Identifier_Normal,

		Template_Fraction = 6,
		Template_Fraction_Bevelled,
		Template_Root,
		Template_SquareRoot,
		Template_SubScript,
		Template_SupScript,
		Template_SubSupScript,
		Template_OverScript,
		Template_UnderScript,
		Template_UnderOverScript,
		Template_SubPreScript,
		Template_SupPreScript,
		Template_SubSupPreScript,
		Template_PairOfBrackets,

		Template_Matrix_21,
		Template_Matrix_22,
		Template_Matrix_31,
		Template_Matrix_33,
		Template_Matrix_41,
		Template_Matrix_44,

		Template_Stretchy_OverScript,
		Template_Stretchy_UnderScript,
		Template_SupScript_Prime,
		Template_Stretchy_Base_OverScript,
		Template_Stretchy_Base_UnderScript,
		Template_Stretchy_Base_UnderOverScript,

        BigSymbol,
		BigSymbol_UnderScript_Limits,
		BigSymbol_UnderOverScript_Limits,
		BigSymbol_SubScript_Limits,
		BigSymbol_SubSupScript_Limits,

		Command_SupScript,
		Command_SubScript,
		Command_SubSupScript,

        Dialog_InsertOperator,
        Dialog_InsertSymbol,
        Dialog_InsertMatrix,

        /// <summary>
        /// 49 skips 43 to 48, since Dialog_InsertMatrix implicitly holds 42.
        /// </summary>
        File_New = 49,
        File_Open,
        File_Save,

        Edit_Cut,
        Edit_Copy,
        Edit_Paste,
        Edit_Undo,
        Edit_Redo,

        Format_Italic,
        Format_Bold,
        Format_Underlined,
        /// <summary>
        /// Edit_Delete and Symbol_Identifier_Greek follow the Format group at 60 and 61 rather than
        /// sitting with their namesakes.
        /// </summary>
        Edit_Delete,
        Symbol_Identifier_Greek
    }
}
