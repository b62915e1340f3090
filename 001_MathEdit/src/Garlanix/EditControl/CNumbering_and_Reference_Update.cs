/*
 * Holds one numbering and reference update request: the render mode to use and whether a
 * node-visibility check is wanted. Both values are fixed at construction and exposed read-only.
 */
namespace Garlanix.EditControl
{
    class CNumbering_and_Reference_Update
    {
        private MathEdit.Node.enumRenderMode m_RenderMode = MathEdit.Node.enumRenderMode.standard;
        private bool m_CheckNodeVisible = false;

        public CNumbering_and_Reference_Update(MathEdit.Node.enumRenderMode renderMode, bool checkNodeVisible)
        {
            m_RenderMode = renderMode;
            m_CheckNodeVisible = checkNodeVisible;
        }

        public MathEdit.Node.enumRenderMode RenderMode
        {
            get
            {
                return m_RenderMode;
            }
        }

        public bool CheckNodeVisible
        {
            get
            {
                return m_CheckNodeVisible;
            }
        }
    }
}
