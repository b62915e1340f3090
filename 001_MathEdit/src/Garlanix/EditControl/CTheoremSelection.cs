/*
 * Holds a selected theorem together with four integer edges, a Min/Max range, a position and an
 * active flag; each property stores and returns its field directly, with no checks or side
 * effects.
 */
using System.Windows.Forms;


namespace Garlanix.EditControl
{
	public class CTheoremSelection
	{
		private bool m_Active = false;
		private int m_Top = 0;
		private int m_Pos = 0;
		private int m_Min = 0;
		private int m_Max = 0;
		private int m_Left = 0;
		private int m_Right = 0;
		private string m_Key = "";
		private int m_Bottom = 0;
		/// <summary>
		/// Starts as null, so anything reading Theorem must handle the case where no theorem has
		/// been set.
		/// </summary>
		private MathEdit.CTheorem m_Theorem = null;

		public CTheoremSelection()
		{
		}

		public MathEdit.CTheorem Theorem
		{
			get{return m_Theorem;}
			set{m_Theorem = value;}
		}

		public int Left
		{
			get{return m_Left;}
			set{m_Left = value;}
		}
		public int Right
		{
			get{return m_Right;}
			set{m_Right = value;}
		}
		public int Top
		{
			get{return m_Top;}
			set{m_Top = value;}
		}
		public int Bottom
		{
			get{return m_Bottom;}
			set{m_Bottom = value;}
		}
		public int Min
		{
			get{return m_Min;}
			set{m_Min = value;}
		}
		public int Max
		{
			get{return m_Max;}
			set{m_Max = value;}
		}
		/// <summary>
		/// Pos is not clamped to Min and Max; any value is kept exactly as given.
		/// </summary>
		public int Pos
		{
			get{return m_Pos;}
			set{m_Pos = value;}
		}
		public bool Active
		{
			get{return m_Active;}
			set{m_Active = value;}
		}
	}
}
