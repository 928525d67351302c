/*
 * Width of the camera view: 250 when the primary screen is wider than 1366 pixels, otherwise 150,
 * so a screen exactly 1366 wide gives 150.
 */
using System.Windows.Forms;

namespace PosTouch.Views.ChildViews.ShoppingcartPage
{
    public class UICamera
    {
        public static int CameraWidth
        {
            get
            {
                var width = 250;
                if (!(Screen.PrimaryScreen.Bounds.Width > 1366))
                {
                    width = 150;
                }
                return width;
            }
        }
    }
}
