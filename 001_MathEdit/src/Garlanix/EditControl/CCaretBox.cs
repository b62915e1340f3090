/*
 * Holds a box as an integer position X, Y and size W, H, and all four start at zero. Each setter
 * stores any value unchanged, negatives included, so callers must keep the numbers consistent
 * themselves.
 */
namespace Garlanix.EditControl
{
    public class CCaretBox
    {
        /// <summary>
        /// These plain fields back the four properties one to one, and nothing else in the class
        /// reads or writes them.
        /// </summary>
        int m_X = 0;
        int m_Y = 0;
        int m_W = 0;
        int m_H = 0;

        public int X
        {
            set 
            {
                m_X = value;
            }
            get 
            {
                return m_X;
            }
        }

        public int Y
        {
            set
            {
                m_Y = value;
            }
            get
            {
                return m_Y;
            }
        }

        public int W
        {
            set
            {
                m_W = value;
            }
            get
            {
                return m_W;
            }
        }

        public int H
        {
            set
            {
                m_H = value;
            }
            get
            {
                return m_H;
            }
        }
    }
}
