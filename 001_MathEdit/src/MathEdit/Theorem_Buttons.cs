/*
 * Keeps an ordered list of rectangular buttons and finds which one a point falls on. Add builds a
 * button from a position, a size and a text, and returns it so the caller can set its other
 * fields. getButton(x, y) hit-tests only a strip along each button's bottom edge.
 */
using System;
using System.Collections;

namespace MathEdit
{


	#region
	public class CTheoremButtons
	{   private System.Collections.ArrayList m_Buttons;

        public CTheoremButtons()
        {   this.m_Buttons = new System.Collections.ArrayList();
        }


        public CTheoremButton Add(int x, int y, int w, int h, string sKey)
        {   CTheoremButton button = null;

            button = new CTheoremButton (x, y, w, h, sKey);

            this.m_Buttons.Add (button);

            return button;
        }

        /// <summary>
        /// Only the upper bound is checked; an index at or past Count gives null.
        /// </summary>
        public CTheoremButton getButton(int index)
        {   CTheoremButton button = null;

            if(index < this.Count)
            {   button = (CTheoremButton)m_Buttons[index]; }
 
            return button;
        }


        public int Count
        {   get
            {   int iCount = 0;

                if(this.m_Buttons != null)
                {   iCount = this.m_Buttons.Count; }

                return iCount;
            }
        }


        /// <summary>
        /// A point hits when x lies within X..X+W and y lies within the 22 units above the bottom
        /// edge, all edges inclusive. Example: X=10, Y=100, W=80, H=40 accepts x from 10 to 90 and
        /// y from 118 to 140. bFound is never set, so the scan covers every button and the
        /// later-added one wins where strips overlap. With no hit the method returns null.
        /// </summary>
        public CTheoremButton getButton(int x, int y)
        {   CTheoremButton button = null;

            try
            {   bool bFound = false;

                for (int i = 0; (bFound == false) && (i < this.m_Buttons.Count); i++)
                {   CTheoremButton someButton = (CTheoremButton)this.m_Buttons[i];

                    if ((x >= someButton.X) && ( x <= someButton.X + someButton.W) &&
                        (y >= (someButton.Y + someButton.H) - 22) && (y <= (someButton.Y + someButton.H))) 
                    {   button = someButton; }
                }
            }
            catch{}

            return button;
        }


    }
	#endregion

	#region
	/// <summary>
	/// Position and size are public fields; the other members are stored values that this type
	/// never reads itself.
	/// </summary>
	public class CTheoremButton
	{   public int           X = 0;
        public int           Y = 0;
        public int           W = 0;
        public int           H = 0;
 
		private string       m_Text = "";
        private CTheorem     m_Theorem = null;
        private int          m_Top = 0;
        private int          m_Pos = 0;
        private int          m_Min = 0;
        private int          m_Max = 0;
        private int          m_Left = 0;
        private int          m_Right = 0;
        /// <summary>
        /// This starts false, and Theorem starts null, until a caller sets them.
        /// </summary>
        private bool         m_Visible = false;




        public CTheoremButton(int x, int y, int w, int h, string text)
        {
            this.X = x;
            this.Y = y;
            this.W = w;
            this.H = h;
            m_Text = text;
        }

        public bool Visible
        {   get { return m_Visible; }
            set { this.m_Visible = value; }
        }

        public CTheorem Theorem
        {   get { return this.m_Theorem; }
            set { this.m_Theorem = value; }
        }

        public string Text
		{
			get { return this.m_Text; }
		}


        public int Left
		{
			get { return this.m_Left; }
			set { this.m_Left = value; }
		}


		public int Right
		{
			get { return this.m_Right; }
			set { this.m_Right = value; }
		}


        public int Top
		{   get { return this.m_Top; }
			set { this.m_Top = value; }
		}


		public int Min
		{
			get { return this.m_Min; }
			set { this.m_Min = value; }
		}


		public int Max
		{
			get { return this.m_Max; }
			set { this.m_Max = value; }
		}

		public int Pos
		{
			get { return this.m_Pos; }
			set { this.m_Pos = value; }
		}


    }
	#endregion
        
        
}
