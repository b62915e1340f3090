/*
 * Before showing the menu, sets every item's stripe width to one shared value, so all items line
 * up.
 */
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Garlanix.ToolbarLib
{
    #region RichContextMenu class

    /// <summary>
    /// equals the <see cref="System.Windows.Forms.ContextMenu" /> class, but has a white stripe (with morre width than an icon) at the left.
    /// </summary>
    internal class RichContextMenu : ContextMenu
    {
        public new void Show(Control control, Point point)
        {
            try
            {
                // The width is the largest of 18, the widest icon + 2 and the system menu height +
                // 2; for example, a 24-pixel icon gives 26. Every item is cast to RichMenuItem,
                // and if any step throws, the menu is shown with the widths the items already
                // have.
                int STRIPE_WIDTH = 18;

                for (int i = 0; i < this.MenuItems.Count; i++)
                {
                    if (((RichMenuItem)(this.MenuItems[i])).Icon != null &&
                        ((RichMenuItem)(this.MenuItems[i])).Icon.Width + 2 > STRIPE_WIDTH)
                        STRIPE_WIDTH = ((RichMenuItem)(this.MenuItems[i])).Icon.Width + 2;
                }

                if (SystemInformation.MenuHeight + 2 > STRIPE_WIDTH)
                    STRIPE_WIDTH = SystemInformation.MenuHeight + 2;

                for (int i = 0; i < this.MenuItems.Count; i++)
                    ((RichMenuItem)(this.MenuItems[i])).STRIPE_WIDTH = STRIPE_WIDTH;

            }
            catch { }
            base.Show(control, point);
        }
    }



    #endregion
}
