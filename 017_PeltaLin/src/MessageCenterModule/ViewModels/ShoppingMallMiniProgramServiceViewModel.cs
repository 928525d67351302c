/*
 * Service-reminder item for the mini-program mall service. It accepts only messages whose name
 * contains the localized mini-program label and exposes the expiry time and lifespan text, raising
 * a change notification when either is set.
 */
using System;
using System.Linq;

using PeltaLin.Domain.Objects;

namespace PeltaLin.MessageCenterModule.ViewModels
{
    class ShoppingMallMiniProgramServiceViewModel : ServiceReminderItemViewModel
    {
        #region 成员变量
        private DateTime? _expirationTime;
        private string _lifespan;
        #endregion

        #region 构造

        public ShoppingMallMiniProgramServiceViewModel(ServiceReminderMessage serviceReminderMessage):base(serviceReminderMessage)
        {
            if (serviceReminderMessage == null) throw new ArgumentNullException("serviceReminderMessage");

            // A null name, or a name without the label, throws NotSupportedException. The factory
            // in ServiceReminderViewModel constructs this type only after the same name check.
            if (serviceReminderMessage.name?.Contains("小程序".Localize("PeltaLin.MessageCenterModule")) != true) throw new NotSupportedException();
            this.ExpirationTime = serviceReminderMessage.expire;  
            this.Lifespan = serviceReminderMessage.lifespan;

        }
        #endregion

        #region 属性

        public DateTime? ExpirationTime
        {
            get
            {
                return _expirationTime;
            }
            // Unlike the SMS item's quantity, these setters are public, and they raise a
            // notification even when the value has not changed.
            set
            {
                _expirationTime = value;
                this.RaiseNotifyPropertyChanged("ExpirationTime");
            }
        }

        public string Lifespan
        {
            get
            {
                return _lifespan;
            }
            set
            {
                _lifespan = value;
                this.RaiseNotifyPropertyChanged("Lifespan");
            }
        }

        #endregion;

    }
}
