using System.Windows.Forms;

namespace PosTouch
{
    /// <summary>
    /// The shopping-cart area of frmMain (left of the main screen, above its take-order and hang-order
    /// buttons); frmMain.Designer.cs places it and handles its SizeChanged.
    /// </summary>
    public class ucShopCart : UserControl
    {
    }
}
