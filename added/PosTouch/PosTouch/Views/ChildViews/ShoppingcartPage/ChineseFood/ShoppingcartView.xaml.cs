using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.ShoppingcartPage.ChineseFood
{
    /// <summary>
    /// The restaurant cart window's list of the lines ordered (ShoppingcartWindow's left part; its data context is
    /// the window's ShoppingcartViewModel).
    /// </summary>
    public partial class ShoppingcartView : UserControl
    {
        public ShoppingcartView()
        {
            InitializeComponent();
        }
    }
}
