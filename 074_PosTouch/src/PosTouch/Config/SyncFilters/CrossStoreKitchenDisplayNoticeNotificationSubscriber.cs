/*
 * Shows each system notification of type 400 as a cross-store print notice, working on a
 * background task. The notification's content is the notice text, or its title when the content is
 * null.
 */
using cn.dalrerio.peltalin.sync;
using cn.dalrerio.peltalin.sync.entity;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PosTouch.ViewModels;
using System.Threading.Tasks;
using System.Windows;

namespace PosTouch.Config.SyncFilters
{
    /// <summary>
    /// 裱花间通知
    /// </summary>
    class CrossStoreKitchenDisplayNoticeNotificationSubscriber : ISystemNotificationSubscriber
    {
        public int TypeNumber { get { return 400; } }

        public void Process(SyncSystemNotification notification)
        {
            if (notification == null) return;
            var title = notification.title;
            var content = notification.content;

            Task.Factory.StartNew(() =>
            {
                content = content == null ? title : content;
                // Every notice of this kind uses the same fixed key, FinishCrossStorePrint.
                AppMessageBox.ShowNotice("FinishCrossStorePrint", content, "裱花间通知", NoticeIconType.CrossStoreKitchenDisplayNotice, MessageNoticeType.CrossStorePrint, null, false, false);
            });
        }
    }
}
