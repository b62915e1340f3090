#define USE_MATH2

using System;
using System.Collections;


namespace MathEdit.Types
{
	//! <summary>
	//! Keeps track of Math symbols.  
	//! Symbols are stored in a list and indexed by name and by letter
    //! for faster retrieval of Math Symbol information.
	//! Entities are used to represent symbols.
	//! </summary>
	public class CMathEntityCollection{
	
		ArrayList m_EntityList;
        Hashtable m_EntityHashTable;
        Hashtable m_EntityHashTableByLetter;
        int m_Counter = 0;


		public CMathEntityCollection()
		{
            m_EntityList = new ArrayList();
            m_EntityHashTable = new Hashtable(100, 0.5f);
            m_EntityHashTableByLetter = new Hashtable(100, 0.5f);
			//Entity contains information about symbols.
			//MathML = 003B1   shortcut = [Ctrl][G] 'a'  
            m_EntityList.Add(new CMathEntity('a',    "alpha", "[Ctrl][G] 'a'",   "003B1",   'α', enumMathFont.greek,       enumSymbolCategory.greek));
            m_EntityList.Add(new CMathEntity('b',    "beta",  "[Ctrl][G] 'b'",   "003B2",   'β', enumMathFont.greek,       enumSymbolCategory.greek));
            m_EntityList.Add(new CMathEntity('c',    "chi",   "[Ctrl][G] 'c'",   "003C7",   'χ', enumMathFont.greek,       enumSymbolCategory.greek));
            m_EntityList.Add(new CMathEntity('d',    "delta", "[Ctrl][G] 'd'",   "003B4",   'δ', enumMathFont.greek,       enumSymbolCategory.greek));
            m_EntityList.Add(new CMathEntity('e',    "epsiv", "[Ctrl][G] 'e'",   "0025B",   'ɛ', enumMathFont.greek,       enumSymbolCategory.greek));
            m_EntityList.Add(new CMathEntity('f',    "phi",   "[Ctrl][G] 'f'",   "003C6",   'φ', enumMathFont.greek,       enumSymbolCategory.greek));
            m_EntityList.Add(new CMathEntity('g',    "gamma", "[Ctrl][G] 'g'",   "003B3",   'γ', enumMathFont.greek,       enumSymbolCategory.greek));
            m_EntityList.Add(new CMathEntity('h',    "eta",   "[Ctrl][G] 'h'",   "003B7",   'η', enumMathFont.greek,       enumSymbolCategory.greek));
            m_EntityList.Add(new CMathEntity('i',    "iota",  "[Ctrl][G] 'i'",   "003B9",   'ι', enumMathFont.greek,       enumSymbolCategory.greek));
            m_EntityList.Add(new CMathEntity('j',    "phiv",  "[Ctrl][G] 'j'",   "003D5",   'ϕ', enumMathFont.greek,       enumSymbolCategory.greek));
            m_EntityList.Add(new CMathEntity('k',    "kappa", "[Ctrl][G] 'k'",   "003BA",   'κ', enumMathFont.greek,       enumSymbolCategory.greek));
            m_EntityList.Add(new CMathEntity('l',    "lambda","[Ctrl][G] 'l'",   "003BB",   'λ', enumMathFont.greek,       enumSymbolCategory.greek));
            m_EntityList.Add(new CMathEntity('m',    "mu",    "[Ctrl][G] 'm'",   "003BC",   'μ', enumMathFont.greek,       enumSymbolCategory.greek));
            m_EntityList.Add(new CMathEntity('n',    "nu",    "[Ctrl][G] 'n'",   "003BD",   'ν', enumMathFont.greek,       enumSymbolCategory.greek));
            m_EntityList.Add(new CMathEntity('p',    "pi",    "[Ctrl][G] 'p'",   "003C0",   'π', enumMathFont.greek,       enumSymbolCategory.greek));
            m_EntityList.Add(new CMathEntity('q',    "theta", "[Ctrl][G] 'q'",   "003B8",   'θ', enumMathFont.greek,       enumSymbolCategory.greek));
            m_EntityList.Add(new CMathEntity('r',    "rho",   "[Ctrl][G] 'r'",   "003C1",   'ρ', enumMathFont.greek,       enumSymbolCategory.greek));
            m_EntityList.Add(new CMathEntity('s',    "sigma", "[Ctrl][G] 's'",   "003C3",   'σ', enumMathFont.greek,       enumSymbolCategory.greek));
            m_EntityList.Add(new CMathEntity('t',    "tau",   "[Ctrl][G] 't'",   "003C4",   'τ', enumMathFont.greek,       enumSymbolCategory.greek));
            m_EntityList.Add(new CMathEntity('u',    "upsi",  "[Ctrl][G] 'u'",   "003C5",   'υ', enumMathFont.greek,       enumSymbolCategory.greek));
            m_EntityList.Add(new CMathEntity('v',    "piv",   "[Ctrl][G] 'v'",   "003D6",   'ϖ', enumMathFont.greek,       enumSymbolCategory.greek));
            m_EntityList.Add(new CMathEntity('w',    "omega", "[Ctrl][G] 'w'",   "003C9",   'ω', enumMathFont.greek,       enumSymbolCategory.greek));
            m_EntityList.Add(new CMathEntity('x',    "xi",    "[Ctrl][G] 'x'",   "003BE",   'ξ', enumMathFont.greek,       enumSymbolCategory.greek));
            m_EntityList.Add(new CMathEntity('y',    "psi",   "[Ctrl][G] 'y'",   "003C8",   'ψ', enumMathFont.greek,       enumSymbolCategory.greek));
            m_EntityList.Add(new CMathEntity('z',    "zeta",  "[Ctrl][G] 'z'",   "003B6",   'ζ', enumMathFont.greek,       enumSymbolCategory.greek));
            
            m_EntityList.Add(new CMathEntity('D',    "Delta", "[Ctrl][G][Shift] 'D'",   "00394", 'Δ', enumMathFont._Greek,       enumSymbolCategory._Greek));
            m_EntityList.Add(new CMathEntity('F',    "Phi",   "[Ctrl][G][Shift] 'F'",   "003A6", 'Φ', enumMathFont._Greek,       enumSymbolCategory._Greek));
            m_EntityList.Add(new CMathEntity('G',    "Gamma", "[Ctrl][G][Shift] 'G'",   "00393", 'Γ', enumMathFont._Greek,       enumSymbolCategory._Greek));
            m_EntityList.Add(new CMathEntity('L',    "Lambda","[Ctrl][G][Shift] 'L'",   "0039B", 'Λ', enumMathFont._Greek,       enumSymbolCategory._Greek));
            m_EntityList.Add(new CMathEntity('P',    "Pi",    "[Ctrl][G][Shift] 'P'",   "003A0", 'Π', enumMathFont._Greek,       enumSymbolCategory._Greek));
            m_EntityList.Add(new CMathEntity('Q',    "Theta", "[Ctrl][G][Shift] 'Q'",   "00398", 'Θ', enumMathFont._Greek,       enumSymbolCategory._Greek));
            m_EntityList.Add(new CMathEntity('S',    "Sigma", "[Ctrl][G][Shift] 'S'",   "003A3", 'Σ', enumMathFont._Greek,       enumSymbolCategory._Greek));
            m_EntityList.Add(new CMathEntity('U',    "Upsi",  "[Ctrl][G][Shift] 'U'",   "003D2", 'ϒ', enumMathFont._Greek,       enumSymbolCategory._Greek));
            m_EntityList.Add(new CMathEntity('W',    "Omega", "[Ctrl][G][Shift] 'W'",   "003A9", 'Ω', enumMathFont._Greek,       enumSymbolCategory._Greek));
            m_EntityList.Add(new CMathEntity('X',    "Xi",    "[Ctrl][G][Shift] 'X'",   "0039E", 'Ξ', enumMathFont._Greek,       enumSymbolCategory._Greek));
            m_EntityList.Add(new CMathEntity('Y',    "Psi",   "[Ctrl][G][Shift] 'Y'",   "003A8", 'Ψ', enumMathFont._Greek,       enumSymbolCategory._Greek));

            m_EntityList.Add(new CMathEntity('\u00AD',    "uarr",   "[Ctrl][O] uarr [Return]",      "02191",     '↑', enumMathFont.Symbol,                 enumSymbolCategory.Arrows));
            m_EntityList.Add(new CMathEntity('¯',    "darr",   "[Ctrl][O] darr [Return]",      "02193",     '↓', enumMathFont.Symbol,                 enumSymbolCategory.Arrows));
            m_EntityList.Add(new CMathEntity('®',    "rarr",   "[Ctrl][O] rarr [Return]",      "02192",     '→', enumMathFont.Symbol,                 enumSymbolCategory.Arrows));
            m_EntityList.Add(new CMathEntity('¬',    "larr",   "[Ctrl][O] larr [Return]",      "02190",     '←', enumMathFont.Symbol,                 enumSymbolCategory.Arrows));
            m_EntityList.Add(new CMathEntity('«',    "harr",   "[Ctrl][O] harr [Return]",      "02194",     '↔', enumMathFont.Symbol,                 enumSymbolCategory.Arrows));
            m_EntityList.Add(new CMathEntity('Ý',    "uArr",   "[Ctrl][O] uArr [Return]",      "021D1",     '⇑', enumMathFont.Symbol,                 enumSymbolCategory.Arrows));
            m_EntityList.Add(new CMathEntity('ß',    "dArr",   "[Ctrl][O] dArr [Return]",      "021D3",     '⇓', enumMathFont.Symbol,                 enumSymbolCategory.Arrows));
            m_EntityList.Add(new CMathEntity('Þ',    "rArr",   "[Ctrl][O] rArr [Return]",      "021D2",     '⇒', enumMathFont.Symbol,                 enumSymbolCategory.Arrows));
            m_EntityList.Add(new CMathEntity('Ü',    "lArr",   "[Ctrl][O] lArr [Return]",      "021D0",     '⇐', enumMathFont.Symbol,                 enumSymbolCategory.Arrows));
            m_EntityList.Add(new CMathEntity('Û',    "hArr",   "[Ctrl][O] hArr [Return]",      "021D4",     '⇔', enumMathFont.Symbol,                 enumSymbolCategory.Arrows));

            m_EntityList.Add(new CMathEntity(' ',   "rharu",   "[Ctrl][O] rharu [Return]",   "021C0",      '⇀', enumMathFont.Symbol,                 enumSymbolCategory.ApplicationDrawn));
            m_EntityList.Add(new CMathEntity(' ',   "macr",    "[Ctrl][O] macr [Return]",    "000AF",      '¯', enumMathFont.Symbol,                 enumSymbolCategory.ApplicationDrawn));
            m_EntityList.Add(new CMathEntity(' ',   "tilde",   "[Ctrl][O] tilde [Return]",   "002DC",      'ⷀ', enumMathFont.Symbol,                 enumSymbolCategory.ApplicationDrawn));
            m_EntityList.Add(new CMathEntity(' ',   "Hat",     "[Ctrl][O] Hat [Return]",     "0005E",      'ˇ', enumMathFont.Symbol,                 enumSymbolCategory.ApplicationDrawn));
            m_EntityList.Add(new CMathEntity(' ',   "OverBrace","[Ctrl][O] OverBrace [Return]", "0FE37",      '︷', enumMathFont.Symbol,                 enumSymbolCategory.ApplicationDrawn));
            m_EntityList.Add(new CMathEntity(' ',    "dot",    "[Ctrl][O] dot [Return]",      "002D9",      '˙', enumMathFont.Symbol,                 enumSymbolCategory.ApplicationDrawn));
            m_EntityList.Add(new CMathEntity(' ',    "Dot",    "[Ctrl][O] Dot [Return]",      "000A8",      '¨', enumMathFont.Symbol,                 enumSymbolCategory.ApplicationDrawn));

            m_EntityList.Add(new CMathEntity(' ',   "InvisibleTimes", "02062",    '\u2062', enumMathFont.Symbol,                 enumSymbolCategory.MathSymbol));
            m_EntityList.Add(new CMathEntity(' ',   "InvisibleComma", "0200B",    '\u200B', enumMathFont.Symbol,        enumSymbolCategory.MathSymbol));
            m_EntityList.Add(new CMathEntity(' ',   "ApplyFunction",  "02061",    '\u2061', enumMathFont.Symbol,                 enumSymbolCategory.MathSymbol));

            m_EntityList.Add(new CMathEntity('å',    "sum" ,   "[Ctrl][O] sum [Return]"   ,  "02211",     '∑', enumMathFont.BigSymbol,                 enumSymbolCategory.MathSymbolBig));
            m_EntityList.Add(new CMathEntity('ò',    "int" ,   "[Ctrl][O] int [Return]"   ,  "0222B",     '∫', enumMathFont.BigSymbol,                 enumSymbolCategory.MathSymbolBig));
            m_EntityList.Add(new CMathEntity('"',   "forall",  "[Ctrl][O] forall [Return]",  "02200",     '∀',       enumMathFont.Symbol,                 enumSymbolCategory.MathSymbol));
            m_EntityList.Add(new CMathEntity('¶',   "part",    "[Ctrl][O] part [Return]",    "02202",     '∂',       enumMathFont.Symbol,                 enumSymbolCategory.MathSymbol));
            m_EntityList.Add(new CMathEntity('$',   "exist",   "[Ctrl][O] exist [Return]",   "02203",     '∃',       enumMathFont.Symbol,                 enumSymbolCategory.MathSymbol));
            m_EntityList.Add(new CMathEntity('Æ',   "emptyv",  "[Ctrl][O] emptyv [Return]",  "02205",     '∅',       enumMathFont.Symbol,                 enumSymbolCategory.MathSymbol));
            m_EntityList.Add(new CMathEntity('Ñ',   "nabla",   "[Ctrl][O] nabla [Return]",   "02207",     '∇',       enumMathFont.Symbol,                 enumSymbolCategory.MathSymbol));
            m_EntityList.Add(new CMathEntity('Õ',   "prod" ,   "[Ctrl][O] prod [Return]"  , "0220F",     '∏', enumMathFont.Symbol,                 enumSymbolCategory.MathSymbol));
            m_EntityList.Add(new CMathEntity('Î',    "isin",   "[Ctrl][O] isin [Return]",    "02208",     '∈', enumMathFont.Symbol,                 enumSymbolCategory.MathSymbol));
            m_EntityList.Add(new CMathEntity('Ï',    "notin",  "[Ctrl][O] notin [Return]",   "02209",     '∉',       enumMathFont.Symbol,                 enumSymbolCategory.MathSymbol));
            m_EntityList.Add(new CMathEntity('+',    "plus",    "'+'",                       "0002B",     '+',       enumMathFont.Symbol,                 enumSymbolCategory.MathSymbol));
            m_EntityList.Add(new CMathEntity('-',    "minus",   "'-'",                       "02212",     '−',        enumMathFont.Symbol,                 enumSymbolCategory.MathSymbol));
            m_EntityList.Add(new CMathEntity('´',    "times",  "'*'",                        "000D7",     '×',       enumMathFont.Symbol,                 enumSymbolCategory.MathSymbol));
            m_EntityList.Add(new CMathEntity('¸',    "divide",  "[Ctrl][O] divide [Return]",  "000F7",     '÷', enumMathFont.Symbol,                 enumSymbolCategory.MathSymbol));
            m_EntityList.Add(new CMathEntity('±',    "plusmn",  "[Ctrl][O] plusmn [Return]",   "000B1",     '±', enumMathFont.Symbol,                 enumSymbolCategory.MathSymbol));
#if USE_MATH2
            m_EntityList.Add(new CMathEntity('%',    "percnt", "[Ctrl][O] percnt [Return]",  "00025",     '%',       enumMathFont.Symbol,                 enumSymbolCategory.MathSymbol));
#endif
            m_EntityList.Add(new CMathEntity('Å',    "oplus",  "[Ctrl][O] oplus [Return]",   "02295",     '⊕', enumMathFont.Symbol,                 enumSymbolCategory.MathSymbol));
            m_EntityList.Add(new CMathEntity('Ä',    "otimes", "[Ctrl][O] otimes [Return]",  "02297",     '⊗', enumMathFont.Symbol,                 enumSymbolCategory.MathSymbol));
            m_EntityList.Add(new CMathEntity('=',    "equals", "'='",                        "0003D",     '=',       enumMathFont.Symbol,                 enumSymbolCategory.MathSymbol));
            m_EntityList.Add(new CMathEntity('@',    "cong",   "[Ctrl][O] cong [Return]",    "02245",     '≅',      enumMathFont.Symbol,                 enumSymbolCategory.MathSymbol));
            m_EntityList.Add(new CMathEntity('»',    "ap",     "[Ctrl][O] ap [Return]",      "02248",     '≈',      enumMathFont.Symbol,                 enumSymbolCategory.MathSymbol));
            m_EntityList.Add(new CMathEntity('~',    "sim",    "[Ctrl][O] sim [Return]",     "0223C",     '∼',       enumMathFont.Symbol,                 enumSymbolCategory.MathSymbol));
            m_EntityList.Add(new CMathEntity('¹',    "ne",     "[Ctrl][O] ne [Return]",      "02260",     '≠', enumMathFont.Symbol,                 enumSymbolCategory.MathSymbol));
            m_EntityList.Add(new CMathEntity('º',    "equiv",  "[Ctrl][O] equiv [Return]",   "02261",     '≡',   enumMathFont.Symbol,                 enumSymbolCategory.MathSymbol));
            m_EntityList.Add(new CMathEntity('£',    "le",     "[Ctrl][O] le [Return]",      "02264",     '≤',   enumMathFont.Symbol,                 enumSymbolCategory.MathSymbol));
            m_EntityList.Add(new CMathEntity('³',    "ge",     "[Ctrl][O] ge [Return]",      "02265",     '≥',   enumMathFont.Symbol,                 enumSymbolCategory.MathSymbol));
            m_EntityList.Add(new CMathEntity('*',    "lowast", "[Ctrl][O] lowast [Return]",  "02217",     '∗',  enumMathFont.Symbol,                 enumSymbolCategory.MathSymbol));
            m_EntityList.Add(new CMathEntity('µ',    "prop",   "[Ctrl][O] prop [Return]",    "0221D",     '∝',enumMathFont.Symbol,                 enumSymbolCategory.MathSymbol));
            m_EntityList.Add(new CMathEntity('¥',    "infin",  "[Ctrl][O] infin [Return]",   "0221E",     '∞', enumMathFont.Symbol,                 enumSymbolCategory.MathSymbol));
            m_EntityList.Add(new CMathEntity('Ç',    "cap",    "[Ctrl][O] cap [Return]",     "02229",     '∩', enumMathFont.Symbol,                 enumSymbolCategory.MathSymbol));
            m_EntityList.Add(new CMathEntity('È',    "cup",    "[Ctrl][O] cup [Return]",     "0222A",     '∪', enumMathFont.Symbol,                 enumSymbolCategory.MathSymbol));
            m_EntityList.Add(new CMathEntity('Ì',    "sub",    "[Ctrl][O] sub [Return]",     "02282",     '⊂', enumMathFont.Symbol,                 enumSymbolCategory.MathSymbol));
            m_EntityList.Add(new CMathEntity('É',    "sup",    "[Ctrl][O] sup [Return]",     "02283",     '⊃', enumMathFont.Symbol,                 enumSymbolCategory.MathSymbol));
            m_EntityList.Add(new CMathEntity('Í',    "subE",   "[Ctrl][O] subE [Return]",    "02286",     '⊆', enumMathFont.Symbol,                 enumSymbolCategory.MathSymbol));
            m_EntityList.Add(new CMathEntity('Ê',    "supE",   "[Ctrl][O] supE [Return]",    "02287",     '⊇', enumMathFont.Symbol,                 enumSymbolCategory.MathSymbol));
            m_EntityList.Add(new CMathEntity('Ë',    "nsub",   "[Ctrl][O] nsub [Return]",    "02284",     '⊄', enumMathFont.Symbol,                 enumSymbolCategory.MathSymbol));
            m_EntityList.Add(new CMathEntity('Ù',    "and",    "[Ctrl][O] and [Return]",     "02227",     '∧', enumMathFont.Symbol,                 enumSymbolCategory.MathSymbol));
            m_EntityList.Add(new CMathEntity('Ú',    "or",     "[Ctrl][O] or [Return]",      "02228",     '∨', enumMathFont.Symbol,                 enumSymbolCategory.MathSymbol));
            m_EntityList.Add(new CMathEntity('Ø',    "not",    "[Ctrl][O] not [Return]",     "000AC",     '¬', enumMathFont.Symbol,                 enumSymbolCategory.MathSymbol));
            m_EntityList.Add(new CMathEntity('¢',    "prime",  "[Ctrl][O] prime [Return]",   "02032",     '′', enumMathFont.Symbol,                 enumSymbolCategory.MathSymbol));
            m_EntityList.Add(new CMathEntity('²',    "Prime",  "[Ctrl][O] Prime [Return]",   "02033",     '″',enumMathFont.Symbol,                 enumSymbolCategory.MathSymbol));

			createXMLHashTable();
		}
		private void createXMLHashTable()
		{
			int i=0;
			for(i=0;i<m_EntityList.Count;i++){
				object o = m_EntityList[i];
				CMathEntity e = (CMathEntity)o;
                m_EntityHashTable.Add(e.name,e);
                if (e.letter != ' ')
                {
                    m_EntityHashTableByLetter.Add(e.letter, e);
                }
			}
		}
        /// <summary>
        /// Returns a math symbol represented by it's letter
        /// </summary>
        /// <param name="letter"></param>
        /// <returns></returns>
        public CMathEntity getEntityByLetter(char letter)
        {
            object o = m_EntityHashTableByLetter[letter];
            return (CMathEntity)o;
        }
	}
	//! <summary>
	//! This represents a math symbol
	//! </summary>
	public class CMathEntity
    {
        /// <summary>
        /// Symbol name
        /// </summary>
		public string name;
        /// <summary>
        /// hexadecimal code point
        /// </summary>
        public string decl;
        /// <summary>
        /// shortcut command
        /// </summary>
		public string shortcut;
        /// <summary>
        /// unicode
        /// </summary>
        public char code;
        /// <summary>
        /// character representing the symbol
        /// </summary>
		public char letter;
        /// <summary>
        /// math font
        /// </summary>
        public enumMathFont font; 
        /// <summary>
        /// symbol category
        /// </summary>
		public enumSymbolCategory symbolCategory;
        public bool flag = false;
        public string fontName = "";
        public string description = "";

		public CMathEntity(char letter,string name, string shortcut, string decl, char code, enumMathFont font, enumSymbolCategory symbolCategory)
		{
			this.name = name;
			this.decl = decl;
			this.code = code;
			this.letter = letter;
			this.shortcut = shortcut;
			this.font = font;
			this.symbolCategory = symbolCategory;
		}
        public CMathEntity(char letter, string name, string decl, char code, enumMathFont font, enumSymbolCategory symbolCategory)
        {
            this.name = name;
            this.decl = decl;
            this.code = code;
            this.letter = letter;
            this.shortcut = "";
            this.font = font;
            this.symbolCategory = symbolCategory;
        }
	}
}
