/*
 * Opens the product package view in a 560×480 form with a ProductPackageViewModel it creates
 * itself.
 */
using System.Windows;
using PeltaLin.UIKit;
using PosTouch.ViewModels.Products.ProductPackageViewModel;
using PosTouch.Views.ChildViews.Products.ProductPackage;

namespace PosTouch.Views.Pages
{
    internal class ProductPackagePage : BaseWinFormPage<ProductPackageView>
    {
        /// <summary>
        /// WindowState is not set here, so it stays at whatever the base class gives it.
        /// </summary>
        public ProductPackagePage() : base(true)
        {
            this.FormSize = new System.Drawing.Size(560, 480);
            PageViewModel = new ProductPackageViewModel();
        }

        public override ProductPackageView RenderPageView()
        {
            return new ProductPackageView();
        }
    }
}
