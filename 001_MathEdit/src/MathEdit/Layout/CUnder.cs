using MathEdit.Graphics;

namespace MathEdit.Layout
{
	/// <summary>
	/// Lays out munder: the script (child 1) below the base, see CUnderOver.
	/// </summary>
	public class CUnder : CUnderOver
	{
		public CUnder(CGraphics g) : base(g)
		{
		}
	}
}
