/*
 * Backs a WPF screen that lists configured barcode scale devices and sends product (PLU) data to
 * them. RefreshScaleTransferList loads device settings from IBarcodeScaleDeviceRepository into
 * ScaleTransferItemViewModel rows, and the add and parameter commands reload that list after their
 * dialogs close. A DispatcherTimer pings every row's IP every five seconds to update its online
 * flag. TransferScaleToSelectedDevices and TransferScaleForProduct both check PLUs, ping, fill
 * base unit names, call DownloadPLU, save the device's state and show one summary alert.
 * ContentViewModel switches between this object and a TransferProductViewModel, which opens and
 * confirms sub views through ShowSubView and ScreenConfirmCommand.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.POSExternalDeviceServiceFramework;
using PeltaLin.POSExternalDeviceServiceFramework.Scales.BarcodeScales;
using PeltaLin.UIKit.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

using System.Windows;
using System.Windows.Threading;
using PeltaLin.ExtDeviceModule.Views;
using System.Collections.ObjectModel;

using System.Net.NetworkInformation;
using System.Windows.Input;

using PosTouch;
using System.Data.SqlClient;
using System.Data;
using Newtonsoft.Json;
using System.IO;

namespace PeltaLin.ExtDeviceModule.ViewModels
{
    /// <summary>
    /// Passed as `this` into TransferProductViewModel and the sub view models it creates, so they
    /// can reach its internal methods and the shared device list.
    /// </summary>
    public class ScaleTransferViewModel : Bindable
    {
        /// <summary>
        /// Used for alerts and as owner of the settings dialogs. Alerts go through ?., so with no
        /// controller assigned they are skipped and dialogs open without an owner.
        /// </summary>
        internal IMessageController messageController;

        /// <summary>
        /// Ping timer built in the constructor; StopSispatcherTimer is the only place shown that
        /// stops it.
        /// </summary>
        private DispatcherTimer dispatcherTimer;

        private object contentViewModel;
        /// <summary>
        /// Content of the main area: this object for the device list, or a TransferProductViewModel
        /// while products are being chosen. ScreenConfirmCommand casts it to the latter.
        /// </summary>
        public object ContentViewModel
        {
            get { return contentViewModel; }
            set
            {
                contentViewModel = value;
                RaiseNotifyPropertyChanged("ContentViewModel");
            }
        }
        /// <summary>
        /// 用来设置传秤软回显示的Handle
        /// </summary>
        public IntPtr Apphandle { get; set; }

        private bool isTransferScale;
        /// <summary>
        /// Set together with IsTransferProduct by ChooseTScale and ChooseTProduct, so exactly one
        /// of the two is true after either command.
        /// </summary>
        public bool IsTransferScale
        {
            get { return isTransferScale; }
            set
            {
                isTransferScale = value;
                RaiseNotifyPropertyChanged("IsTransferScale");
            }
        }

        private bool isTransferProduct;
        /// <summary>
        /// Always the opposite of IsTransferScale after either tab command runs.
        /// </summary>
        public bool IsTransferProduct
        {
            get { return isTransferProduct; }
            set
            {
                isTransferProduct = value;
                RaiseNotifyPropertyChanged("IsTransferProduct");
            }
        }

        private ObservableCollection<ScaleTransferItemViewModel> scaleTransferList;
        /// <summary>
        /// Replaced as a whole by RefreshScaleTransferList rather than edited in place, so row
        /// selections do not survive a refresh.
        /// </summary>
        public ObservableCollection<ScaleTransferItemViewModel> ScaleTransferList
        {
            get { return scaleTransferList; }
            set
            {
                scaleTransferList = value;
                RaiseNotifyPropertyChanged("ScaleTransferList");
            }
        }

        /// <summary>
        /// Read from user config on every access and true only when the stored value is exactly
        /// "1". It decides whether product queries return discount prices and whether the extra
        /// warning text is shown.
        /// </summary>
        public bool IsTSDiscountPrice
        {
            get
            {
                var userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>();
                return userConfigRepository.EqualsValue(UserConfigKeys.IsTSDiscountPrice, "1");
            }
        }

        /// <summary>
        /// Exposed for binding; none of the logic here reads it.
        /// </summary>
        public bool IndustryVersionIsFresh
        {
            get
            {
                return PosClientContext.IndustryVersion == IndustryVersion.Fresh;
            }
        }
        //全选
        public void AllCheckCommand(bool isChecked)
        {
            // Sets IsSelected on every row, which decides the targets of
            // TransferScaleToSelectedDevices.
            foreach (var o in scaleTransferList)
            {
                o.IsSelected = isChecked;
            }
        }

        /// <summary>
        /// Order matters: the list is loaded first, then the scale tab is chosen, which points
        /// ContentViewModel back at this object, and the timer is created last.
        /// </summary>
        public ScaleTransferViewModel()
        {
            RefreshScaleTransferList();
            //默认选中“选择传秤品牌”
            if (ChooseTScale.CanExecute(null))
            {
                ChooseTScale.Execute(null);
            }
            // This DispatcherTimer constructor overload starts the timer at once on the
            // application dispatcher. The first ping round therefore runs 5000 ms after
            // construction and repeats until StopSispatcherTimer is called.
            dispatcherTimer = new DispatcherTimer(new TimeSpan(0, 0, 0, 0, 5000), DispatcherPriority.Background, RefreshDevicePing, Application.Current.Dispatcher);
        }

        #region Command
        /// <summary>
        /// A new ActionCommand is built on every get. Executing it makes the main area show this
        /// object's own device list.
        /// </summary>
        public IViewCommand ChooseTScale
        {
            get { return new ActionCommand(obj =>
            {
                this.IsTransferScale = true;
                this.IsTransferProduct = false;
                this.ContentViewModel = this;
            }); }
        }

        /// <summary>
        /// Each execution builds a fresh TransferProductViewModel, so choices made on an earlier
        /// visit to the product tab are not kept.
        /// </summary>
        public IViewCommand ChooseTProduct
        {
            get
            {
                return new ActionCommand(obj =>
                {
                  
                    this.IsTransferScale = false;
                    this.IsTransferProduct = true;
                    this.ContentViewModel = new TransferProductViewModel(this);
                    
                });
            }
        }
        /// <summary>
        /// 关闭拉取设备设置状态定时器
        /// </summary>
        public void StopSispatcherTimer()
        {
            this.dispatcherTimer.Stop();
        }

        public IViewCommand ShowTSDPriceCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // The base notice is always shown; the discount-transfer warnings are appended
                    // only while IsTSDiscountPrice is true.
                    var msg = LocalizeExtensions.Localize(@"● 按商品传秤目前支持品牌为：托利多，其他品牌兼容在规划中");
                    if (IsTSDiscountPrice)
                    {
                        msg += "\n" + LocalizeExtensions.Localize("● 当前已开启“特价传秤”，特价活动商品将按特价下发\n 1.特价传秤开启后，条码秤格式必须为13位重量码 FFWWWWWNNNNNC ，否则会导致营业损失\n 2.特价活动有效期结束后，需及时传秤更新价格。否则会导致价签小计和收银小计不一致，引起客诉\n 3.如存在预包装商品，在传秤更新价格后，重新打印条码标签，否则可能会导致营业损失。");
                    }
                    this.messageController?.Alert(msg);
                    
                });
            }
        }

        /// <summary>
        /// Caps on the number of rows depend on the industry version. GZT with the supermarket
        /// second version allows 2 and other GZT versions allow 1. Fresh, other than Fruit and
        /// MobaSance工作台, allows 3. BingQiLin and Coffee allow 1. Other versions have no cap here.
        /// </summary>
        public IViewCommand AddScaleCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    DataReportServicesFactory.DataReportService.ReportValue(DataReportKey.MallProductsFresh, LocalizeExtensions.Localize("新增条码秤=click"));
                    //工作台巧膳版本目前限制最大行数量为1个
                    if (PosClientContext.IndustryVersion == IndustryVersion.GZT)
                    {
                        //工作台超市俩个条码秤
                        if (PosClientContext.SecondIndustryVersion == SecondIndustryVersion.GZT_超市便利)
                        {
                            // The cap is compared with the rows already present. For example, with
                            // 2 rows under the supermarket version the command alerts and returns
                            // before the dialog opens.
                            if (ScaleTransferList != null && ScaleTransferList.Count() >= 2)
                            {
                                messageController?.Alert(LocalizeExtensions.Localize("条码秤数量不能超过2个，请确认！"));
                                return;
                            }
                        }
                        else
                        {
                            if (ScaleTransferList != null && ScaleTransferList.Count() >= 1)
                            {
                                messageController?.Alert(LocalizeExtensions.Localize("条码秤数量不能超过1个，请确认！"));
                                return;
                            }
                        }
                    }

                    //生鲜工作台从v3.4版本，最大行数量限制为3个
                    if (PosClientContext.IndustryVersion == IndustryVersion.Fresh && PosClientContext.SecondIndustryVersion!= SecondIndustryVersion.Fruit && PosClientContext.SecondIndustryVersion != SecondIndustryVersion.MobaSance工作台)
                    {
                        if (ScaleTransferList != null && ScaleTransferList.Count() >= 3)
                        {
                            messageController?.Alert(LocalizeExtensions.Localize("条码秤数量不能超过3个，请确认！"));
                            return;
                        }
                    }

                    //冰淇淋/咖啡版本新增单一条码秤
                    if (PosClientContext.IndustryVersion == IndustryVersion.BingQiLin || PosClientContext.IndustryVersion == IndustryVersion.Coffee)
                    {
                        if (ScaleTransferList != null && ScaleTransferList.Count() >= 1)
                        {
                            messageController?.Alert(LocalizeExtensions.Localize("条码秤数量不能超过1个，请确认！"));
                            return;
                        }
                    }

                    // The parameterless TransferScaleViewModel is the new-device form. After the
                    // modal dialog closes, the list is reloaded whether or not a device was saved.
                    ScaleSettingsWindow window = new ScaleSettingsWindow(new TransferScaleViewModel());
                    if (this.messageController?.OwnerWindow != null)
                    {
                        window.Owner = this.messageController.OwnerWindow;
                    }
                    window.ShowDialog();
                    RefreshScaleTransferList();
                });
            }
        }

        public IViewCommand TransferScaleCommand
        {
            get
            {
                // The method group is wrapped into a new command on each get.
                return new ActionCommand(TransferScaleToSelectedDevices);

            }
        }
        #endregion

        #region Function

        /// <summary>
        /// Returns products in the device's categories; the category list goes in the first
        /// argument, whereas TransferScaleForProduct passes a uid list in the second. For a
        /// product-bound device, the list is narrowed by &lt;Uid&gt;.hotkeyDatas under APPTEMPPATH,
        /// read as UTF-16 JSON. Narrowing happens only if that file exists and parses to a
        /// non-empty HotkeyItem list.
        /// </summary>
        private List<ProductForBarcodeScaleDto> GetTransferProduct(ScaleDeviceSetting scaleDeviceSetting)
        {
            var productRepository = ObjectsContainer.GetObject<IProductRepository>();
            // 从商品仓库获取适合条码秤设备的商品列表
            var products = productRepository.GetProductForBarcodeScaleDevice(scaleDeviceSetting.Categories, null, IsTSDiscountPrice);
            if (scaleDeviceSetting.IsBindProduct)
            {

                string filePath = Path.Combine(SysHelperBase.APPTEMPPATH, string.Format("{0}.hotkeyDatas", scaleDeviceSetting.Uid));
                if (File.Exists(filePath))
                {
                    string data = File.ReadAllText(filePath, Encoding.Unicode);
                    List<HotkeyItem> hotkeys = JsonHelper.ToObject<List<HotkeyItem>>(data, null);
                    if (hotkeys != null && hotkeys.Count > 0)
                    {
                        // A product is kept only if the first hotkey with its uid has IsTransfer
                        // true, so products missing from the file are dropped. For example,
                        // hotkeys {A: true, B: false} keep A and drop both B and an unlisted C.
                        products = products?.Where(t => { return hotkeys.FirstOrDefault(o => o.ProductUid == t.uid)?.IsTransfer == true; }).ToList();
                    }
                }
            }


            return products;

        }

        /// <summary>
        /// Keys are device Uids matched against ScaleTransferList rows; values are the product uids
        /// to send to that device. Keys with no matching row, or a row without settings, are
        /// skipped without a result line. Each device runs in its own LockForWPF call, which shows
        /// the progress text and returns the lambda's bool. The last DownloadPLU argument is false
        /// here, against true in the full transfer.
        /// </summary>
        internal void TransferScaleForProduct(Dictionary<string, List<long>> transScaleProductDic)
        {

            ScaleDeviceSetting scaleDeviceSetting = null;
            var i = 0;
            // msg is captured by each lambda, so the failure reason written inside it, by
            // DownloadPLU or by the offline branch, is available when the result line is built.
            string result = "",msg="";
            var sum = transScaleProductDic.Count;
            foreach (var keyValue in transScaleProductDic)
            {
                var model = ScaleTransferList.FirstOrDefault(o => o.Uid == keyValue.Key);
                if (model != null)
                {
                    scaleDeviceSetting = model.ScaleSetting;
                    if (scaleDeviceSetting == null)
                    {
                        continue;
                    }

                    i++;
                    if (WaitingWorkerThread.LockForWPF(string.Format(LocalizeExtensions.Localize("正在下发传秤，已完成{0}/{1}，请稍侯..."), i, sum), () =>
                    {
                        bool bRtn = false;
                        var ScaleObject = ObjectsContainer.GetObject<IBarcodeScaleDeviceServices>();
                        //根据设备厂家 获取对应的通讯协议
                        var scaleDevice = ScaleObject.GetDevice(scaleDeviceSetting);

                        // Products are fetched by the given uid list, with no category or hotkey
                        // filtering.
                        List<ProductForBarcodeScaleDto> products = PeltaLin.Infrastructure.ObjectsContainer.GetObject<PeltaLin.Domain.Repositories.IProductRepository>().GetProductForBarcodeScaleDevice(null, keyValue.Value, IsTSDiscountPrice);
                        // When VerifyPlu rejects the list, nothing is sent, the device record is
                        // not updated and the device is reported as failed.
                        if (!TransferScaleViewModel.VerifyPlu(products, scaleDeviceSetting.DeviceManufacturers))
                        {
                            return bRtn;
                        }
                        // The handle is copied onto the setting before the download, since
                        // DownloadPLU receives only the setting and the product list.
                        scaleDeviceSetting.Apphandle = Apphandle;
                        // A failed ping skips the download, saves nothing and reports the device
                        // as offline.
                        if (PingScaleDeviceIP(scaleDeviceSetting.Ip))
                        {

                            // Base unit names are looked up in one call for all product uids.
                            // Products without an entry keep their existing baseUnitName.
                            var baseUnitDict = Infrastructure.ObjectsContainer.GetObject<IProductUnitRepository>().GetAllBaseProductUnit(products.Select(T => T.uid));
                            string unitName;
                            foreach (var p1 in products)
                            {
                                if (baseUnitDict.TryGetValue(p1.uid, out unitName))
                                {
                                    p1.baseUnitName = unitName;
                                }
                            }
                            // On success the time and state are saved through UpdateDevice. The
                            // row reads this same setting object but raises no change notice for
                            // LastTransferPLUTime, so the new time appears once the list is
                            // rebuilt.
                            if (scaleDevice.DownloadPLU(scaleDeviceSetting, products, out msg, false))
                            {
                                scaleDeviceSetting.LastTransferPLUTime = DateTime.Now;
                                scaleDeviceSetting.TransferState = LocalizeExtensions.Localize("增量PLU已完成下发！");
                                ObjectsContainer.GetObject<IBarcodeScaleDeviceRepository>().UpdateDevice(scaleDeviceSetting);
                                bRtn = true;
                            }
                            else
                            {
                                // When a failure comes with no message from the device, a generic
                                // reason is filled in so the result line still names a cause.
                                if (string.IsNullOrEmpty(msg))
                                {
                                    msg = LocalizeExtensions.Localize("增量PLU下发失败,请重试！");
                                }
                                scaleDeviceSetting.TransferState = LocalizeExtensions.Localize("增量PLU下发失败,请重试！");
                                ObjectsContainer.GetObject<IBarcodeScaleDeviceRepository>().UpdateDevice(scaleDeviceSetting);
                                bRtn = false;
                            }
                            return bRtn;
                        }
                        else
                        {
                            msg = "IP" + LocalizeExtensions.Localize("离线！", "Full", "离线！");
                            return false;
                        }


                    }))
                    {
                        result += string.Format(LocalizeExtensions.Localize("设备{0}：增量下发传秤成功！", "Full", "设备名称{0}：增量下发传秤成功！"), model.DeviceName) + "\n";
                    }
                    else
                    {
                        result += string.Format(LocalizeExtensions.Localize("设备{0}：增量下发传秤失败，原因为{1}！", "Full", "设备名称{0}：增量下发传秤失败，原因为{1}！"), model.DeviceName, msg) + "\n";
                    }
                }

            }
            LoggerFactory.GetLogger().InfoAsync(LocalizeExtensions.Localize("增量批量传秤log：") + result);
            this.messageController?.Alert(result);
        }

        /// <summary>
        /// Rebuilds every row from the repository, numbers them from "1.", links each back to this
        /// object and replaces ScaleTransferList. Under GZT the rows are cut to the same caps
        /// AddScaleCommand enforces: 2 for the supermarket second version, otherwise 1. Other
        /// versions show all devices.
        /// </summary>
        internal void RefreshScaleTransferList()
        {
            var devices = ObjectsContainer.GetObject<IBarcodeScaleDeviceRepository>().GetDevices();
            // Select is lazy: Count(), Take and the later foreach each enumerate it again and
            // build new row objects, and only the ones made during the foreach end up in the list.
            var devicelst = devices?.Select(o => new ScaleTransferItemViewModel(o));
            //工作台巧膳版本目前限制最大行数量为1个  ：  //工作台超市 最大行数量2个

            if (PosClientContext.IndustryVersion == IndustryVersion.GZT)
            {
                if (PosClientContext.SecondIndustryVersion == SecondIndustryVersion.GZT_超市便利)
                {
                    //超市2个
                    if (devicelst != null && devicelst.Count() > 2)
                    {
                        devicelst = devicelst.Take(2);
                    }
                }
                else {
                    if (devicelst != null && devicelst.Count() > 1)
                    {
                        devicelst = devicelst.Take(1);
                    }
                }
            }


            ObservableCollection<ScaleTransferItemViewModel> list = new ObservableCollection<ScaleTransferItemViewModel>();
            int number = 1;
            if (devicelst != null)
            {
                foreach (var deviceItem in devicelst)
                {
                    deviceItem.Apphandle = this.Apphandle;
                    deviceItem.SerialNumber = number + ".";
                    deviceItem.ParentModel = this;
                    // Each row's product uid list, used for whole-range product binding, is
                    // computed from GetTransferProduct through BeginInvokeEx. Nothing here waits
                    // for it to finish before the list is published.
                    Action action = () => {
                        deviceItem.ProductUidList = GetTransferProduct(deviceItem.ScaleSetting).Select(o => o.uid).ToList();
                    };
                    action.BeginInvokeEx(null, null);
                    list.Add(deviceItem);
                    number++;
                }
            }
            ScaleTransferList = list;
        }

        /// <summary>
        /// One row per device. Every display property reads through ScaleSetting, so a row needs a
        /// non-null setting to be shown.
        /// </summary>
        public class ScaleTransferItemViewModel : Bindable
        {

            internal ScaleTransferItemViewModel(ScaleDeviceSetting scaleSetting)
            {
                this.ScaleSetting = scaleSetting;

            }
            internal ScaleDeviceSetting ScaleSetting { get; set; }
            public string Uid
            {
                get
                {
                    return ScaleSetting.Uid;
                }
            }

            public string SerialNumber { get; set; }

            //界面回显需要的IntPtr
            public IntPtr Apphandle { get; set; }



            public string DeviceName
            {
                get
                {
                    return ScaleSetting.DeviceName;
                }
            }

            public string IP
            {
                get
                {
                    return ScaleSetting.Ip;
                }
            }
            public string CategoryString
            {
                get
                {
                    // Full-width commas in the stored category text are shown as 、 separators,
                    // e.g. "A，B" becomes "A、B".
                    return this.ScaleSetting.CategoriesText.Replace("，", "、");
                }
            }

            public string DeviceTypeName
            {
                get
                {
                    // The manufacturer enum's description followed by the type name, separated by
                    // one space.
                    return ScaleSetting.DeviceManufacturers.GetDescription() + " " + ScaleSetting.DeviceTypeName;
                }
            }

            public string LastTransferPLUTime
            {
                get
                {
                    // Empty when no transfer time has been recorded for the device.
                    return ScaleSetting.LastTransferPLUTime.HasValue? ScaleSetting.LastTransferPLUTime.Value.ToString("yyyy/MM/dd HH:mm"):"";
                }
            }
            public ScaleTransferViewModel ParentModel { get; set; }

            private bool devicePingSuccess;
            /// <summary>
            /// Written from the thread-pool tasks started by RefreshDevicePing, once per timer
            /// tick.
            /// </summary>
            public bool DevicePingSuccess
            {
                get
                {
                    return devicePingSuccess;
                }
                set
                {
                    this.devicePingSuccess = value;
                    RaiseNotifyPropertyChanged("DevicePingSuccess");
                }
            }

            /// <summary>
            /// 设备选中状态
            /// </summary>
            private bool isSelected;

            /// <summary>
            /// Read by TransferScaleToSelectedDevices to choose its targets, and set in bulk by
            /// AllCheckCommand.
            /// </summary>
            public bool IsSelected
            {
                get
                {
                    return isSelected;
                }
                set
                {
                    this.isSelected = value;
                    RaiseNotifyPropertyChanged("IsSelected");
                }
            }

            #region Command
            /// <summary>
            /// Opens the settings dialog for this existing device. After it closes, the parent list
            /// is reloaded, which replaces this row object with a new one.
            /// </summary>
            public IViewCommand ShowParameterSettingCommand
            {
                get
                {
                    return new ActionCommand(obj =>
                    {
                        ScaleSettingsWindow window = new ScaleSettingsWindow(new TransferScaleViewModel(ScaleSetting, Apphandle));
                        if (ParentModel.messageController?.OwnerWindow != null)
                        {
                            window.Owner = ParentModel.messageController.OwnerWindow;
                        }
                        window.ShowDialog();
                        if (ParentModel != null)
                        {
                            ParentModel.RefreshScaleTransferList();
                        }
                    });
                }
            }
            /// <summary>
            /// 用来绑定全品项绑定商品
            /// </summary>
            internal List<long> ProductUidList { get; set; }
            #endregion

        }

        #endregion

        #region Scale Transfer Sub Function


        #endregion


        #region Scale Transfer Sub Area Model 
        /// <summary>
        /// True while a sub view overlays the screen. ShowSubView sets it; CloseSubViewCommand and
        /// ScreenConfirmCommand clear it together with ContentSubViewModel.
        /// </summary>
        public bool IsShowSubView
        {
            get { return isShowSubView; }
            set
            {
                isShowSubView = value;
                RaiseNotifyPropertyChanged("IsShowSubView");
            }
        }

        private bool isShowSubView = false;

        public object ContentSubViewModel
        {
            get { return contentSubViewModel; }
            set
            {
                contentSubViewModel = value;
                RaiseNotifyPropertyChanged("ContentSubViewModel");
            }
        }

        private object contentSubViewModel;

        /// <summary>
        /// obj is handed unchanged to the created sub view model, and each sub view model also
        /// receives this object so it can report back.
        /// </summary>
        internal void ShowSubView(TransferSubType type,object obj=null)
        {
            IsShowSubView = true;
            switch (type)
            {
                //选择单品项
                case TransferSubType.SingleProduct:
                    ContentSubViewModel = new TransSinglePViewModel(this, obj);
                    break;
                case TransferSubType.PriceSche:
                    ContentSubViewModel = new TransPriceScheViewModel(this, obj);
                    break;
                case TransferSubType.Promotion:
                    ContentSubViewModel = new TransPromotionViewModel(this, obj);
                    break;


            }
        }

        internal void CloseSubViewCommand()
        {
            IsShowSubView = false;
            ContentSubViewModel = null;
        }

        /// <summary>
        /// type 不同，回传的数据不同
        /// </summary>
        /// <param name="type"></param>
        /// <param name="obj"></param>
        internal void ScreenConfirmCommand(TransferSubType type,object obj)
        {
            // The sub view is closed first, then obj is passed on. The casts assume
            // ContentViewModel is the TransferProductViewModel set by ChooseTProduct.
            // SingleProduct has no case here, so confirming it only closes the sub view.
            IsShowSubView = false;
            ContentSubViewModel = null;

            switch (type)
            {
                case TransferSubType.PriceSche:
                    (ContentViewModel as TransferProductViewModel).SetPriceScheduleList(obj);
                    break;

                case TransferSubType.Promotion:
                    (ContentViewModel as TransferProductViewModel).SetPromotionList(obj);
                    break;
            }
        }
        #endregion 

        #region Ping Scale Device IP
        /// <summary>
        /// Runs on each timer tick on the UI dispatcher. Each row's ping runs as its own task, so
        /// the blocking Ping.Send calls stay off the UI thread and results arrive in any order.
        /// </summary>
        private void RefreshDevicePing(object sender, EventArgs e)
        {
            if (scaleTransferList != null)
            {
                foreach (var item in scaleTransferList)
                {
                    Task.Factory.StartNew(() => { item.DevicePingSuccess = PingScaleDeviceIP(item.IP); });
                }
            }
        }

        /// <summary>
        /// Synchronous ping with the default timeout. Any exception, such as from a null or
        /// malformed address, is logged and treated as offline.
        /// </summary>
        private bool PingScaleDeviceIP(string scaleDeviceIP)
        {
            try
            {
                Ping pingSender = new Ping();
                var ret= pingSender.Send(scaleDeviceIP);
               
                return ret.Status == IPStatus.Success;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().DebugAsync("ScaleTransferViewModel.PingScaleDeviceIP（EX）：", ex);
                return false;
            }

        }

        #endregion

        #region 全品项下发方法

        #endregion
 /// <summary>
 /// Full transfer to every ticked row, run one device after another, each inside LockForWPF with a
 /// progress text. Each device gets GetTransferProduct's category and hotkey filtered list, and
 /// DownloadPLU is called with true as the last argument. A verification failure, an unreachable IP
 /// or a failed download marks only that device as failed, and the loop continues. At the end the
 /// per-device lines are logged and shown in one alert.
 /// </summary>
 private void TransferScaleToSelectedDevices(object obj)
        {
            DataReportServicesFactory.DataReportService.ReportValue(DataReportKey.MallProductsFresh, LocalizeExtensions.Localize("下发传秤（商品）=click"));
            // scaleCount is the progress denominator; with two rows ticked, the texts read 1/2 and
            // then 2/2.
            var scaleCount = ScaleTransferList.Count(o => o.IsSelected);
            if (scaleCount == 0)
            {
                messageController?.Alert(LocalizeExtensions.Localize("未选择任何设备进行下发，请确认！"));
                return;
            }

            int i = 0;
            ScaleDeviceSetting scaleDeviceSetting=null;
            string result = "",msg="";
            foreach (var model in ScaleTransferList)
            {
                if (model.IsSelected)
                {
                    scaleDeviceSetting= model.ScaleSetting;
                    if (scaleDeviceSetting == null)
                    {
                        continue;
                    }

                    i++;
                    if (WaitingWorkerThread.LockForWPF(string.Format(LocalizeExtensions.Localize("正在下发传秤，已完成{0}/{1}，请稍后..."),i, scaleCount), () =>
                    {
                        bool bRtn = false;
                        var ScaleObject = ObjectsContainer.GetObject<IBarcodeScaleDeviceServices>();
                        //根据设备厂家 获取对应的通讯协议
                        var scaleDevice = ScaleObject.GetDevice(scaleDeviceSetting);

                        // Unlike TransferScaleForProduct, products come from the device's
                        // categories and hotkey file rather than from a given uid list.
                        var products = GetTransferProduct(scaleDeviceSetting);
                        if (!TransferScaleViewModel.VerifyPlu(products, scaleDeviceSetting.DeviceManufacturers))
                        {
                            return bRtn;
                        }
                        scaleDeviceSetting.Apphandle = this.Apphandle;
                        if (PingScaleDeviceIP(scaleDeviceSetting.Ip))
                        {
                            var baseUnitDict = Infrastructure.ObjectsContainer.GetObject<IProductUnitRepository>().GetAllBaseProductUnit(products.Select(T => T.uid));
                            string unitName;
                            foreach (var p1 in products)
                            {
                                if (baseUnitDict.TryGetValue(p1.uid, out unitName))
                                {
                                    p1.baseUnitName = unitName;
                                }
                            }
                            // On success the time and a completed state are saved. On failure only
                            // the failed state is saved, and LastTransferPLUTime keeps its
                            // previous value.
                            if (scaleDevice.DownloadPLU(scaleDeviceSetting, products, out msg, true))
                            {
                                scaleDeviceSetting.LastTransferPLUTime = DateTime.Now;
                                scaleDeviceSetting.TransferState = LocalizeExtensions.Localize("PLU已完成下发！");
                                ObjectsContainer.GetObject<IBarcodeScaleDeviceRepository>().UpdateDevice(scaleDeviceSetting);
                                bRtn = true;
                            }
                            else
                            {
                                if (string.IsNullOrEmpty(msg))
                                {
                                    msg = LocalizeExtensions.Localize("PLU下发失败,请重试！");
                                }
                                scaleDeviceSetting.TransferState = LocalizeExtensions.Localize("PLU下发失败,请重试！");
                                ObjectsContainer.GetObject<IBarcodeScaleDeviceRepository>().UpdateDevice(scaleDeviceSetting);
                                bRtn = false;
                            }
                            return bRtn;
                        }
                        else
                        {
                            msg =  "IP" + LocalizeExtensions.Localize("离线！", "Full", "离线！");
                            return false;
                        }


                    }))
                    {

                        result += string.Format(LocalizeExtensions.Localize("设备{0}：商品资料下发传秤成功！", "Full", "设备名称{0}：商品资料下发传秤成功！"), model.DeviceName) + "\n";
                    }
                    else
                    {
                        result += string.Format(LocalizeExtensions.Localize("设备{0}：商品资料下发传秤失败，原因为{1}！", "Full", "设备名称{0}：商品资料下发传秤失败，原因为{1}！"), model.DeviceName, msg) + "\n";
                    }
                }

            }
            // InfoAsync is not awaited, so the summary alert follows at once.
            LoggerFactory.GetLogger().InfoAsync(LocalizeExtensions.Localize("批量传秤log：") + result);
            this.messageController?.Alert(result);
        }

    }
}
