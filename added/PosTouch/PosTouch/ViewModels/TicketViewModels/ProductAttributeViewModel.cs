using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;

namespace PosTouch.ViewModels.TicketViewModels
{
    /// <summary>
    /// The till's attribute (flavour) panel of one product: its attribute packages
    /// (ProductAttributeGroups, each a ProductAttributeGroupViewModel with its options) read through
    /// the product attribute repository, with the options already on the line ticked. Held in no
    /// part; written from its callers (the package product items, the retail/catering ticket item
    /// editor and its template selectors).
    /// </summary>
    public class ProductAttributeViewModel : BaseWinFormViewModel<ProductAttributeViewModel>
    {
        private readonly Action selectionChanged;

        public ProductAttributeViewModel(Product product, IEnumerable<ProductAttribute> selectedAttributes, Action selectionChanged)
        {
            Product = product;
            this.selectionChanged = selectionChanged;
            ProductAttributeGroups = new ObservableCollection<ProductAttributeGroupViewModel>();
            if (product == null)
            {
                return;
            }
            var repository = ObjectsContainer.GetObject<IProductAttributeRepository>();
            var selected = (selectedAttributes ?? Enumerable.Empty<ProductAttribute>()).ToList();
            foreach (var package in repository.GetProductAttributePackage(product.uId) ?? Enumerable.Empty<ProductAttributePackage>())
            {
                var options = (repository.GetProductAttributes(product.uId, package.Uid) ?? Enumerable.Empty<ProductAttribute>()).ToList();
                if (options.Count == 0)
                {
                    continue;
                }
                ProductAttributeGroups.Add(new ProductAttributeGroupViewModel(this, package, options, selected));
            }
        }

        public Product Product { get; private set; }

        public ObservableCollection<ProductAttributeGroupViewModel> ProductAttributeGroups { get; private set; }

        /// <summary>
        /// The ticked options, each with the times it is taken as its quantity.
        /// </summary>
        public List<ProductAttribute> GetSelectedProductAttributes()
        {
            return ProductAttributeGroups.SelectMany(g => g.Attributes).Where(o => o.IsSelected).Select(o => o.ToProductAttribute()).ToList();
        }

        internal void OnSelectionChanged()
        {
            selectionChanged?.Invoke();
        }
    }

    /// <summary>
    /// One attribute package of the product with its options, ticked as the package's type says
    /// (single, multiple, required single, required multiple) up to its maximum.
    /// </summary>
    public class ProductAttributeGroupViewModel : BaseWinFormViewModel<ProductAttributeGroupViewModel>
    {
        private readonly ProductAttributeViewModel owner;

        public ProductAttributeGroupViewModel(ProductAttributeViewModel owner, ProductAttributePackage package, IEnumerable<ProductAttribute> options, IEnumerable<ProductAttribute> selectedAttributes)
        {
            this.owner = owner;
            Package = package;
            GroupName = string.IsNullOrEmpty(package.PackageDisplayName) ? package.PackageName : package.PackageDisplayName;
            SelectionMode = Enum.IsDefined(typeof(ProductAttringSelectionMode), package.PackageType)
                ? (ProductAttringSelectionMode)package.PackageType
                : ProductAttringSelectionMode.Multiple;
            MaxTastes = package.maxTastes ?? 0;
            Attributes = new ObservableCollection<ProductAttributeItemViewModel>(options.Select(o => new ProductAttributeItemViewModel(o, this)));
            foreach (var chosen in selectedAttributes ?? Enumerable.Empty<ProductAttribute>())
            {
                var item = Attributes.FirstOrDefault(o => o.productAttribute.uid == chosen.uid);
                if (item != null)
                {
                    item.SetNumber(Math.Max(1, (int)(chosen.quantity ?? 1m)));
                }
            }
        }

        public ProductAttributePackage Package { get; private set; }

        public string GroupName { get; private set; }

        public ProductAttringSelectionMode SelectionMode { get; private set; }

        public int MaxTastes { get; private set; }

        public bool IsSingle
        {
            get { return SelectionMode == ProductAttringSelectionMode.Single || SelectionMode == ProductAttringSelectionMode.SingleRequired; }
        }

        public ObservableCollection<ProductAttributeItemViewModel> Attributes { get; private set; }

        /// <summary>
        /// Ticking an option of a single package clears the package's other option; an option beyond
        /// the package's maximum number of flavours is refused.
        /// </summary>
        internal bool OnItemSelecting(ProductAttributeItemViewModel item)
        {
            if (IsSingle)
            {
                foreach (var other in Attributes.Where(o => o != item && o.IsSelected))
                {
                    other.SetNumber(0);
                }
                return true;
            }
            if (MaxTastes > 0 && Attributes.Where(o => o != item && o.IsSelected).Sum(o => o.Number) + 1 > MaxTastes)
            {
                AppMessageBox.Show(string.Format("【{0}】最多选择{1}项！".Localize(), GroupName, MaxTastes));
                return false;
            }
            return true;
        }

        internal void OnItemChanged()
        {
            owner?.OnSelectionChanged();
        }
    }

    /// <summary>
    /// One option of an attribute package: ticked or not, how many times (up to its sale limit
    /// when it has one), its price.
    /// </summary>
    public class ProductAttributeItemViewModel : BaseWinFormViewModel<ProductAttributeItemViewModel>
    {
        private readonly ProductAttributeGroupViewModel group;
        private int number;

        public ProductAttributeItemViewModel(ProductAttribute productAttribute, ProductAttributeGroupViewModel group)
        {
            this.productAttribute = productAttribute;
            this.group = group;
        }

        public ProductAttribute productAttribute { get; private set; }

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

        /// <summary>
        /// How many times the option may be taken; 0 when it is a plain tick.
        /// </summary>
        public int LimitForSell
        {
            get { return productAttribute.limitForSell ?? 0; }
        }

        public bool IsSelected
        {
            get { return number > 0; }
            set
            {
                if (value == IsSelected)
                {
                    return;
                }
                if (value && group != null && !group.OnItemSelecting(this))
                {
                    NotifyPropertyChanged(o => o.IsSelected);
                    return;
                }
                SetNumber(value ? 1 : 0);
                group?.OnItemChanged();
            }
        }

        public int Number
        {
            get { return number; }
            set
            {
                var limit = LimitForSell > 0 ? LimitForSell : 1;
                SetNumber(Math.Max(0, Math.Min(value, limit)));
                group?.OnItemChanged();
            }
        }

        public IViewCommand SelectCommand
        {
            get { return new ActionCommand(obj => IsSelected = !IsSelected); }
        }

        internal void SetNumber(int count)
        {
            number = count;
            NotifyPropertyChanged(o => o.IsSelected);
            NotifyPropertyChanged(o => o.Number);
        }

        internal ProductAttribute ToProductAttribute()
        {
            var attribute = productAttribute.Clone();
            attribute.quantity = number;
            return attribute;
        }
    }
}
