using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

using MathEdit.Node;
using MathEdit.Types;
using Garlanix.FontCollection;
using Garlanix.MathML.Entities;
using Garlanix.SciWriter_DocumentProperties;

namespace MathEdit.Graphics
{
	/// <summary>
	/// The drawing device of the layouts: chooses the font of a node, measures text and draws
	/// text, lines, fences and images. Layout coordinates are shifted by the origin when drawn.
	/// </summary>
	public class CGraphics
	{
		private System.Drawing.Graphics m_g = null;
		private bool m_bAntiAlias = true;
		private bool m_b256ColorMode = false;
		private int m_oX = 0;
		private int m_oY = 0;
		private float m_TextSize = 18.0f;

		private CFontCollection m_FontCollection = null;
		private CMathEntityCollection m_EntityCollection = null;
		private CMathMLEntityManager m_MathMLEntityManager = null;
		private CFontMetrics m_FontMetrics = new CFontMetrics();
		private CImageCache m_ImageCache = new CImageCache();
		private Hashtable m_Fonts = new Hashtable();
		private StringFormat m_Format;

		private string m_TextFont = "Times New Roman";
		private string m_HeadingFont = "Times New Roman";
		private int[] m_HeadingSizes = {200, 150, 117, 100, 83, 67};

		/// <summary>
		/// Size factors of a first theorem title (heading level 10) and its author line (11).
		/// </summary>
		public double m_dFontText_Title = 1.5;
		public double m_dFontText_Title_Author = 1.2;

		/// <summary>
		/// Families the code names and the family of the font package that stands in for each,
		/// used when the font collection holds the stand-in.
		/// </summary>
		private static readonly string[,] m_StandIns = {
			{"Times New Roman", "DejaVu Serif"},
			{"Arial", "DejaVu Sans"},
			{"Courier New", "DejaVu Sans Mono"},
			{"Symbol", "DejaVu Sans"},
			{"ESSTIX", "DejaVu Sans"}};

		public CGraphics()
		{
			m_Format = new StringFormat(StringFormat.GenericTypographic);
			m_Format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;
		}

		#region device setup
		public void SetGraphicsDevice(System.Drawing.Graphics g, bool bAntiAlias, bool b256ColorMode)
		{
			m_g = g;
			m_bAntiAlias = bAntiAlias;
			m_b256ColorMode = b256ColorMode;
			if (m_g == null)
				return;
			if (m_bAntiAlias && !m_b256ColorMode)
			{
				m_g.TextRenderingHint = TextRenderingHint.AntiAlias;
				m_g.SmoothingMode = SmoothingMode.AntiAlias;
			}
			else
			{
				m_g.TextRenderingHint = TextRenderingHint.SingleBitPerPixelGridFit;
				m_g.SmoothingMode = SmoothingMode.None;
			}
		}

		public void SetOrigin(int oX, int oY)
		{
			m_oX = oX;
			m_oY = oY;
		}

		/// <summary>
		/// The base font size in points; every node size is a factor of it.
		/// </summary>
		public void setTextSize(float size)
		{
			if (size > 0)
				m_TextSize = size;
		}

		public void setFontStyle(CSciWriter_DocumentProperties properties)
		{
			if (properties.General_Text.Font_Family.Length > 0)
				m_TextFont = properties.General_Text.Font_Family;
			if (properties.Headings.Font_Family.Length > 0)
				m_HeadingFont = properties.Headings.Font_Family;
			m_HeadingSizes = new int[]{properties.Headings.Font_Size_H1, properties.Headings.Font_Size_H2,
				properties.Headings.Font_Size_H3, properties.Headings.Font_Size_H4,
				properties.Headings.Font_Size_H5, properties.Headings.Font_Size_H6};
			setTextSize(properties.General_Text.Font_Size);
		}

		public void setFontCollection(CFontCollection fontCollection)
		{
			m_FontCollection = fontCollection;
			m_Fonts.Clear();
		}

		public void setEntityCollection(CMathEntityCollection entityCollection)
		{
			m_EntityCollection = entityCollection;
		}

		public void setMathMLEntityManager(CMathMLEntityManager entityManager)
		{
			m_MathMLEntityManager = entityManager;
		}

		public void Clear_ImageCache()
		{
			m_ImageCache.clear();
		}

		public float GetDPI()
		{
			if (m_g != null)
				return m_g.DpiX;
			return 96;
		}
		#endregion

		#region fonts
		private static bool isEntity(CNode node)
		{
			return node.m_Entity != null || (node.fontName != null && node.fontName.Length > 0);
		}

		private static bool isMath(CNode node)
		{
			return node.mType != null && node.mType.Namespace == enumNamespace.mathML;
		}

		/// <summary>
		/// Font size in points: base size, the style's size factor, heading size, and 0.71 per
		/// script level down to 8 pt. An entity without a style of its own takes its parent's.
		/// </summary>
		private float fontSize(CNode node, AM.CStyleAttributes style)
		{
			CNode sizeNode = node;
			if (node != null && style == null && isEntity(node) && node.parentNode != null)
			{
				sizeNode = node.parentNode;
				style = sizeNode.styleAttributes;
			}
			double size = m_TextSize;
			if (style != null && style.fontSizeFactor > 0)
				size *= style.fontSizeFactor;
			if (sizeNode != null)
			{
				int level = sizeNode.HTML_HeaderLevel;
				if (!isMath(sizeNode) && level >= 1 && level <= 6)
					size = size * m_HeadingSizes[level - 1] / 100.0;
				else if (!isMath(sizeNode) && level == 10)
					size *= m_dFontText_Title;
				else if (!isMath(sizeNode) && level == 11)
					size *= m_dFontText_Title_Author;
				if (isMath(sizeNode) && sizeNode.mathML_ScriptLevel > 0)
					size = Math.Max(size * Math.Pow(0.71, sizeNode.mathML_ScriptLevel), Math.Min(size, 8.0));
			}
			return (float)Math.Max(size, 1.0);
		}

		private FontStyle fontStyle(CNode node, AM.CStyleAttributes style)
		{
			int textStyle = enum_textStyle.regular;
			if (node != null && isEntity(node))
				return FontStyle.Regular;
			try
			{
				if (node != null && style == node.styleAttributes)
					textStyle = node.resulting_textStyle;
				else if (style != null)
				{
					if (style.bBold)
						textStyle |= enum_textStyle.bold;
					if (style.bItalic && !style.bNormal)
						textStyle |= enum_textStyle.italic;
					if (style.bUnderline)
						textStyle |= enum_textStyle.underline;
				}
			}
			catch {}
			FontStyle fs = FontStyle.Regular;
			if ((textStyle & enum_textStyle.bold) == enum_textStyle.bold)
				fs |= FontStyle.Bold;
			if ((textStyle & enum_textStyle.italic) == enum_textStyle.italic)
				fs |= FontStyle.Italic;
			if ((textStyle & enum_textStyle.underline) == enum_textStyle.underline)
				fs |= FontStyle.Underline;
			if (node != null && !isMath(node) && node.HTML_HeaderLevel > 0)
				fs |= FontStyle.Bold;
			return fs;
		}

		private string fontFamily(CNode node, AM.CStyleAttributes style)
		{
			if (node != null && isEntity(node) && node.fontName.Length > 0)
				return node.fontName;
			if (style != null && style.fontFamily.Length > 0)
				return style.fontFamily;
			if (style != null && style.bMonospace)
				return "Courier New";
			if (style != null && style.bSansserif)
				return "Arial";
			if (node != null && !isMath(node))
				return node.HTML_HeaderLevel > 0 ? m_HeadingFont : m_TextFont;
			return "Times New Roman";
		}

		/// <summary>
		/// A family from the font collection, the collection's stand-in for a named family, or
		/// the system family of that name. A collection family the device cannot measure (as
		/// memory fonts under Mono) is taken from the system by its name.
		/// </summary>
		private Font createFont(string family, float size, FontStyle style)
		{
			FontFamily ff = null;
			if (m_FontCollection != null)
			{
				ff = m_FontCollection.getFontFamily(family);
				for (int i = 0; ff == null && i < m_StandIns.GetLength(0); i++)
				{
					if (family.StartsWith(m_StandIns[i, 0]))
						ff = m_FontCollection.getFontFamily(m_StandIns[i, 1]);
				}
			}
			if (ff != null)
			{
				family = ff.Name;
				try
				{
					Font font = new Font(ff, size, style, GraphicsUnit.Point);
					font.FontFamily.GetEmHeight(style);
					return font;
				}
				catch {}
			}
			return new Font(family, size, style, GraphicsUnit.Point);
		}

		private Font cachedFont(string family, float size, FontStyle style)
		{
			string key = family + "|" + size.ToString() + "|" + ((int)style).ToString();
			Font font = (Font)m_Fonts[key];
			if (font == null)
			{
				font = createFont(family, size, style);
				m_Fonts[key] = font;
			}
			return font;
		}

		public Font getFont(CNode node, AM.CStyleAttributes style)
		{
			return cachedFont(fontFamily(node, style), fontSize(node, style), fontStyle(node, style));
		}

		private float emPixel(Font font)
		{
			return font.SizeInPoints * GetDPI() / 72f;
		}

		private int ascent(Font font)
		{
			FontFamily ff = font.FontFamily;
			return (int)Math.Round(emPixel(font) * ff.GetCellAscent(font.Style) / ff.GetEmHeight(font.Style));
		}

		private int descent(Font font)
		{
			FontFamily ff = font.FontFamily;
			return (int)Math.Round(emPixel(font) * ff.GetCellDescent(font.Style) / ff.GetEmHeight(font.Style));
		}

		private System.Drawing.Graphics device()
		{
			if (m_g == null)
				m_g = System.Drawing.Graphics.FromImage(new Bitmap(1, 1));
			return m_g;
		}

		private int width(Font font, string s)
		{
			if (s == null || s.Length == 0)
				return 0;
			return (int)Math.Ceiling(device().MeasureString(s, font, PointF.Empty, m_Format).Width);
		}
		#endregion

		#region measuring
		/// <summary>
		/// Measures the node's text and makes it the size of the node's box.
		/// </summary>
		public SizeF MeasureString(CNode node, AM.CStyleAttributes style)
		{
			return MeasureString(node, style, node.text);
		}

		/// <summary>
		/// Measures s in the node's font and makes it the size of the node's box: the width of s,
		/// the font's ascent plus descent as height and the ascent as baseline.
		/// </summary>
		public SizeF MeasureString(CNode node, AM.CStyleAttributes style, string s)
		{
			Font font = getFont(node, style);
			int w = width(font, s);
			int b = ascent(font);
			int h = b + descent(font);
			if (node.layout != null)
			{
				node.layout.w(w);
				node.layout.h(h);
				node.layout.b(b);
			}
			return new SizeF(w, h);
		}

		public int MeasureStringWidth(CNode node, AM.CStyleAttributes style, string s)
		{
			return width(getFont(node, style), s);
		}

		public int MeasureStringBase(CNode node, AM.CStyleAttributes style, string s)
		{
			return ascent(getFont(node, style));
		}

		public int MeasureStringHeight(CNode node, AM.CStyleAttributes style, string s)
		{
			Font font = getFont(node, style);
			return ascent(font) + descent(font);
		}

		public int MeasureStringHeight(Font font)
		{
			return ascent(font) + descent(font);
		}

		public float GetEMHeight_in_Pixel(CNode node, AM.CStyleAttributes style)
		{
			return emPixel(getFont(node, style));
		}

		private static float spaceFactor(enumSpace space)
		{
			switch (space)
			{
				case enumSpace.veryverythinspace:	return 1f / 18f;
				case enumSpace.verythinspace:		return 2f / 18f;
				case enumSpace.thinspace:			return 3f / 18f;
				case enumSpace.mediumspace:			return 4f / 18f;
			}
			return 5f / 18f;
		}

		/// <summary>
		/// A MathML named space in pixels for the node's font.
		/// </summary>
		public float GetEMSpace(enumSpace space, CNode node, AM.CStyleAttributes style)
		{
			return spaceFactor(space) * GetEMHeight_in_Pixel(node, style);
		}

		public float GetEMSpace(enumSpace space, float fontSize, string fontFamily)
		{
			return spaceFactor(space) * emPixel(cachedFont(fontFamily, fontSize, FontStyle.Regular));
		}

		/// <summary>
		/// Thickness of a fraction bar or radical line: a twentieth of the em, at least 1 pixel.
		/// </summary>
		public int getLineHeight(CNode node)
		{
			return Math.Max(1, (int)Math.Round(GetEMHeight_in_Pixel(node, node.styleAttributes) / 20f));
		}

		public int getLineHeight_Strong(CNode node)
		{
			return Math.Max(1, (int)Math.Round(GetEMHeight_in_Pixel(node, node.styleAttributes) / 12f));
		}

		/// <summary>
		/// Height of the math axis (the middle of a minus sign) above the baseline.
		/// </summary>
		public int get_BaseLine_Shift(CNode node)
		{
			Font font = getFont(node, node.styleAttributes);
			float shift = emPixel(font) / 4f + m_FontMetrics.get_ESSTIX_Base_Shift(device(), font.Name, font);
			return (int)Math.Round(shift);
		}

		/// <summary>
		/// Indent of a footnote text: one and a half em.
		/// </summary>
		public int GetFootnoteMargin(CNode node)
		{
			return (int)Math.Round(1.5f * GetEMHeight_in_Pixel(node, null));
		}

		/// <summary>
		/// The box of one "X" in the node's font: its width and the font height.
		/// </summary>
		public Rectangle GetNormBox(CNode node, AM.CStyleAttributes style)
		{
			Font font = getFont(node, style);
			return new Rectangle(0, 0, width(font, "X"), ascent(font) + descent(font));
		}

		/// <summary>
		/// True when a box of height h and baseline b is no taller than one line of text whose
		/// ascent is nNormBase.
		/// </summary>
		public bool IsNormSize(int h, int b, int nNormBase)
		{
			return b <= nNormBase + 1 && h - b <= nNormBase / 3 + 1;
		}

		/// <summary>
		/// True when the node's font is too small to be read (an em under 6 pixels).
		/// </summary>
		public bool TINY(CNode node, AM.CStyleAttributes style)
		{
			return GetEMHeight_in_Pixel(node, style) < 6f;
		}

		/// <summary>
		/// Sizes the node's box to the image plus its border; false when it cannot be read.
		/// </summary>
		public bool MeasureImage(CNode node, int border, string file)
		{
			Image image = getImage(file);
			if (image == null)
				return false;
			float dpi = GetDPI();
			int w = (int)Math.Round(image.Width * dpi / image.HorizontalResolution);
			int h = (int)Math.Round(image.Height * dpi / image.VerticalResolution);
			node.layout.w(w + 2 * border);
			node.layout.h(h + 2 * border);
			node.layout.b(h + 2 * border);
			return true;
		}

		private Image getImage(string file)
		{
			if (!m_ImageCache.Contains(file))
				m_ImageCache.Add(new CImageCache_Item(file));
			CImageCache_Item item = m_ImageCache[file];
			if (item == null)
				return null;
			return item.Image;
		}
		#endregion

		#region fences
		private static string fenceChar(string text)
		{
			text = text.Trim();
			switch (text)
			{
				case "\u2329":
				case "\u27E8":
					return "<";
				case "\u232A":
				case "\u27E9":
					return ">";
				case "\u2016":
				case "||":
					return "\u2016";
			}
			return text;
		}

		/// <summary>
		/// True for the brackets this device draws stretched.
		/// </summary>
		public static bool IsFence(string text)
		{
			switch (fenceChar(text))
			{
				case "(": case ")": case "[": case "]": case "{": case "}":
				case "|": case "\u2016": case "<": case ">":
					return true;
			}
			return false;
		}

		/// <summary>
		/// True when the node is an operator that holds a bracket, as text or as an entity.
		/// </summary>
		public bool FENCE_HasFenceEntity(CNode node)
		{
			if (node.mType == null || node.mType.MathML_Type != enumType.m_op)
				return false;
			if (node.text != null && node.text.Length > 0)
				return IsFence(node.text);
			return node.firstChild != null && node.firstChild.nextSibling == null
				&& node.firstChild.text != null && IsFence(node.firstChild.text);
		}

		/// <summary>
		/// Width of a bracket drawn over the node's height; a normal bracket keeps its glyph width.
		/// </summary>
		public int FENCE_get_Width_byText(bool bStretch, CNode node, string text)
		{
			int normal = MeasureStringWidth(node, node.styleAttributes, text);
			if (!bStretch || !IsFence(text))
				return normal;
			int h = node.layout.h();
			string c = fenceChar(text);
			double factor = (c == "|" || c == "\u2016") ? 0.12 : (c == "<" || c == ">") ? 0.25 : 0.18;
			return Math.Max(normal, (int)Math.Round(h * factor) + 2 * getLineHeight(node));
		}

		/// <summary>
		/// Draws a bracket over the full height of the node's box, at its left edge.
		/// </summary>
		public void FENCE_Draw_byText(CNode node, string text, Color color)
		{
			int x = node.layout.x() + m_oX;
			int y = node.layout.y() + m_oY;
			int h = node.layout.h();
			int w = FENCE_get_Width_byText(true, node, text);
			int t = getLineHeight_Strong(node);
			if (!IsFence(text))
			{
				DrawString(node, node.styleAttributes, node.layout.x(), node.layout.y(), w, h, text, color);
				return;
			}
			int m = Math.Max(1, w / 5);
			int l = x + m;
			int r = x + w - m;
			using (Pen pen = new Pen(color, t))
			{
				switch (fenceChar(text))
				{
					case "(":
						device().DrawArc(pen, l, y, 2 * (r - l), h, 90, 180);
						break;
					case ")":
						device().DrawArc(pen, 2 * l - r, y, 2 * (r - l), h, 270, 180);
						break;
					case "[":
						device().DrawLines(pen, new Point[]{new Point(r, y), new Point(l, y), new Point(l, y + h), new Point(r, y + h)});
						break;
					case "]":
						device().DrawLines(pen, new Point[]{new Point(l, y), new Point(r, y), new Point(r, y + h), new Point(l, y + h)});
						break;
					case "{":
					case "}":
						int c = (l + r) / 2;
						int tip = text.Trim() == "{" ? l : r;
						int end = text.Trim() == "{" ? r : l;
						int mid = y + h / 2;
						device().DrawBezier(pen, new Point(end, y), new Point(c, y), new Point(c, y), new Point(c, y + h / 6));
						device().DrawBezier(pen, new Point(c, y + h / 6), new Point(c, mid), new Point(c, mid), new Point(tip, mid));
						device().DrawBezier(pen, new Point(tip, mid), new Point(c, mid), new Point(c, mid), new Point(c, y + h - h / 6));
						device().DrawBezier(pen, new Point(c, y + h - h / 6), new Point(c, y + h), new Point(c, y + h), new Point(end, y + h));
						break;
					case "|":
						device().DrawLine(pen, x + w / 2, y, x + w / 2, y + h);
						break;
					case "\u2016":
						device().DrawLine(pen, x + w / 3, y, x + w / 3, y + h);
						device().DrawLine(pen, x + 2 * w / 3, y, x + 2 * w / 3, y + h);
						break;
					case "<":
						device().DrawLines(pen, new Point[]{new Point(r, y), new Point(l, y + h / 2), new Point(r, y + h)});
						break;
					case ">":
						device().DrawLines(pen, new Point[]{new Point(l, y), new Point(r, y + h / 2), new Point(l, y + h)});
						break;
				}
			}
		}
		/// <summary>
		/// The kind of a horizontal stretchy: bar, arrow (right, left, both), brace (over,
		/// under), hat, tilde; "" for other text.
		/// </summary>
		private static string horizontalKind(string text)
		{
			switch (text.Trim())
			{
				case "\u00AF": case "\u203E": case "_": case "\u0332":
					return "bar";
				case "\u2192": case "\u27F6": case "\uF577":
					return "right";
				case "\u2190": case "\u27F5": case "\uF576":
					return "left";
				case "\u2194": case "\u27F7": case "\uF578":
					return "both";
				case "\uFE37": case "\u23DE": case "\u2040":
					return "overbrace";
				case "\uFE38": case "\u23DF": case "\u203F":
					return "underbrace";
				case "^": case "\u02C6":
					return "hat";
				case "~": case "\u02DC":
					return "tilde";
			}
			return "";
		}

		public static bool FENCE_IsHorizontal(string text)
		{
			return horizontalKind(text).Length > 0;
		}

		/// <summary>
		/// Height of a stretched horizontal operator: a third of the em for bars, hats and
		/// tildes, half an em for arrows and braces.
		/// </summary>
		public int FENCE_get_Height_Horizontal(CNode node, string text)
		{
			float em = GetEMHeight_in_Pixel(node, node.styleAttributes);
			string kind = horizontalKind(text);
			float h = (kind == "bar" || kind == "hat" || kind == "tilde") ? em / 3 : em / 2;
			return Math.Max((int)Math.Round(h), 3 * getLineHeight(node));
		}

		/// <summary>
		/// Draws a horizontal stretchy over the width of the node's box.
		/// </summary>
		public void FENCE_Draw_Horizontal(CNode node, string text, Color color)
		{
			int x = node.layout.x() + m_oX;
			int y = node.layout.y() + m_oY;
			int w = node.layout.w();
			int h = node.layout.h();
			int mid = y + h / 2;
			int t = getLineHeight(node);
			int head = Math.Min(h / 2, Math.Max(w / 3, 1));
			using (Pen pen = new Pen(color, t))
			{
				switch (horizontalKind(text))
				{
					case "bar":
						device().DrawLine(pen, x, mid, x + w, mid);
						break;
					case "right":
					case "left":
					case "both":
						device().DrawLine(pen, x, mid, x + w, mid);
						if (horizontalKind(text) != "left")
							device().DrawLines(pen, new Point[]{new Point(x + w - head, y), new Point(x + w, mid), new Point(x + w - head, y + h)});
						if (horizontalKind(text) != "right")
							device().DrawLines(pen, new Point[]{new Point(x + head, y), new Point(x, mid), new Point(x + head, y + h)});
						break;
					case "overbrace":
					case "underbrace":
						int tip = horizontalKind(text) == "overbrace" ? y : y + h;
						int end = horizontalKind(text) == "overbrace" ? y + h : y;
						int c = x + w / 2;
						device().DrawBezier(pen, new Point(x, end), new Point(x, mid), new Point(x, mid), new Point(x + h / 2, mid));
						device().DrawLine(pen, x + h / 2, mid, c - h / 2, mid);
						device().DrawBezier(pen, new Point(c - h / 2, mid), new Point(c, mid), new Point(c, mid), new Point(c, tip));
						device().DrawBezier(pen, new Point(c, tip), new Point(c, mid), new Point(c, mid), new Point(c + h / 2, mid));
						device().DrawLine(pen, c + h / 2, mid, x + w - h / 2, mid);
						device().DrawBezier(pen, new Point(x + w - h / 2, mid), new Point(x + w, mid), new Point(x + w, mid), new Point(x + w, end));
						break;
					case "hat":
						device().DrawLines(pen, new Point[]{new Point(x, y + h), new Point(x + w / 2, y), new Point(x + w, y + h)});
						break;
					case "tilde":
						device().DrawBezier(pen, new Point(x, y + h), new Point(x + w / 3, y - h / 2), new Point(x + 2 * w / 3, y + h + h / 2), new Point(x + w, y));
						break;
				}
			}
		}
		#endregion

		#region drawing
		public void DrawString(CNode node, AM.CStyleAttributes style, Color color)
		{
			DrawString(node, style, node.layout.x(), node.layout.y(), node.layout.w(), node.layout.h(), node.text, color);
		}

		/// <summary>
		/// Draws s with its top at y (layout coordinates); w and h are not used to clip.
		/// </summary>
		public void DrawString(CNode node, AM.CStyleAttributes style, int x, int y, int w, int h, string s, Color color)
		{
			if (s == null || s.Length == 0)
				return;
			Font font = getFont(node, style);
			using (SolidBrush brush = new SolidBrush(color))
			{
				device().DrawString(s, font, brush, x + m_oX, y + m_oY, m_Format);
			}
		}

		public void DrawLine(int x1, int y1, int x2, int y2, Color color)
		{
			DrawLine(x1, y1, x2, y2, 1, color);
		}

		/// <summary>
		/// A line of the given thickness; a horizontal or vertical one is filled as a rectangle
		/// so that it covers exactly that many pixels below or right of the points.
		/// </summary>
		public void DrawLine(int x1, int y1, int x2, int y2, int width, Color color)
		{
			if (width <= 0)
				return;
			if (y1 == y2 || x1 == x2)
			{
				using (SolidBrush brush = new SolidBrush(color))
				{
					int x = Math.Min(x1, x2) + m_oX;
					int y = Math.Min(y1, y2) + m_oY;
					if (y1 == y2)
						device().FillRectangle(brush, x, y, Math.Abs(x2 - x1) + 1, width);
					else
						device().FillRectangle(brush, x, y, width, Math.Abs(y2 - y1) + 1);
				}
				return;
			}
			using (Pen pen = new Pen(color, width))
			{
				device().DrawLine(pen, x1 + m_oX, y1 + m_oY, x2 + m_oX, y2 + m_oY);
			}
		}

		public void DrawLineStrong(int x1, int y1, int x2, int y2)
		{
			DrawLine(x1, y1, x2, y2, 2, Color.Red);
		}

		public void DrawLineDashed(int x1, int y1, int x2, int y2, Color color)
		{
			using (Pen pen = new Pen(color, 1))
			{
				pen.DashStyle = DashStyle.Dash;
				device().DrawLine(pen, x1 + m_oX, y1 + m_oY, x2 + m_oX, y2 + m_oY);
			}
		}

		public void DrawLine_relativ(CNode node, int x1, int y1, int x2, int y2, int width, Color color)
		{
			DrawLine(node.layout.x() + x1, node.layout.y() + y1, node.layout.x() + x2, node.layout.y() + y2, width, color);
		}

		public void DrawRectangle(int x, int y, int w, int h, Color color)
		{
			using (Pen pen = new Pen(color, 1))
			{
				device().DrawRectangle(pen, x + m_oX, y + m_oY, w, h);
			}
		}

		public void DrawRectangle(CNode node, Color color)
		{
			DrawRectangle(node.layout.x(), node.layout.y(), node.layout.w(), node.layout.h(), color);
		}

		public void DrawRectangle(CNode node)
		{
			DrawRectangle(node, Color.Blue);
		}

		public void DrawRectangle_relativ(CNode node, int x, int y, int w, int h, Color color)
		{
			DrawRectangle(node.layout.x() + x, node.layout.y() + y, w, h, color);
		}

		/// <summary>
		/// The dotted grey box that marks an empty place holder in edit mode.
		/// </summary>
		public void DrawRectangleLight(CNode node)
		{
			using (Pen pen = new Pen(Color.Gray, 1))
			{
				pen.DashStyle = DashStyle.Dot;
				device().DrawRectangle(pen, node.layout.x() + m_oX, node.layout.y() + m_oY, Math.Max(node.layout.w() - 1, 1), Math.Max(node.layout.h() - 1, 1));
			}
		}

		public void DrawRectangleDashed(CNode node, Color color)
		{
			using (Pen pen = new Pen(color, 1))
			{
				pen.DashStyle = DashStyle.Dash;
				device().DrawRectangle(pen, node.layout.x() + m_oX, node.layout.y() + m_oY, node.layout.w(), node.layout.h());
			}
		}

		/// <summary>
		/// Paints the node's background colour, if it has one other than white.
		/// </summary>
		public void DrawBackground(CNode node)
		{
			if (node.isBackColor())
				DrawBackground(node, node.styleAttributes.bkgcolor);
		}

		public void DrawBackground(CNode node, Color color)
		{
			using (SolidBrush brush = new SolidBrush(color))
			{
				device().FillRectangle(brush, node.layout.x() + m_oX, node.layout.y() + m_oY, node.layout.w(), node.layout.h());
			}
		}

		/// <summary>
		/// Paints each coloured child over the full height of the node, from its left edge to the
		/// next child, so neighbouring backgrounds join without gaps.
		/// </summary>
		public void DrawCompoundBackground(CNode node)
		{
			for (CNode child = node.firstChild; child != null; child = child.nextSibling)
			{
				if (child.layout == null || !child.isBackColor())
					continue;
				int right = child.nextSibling != null && child.nextSibling.layout != null ? child.nextSibling.layout.x() : child.layout.x() + child.layout.w();
				using (SolidBrush brush = new SolidBrush(child.styleAttributes.bkgcolor))
				{
					device().FillRectangle(brush, child.layout.x() + m_oX, node.layout.y() + m_oY, right - child.layout.x(), node.layout.h());
				}
			}
		}

		public void FillPolygon(Point[] points, Color color)
		{
			Point[] moved = new Point[points.Length];
			for (int i = 0; i < points.Length; i++)
				moved[i] = new Point(points[i].X + m_oX, points[i].Y + m_oY);
			using (SolidBrush brush = new SolidBrush(color))
			{
				device().FillPolygon(brush, moved);
			}
		}

		/// <summary>
		/// Draws the image inside the node's box, framed by a black border of the given width.
		/// </summary>
		public void DrawImage(CNode node, int border, string file)
		{
			Image image = getImage(file);
			if (image == null)
				return;
			int x = node.layout.x() + m_oX;
			int y = node.layout.y() + m_oY;
			int w = node.layout.w() - 2 * border;
			int h = node.layout.h() - 2 * border;
			CImageCache_Item item = m_ImageCache[file];
			Image thumb = item != null ? item.GetThumbNail(w, h) : null;
			device().DrawImage(thumb != null ? thumb : image, x + border, y + border, w, h);
			if (border > 0)
			{
				using (Pen pen = new Pen(Color.Black, border))
				{
					pen.Alignment = PenAlignment.Inset;
					device().DrawRectangle(pen, x, y, node.layout.w(), node.layout.h());
				}
			}
		}

		/// <summary>
		/// A list bullet: a disc on level 1, a circle on level 2, a square below.
		/// </summary>
		public void DrawBullet(int level, int x, int y, int w, int h)
		{
			x += m_oX;
			y += m_oY;
			using (SolidBrush brush = new SolidBrush(Color.Black))
			using (Pen pen = new Pen(Color.Black, 1))
			{
				if (level <= 1)
					device().FillEllipse(brush, x, y, w, h);
				else if (level == 2)
					device().DrawEllipse(pen, x, y, w, h);
				else
					device().FillRectangle(brush, x, y, w, h);
			}
		}
		#endregion
	}
}
