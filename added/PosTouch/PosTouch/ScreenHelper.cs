using System.Linq;
using System.Windows.Forms;

namespace PosTouch
{
    /// <summary>
    /// The screens the customer display can use (CustomerDisplayView sizes itself to the second screen).
    /// </summary>
    internal static class ScreenHelper
    {
        /// <summary>
        /// The bounds of screen idx: 1 is the first screen that is not the primary one (empty when there is none),
        /// another index the screen at that place, the first screen when there is no such screen.
        /// </summary>
        internal static System.Drawing.Rectangle GetScreenBound(int idx)
        {
            var screens = Screen.AllScreens;
            if (idx == 1)
            {
                return screens.FirstOrDefault(o => !o.Primary)?.Bounds ?? System.Drawing.Rectangle.Empty;
            }
            if (idx < 0 || idx >= screens.Length)
            {
                idx = 0;
            }
            return screens[idx].Bounds;
        }
    }
}
