/*
 * Subscribes to KDS device-info notifications and, when the announced device is a serving screen,
 * copies its IP into the address of the stored customer-display printer. Process reads only the
 * first detail entry of a NotifyMessageDetail and deserializes its JSON into NotifyKdsDeviceInfo.
 * It then updates the first matching printer record and clears the product printer cache so later
 * printer lookups see the new address.
 */
using cn.dalrerio.peltalin.sync;
using cn.dalrerio.peltalin.sync.entity;
using log4net;
using Newtonsoft.Json;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PosTouch;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PosTouch.Config.SyncFilters
{
    public class SyncNotifyKdsDeviceInfoHandler : INotifySubscriber
    {
        /// <summary>
        /// Notification type id this subscriber answers to, converted from the KDS device-info enum
        /// member.
        /// </summary>
        public int type
        {
            get { return Convert.ToInt32(NotifyTypeEnum.KDS设备信息); }
        }

        public void Process(FenlaTra.Entity.NotifyMessage message, IEnumerable<SyncContent> syncContents)
        {
            LoggerFactory.GetLogger().Debug("[KDS设备管理] 接收到Sync通知");

            // Messages that are not NotifyMessageDetail, or that carry no detail entries, are
            // ignored without logging; only the first entry is used even when several arrive.
            if ((message as NotifyMessageDetail) != null && ((NotifyMessageDetail)message).DetailData != null && ((NotifyMessageDetail)message).DetailData.Any())
            {
                LoggerFactory.GetLogger().Debug(string.Format("[KDS设备管理] 接收数据:{0}", ((NotifyMessageDetail)message).DetailData.FirstOrDefault().messageContent));
                NotifyKdsDeviceInfo notifyDevice = JsonHelper.ToObject<NotifyKdsDeviceInfo>(((NotifyMessageDetail)message).DetailData.FirstOrDefault().messageContent);

                if (notifyDevice != null && notifyDevice.deviceType.Equals("SERVING_SCREEN"))
                {
                    //更新本机收银机和KDS地址
                    var userPrinterRepository = InstanceFactory.Current.GetInstance<IUserPrinterRepository>();

                    var userPrinterItems = userPrinterRepository.GetAll();

                    // Only the first printer whose DeviceType equals the customer-display value is
                    // updated; any others of that type keep their address.
                    var userPrinterKds = userPrinterItems.FirstOrDefault(o => o.DeviceType == Convert.ToInt32(PrinterDeviceType.CUSTOMER_DISPLAY));
                    if (userPrinterKds != null)
                    {
                        userPrinterKds.Address = notifyDevice.deviceIp;
                        userPrinterRepository.Update(userPrinterKds);

                        // The cache is cleared after the update is saved, so cached printer
                        // entries don't keep the old IP.
                        ProductPrinterManager.ClearUserPrinterCache();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Deserialization target for the notification's messageContent JSON; of its properties, only
    /// deviceType and deviceIp are read above.
    /// </summary>
    class NotifyKdsDeviceInfo
    {
        /// <summary>
        /// 设备类型
        /// </summary>
        public string deviceType { get; set; }

        ///// <summary>
        ///// 设备id
        ///// </summary>
        public string deviceId { get; set; }

        ///// <summary>
        ///// 设备IP地址
        ///// </summary>
        public string deviceIp { get; set; }

        ///// <summary>
        ///// 用户ID
        ///// </summary>
        public long userId { get; set; }
    }
}
