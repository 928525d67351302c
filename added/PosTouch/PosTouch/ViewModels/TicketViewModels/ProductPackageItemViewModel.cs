using System;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PosTouch.ViewModels.TicketViewModels
{
    /// <summary>
    /// One option of a package group (ProductPackageGroupViewModel): the option's product, its name and its
    /// weight in the package product's base unit; SelectCommand hands the option to the group's callback.
    /// </summary>
    public class ProductPackageItemViewModel : BaseWinFormViewModel<ProductPackageItemViewModel>
    {
        private readonly Action<ProductPackageItemViewModel> callBack;
        private bool isSelected;

        public ProductPackageItemViewModel(ProductPackageOption productPackageOption, Action<ProductPackageItemViewModel> callBack)
        {
            ProductPackageOption = productPackageOption;
            this.callBack = callBack;
        }

        public ProductPackageOption ProductPackageOption { get; private set; }

        public string Name
        {
            get { return string.IsNullOrEmpty(ProductPackageOption.optionName) ? ProductPackageOption.optionProductName : ProductPackageOption.optionName; }
        }

        public decimal Weight
        {
            get { return ProductPackageOption.WeightTransUnit; }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                NotifyPropertyChanged(o => o.IsSelected);
            }
        }

        public IViewCommand SelectCommand
        {
            get
            {
                return new ActionCommand(o => callBack?.Invoke(this));
            }
        }
    }
}
