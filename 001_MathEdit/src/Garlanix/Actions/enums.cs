/*
 * Declares one enumeration naming editor commands: file and clipboard actions, a browser view, two
 * dialogs, and the insertion of math templates such as fractions, roots, scripts, fences, large
 * operators, integrals, matrices and accents.
 */
namespace Garlanix.Actions
{
	/// <summary>
	/// Members take their numbers from their position. Inserting one in the middle changes the
	/// value of every later member, and any stored numeric value would then name a different
	/// command.
	/// </summary>
	public enum enum_Action
	{
		File_New, File_Load, File_Reload, File_Save, Edit_Cut, Edit_Copy, Edit_Paste, View_in_IE,
		Math_InsertOperator_Dialog, Math_InsertSymbol_Dialog, Math_Insert_Fraction,
		Math_Insert_Fraction_Bevelled, Math_Insert_BinomialCoefficient, Math_Insert_SquareRoot,
		Math_Insert_SupScript, Math_Insert_SubScript, Math_Insert_SubSupScript, Math_Insert_SubPreScript,
		Math_Insert_SupPreScript, Math_Insert_SubSupPreScript, Math_Insert_OverScript,
		Math_Insert_UnderScript, Math_Insert_UnderOverScript, Math_Insert_Root, Math_Insert_Braces,
		Math_Insert_Brackets, Math_Insert_Parentheses, Math_Insert_VerticalBars, Math_Insert_AngleBrackets,
		/// <summary>
		/// Each large operator comes with variants that differ only by a suffix naming script
		/// positions, such as Sub, SubSup, Under and UnderOver.
		/// </summary>
		Math_Insert_DoubleVerticalBars, Math_Insert_FloorBars, Math_Insert_CeilBars, Math_Insert_Sum,
		Math_Insert_Sum_Sub, Math_Insert_Sum_SubSup, Math_Insert_Sum_Under, Math_Insert_Sum_UnderOver,
		Math_Insert_Product, Math_Insert_Product_Sub, Math_Insert_Product_SubSup, Math_Insert_Product_Under,
		Math_Insert_Product_UnderOver, Math_Insert_CoProduct, Math_Insert_CoProduct_Sub,
		Math_Insert_CoProduct_SubSup, Math_Insert_CoProduct_Under, Math_Insert_CoProduct_UnderOver,
		Math_Insert_BigCap, Math_Insert_BigCap_Sub, Math_Insert_BigCap_SubSup, Math_Insert_BigCap_Under,
		Math_Insert_BigCap_UnderOver, Math_Insert_BigCup, Math_Insert_BigCup_Sub, Math_Insert_BigCup_SubSup,
		Math_Insert_BigCup_Under, Math_Insert_BigCup_UnderOver, Math_Insert_Int, Math_Insert_Int_Under,
		Math_Insert_Int_UnderOver, Math_Insert_Int_Sub, Math_Insert_Int_SubSup, Math_Insert_Int_Contour,
		Math_Insert_Int_Contour_Under, Math_Insert_Int_Contour_Sub, Math_Insert_Int_Surface,
		Math_Insert_Int_Surface_Under, Math_Insert_Int_Surface_Sub, Math_Insert_Int_Volume,
		Math_Insert_Int_Volume_Under, Math_Insert_Int_Volume_Sub, Math_Insert_Int_Double,
		Math_Insert_Int_Double_Under, Math_Insert_Int_Double_Sub, Math_Insert_Int_Tripple,
		Math_Insert_Int_Tripple_Under, Math_Insert_Int_Tripple_Sub, Math_Insert_Int_Clockwise,
		Math_Insert_Int_Clockwise_Under, Math_Insert_Int_Clockwise_Sub, Math_Insert_Int_Anticlockwise,
		Math_Insert_Int_Anticlockwise_Under, Math_Insert_Int_Anticlockwise_Sub, Math_Insert_Matrix_21,
		Math_Insert_Matrix_22, Math_Insert_Matrix_31, Math_Insert_Matrix_33, Math_Insert_Accent_circ,
		/// <summary>
		/// Math_Insert_Accent_Dot and Math_Insert_Accent_dot, like Prime and prime below, are
		/// distinct members that differ only in case. A case-insensitive name lookup could not tell
		/// them apart.
		/// </summary>
		Math_Insert_Accent_Dot, Math_Insert_Accent_dot, Math_Insert_Accent_dddot, Math_Insert_Accent_ddddot,
		Math_Insert_Accent_harr, Math_Insert_Accent_larr, Math_Insert_Accent_macr,
		Math_Insert_Accent_OverBrace, Math_Insert_Accent_Prime, Math_Insert_Accent_prime,
		Math_Insert_Accent_tprime, Math_Insert_Accent_qprime, Math_Insert_Accent_rarr,
		Math_Insert_Accent_rharu, Math_Insert_Accent_tilde, Math_Insert_UnderAccent_rharu,
		Math_Insert_UnderAccent_larr, Math_Insert_UnderAccent_rarr, Math_Insert_UnderAccent_harr,
		/// <summary>
		/// Math_Insert_greek and Math_Insert_Greek likewise differ only in case.
		/// </summary>
		Math_Insert_UnderAccent_UnderBrace, Math_Insert_UnderAccent_UnderBar, Math_Insert_greek,
		Math_Insert_Arrow, Math_Insert_Operator, Math_Insert_Greek
	}
}
