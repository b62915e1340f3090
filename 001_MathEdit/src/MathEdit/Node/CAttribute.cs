namespace MathEdit.Node
{
	/// <summary>
	/// One attribute of a node: name, value and namespace. System attributes are kept for the
	/// editor and never written to XML.
	/// </summary>
	public class CAttribute
	{
		public string name = "";
		public string val = "";
		public string ns = "";
		public bool bSystem = false;

		public CAttribute(string name, string val, string ns)
		{
			this.name = name;
			this.val = val;
			this.ns = ns;
		}
	}
}
