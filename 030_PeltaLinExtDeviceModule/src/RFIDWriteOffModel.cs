/*
 * Builds a basket of product rows and unrecognised codes from RFID tag reads that an external
 * device pushes in, then writes off or whitelists the tagged items on submit. The constructor
 * registers AddRFIDBasketData with the device module and starts a one-second dispatcher timer. On
 * each tick, CheckRFIDData drops any tag not reread within Interval, so the basket follows what
 * the antenna currently sees. Both paths share two dictionaries under lockRFIDBasket and change
 * the bound collections only on the UI dispatcher, under their own locks. SubmitCommand turns the
 * current tags into status changes and usage logs and sends them; on success it closes the window
 * and calls Dispose, which unregisters the callback and nulls the data so later reads are ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using System.Windows;
using System.Windows.Threading;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Objects;
using System.Collections.ObjectModel;
using PeltaLin.UIKit.Controls;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure.Data;
using PeltaLin.ExtDeviceModule.Views;
using PeltaLin.UIKit;
using PosTouch;

namespace PeltaLin.ExtDeviceModule
{
    /// <summary>
    /// RFID核销模型
    /// </summary>
    public class RFIDWriteOffModel : Bindable, IDisposable
    {
        /// <summary>
        /// 所属窗口
        /// </summary>
        public Window Window;
        /// <summary>
        /// 关闭窗口的回调
        /// </summary>
        public Action CloseAction { get; set; }

        /// <summary>
        /// 购物篮对象锁
        /// </summary>
        private readonly object lockRFIDBasket = new object();

        /// <summary>
        /// 购物篮界面对象锁
        /// </summary>
        private readonly object lockRFIDBasketUI = new object();

        /// <summary>
        /// 界面对象锁
        /// </summary>
        private readonly object lockWindowUI = new object();

        /// <summary>
        /// 未知码篮界面对象锁
        /// </summary>
        private readonly object lockUnKnowBarCodesUI = new object();

        /// <summary>
        /// RFID购物篮数据
        /// </summary>
        private Dictionary<string, RFIDCheckModel> EPCDatetimeDic;

        /// <summary>
        /// RFID商品EPC码字典(extSign，条码,状态)
        /// </summary>
        private Dictionary<string, List<string>> ProductEPCQtyDic;

        /// <summary>
        /// RFID购物篮Timer
        /// </summary>
        private DispatcherTimer dispatcherTimer;

        /// <summary>
        /// 定时器处理间隔
        /// </summary>
        private int Interval;
        /// <summary>
        /// 定义是否显示提示框
        /// </summary>
        private bool isShowToolTip;

        /// <summary>
        /// 构造函数
        /// </summary>
        public RFIDWriteOffModel()
        {
            // Keyed by extKey ("uid:status:barcode"), each list holds the EPCs currently seen for
            // that key, and the list count is the row quantity shown to the user.
            ProductEPCQtyDic = new Dictionary<string, List<string>>();
            // Keyed by EPC, each entry holds the tick of its last read and the extKey it belongs
            // to; the timer uses it to find stale tags.
            EPCDatetimeDic = new Dictionary<string, RFIDCheckModel>();
            ProductItems = new ObservableCollection<ItemViewModel>();
            UnKnowBarCodes = new ObservableCollection<KeyValuePair<string, string>>();
            IsWriteOff = true; // 默认核销状态

            // The setting is a whole number of seconds; an empty, non-numeric or too small value
            // falls back to 2.
            var config = ObjectsContainer.GetObject<ISystemSettingRepository>().GetValue(SystemSettingKey.RFIDIdentifySingleCheckInterval, "");
            int intervalNum = 0;
            if (!int.TryParse(config, out intervalNum))
            {
                intervalNum = 2;
            }
            // Example: a setting of "5" gives 5000 ms, while "1" or "abc" both give 2000 ms.
            if (intervalNum < 2) intervalNum = 2;// 至少2s

            // Stored in milliseconds so it compares directly with Environment.TickCount
            // differences in CheckRFIDData.
            Interval = intervalNum * 1000;

            // The timer must be running before reads arrive, or no tag would ever expire from the
            // basket.
            InitTimer();

            // Registers AddRFIDBasketData as the callback for incoming reads; Dispose raises the
            // matching remove action.
            var eventargs = new ExtDeviceModuleArgs(ExtDeviceEventAction.addRFIDWriteOffServer);
            eventargs.GetRFIDBasketDataAction = AddRFIDBasketData;
            // 通知打开设备
            new ExtDeviceModuleEvent().RaiseEvent(eventargs);
        }
        /// <summary>
        /// 定时器初始化
        /// </summary>
        private void InitTimer()
        {
            // A DispatcherTimer raises Tick on the dispatcher of the thread that creates it, so
            // CheckRFIDData runs there.
            dispatcherTimer = new DispatcherTimer();
            // The tick is fixed at one second while expiry uses Interval, so a tag disappears
            // between Interval and Interval plus one second after its last read.
            dispatcherTimer.Interval = TimeSpan.FromSeconds(1);
            dispatcherTimer.Tick += CheckRFIDData;
            dispatcherTimer.Start();
        }

        /// <summary>
        /// 是否有识别的Rfid商品
        /// </summary>
        public bool IsHaveRFIDProduct
        {
            get
            {
                // Counts unrecognised keys as well as product rows, because both are kept in
                // ProductEPCQtyDic.
                return ProductEPCQtyDic.Count > 0;
            }
        }
        /// <summary>
        /// 是否核销
        /// </summary>
        public bool IsWriteOff { get; set; }

        public string SubTitleString
        {
            get
            {
                // The count is the sum of row quantities, not the number of rows: two rows with
                // quantities 2 and 3 show 5.
                if (ProductItems?.Count != 0)
                {
                    return string.Format("识别到商品 {0} 件".Localize(), ProductItems?.Sum(T => T.Quantity));
                }
                else if (unKnowBarCodes.Count > 0)
                {
                    // Only unrecognised codes were read, so the title reports zero items rather
                    // than "none recognised".
                    return string.Format("识别到商品 0 件".Localize());
                }
                else
                {
                    return "未识别到商品".Localize();
                }
            }
        }

        /// <summary>
        /// 获取标题
        /// </summary>
        public string Title
        {
            get
            {
                // Shows the current mode; ChangeTitle returns the opposite label for the button
                // that switches modes.
                if (IsWriteOff == false)
                {
                    return "加白名单".Localize();
                }
                else
                {
                    return "核销出库".Localize();
                }
            }
        }
        /// <summary>
        /// 可切换的状态
        /// </summary>
        public string ChangeTitle
        {
            get
            {
                if (IsWriteOff == true)
                {
                    return "加白名单".Localize();
                }
                else
                {
                    return "核销出库".Localize();
                }
            }
        }
        /// <summary>
        /// 是否需要显示切换商品提示
        /// </summary>
        public bool IsShowToolTip
        {
            get { return isShowToolTip; }
            set
            {
                isShowToolTip = value;
                // Raised by hand because the bound view must see the change made by the help
                // button.
                this.RaiseNotifyPropertyChanged("IsShowToolTip");
            }
        }
        /// <summary>
        /// 识别到的产品集合
        /// </summary>
        private ObservableCollection<ItemViewModel> productItems;
        public ObservableCollection<ItemViewModel> ProductItems
        {
            get
            {
                return productItems;
            }
            set
            {
                productItems = value;
                this.RaiseNotifyPropertyChanged("ProductItems");
            }
        }
        /// <summary>
        /// 无法识别的条码集合
        /// </summary>
        private ObservableCollection<KeyValuePair<string, string>> unKnowBarCodes;
        public ObservableCollection<KeyValuePair<string, string>> UnKnowBarCodes
        {
            get
            {
                return unKnowBarCodes;
            }
            set
            {
                unKnowBarCodes = value;
                this.RaiseNotifyPropertyChanged("UnKnowBarCodes");
            }
        }
        /// <summary>
        /// 添加WinForm服务器发送过来的Rfid数据
        /// </summary>
        /// <param name="eventArgs"></param>
        public void AddRFIDBasketData(ExtDeviceModuleEventArgs eventArgs)
        {
            try
            {
                // Serialises device reads with CheckRFIDData and SubmitCommand; lockRFIDBasketUI
                // is always taken inside this lock, never before it.
                lock (lockRFIDBasket)
                {
                    if (EPCDatetimeDic == null) return;//资源释放后该字典为null
                    // Example: uid 123, status 1 and no barcode give "123:1:", so EPCs of the same
                    // product and status share one row.
                    var extKey = eventArgs.uid + ":" + eventArgs.status + ":" + (eventArgs.barcode ?? "");
                    string extSign = eventArgs.extSign;
                    //该ProductEPCQtyDic中不存在的产品，表示新增的产品
                    if (!this.ProductEPCQtyDic.ContainsKey(extKey))
                    {
                        // First read for this key: the EPC starts the list, and a new row or
                        // unknown entry is created.
                        this.ProductEPCQtyDic[extKey] = new List<string> { extSign };
                        // Recording the EPC with its read time lets the timer expire it later,
                        // even when no product is found.
                        this.EPCDatetimeDic[extSign] = new RFIDCheckModel();
                        this.EPCDatetimeDic[extSign].TicketCount = System.Environment.TickCount;
                        this.EPCDatetimeDic[extSign].ExtKey = extKey;
                        List<Product> products = new List<Product>();

                        var msginfo = "";
                        //从数据库查找产品资料
                        if (eventArgs.version == "1")
                        {
                            // Version "1" tags are looked up by product uid, but only for status 1
                            // with a positive uid; any other status leaves the product list empty.
                            var itemUid = eventArgs.uid;
                            if (eventArgs.status == 1 && itemUid > 0)
                            {
                                products = PosTouch.DAL.ProductService.GetProductOnlyUidPrecision(itemUid.ToString(), true, "");
                            }
                            msginfo = "epc=" + eventArgs.extSign;
                            // Status 100 is the sold status that SubmitCommand also writes, so
                            // such a tag is labelled as sold in the unknown list.
                            if (eventArgs.status == 100)
                            {
                                msginfo += "（已售）".Localize();
                            }
                        }
                        else if (eventArgs.version == "0")
                        {
                            // Version "0" tags carry a barcode, which is shown as is and used for
                            // the lookup.
                            msginfo = eventArgs.barcode;
                            products = PosTouch.DAL.ProductService.GetProductOnlyBarcodePrecision(eventArgs.barcode, true, "");
                        }

                        // Any other version also ends here, with an empty message. The key stays
                        // in both dictionaries, so CheckRFIDData can later remove the entry from
                        // UnKnowBarCodes.
                        if (products == null || products.Count == 0)
                        {
                            PeltalinApplication.BeginInvoke(new Action(() =>
                            {
                                lock (lockUnKnowBarCodesUI)
                                {
                                    UnKnowBarCodes.Add(new KeyValuePair<string, string>(extKey, msginfo));
                                }
                            }));
                            return;
                        }
                        // When several products match, only the first one is used.
                        var product = products[0];
                        var item = new ItemViewModel();
                        item.Barcode = product.barcode;
                        item.ProductUid = product.uId;
                        item.ProductName = product.name;
                        item.ExtKey = extKey;
                        StringBuilder sb = new StringBuilder();

                        // Attributes 1 and 2 are lower-cased and joined with "-", skipping "y"/"n"
                        // flags. Attribute 4 is appended in full-width brackets: "Red", "XL", "A"
                        // give "red-xl（A）".
                        var attributeString1 = product.attribute1;//属性1
                        if (!string.IsNullOrEmpty(attributeString1))
                        {
                            attributeString1 = attributeString1.ToLower();
                            if (attributeString1 != "y" && attributeString1 != "n")
                            {
                                if (sb.Length > 0)
                                {
                                    sb.Append("-");
                                }
                                sb.Append(attributeString1);
                            }
                        }

                        attributeString1 = product.attribute2;//属性2
                        if (!string.IsNullOrEmpty(attributeString1))
                        {
                            attributeString1 = attributeString1.ToLower();
                            if (attributeString1 != "y" && attributeString1 != "n")
                            {
                                if (sb.Length > 0)
                                {
                                    sb.Append("-");
                                }
                                sb.Append(attributeString1);
                            }
                        }

                        attributeString1 = product.attribute4;//属性4
                        if (!string.IsNullOrEmpty(attributeString1))
                        {
                            sb.Append(string.Format("（{0}）", attributeString1));
                        }

                        item.ColorAndRule = sb.ToString();
                        // The price is formatted as money text for display.
                        item.SellPriceString = AppConvert.ToMoney(product.sellPrice, false);
                        // Each new row starts at one and takes the count of EPCs seen by the time
                        // it reaches the list. Later EPCs for the same key raise this count in the
                        // else branch.
                        item.Quantity = 1M;
                        item.ProductImage = ProductImage.GetProductImageSourceWithIndustryVersion(product.path);
                        item.ProductImagePath = product.path;

                        // ObservableCollection changes must happen on the UI thread, so the row is
                        // added there, later, under both locks in the same order as elsewhere.
                        PeltalinApplication.BeginInvoke(new Action(() =>
                        {
                            // EventArgs.添加UI需要在UI线程完成,第一次添加时添加到UI界面
                            lock (lockRFIDBasket)
                            lock (lockRFIDBasketUI)
                            {
                                var items = this.ProductItems;
                                // Dispose may have nulled the collection before this queued action
                                // runs.
                                if (items == null) return;
                                List<string> epcs;
                                // More EPCs for this key may have arrived between queuing and
                                // running, so the quantity is read again from the dictionary here.
                                if (ProductEPCQtyDic.TryGetValue(extKey, out epcs)) item.Quantity = epcs.Count;
                                items.Add(item);
                            }
                        }));
                        return;
                    }
                    // 包含该EPC对象则更新其对应的时间，不会重复添加
                    else
                    {
                        // A new EPC under a known key adds to that row's count; the count shown is
                        // always the list length.
                        if (!EPCDatetimeDic.ContainsKey(extSign))
                        {
                            ProductEPCQtyDic[extKey].Add(extSign);
                            this.EPCDatetimeDic[extSign] = new RFIDCheckModel();
                            this.EPCDatetimeDic[extSign].TicketCount = System.Environment.TickCount;
                            this.EPCDatetimeDic[extSign].ExtKey = extKey;
                            //更新对应的显示的数量
                            lock (lockRFIDBasketUI)
                            if (ProductItems != null)
                            {
                                // If the row is still waiting in the dispatcher queue, no row
                                // matches here, and the queued action picks up the new count when
                                // it adds the row.
                                foreach (var item in this.ProductItems)
                                {
                                    if (item.ExtKey == extKey)
                                    {
                                        item.Quantity = ProductEPCQtyDic[extKey].Count;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A repeat read of a known EPC only refreshes its time, which keeps it
                            // from expiring.
                            this.EPCDatetimeDic[extSign].TicketCount = System.Environment.TickCount;
                        }
                    }
                }
            }
            finally
            {
                // Runs on every path, including the early returns, so the subtitle and the item
                // flag always update after a read.
                PeltalinApplication.BeginInvoke(new Action(() =>
                {
                    lock (lockWindowUI)
                    {
                        this.RaiseNotifyPropertyChanged("SubTitleString");
                        this.RaiseNotifyPropertyChanged("IsHaveRFIDProduct");
                    }
                }));
            }
        }
        /// <summary>
        /// 切换核销状态
        /// </summary>
        public void ChangeIsWriteOff()
        {
            // IsWriteOff is a plain auto-property, so its change and the two labels that depend on
            // it are announced here.
            this.IsWriteOff = !this.IsWriteOff;
            RaiseNotifyPropertyChanged("IsWriteOff");
            RaiseNotifyPropertyChanged("Title");
            RaiseNotifyPropertyChanged("ChangeTitle");
        }
        /// <summary>
        /// 确认核销
        /// </summary>
        public void SubmitCommand()
        {
            // The whole submit, including the remark dialog and the upload, holds the basket lock,
            // so reads and expiry wait until it ends.
            lock (lockRFIDBasket)
            {
                if (ProductItems?.Count == 0)
                {
                    return;
                }

                List<RFIDUsedlog> rfidUsedlogs = new List<RFIDUsedlog>();
                List<rfidUhfProducts> rfidProducts = new List<rfidUhfProducts>();
                // Unknown-code entries have no row and are never submitted.
                foreach (var item in ProductItems)
                {
                    var extKey = item.ExtKey;
                    if (!this.ProductEPCQtyDic.ContainsKey(extKey)) continue;
                    for (int i = 0; i < this.ProductEPCQtyDic[extKey].Count; i++)
                    {
                        // At most Quantity EPCs are taken from each key's list, the first ones in
                        // list order.
                        if (item.Quantity <= i) continue;
                        // Each EPC is set to status 100 (sold) for the binding service.
                        rfidProducts.Add(new rfidUhfProducts()
                        {
                            rfidCardEpc = this.ProductEPCQtyDic[extKey][i],
                            rfidCardStatus = 100//已出售
                        });
                        // Each EPC also gets a usage log whose check type follows the current
                        // mode; these logs are what the device module receives.
                        rfidUsedlogs.Add(new RFIDUsedlog()
                        {
                            Barcode = item.Barcode,
                            ProductName = item.ProductName,
                            ProductUId = item.ProductUid,
                            RFID = this.ProductEPCQtyDic[extKey][i],
                            CreatedTime = System.DateTime.Now,
                            RFIDCheckType = IsWriteOff ? (int)RFIDCheckTypeEnum.WriteOff : (int)RFIDCheckTypeEnum.Add
                        });
                    }
                }
                // Nothing to send (for example, rows whose keys have already expired), so the
                // window stays open.
                if (rfidUsedlogs.Count == 0) return;
                // Example: with the setting at "1" and write-off mode on, a remark is asked for
                // and the binding service is called first.
                bool rfidNewVersion = ObjectsContainer.GetObject<IUserConfigRepository>().EqualsValue(UserConfigKeys.RfidNewVersionOnOff, "1");

                string remark = "";
                if (IsWriteOff && rfidNewVersion)
                {
                    RemarkViewModel pageViewModel = new RemarkViewModel();
                    // Cancelling the remark dialog ends the submit with nothing sent.
                    if (RemarkView.ShowDialog(pageViewModel, this.Window) == true)
                    {
                        remark = pageViewModel.Remark;
                    }
                    else
                    {
                        return;
                    }
                }
                string msg = "";
                // The delegate runs behind a waiting indicator, and its boolean result chooses
                // between closing and alerting.
                if (WaitingWorkerThread.LockForWPF("信息上传中".Localize(), () =>
                {

                    // Starts true, so in whitelist mode or without the new-version setting only
                    // the device event is raised.
                    bool result = true;
                    if (IsWriteOff && rfidNewVersion)
                    {
                        var service = InstanceFactory.Current.GetInstance<IRFIDProductBindingServices>();
                        var req = new RFIDUhfProductChangeRequestChangeModel()
                        {
                            uid = UIdGenerator.CreateNew(),
                            cashierUid = Cashier.Current.UId,
                            remark = remark,
                            items = rfidProducts
                        };
                        // The server must accept the status change before the local binding
                        // records are set to 100.
                        result = service.ChangeUhfRFIDBindingStatus(new RFIDUhfProductChangeRequestModel() { changeDto = req }, out msg);
                        if (result == true)
                        {
                            var obj = ObjectsContainer.GetObject<IUhfRFIDBindingRepository>();
                            obj.UpdateEpcBingingStatus(rfidProducts.Select(T => T.rfidCardEpc), 100);
                        }
                    }

                    // The device module is told only when the previous step succeeded.
                    if (result == true)
                    {
                        //下发指令，通知门禁系统
                        var eventargs = new ExtDeviceModuleArgs(ExtDeviceEventAction.setBlacklist);
                        eventargs.SendValue = rfidUsedlogs;
                        new ExtDeviceModuleEvent().RaiseEvent(eventargs);
                        // The handler reports success and a message through the args, and these
                        // replace the service result.
                        msg = eventargs.Message;
                        result = eventargs.IsSuccess;
                    }

                    return result;
                }))
                {
                    // CloseAction is cleared before Dispose so the window is not closed twice from
                    // this model.
                    CloseAction?.Invoke();
                    CloseAction = null;
                    this.Dispose();
                }
                else
                {
                    // The message names the current mode through Title and adds the reason from
                    // the service or the device module.
                    InstanceFactory.Current.GetInstance<IMessageController>().Alert(string.Format("{0}变更绑定状态/通知门禁失败！\n失败原因为：".Localize(), Title) + msg);
                }
            }
        }

        /// <summary>
        /// 资源释放
        /// </summary>
        public void Dispose()
        {
            // Unregisters the read callback first, so the device module stops calling
            // AddRFIDBasketData.
            new ExtDeviceModuleEvent().RaiseEvent(new ExtDeviceModuleArgs(ExtDeviceEventAction.removeRFIDWriteOffServer));
            if (dispatcherTimer != null)
            {
                dispatcherTimer.Stop();
                // Nulling the timer also keeps a second Dispose call from stopping it again.
                dispatcherTimer = null;
            }

            // Nulling EPCDatetimeDic and ProductItems under the basket lock makes any read or tick
            // that waits on the lock return at its null check.
            lock (lockRFIDBasket)
            {
                this.EPCDatetimeDic?.Clear();
                this.EPCDatetimeDic = null;
                this.ProductItems?.Clear();
                this.ProductItems = null;//清除UI绑定数据
            }
        }

        /// <summary>
        /// 检查RFID数据
        /// </summary>
        private void CheckRFIDData(object sender, EventArgs e)
        {
            lock (lockRFIDBasket)
            {
                // After Dispose both are null, and a tick that is already queued does nothing.
                if (this.ProductItems == null) return;
                if (this.EPCDatetimeDic == null) return;
                // Only differences of TickCount values are used, so its absolute value does not
                // matter.
                int currentTime = System.Environment.TickCount;
                var keyArray = this.EPCDatetimeDic.Keys.ToArray();
                Dictionary<string, List<string>> removeKey = new Dictionary<string, List<string>>();
                //欲移除对应的EPC数据和产品记录时间(考虑天线盗取商品的情况，快速全部移除所有内容)
                foreach (var key in keyArray)
                {
                    // Example: with Interval 2000, a tag last read 2500 ms ago is expired, while
                    // one read 1500 ms ago stays.
                    if (Math.Abs(currentTime - EPCDatetimeDic[key].TicketCount) > Interval)
                    {
                        var ext = EPCDatetimeDic[key].ExtKey;
                        if (!removeKey.ContainsKey(ext))
                        {
                            removeKey[ext] = new List<string>() { key };
                        }
                        else
                        {
                            removeKey[ext].Add(key);
                        }
                        // Keys are copied to an array first, so removing from the dictionary
                        // inside the loop is allowed.
                        this.EPCDatetimeDic.Remove(key);
                    }
                }
                if (removeKey.Count > 0)
                {
                    List<string> removeProduct = new List<string>();
                    // Expired EPCs leave their key's list; a key whose list becomes empty is no
                    // longer seen at all.
                    foreach (var prokv in ProductEPCQtyDic)
                    {
                        if (removeKey.ContainsKey(prokv.Key))
                        {
                            foreach (var item in removeKey[prokv.Key])
                            {
                                prokv.Value.Remove(item);
                            }

                            if (prokv.Value.Count == 0)
                            {
                                removeProduct.Add(prokv.Key);
                            }
                        }
                    }

                    if (removeKey.Count > 0)
                    {
                        // Taken inside the basket lock, in the same order as in AddRFIDBasketData,
                        // so the two paths do not deadlock.
                        lock (lockRFIDBasketUI)
                        {
                            var viewItems = this.ProductItems;
                            if (viewItems == null) return;
                            // Walks backwards over a snapshot of the rows; the removals themselves
                            // are queued to the dispatcher.
                            for (int i = viewItems.Count - 1; i >= 0; i--)
                            {
                                var itemViewModel = viewItems[i];
                                if (removeProduct.Contains(itemViewModel.ExtKey))
                                {
                                    // The key is removed at once, so a read arriving before the
                                    // queued removal starts a fresh row.
                                    this.ProductEPCQtyDic.Remove(itemViewModel.ExtKey);
                                    PeltalinApplication.BeginInvoke(new Action(() =>
                                    {
                                        lock (lockRFIDBasketUI)
                                        {
                                            this.ProductItems.Remove(itemViewModel);
                                        }
                                    }));
                                    // Removing matched keys leaves only keys without a product
                                    // row, which are unknown codes.
                                    removeProduct.Remove(itemViewModel.ExtKey);
                                }
                                else
                                {
                                    // Rows whose key still has EPCs take the reduced count: two
                                    // tags with one expired show 1.
                                    itemViewModel.Quantity = ProductEPCQtyDic[itemViewModel.ExtKey].Count;
                                }
                            }
                        }
                        if (removeProduct.Count > 0)
                        {
                            // Leftover keys are matched to unknown entries by their extKey.
                            var dic = UnKnowBarCodes.ToDictionary(T => T.Key);
                            foreach (var item in removeProduct)
                            {
                                if (dic.ContainsKey(item))
                                {
                                    this.ProductEPCQtyDic.Remove(item);
                                    PeltalinApplication.BeginInvoke(new Action(() =>
                                    {
                                        lock (lockUnKnowBarCodesUI)
                                        {
                                            this.UnKnowBarCodes.Remove(dic[item]);
                                        }
                                    }));
                                }

                            }
                        }

                        // The subtitle and the item flag are refreshed after any expiry, on the UI
                        // thread.
                        PeltalinApplication.BeginInvoke(new Action(() =>
                        {
                            lock (lockWindowUI)
                            {
                                this.RaiseNotifyPropertyChanged("SubTitleString");
                                this.RaiseNotifyPropertyChanged("IsHaveRFIDProduct");
                            }
                        }));
                    }
                }
            }

        }
    }
}
