/*
 * Holds display state for one entry of a combo-group reminder shown when a table is opened. It
 * carries the rule and key the entry belongs to, an optional product, optional nested
 * alternatives, four separately notified quantities and a product image. The NameInfo caption
 * depends on how many nested alternatives there are, so the nested collection's setter also
 * announces a NameInfo change. The image is resolved only once, in the constructor, from the
 * product's path.
 */
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;

namespace PosTouch.ViewModels.ChineseFoodPage.OpenTableProduct
{
    public class ComboGroupForOpenTableRemindItemViewModel : Bindable
    {
        ObservableCollection<ComboGroupForOpenTableRemindItemViewModel> subComboGroupForOpenTableRemindItemViewModels;

        public ComboGroupForOpenTableRemindItemViewModel(RestaurantOpenTableRule rule,string itemKey, Product product)
        {
            Rule = rule;
            ItemKey = itemKey;
            CurrentProduct = product;
            // With a null product no image is looked up and ProductImage stays null; assigning
            // CurrentProduct later does not load one either.
            if (product != null)
            {
                var filePath = product.path;
                ProductImage = PeltaLin.Domain.Objects.ProductImage.GetProductImageSourceWithIndustryVersion(filePath, false, true);
            }
        }

        public ObservableCollection<ComboGroupForOpenTableRemindItemViewModel> SubComboGroupForOpenTableRemindItemViewModels
        {
            get
            {
                return subComboGroupForOpenTableRemindItemViewModels;
            }
            set
            {
                RaiseNotifyPropertyChanged(ref subComboGroupForOpenTableRemindItemViewModels, value);
                // NameInfo has no backing field and is computed from this collection, so bindings
                // re-read it only when this extra notification is raised.
                RaiseNotifyPropertyChanged("NameInfo");
            }
        }

        public RestaurantOpenTableRule Rule { get; private set; }

        /// <summary>
        /// Plain auto-property: assigning it raises no notification, so neither NameInfo nor
        /// ProductImage is refreshed by it.
        /// </summary>
        public Product CurrentProduct { get; set; }

        public string ItemKey { get; private set; }

        public string NameInfo
        {
            get
            {
                // A null collection makes the lifted comparison false, so a null collection, an
                // empty one and a single alternative all fall through to the product name. Three
                // alternatives give the formatted caption with 3 in place of {0}.
                if (subComboGroupForOpenTableRemindItemViewModels?.Count() > 1)
                {
                    return string.Format("{0}选1".Localize(), subComboGroupForOpenTableRemindItemViewModels?.Count() ?? 1);
                }
                else
                {
                    var name = CurrentProduct?.name;
                    // With name "Rice" and attribute6 "Large" the result is "Rice(Large)"; a null
                    // product returns null.
                    if (!string.IsNullOrEmpty(CurrentProduct?.attribute6))
                    {
                        name += "(" + CurrentProduct?.attribute6 + ")";
                    }
                    return name;
                }
            }
        }

        decimal ruleQty;

        public decimal RuleQty
        {
            get
            {
                return ruleQty;
            }
            set
            {
                RaiseNotifyPropertyChanged(ref ruleQty, value);
            }
        }

        decimal orderQty;

        public decimal OrderQty
        {
            get
            {
                return orderQty;
            }
            set
            {
                RaiseNotifyPropertyChanged(ref orderQty, value);
            }
        }

        decimal shoppingcartQty;

        public decimal ShoppingcartQty
        {
            get
            {
                return shoppingcartQty;
            }
            set
            {
                RaiseNotifyPropertyChanged(ref shoppingcartQty, value);
            }
        }

        decimal comboGroupQty;

        public decimal ComboGroupQty
        {
            get
            {
                return comboGroupQty;
            }
            set
            {
                RaiseNotifyPropertyChanged(ref comboGroupQty, value);
            }
        }

        private ImageSource productImage;

        public ImageSource ProductImage
        {
            get { return productImage; }
            set { productImage = value; RaiseNotifyPropertyChanged("ProductImage"); }
        }
    }
}
