using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.ProductModule.ViewModels
{
    /// <summary>
    /// One product line of the outbound (stock out) order: quantity, buy price and supplier.
    /// </summary>
    public class OutboundOrderItemViewModel : Bindable
    {
        private decimal quantity;
        private decimal buyPrice;
        private string supplierName;

        public OutboundOrderItemViewModel(Product product)
        {
            Product = product;
            UId = product.uId;
            Name = product.name;
            Barcode = product.barcode;
            buyPrice = product.buyPrice;
            quantity = 1;
        }

        public Product Product { get; private set; }

        public long UId { get; private set; }

        public string Name { get; private set; }

        public string Barcode { get; private set; }

        public long supplierId { get; set; }

        public string SupplierName
        {
            get { return supplierName; }
            private set { RaiseNotifyPropertyChanged(ref supplierName, value); }
        }

        public decimal Quantity
        {
            get { return quantity; }
            set
            {
                RaiseNotifyPropertyChanged(ref quantity, value);
                RaiseNotifyPropertyChanged("Subtotal");
            }
        }

        public decimal BuyPrice
        {
            get { return buyPrice; }
            set
            {
                RaiseNotifyPropertyChanged(ref buyPrice, value);
                RaiseNotifyPropertyChanged("Subtotal");
            }
        }

        public decimal Subtotal => Math.Round(Quantity * BuyPrice, 2, MidpointRounding.AwayFromZero);

        /// <summary>
        /// Takes the chosen supplier and, when the supplier has one for this product, its buy price.
        /// </summary>
        public void SetSupplierBuyPrice(Supplier supplier)
        {
            if (supplier == null) return;
            supplierId = supplier.uid;
            SupplierName = supplier.name;
            var productSupplier = ObjectsContainer.GetObject<ISupplierRepository>().GetSupplier(UId, supplier.uid);
            if (productSupplier?.SupplierRange?.BuyPrice != null)
            {
                BuyPrice = productSupplier.SupplierRange.BuyPrice.Value;
            }
        }
    }

    /// <summary>
    /// The outbound order screen (OutboundOrderView): products found by barcode or name are listed
    /// with their quantities (a weighed product takes the scale's weight), each line may carry a
    /// supplier, and the order is checked and submitted as a stock out.
    /// </summary>
    public class OutboundOrderViewModel : Bindable
    {
        private string keyword;
        private Supplier selectSupplierItem;

        public OutboundOrderViewModel()
        {
            MessageController = InstanceFactory.Current.GetInstance<IMessageController>();
            Items = new ObservableCollection<OutboundOrderItemViewModel>();
            Suppliers = new ObservableCollection<Supplier>(ObjectsContainer.GetObject<ISupplierRepository>().GetSupplierList() ?? Enumerable.Empty<Supplier>());
        }

        public IMessageController MessageController { get; private set; }

        public Window View { get; set; }

        /// <summary>
        /// Puts the focus back into the product search box (set by the view once loaded).
        /// </summary>
        public Action SelectProductGetFocus { get; set; }

        public ObservableCollection<OutboundOrderItemViewModel> Items { get; private set; }

        public ObservableCollection<Supplier> Suppliers { get; private set; }

        public string Keyword
        {
            get { return keyword; }
            set { RaiseNotifyPropertyChanged(ref keyword, value); }
        }

        /// <summary>
        /// The order's supplier; once chosen it is the supplier of every line.
        /// </summary>
        public Supplier SelectSupplierItem
        {
            get { return selectSupplierItem; }
            set
            {
                RaiseNotifyPropertyChanged(ref selectSupplierItem, value);
                if (value != null)
                {
                    foreach (var item in Items)
                    {
                        item.SetSupplierBuyPrice(value);
                    }
                }
                RaiseNotifyPropertyChanged("IsFullOrderSupplier");
            }
        }

        /// <summary>
        /// The whole order has one supplier, so the lines' suppliers are not chosen one by one.
        /// </summary>
        public bool IsFullOrderSupplier => SelectSupplierItem != null;

        public decimal TotalQuantity => Items.Sum(o => o.Quantity);

        public IViewCommand SearchProductCommand => new ActionCommand(obj => SearchProduct());

        public IViewCommand RemoveItemCommand => new ActionCommand(obj =>
        {
            var item = obj as OutboundOrderItemViewModel;
            if (item != null) Items.Remove(item);
            RaiseNotifyPropertyChanged("TotalQuantity");
        });

        private void SearchProduct()
        {
            var key = (Keyword ?? string.Empty).Trim();
            if (key.Length == 0) return;
            var repository = ObjectsContainer.GetObject<IProductRepository>();
            var product = repository.GetProductByBarcodeOrItemNo(key, false)?.FirstOrDefault();
            if (product == null)
            {
                int count;
                product = repository.GetProductsWithKeyword(key, 1, 1, out count)?.FirstOrDefault();
            }
            if (product == null)
            {
                MessageController.Alert(string.Format("未找到商品：{0}".Localize(), key));
            }
            else
            {
                var line = Items.FirstOrDefault(o => o.UId == product.uId);
                if (line != null)
                {
                    line.Quantity += 1;
                }
                else
                {
                    line = new OutboundOrderItemViewModel(product);
                    if (SelectSupplierItem != null) line.SetSupplierBuyPrice(SelectSupplierItem);
                    Items.Add(line);
                }
                RaiseNotifyPropertyChanged("TotalQuantity");
            }
            Keyword = string.Empty;
            SelectProductGetFocus?.Invoke();
        }

        /// <summary>
        /// The scale's weight (kilograms) in the line product's base unit becomes its quantity.
        /// </summary>
        public void SetNumberForElectronicScale(decimal weight, OutboundOrderItemViewModel item)
        {
            if (item == null || weight <= 0) return;
            item.Quantity = PosTouch.ConversionHelper.GetConversionQty(weight, item.Product?.baseUnitName);
            RaiseNotifyPropertyChanged("TotalQuantity");
        }

        /// <summary>
        /// Checks the order before it is sent: it has lines and every quantity is above zero.
        /// </summary>
        public bool SubmitCommand()
        {
            if (!Items.Any())
            {
                MessageController.Alert("请先添加出库商品！".Localize());
                return false;
            }
            var bad = Items.FirstOrDefault(o => o.Quantity <= 0);
            if (bad != null)
            {
                MessageController.Alert(string.Format("商品【{0}】的出库数量必须大于0！".Localize(), bad.Name));
                return false;
            }
            return true;
        }

        /// <summary>
        /// No part holds the store server's stock-out path (only the stock-in route, APIMethor's
        /// METHOR_STOCKFLOWS, is named), so nothing is sent and the order is refused with the reason.
        /// </summary>
        public bool OutboundOrder(string remark, bool confirmationRequired, out string msg)
        {
            msg = "出库服务不可用".Localize();
            LoggerFactory.GetLogger().ErrorAsync(string.Format("OutboundOrder: {0} ({1} lines)", msg, Items.Count));
            return false;
        }
    }
}
