/*
 * Checks incoming self-service order records during the MergeToPosClientStart stage before they
 * reach the rest of the sync. Filter looks up the restaurant table by the order's area name and
 * table name. When no usable table is found, it logs an error and publishes a popup notification
 * with spoken text, then returns true. When a table is found, or the record does not convert, it
 * returns false and the record is not changed here.
 */
using System;
using System.Collections.Generic;
using cn.dalrerio.peltalin.sync.entity;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Domain.Objects;
using PosTouch.ViewModels.ChineseFoodPage;
using cn.dalrerio.peltalin.sync;
using PeltaLin.Core;
using PeltaLin.MsgFramework.Core.Interfaces;
using PeltaLin.MsgFramework.Core.Models;

namespace PosTouch.Config.SyncFilters
{
    /// <summary>
    /// 自助订单下单数据接收
    /// </summary>
    public class SyncSelfServiceOrderCheckFilter : ISyncFilter
    {
        #region ISyncFilter 成员

        public IEnumerable<string> FilterSyncEntitieNames
        {
            get
            {
                return new[]
                           {
                               typeof(SyncSelfServiceOrder).Name, //自助订单数据
                           };
            }
        }

        public SyncState FilterInState
        {
            get
            {
                return SyncState.MergeToPosClientStart;
            }
        }

        public bool Filter(cn.dalrerio.peltalin.sync.SyncDefinitionItem data)
        {
            if (data == null) return false;
            SyncSelfServiceOrder syncSelfServiceOrder = data.ToSyncEntity<SyncSelfServiceOrder>();
            if (syncSelfServiceOrder != null)
            {
                // Matching is by names rather than uids; the third argument is passed as 0.
                var rt = DAL.RestaurantTableService.GetRestaurantTable(syncSelfServiceOrder.restaurantAreaName, syncSelfServiceOrder.restaurantTableName, 0);
                // Both a missing table and a table with UId 0 count as not found.
                if (rt == null || rt.UId == 0)//因为没有餐桌，这个数据就不保存了
                {
                    //显示弹框
                    var errorInfo = PeltaLin.LocalizeExtensions.Localize("收到新的自助单，自助单桌台数据异常，请确认！");
                    LoggerFactory.GetLogger().Error(errorInfo);
                    INotificationService notifyService = InstanceFactory.Current.GetInstance<INotificationService>();
                    // A new Guid per message means each bad order raises its own notification; the
                    // same text is used for the body and the spoken version.
                    Message message = new Message
                    {
                        Id = Guid.NewGuid(),
                        Type = "SelfServiceOrder",
                        SubType = null,
                        Title = PeltaLin.LocalizeExtensions.Localize("Key_自助订单通知", "Full", "自助订单通知"),
                        Body = errorInfo,
                        TtsText = errorInfo,
                        Priority = 10,
                        BusinessKey = "selfServiceOrder",
                        CreatedAt = DateTimeOffset.Now,
                        DelayUntil = null
                    };
                    // The staff see a popup and hear the message; no toast is shown.
                    PublishOptions options = new PublishOptions
                    {
                        ShowPopup = true,//显示弹窗
                        ShowToast = false,//不显示提示
                        PlayTts = true//播放语音
                    };
                    notifyService.Publish(message, options);
                    // Only the no-table case returns true; every other path returns false.
                    return true;
                }
            }
            return false;
        }
        #endregion
    }
}
