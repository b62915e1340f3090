namespace MathEdit.Layout
{
	public enum enumFormat
	{
		center
	}
}
