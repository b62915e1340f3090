/*
 * Holds one caret rectangle. The constructor sets the position X, Y and the size Width, Height,
 * and the read-only properties return them unchanged afterwards.
 */
namespace Garlanix.EditControl
{
    public class CCaret
    {
        private int m_X = 0;
        private int m_Y = 0;
        private int m_W = 1;
        private int m_H = 1;

        /// <summary>
        /// This constructor is the only place the values are set, so each new caret position or
        /// size needs a new instance.
        /// </summary>
        public CCaret(int x, int y, int w, int h)
        {
            m_X = x;
            m_Y = y;
            m_W = w;
            m_H = h;
        }

        public int X
        {
            get
            {
                return m_X;
            }
        }

        public int Y
        {
            get
            {
                return m_Y;
            }
        }

        public int Width
        {
            get
            {
                return m_W;
            }
        }

        public int Height
        {
            get
            {
                return m_H;
            }
        }
    }
}
