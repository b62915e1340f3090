using System.Drawing;
using MathEdit.Node;
using MathEdit.Graphics;
using Garlanix.Operator_Dictionary;

namespace MathEdit.Layout
{
	/// <summary>
	/// Lays out an mo: the token with the space the operator dictionary (or the lspace and
	/// rspace attributes) puts around it in a row. A bracket can be stretched to the height of its
	/// row, and a stretchy arrow, bar or brace to the width of what it stands over or under.
	/// </summary>
	public class COperator : CSymbol
	{
		private static COperatorDictionary m_Dictionary = null;
		private bool m_Stretched = false;
		private bool m_StretchedH = false;

		public COperator(CGraphics g) : base(g)
		{
		}

		/// <summary>
		/// True while the operator is drawn as a stretched bracket or horizontal stretchy.
		/// </summary>
		public bool IsStretched
		{
			get { return m_Stretched || m_StretchedH; }
		}

		/// <summary>
		/// The operator's character: its text, or the character of its only entity.
		/// </summary>
		public static string OperatorText(CNode node)
		{
			if (node.text != null && node.text.Length > 0)
				return node.text;
			CNode child = node.firstChild;
			if (child == null)
				return "";
			if (child.m_Entity != null)
			{
				int code = System.Convert.ToInt32(child.m_Entity.Unicode, 16);
				if (code <= 0xFFFF)
					return ((char)code).ToString();
			}
			return child.text;
		}

		/// <summary>
		/// The dictionary entry of the operator in the form its place in the row gives it
		/// (prefix first, postfix last, otherwise infix); a form the dictionary lacks falls back
		/// to infix, postfix and prefix in turn.
		/// </summary>
		private static COperatorDictionary_Entry getEntry(CNode node)
		{
			if (m_Dictionary == null)
				m_Dictionary = new COperatorDictionary();
			string text = OperatorText(node);
			enum_form form = enum_form.infix;
			if (node.previousSibling == null && node.nextSibling != null)
				form = enum_form.prefix;
			else if (node.nextSibling == null && node.previousSibling != null)
				form = enum_form.postfix;
			enum_form[] forms = {form, enum_form.infix, enum_form.postfix, enum_form.prefix};
			COperatorDictionary_Entry entry = null;
			foreach (enum_form f in forms)
			{
				entry = m_Dictionary.getEntry("", text, f);
				if (entry != null && entry.Text.Length > 0)
					return entry;
			}
			return entry;
		}

		public static bool IsLargeOperator(CNode node)
		{
			if (node.mType == null || node.mType.MathML_Type != Types.enumType.m_op)
				return false;
			COperatorDictionary_Entry entry = getEntry(node);
			return entry != null && entry.LargeOp;
		}

		/// <summary>
		/// Space around an operator with neighbours in its row; a lone operator gets none.
		/// </summary>
		private void calcSpace(CNode node)
		{
			m_LSpace = 0;
			m_RSpace = 0;
			if (node.previousSibling == null && node.nextSibling == null)
				return;
			COperatorDictionary_Entry entry = getEntry(node);
			string lspace = entry != null ? entry.LSpace : "thickmathspace";
			string rspace = entry != null ? entry.RSpace : "thickmathspace";
			if (node.mAttributes != null && node.mAttributes.getNamedAttribute("lspace") != null)
				lspace = node.getNamedAttribute("lspace");
			if (node.mAttributes != null && node.mAttributes.getNamedAttribute("rspace") != null)
				rspace = node.getNamedAttribute("rspace");
			float em = m_Graphics.GetEMHeight_in_Pixel(node, node.styleAttributes);
			float dpi = m_Graphics.GetDPI();
			m_LSpace = System.Math.Max(0, AM.CAttributeManager.calcUnit(em, dpi, lspace, 0));
			m_RSpace = System.Math.Max(0, AM.CAttributeManager.calcUnit(em, dpi, rspace, 0));
		}

		public override void getSize(CNode containerNode)
		{
			m_Stretched = false;
			m_StretchedH = false;
			calcSpace(containerNode);
			base.getSize(containerNode);
		}

		/// <summary>
		/// Stretches a bracket over a row of height h and baseline b, symmetric about the math
		/// axis that lies shift above the baseline.
		/// </summary>
		public void Stretch(CNode node, int h, int b, int shift)
		{
			int half = max(b - shift, h - b + shift);
			outerBox.h = 2 * half;
			outerBox.b = half + shift;
			string text = OperatorText(node);
			int w = m_Graphics.FENCE_get_Width_byText(true, node, text);
			if (node.firstChild != null && (node.text == null || node.text.Length == 0))
			{
				node.firstChild.layout.w(w);
				node.firstChild.layout.h(outerBox.h);
				node.firstChild.layout.b(outerBox.b);
				m_TextW = 0;
			}
			else
			{
				m_TextW = w;
			}
			outerBox.w = m_LSpace + w + m_RSpace;
			m_Stretched = true;
		}

		/// <summary>
		/// Stretches a horizontal stretchy operator to at least width; others stay as they are.
		/// </summary>
		public void StretchWidth(CNode node, int width)
		{
			string text = OperatorText(node);
			if (!CGraphics.FENCE_IsHorizontal(text))
				return;
			int w = max(width, outerBox.w - m_LSpace - m_RSpace);
			int h = m_Graphics.FENCE_get_Height_Horizontal(node, text);
			outerBox.w = m_LSpace + w + m_RSpace;
			outerBox.h = h;
			outerBox.b = h;
			if (node.firstChild != null)
			{
				node.firstChild.layout.w(w);
				node.firstChild.layout.h(h);
				node.firstChild.layout.b(h);
			}
			m_TextW = 0;
			m_StretchedH = true;
		}

		public override void getChildPos(CNode childNode)
		{
			base.getChildPos(childNode);
			if (m_Stretched || m_StretchedH)
				childNode.layout.y(outerBox.y);
		}

		public override void print(CNode node, enum_printMode printMode, Color color)
		{
			if (!IsStretched || printMode == enum_printMode.background || printMode == enum_printMode.background_printer)
			{
				base.print(node, printMode, color);
				return;
			}
			if (node.isColor())
				color = node.styleAttributes.color;
			int x = node.layout.x();
			int w = node.layout.w();
			node.layout.x(x + m_LSpace);
			node.layout.w(w - m_LSpace - m_RSpace);
			try
			{
				if (m_Stretched)
					m_Graphics.FENCE_Draw_byText(node, OperatorText(node), color);
				else
					m_Graphics.FENCE_Draw_Horizontal(node, OperatorText(node), color);
			}
			catch
			{
			}
			node.layout.x(x);
			node.layout.w(w);
		}
	}
}
