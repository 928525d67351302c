/*
 * Sends touch-screen product picks, search text and no-barcode presses to the shared current
 * shopping cart. Promotion combo groups are added whole, gift-package nodes are ignored, and other
 * products either open the leisure ticket item editor or are added directly.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.ProductModule;

namespace PosTouch.ViewModels
{
    public class Leisure_HairDresserProductInput : DefaultProductInput
    {
        public override void OnSelected(ProductSelectEntry entry, ProductNodeViewModel productNode)
        {
            if ((object)productNode is PromotionComboGroupNodeViewModel)
            {
                var pcg = (object)productNode as PromotionComboGroupNodeViewModel;
                // After the type check the cast itself is never null, so only a missing Group
                // skips the add.
                if (pcg == null || pcg.Group == null)
                    return;
                var group = pcg.Group;
                ShoppingcartViewModel.Current.AddPromotionComboGroup(group, null, false);
            }
            else if ((object)productNode is GiftPackage.NewProductNodeViewModel)
            {
                // Picking a gift-package node adds nothing to the cart.
                return;
            }
            else if (productNode != null && productNode.Product != null)
            {
                var product = productNode.Product;

                // An image tap always opens the editor, whatever the beauty-mode setting.
                if (entry == ProductSelectEntry.ImageEntry)
                {
                    ShoppingcartViewModel.Current.AddProductWithTicketItemEditorForLeisure(product);
                    return;
                }

                ISystemSettingRepository setting = ObjectsContainer.GetObject<ISystemSettingRepository>();
                // Only a stored "1" enables the editor path; a missing setting defaults to "0",
                // and any other value adds the product plainly.
                if("1" == setting.GetValue(SystemSettingKey.EnableLeisureBeautyMode, "0"))
                {
                    ShoppingcartViewModel.Current.AddProductWithTicketItemEditorForLeisure(product);
                }
                else
                {
                    ShoppingcartViewModel.Current.AddProduct(product);
                }
            }
        }


        public override void OnSearchKeyChanged(string barcode)
        {
            ShoppingcartViewModel.Current.doSearch(barcode);
        }

        public override void OnNullBarcodeSelected()
        {
            ShoppingcartViewModel.Current.NoneBarcodeProduct();
        }
    }
}
