/*
 * Cart list view that installs a template selector, keeps the list as wide as the space offered
 * and pages its scroll viewer with up and down buttons. Each page step moves by one viewport
 * height minus 50, so 50 units of the previous view stay visible, and the result is clamped to the
 * scrollable range.
 */
using PosTouch.ViewModels;
using PosTouch.ViewModels.Appointment;
using PeltaLin;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PosTouch.Views.ChildViews.Appointment.ChineseFood
{
    public partial class ShoppingcartView : UserControl, IWPFView
    {
        public ShoppingcartView()
        {
            InitializeComponent();
        }

        #region IWPFView Members

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            this.DataContext = viewModel;
            ViewRenderDataTemplateSelector templateSelector =
                new ViewRenderDataTemplateSelector(ShoppingcartItemRender);
            this.shoppingcart.ItemTemplateSelector = templateSelector;
         
        }
        /// <summary>
        /// Combo groups get the "combogroup" key. Every other item, null included, gets "product".
        /// </summary>
        DataTemplateSelectorArgs ShoppingcartItemRender(object item, DependencyObject container)
        {
            if (item is ShoppingcartItemComboGroupViewModel)
            {
                return new DataTemplateSelectorArgs
                {
                    Key = "combogroup",
                };
            }
            else
            {
                return new DataTemplateSelectorArgs
                {
                    Key = "product",
                };
            }
        }
        #endregion
        /// <summary>
        /// Sets the list width to the constraint width before the base measure, so the list follows
        /// the width offered.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            this.shoppingcart.Width = constraint.Width;
            return base.MeasureOverride(constraint);
        }

        /// <summary>
        /// Example: offset 100 and viewport 400 give a target of 450. If ScrollableHeight is 300,
        /// the offset is clamped to 300.
        /// </summary>
        private void btndown_Click(object sender, RoutedEventArgs e)
        {
            double target = this.shoppingcartScrollViewer.ContentVerticalOffset + this.shoppingcartScrollViewer.ViewportHeight - 50;
            if (this.shoppingcartScrollViewer.ScrollableHeight > target)
            {
                this.shoppingcartScrollViewer.ScrollToVerticalOffset(target);
            }
            else
            {
                this.shoppingcartScrollViewer.ScrollToVerticalOffset(this.shoppingcartScrollViewer.ScrollableHeight);
            }
        }

        /// <summary>
        /// Example: offset 500 and viewport 400 give 150. Offset 300 gives -50, which is clamped to
        /// 0.
        /// </summary>
        private void btnup_Click(object sender, RoutedEventArgs e)
        {
            double target = this.shoppingcartScrollViewer.ContentVerticalOffset - this.shoppingcartScrollViewer.ViewportHeight + 50;
            if (0 < target)
            {
                this.shoppingcartScrollViewer.ScrollToVerticalOffset(target);
            }
            else
            {
                this.shoppingcartScrollViewer.ScrollToVerticalOffset(0);
            }
        }
    }
}
