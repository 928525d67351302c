using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.ShoppingCartPage
{
    /// <summary>
    /// The category and product picker (held in no part; 074 SellOffWindow places it and sets a
    /// CategoryProductSelectorViewModel as its data context).
    /// </summary>
    public partial class CategoryProductSelector : UserControl
    {
        public CategoryProductSelector()
        {
            InitializeComponent();
        }
    }
}
