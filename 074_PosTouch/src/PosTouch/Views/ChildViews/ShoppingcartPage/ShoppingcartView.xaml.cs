/*
 * Shows the shopping cart list with per-item templates and page-wise scroll buttons. ViewBinding
 * installs a selector that calls ShoppingcartItemRender for each item. The up and down handlers
 * move shoppingcartScrollViewer by one viewport minus a 50-unit overlap.
 */
using PeltaLin.Domain.Objects;
using PosTouch.ViewModels;
using System.Windows;
using System.Windows.Controls;
using PosTouch.Views.ChildViews.MenuViews;
using PosTouch.ViewModels.Menus;
using System.Windows.Input;

namespace PosTouch.Views.ChildViews.ShoppingcartPage
{
    /// <summary>
    /// ShoppingcartView.xaml 的交互逻辑
    /// </summary>
    public partial class ShoppingcartView : UserControl, IWPFView
    {

        public ShoppingcartView()
        {
            InitializeComponent();
        }

        public IPage CurrentPage
        {
            get;
            set;
        }

        public IViewLocator ViewLocator
        {
            get;
            set;
        }

        public void ViewBinding(object viewModel)
        {
            this.DataContext = viewModel;
            ViewRenderDataTemplateSelector viewRenderView = new ViewRenderDataTemplateSelector(this.ShoppingcartItemRender);

            shoppingcart.ItemTemplateSelector = viewRenderView;
        }

        /// <summary>
        /// Combo-group items get the key combogroup; every other item, null included, gets product.
        /// </summary>
        private DataTemplateSelectorArgs ShoppingcartItemRender(object item, DependencyObject container)
        {

            if (item is ShoppingcartItemComboGroupViewModel)
            {
                return new DataTemplateSelectorArgs()
                {
                    Key = "combogroup"
                };
            }
            else
            {
                return new DataTemplateSelectorArgs()
                {
                    Key = "product"
                };
            }
        }

        protected override Size MeasureOverride(Size constraint)
        {
            // Sets the list width to the width offered to this control before measuring, so the
            // list is laid out at the available width.
            shoppingcart.Width = constraint.Width;
            return base.MeasureOverride(constraint);
        }

        private void btndown_Click(object sender, RoutedEventArgs e)
        {
            // Example: offset 100 and viewport 400 give 450; with ScrollableHeight 1000 it scrolls
            // to 450, and with 300 it stops at the bottom, 300.
            double d = shoppingcartScrollViewer.ContentVerticalOffset + shoppingcartScrollViewer.ViewportHeight - 50;

            if (shoppingcartScrollViewer.ScrollableHeight > d)
            {
                shoppingcartScrollViewer.ScrollToVerticalOffset(d);
            }
            else
            {
                shoppingcartScrollViewer.ScrollToVerticalOffset(shoppingcartScrollViewer.ScrollableHeight);
            }
        }

        private void btnup_Click(object sender, RoutedEventArgs e)
        {
            // Example: offset 450 and viewport 400 give 100; from offset 300 the result is -50, so
            // it clamps to the top, 0.
            double d = shoppingcartScrollViewer.ContentVerticalOffset - shoppingcartScrollViewer.ViewportHeight + 50;

            if (0 < d)
            {
                shoppingcartScrollViewer.ScrollToVerticalOffset(d);
            }
            else
            {
                shoppingcartScrollViewer.ScrollToVerticalOffset(0);
            }
        }



    }
}
