/*
 * Supplies the store name, a cashier label and a mode number to a header showing store, cashier
 * and date. The mode is read from the OutUseBackMode setting when the view model is constructed.
 * Store and Cashier are recomputed from SecurityContext on each get and raise no change
 * notifications.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using System;
using System.Linq;

namespace PeltaLin.SystemModule.SystemInfo.ViewModels
{
    /// <summary>
    /// 门店 - 收银员 - 日期
    /// </summary>
    public class Store_Cashier_DateViewModel : Bindable
    {
        private int mode;

        public Store_Cashier_DateViewModel()
        {
            InitMode();
        }

        public void InitMode()
        {
            var setting = InstanceFactory.Current.GetInstance<ISystemSettingRepository>();
            var modeStr = setting.GetValue(SystemSettingKey.OutUseBackMode, "0");
            // A missing or non-numeric value leaves mode at 0. The field is written directly, so
            // calling InitMode again does not notify bindings.
            int.TryParse(modeStr, out mode);
        }

        public int Mode
        {
            get { return mode; }
            set
            {
                mode = value;
                base.RaiseNotifyPropertyChanged("Mode");
            }
        }

        /// <summary>
        /// 门店名
        /// </summary>
        public string Store
        {
            get { return SecurityContext.Account.Company; }
        }

        /// <summary>
        /// 收银员
        /// </summary>
        public string Cashier
        {
            get
            {
                var cashier = SecurityContext.Cashier;

                // Example: name empty or "12" with job number "12" gives the job-number label;
                // "Front12" is returned unchanged; "Front" gives "Front 12".
                if (string.IsNullOrEmpty(cashier.Name) || cashier.Name == cashier.JobNumber)
                    return LocalizeExtensions.Localize("工号 ", "PeltaLin.SystemModule") + cashier.JobNumber;
                else if (cashier.Name.Contains(cashier.JobNumber))
                    return cashier.Name;
                else
                    return string.Format("{0} {1}", cashier.Name, cashier.JobNumber);
            }
        }
    }
}
