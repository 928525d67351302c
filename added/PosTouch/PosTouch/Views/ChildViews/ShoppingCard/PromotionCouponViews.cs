/*
 * Holds two Windows Forms views of the coupon sale. PromotionCouponLayout watches the view model's
 * IsBatch flag. On each change it builds a new single or batch view, gives it this layout's page
 * and locator, and renders it into itself with the same PromotionCouponViewModel.
 * PromotionCouponPageItemView shows one ShoppingCardItemViewModel as a row of docked labels. In
 * that row only the real price stays bound to the item; the other fields are copied once.
 */
using System.Windows.Forms;
using FenreLor.Controls;
using PosTouch.ViewModels.ShoppingCard;

namespace PosTouch.Views.ChildViews.ShoppingCard
{
    /// <summary>
    /// The layout of PromotionCouponPage (held in no part): the one-by-one sale (PromotionCouponSingleView), replaced by
    /// the batch sale (PromotionCouponBatchView) while the view model is in batch mode.
    /// </summary>
    public class PromotionCouponLayout : UserControl, IWinFormLayout
    {
        public IWinFormPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        /// <summary>
        /// The layout renders its own child through DoRenderView, so it needs no registered areas,
        /// and RenderView ignores what it is given.
        /// </summary>
        public void RegisterAreas()
        {
        }

        public void RenderView(LayoutAreaName areaName, IView view, IViewModel viewModel)
        {
        }

        public void ViewBinding(object viewModel)
        {
            var tempViewModel = viewModel as PromotionCouponViewModel;
            if (tempViewModel == null)
            {
                return;
            }
            this.DataTrigger(tempViewModel, tempViewModel.GetPropertyName(o => o.IsBatch), () =>
            {
                // A new view is built on every switch, so the switched-in view starts from what
                // the view model holds now.
                IWinFormView view = tempViewModel.IsBatch ? (IWinFormView)new PromotionCouponBatchView() : new PromotionCouponSingleView();
                // The page and locator are set before the view is handed to DoRenderView.
                view.CurrentPage = CurrentPage;
                view.ViewLocator = ViewLocator;
                this.DoRenderView(this, view, tempViewModel);
            }, true);
        }
    }

    /// <summary>
    /// One coupon row of the coupon sale (held in no part): its code, validity, name, selling price and price.
    /// </summary>
    public class PromotionCouponPageItemView : MetroPanel, IWinFormView
    {
        private readonly MetroLabel lblCode = new MetroLabel { Dock = DockStyle.Left, Width = 200 };
        private readonly MetroLabel lblValidDate = new MetroLabel { Dock = DockStyle.Left, Width = 220 };
        private readonly MetroLabel lblName = new MetroLabel { Dock = DockStyle.Left, Width = 220 };
        private readonly MetroLabel lblSellingPrice = new MetroLabel { Dock = DockStyle.Left, Width = 120 };
        private readonly MetroLabel lblRealPrice = new MetroLabel { Dock = DockStyle.Fill };

        public PromotionCouponPageItemView()
        {
            Size = new System.Drawing.Size(1024, 60);
            // Windows Forms docks the last-added control first. lblCode therefore takes the
            // leftmost 200 px, followed by validity, name and selling price. The fill label gets
            // what remains of 1024 px: 1024 − 760 = 264.
            Controls.Add(lblRealPrice);
            Controls.Add(lblSellingPrice);
            Controls.Add(lblName);
            Controls.Add(lblValidDate);
            Controls.Add(lblCode);
        }

        public IWinFormPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            var item = viewModel as ShoppingCardItemViewModel;
            if (item == null)
            {
                return;
            }
            // These four values are copied once, so a later change to them on the item is not
            // shown.
            lblCode.Text = item.Code;
            lblValidDate.Text = item.ValidDate;
            lblName.Text = item.Name;
            // Up to two decimals, so 19.00 reads as 19 and 9.90 reads as 9.9.
            lblSellingPrice.Text = item.SellingPrice.ToString("0.##");
            // With DataSourceUpdateMode.Never, the label only shows RealPrice and never writes
            // back to it. The value follows the item through the binding, formatted with up to two
            // decimals.
            this.CreateBinding(lblRealPrice, "Text", item, item.GetPropertyName(o => o.RealPrice), true, DataSourceUpdateMode.Never, "0", "0.##");
        }
    }
}
