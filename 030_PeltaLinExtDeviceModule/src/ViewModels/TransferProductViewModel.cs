/*
 * Holds the products to be sent to barcode scales and sends the selected ones. Products enter
 * through AddToTransProductList, which ignores duplicates and looks up which entries in the
 * parent's ScaleTransferList already list each product. SearchCommand adds a single match directly
 * and opens the SingleProduct sub-view for several matches. SetPriceScheduleList and
 * SetPromotionList take the uid lists that the picker sub-views produce. Each row calls
 * RefeshSelectedString when its check changes, which keeps the selection counter up to date.
 * TransferScaleCommand groups the selected product uids by scale uid and, after the user confirms,
 * passes the map to TransferScaleForProduct.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.POSExternalDeviceServiceFramework.Scales.BarcodeScales;
using PeltaLin.UIKit.Controls;
using PosTouch;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PeltaLin.ExtDeviceModule.ViewModels
{
    public class TransferProductViewModel : Bindable
    {
        ObservableCollection<TransferPItemViewModel> transferProductList;
        /// <summary>
        /// MinValue means no price-schedule range has been chosen yet; TransPriceScheViewModel
        /// swaps in its defaults when it sees it.
        /// </summary>
        DateTime priceScheStartDate = DateTime.MinValue;
        internal DateTime PriceScheStartDate { get => priceScheStartDate; set => priceScheStartDate = value; }
        DateTime priceScheEndDate = DateTime.MinValue;
        internal DateTime PriceScheEndDate { get => priceScheEndDate; set => priceScheEndDate = value; }
        /// <summary>
        /// Passed to the price-schedule sub-view as the uids to pre-check, and replaced by
        /// SetPriceScheduleList.
        /// </summary>
        List<long> SelectPriceList { get; set; } = new List<long>();
        List<long> SelectPromotionList { get; set; } = new List<long>();
        public TransferProductViewModel(ScaleTransferViewModel viewModel)
        {
            PageViewModel = viewModel;
            TransferProductList = new ObservableCollection<TransferPItemViewModel>();
        }
        private ScaleTransferViewModel PageViewModel { get; set; }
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
        public string SellPriceTitle
        {
            get
            {
                return PageViewModel.IsTSDiscountPrice ? LocalizeExtensions.Localize("售价/特价(元)") : LocalizeExtensions.Localize("售价(元)");
            }
        }
        /// <summary>
        /// Counted anew on each read. The view only learns of changes through RefeshSelectedString.
        /// </summary>
        public string SelectedString
        {
            get
            {
                return string.Format(LocalizeExtensions.Localize("已选中 {0} 款商品"), transferProductList.Count(o => o.IsSelected));
            }
        }
        internal void RefeshSelectedString()
        {
            RaiseNotifyPropertyChanged(nameof(SelectedString));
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
                // The repository is asked for at most 10 matches. Several matches open the
                // SingleProduct sub-view with the same key. Exactly one match is added here, and
                // no match raises an alert. In every case the key is cleared at the end, which is
                // safe because the sub-view receives its copy first.
                return new ActionCommand(obj => {
                    if (InputKeyIsEmpty)
                        return;

                    var productList = ObjectsContainer.GetObject<Domain.Repositories.IProductRepository>().GetProductMatchingForScale(inputKey, PageViewModel.IsTSDiscountPrice, false, true, 10);
                    if (productList != null && productList.Count > 0)
                    {
                        if (productList.Count > 1)
                        {
                            PageViewModel.ShowSubView(TransferSubType.SingleProduct, inputKey);
                        }
                        else
                        {
                            // Products already listed are removed before adding;
                            // AddToTransProductList would skip them as well.
                            var uidList = transferProductList.Select(o => o.Uid).ToList();
                            productList.RemoveAll(o => uidList.Contains(o.Uid));
                            foreach (var dto in productList)
                            {
                                AddToTransProductList(dto);
                            }
                        }
                    }
                    else
                    {
                        PageViewModel.messageController?.Alert(LocalizeExtensions.Localize("查无此商品！"));
                    }
                    InputKey = string.Empty;
                });
            }
        }
        public IViewCommand ClearCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // A new collection replaces the old one, so the serial numbers of later rows
                    // start again at "1.".
                    TransferProductList = new ObservableCollection<TransferPItemViewModel>();
                });
            }
        }
        public IViewCommand PricePCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // The current uid list is passed so the sub-view opens with the earlier
                    // choices checked.
                    PageViewModel?.ShowSubView(TransferSubType.PriceSche, SelectPriceList);
                });
            }
        }
        public IViewCommand PromotionCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    PageViewModel?.ShowSubView(TransferSubType.Promotion, SelectPromotionList);
                });
            }
        }
        /// <summary>
        /// Requires at least one checked row.
        /// </summary>
        public IViewCommand TransferScaleCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    if (transferProductList.Count(o => o.IsSelected) == 0)
                    {
                        PageViewModel.messageController?.Alert(LocalizeExtensions.Localize("未选择任何商品，请确认！"));
                        return;
                    }

                    //分组，比如A商品设置了品秤2个、天平5个； B商品设置了品秤3个、天平2个；那么品秤上传{“A”，“B”}天平上次{“A”}
                    Dictionary<string, List<long>> keyValuePairs = new Dictionary<string, List<long>>();
                    foreach (var item in transferProductList)
                    {
                        if (item.IsSelected)
                        {
                            // BarcodeScalesList holds distinct brands, and any brand other than
                            // MTScale ends the whole command with an alert. So this loop body runs
                            // at most once per row, and each scale gets a product uid only once. A
                            // checked row bound to no scale has an empty brand list and adds
                            // nothing.
                            foreach (var barcodescale in item.BarcodeScalesList)
                            {             
                                //兼容托利多
                                if (barcodescale != BarcodeScaleDeviceManufacturers.MTScale)
                                {  
                                    PageViewModel.messageController?.Alert(LocalizeExtensions.Localize("当前仅“托利多”支持按商品传秤，其他品牌暂不支持"));
                                    return;
                                }

                                foreach (var scales in item.ScalesList)
                                {
                                    if (!keyValuePairs.ContainsKey(scales))
                                    {
                                        keyValuePairs[scales] = new List<long>();
                                    }
                                    keyValuePairs[scales].Add(item.Uid);
                                }
                            }
                        }
                    }

                    // Reached when none of the checked rows is bound to any scale.
                    if (keyValuePairs.Count == 0)
                    {                   
                        PageViewModel.messageController?.Alert(LocalizeExtensions.Localize("不存在需要下发的秤，请确认！"));
                        return;
                    }

                    // The map is sent only when the user answers OK; Cancel leaves everything as
                    // it was.
                    if (PageViewModel.messageController?.OKCancel(LocalizeExtensions.Localize("点击下发传秤，电子秤上已绑定商品将更新价格；电子秤上未绑定商品若绑定了对应分类，将新增对应商品；"
                        + "若电子秤绑定商品已满，则不能新增商品。"), LocalizeExtensions.Localize("下发传秤")) == MessageBoxResult.OK)
                    {
                        PageViewModel?.TransferScaleForProduct(keyValuePairs);
                    }
                });
            }
        }

        public ObservableCollection<TransferPItemViewModel> TransferProductList
        {
            get { return transferProductList; }
            set
            {
                transferProductList = value;
                RaiseNotifyPropertyChanged(nameof(TransferProductList));
            }
        }
        /// <summary>
        /// Every IsSelected assignment already calls RefeshSelectedString through the row callback;
        /// the final call also covers an empty list.
        /// </summary>
        public void AllCheckCommand(bool isChecked)
        {
            foreach (var item in transferProductList)
            {
                item.IsSelected = isChecked;
            }
            RefeshSelectedString();
        }

        /// <summary>
        /// Accepts only an object array of exactly two elements whose first element is a non-empty
        /// List&lt;long&gt;; anything else changes nothing. A missing or empty product list at
        /// index 1 still records the schedule uids but adds no rows.
        /// </summary>
        internal void SetPriceScheduleList(object obj)
        {
            if (!(obj is object[] objs) || objs.Length != 2)
                return;
            if (!(objs[0] is List<long> priceList) || priceList.Count == 0)
                return;
            SelectPriceList = priceList;
            if (objs[1] is List<long> productList && productList.Count > 0)
            {
                var dtos = ObjectsContainer.GetObject<Domain.Repositories.IProductRepository>().GetTransferProductForScale(productList.ToArray(), PageViewModel.IsTSDiscountPrice);
                foreach (var dto in dtos)
                {
                    AddToTransProductList(dto);
                }
            }
        }

        /// <summary>
        /// Any List&lt;long&gt; is accepted, including an empty one, which clears the remembered
        /// promotions and adds nothing.
        /// </summary>
        internal void SetPromotionList(object obj)
        {
            if (!(obj is List<long> promotionList))
                return;
            SelectPromotionList = promotionList;

            var dtos = ObjectsContainer.GetObject<Domain.Repositories.IProductRepository>().GetTransPPromotionForScale(SelectPromotionList.ToArray(), PageViewModel.IsTSDiscountPrice);
            foreach (var dto in dtos)
            {
                AddToTransProductList(dto);
            }
        }

        /// <summary>
        /// A null dto, or one whose uid is already listed, is ignored. For every ScaleTransferList
        /// entry whose ProductUidList contains the uid, the method records that entry's uid, its
        /// device name and its manufacturer. TransferScaleCommand later relies on these lists.
        /// </summary>
        internal void AddToTransProductList(TransferProductDto dto)
        {
            if (dto == null)
                return;
            if (transferProductList.Any(o => o.Uid == dto.Uid))
                return;

            var deviceNames = new List<string>();
            var scalesList = new List<string>();
            var barcodeScalesList = new List<BarcodeScaleDeviceManufacturers>();

            foreach (ScaleTransferViewModel.ScaleTransferItemViewModel scaleTransfer in PageViewModel.ScaleTransferList)
            {
                if (scaleTransfer.ProductUidList.Contains(dto.Uid))
                {
                    scalesList.Add(scaleTransfer.Uid);  
                    deviceNames.Add(scaleTransfer.DeviceName);
                    if (!barcodeScalesList.Contains(scaleTransfer.ScaleSetting.DeviceManufacturers))
                    {
                        barcodeScalesList.Add(scaleTransfer.ScaleSetting.DeviceManufacturers);//增加品牌，如果有重复的品牌则忽略
                    }
                }
            }

            // The serial number is read before the row is added, so with 3 rows present the new
            // row gets "4.". RefeshSelectedString is passed in as the row's selection callback.
            TransferProductList.Add(new TransferPItemViewModel(RefeshSelectedString)
            {
                SerialNumber = (transferProductList.Count + 1).ToString() + ".",
                productDto = dto,
                BindingScaleName = string.Join("、", deviceNames),
                BarcodeScalesList = barcodeScalesList,
                ScalesList = scalesList
            });
        }

        /// <summary>
        /// One row of the transfer list. Its display values are read from productDto, so productDto
        /// must be set before any of them is read.
        /// </summary>
        public class TransferPItemViewModel : Bindable
        {
            Action SeleclCallback;
            private bool isSelected;
            internal TransferPItemViewModel(Action seleclCallback)
            {
                SeleclCallback = seleclCallback;
            }
            public string SerialNumber { get; set; }
            public bool IsSelected
            {
                get { return isSelected; }
                set {
                    isSelected = value;
                    RaiseNotifyPropertyChanged(nameof(IsSelected));
                    // Runs after the row's own notice, so the parent's counter is recomputed on
                    // every change of check, including the changes made by AllCheckCommand.
                    SeleclCallback?.Invoke();
                }
            }
            internal TransferProductDto productDto { get; set; }
            internal long Uid => productDto.Uid;
            public string Name => productDto.Name;
            public string Barcode => productDto.Barcode;
            public string CategoryName => productDto.CategoryName;
            /// <summary>
            /// The standard "N" numeric format adds group separators and uses the current culture's
            /// number of decimal digits.
            /// </summary>
            public string SellPrice => productDto.SellPrice.ToString("N");
            public string BindingScaleName
            {
                get;set;
            }
            internal List<BarcodeScaleDeviceManufacturers> BarcodeScalesList
            {
                get; set;
            }
            internal List<string> ScalesList
            {
                get; set;
            }
        }
    }
}
