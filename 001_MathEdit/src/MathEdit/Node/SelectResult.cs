namespace MathEdit.Node
{
	/// <summary>
	/// The result of a hit test: which half of the found node's box holds the point.
	/// </summary>
	public class SelectResult
	{
		public enumContains region = enumContains.no;

		public SelectResult()
		{
		}
	}
}
