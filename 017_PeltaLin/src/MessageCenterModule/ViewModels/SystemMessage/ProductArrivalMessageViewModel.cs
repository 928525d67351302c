using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using PeltaLin.Core;
using PeltaLin.Core.Json;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.MsgFramework.Core.Models;
using PeltaLin.MsgFramework.Core.Interfaces;
using PeltaLin.MsgFramework.Infrastructure.Persistence;
using PeltaLin.Infrastructure.Data;

namespace PeltaLin.MessageCenterModule.ViewModels.SystemMessage
{
    public class ProductArrivalMessageViewModel : SystemMessageViewModel
    {
        public ProductArrivalMessageViewModel()
             : base(MessageNoticeType.ProductTransfer)
        {
            Name = "货流通知".Localize();
            Id = "PeltaLin.MessageCenterModule.ProductArrivalMessage";
            // Registered through a WeakReference, so the list never keeps a view model alive and
            // no unregister call is needed.
            lock (InstanceSyncObject)
            {
                Instances.RemoveAll(o => !o.IsAlive);
                Instances.Add(new WeakReference(this));
            }
            if (!Icons.ContainsKey("MessageComponentIconKeys_Normal"))
            {
                Icons.Add("MessageComponentIconKeys_Normal",
                    "pack://application:,,,/PeltaLin.Resources;component/Images/MessageCenter/New/ProductArrivalRemind_Gray.png");
            }

            if (!Icons.ContainsKey("MessageComponentIconKeys_Activated"))
            {
                Icons.Add("MessageComponentIconKeys_Activated",
                    "pack://application:,,,/PeltaLin.Resources;component/Images/MessageCenter/New/ProductArrivalRemind.png");
            }
        }

        public static event Action MessageCountChanged;

        public static int GetTodoMessageCount()
        {
            var repo = new SQLiteMessageRepository();
            int total;
            repo.GetByFiltersPaged(null, null, MessageNoticeType.ProductTransfer.ToString(), null, MessageState.Todo,
                1, 1, out total);
            return total;
        }

        public static void RefreshAll()
        {
            List<ProductArrivalMessageViewModel> instances;

            // Copies the live targets inside the lock, then runs the query and the reloads outside
            // it, so constructors of new instances are not blocked during database work.
            lock (InstanceSyncObject)
            {
                Instances.RemoveAll(o => !o.IsAlive);
                instances = Instances.Select(o=>o.Target as ProductArrivalMessageViewModel).Where(o => o != null).ToList();
            }

            var count = GetTodoMessageCount();
            foreach (var instance in instances)
            {
                // One count query serves every instance. SetMessageCount also hides the tab when
                // the count is 0.
                instance.SetMessageCount(count);
                instance.LoadMessageDataAsync();
            }

            OnMessageCountChanged();
        }

        public override void RefreshMessageCount()
        {
            base.RefreshMessageCount();
            OnMessageCountChanged();
        }

        protected override void OnMessageStateChanged()
        {
            // Only the Retail industry version recounts and reloads here; other versions get just
            // the base hook.
            if (PosClientContext.IndustryVersion == IndustryVersion.Retail)
            {
                RefreshMessageCount();
                LoadMessageDataAsync();
            }
            base.OnMessageStateChanged();
        }

        private void SetMessageCount(int count)
        {
            MessageCount = count;
            IsVisible = count > 0;
        }

        private static readonly object InstanceSyncObject = new object();

        // 使用弱引用跟踪所有 ViewModel 实例
        private static readonly List<WeakReference> Instances = new List<WeakReference>();

        private static void OnMessageCountChanged()
        {
            // Copying the delegate to a local first means an unsubscribe between the check and the
            // call cannot leave it null.
            var handler = MessageCountChanged;
            if (handler != null) handler();
        }
    }
}
