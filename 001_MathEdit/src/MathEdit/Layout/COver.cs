using MathEdit.Graphics;

namespace MathEdit.Layout
{
	/// <summary>
	/// Lays out mover: the script (child 1) above the base, see CUnderOver.
	/// </summary>
	public class COver : CUnderOver
	{
		public COver(CGraphics g) : base(g)
		{
		}
	}
}
