/*
 * Message-center component that lists service reminders. The constructor sets the name, Id, icons
 * and a read-only view over the private item list, then starts an asynchronous load;
 * RefreshMessageCount reloads through LoadMessageData. LoadMessageDataCore fetches messages from
 * IServiceReminderService, keeps those flagged for the message center, and rebuilds the items
 * inside PeltalinApplication.Invoke. It uses a factory that picks an SMS, mini-program or plain
 * item by message name and may drop mini-program items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

using PeltaLin.UIKit;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain;
using PeltaLin.UIKit.Controls;

using System.Windows;

namespace PeltaLin.MessageCenterModule.ViewModels
{
    public class ServiceReminderViewModel : ComponentViewModel
    {
        #region 成员变量
        /// <summary>
        /// Only this class changes the list. Bindings see it through ServiceReminderItems, which
        /// reflects each change.
        /// </summary>
        private ObservableCollection<ServiceReminderItemViewModel> _serviceReminderItems = new ObservableCollection<ServiceReminderItemViewModel>();
        IServiceReminderService _serviceReminderService = ObjectsContainer.GetObject<IServiceReminderService>();
        #endregion

        #region 属性
        public ReadOnlyObservableCollection<ServiceReminderItemViewModel> ServiceReminderItems { get; private set; }
        #endregion

        #region 构造
        public ServiceReminderViewModel()
        {
            
            this.Name = "服务提醒".Localize("PeltaLin.MessageCenterModule");
            this.Id = " PeltaLin.Domain.Services.Implementations.ServiceReminder";
            if (!this.Icons.ContainsKey("MessageComponentIconKeys_Normal"))
            {
                this.Icons.Add("MessageComponentIconKeys_Normal", "pack://application:,,,/PeltaLin.Resources;component/Images/MessageCenter/New/ServiceExpiration_Gray.png");
            }

            if (!this.Icons.ContainsKey("MessageComponentIconKeys_Activated"))
            {
                this.Icons.Add("MessageComponentIconKeys_Activated", "pack://application:,,,/PeltaLin.Resources;component/Images/MessageCenter/New/ServiceExpiration.png");
            }
            // The read-only wrapper tracks the same collection instance, so later Clear and Add
            // calls show through it. It is created before the first load starts.
            this.ServiceReminderItems = new ReadOnlyObservableCollection<ServiceReminderItemViewModel>(_serviceReminderItems);

            LoadMessageDataAsync();
        }
        #endregion

        #region Public方法
        public override void RefreshMessageCount()
        {
            LoadMessageData();
        }
        #endregion

        #region 重写
        /// <summary>
        /// Fetching and filtering run before the dispatch, and only the collection and count
        /// changes are marshalled through PeltalinApplication.Invoke.
        /// </summary>
        protected override void LoadMessageDataCore()
        {
            List<ServiceReminderMessage> messageList = null;

            // A null result from the service becomes an empty list. The filter and the UI update
            // then run with zero items, and MessageCount becomes 0.
            messageList = _serviceReminderService.GetMessageList() ?? new List<ServiceReminderMessage>();
            // Only messages with showMessageCenter set are kept. For example, 3 fetched messages
            // with 1 flagged leave 1.
            messageList = messageList.Where(o => o.showMessageCenter).ToList();
            PeltalinApplication.Invoke(() =>
                {
                    if (messageList != null)
                    {
                        // The list is cleared and refilled in one dispatched block, so the count
                        // set afterwards matches the items actually added.
                        _serviceReminderItems.Clear();
                        foreach (var o in messageList)
                        {
                            var item = CreateServiceReminderItemViewModelBy(o);
                            if (item != null)
                            {
                                _serviceReminderItems.Add(item);
                            }
                        }
                        // The count is of created items, not of fetched messages. Mini-program
                        // messages that the factory rejects with null are left out.
                        this.MessageCount = _serviceReminderItems.Count();
                    }
                    else
                    {
                        this.MessageCount = 0;
                        _serviceReminderItems.Clear();
                        this.IsVisible = null;
                    }
                });
        }
        #endregion

        #region 工厂方法
        /// <summary>
        /// Picks the item type by a substring of the message name. SMS is tested first, so a name
        /// containing both labels becomes an SMS item.
        /// </summary>
        internal static ServiceReminderItemViewModel CreateServiceReminderItemViewModelBy(ServiceReminderMessage serviceReminderMessage)
        {
            if (serviceReminderMessage == null) throw new ArgumentNullException("serviceReminderMessage");

            // A null name is treated as empty and yields a plain ServiceReminderItemViewModel.
            string serviceReminderMessageName = serviceReminderMessage.name ?? string.Empty;
            if (serviceReminderMessageName.Contains("短信服务".Localize("PeltaLin.MessageCenterModule")))
            {
                return new SMSServiceViewModel(serviceReminderMessage);
            }
            else if (serviceReminderMessageName.Contains("小程序".Localize("PeltaLin.MessageCenterModule")))
            {
                IBelongerInfoServices belongerInfoServices = ObjectsContainer.GetObject<IBelongerInfoServices>();
                BelongerInfo belongerInfo = belongerInfoServices.GetBelongerInfo();
                // This factory never returns a mini-program item for an agent user.
                if (belongerInfo != null && belongerInfo.isAgentUser)
                {
                    return null;
                }
                IUserConfigRepository userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>();
                string enableMobileOrderMallName = userConfigRepository.GetValue(UserConfigKeys.EnableMobileOrderMallName);
                IOwnerRepository ownerRepository = ObjectsContainer.GetObject<IOwnerRepository>();
                Owner owner = ownerRepository.Get(refrshCache: true);
                // The item is dropped when the mall setting is "0", or when the setting is unset
                // and the owner is a chain store. For example, an unset setting with a single
                // store, or "1" with a chain store, both show the item.
                if ((string.IsNullOrEmpty(enableMobileOrderMallName) && owner.IsChainStore) || enableMobileOrderMallName == "0")
                {
                    return null;
                }
                return new ShoppingMallMiniProgramServiceViewModel(serviceReminderMessage);
            }
            else
            {
                return new ServiceReminderItemViewModel(serviceReminderMessage);
            }
        }
        #endregion
    }

}
