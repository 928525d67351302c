/*
 * Builds one package group for display. It takes the group name, loads the group's options from
 * the product package repository resolved through ObjectsContainer, and wraps each option in an
 * item view model that shares the given callback. Before wrapping, each option's Weight is
 * converted into the package product's base unit and written to the option's WeightTransUnit.
 */
namespace PosTouch.ViewModels.TicketViewModels
{
    using PeltaLin;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Infrastructure;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class ProductPackageGroupViewModel : BaseWinFormViewModel<ProductPackageGroupViewModel>
    {
        #region 套餐组名称

        private string name;

        public string Name
        {
            get { return this.name; }
            set
            {
                this.name = value;
                NotifyPropertyChanged(o => o.Name);
            }
        }

        #endregion

        #region 套餐组选项列表

        /// <summary>
        /// Stays null, not empty, when the repository returns null or no options.
        /// </summary>
        private List<ProductPackageItemViewModel> productPackageItemViewModels;

        public List<ProductPackageItemViewModel> ProductPackageItemViewModels
        {
            get { return this.productPackageItemViewModels; }
            set
            {
                this.productPackageItemViewModels = value;
                NotifyPropertyChanged(o => o.ProductPackageItemViewModels);
            }
        }

        #endregion

        #region 构造函数

        /// <summary>
        /// Conversion runs on each option before it is wrapped, so the option object handed to the
        /// item view model already carries WeightTransUnit. The repository is resolved inside the
        /// constructor on every call.
        /// </summary>
        public ProductPackageGroupViewModel(ProductPackage productPackage, string packageProductBaseUnit, Action<ProductPackageItemViewModel> callBack, List<ProductPackageOption> selectProductPackingOptionList = null)
        {
            //更新名称
            this.Name = productPackage.name;
            //更新对应的选项信息
            IProductPackageRepository packageRepo = ObjectsContainer.GetObject<IProductPackageRepository>(false);
            var productPackingOptions = packageRepo.GetProductPackageOptionByPackageUid(productPackage.uid);
            if (productPackingOptions != null && productPackingOptions.Any())
            {
                this.ProductPackageItemViewModels = new List<ProductPackageItemViewModel>();
                foreach (ProductPackageOption productPackageOption in productPackingOptions)
                {
                    RefreshPackageWeight(productPackageOption, packageProductBaseUnit);
                    var productPackageItemView = new ProductPackageItemViewModel(productPackageOption, callBack);
                    this.ProductPackageItemViewModels.Add(productPackageItemView);
                }
            }
        }

        #endregion

        #region   套餐选项交易重量增加单位转化

        /// <summary>
        /// Options with Weight of 0 or less, or with an empty base unit, return early and leave
        /// WeightTransUnit unwritten. The base unit is lowercased, so "KG" matches "kg" and "G"
        /// matches "g". Chinese labels are unaffected by this.
        /// </summary>
        private void RefreshPackageWeight(ProductPackageOption productPackageOption, string packageProductBaseUnit)
        {
            decimal weight = productPackageOption.Weight;
            if (weight <= 0)
            {
                return;
            }
            if (string.IsNullOrEmpty(packageProductBaseUnit))
            {
                return;
            }
            // weightUnit 2 is treated as jin and every other value as kg.
            switch (productPackageOption.weightUnit == 2 ? "斤" : "kg")
            {
                case "kg":
                    switch (packageProductBaseUnit.ToLower())
                    {
                        case "克":
                        case "g":
                            // kg to grams: a Weight of 1.5 becomes 1500.
                            weight *= 1000;
                            break;
                        case "斤":
                        case "500g":
                            // kg to 斤: 1.5 becomes 3, treating 斤 as 500 g.
                            weight *= 2;
                            break;
                        case "两":
                        case "50g":
                            // kg to 两: 1.5 becomes 30, treating 两 as 50 g.
                            weight *= 20;
                            break;
                        case "千克":
                        case "公斤":
                        case "kg":
                            break;
                        default:
                            break;
                    }
                    break;
                case "斤":
                    switch (packageProductBaseUnit.ToLower())
                    {
                        case "克":
                        case "g":
                            // 斤 to grams: a Weight of 2 becomes 1000.
                            weight *= 500;
                            break;
                        case "斤":
                        case "500g":
                            break;
                        case "两":
                        case "50g":
                            // 斤 to 两: 2 becomes 20.
                            weight *= 10;
                            break;
                        case "千克":
                        case "公斤":
                        case "kg":
                            // 斤 to kg: 2 becomes 1.
                            weight /= 2;
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    break;
            }
            // Reached for every positive weight with a non-empty unit. An unrecognised base unit
            // stores the unconverted Weight.
            productPackageOption.WeightTransUnit = weight;
        }

        #endregion

    }
}
