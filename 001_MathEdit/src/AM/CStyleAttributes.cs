/*
 * Holds one node's style state: text-variant flags, script level and style, colours, size, font
 * family, class and an optional link. copyTo transfers every field to another instance, taking the
 * link from link.clone() instead of passing the same reference. Equality comes in layers.
 * isSameMath compares the fields an mstyle element carries, and isSame adds underline, font
 * family, class and the link test from isSameLink. getMathsize turns the two size fields into one
 * mathsize string.
 */
using System.Drawing;
using System.Globalization;

namespace AM
{
	/// <summary>
	/// Text and math style of a node. The b-flags mathcolor, mathbackground, mathsize and
	/// mathVariant tell which groups were set on the node itself rather than inherited.
	/// </summary>
	public class CStyleAttributes
	{
		public bool bStyleRoot = false;
		public bool bCSS_Level = false;

		public bool bNormal = false;
		public bool bBold = false;
		public bool bItalic = false;
		public bool bUnderline = false;
		public bool bDoublestruck = false;
		public bool bFraktur = false;
		public bool bMonospace = false;
		public bool bSansserif = false;
		public bool bScript = false;

		public bool bmathcolor = false;
		public bool bmathbackground = false;
		public bool bmathsize = false;
		public bool bmathVariant = false;

		public enumScriptLevel ScriptLevel = enumScriptLevel.not_set;
		public enumScriptStyle ScriptStyle = enumScriptStyle.not_set;

		public Color color = Color.Black;
		public Color bkgcolor = Color.White;
		public double fontSizeFactor = 1;
		public string fontsize = "";
		public string fontFamily = "";
		public string sClass = "";
		public MathEdit.CHTML_Link link = null;

		public CStyleAttributes()
		{
		}

		public void copyTo(CStyleAttributes target)
		{
			target.bStyleRoot = bStyleRoot;
			target.bCSS_Level = bCSS_Level;
			target.bNormal = bNormal;
			target.bBold = bBold;
			target.bItalic = bItalic;
			target.bUnderline = bUnderline;
			target.bDoublestruck = bDoublestruck;
			target.bFraktur = bFraktur;
			target.bMonospace = bMonospace;
			target.bSansserif = bSansserif;
			target.bScript = bScript;
			target.bmathcolor = bmathcolor;
			target.bmathbackground = bmathbackground;
			target.bmathsize = bmathsize;
			target.bmathVariant = bmathVariant;
			target.ScriptLevel = ScriptLevel;
			target.ScriptStyle = ScriptStyle;
			target.color = color;
			target.bkgcolor = bkgcolor;
			target.fontSizeFactor = fontSizeFactor;
			target.fontsize = fontsize;
			target.fontFamily = fontFamily;
			target.sClass = sClass;
			// The target's link is cleared first, so a target that had a link ends up with none
			// when this instance has none.
			target.link = null;
			if (link != null)
				target.link = link.clone();
		}

		/// <summary>
		/// Compares what an mstyle element carries: colours, size, variant and script settings.
		/// </summary>
		public bool isSameMath(CStyleAttributes other)
		{
			// Neither this method nor isSame compares bStyleRoot, bCSS_Level or the four
			// set-on-node flags bmathcolor, bmathbackground, bmathsize and bmathVariant.
			return color == other.color
				&& bkgcolor == other.bkgcolor
				&& fontSizeFactor == other.fontSizeFactor
				&& fontsize == other.fontsize
				&& bNormal == other.bNormal
				&& bBold == other.bBold
				&& bItalic == other.bItalic
				&& bDoublestruck == other.bDoublestruck
				&& bFraktur == other.bFraktur
				&& bMonospace == other.bMonospace
				&& bSansserif == other.bSansserif
				&& bScript == other.bScript
				&& ScriptLevel == other.ScriptLevel
				&& ScriptStyle == other.ScriptStyle;
		}

		public bool isSame(CStyleAttributes other)
		{
			return isSameMath(other)
				&& bUnderline == other.bUnderline
				&& fontFamily == other.fontFamily
				&& sClass == other.sClass
				&& isSameLink(other);
		}

		public bool isSameLink(CStyleAttributes other)
		{
			// Two null links count as equal, and one null link against a set one counts as
			// different.
			if (link == null || other.link == null)
				return link == null && other.link == null;
			// Links match when LinkType, href and name are all equal.
			return link.LinkType == other.link.LinkType
				&& link.href == other.link.href
				&& link.name == other.link.name;
		}

		/// <summary>
		/// The mathsize value: the named or CSS size if one is set, otherwise the factor in
		/// percent ("125%"), or "" for the normal size.
		/// </summary>
		public string getMathsize()
		{
			// A non-empty fontsize takes precedence over fontSizeFactor.
			if (fontsize.Length > 0)
				return fontsize;
			if (fontSizeFactor == 1)
				return "";
			// Invariant culture keeps a decimal point in any locale. For example, a factor of
			// 1.125 gives "112.5%" and 0.5 gives "50%".
			return (fontSizeFactor * 100).ToString(CultureInfo.InvariantCulture) + "%";
		}
	}
}
