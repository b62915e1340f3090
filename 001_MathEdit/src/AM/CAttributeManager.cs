/*
 * Converts between a node's attribute list and typed attribute objects for style, fences,
 * fractions, enclose, actions, MathML and HTML tables and paragraphs. Reads go through att, which
 * trims, and small parsers that fall back to a given default on empty or unreadable text. Writes
 * go through set, which creates the list on first use. Its four-argument form removes an attribute
 * whose text equals the default, so a node saved that way keeps only values that differ. Lengths
 * become pixels in calcUnit, from the em height and dpi the caller passes.
 */
using System;
using System.Drawing;
using System.Globalization;
using MathEdit.Node;

namespace AM
{
	/// <summary>
	/// Reads the MathML and HTML attributes of a node into the attribute classes and writes them
	/// back. A read returns null when the node has no attributes.
	/// </summary>
	public class CAttributeManager
	{
		#region helpers
		/// <summary>
		/// Callers test the Length of this trimmed text, so a value of only blanks reads like no
		/// value at all.
		/// </summary>
		private static string att(CNode node, string name)
		{
			return node.getNamedAttribute(name).Trim();
		}

		/// <summary>
		/// True when the attribute exists even with empty text, which att cannot show. Readers use
		/// it so that mathcolor, mathbackground and mathsize win over their older names whenever
		/// present. For example, an empty mathcolor gives empty text, and the color attribute is
		/// not consulted.
		/// </summary>
		private static bool has(CNode node, string name)
		{
			return node.mAttributes != null && node.mAttributes.getNamedAttribute(name) != null;
		}

		private static string[] words(string val)
		{
			// Splits on spaces, tabs and line breaks and drops empty pieces, so "left  right\n"
			// gives two words and blank text gives none.
			return val.Split(new char[]{' ', '\t', '\n', '\r'}, StringSplitOptions.RemoveEmptyEntries);
		}

		/// <summary>
		/// The enum member named like the text, or def for an unknown name.
		/// </summary>
		private static object toEnum(Type type, string val, object def)
		{
			// Hyphens become underscores and case is ignored, so "Left" parses as left. An unknown
			// name throws inside Enum.Parse and is caught; empty text skips parsing altogether.
			try
			{
				if (val.Length > 0)
					return Enum.Parse(type, val.Replace("-", "_"), true);
			}
			catch {}
			return def;
		}

		/// <summary>
		/// Parses a list of enum names, one per word. Empty text returns def itself; otherwise each
		/// word is parsed on its own with def[0] as its fallback, so def must hold at least one
		/// element. Example: "top bogus" with def {center} gives {top, center}.
		/// </summary>
		private static T[] toEnums<T>(string val, T[] def)
		{
			string[] w = words(val);
			if (w.Length == 0)
				return def;
			T[] result = new T[w.Length];
			for (int i = 0; i < w.Length; i++)
				result[i] = (T)toEnum(typeof(T), w[i], def[0]);
			return result;
		}

		/// <summary>
		/// Joins the names with single spaces, the form toEnums reads; an empty array gives empty
		/// text. The save methods compare this text with the default's, so two lists count as equal
		/// only when every element matches in order.
		/// </summary>
		private static string fromEnums<T>(T[] val)
		{
			string s = "";
			foreach (T v in val)
				s += (s.Length > 0 ? " " : "") + v.ToString();
			return s;
		}

		/// <summary>
		/// Convert.ToInt32 throws on a fraction, extra text or a value outside the int range; each
		/// such case gives def, so "1.5" gives def.
		/// </summary>
		private static int toInt(string val, int def)
		{
			try
			{
				if (val.Length > 0)
					return Convert.ToInt32(val);
			}
			catch {}
			return def;
		}

		/// <summary>
		/// XmlConvert.ToBoolean accepts only true, false, 1 and 0, so "yes" or "TRUE" falls back to
		/// def.
		/// </summary>
		private static bool toBool(string val, bool def)
		{
			try
			{
				if (val.Length > 0)
					return System.Xml.XmlConvert.ToBoolean(val);
			}
			catch {}
			return def;
		}

		/// <summary>
		/// ColorTranslator.FromHtml reads #rrggbb and colour names; anything it rejects gives def.
		/// </summary>
		private static Color toColor(string val, Color def)
		{
			try
			{
				if (val.Length > 0)
					return ColorTranslator.FromHtml(val);
			}
			catch {}
			return def;
		}

		/// <summary>
		/// Always six lowercase hex digits with the alpha channel dropped. For example, R 255, G 0,
		/// B 128 becomes #ff0080.
		/// </summary>
		private static string fromColor(Color c)
		{
			return string.Format("#{0:x2}{1:x2}{2:x2}", c.R, c.G, c.B);
		}

		/// <summary>
		/// Creates the attribute list on the first write, so a node that has none can still be
		/// saved.
		/// </summary>
		private static void set(CNode node, string name, string val)
		{
			if (node.mAttributes == null)
				node.mAttributes = new CAttributeList();
			node.mAttributes.setAttribute(name, val);
		}

		/// <summary>
		/// Writes val, or removes the attribute when val equals the default.
		/// </summary>
		private static void set(CNode node, string name, string val, string def)
		{
			// Texts compare exactly. For example, saveAttributes_Fraction with a thickness of 1
			// passes "1", equal to the default, so the attribute is removed rather than written.
			if (val != def)
			{
				set(node, name, val);
			}
			else if (node.mAttributes != null)
			{
				CAttribute a = node.mAttributes.getNamedAttribute(name);
				if (a != null)
					node.mAttributes.deleteAttribute(a);
			}
		}
		#endregion

		#region units
		/// <summary>
		/// Converts a MathML length to pixels: em, ex, px, in, cm, mm, pt, pc, percent of
		/// defaultValue and the named math spaces. An empty or unreadable value gives defaultValue.
		/// </summary>
		public static int calcUnit(float emHeight, float dpi, string value, double defaultValue)
		{
			// Starts from the default, so an unknown unit, which matches no case below, leaves
			// defaultValue unchanged: "3xx" gives the default.
			double result = defaultValue;
			try
			{
				string val = value.Trim().ToLower();
				switch (val)
				{
					// Named spaces are rewritten as em lengths before parsing, so they scale with
					// emHeight like any other em value.
					case "veryverythinmathspace":	val = "0.0555556em"; break;
					case "verythinmathspace":		val = "0.111111em"; break;
					case "thinmathspace":			val = "0.166667em"; break;
					case "mediummathspace":			val = "0.222222em"; break;
					case "thickmathspace":			val = "0.277778em"; break;
					case "verythickmathspace":		val = "0.333333em"; break;
					case "veryverythickmathspace":	val = "0.388889em"; break;
				}
				if (val.Length > 0)
				{
					string unit = "";
					int n = val.Length;
					// Walks back over trailing letters and percent signs; what is left must be the
					// number. Example: "2.5pt" stops at n = 3, giving unit "pt" and number 2.5. At
					// 96 dpi that is 2.5 * 96 / 72 = 3.33, which rounds to 3.
					while (n > 0 && (char.IsLetter(val[n - 1]) || val[n - 1] == '%'))
						n--;
					unit = val.Substring(n);
					// The invariant culture keeps the decimal point a dot whatever the system
					// settings. Text with no digits, such as "em", leaves an empty number; that
					// throws and is caught, giving the default.
					double number = double.Parse(val.Substring(0, n), CultureInfo.InvariantCulture);
					switch (unit)
					{
						case "em":	result = number * emHeight; break;
						// An ex is taken as half the em height.
						case "ex":	result = number * emHeight / 2; break;
						case "px":
						case "":	result = number; break;
						case "in":	result = number * dpi; break;
						case "cm":	result = number * dpi / 2.54; break;
						case "mm":	result = number * dpi / 25.4; break;
						case "pt":	result = number * dpi / 72; break;
						case "pc":	result = number * dpi / 6; break;
						// A percentage is of defaultValue: "50%" with a default of 200 gives 100.
						case "%":	result = number * defaultValue / 100; break;
					}
				}
			}
			catch
			{
				result = defaultValue;
			}
			// Math.Round rounds halves to even, so 2.5 pixels gives 2 and 3.5 gives 4.
			return (int)Math.Round(result);
		}

		public static int getAttribute_UnitValue(float emHeight, float dpi, CNode node, string name, double defaultValue)
		{
			return calcUnit(emHeight, dpi, att(node, name), defaultValue);
		}
		#endregion

		#region style
		/// <summary>
		/// For nodes other than mstyle: displaystyle and scriptlevel are not read.
		/// </summary>
		public static CStyleAttributes readStyleAttributes(CNode node)
		{
			return readStyleAttributes(node, false);
		}

		/// <summary>
		/// Reads mathvariant, mathcolor, mathbackground and mathsize (and the older fontweight,
		/// fontstyle, color, background and fontsize). An mstyle also gives displaystyle and
		/// scriptlevel.
		/// </summary>
		public static CStyleAttributes readStyleAttributes(CNode node, bool bMStyle)
		{
			if (node.mAttributes == null)
				return null;
			CStyleAttributes style = new CStyleAttributes();
			// Records whether any style attribute was found; a node whose attributes are all
			// unrelated still reads as null at the end.
			bool bSet = false;

			string variant = att(node, "mathvariant");
			if (variant.Length > 0)
			{
				style.bmathVariant = true;
				// Substring tests let combined names set several flags. "bold-italic" sets bBold
				// and bItalic, and "bold-sans-serif" sets bBold and bSansserif. Normal,
				// double-struck and monospace must match the whole text.
				style.bBold = variant.IndexOf("bold") != -1;
				style.bItalic = variant.IndexOf("italic") != -1;
				style.bNormal = variant == "normal";
				style.bDoublestruck = variant == "double-struck";
				style.bFraktur = variant.IndexOf("fraktur") != -1;
				style.bScript = variant.IndexOf("script") != -1;
				style.bSansserif = variant.IndexOf("sans-serif") != -1;
				style.bMonospace = variant == "monospace";
				bSet = true;
			}
			// The older fontweight and fontstyle only add bold or italic; they never clear a flag
			// that mathvariant set.
			if (att(node, "fontweight") == "bold")
			{
				style.bBold = true;
				style.bmathVariant = true;
				bSet = true;
			}
			if (att(node, "fontstyle") == "italic")
			{
				style.bItalic = true;
				style.bmathVariant = true;
				bSet = true;
			}

			string color = has(node, "mathcolor") ? att(node, "mathcolor") : att(node, "color");
			if (color.Length > 0)
			{
				// An unreadable colour keeps the class default but still marks bmathcolor as
				// given.
				style.color = toColor(color, style.color);
				style.bmathcolor = true;
				bSet = true;
			}
			string background = has(node, "mathbackground") ? att(node, "mathbackground") : att(node, "background");
			if (background.Length > 0)
			{
				style.bkgcolor = toColor(background, style.bkgcolor);
				style.bmathbackground = true;
				bSet = true;
			}
			string size = has(node, "mathsize") ? att(node, "mathsize") : att(node, "fontsize");
			if (size.Length > 0)
			{
				// The size stays as raw text here and is not converted to pixels.
				style.fontsize = size;
				style.bmathsize = true;
				bSet = true;
			}

			if (bMStyle)
			{
				string display = att(node, "displaystyle");
				if (display.Length > 0)
				{
					// Text that toBool cannot read gives inline, the same as false.
					style.ScriptStyle = toBool(display, false) ? enumScriptStyle.display : enumScriptStyle.inline;
					bSet = true;
				}
				// Only these exact strings count; "3" or "+3" is ignored and does not mark the
				// style as set.
				switch (att(node, "scriptlevel"))
				{
					case "0":	style.ScriptLevel = enumScriptLevel.set0; bSet = true; break;
					case "1":	style.ScriptLevel = enumScriptLevel.set1; bSet = true; break;
					case "2":	style.ScriptLevel = enumScriptLevel.set2; bSet = true; break;
					case "+1":	style.ScriptLevel = enumScriptLevel.incrementBy1; bSet = true; break;
					case "+2":	style.ScriptLevel = enumScriptLevel.incrementBy2; bSet = true; break;
					case "-1":	style.ScriptLevel = enumScriptLevel.decrementBy1; bSet = true; break;
					case "-2":	style.ScriptLevel = enumScriptLevel.decrementBy2; bSet = true; break;
				}
			}
			if (!bSet)
				return null;
			return style;
		}

		/// <summary>
		/// Rebuilds a mathvariant name from the flags, the reverse of the substring tests in
		/// readStyleAttributes. Double-struck and monospace return at once. Fraktur outranks
		/// script, and script outranks sans-serif. Italic is added only when none of those three is
		/// set, or inside the sans-serif form. Example: bold and italic give "bold-italic"; bold,
		/// sans-serif and italic give "bold-sans-serif-italic"; no flags give empty text.
		/// </summary>
		private static string mathvariant(CStyleAttributes s)
		{
			string v = "";
			if (s.bDoublestruck)
				return "double-struck";
			if (s.bMonospace)
				return "monospace";
			if (s.bBold)
				v = "bold";
			if (s.bFraktur)
				v += (v.Length > 0 ? "-" : "") + "fraktur";
			else if (s.bScript)
				v += (v.Length > 0 ? "-" : "") + "script";
			else if (s.bSansserif)
				v = (v.Length > 0 ? "bold-" : "") + "sans-serif" + (s.bItalic ? "-italic" : "");
			else if (s.bItalic)
				v += (v.Length > 0 ? "-" : "") + "italic";
			if (v.Length == 0 && s.bNormal)
				v = "normal";
			return v;
		}

		/// <summary>
		/// Writes to owner the mstyle attributes in which style differs from owner's own style.
		/// </summary>
		public static void saveAttributes_Style(CNode parentNode, CNode owner, CStyleAttributes style)
		{
			// The owner's current style, or a fresh default when it has none, is the base for each
			// comparison below.
			CStyleAttributes baseStyle = owner.styleAttributes;
			if (baseStyle == null)
				baseStyle = new CStyleAttributes();
			if (style == null)
				return;

			string variant = mathvariant(style);
			// These writes use the two-argument set, so an attribute that now matches the base is
			// left on the node, not removed. An empty variant name is written as normal.
			if (variant != mathvariant(baseStyle))
				set(owner, "mathvariant", variant.Length > 0 ? variant : "normal");
			if (style.color != baseStyle.color)
				set(owner, "mathcolor", fromColor(style.color));
			if (style.bkgcolor != baseStyle.bkgcolor)
				set(owner, "mathbackground", fromColor(style.bkgcolor));
			if (style.getMathsize() != baseStyle.getMathsize())
				set(owner, "mathsize", style.getMathsize().Length > 0 ? style.getMathsize() : "normal");
			// A display style that is not_set is never written.
			if (style.ScriptStyle != enumScriptStyle.not_set && style.ScriptStyle != baseStyle.ScriptStyle)
				set(owner, "displaystyle", style.ScriptStyle == enumScriptStyle.display ? "true" : "false");
			// Equal levels map to not_set, which matches no case, so nothing is written.
			switch (style.ScriptLevel == baseStyle.ScriptLevel ? enumScriptLevel.not_set : style.ScriptLevel)
			{
				case enumScriptLevel.set0:			set(owner, "scriptlevel", "0"); break;
				case enumScriptLevel.set1:			set(owner, "scriptlevel", "1"); break;
				case enumScriptLevel.set2:			set(owner, "scriptlevel", "2"); break;
				case enumScriptLevel.incrementBy1:	set(owner, "scriptlevel", "+1"); break;
				case enumScriptLevel.incrementBy2:	set(owner, "scriptlevel", "+2"); break;
				case enumScriptLevel.decrementBy1:	set(owner, "scriptlevel", "-1"); break;
				case enumScriptLevel.decrementBy2:	set(owner, "scriptlevel", "-2"); break;
			}
		}
		#endregion

		#region fenced, fraction, enclose, action
		/// <summary>
		/// An empty open, close or separators attribute reads as "NONE".
		/// </summary>
		public static CFencedAttributes readFencedAttributes(CNode node)
		{
			// Only attributes that exist replace the class defaults: an absent open keeps its
			// default, while open="" becomes NONE.
			if (node.mAttributes == null)
				return null;
			CFencedAttributes a = new CFencedAttributes();
			if (has(node, "open"))
				a.open = att(node, "open").Length > 0 ? att(node, "open") : "NONE";
			if (has(node, "close"))
				a.close = att(node, "close").Length > 0 ? att(node, "close") : "NONE";
			if (has(node, "separators"))
			{
				// Only spaces are removed, so ", ;" becomes ",;", while a tab between separators
				// stays.
				string sep = att(node, "separators").Replace(" ", "");
				a.separators = sep.Length > 0 ? sep : "NONE";
			}
			return a;
		}

		/// <summary>
		/// NONE is written as empty text. A value equal to "(", ")" or "," removes the attribute
		/// instead. The reader turns an empty value back into NONE.
		/// </summary>
		public static void saveAttributes_Fenced(CNode node, CFencedAttributes a)
		{
			set(node, "open", a.open == "NONE" ? "" : a.open, "(");
			set(node, "close", a.close == "NONE" ? "" : a.close, ")");
			set(node, "separators", a.separators == "NONE" ? "" : a.separators, ",");
		}

		/// <summary>
		/// Passes an em height of 0 and 96 dpi, so em and ex lengths come out as 0 pixels, while px
		/// and absolute units are converted at 96 dpi.
		/// </summary>
		public static CFractionAttributes readFractionAttributes(CNode node)
		{
			return readFractionAttributes(0, 96, node);
		}

		/// <summary>
		/// linethickness is a multiple of the normal bar: thin and medium 1, thick 2, a number as
		/// given; a length is turned into pixels.
		/// </summary>
		public static CFractionAttributes readFractionAttributes(float emHeight, float dpi, CNode node)
		{
			if (node.mAttributes == null)
				return null;
			CFractionAttributes a = new CFractionAttributes();
			string thickness = att(node, "linethickness");
			if (thickness == "thick")
				a.linethickness = 2;
			else if (thickness.Length > 0 && thickness != "thin" && thickness != "medium")
				a.linethickness = calcUnit(emHeight, dpi, thickness, 1);
			a.numalign = (enum_fracalign)toEnum(typeof(enum_fracalign), att(node, "numalign"), a.numalign);
			a.denomalign = (enum_fracalign)toEnum(typeof(enum_fracalign), att(node, "denomalign"), a.denomalign);
			a.bevelled = toBool(att(node, "bevelled"), false);
			return a;
		}

		/// <summary>
		/// The defaults compared against are 1, center and false; a field at its default removes
		/// the attribute.
		/// </summary>
		public static void saveAttributes_Fraction(CNode node, CFractionAttributes a)
		{
			set(node, "linethickness", a.linethickness.ToString(), "1");
			set(node, "numalign", a.numalign.ToString(), enum_fracalign.center.ToString());
			set(node, "denomalign", a.denomalign.ToString(), enum_fracalign.center.ToString());
			set(node, "bevelled", a.bevelled ? "true" : "false", "false");
		}

		public static CEncloseAttributes readEncloseAttributes(CNode node)
		{
			if (node.mAttributes == null)
				return null;
			CEncloseAttributes a = new CEncloseAttributes();
			// Only the first word of notation is used: "box circle" reads as box, and an unknown
			// first word keeps the class default.
			string[] w = words(att(node, "notation"));
			if (w.Length > 0)
				a.notation = (enum_EncloseNotation)toEnum(typeof(enum_EncloseNotation), w[0], a.notation);
			return a;
		}

		public static CActionAttributes readActionAttributes(CNode node)
		{
			if (node.mAttributes == null)
				return null;
			CActionAttributes a = new CActionAttributes();
			string type = att(node, "actiontype");
			if (type.Length > 0)
			{
				// The raw text is kept beside the parsed value; names not in enum_actiontype parse
				// as other.
				a.m_sActiontype = type;
				a.actiontype = (enum_actiontype)toEnum(typeof(enum_actiontype), type, enum_actiontype.other);
			}
			// An empty or unreadable selection gives 1.
			a.selection = toInt(att(node, "selection"), 1);
			return a;
		}

		/// <summary>
		/// The type "other" keeps the text the node had.
		/// </summary>
		public static void saveAttributes_Action(CNode node, CActionAttributes a)
		{
			// The action type is written even when it matches a default, since this uses the
			// two-argument set.
			if (a.actiontype == enum_actiontype.other)
				set(node, "actiontype", a.m_sActiontype);
			else
				set(node, "actiontype", a.actiontype.ToString());
			set(node, "selection", a.selection.ToString(), "1");
		}
		#endregion

		#region tables
		public static CTableAttributes readTableAttributes(CNode node)
		{
			if (node.mAttributes == null)
				return null;
			CTableAttributes a = new CTableAttributes();
			// Only the first word of align is used, so "center 2" reads as center and the number
			// after it is dropped.
			string[] align = words(att(node, "align"));
			if (align.Length > 0)
				a.align = (enum_align)toEnum(typeof(enum_align), align[0], a.align);
			a.rowalign = toEnums(att(node, "rowalign"), a.rowalign);
			a.colalign = toEnums(att(node, "columnalign"), a.colalign);
			// Spacings are kept as raw words and are not converted to pixels.
			if (words(att(node, "rowspacing")).Length > 0)
				a.rowspacing = words(att(node, "rowspacing"));
			if (words(att(node, "columnspacing")).Length > 0)
				a.columnspacing = words(att(node, "columnspacing"));
			a.rowlines = toEnums(att(node, "rowlines"), a.rowlines);
			a.columnlines = toEnums(att(node, "columnlines"), a.columnlines);
			a.frame = (enum_lines)toEnum(typeof(enum_lines), att(node, "frame"), a.frame);
			if (att(node, "framespacing").Length > 0)
				a.framespacing = att(node, "framespacing");
			a.equalrows = toBool(att(node, "equalrows"), false);
			a.equalcolumns = toBool(att(node, "equalcolumns"), false);
			a.displaystyle = toBool(att(node, "displaystyle"), false);
			// The label side is read from the side attribute.
			a.labelside = (enum_labelside)toEnum(typeof(enum_labelside), att(node, "side"), a.labelside);
			if (att(node, "minlabelspacing").Length > 0)
				a.minlabelspacing = att(node, "minlabelspacing");
			return a;
		}

		public static void saveAttributes_Table(CNode node, CTableAttributes a)
		{
			// A fresh CTableAttributes supplies the defaults, so any field equal to the class
			// default removes its attribute.
			CTableAttributes d = new CTableAttributes();
			set(node, "align", a.align.ToString(), d.align.ToString());
			set(node, "rowalign", fromEnums(a.rowalign), fromEnums(d.rowalign));
			set(node, "columnalign", fromEnums(a.colalign), fromEnums(d.colalign));
			set(node, "rowspacing", string.Join(" ", a.rowspacing), string.Join(" ", d.rowspacing));
			set(node, "columnspacing", string.Join(" ", a.columnspacing), string.Join(" ", d.columnspacing));
			set(node, "rowlines", fromEnums(a.rowlines), fromEnums(d.rowlines));
			set(node, "columnlines", fromEnums(a.columnlines), fromEnums(d.columnlines));
			set(node, "frame", a.frame.ToString(), d.frame.ToString());
			set(node, "framespacing", a.framespacing, d.framespacing);
			set(node, "equalrows", a.equalrows ? "true" : "false", "false");
			set(node, "equalcolumns", a.equalcolumns ? "true" : "false", "false");
			set(node, "displaystyle", a.displaystyle ? "true" : "false", "false");
			set(node, "side", a.labelside.ToString(), d.labelside.ToString());
			set(node, "minlabelspacing", a.minlabelspacing, d.minlabelspacing);
		}

		public static CTableRowAttributes readTableRowAttributes(CNode node)
		{
			if (node.mAttributes == null)
				return null;
			CTableRowAttributes a = new CTableRowAttributes();
			a.rowalign = (enum_rowalign)toEnum(typeof(enum_rowalign), att(node, "rowalign"), a.rowalign);
			a.colalign = toEnums(att(node, "columnalign"), a.colalign);
			return a;
		}

		/// <summary>
		/// The column list is compared with the single word enherited, so only a one-element list
		/// of that value removes the attribute.
		/// </summary>
		public static void saveAttributes_TableRow(CNode node, CTableRowAttributes a)
		{
			set(node, "rowalign", a.rowalign.ToString(), enum_rowalign.enherited.ToString());
			set(node, "columnalign", fromEnums(a.colalign), enum_colalign.enherited.ToString());
		}

		public static CTableCellAttributes readTableCellAttributes(CNode node)
		{
			if (node.mAttributes == null)
				return null;
			CTableCellAttributes a = new CTableCellAttributes();
			a.rowalign = (enum_rowalign)toEnum(typeof(enum_rowalign), att(node, "rowalign"), a.rowalign);
			a.colalign = (enum_colalign)toEnum(typeof(enum_colalign), att(node, "columnalign"), a.colalign);
			// Spans are at least 1: "0", "-2" or unreadable text all give 1.
			a.rowspan = Math.Max(toInt(att(node, "rowspan"), 1), 1);
			a.colspan = Math.Max(toInt(att(node, "columnspan"), 1), 1);
			return a;
		}

		public static void saveAttributes_TableCell(CNode node, CTableCellAttributes a)
		{
			set(node, "rowalign", a.rowalign.ToString(), enum_rowalign.enherited.ToString());
			set(node, "columnalign", a.colalign.ToString(), enum_colalign.enherited.ToString());
			set(node, "rowspan", a.rowspan.ToString(), "1");
			set(node, "columnspan", a.colspan.ToString(), "1");
		}

		private static string htmlColor(CNode node)
		{
			// A background-color in the style attribute wins over the HTML bgcolor attribute.
			string color = CSS.CStyleAttribute.getStyleAttribute(node, "background-color");
			if (color.Length == 0)
				color = att(node, "bgcolor");
			return color;
		}

		/// <summary>
		/// HTML valign reads as the row alignment (middle as center), align as the column
		/// alignment.
		/// </summary>
		private static enum_rowalign valign(CNode node, enum_rowalign def)
		{
			// "middle" is read as center; other words such as top or baseline go to toEnum as they
			// are.
			string v = att(node, "valign");
			return (enum_rowalign)toEnum(typeof(enum_rowalign), v == "middle" ? "center" : v, def);
		}

		public static CHTMLTableAttributes readHTMLTableAttributes(CNode node)
		{
			if (node.mAttributes == null)
				return null;
			CHTMLTableAttributes a = new CHTMLTableAttributes();
			a.align = (enum_colalign)toEnum(typeof(enum_colalign), att(node, "align"), a.align);
			// The table's valign becomes a one-element row alignment list, falling back to the
			// first class default.
			a.rowalign = new enum_rowalign[]{valign(node, a.rowalign[0])};
			a.background_color = htmlColor(node);
			// border defaults to 0 here rather than to the class value.
			a.border = toInt(att(node, "border"), 0);
			a.cellspacing = toInt(att(node, "cellspacing"), a.cellspacing);
			a.cellpadding = toInt(att(node, "cellpadding"), a.cellpadding);
			a.width = att(node, "width");
			return a;
		}

		public static CHTMLTableRowAttributes readHTMLTableRowAttributes(CNode node)
		{
			if (node.mAttributes == null)
				return null;
			CHTMLTableRowAttributes a = new CHTMLTableRowAttributes();
			a.rowalign = valign(node, a.rowalign);
			// The row's align becomes a one-element column alignment list.
			a.colalign = new enum_colalign[]{(enum_colalign)toEnum(typeof(enum_colalign), att(node, "align"), a.colalign[0])};
			a.background_color = htmlColor(node);
			return a;
		}

		public static CHTMLTableCellAttributes readHTMLTableCellAttributes(CNode node)
		{
			if (node.mAttributes == null)
				return null;
			CHTMLTableCellAttributes a = new CHTMLTableCellAttributes();
			a.rowalign = valign(node, a.rowalign);
			a.colalign = (enum_colalign)toEnum(typeof(enum_colalign), att(node, "align"), a.colalign);
			a.rowspan = Math.Max(toInt(att(node, "rowspan"), 1), 1);
			// The HTML name colspan is read here, where the MathML cell reader uses columnspan.
			a.colspan = Math.Max(toInt(att(node, "colspan"), 1), 1);
			a.background_color = htmlColor(node);
			a.width = att(node, "width");
			return a;
		}
		#endregion

		#region paragraph
		/// <summary>
		/// Margins and alignment from the style attribute (margin-left, margin-right,
		/// text-align); percentages are of the text width.
		/// </summary>
		public static CParagraphStyleAttributes readParagraphStyleAttributes(CNode node, float emHeight, float dpi, int textWidth)
		{
			if (node.mAttributes == null)
				return null;
			CParagraphStyleAttributes a = new CParagraphStyleAttributes();
			string left = CSS.CStyleAttribute.getStyleAttribute(node, "margin-left");
			string right = CSS.CStyleAttribute.getStyleAttribute(node, "margin-right");
			if (left.Length > 0)
				a.leftMargin = calcUnit(emHeight, dpi, left, textWidth);
			if (right.Length > 0)
				a.rightMargin = calcUnit(emHeight, dpi, right, textWidth);
			string align = CSS.CStyleAttribute.getStyleAttribute(node, "text-align");
			// A CSS text-align wins over the HTML align attribute. A value such as justify, which
			// is not in enum_colalign, keeps the class default.
			if (align.Length == 0)
				align = att(node, "align");
			a.align = (enum_colalign)toEnum(typeof(enum_colalign), align, a.align);
			return a;
		}
		#endregion
	}
}
