/*
 * Provides one shared view model, created lazily, that lets a product list window open the product
 * editor for a chosen product. Before the editor opens, two cashier permissions are checked.
 * Afterward the selector's product and search views are refreshed if a saved product came back. A
 * close command is also provided. ProductListWindow and SelectorViewModel must be assigned before
 * SelectProduct is called, because the method uses both without a null check.
 */
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using System.Data.SqlTypes;
using System.Windows;
using System.Windows.Forms;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;



namespace PosTouch.ViewModels
{
    public class ProductListViewModel : Bindable
    {
        /// <summary>
        /// Its Handle becomes the editor's owner, and the close command closes it.
        /// </summary>
        public WindowEx ProductListWindow = null;

        public CategoryProductSelectorViewModel SelectorViewModel { get; set; }

        private static ProductListViewModel current = null;
        public static ProductListViewModel Current
        {
            get
            {
                // Created on first access and reused by every later caller.
                if (current == null)
                {
                    current = new ProductListViewModel();
                }
                return current;
            }
        }

        public void SelectProduct(long productUId)
        {
            bool isCanDetails = ViewModels.Auth.Authenticator.CashierAuthentication(false, new CashierAuthVerify(CashierAuthKey.详情, false));
            bool isCanEdit = ViewModels.Auth.Authenticator.CashierAuthentication(false, new CashierAuthVerify(CashierAuthKey.PRODUCTLIST, false));
            // Refused only when both checks fail, so either permission alone is enough to open the
            // editor.
            if (!isCanDetails && !isCanEdit)
            {
                AppMessageBox.Show("您没有修改商品的权限，请确认！".Localize(), FormStartPosition.CenterScreen);
                return;
            }

            var autoArgs = new ProductEditorModuleArgs
            {
                OwnerHandle = ProductListWindow.Handle,
                productFromTypeEnum = ProductFromTypeEnum.ProductList,
                productUId = productUId,
                isDetails = !isCanDetails,
                isEditEnable = isCanEdit
            };
            // The editor reports its result by filling autoArgs.product.
            new ProductEditorModuleEvent().RaiseEvent(autoArgs);
            // A null product or a uId of 0 or less skips the refresh.
            if (autoArgs.product?.uId > 0)
            {
                SelectorViewModel.Products.Refresh();
                SelectorViewModel.SearchProducts.Refresh();
            }
        }

        public IViewCommand CloseCommand
        {
            get
            {
                // A new command object is built on each read of the property.
                return new ActionCommand(obj =>
                {
                    if (ProductListWindow != null) ProductListWindow.Close();
                });
            }
        }
    }
}
