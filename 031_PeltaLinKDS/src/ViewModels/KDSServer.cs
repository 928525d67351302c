/*
 * Runs a kitchen display hub: a TCP listener on port 9100 accepts kitchen orders as JSON, stores
 * each new one once, acknowledges it, and pushes a rebuilt board of order numbers to one local TV
 * and any added screens on port 9300. Start must be called first; it loads the wait window, opens
 * the listener, builds the screen list from a semicolon-separated setting and starts a loop that
 * re-pushes the board every 30 seconds until CloseService sets the stop flag. Received orders and
 * the timer both go through VerfyClient into SendTV, which reads the repository on every send, so
 * each screen gets the full current state rather than a change. Meal-ready notices are relayed
 * through the product order service.
 */
using Newtonsoft.Json;
using PeltaLin.Core;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Net.Sockets;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace PeltaLin.KDS.ViewModels
{
    /// <summary>
    /// Bindable view model, so the screen list, wait window, IP and connection flag notify the
    /// bound UI when they change.
    /// </summary>
    public class KDSServer : Bindable
    {
        #region 全局变量
        /// <summary>
        /// 服务对象
        /// </summary>
        private TcpServer server;

        /// <summary>
        /// 业务端口号
        /// </summary>
        private int servicePort { get; set; } = 9100;

        /// <summary>
        /// Screens after the first configured address; stays null until Start finds a second
        /// non-empty entry, so every reader null-checks it.
        /// </summary>
        private ObservableCollection<KDSServerItem> kdsServerItems;
        /// <summary>
        /// Minutes an order stays on the board after its send time; SendTV's background tasks read
        /// this field directly.
        /// </summary>
        private int waitMinutesForPrepare;

        /// <summary>
        /// 已接收的厨房单Uid
        /// </summary>
        private List<long> kitchenOrderUids = new List<long>();
        /// <summary>
        /// Set only by CloseService; the refresh loop sees it at its next check, so it may run up
        /// to one more 30-second cycle.
        /// </summary>
        private bool isStop;
        /// <summary>
        /// The repositories and service are resolved once, when the object is constructed.
        /// </summary>
        private ISystemSettingRepository settingRepository = InstanceFactory.Current.GetInstance<ISystemSettingRepository>();
        private IKitchenOrderRepository kitchenOrderRepository = InstanceFactory.Current.GetInstance<IKitchenOrderRepository>();
        private IProductOrderServices productOrderServices = InstanceFactory.Current.GetInstance<IProductOrderServices>();
        private string ipAddress;
        /// <summary>
        /// Gates sends to the local TV in VerfyClient; it is changed only through IsConnect.
        /// </summary>
        private bool isConnect;

        #endregion

        #region 外部调用方法

        /// <summary>
        /// Only reports a usage counter; no listener or loop exists until Start is called.
        /// </summary>
        public KDSServer()
        {
            // 报表统计:KDS激活次数统计
            DataReportServicesFactory.DataReportService.ReportCounter(DataReportKey.RK_KDSFORPC_COUNT);
        }
        /// <summary>
        /// 开启厨房单数据开启服务
        /// </summary>
        public void Start()
        {
            // Convert.ToInt16 throws on a non-numeric setting; assigning through the property also
            // writes the value back to settings.
            WaitMinutesForPrepare = Convert.ToInt16(settingRepository.GetValue(SystemSettingKey.KDSWaitMinutesForPrepare, "60"));
            StartAuthenticationService();
            var storeIpAddress = settingRepository.GetValue(SystemSettingKey.KitchenTvIpList, "");
            // Split never returns null and always yields at least one element, so the check below
            // always passes; an empty setting gives a single empty entry, which becomes the local
            // TV address.
            var storeIpAddressList = storeIpAddress.Split(';');
            if (storeIpAddressList != null && storeIpAddressList.Any())
            {
                // The first entry is the local TV; for "A;B;" the local TV is A, one screen item
                // is made for B, and the trailing empty entry is skipped.
                IpAddress = storeIpAddressList.FirstOrDefault();
                foreach (var item in storeIpAddressList)
                {
                    // Only repeats of the first entry are skipped; a repeated later entry is added
                    // once for each occurrence.
                    if (item == IpAddress)
                    {
                        continue;
                    }
                    if (!string.IsNullOrEmpty(item))
                    {
                        var serverItem = new KDSServerItem();
                        serverItem.IpAddress = item;
                        // Wires the item's delete command back to this list, so removal is handled
                        // here.
                        serverItem.RemoveAction = RemoveItem;
                        if (KDSServerItems == null)
                        {
                            KDSServerItems = new ObservableCollection<KDSServerItem>();
                        }
                        KDSServerItems.Add(serverItem);
                    }
                }
            }
            // Started after the list is built so the first refresh already reaches every screen.
            RemoveWaitNumber();
        }
        /// <summary>
        /// 屏幕集合
        /// </summary>
        public ObservableCollection<KDSServerItem> KDSServerItems
        {
            get
            {
                return kdsServerItems;
            }
            set
            {
                kdsServerItems = value;
                RaiseNotifyPropertyChanged(nameof(KDSServerItems));
            }
        }

        /// <summary>
        /// Items are only created after the collection exists, so the list is non-null when an
        /// item's delete command calls this.
        /// </summary>
        public void RemoveItem(KDSServerItem item)
        {
            KDSServerItems.Remove(item);
        }

        /// <summary>
        /// 启动厨房单数据接收服务
        /// </summary>
        private void StartAuthenticationService()
        {
            try
            {
                // Every accepted session is routed to VerfySafeCode; a failure here is only
                // logged, so Start still sets up the screens and the refresh loop.
                server = new TcpServer(servicePort, new ActionRouter(VerfySafeCode));
                server.Start();
                server.Listen();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("服务初始化失败:" + ex.ToString());
            }
        }
        /// <summary>
        /// 接收客户端数据
        /// </summary>
        /// <param name="session"></param>
        private void VerfySafeCode(TcpSession session)
        {
            try
            {
                //等待接收客户端的数据，当客户端发送消息后，这里会得到结果
                Byte[] bytes;
                // When nothing is received, no reply is sent and the session is left open.
                if (session.Receive1(out bytes))
                {
                    try
                    {
                        // Decoded with Encoding.Default, the system code page, while SendTV
                        // encodes with UTF-8, so the sending side must match this machine's code
                        // page.
                        var kitchenOrder = JsonHelper.ToObject<PeltaLin.Domain.Objects.KitchenOrder>(Encoding.Default.GetString(bytes));
                        // A Uid already seen is not stored again but still acknowledged, so a
                        // resend after a lost acknowledgement is harmless; the Uid list lives only
                        // in memory and grows until restart.
                        if (kitchenOrder != null && !kitchenOrderUids.Contains(kitchenOrder.Uid))
                        {
                            // An order that is not saved is neither recorded nor acknowledged, so
                            // the till sends it again.
                            if (!ObjectsContainer.GetObject<IKitchenOrderRepository>(false).AddKitchenOrder(kitchenOrder, kitchenOrder.PayMethods, kitchenOrder.OrderItems))
                            {
                                LoggerFactory.GetLogger().ErrorAsync("KDS数据保存失败:" + kitchenOrder.Uid);
                                session.Stop();
                                return;
                            }
                            // Recorded only after a successful save, so a failed save can be
                            // retried by the sender.
                            kitchenOrderUids.Add(kitchenOrder.Uid);
                            //发送数据到TV
                            var kdsModel = new TVModel { operateType = 2324, numberName = kitchenOrder.NumberName };
                            VerfyClient(kdsModel);
                        }
                        // The same acknowledgement is sent for new and duplicate orders.
                        var strData = JsonHelper.ToJson("receiveSuccess");
                        session.Send(Encoding.Default.GetBytes(strData));
                    }
                    catch (Exception ex)
                    {
                        LoggerFactory.GetLogger().ErrorAsync("KDS数据接收失败:" + ex.ToString());
                        // Any parse, save or send failure closes the session without an
                        // acknowledgement.
                        session.Stop();
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("KDS数据接收失败:" + ex.ToString());
                session.Stop();
            }
        }
        /// <summary>
        /// 关闭服务
        /// </summary>
        public void CloseService()
        {
            // Persists the wait window before the listener is stopped; the setter has already
            // saved any change.
            settingRepository.Set(SystemSettingKey.KDSWaitMinutesForPrepare, WaitMinutesForPrepare.ToString());
            if (server != null)
            {
                server.Stop();
                server = null;
            }
            isStop = true;
        }

        public int WaitMinutesForPrepare
        {
            get
            {
                return waitMinutesForPrepare;
            }

            set
            {
                // Every assignment, including the one in Start, writes the value to settings.
                waitMinutesForPrepare = value;
                settingRepository.Set(SystemSettingKey.KDSWaitMinutesForPrepare, WaitMinutesForPrepare.ToString());
                RaiseNotifyPropertyChanged(nameof(WaitMinutesForPrepare));
            }
        }

        /// <summary>
        /// 检测预计出餐时间是否到达，如果到达，移除
        /// </summary>
        private void RemoveWaitNumber()
        {
            // Runs on a background task: one refresh immediately, then every 30 seconds, passing
            // null so SendTV only rebuilds the board and drops orders past the wait window.
            Task.Factory.StartNew(() =>
            {
                while (!isStop)
                {
                    VerfyClient(null);
                    Thread.Sleep(30000);
                }
            });
        }
        /// <summary>
        /// 本地电视ip地址
        /// </summary>
        public string IpAddress
        {
            get
            {
                return ipAddress;
            }

            set
            {
                ipAddress = value;
                RaiseNotifyPropertyChanged(nameof(IpAddress));
            }
        }

        public bool IsConnect
        {
            get
            {
                return isConnect;
            }

            set
            {
                isConnect = value;
                RaiseNotifyPropertyChanged(nameof(IsConnect));
            }
        }

        /// <summary>
        /// 发送数据到TV电视柜台
        /// </summary>
        /// <param name="kDSModel"></param>
        public void VerfyClient(TVModel kDSModel)
        {
            // The local TV gets data only when it has an address and IsConnect is true.
            if (!string.IsNullOrEmpty(ipAddress) && isConnect)
            {
                SendTV(ipAddress, kDSModel);
            }
            if (KDSServerItems != null)
            {
                // When at least one screen item is connected, every item in the list is sent to,
                // connected or not; when none is connected, none are.
                if (KDSServerItems.Any(o => o.IsConnect))
                {
                    foreach (var serverIp in KDSServerItems)
                    {
                        SendTV(serverIp.IpAddress, kDSModel);
                    }
                }
            }
        }
        /// <summary>
        /// 发送TV电视数据
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="kDSModel"></param>
        private void SendTV(string ip, TVModel kDSModel)
        {
            if (kDSModel != null)
            {
                // A JSON round trip makes a separate copy for each screen task, so tasks that fill
                // in the model do not change one another's instance.
                kDSModel = JsonHelper.ToObject<TVModel>(JsonHelper.ToJson(kDSModel));
            }
            Task.Factory.StartNew(() =>
            {
                try
                {
                    // The screen port is fixed; the using block disposes the client even when
                    // sending fails.
                    using (TcpClienter client = new TcpClienter(ip, 9300))
                    {
                        var log = "[KitchenDisplayController] ";

                        client.Start();
                        //准备中的订单
                        var kitchenOrderRepository = ObjectsContainer.GetObject<IKitchenOrderRepository>(false);
                        if (kDSModel != null)
                        {
                            // Runs once per target screen, so the same state change is written
                            // again for each screen.
                            kitchenOrderRepository.ModifyKDSState(kDSModel.numberName, kDSModel.operateType, DateTime.Now);
                        }

                        if (kDSModel == null)
                        {
                            // A timer refresh becomes a 2324 push with no order number.
                            kDSModel = new TVModel { operateType = 2324 };
                        }
                        var kitchenOrders = kitchenOrderRepository.GetKitchenOrdersForKDSState(2324);
                        var prepareNumber = new List<string>(); //准备中的取餐号集合
                        var prepareTvMarkVoList = new List<TvMarkVoModel>();
                        if (kitchenOrders != null && kitchenOrders.Any())
                        {
                            foreach (var kitchenOrder in kitchenOrders)
                            {
                                // With a 60-minute window, an order sent 40 minutes ago is shown
                                // and one sent 61 minutes ago is dropped; a missing SendTime
                                // counts as DateTime.MinValue and is always dropped.
                                if (kitchenOrder.SendTime.GetValueOrDefault().AddMinutes(waitMinutesForPrepare) > DateTime.Now)
                                {
                                    prepareNumber.Add(kitchenOrder.NumberName);
                                    prepareTvMarkVoList.Add(new TvMarkVoModel
                                    {
                                        numberName = kitchenOrder.NumberName,
                                        orderSource = kitchenOrder.OrderSource,
                                        orderType = kitchenOrder.OrderType,
                                        deliveryType = kitchenOrder.DeliveryType
                                    });
                                }
                            }
                        }
                        // Orders in state 1241 pass the same send-time filter, so they also leave
                        // the board once the window ends.
                        var completeOrders = kitchenOrderRepository.GetKitchenOrdersForKDSState(1241);
                        var waitGetNumber = new List<string>();//完成等待取餐的取餐号
                        var waitTvMarkVoList = new List<TvMarkVoModel>();
                        if (completeOrders != null && completeOrders.Any())
                        {
                            foreach (var kitchenOrder in completeOrders)
                            {
                                if (kitchenOrder.SendTime.GetValueOrDefault().AddMinutes(waitMinutesForPrepare) > DateTime.Now)
                                {
                                    waitGetNumber.Add(kitchenOrder.NumberName);
                                    waitTvMarkVoList.Add(new TvMarkVoModel
                                    {
                                        numberName = kitchenOrder.NumberName,
                                        orderSource = kitchenOrder.OrderSource,
                                        orderType = kitchenOrder.OrderType,
                                        deliveryType = kitchenOrder.DeliveryType
                                    });
                                }
                            }
                        }
                        // The prepare number list is replaced only for type 2324; other types keep
                        // whatever the caller set.
                        if (kDSModel.operateType == 2324)
                        {
                            kDSModel.prepareNumber = prepareNumber;
                        }
                        kDSModel.prepareTvMarkVoList = prepareTvMarkVoList;

                        // Type 1241 pushes carry a fixed call message.
                        if (kDSModel.operateType == 1241)
                        {
                            kDSModel.callMsg = "请取餐";
                        }
                        kDSModel.waitGetNumber = waitGetNumber;
                        kDSModel.waitTvMarkVoList = waitTvMarkVoList;
                        // When the model names no call target, the stored call number is used and
                        // looked up in the wait list; the target stays null if that number is not
                        // waiting.
                        if (string.IsNullOrEmpty(kDSModel.callTvMarkVo?.numberName))
                        {
                            string callNumber = settingRepository.GetValue(SystemSettingKey.CallNumber, "");
                            kDSModel.numberName = callNumber;
                            kDSModel.callTvMarkVo = kDSModel.waitTvMarkVoList?.FirstOrDefault(o => o.numberName == callNumber);
                        }
                        // These display flags are read from settings on every send, so a changed
                        // setting applies at the next push.
                        kDSModel.isShowWaitGetNumber = settingRepository.EqualsValue(SystemSettingKey.IsShowWaitNumber, "1", "1");
                        kDSModel.isNumberScroll = settingRepository.EqualsValue(SystemSettingKey.IsNumberScroll, "1", "1");
                        // Convert.ToInt64 throws on a non-numeric setting; the exception is caught
                        // below and that screen gets nothing.
                        kDSModel.numberTextSize = Convert.ToInt64(settingRepository.GetValue(SystemSettingKey.NumberTextSize, "65"));
                        kDSModel.isShowVideo = settingRepository.EqualsValue(SystemSettingKey.EnableVideoDisplay, "1", "");
                        kDSModel.notificationForTvIndex = Convert.ToInt32(settingRepository.GetValue(SystemSettingKey.EnableNotificationForTv, "0"));
                        //没有预计出餐以及完成的订单需要重置到初始状态
                        if (kDSModel.waitGetNumber == null || !kDSModel.waitGetNumber.Any())
                        {
                            // With neither list filled, the lists are cleared and the type is
                            // reset to 2324, so the screen receives an empty board.
                            if (kDSModel.prepareNumber == null || !kDSModel.prepareNumber.Any())
                            {
                                kDSModel.waitGetNumber = null;
                                kDSModel.prepareNumber = null;
                                kDSModel.prepareTvMarkVoList = null;
                                kDSModel.waitTvMarkVoList = null;
                                kDSModel.operateType = 2324;
                            }
                        }
                        var msgStr = JsonHelper.ToJson(kDSModel);
                        LoggerFactory.GetLogger().Debug(log + string.Format("发送叫号TV屏数据:{0}", msgStr));
                        client.Send(Encoding.UTF8.GetBytes(msgStr));
                        client.Stop();
                    }
                }
                catch (Exception ex)
                {
                    // Failures are logged per screen; other screens' tasks are unaffected.
                    LoggerFactory.GetLogger().ErrorAsync("KDS显示屏数据传输失败:" + ex.ToString());
                }
            });
        }
        /// <summary>
        /// 外卖平台出餐通知
        /// </summary>
        public void preparationMealComplete(string WebOrderNo, out string msg)
        {
            // The service overwrites msg through its out parameter.
            msg = "";
            //只是通知平台出餐完成
            var dto = new ProductOrderStateChangeRequestModel { orderNo = WebOrderNo };
            // On success the service message is replaced; on failure whatever message the service
            // set is passed back unchanged, possibly empty.
            if (productOrderServices.PreparationMealComplete(dto, out msg))
            {
                msg = "出餐成功！";
                LoggerFactory.GetLogger().ErrorAsync("外卖平台出餐通知成功");
            }
            else
            {
                LoggerFactory.GetLogger().ErrorAsync("外卖平台出餐通知失败");
            }
        }

        /// <summary>
        /// 厨房完成主动通知用户出餐
        /// </summary>
        /// <param name="order">通知内容</param>
        /// <param name="msg">msg</param>
        public void MealNotice(MealNoticeRequestModel order, out string msg)
        {
            msg = "";
            //只是通知 菜品准备好的消息 到公众号
            if (productOrderServices.MealNotice(order, out msg))
            {
                msg = "通知成功！";
                LoggerFactory.GetLogger().ErrorAsync("发送微信取餐通知成功");
            }
            else
            {
                // A fallback message is used only when the service gives no failure message.
                if (string.IsNullOrEmpty(msg))
                {
                    msg = "通知失败！";
                }
                LoggerFactory.GetLogger().ErrorAsync("发送微信取餐通知失败");
            }
        }

        #endregion

    }
}
