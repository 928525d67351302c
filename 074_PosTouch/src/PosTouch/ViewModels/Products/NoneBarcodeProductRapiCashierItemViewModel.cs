/*
 * Offers a cashier item for selling a product that has no barcode, shown with a localized name and
 * a default image. Its select command runs three gates in order: a user config check, a cashier
 * authentication, then a modal price-entry page. Only when that dialog returns OK is the entered
 * price handed to the parent view model.
 */
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PosTouch.ViewModels.Auth;
using PeltaLin.Core;
using PosTouch.Views;
using PosTouch.Views.Pages;
using System.Windows.Forms;

namespace PosTouch.ViewModels.Products
{
    public class NoneBarcodeProductRapiCashierItemViewModel : ProductRapiCashierItemViewModel
    {
        public NoneBarcodeProductRapiCashierItemViewModel(ProductRapiCashierViewModel productRapiCashierViewModel)
            : base(productRapiCashierViewModel)
        {
            this.ProductName = "Key_无码商品".Localize("Full", "无码商品");
            this.ProductImage = ResourceManager.GetImageSourceWithDefaultResources("Images.AddProduct.png");

        }
        public IViewCommand SelectCommand
        {
            get
            {
                // Each read of this property builds a new command instance.
                return new ActionCommand(obj =>
                {
                    var userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>(false);
                    // A stored value of "0" stops the flow with a message before any
                    // authentication prompt appears.
                    if (userConfigRepository.EqualsValue(UserConfigKeys.SGGo_Android_NoProductCanSale, "0"))
                    {
                        AppMessageBox.Show("后台设置不允许无码商品收银！".Localize(), FormStartPosition.CenterScreen, null);
                        return;
                    }

                    var enterNoBarcodeProductNeedAuthResult = Authenticator.CashierAuthentication(true, new CashierAuthVerify(CashierAuthKey.HIDENONEBARCODE, true, 0L));

                    // A false result ends the command with no message.
                    if (!enterNoBarcodeProductNeedAuthResult)
                    {
                        return;
                    }

                    var noneBarcodeEditViewModel = new NoneBarcodeEditViewModel();
                    var page = new NoneBarcodeEditPage(noneBarcodeEditViewModel);
                    // The form is disposed after the modal dialog closes, whatever result it
                    // returned.
                    using (var form = ViewLocatorFactory.GetViewLocator().GoWithForm(page))
                    {
                        if (form.ShowDialogEx() == DialogResult.OK)
                            this.ParentViewModel.AddNoneProductAction(noneBarcodeEditViewModel.NoneBarcodeProductPrice);
                    }
                });
            }
        }
    }
}
