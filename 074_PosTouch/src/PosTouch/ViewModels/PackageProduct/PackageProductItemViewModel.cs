/*
 * Represents one product offered inside a package group, with its chosen quantity, selection state
 * and flavour attributes. The add and subtract commands send quantity changes to the owning
 * PackageGroupViewModel, which may lower quantities to keep the group limit. Every quantity
 * assignment resets IsSelect. Attribute choices live in a ProductAttributeViewModel and are copied
 * into SelectedTags only by SetProductAttributes, after required groups are checked.
 */
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Core;
using PosTouch.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PosTouch.ViewModels.TicketViewModels;

namespace PosTouch.ViewModels.PackageProduct
{
    public class PackageProductItemViewModel : BaseWinFormViewModel<PackageProductItemViewModel>
    {
        private decimal quantity;
        private bool isSelect;

        public PackageProductItemViewModel(Product product, PackageGroupViewModel packageGroupViewModel)
        {
            BelongProduct = product;
            PackageGroupViewModel = packageGroupViewModel;
            // A product whose optionQuantity is null or 0 starts selected as a fixed part of the
            // package; any later Quantity assignment overwrites this through UpdateSelected.
            IsSelect = BelongProduct.optionQuantity is null or 0;
            ProductAttributeViewModel = new ProductAttributeViewModel(product, null, null);
        }

        public int Index { get; set; }

        public Product BelongProduct { get; set; }

        public PackageGroupViewModel PackageGroupViewModel { get; set; }


        /// <summary>
        /// True only when the product has at least one attribute group, so the attribute tab has
        /// something to show.
        /// </summary>
        public bool IsShowTab
        {
            get
            {
                return ProductAttributeViewModel != null && ProductAttributeViewModel.ProductAttributeGroups != null &&
                       ProductAttributeViewModel.ProductAttributeGroups.Count > 0;
            }
        }

        public string ProductName { get { return BelongProduct.name; } }
        public decimal Quantity
        {
            get
            {
                return quantity;
            }
            set
            {
                quantity = value;
                // Every assignment keeps IsSelect in step with the quantity, including those made
                // by the group when it trims excess.
                UpdateSelected();
                NotifyPropertyChanged(T => T.Quantity);
            }
        }

        public bool IsSelect
        {
            get { return isSelect; }
            set
            {
                isSelect = value;
                NotifyPropertyChanged(T => T.IsSelect);
            }
        }

        private bool isTabSelect;
        public bool IsTabSelect
        {
            get { return isTabSelect; }
            set
            {
                isTabSelect = value;
                NotifyPropertyChanged(T => T.IsTabSelect);
            }
        }


        public IViewCommand AddNumberCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // Guarding on 999 lets the quantity reach at most 1000; after the increment
                    // the group may reduce this or another item if the group limit is passed.
                    if (Quantity <= 999)
                    {
                        Quantity++;
                        UpdateSelected();
                        PackageGroupViewModel.RefreshProductQuantity(this);
                    }
                });
            }
        }

        public IViewCommand SubtractNumberCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // Quantity stops at 0, yet the group is still told, so it can drop the item
                    // from its selected list.
                    if (Quantity > 0) Quantity--;
                    UpdateSelected();
                    PackageGroupViewModel.RefreshProductQuantity(this);
                });
            }
        }

        void UpdateSelected()
        {
            IsSelect = Quantity > 0;
        }

        public IViewCommand SelectCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    //这里需要判断是否可以取消选择
                    if (PackageGroupViewModel.PageViewModel.PageActionType == PackageProductPageViewModel.PageAction.ProductSelect)
                    {
                        // In product-select mode only fixed items react, with a message that they
                        // cannot be removed; other items do nothing here.
                        if (BelongProduct.optionQuantity is null or 0)
                        {
                            AppMessageBox.Show("这是套餐必须包含的商品，不可移除！".Localize());
                        }
                    }
                    else
                    {
                        // Outside product-select mode a tap asks the page to switch its attribute
                        // tab to this item's Index.
                        PackageGroupViewModel.PageViewModel.RefreshTabSelect(Index);
                    }
                });
            }
        }

        private ProductAttributeViewModel productAttributeViewModel;
        public ProductAttributeViewModel ProductAttributeViewModel
        {
            get { return productAttributeViewModel; }
            set
            {
                productAttributeViewModel = value;
                NotifyPropertyChanged(T => T.ProductAttributeViewModel);
            }
        }

        /// <summary>
        /// Holds the attributes accepted by the last successful SetProductAttributes call; starts
        /// empty.
        /// </summary>
        public List<ProductAttribute> SelectedTags = new List<ProductAttribute>();

        /// <summary>
        /// Collects the selected attributes from every group and returns false at the first
        /// required group with nothing selected, leaving SelectedTags unchanged.
        /// </summary>
        public bool SetProductAttributes()
        {
            List<ProductAttribute> lstAttributes = new List<ProductAttribute>();

            if (ProductAttributeViewModel != null && ProductAttributeViewModel.ProductAttributeGroups != null && ProductAttributeViewModel.ProductAttributeGroups.Any())
            {
                foreach (var productAttributeGroupViewModel in ProductAttributeViewModel.ProductAttributeGroups)
                {
                    var hasTag = false;

                    foreach (var productAttributeItemViewModel in productAttributeGroupViewModel.Attributes)
                    {
                        if (productAttributeItemViewModel.IsSelected)
                        {
                            lstAttributes.Add(productAttributeItemViewModel.productAttribute);
                            hasTag = true;
                        }
                    }

                    // SingleRequired and MultipleRequired groups need at least one pick; the
                    // message names both the product and the group.
                    if ((productAttributeGroupViewModel.SelectionMode == ProductAttringSelectionMode.MultipleRequired ||
                        productAttributeGroupViewModel.SelectionMode == ProductAttringSelectionMode.SingleRequired) && !hasTag)
                    {
                        AppMessageBox.Show(string.Format("“{0}”的口味“{1}”是必选的！".Localize(), ProductName, productAttributeGroupViewModel.GroupName));
                        return false;
                    }

                }
            }

            // Reached only when every required group has a pick; with no attribute groups,
            // SelectedTags becomes an empty list.
            SelectedTags = lstAttributes;
            return true;
        }
    }
}
