using System.Xml;

namespace Garlanix.Operator_Dictionary
{
	/// <summary>
	/// The properties of one operator form. A new entry holds the defaults for an operator the
	/// dictionary does not list: infix, thick spaces on both sides, nothing stretchy.
	/// </summary>
	public class COperatorDictionary_Entry
	{
		public string Text = "";
		public string Unicode = "";
		public enum_form Form = enum_form.infix;
		public string LSpace = "thickmathspace";
		public string RSpace = "thickmathspace";
		public bool Stretchy = false;
		public bool Fence = false;
		public bool Separator = false;
		public bool LargeOp = false;
		public bool MovableLimits = false;
		public bool Accent = false;
		public bool Symmetric = false;

		public COperatorDictionary_Entry()
		{
		}

		/// <summary>
		/// Reads an operator element of the dictionary file.
		/// </summary>
		public COperatorDictionary_Entry(XmlNode node)
		{
			Text = value(node, "text");
			Unicode = value(node, "unicode");
			switch (value(node, "form"))
			{
				case "prefix":	Form = enum_form.prefix; break;
				case "postfix":	Form = enum_form.postfix; break;
				default:		Form = enum_form.infix; break;
			}
			LSpace = value(node, "lspace");
			RSpace = value(node, "rspace");
			Stretchy = value(node, "stretchy") == "true";
			Fence = value(node, "fence") == "true";
			Separator = value(node, "separator") == "true";
			LargeOp = value(node, "largeop") == "true";
			MovableLimits = value(node, "movablelimits") == "true";
			Accent = value(node, "accent") == "true";
			Symmetric = value(node, "symmetric") == "true";
		}

		private static string value(XmlNode node, string name)
		{
			XmlAttribute a = (XmlAttribute)node.Attributes.GetNamedItem(name);
			return a == null ? "" : a.Value;
		}
	}
}
