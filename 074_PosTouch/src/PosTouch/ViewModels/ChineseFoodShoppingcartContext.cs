/*
 * Variant that sends search, no-barcode, product and combo actions to
 * ShoppingcartViewModel.Current instead of the page form. It bypasses the base class's pay-code
 * checkout, null checks and repository reload. The combo image entry still goes through the base
 * class, which calls the virtual AddPromotionComboGroup and so lands in this class's override.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PeltaLin;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Media;
using PeltaLin.Infrastructure.Utilities;
using PosTouch.ViewModels.Auth;
using System.Windows;
using System.Windows.Media.Animation;
using System.Xaml;
using System.Windows.Threading;
using PosTouch.Views.Pages;
using System.Windows.Controls;

namespace PosTouch.ViewModels
{
    public class ChineseFoodShoppingcartContext : BaseIndustryVersionShoppingcartContext
    {
        public override void SearchProductInput(string barcode)
        {
            // A scanned pay code gets no checkout here; every barcode is searched as a product.
            ShoppingcartViewModel.Current.doSearch(barcode);
        }

        public override void NoneBarcodeProduct()
        {
            ShoppingcartViewModel.Current.NoneBarcodeProduct();
        }

        public override void AddProduct(Product product)
        {
            ShoppingcartViewModel.Current.AddProduct(product);
        }

        public override void AddPromotionComboGroup(PromotionComboGroup group)
        {
            // Passes true where the base class passes false, and passes no batch uid.
            ShoppingcartViewModel.Current.AddPromotionComboGroup(group, null, true);
        }

        public override void AddProductWithImageEntry(Product product)
        {
            ShoppingcartViewModel.Current.AddProductWithTicketItemEditor(product);
        }

        public override void AddPromotionComboGroupWithImageEntry(PromotionComboGroup group)
        {
            // The base method calls the overridden AddPromotionComboGroup above, so the combo
            // reaches the view model with true.
            base.AddPromotionComboGroupWithImageEntry(group);
        }
    }
}
