namespace MathEdit.Layout
{
	public enum enumFormat
	{
		center
	}

	// widths passed to CHTMLParagraph; a cell's is replaced by CHTMLMatrix.setChildWidth
	public sealed class enum_Paragraph
	{
		public const int h_td = 0;
	}
}
