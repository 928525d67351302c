/*
 * Edits product attributes for a share of one package item's units, wrapping the
 * PackageGroupItemViewModel with its own ProductAttributeViewModel and counting the units it
 * covers in AttributeNum. OnAttributeBatchSelectConfirm splits a batch of ValueNum units off into
 * a new editor, or draws them from unselected editors that have no attributes yet. It then asks
 * the package editor to reload its editors. GetProductResult turns the editor into a result item
 * scaled by the package quantity.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.ShoppingcartModule.Editors.PromotionComboGroupEditor.Models;
using PeltaLin.ShoppingcartModule.ProductAttributeEditor.ViewModels;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.ShoppingcartModule.Editors.PromotionComboGroupEditor.ViewModels
{
    public class PackageProductEditorViewModel : Bindable
    {
        /// <summary>
        /// Owner item; ExpandMultiple, Quantity and the shared EffectivePackageProductEditors list
        /// live on it.
        /// </summary>
        internal PackageGroupItemViewModel promotionPackageItemViewModel;

        internal PromotionComboProduct comboProduct;

        /// <summary>
        /// Null for editors created by a batch split.
        /// </summary>
        internal PackageProductEditorResultItem resultItem;


        internal PackageEditorViewModel packageEditorViewModel;

        internal ProductAttributeData productAttributeData;

        /// <summary>
        /// MaxAttributeNum is package quantity times item quantity, e.g. 2 packages × 3 units = 6.
        /// Attribute selections are seeded from resultItem when one is given.
        /// </summary>
        public PackageProductEditorViewModel(PackageEditorViewModel packageEditorViewModel, PackageGroupItemViewModel packageItemViewModel, PackageProductEditorResultItem resultItem, ProductAttributeData attributeData)
        {
            this.packageEditorViewModel = packageEditorViewModel;
            this.resultItem = resultItem;
            this.productAttributeData = attributeData;

            this.promotionPackageItemViewModel = packageItemViewModel;
            this.MaxAttributeNum = packageEditorViewModel.Quantity * packageItemViewModel.Quantity;
            this.comboProduct = packageItemViewModel.comboProduct;
            this.Caption = packageItemViewModel.ProductName;
            this.ProductUid = packageItemViewModel.ProductUid;
            this.ProductAttributeViewModel = new ProductAttributeViewModel(promotionPackageItemViewModel.Product, resultItem?.Attributes, attributeData, null);
        }
        public long ProductUid { get; set; }

        private string caption;
        public string Caption
        {
            get => caption;
            set
            {
                caption = value;
                this.RaiseNotifyPropertyChanged(nameof(Caption));
            }
        }

        private bool isSelected;
        /// <summary>
        /// The package editor is notified on every assignment, including false;
        /// AddNewEditorWithAttributes writes the field to deselect without notifying.
        /// </summary>
        public bool IsSelected
        {
            get => isSelected;
            set
            {
                isSelected = value;
                this.packageEditorViewModel.OnProductEditorSelected(this);
                RaiseNotifyPropertyChanged(nameof(IsSelected));
            }
        }

        /// <summary>
        /// 展开套餐数量
        /// </summary>
        public bool ExpandMultiple
        {
            // Delegates to the owner item, so every editor of the same item reads and writes one
            // shared value.
            get => promotionPackageItemViewModel.ExpandMultiple;
            set => promotionPackageItemViewModel.ExpandMultiple = value;
        }

        private ProductAttributeViewModel productAttributeViewModel;
        public ProductAttributeViewModel ProductAttributeViewModel
        {
            get => productAttributeViewModel;
            set
            {
                productAttributeViewModel = value;
            }
        }

        public bool IsChecked => this.AttributeNum > 1;

        private string attributeNumInfo;
        /// <summary>
        /// 显示：批量98
        /// </summary>
        public string AttributeNumInfo
        {
            get => attributeNumInfo;
            set
            {
                attributeNumInfo = value;
                this.RaiseNotifyPropertyChanged(nameof(AttributeNumInfo));
            }
        }

        /// <summary>
        /// 显示数量设置按钮
        /// </summary>
        public bool IsShowForAttributeNum => MaxAttributeNum > 1 && !IsDecimalRequiredProductQuantity;

        public bool IsDecimalRequiredProductQuantity => packageEditorViewModel.IsDecimalRequiredProductQuantity(promotionPackageItemViewModel);

        private decimal maxAttributeNum;
        public decimal MaxAttributeNum
        {
            get => maxAttributeNum;
            set
            {
                maxAttributeNum = value;
                this.RaiseNotifyPropertyChanged(nameof(MaxAttributeNum));
                this.RaiseNotifyPropertyChanged(nameof(IsShowForAttributeNum));
            }
        }

        private decimal? attributeNum;
        public decimal? AttributeNum
        {
            get => attributeNum;
            set
            {
                this.attributeNum = value;
                // The localized batch label gets the count only when it is above 1, formatted with
                // up to two decimals, e.g. 2.5; a null or ≤ 1 count shows the label alone.
                this.AttributeNumInfo = LocalizeExtensions.Localize("批量") + (this.attributeNum > 1 ? this.attributeNum?.ToString("0.##") : "");
                this.RaiseNotifyPropertyChanged(nameof(AttributeNum));
                this.RaiseNotifyPropertyChanged(nameof(IsChecked));
            }
        }
        /// <summary>
        /// The unit count requested in a batch confirm.
        /// </summary>
        private decimal? valueNum;
        public decimal? ValueNum
        {
            get => valueNum;
            set
            {
                this.valueNum = value;
                this.RaiseNotifyPropertyChanged(nameof(ValueNum));
            }
        }

        /// <summary>
        /// Quantity is 1 when packages are expanded, otherwise the package quantity. The ticket
        /// quantity is scaled by the package quantity unless SelectType is Default. Replace fields
        /// are filled only when the owner is a ReplacePackageGroupItemViewModel; otherwise
        /// ReplaceProductUid stays 0.
        /// </summary>
        internal PackageProductEditorResultItem GetProductResult()
        {
            var prpItem = this.promotionPackageItemViewModel as ReplacePackageGroupItemViewModel;
            var item = new PackageProductEditorResultItem()
            {
                ProductUid = this.comboProduct.Product.uId,
                PromotionComboProduct = this.comboProduct,
                Quantity = this.ExpandMultiple ? 1 : this.packageEditorViewModel.Quantity,
                TicketUnitQuantity = this.promotionPackageItemViewModel.TicketUnitQuantity * (this.packageEditorViewModel.SelectType == ProductSelectPriceType.Default ? 1 : this.packageEditorViewModel.Quantity),
                SourceItem = this.resultItem?.SourceItem,
                ReplaceProduct = prpItem?.Product,
                ReplaceProductUid = prpItem?.ProductUid ?? default(long),
            };
            return item;
        }

        /// <summary>
        /// Decimal-quantity items are rejected. The request, less this editor's own count when it
        /// already has attributes, may not exceed the units in attribute-less editors: with 4 free
        /// units and own count 2, ValueNum 5 passes since 3 ≤ 4. A count at least ValueNum splits;
        /// otherwise units are drawn from others.
        /// </summary>
        internal bool OnAttributeBatchSelectConfirm(out string msg)
        {
            msg = string.Empty;
            if (IsDecimalRequiredProductQuantity)
            {
                msg = "套餐子商品数量为小数时，不支持拆数量设置口味!";
                return false;
            }
            // Lazily creates the shared list, since the capacity sums below enumerate it.
            if (this.promotionPackageItemViewModel.EffectivePackageProductEditors == null)
            {
                this.promotionPackageItemViewModel.EffectivePackageProductEditors = new List<PackageProductEditorViewModel>();
            }
            decimal existingCount = CalculateExistingCount();
            decimal selectedAttributeCount = CalculateSelectedAttributeCount();
            if (this.ValueNum - selectedAttributeCount > existingCount)
            {
                msg = LocalizeExtensions.Localize("数量超过可设置最大数,如需设置,请初始化对应数量商品的口味设置!");
                return false;
            }
            Logger.Debug(string.Format(LocalizeExtensions.Localize("[{0}({1}),批量口味设置数:{2}]"), this.caption, this.ProductUid, this.valueNum), this.GetType().Name);
            if (this.AttributeNum >= this.ValueNum)
            {
                AddNewEditorWithAttributes();
            }
            else
            {
                DistributeAttributesToExistingEditors();
            }
            // Both the split and the distribute path end by asking the package editor to rebuild
            // its editors.
            this.packageEditorViewModel?.ReloadProductEditors(false);
            return true;
        }
        /// <summary>
        /// Sums AttributeNum over editors with no selected attributes, counting null as 1; this
        /// editor is included when it has none.
        /// </summary>
        private decimal CalculateExistingCount()
        {
            return this.promotionPackageItemViewModel.EffectivePackageProductEditors
                .Where(o => {
                    var attributes = o.productAttributeViewModel.GetSelectedProductAttributes();
                    return attributes == null || !attributes.Any();
                })
                .Sum(o => o.attributeNum ?? 1);
        }

        /// <summary>
        /// This editor's own units count only when it already has attributes, with a null
        /// AttributeNum counted as 1.
        /// </summary>
        private decimal CalculateSelectedAttributeCount()
        {
            var selectedAttributes = productAttributeViewModel.GetSelectedProductAttributes();
            if (selectedAttributes == null)
            {
                return 0;
            }
            if (!selectedAttributes.Any())
            {
                return 0;
            }
            return attributeNum.GetValueOrDefault(1);
        }

        /// <summary>
        /// The new editor takes ValueNum units and this one keeps the rest, e.g. 5 split by 2
        /// leaves 3, or 0 when they are equal. The new editor notifies once from its initializer
        /// and again after it is added.
        /// </summary>
        private void AddNewEditorWithAttributes()
        {
            var newEditor = new PackageProductEditorViewModel(packageEditorViewModel, this.promotionPackageItemViewModel, null, this.productAttributeData)
            {
                AttributeNum = this.valueNum,
                IsSelected = true
            };

            this.promotionPackageItemViewModel.EffectivePackageProductEditors.Add(newEditor);
            this.packageEditorViewModel.OnProductEditorSelected(newEditor);

            this.AttributeNum -= this.valueNum;
            this.isSelected = false;
            RaiseNotifyPropertyChanged(nameof(IsSelected));
        }

        /// <summary>
        /// Draws ValueNum minus the own count (null as 1) from unselected, attribute-less editors
        /// in list order. Needing 3 from donors of 2 then 4 zeroes the first and leaves the second
        /// at 3. Zeroed editors stay in the list.
        /// </summary>
        private void DistributeAttributesToExistingEditors()
        {
            var remainingAttributeCount = this.valueNum - (this.attributeNum ?? 1);
            var editors = this.promotionPackageItemViewModel.EffectivePackageProductEditors
                .Where(o => {
                    var attributes = o.productAttributeViewModel.GetSelectedProductAttributes();
                    return (attributes == null || !attributes.Any()) && !o.IsSelected;
                })
                .ToList();

            foreach (var editor in editors)
            {
                var donorCount = editor.AttributeNum ?? 1;
                if (donorCount > remainingAttributeCount)
                {
                    editor.AttributeNum = donorCount - remainingAttributeCount;
                    break;
                }
                else
                {
                    remainingAttributeCount -= donorCount;
                    editor.AttributeNum = 0;
                }
            }

            // 确保批量数量一致性
            AttributeNum = valueNum;
        }
    }
}
