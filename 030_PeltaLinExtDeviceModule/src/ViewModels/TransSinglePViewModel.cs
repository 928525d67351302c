/*
 * Shows the products that match a search key so the user can add them one by one to the transfer
 * list of the parent TransferProductViewModel. The constructor stores the parent and, at Loaded
 * priority, sets InputKey from obj and runs the first search. LoadProductList asks
 * IProductRepository.GetProductMatchingForScale for matches inside a wait lock and builds one
 * SinglePItemViewModel per result. For each row it finds the product picture under the application
 * path, downloading a missing file on a background task. Each row keeps a reference back to this
 * view model, so its add command and its IsAlreadyExist check can reach the parent's list.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.POSExternalDeviceServiceFramework.Scales.BarcodeScales;
using PeltaLin.UIKit;
using PosTouch;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using static PeltaLin.ExtDeviceModule.ViewModels.TransferProductViewModel;

namespace PeltaLin.ExtDeviceModule.ViewModels
{
    public class TransSinglePViewModel : Bindable
    {
        /// <summary>
        /// obj is cast directly to string, so it must be a string or null.
        /// </summary>
        internal TransSinglePViewModel(ScaleTransferViewModel viewModel, object obj)
        {
            PageViewModel = viewModel;
            productViewModel = viewModel.ContentViewModel as TransferProductViewModel;
            PeltalinApplication.BeginInvoke(() => {
                InputKey = (string)obj;
                LoadProductList();
            }, System.Windows.Threading.DispatcherPriority.Loaded);
        }
        private ScaleTransferViewModel PageViewModel { get; set; }
        private TransferProductViewModel productViewModel { get; set; }

        ObservableCollection<SinglePItemViewModel> productList;
        public ObservableCollection<SinglePItemViewModel> ProductList
        {
            get { return productList; }
            set
            {
                productList = value;
                RaiseNotifyPropertyChanged(nameof(ProductList));
            }
        }

        /// <summary>
        /// Refreshed through the InputKey setter, which raises both notices.
        /// </summary>
        public bool InputKeyIsEmpty
        {
            get { return string.IsNullOrEmpty(inputKey); }
        }
        string inputKey;
        public string InputKey
        {
            get { return inputKey; }
            set
            {
                inputKey = value;
                RaiseNotifyPropertyChanged(nameof(InputKey));
                RaiseNotifyPropertyChanged(nameof(InputKeyIsEmpty));
            }
        }
        public IViewCommand CloseCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    PageViewModel.CloseSubViewCommand();
                });
            }
        }
        public IViewCommand ClearInputKeyCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    InputKey = string.Empty;
                });
            }
        }
        public IViewCommand SearchCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // An empty key leaves the current list unchanged; LoadProductList makes the
                    // same check.
                    if (!InputKeyIsEmpty)
                        LoadProductList();
                });
            }
        }

        /// <summary>
        /// Loads into ProductList inside WaitingWorkerThread.LockForWPF. The overflow and exception
        /// paths set msg and return false. The block after LockForWPF shows msg when that call
        /// reports failure.
        /// </summary>
        void LoadProductList()
        {
            string msg = null;
            if (string.IsNullOrEmpty(inputKey))
            {
                return;
            }
            if (!WaitingWorkerThread.LockForWPF(LocalizeExtensions.Localize("系统正在加载商品列表，请稍候！"), () => {
                try
                {
                    // When more than 100 products match, the list is not rebuilt and the user is
                    // asked to search more precisely.
                    var productList = ObjectsContainer.GetObject<IProductRepository>().GetProductMatchingForScale(inputKey, PageViewModel.IsTSDiscountPrice, false, true, 100);
                    if (productList.Count > 100)
                    {
                        msg = LocalizeExtensions.Localize("当前查询的商品超过100，请精确条件搜索！");
                        return false;
                    }
                    ObservableCollection<SinglePItemViewModel> objects = new ObservableCollection<SinglePItemViewModel>();

                    string picPath = string.Empty;
                    foreach (var dto in productList)
                    {
                        SinglePItemViewModel item = new SinglePItemViewModel
                        {
                            Uid = dto.Uid,
                            Name = dto.Name,
                            Barcode = dto.Barcode,
                            Price = AppConvert.ToMoney(dto.SellPrice, false),
                            dto = dto,
                            PageViewModel = this
                        };
                        picPath = dto.Path;
                        if (!string.IsNullOrEmpty(picPath))
                        {
                            // The stored path is appended to ApplicationPath with no separator
                            // inserted between them.
                            string productPicPath = PosClientContext.ApplicationPath + picPath;
                            if (!File.Exists(productPicPath))
                            {
                                // The row is added without waiting for the download.
                                // ProductPicSource is set once DownPic returns, whatever it
                                // returns, and the row updates through that property's change
                                // notice. Until then IsProductPicNull keeps its default of false.
                                TaskFactory factory = new TaskFactory();
                                factory.StartNew(() => {
                                    var t = FirstSyncManager.DownPic(dto.Path, productPicPath);
                                    item.ProductPicSource = productPicPath;
                                    item.IsProductPicNull = false;
                                  
                                });
                            }
                            else
                            {
                                item.ProductPicSource = productPicPath;
                                item.IsProductPicNull = false;
                            }
                        }
                        else
                        {
                            // Rows with no picture path are flagged so the view can show its
                            // no-picture state.
                            item.IsProductPicNull = true;
                        }
                        objects.Add(item);
                    }

                    // Setting the property replaces the list shown, so results from an earlier
                    // search are dropped.
                    ProductList = objects;
                    return true;
                }
                catch (Exception e)
                {
                    msg = e.Message;
                    LoggerFactory.GetLogger().ErrorAsync(LocalizeExtensions.Localize("按商品传秤-模糊搜索商品列表出错：") + e.ToString());
                    return false;
                }

            }, 0)) { if (!string.IsNullOrEmpty(msg)) { PageViewModel.messageController?.Alert(LocalizeExtensions.Localize("查询失败：") + msg); } };
        }

        /// <summary>
        /// Does nothing when the parent's content is not a TransferProductViewModel. Duplicates are
        /// filtered out by the target method.
        /// </summary>
        void AddToTransProductList(TransferProductDto dto)
        {
            (PageViewModel.ContentViewModel as TransferProductViewModel)?.AddToTransProductList(dto);
        }

        /// <summary>
        /// One search result. It keeps the original dto so the same object can be handed to the
        /// transfer list.
        /// </summary>
        public class SinglePItemViewModel:Bindable
        {
            public long Uid { get; set; }
            public string Name { get; set; }
            public string Barcode { get; set; }
            public string Price { get; set; }
            internal TransferProductDto dto { get; set; }

            private bool isProductPicNull;
            public bool IsProductPicNull
            {
                get { return isProductPicNull; }
                set
                {
                    isProductPicNull = value;
                    RaiseNotifyPropertyChanged(nameof(IsProductPicNull));
                }
            }

            private string productPicSource;
            public string ProductPicSource
            {
                get { return productPicSource; }
                set
                {
                    productPicSource = value;
                    RaiseNotifyPropertyChanged(nameof(ProductPicSource));
                }
            }
            /// <summary>
            /// Set by LoadProductList; the getter is private, so only the row's own members use it.
            /// </summary>
            internal TransSinglePViewModel PageViewModel { private get; set; }
            /// <summary>
            /// Worked out on each read, not stored. The comparison with true turns a null result
            /// into false; that result comes from a content view model that is not a
            /// TransferProductViewModel.
            /// </summary>
            public bool IsAlreadyExist
            {
                get {
                    return (PageViewModel.PageViewModel.ContentViewModel as TransferProductViewModel)?.TransferProductList.Any(o=>o.Uid == dto.Uid) == true;
                }
            }
            public IViewCommand AddToScaleCommand
            {
                get
                {
                    return new ActionCommand(obj => 
                    {
                        // AddToTransProductList skips uids already in the list, so repeated clicks
                        // add the product only once. The notice then refreshes the row's "already
                        // added" state.
                        PageViewModel?.AddToTransProductList(dto);
                        RaiseNotifyPropertyChanged(nameof(IsAlreadyExist));
                    });
                }
            }
        }
    }
}
