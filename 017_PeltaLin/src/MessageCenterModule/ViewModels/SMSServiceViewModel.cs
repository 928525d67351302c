/*
 * Service-reminder item for the SMS service. It requires the message name to contain the localized
 * SMS-service label, keeps the remaining quantity for display, and opens its web page in a browser
 * window sized from the message.
 */
using System;
using System.Linq;

using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.MessageCenterModule.ViewModels
{
    class SMSServiceViewModel : ServiceReminderItemViewModel
    {
        #region 成员变量
        private string _remainingSMSQuantity;
        #endregion

        #region 构造
        public SMSServiceViewModel(ServiceReminderMessage serviceReminderMessage):base(serviceReminderMessage)
        {
            if (serviceReminderMessage == null) throw new ArgumentNullException("serviceReminderMessage");

            // A null name makes the ?. expression null, which also fails the != true test. So a
            // missing name and a non-SMS name both throw NotSupportedException.
            if (serviceReminderMessage.name?.Contains("短信服务".Localize("PeltaLin.MessageCenterModule")) != true) throw new NotSupportedException();
            this.RemainingSMSQuantity = serviceReminderMessage.rest;
        }
        #endregion

        #region 属性
        public string RemainingSMSQuantity
        {
            get
            {
                return _remainingSMSQuantity;
            }
            // The setter is private, so the quantity is fixed from the message at construction and
            // raises one change notification then.
            private set
            {
                _remainingSMSQuantity = value;
                this.RaiseNotifyPropertyChanged("RemainingSMSQuantity");
            }
        }
        protected override UIKit.Controls.WebPageInfo CreateWebPageInfo(ServiceReminderMessage serviceReminderMessage)
        {
            // windowLength is passed as the content height.
            return new SMSWebPageInfo(serviceReminderMessage.url, serviceReminderMessage.windowWidth, serviceReminderMessage.windowLength);
        }
        #endregion
    }
}
