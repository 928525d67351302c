/*
 * Wraps a ServiceReminderMessage for binding. The constructor copies the name, action type and
 * notify flag, and turns the card text into lines. The web page description for the message's URL
 * is built on first access to WebPageInfo and cached after that.
 */
using PeltaLin.Core;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Controls;
using System;
using System.Windows;

namespace PeltaLin.MessageCenterModule.ViewModels
{
    public class ServiceReminderItemViewModel : Bindable
    {
        private string _name;
        private string _actionType;
        private string _messageCardInfo;
        private UIKit.Controls.WebPageInfo _webPageInfo;
        private bool _needRemind = false;
        public ServiceReminderItemViewModel(ServiceReminderMessage serviceReminderMessage)
        {
            // A null message is rejected at once, because every property below and WebPageInfo
            // read from it.
            if (serviceReminderMessage == null)
            {
                throw new ArgumentNullException(nameof(serviceReminderMessage));
            }

            ServiceReminderMessage = serviceReminderMessage;

            Name = serviceReminderMessage.name;
            ActionType = serviceReminderMessage.ActionType;
            NeedRemind = serviceReminderMessage.notify;
            // Full-width and ASCII semicolons both become line breaks: "A；B;C" becomes "A\nB\nC".
            // Null card text stays null through the null-conditional calls.
            MessageCardInfo = serviceReminderMessage.messageCardInfoLines?.Replace("；", "\n")?.Replace(";","\n");
        }

        /// <summary>
        /// 消息名字
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                RaiseNotifyPropertyChanged("Name");
            }
        }

        /// <summary>
        /// 消息需要提醒
        /// </summary>
        public bool NeedRemind
        {
            get { return _needRemind; }
            set
            {
                _needRemind = value;
                RaiseNotifyPropertyChanged("NeedRemind");
            }
        }
        /// <summary>
        /// 任务类型
        /// </summary>
        public string ActionType
        {
            get { return _actionType; }
            set
            {
                _actionType = value;
                RaiseNotifyPropertyChanged("ActionType");
            }
        }

        /// <summary>
        /// 消息摘要列表
        /// </summary>
        public string MessageCardInfo
        {
            get { return _messageCardInfo; }
            set
            {
                _messageCardInfo = value;
                RaiseNotifyPropertyChanged("MessageCardInfo");
            }
        }

        /// <summary>
        /// 页面消息详情
        /// </summary>
        public UIKit.Controls.WebPageInfo WebPageInfo
        {
            get
            {
                // Built once and cached, so later changes to the message do not reach an already
                // created WebPageInfo.
                if (_webPageInfo == null)
                {
                    _webPageInfo = CreateWebPageInfo(ServiceReminderMessage);
                }
                return _webPageInfo;
            }
        }
        /// <summary>
        /// The message given to the constructor; it can be set only there.
        /// </summary>
        protected ServiceReminderMessage ServiceReminderMessage{ get; private set; }
        /// <summary>
        /// Virtual so derived items can build a different page description. The content width comes
        /// from windowWidth and the height from windowLength.
        /// </summary>
        protected virtual UIKit.Controls.WebPageInfo CreateWebPageInfo(ServiceReminderMessage serviceReminderMessage)
        {
            UIKit.Controls.BrowserWindowSettings browserWindowSettings = new UIKit.Controls.BrowserWindowSettings()
            {
                ContentWidth = serviceReminderMessage.windowWidth,
                ContentHeight = serviceReminderMessage.windowLength
            };
            return new UIKit.Controls.WebPageInfo(serviceReminderMessage.url, browserWindowSettings);
        }
    }
}
