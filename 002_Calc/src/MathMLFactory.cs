/*
 * Maps a fixed set of key strings to complete MathML fragments that serve as templates: a function
 * applied to x, a power, a fraction, a bracket pair with an empty slot, an operator or a single
 * digit. getMathML compares the key against each literal with case-sensitive Equals and returns
 * the first match. Every result is wrapped in its own math root element that carries the MathML
 * namespace. An unknown key gives the empty string, and a null key throws at the first Equals
 * call.
 */
using System;
using System.Drawing.Imaging;
namespace Calc
{
	public class MathMLFactory
	{
		public MathMLFactory()
		{
		}

		/// <summary>
		/// Each branch builds its string by concatenation and returns at once. The keys are
		/// distinct exact strings, so the order of the tests does not change the result. Because
		/// matching is case-sensitive, "sin" or "SIN" gets no template, only "Sin".
		/// </summary>
		public string getMathML(string tagName){
			// The result starts empty, so a key that matches no branch returns "" rather than
			// null; callers must treat "" as an unknown key.
			string fullTag="";
			// Function templates are an mi with the function name, then an mrow holding x between
			// parenthesis operators. stretchy='false' keeps the brackets at normal glyph size
			// instead of growing to fit their content.
			if(tagName.Equals("Sin")){	
				fullTag="<math xmlns=\"http://www.w3.org/1998/Math/MathML\">";			
				fullTag+="<mi>sin</mi>";
				fullTag+="<mrow>";
				fullTag+="<mo stretchy='false'>&lpar;</mo>";				
				fullTag+="<mi>x</mi>";			
				fullTag+="<mo stretchy='false'>&rpar;</mo>";
				fullTag+="</mrow></math>";								
				return fullTag;
			}
			if(tagName.Equals("Sinh")){			
				fullTag="<math xmlns=\"http://www.w3.org/1998/Math/MathML\">";
				fullTag+="<mi>sinh</mi>";
				fullTag+="<mrow>";
				fullTag+="<mo stretchy='false'>&lpar;</mo>";				
				fullTag+="<mi>x</mi>";			
				fullTag+="<mo stretchy='false'>&rpar;</mo>";
				fullTag+="</mrow></math>";
				return fullTag;
			}
			// "ArcSin" is shown with the short name asin rather than a superscript -1; ArcCos and
			// ArcTan use acos and atan the same way.
			if(tagName.Equals("ArcSin")){
				fullTag="<math xmlns=\"http://www.w3.org/1998/Math/MathML\">";
				fullTag+="<mi>asin</mi>";
				fullTag+="<mrow>";
				fullTag+="<mo stretchy='false'>&lpar;</mo>";				
				fullTag+="<mi>x</mi>";			
				fullTag+="<mo stretchy='false'>&rpar;</mo>";
				fullTag+="</mrow></math>";
				return fullTag;
			}
			if(tagName.Equals("x")){
				fullTag="<math xmlns=\"http://www.w3.org/1998/Math/MathML\">";
				fullTag+="<mi>x</mi>";
				fullTag+="</math>";
				return fullTag;
			}
			// msup takes exactly two children, base then exponent, each wrapped in an mrow here,
			// which gives x with exponent 2.
			if(tagName.Equals("SquareX")){
				fullTag="<math xmlns=\"http://www.w3.org/1998/Math/MathML\">";
				fullTag+="<msup>";
				fullTag+="<mrow>";
				fullTag+="<mi>x</mi>";
				fullTag+="</mrow>";
				fullTag+="<mrow>";
				fullTag+="<mn>2</mn>";
				fullTag+="</mrow>";
				fullTag+="</msup></math>";
				return fullTag;
			}
			// mfrac takes numerator then denominator, which gives 1 over x.
			if(tagName.Equals("InverseX")){
				fullTag="<math xmlns=\"http://www.w3.org/1998/Math/MathML\">";
				fullTag+="<mfrac><mrow><mn>1</mn></mrow>";
				fullTag+="<mrow><mi>x</mi></mrow></mfrac>";
				fullTag+="</math>";
				return fullTag;
			}
			// Bracket templates put an empty mrow between the two delimiters as the slot where
			// content is inserted; Brace and Brack follow the same shape.
			if(tagName.Equals("Par")){
				fullTag="<math xmlns=\"http://www.w3.org/1998/Math/MathML\">";
				fullTag+="<mrow>";
				fullTag+="<mo stretchy='false'>&lpar;</mo>";			
				fullTag+="<mrow />";			
				fullTag+="<mo stretchy='false'>&rpar;</mo>";
				fullTag+="</mrow></math>";
				return fullTag;
			}
			if(tagName.Equals("Brace")){
				fullTag="<math xmlns=\"http://www.w3.org/1998/Math/MathML\">";
				fullTag+="<mrow>";
				fullTag+="<mo stretchy='false'>&lbrace;</mo>";			
				fullTag+="<mrow />";			
				fullTag+="<mo stretchy='false'>&rbrace;</mo>";
				fullTag+="</mrow></math>";
				return fullTag;
			}
			// This key builds a pair of vertical-bar operators around an empty slot, with the same
			// shape as the other bracket templates.
			if(tagName.Equals("Overbar")){
				fullTag="<math xmlns=\"http://www.w3.org/1998/Math/MathML\">";
				fullTag+="<mrow>";
				fullTag+="<mo stretchy='false'>&verbar;</mo>";			
				fullTag+="<mrow />";			
				fullTag+="<mo stretchy='false'>&verbar;</mo>";
				fullTag+="</mrow></math>";
				return fullTag;
			}
			if(tagName.Equals("Brack")){
				fullTag="<math xmlns=\"http://www.w3.org/1998/Math/MathML\">";
				fullTag+="<mrow>";
				fullTag+="<mo stretchy='false'>&lbrack;</mo>";			
				fullTag+="<mrow />";			
				fullTag+="<mo stretchy='false'>&rbrack;</mo>";
				fullTag+="</mrow></math>";
				return fullTag;
			}
			if(tagName.Equals("Cos")){
				fullTag="<math xmlns=\"http://www.w3.org/1998/Math/MathML\">";
				fullTag+="<mi>cos</mi>";
				fullTag+="<mrow>";
				fullTag+="<mo stretchy='false'>&lpar;</mo>";				
				fullTag+="<mi>x</mi>";			
				fullTag+="<mo stretchy='false'>&rpar;</mo>";
				fullTag+="</mrow></math>";
				return fullTag;
			}
			if(tagName.Equals("Cosh")){
				fullTag="<math xmlns=\"http://www.w3.org/1998/Math/MathML\">";
				fullTag+="<mi>cosh</mi>";
				fullTag+="<mrow>";
				fullTag+="<mo stretchy='false'>&lpar;</mo>";				
				fullTag+="<mi>x</mi>";			
				fullTag+="<mo stretchy='false'>&rpar;</mo>";
				fullTag+="</mrow></math>";
				return fullTag;
			}
			if(tagName.Equals("ArcCos")){
				fullTag="<math xmlns=\"http://www.w3.org/1998/Math/MathML\">";
				fullTag+="<mi>acos</mi>";
				fullTag+="<mrow>";
				fullTag+="<mo stretchy='false'>&lpar;</mo>";				
				fullTag+="<mi>x</mi>";			
				fullTag+="<mo stretchy='false'>&rpar;</mo>";
				fullTag+="</mrow></math>";
				return fullTag;
			}
			if(tagName.Equals("Tan")){
				fullTag="<math xmlns=\"http://www.w3.org/1998/Math/MathML\">";
				fullTag+="<mi>tan</mi>";
				fullTag+="<mrow>";
				fullTag+="<mo stretchy='false'>&lpar;</mo>";				
				fullTag+="<mi>x</mi>";			
				fullTag+="<mo stretchy='false'>&rpar;</mo>";
				fullTag+="</mrow></math>";
				return fullTag;
			}
			if(tagName.Equals("Tanh")){
				fullTag="<math xmlns=\"http://www.w3.org/1998/Math/MathML\">";
				fullTag+="<mi>tanh</mi>";
				fullTag+="<mrow>";
				fullTag+="<mo stretchy='false'>&lpar;</mo>";				
				fullTag+="<mi>x</mi>";			
				fullTag+="<mo stretchy='false'>&rpar;</mo>";
				fullTag+="</mrow></math>";
				return fullTag;
			}
			if(tagName.Equals("ArcTan")){
				fullTag="<math xmlns=\"http://www.w3.org/1998/Math/MathML\">";
				fullTag+="<mi>atan</mi>";
				fullTag+="<mrow>";
				fullTag+="<mo stretchy='false'>&lpar;</mo>";				
				fullTag+="<mi>x</mi>";			
				fullTag+="<mo stretchy='false'>&rpar;</mo>";
				fullTag+="</mrow></math>";
				return fullTag;
			}
			// The base is e and the exponent is an empty mrow, so the exponent slot is left open,
			// unlike SquareX, which fills in 2.
			if(tagName.Equals("E^x")){
				fullTag="<math xmlns=\"http://www.w3.org/1998/Math/MathML\">";
				fullTag+="<msup><mrow> <mi>e</mi></mrow>";
				fullTag+="<mrow /></msup></math>";
				return fullTag;
			}
			// "Log" renders as ln and "Log10" as log; Equals is exact, so "Log10" never matches
			// this branch.
			if(tagName.Equals("Log")){
				fullTag="<math xmlns=\"http://www.w3.org/1998/Math/MathML\">";
				fullTag+="<mi>ln</mi>";
				fullTag+="<mrow>";
				fullTag+="<mo stretchy='false'>&lpar;</mo>";				
				fullTag+="<mi>x</mi>";			
				fullTag+="<mo stretchy='false'>&rpar;</mo>";
				fullTag+="</mrow></math>";
				return fullTag;
			}
			if(tagName.Equals("Log10")){
				fullTag="<math xmlns=\"http://www.w3.org/1998/Math/MathML\">";
				fullTag+="<mi>log</mi>";
				fullTag+="<mrow>";
				fullTag+="<mo stretchy='false'>&lpar;</mo>";				
				fullTag+="<mi>x</mi>";			
				fullTag+="<mo stretchy='false'>&rpar;</mo>";
				fullTag+="</mrow></math>";
				return fullTag;
			}
			// Operator keys become a single mo element using the named entities for plus, minus,
			// times and solidus.
			if(tagName.Equals("Plus")){
				fullTag="<math xmlns=\"http://www.w3.org/1998/Math/MathML\">";
				fullTag+="<mo>&plus;</mo>";
				fullTag+="</math>";
				return fullTag;
			}
			if(tagName.Equals("Minus")){
				fullTag="<math xmlns=\"http://www.w3.org/1998/Math/MathML\">";
				fullTag+="<mo>&minus;</mo>";
				fullTag+="</math>";
				return fullTag;
			}
			if(tagName.Equals("Times")){
				fullTag="<math xmlns=\"http://www.w3.org/1998/Math/MathML\">";
				fullTag+="<mo>&times;</mo>";
				fullTag+="</math>";
				return fullTag;
			}
			if(tagName.Equals("Divide")){
				fullTag="<math xmlns=\"http://www.w3.org/1998/Math/MathML\">";
				fullTag+="<mo>&sol;</mo>";
				fullTag+="</math>";
				return fullTag;
			}
			// Each digit key 0 to 9 becomes one mn element; a multi-digit key such as "10" matches
			// nothing and yields "".
			if(tagName.Equals("0")){
				fullTag="<math xmlns=\"http://www.w3.org/1998/Math/MathML\">";
				fullTag+="<mn>0</mn>";				
				fullTag+="</math>";
				return fullTag;
			}
			if(tagName.Equals("1")){
				fullTag="<math xmlns=\"http://www.w3.org/1998/Math/MathML\">";
				fullTag+="<mn>1</mn>";				
				fullTag+="</math>";
				return fullTag;
			}
			if(tagName.Equals("2")){
				fullTag="<math xmlns=\"http://www.w3.org/1998/Math/MathML\">";
				fullTag+="<mn>2</mn>";				
				fullTag+="</math>";
				return fullTag;
			}
			if(tagName.Equals("3")){
				fullTag="<math xmlns=\"http://www.w3.org/1998/Math/MathML\">";
				fullTag+="<mn>3</mn>";				
				fullTag+="</math>";
				return fullTag;
			}
			if(tagName.Equals("4")){
				fullTag="<math xmlns=\"http://www.w3.org/1998/Math/MathML\">";
				fullTag+="<mn>4</mn>";				
				fullTag+="</math>";
				return fullTag;
			}
			if(tagName.Equals("5")){
				fullTag="<math xmlns=\"http://www.w3.org/1998/Math/MathML\">";
				fullTag+="<mn>5</mn>";				
				fullTag+="</math>";
				return fullTag;
			}
			if(tagName.Equals("6")){
				fullTag="<math xmlns=\"http://www.w3.org/1998/Math/MathML\">";
				fullTag+="<mn>6</mn>";				
				fullTag+="</math>";
				return fullTag;
			}
			if(tagName.Equals("7")){
				fullTag="<math xmlns=\"http://www.w3.org/1998/Math/MathML\">";
				fullTag+="<mn>7</mn>";				
				fullTag+="</math>";
				return fullTag;
			}
			if(tagName.Equals("8")){
				fullTag="<math xmlns=\"http://www.w3.org/1998/Math/MathML\">";
				fullTag+="<mn>8</mn>";				
				fullTag+="</math>";
				return fullTag;
			}
			if(tagName.Equals("9")){
				fullTag="<math xmlns=\"http://www.w3.org/1998/Math/MathML\">";
				fullTag+="<mn>9</mn>";				
				fullTag+="</math>";
				return fullTag;
			}


			return fullTag;
		}
	}
}
