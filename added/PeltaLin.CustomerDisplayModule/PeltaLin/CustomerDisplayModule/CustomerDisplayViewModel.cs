using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PeltaLin.CustomerDisplayModule
{
    /// <summary>
    /// What the customer display (second screen) shows: the cart's lines with the one the cashier
    /// is on selected, the cart's total, and, for a weighed product, the electronic
    /// scale panel with the product's picture. It follows the cart through the cart's change event
    /// (ShoppingcartChangedEvent) and the display's own event (CustomerDisplayModuleEvent: cart lines,
    /// the current line's price, display settings). Held in no part; written from its callers
    /// (CustomerDisplayView, ElectScaleViewModel, CustomerDisplayProductItemViewModel).
    /// </summary>
    public class CustomerDisplayViewModel : Bindable
    {
        private readonly ObservableCollection<CustomerDisplayProductItemViewModel> _productItems = new ObservableCollection<CustomerDisplayProductItemViewModel>();
        private decimal _totalAmount;
        private bool _isWeightCurrentProduct;
        private bool _isScreenShowElectScale;
        private bool _isShowProductPic;
        private bool _isProductPicNull;
        private string _productPicPath;
        private int _productImageRequestVersion;
        private readonly object _productImageSync = new object();

        public CustomerDisplayViewModel()
        {
            ProductItems = new ReadOnlyObservableCollection<CustomerDisplayProductItemViewModel>(_productItems);
            IsScreenShowElectScale = ReadShowElectScaleSetting();
            ScreenElectScaleViewModel = new ElectScaleViewModel(this);

            new ShoppingcartChangedEvent().AddEventHandler(OnShoppingcartChanged, ThreadOption.PublisherThread, true);
            CustomerDisplayModuleEvent.Current.AddEventHandler(OnCustomerDisplayModuleEvent, ThreadOption.PublisherThread, true);
        }

        /// <summary>
        /// The cart's lines, in the cart's order.
        /// </summary>
        public ReadOnlyObservableCollection<CustomerDisplayProductItemViewModel> ProductItems { get; private set; }

        public decimal TotalAmount
        {
            get { return _totalAmount; }
            private set { RaiseNotifyPropertyChanged(ref _totalAmount, value, nameof(TotalAmount)); }
        }

        /// <summary>
        /// Whether the line the cashier is on is a weighed product (the view then makes room for
        /// the scale panel).
        /// </summary>
        public bool IsWeightCurrentProduct
        {
            get { return _isWeightCurrentProduct; }
            private set { RaiseNotifyPropertyChanged(ref _isWeightCurrentProduct, value, nameof(IsWeightCurrentProduct)); }
        }

        /// <summary>
        /// Whether the display shows the electronic scale's live weight
        /// (Sys_CustomDisplay_DisplayWeight).
        /// </summary>
        public bool IsScreenShowElectScale
        {
            get { return _isScreenShowElectScale; }
            private set { RaiseNotifyPropertyChanged(ref _isScreenShowElectScale, value, nameof(IsScreenShowElectScale)); }
        }

        public ElectScaleViewModel ScreenElectScaleViewModel { get; private set; }

        public bool IsShowProductPic
        {
            get { return _isShowProductPic; }
            set { RaiseNotifyPropertyChanged(ref _isShowProductPic, value, nameof(IsShowProductPic)); }
        }

        public bool IsProductPicNull
        {
            get { return _isProductPicNull; }
            set { RaiseNotifyPropertyChanged(ref _isProductPicNull, value, nameof(IsProductPicNull)); }
        }

        /// <summary>
        /// File of the picture of the weighed product shown (the view's image source).
        /// </summary>
        public string ProductPicPath
        {
            get { return _productPicPath; }
            private set { RaiseNotifyPropertyChanged(ref _productPicPath, value, nameof(ProductPicPath)); }
        }

        /// <summary>
        /// The price of one unit before discounts: the sell price with what its chosen options add.
        /// </summary>
        public static decimal GetOriginalSellPrice(V_TicketItem item)
        {
            if (item == null)
            {
                return 0m;
            }
            return item.Price + (item.AdditionalPrice ?? 0m);
        }

        /// <summary>
        /// The line's amount before discounts (GetOriginalSellPrice times the quantity).
        /// </summary>
        public static decimal GetOriginalSellTotalAmount(V_TicketItem item)
        {
            if (item == null)
            {
                return 0m;
            }
            return GetOriginalSellPrice(item) * item.Quantity;
        }

        /// <summary>
        /// Starts showing the picture of another product: the returned version is the one a
        /// download must give back to DownloadPictureImage, so a picture that arrives after a newer
        /// request is dropped. The picture shown so far is cleared.
        /// </summary>
        internal int BeginProductImageRequest(string picPath)
        {
            lock (_productImageSync)
            {
                _productImageRequestVersion++;
                ProductPicPath = null;
                IsProductPicNull = string.IsNullOrEmpty(picPath);
                return _productImageRequestVersion;
            }
        }

        /// <summary>
        /// Shows the downloaded picture (under the application folder) if it is still the one
        /// asked for last.
        /// </summary>
        internal void DownloadPictureImage(string picPath, int requestVersion)
        {
            lock (_productImageSync)
            {
                if (requestVersion != _productImageRequestVersion)
                {
                    return;
                }
                ProductPicPath = PosClientContext.ApplicationPath + picPath;
                IsProductPicNull = false;
            }
        }

        /// <summary>
        /// Shows the cart: its lines (the current one selected) and total, and the scale
        /// panel for a weighed current line.
        /// </summary>
        internal void ShowShoppingcart(IEnumerable<V_TicketItem> items, V_TicketItem currentItem, decimal totalAmount)
        {
            var lines = (items ?? Enumerable.Empty<V_TicketItem>()).Where(o => o != null).ToList();
            RunOnDispatcher(() =>
            {
                _productItems.Clear();
                foreach (var item in lines)
                {
                    var line = new CustomerDisplayProductItemViewModel(item)
                    {
                        IsSelected = item == currentItem,
                        IsViewShow = true
                    };
                    _productItems.Add(line);
                }
                TotalAmount = totalAmount;
            });

            var isWeight = currentItem != null && (ObjectsContainer.GetObject<IProductRepository>(false)?.IsWeighProduct(currentItem.ProductUId) ?? false);
            IsWeightCurrentProduct = isWeight;
            if (isWeight)
            {
                ScreenElectScaleViewModel.ResetTicketItem_Info(currentItem.BelongProduct, currentItem.PromotionalPrice, currentItem.Subtotal);
            }
            else
            {
                ScreenElectScaleViewModel.ClearTicketItem_Info();
            }
        }

        private void OnShoppingcartChanged(ShoppingcartChangedEventArgs args)
        {
            var shoppingcart = args?.Shoppingcart;
            if (shoppingcart == null)
            {
                ShowShoppingcart(null, null, 0m);
                return;
            }
            ShowShoppingcart(shoppingcart.Items, shoppingcart.SelectedItem, shoppingcart.TotalAmount);
        }

        private void OnCustomerDisplayModuleEvent(CustomerDisplayModuleArgs args)
        {
            if (args == null)
            {
                return;
            }
            switch (args.OperateType)
            {
                case EventOperateType.Shoppingcart:
                    ShowShoppingcart(args.V_TicketItems, args.CurrentTicketItem, args.TotalAmount);
                    break;
                case EventOperateType.TicketItem_InfoChange:
                    ScreenElectScaleViewModel.ResetTicketItem_Info(args.ScreenProduct, args.ScreenDiscountedAmount, args.ScreenQRTotalAmount);
                    break;
                default:
                    if (args.SystemSettingKey == SystemSettingKey.Sys_CustomDisplay_DisplayWeight)
                    {
                        IsScreenShowElectScale = ReadShowElectScaleSetting();
                    }
                    break;
            }
        }

        private static bool ReadShowElectScaleSetting()
        {
            return ObjectsContainer.GetObject<ISystemSettingRepository>(false)?.EqualsValue(SystemSettingKey.Sys_CustomDisplay_DisplayWeight, "1", "0") ?? false;
        }

        private void RunOnDispatcher(Action action)
        {
            if (Dispatcher == null || Dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                Dispatcher.Invoke(action);
            }
        }
    }
}
