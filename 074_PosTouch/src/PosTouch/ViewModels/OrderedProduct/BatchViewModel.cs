/*
 * Builds display models for one ordering batch. BatchViewModel summarizes the pending items' order
 * time, item count and subtotal, then wraps each item in a ProductItemViewModel. That model takes
 * name, promotional price and quantity, looks up a cover image from the matching product, and
 * builds attribute rows with the last one flagged.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Objects;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using PendingOrderItem = PeltaLin.Domain.Objects.PendingOrderItem;
using ProductAttribute = PeltaLin.Domain.Objects.ProductAttribute;

namespace PosTouch.ViewModels.OrderedProduct
{
    public class BatchViewModel : Bindable
    {
        public BatchViewModel(IEnumerable<PendingOrderItem> pendingOrderItems, IEnumerable<Product> products)
        {
            // With null or no items, BatchInfo, AmountInfo and ProductItems all stay null.
            if (pendingOrderItems == null || pendingOrderItems.Count() == 0) return;

            // The time comes from the first item's batch, formatted HH:mm:ss. The count is the
            // number of item rows, not the sum of quantities: three rows with quantities 2, 1 and
            // 1 report 3.
            var batch = pendingOrderItems.FirstOrDefault().OrderBatch;
            this.BatchInfo = $"{batch.CreatedDateTime.ToString("HH:mm:ss")} 下单{pendingOrderItems.Count()}份菜品";
            // The total is the sum of the items' SubTotal values formatted by AppConvert.ToMoney.
            this.AmountInfo = $"共 {AppConvert.ToMoney(pendingOrderItems.Sum(T => T.SubTotal))}";

            var productItems = new List<ProductItemViewModel>();
            foreach (var item in pendingOrderItems)
            {
                // Products are matched by uId against ProductUid; products must not be null. An
                // item with no match gets a null product and therefore the default image.
                productItems.Add(new ProductItemViewModel(item, products.FirstOrDefault(T => T.uId == item.ProductUid)));
            }

            this.ProductItems = new ObservableCollection<ProductItemViewModel>(productItems);
        }

        public string BatchInfo { get; set; }

        public string AmountInfo { get; set; }

        private ObservableCollection<ProductItemViewModel> productItems;
        public ObservableCollection<ProductItemViewModel> ProductItems
        {
            get
            {
                return productItems;
            }
            set
            {
                productItems = value;
                RaiseNotifyPropertyChanged("ProductItems");
            }
        }

    }

    public class ProductItemViewModel : Bindable
    {
        public ProductItemViewModel(PendingOrderItem pendingOrderItem, Product product)
        {
            this.ProductName = pendingOrderItem.ProductName;
            this.Price = pendingOrderItem.PromotionalPrice;
            this.Quantity = pendingOrderItem.Quantity;
            if (product != null)
            {
                this.ProductCoverSource = ProductImage.GetProductImageSourceWithIndustryVersion(product.minPicPath);
            }
            else
            {
                this.ProductCoverSource = ProductImage.GetDefaultImageSourceWithIndustryVersion();
            }

            var productAttributes = new List<ProductAttributeViewModel>();
            // Items without attributes leave ProductAttributes null rather than an empty
            // collection.
            if (pendingOrderItem.ProductAttributes != null && pendingOrderItem.ProductAttributes.Count() > 0)
            {
                foreach (var p in pendingOrderItem.ProductAttributes)
                {
                    productAttributes.Add(new ProductAttributeViewModel(p));
                }
                // Only the final attribute row is flagged, so the view can treat it differently
                // from the others.
                productAttributes.LastOrDefault().IsLastItem = true;
                this.ProductAttributes = new ObservableCollection<ProductAttributeViewModel>(productAttributes);
            }
        }

        public string ProductName { get; set; }

        public ImageSource ProductCoverSource { get; set; }

        public decimal Price { get; set; }

        public string PriceInfo
        {
            get => AppConvert.ToMoney(Price);
        }

        public decimal Quantity { get; set; }

        private ObservableCollection<ProductAttributeViewModel> productAttributes;
        public ObservableCollection<ProductAttributeViewModel> ProductAttributes
        {
            get
            {
                return productAttributes;
            }
            set
            {
                productAttributes = value;
                RaiseNotifyPropertyChanged("ProductAttributes");
            }
        }
    }

    public class ProductAttributeViewModel : Bindable
    {
        public ProductAttributeViewModel(ProductAttribute productAttribute)
        {
            this.Name = productAttribute.attributeName;
            // Price stays null unless a positive discount price exists, which makes IsDisplayPrice
            // false; a discount price of 3 shows its money text, while 0 or none shows the name
            // only.
            if (productAttribute.discountPrice.HasValue &&
                productAttribute.discountPrice.Value > 0)
            {
                this.Price = AppConvert.ToMoney(productAttribute.discountPrice.Value);
            }
        }

        public string Name { get; set; }

        public string Price { get; set; }

        public bool IsDisplayPrice => !string.IsNullOrEmpty(Price);

        public bool IsLastItem { get; set; }
    }
}
