/*
 * Shows the gift package layout for one customer, building its own view model from that customer
 * instead of receiving one.
 */
using System.Drawing;
using PeltaLin.Domain.Objects;
using PosTouch.ViewModels.GiftPackage;
using PosTouch.Views.ChildViews.GiftPackage;

namespace PosTouch.Views.Pages
{
    class GiftPackagePage : BaseWinFormPage<GiftPackageLayout>
    {
        #region Constructor

        public GiftPackagePage(Customer customer) : base(true)
        {
            FormSize = new Size(1024, 768);
            // WindowState is not assigned here, unlike most sibling pages.
            PageViewModel = new GiftPackageViewModel(customer);
        }

        #endregion
        #region Protected Methods

        public override GiftPackageLayout RenderPageView()
        {
            return new GiftPackageLayout();
        }

        #endregion
    }
}
