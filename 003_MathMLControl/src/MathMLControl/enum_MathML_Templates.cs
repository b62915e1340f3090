/*
 * Identifies each MathML template that can be inserted; members take consecutive implicit values
 * except where an explicit number sets them.
 */
using System;

namespace MathMLControl
{
    public enum enum_MathML_Templates
    { 
	Fraction,
	Fraction_Bevelled,
	SquareRoot,
	Root,
    SupScript,
    SubScript,
    SubSupScript,
    PreSubScript,
    PreSupScript,
    PreSubSupScript,
    UnderScript,
    OverScript,
    UnderOverScript,

    /// <summary>
    /// Each large operator group lists five members in the same order, plain, Under, UnderOver,
    /// Sub, SubSup; Sum thus runs 13 to 17.
    /// </summary>
    Sum,
    Sum_Under,
    Sum_UnderOver,
    Sum_Sub,
    Sum_SubSup,

	Product,
	Product_Under,
	Product_UnderOver,
	Product_Sub,
	Product_SubSup,
    
	CoProduct,
	CoProduct_Under,
	CoProduct_UnderOver,
	CoProduct_Sub,
	CoProduct_SubSup,

	Intersection,
	Intersection_Under,
	Intersection_UnderOver,
	Intersection_Sub,
	Intersection_SubSup,

	Union,
	Union_Under,
	Union_UnderOver,
	Union_Sub,
	Union_SubSup,

    Int,
    Int_Under,
    Int_UnderOver,
    Int_Sub,
    Int_SubSup,
    
    /// <summary>
    /// The double, triple, contour, surface, volume and clockwise integrals have only three
    /// variants each, with no UnderOver or SubSup.
    /// </summary>
    Int_Double,
    Int_Double_Under,
    Int_Double_Sub,

    Int_Tripple,
    Int_Tripple_Under,
    Int_Tripple_Sub,

    Int_Contour,
    Int_Contour_Under,
    Int_Contour_Sub,

    Int_Surface,
    Int_Surface_Under,
    Int_Surface_Sub,

    Int_Volume,
    Int_Volume_Under,
    Int_Volume_Sub,

    Int_Clockwise,
    Int_Clockwise_Under,
    Int_Clockwise_Sub,

    Int_Anticlockwise,
    Int_Anticlockwise_Under,
    Int_Anticlockwise_Sub,

    /// <summary>
    /// Explicit 70 leaves 64 to 69 unused, since Int_Anticlockwise_Sub ends the implicit run at 63.
    /// </summary>
    PairOfBraces = 70,
    PairOfBrackets,
    PairOfParantheses,
    PairOfVerticalBars,
    PairOfCeilBars,
    PairOfFloorBars,

    /// <summary>
    /// The explicit 76, 92 and 97 equal the next implicit values, so they pin numbers without
    /// leaving gaps.
    /// </summary>
    OverScript_rharu = 76,
    OverScript_rarr,
    OverScript_larr,
    OverScript_harr,
    OverScript_macr,
    OverScript_tilde,
    OverScript_circ,
    OverScript_OverBrace,

    OverScript_dot,
    OverScript_Dot,
    OverScript_dddot,
    OverScript_ddddot,
    OverScript_prime,
    OverScript_Prime,
    OverScript_tprime,
    OverScript_qprime,

    UnderScript_rharu=92,
    UnderScript_rarr,
    UnderScript_larr,
    UnderScript_harr,
    UnderScript_UnderBrace,
    
    Fenced = 97,
    Action = 98,
    Phantom = 99,
    
    }
}
