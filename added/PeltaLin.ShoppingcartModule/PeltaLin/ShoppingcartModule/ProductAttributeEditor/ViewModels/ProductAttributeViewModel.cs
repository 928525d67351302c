using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.ShoppingcartModule.Editors;
using PeltaLin.ShoppingcartModule.Editors.PromotionComboGroupEditor.Models;

namespace PeltaLin.ShoppingcartModule.ProductAttributeEditor.ViewModels
{
    /// <summary>
    /// The attribute (flavour, consumable) choice of one product: its attribute packages
    /// (ProductAttributeGroups, each a ProductAttributeGroupViewModel with its options), the
    /// options already chosen, the required packages and minimum counts, and the price the chosen
    /// options add to the line (IPriceItem, for the price editor's subtotal). Held in no part;
    /// written from its callers (the product attribute editor service and views, the combo
    /// product editor, the price and quantity editor).
    /// </summary>
    public class ProductAttributeViewModel : Bindable, IPriceItem
    {
        internal readonly Product product;
        internal readonly ITicketItemService ticketItemService;
        private readonly List<ProductAttributeGroupViewModel> productAttributeGroups = new List<ProductAttributeGroupViewModel>();

        public ProductAttributeViewModel(Product product, IEnumerable<ProductAttribute> selectedAttributes, ProductAttributeData data, ITicketItemService ticketItemService)
        {
            this.product = product;
            this.ticketItemService = ticketItemService;
            if (product != null && data != null)
            {
                var uids = (data.ProductAttributeMappingList ?? new ProductAttributeMapping[0])
                    .Where(o => o.productUid == product.uId)
                    .Select(o => o.productAttributeUid)
                    .ToList();
                var attributes = (data.ProductAttributeList ?? new ProductAttribute[0])
                    .Where(o => uids.Count == 0 || uids.Contains(o.uid))
                    .ToList();
                foreach (var package in (data.ProductAttributePackageList ?? new ProductAttributePackage[0]).OrderBy(o => o.sortValue))
                {
                    var options = attributes.Where(o => o.packageUid == package.Uid).ToList();
                    if (options.Count == 0)
                    {
                        continue;
                    }
                    productAttributeGroups.Add(new ProductAttributeGroupViewModel(this, package, options, selectedAttributes));
                }
            }
        }

        public Product Product
        {
            get { return product; }
        }

        public IEnumerable<ProductAttributeGroupViewModel> ProductAttributeGroups
        {
            get { return productAttributeGroups; }
        }

        /// <summary>
        /// An option of some package is chosen.
        /// </summary>
        public bool IsHasSelect
        {
            get { return productAttributeGroups.Any(g => g.Attributes.Any(o => o.IsSelected)); }
        }

        /// <summary>
        /// What the attributes are called in the store's trade: consumables (耗材) in catering and
        /// hotel beauty salons, flavours (口味) elsewhere.
        /// </summary>
        public static string GetFunctionName()
        {
            if (PosClientContext.IndustryVersion == IndustryVersion.Catering
                || (PosClientContext.IndustryVersion == IndustryVersion.Hotel && PosClientContext.SecondIndustryVersion == SecondIndustryVersion.HotelBeautySalon))
            {
                return "耗材".Localize();
            }
            return "口味".Localize();
        }

        /// <summary>
        /// The chosen options, each with its count as quantity (an option chosen twice is one
        /// attribute with quantity 2).
        /// </summary>
        public List<ProductAttribute> GetSelectedProductAttributes()
        {
            return productAttributeGroups
                .SelectMany(g => g.Attributes)
                .Where(o => o.IsSelected)
                .Select(o => o.ToProductAttribute())
                .ToList();
        }

        /// <summary>
        /// A required package needs a choice, and a package with a minimum needs that many.
        /// </summary>
        public bool Validate(out string msg)
        {
            foreach (var group in productAttributeGroups)
            {
                if (!group.Validate(out msg))
                {
                    return false;
                }
            }
            msg = string.Empty;
            return true;
        }

        internal void OnSelectionChanged()
        {
            RaiseNotifyPropertyChanged(nameof(IsHasSelect));
            ticketItemService?.LoadProductAttribute(this);
        }

        #region IPriceItem

        /// <summary>
        /// What the chosen options add to quantity units of the product.
        /// </summary>
        public decimal CalculateSubItemOriginalSubtotal(decimal quantity)
        {
            return GetSelectedProductAttributes().Sum(o => o.GetAttributeValue() * (o.quantity ?? 1m)) * quantity;
        }

        /// <summary>
        /// The part of it that takes no discount (options whose package or option does not enjoy
        /// discounts).
        /// </summary>
        public decimal CalculateSubItemDisableDiscountOriginalSubtotal(decimal quantity)
        {
            return productAttributeGroups
                .SelectMany(g => g.Attributes.Where(o => o.IsSelected && !o.EnjoyDiscount))
                .Sum(o => o.Price * o.Number) * quantity;
        }

        public bool DisableDiscountSubItem()
        {
            return productAttributeGroups.Any(g => g.Attributes.Any(o => o.IsSelected && !o.EnjoyDiscount && o.Price != 0m));
        }

        public bool HasSubItem()
        {
            return IsHasSelect;
        }

        #endregion
    }

    /// <summary>
    /// One attribute package of a product and its options, chosen as the package's type says
    /// (single, multiple, required single, required multiple) within its maximum.
    /// </summary>
    public class ProductAttributeGroupViewModel : Bindable
    {
        internal readonly ProductAttributePackage _productAttributePackage;
        internal readonly ProductAttributeViewModel productAttributeViewModel;

        public ProductAttributeGroupViewModel(ProductAttributeViewModel productAttributeViewModel, ProductAttributePackage package, IEnumerable<ProductAttribute> options, IEnumerable<ProductAttribute> selectedAttributes)
        {
            this.productAttributeViewModel = productAttributeViewModel;
            _productAttributePackage = package;
            GroupName = string.IsNullOrEmpty(package.PackageDisplayName) ? package.PackageName : package.PackageDisplayName;
            SelectionMode = Enum.IsDefined(typeof(ProductAttringSelectionMode), package.PackageType)
                ? (ProductAttringSelectionMode)package.PackageType
                : ProductAttringSelectionMode.Multiple;
            MinTastes = package.minTastes ?? 0;
            MaxTastes = package.maxTastes ?? 0;
            Attributes = new ObservableCollection<ProductAttributeItemViewModel>(
                options.OrderBy(o => o.AttributeSortOrder ?? 0).Select(o => new ProductAttributeItemViewModel(o, this)));
            foreach (var selected in selectedAttributes ?? new ProductAttribute[0])
            {
                var item = Attributes.FirstOrDefault(o => o.Uid == selected.uid && (selected.packageUid == 0 || selected.packageUid == package.Uid));
                if (item != null)
                {
                    item.SetSelected(Math.Max(1, (int)(selected.quantity ?? 1m)));
                }
            }
        }

        public string GroupName { get; private set; }

        public ProductAttringSelectionMode SelectionMode { get; private set; }

        public bool IsRequired
        {
            get { return SelectionMode == ProductAttringSelectionMode.SingleRequired || SelectionMode == ProductAttringSelectionMode.MultipleRequired; }
        }

        public bool IsSingle
        {
            get { return SelectionMode == ProductAttringSelectionMode.Single || SelectionMode == ProductAttringSelectionMode.SingleRequired; }
        }

        public int MinTastes { get; private set; }

        public int MaxTastes { get; private set; }

        public bool EnjoyDiscount
        {
            get { return _productAttributePackage.EnjoyDiscount == 1; }
        }

        public ObservableCollection<ProductAttributeItemViewModel> Attributes { get; private set; }

        /// <summary>
        /// A choice in a single package clears the package's other choice; a choice beyond the
        /// package's maximum is refused.
        /// </summary>
        internal bool OnItemSelecting(ProductAttributeItemViewModel item, out string msg)
        {
            msg = string.Empty;
            if (IsSingle)
            {
                foreach (var other in Attributes.Where(o => o != item && o.IsSelected))
                {
                    other.SetSelected(0);
                }
                return true;
            }
            if (MaxTastes > 0 && Attributes.Where(o => o.IsSelected && o != item).Sum(o => o.Number) + 1 > MaxTastes)
            {
                msg = string.Format("{0}【{1}】最多选择{2}项！".Localize(), ProductAttributeViewModel.GetFunctionName(), GroupName, MaxTastes);
                return false;
            }
            return true;
        }

        internal void OnItemChanged()
        {
            productAttributeViewModel?.OnSelectionChanged();
        }

        internal bool Validate(out string msg)
        {
            var chosen = Attributes.Where(o => o.IsSelected).Sum(o => o.Number);
            if (IsRequired && chosen == 0)
            {
                msg = string.Format("请选择必选{0}【{1}】！".Localize(), ProductAttributeViewModel.GetFunctionName(), GroupName);
                return false;
            }
            if (MinTastes > 0 && chosen < MinTastes)
            {
                msg = string.Format("{0}【{1}】中需最少选择{2}项！".Localize(), ProductAttributeViewModel.GetFunctionName(), GroupName, MinTastes);
                return false;
            }
            msg = string.Empty;
            return true;
        }
    }

    /// <summary>
    /// One option of an attribute package: chosen or not, how many times (up to its sale limit),
    /// its price.
    /// </summary>
    public class ProductAttributeItemViewModel : Bindable
    {
        private readonly ProductAttribute productAttribute;
        private readonly ProductAttributeGroupViewModel group;
        private bool isSelected;
        private int number;

        public ProductAttributeItemViewModel(ProductAttribute productAttribute, ProductAttributeGroupViewModel group)
        {
            this.productAttribute = productAttribute;
            this.group = group;
        }

        public long Uid
        {
            get { return productAttribute.uid; }
        }

        public string Name
        {
            get { return productAttribute.attributeName; }
        }

        public decimal Price
        {
            get { return productAttribute.GetAttributeValue(); }
        }

        public bool IsDisplayPrice
        {
            get { return Price != 0m; }
        }

        public bool EnjoyDiscount
        {
            get { return productAttribute.enjoyDiscount == 1 && (group == null || group.EnjoyDiscount); }
        }

        /// <summary>
        /// How many times the option may be taken (1 when not set).
        /// </summary>
        public int LimitForSell
        {
            get { return Math.Max(1, productAttribute.limitForSell ?? 1); }
        }

        /// <summary>
        /// The product quantity the option is taken for (the combo editor and the line's
        /// quantity set it); the flavour's consumed product must have stock for it.
        /// </summary>
        public decimal ProductNumber { get; set; } = 1m;

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                if (value == isSelected)
                {
                    return;
                }
                string msg;
                if (value && group != null && !group.OnItemSelecting(this, out msg))
                {
                    RaiseNotifyPropertyChanged(nameof(IsSelected));
                    return;
                }
                SetSelected(value ? Math.Max(1, number) : 0);
                group?.OnItemChanged();
            }
        }

        /// <summary>
        /// How many times the option is taken.
        /// </summary>
        public int Number
        {
            get { return number; }
            set
            {
                var newNumber = Math.Max(0, Math.Min(value, LimitForSell));
                SetSelected(newNumber);
                group?.OnItemChanged();
            }
        }

        internal void SetSelected(int count)
        {
            number = count;
            isSelected = count > 0;
            RaiseNotifyPropertyChanged(nameof(IsSelected));
            RaiseNotifyPropertyChanged(nameof(Number));
        }

        /// <summary>
        /// An option that consumes a product (口味消耗商品) needs that product's stock for
        /// productNumber units when the store does not sell below zero stock.
        /// </summary>
        public bool FlavorProductStock(decimal productNumber, out string error)
        {
            error = string.Empty;
            var flavorProduct = InstanceFactory.Current.GetInstance<IProductAttributeRepository>()?.GetFlavorProduct(productAttribute.uid)?.FirstOrDefault();
            if (flavorProduct == null)
            {
                return true;
            }
            var userOption = InstanceFactory.Current.GetInstance<IUserOptionRepository>()?.Get();
            if (userOption == null || !userOption.DisableSaleWithStockBelowZero())
            {
                return true;
            }
            var consumed = InstanceFactory.Current.GetInstance<IProductRepository>()?.GetProductByUId(flavorProduct.productUid);
            if (consumed == null)
            {
                return true;
            }
            var needed = flavorProduct.productQuantity * Math.Max(1m, productNumber);
            if (consumed.stock < needed)
            {
                error = string.Format("{0}【{1}】消耗的商品【{2}】库存不足！".Localize(), ProductAttributeViewModel.GetFunctionName(), Name, consumed.name);
                return false;
            }
            return true;
        }

        internal ProductAttribute ToProductAttribute()
        {
            var attribute = productAttribute.Clone();
            attribute.quantity = number;
            if (attribute.packageUid == 0 && group != null)
            {
                attribute.packageUid = group._productAttributePackage.Uid;
            }
            return attribute;
        }
    }
}
