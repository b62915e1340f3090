namespace MathEdit.Node
{
	public enum enumRenderMode
	{
		standard, complete, topFrame, page, page_scrolled
	}

	// perfect is the screen foreground pass (the layouts test either name)
	public enum enum_printMode
	{
		foreground, background, foreground_printer, background_printer, perfect = foreground
	}

	public enum enumRenderState
	{
		created, added, changed, rendered, rendered2
	}

	public enum enumContains
	{
		no, left, right
	}

	public enum enumBehavior
	{
		standard, identifier, number, text
	}

	public enum enumSpace
	{
		veryverythinspace, verythinspace, thinspace, mediumspace
	}

	// bits of CNode.textStyle, or-ed as int
	public sealed class enum_textStyle
	{
		public const int regular = 0;
		public const int bold = 1;
		public const int italic = 2;
		public const int underline = 4;
	}
}
