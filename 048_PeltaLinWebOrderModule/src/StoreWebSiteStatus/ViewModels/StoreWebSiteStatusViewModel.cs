/*
 * Edits whether the web store is open and which of four sub-switches are on. Init reads the open
 * state from the order service and the switch codes "1" to "4" from user config, and remembers the
 * starting PEISONG value. Turning the master switch off clears all four. Confirm requires at least
 * one switch while the store is open, turns the switches into a comma-separated code string, and
 * sends the open state and the string to the services. The string is stored locally only when both
 * calls succeed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure.Data;
using PeltaLin.UIKit.Controls;
using PeltaLin.WebOrderModule.ProductOrder;
using PosTouch;
using MessageBox = PeltaLin.UIKit.Controls.MessageBox;

namespace PeltaLin.WebOrderModule.StoreWebSiteStatus.ViewModels
{
    public class StoreWebSiteStatusViewModel : Bindable
    {
        /// <summary>
        /// Set by the owning window after construction; the message boxes and the closing both
        /// depend on it.
        /// </summary>
        public WindowEx StoreWebSiteStatusWindow;


        bool isOpenStoreWeb = false;
        public bool IsOpenStoreWeb
        {
            get
            {
                return isOpenStoreWeb;
            }
            set
            {
                isOpenStoreWeb = value;
                if (!isOpenStoreWeb)
                {
                    // Switching the master off clears every sub-switch; switching it on leaves
                    // them as they are.
                    IsOpenStoreWeb_ZIQU = IsOpenStoreWeb_TANGSHI = IsOpenStoreWeb_PEISONG = IsOpenStoreWeb_KUAIDI = false;
                }
                RaiseNotifyPropertyChanged("IsOpenStoreWeb");
            }
        }

        bool isOpenStoreWeb_ZIQU = false;
        public bool IsOpenStoreWeb_ZIQU
        {
            get
            {
                return isOpenStoreWeb_ZIQU;
            }
            set
            {
                isOpenStoreWeb_ZIQU = value;
                RaiseNotifyPropertyChanged("IsOpenStoreWeb_ZIQU");
            }
        }

        bool isOpenStoreWeb_TANGSHI = false;
        public bool IsOpenStoreWeb_TANGSHI
        {
            get
            {
                return isOpenStoreWeb_TANGSHI;
            }
            set
            {
                isOpenStoreWeb_TANGSHI = value;
                RaiseNotifyPropertyChanged("IsOpenStoreWeb_TANGSHI");
            }
        }

        bool isOpenStoreWeb_PEISONG = false;
        public bool IsOpenStoreWeb_PEISONG
        {
            get
            {
                return isOpenStoreWeb_PEISONG;
            }
            set
            {
                isOpenStoreWeb_PEISONG = value;
                RaiseNotifyPropertyChanged("IsOpenStoreWeb_PEISONG");
            }
        }

        bool isOpenStoreWeb_KUAIDI = false;
        public bool IsOpenStoreWeb_KUAIDI
        {
            get
            {
                return isOpenStoreWeb_KUAIDI;
            }
            set
            {
                isOpenStoreWeb_KUAIDI = value;
                RaiseNotifyPropertyChanged("IsOpenStoreWeb_KUAIDI");
            }
        }

        /// <summary>
        /// The PEISONG value as loaded by Init; confirm compares against it to decide whether to
        /// upload an operation log.
        /// </summary>
        bool oldOpenStoreWeb_PEISONG = false;

        public StoreWebSiteStatusViewModel()
        {
            // Init runs while StoreWebSiteStatusWindow is still null, so on this path a failed
            // store query shows no message box.
            Init();
        }

        /// <summary>
        /// 初始化，获取已开启网店
        /// </summary>
        public void Init()
        {
            Storewebsite storeWeb = ObjectsContainer.GetObject<IProductOrderServices>().QueryStorewebsite();
            if (storeWeb != null)
            {
                // Any status other than 0 counts as open; a closed status also clears the
                // sub-switches through the setter.
                IsOpenStoreWeb = storeWeb.status != 0;
            }
            else
            {
                if (StoreWebSiteStatusWindow != null)
                {
                    MessageBox.Show(Window.GetWindow(StoreWebSiteStatusWindow), "获取网店状态失败！".Localize(), "系统消息".Localize());
                }
                // Returning here skips the saved codes and leaves the PEISONG snapshot false.
                return;
            }
            string statusStr = ObjectsContainer.GetObject<IUserConfigRepository>().GetValue(UserConfigKeys.WebOrderStatus);
            if (!string.IsNullOrEmpty(statusStr))
            {
                // Each code turns one switch on and unknown codes are ignored; for example, "1,3"
                // turns on PEISONG and TANGSHI. The codes are applied after the master flag, so
                // they can set switches even while the store is closed.
                string[] settings = statusStr.Split(',');
                if (settings != null && settings.Length > 0)
                {
                    foreach (string setting in settings)
                    {
                        if (setting == "1")
                        {
                            IsOpenStoreWeb_PEISONG = true;
                        }
                        else if (setting == "2")
                        {
                            IsOpenStoreWeb_ZIQU = true;
                        }
                        else if (setting == "3")
                        {
                            IsOpenStoreWeb_TANGSHI = true;
                        }
                        else if (setting == "4")
                        {
                            IsOpenStoreWeb_KUAIDI = true;
                        }
                    }
                }
            }
            oldOpenStoreWeb_PEISONG = IsOpenStoreWeb_PEISONG;
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        public IViewCommand CloseCommand
        {
            get
            {
                return new ActionCommand((object obj) =>
                {
                    if (StoreWebSiteStatusWindow != null)
                    {
                        StoreWebSiteStatusWindow.DialogResult = false;
                        StoreWebSiteStatusWindow.Close();
                    }
                });
            }
        }

        /// <summary>
        /// Returns the codes of the ticked switches, or none when the store is closed. For example,
        /// PEISONG and KUAIDI on give "1" and "4".
        /// </summary>
        IEnumerable<string> GetStatuses()
        {
            List<string> statuses = new List<string>();
            // The early return also skips the log below, so closing the store never logs a PEISONG
            // change.
            if (!IsOpenStoreWeb)
            {
                return statuses;
            }
            if (IsOpenStoreWeb_PEISONG)
            {
                statuses.Add("1");
            }
            if (IsOpenStoreWeb_ZIQU)
            {
                statuses.Add("2");
            }
            if (IsOpenStoreWeb_TANGSHI)
            {
                statuses.Add("3");
            }
            if (IsOpenStoreWeb_KUAIDI)
            {
                statuses.Add("4");
            }
            // The log is uploaded here, before SubmitAction attempts the save, so it is sent even
            // if the save then fails.
            if (IsOpenStoreWeb_PEISONG != oldOpenStoreWeb_PEISONG)
            {
                Source source = new Source() { CashierUId = Cashier.Current.UId };
                InfoLog log = new InfoLog();
                log.EventId = 1008;
                string messageTemplate = "{0}收银员(工号{1}){2}同城配送开关".Localize();
                var message = string.Format(messageTemplate, Cashier.Current.Name, Cashier.Current.JobNumber, IsOpenStoreWeb_PEISONG ? "开启".Localize() : "关闭".Localize());
                log.Message = message;
                log.CreateTime = DateTime.Now;
                log.Source = source.ToString();
                InstanceFactory.Current.GetInstance<ILogServices>().UploadOperateLogs(log);
            }
            return statuses;
        }

        /// <summary>
        /// 确认
        /// </summary>
        public IViewCommand ConfirmCommand
        {
            get
            {
                return new ActionCommand(SubmitAction);
            }
        }

        void SubmitAction(object obj)
        {
            // An open store with no sub-switch ticked is rejected before anything is sent.
            bool flag = IsOpenStoreWeb_ZIQU || IsOpenStoreWeb_TANGSHI || IsOpenStoreWeb_PEISONG || IsOpenStoreWeb_KUAIDI;
            if (IsOpenStoreWeb && !flag)
            {
                MessageBox.Show(Window.GetWindow(StoreWebSiteStatusWindow), "配送管理设置需至少开启一项".Localize(), "系统消息".Localize());
                return;
            }
            var productOrderServices = ObjectsContainer.GetObject<IProductOrderServices>();
            var userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>();
            var userConfigServices = ObjectsContainer.GetObject<IUserConfigServices>();
            string msg = "";
            string statusStr = "";
            var statuses = GetStatuses();
            // If no codes are ticked, statusStr stays empty and is saved as is.
            if (statuses != null && statuses.Count() > 0)
            {
                statusStr = string.Join(",", statuses);
            }
            // Because of the &&, the user config is saved through the service only after the
            // status call succeeds, and msg holds the message of whichever call failed. The local
            // repository copy is written only when both calls succeed.
            if (productOrderServices.SetProductOrderStatus(IsOpenStoreWeb ? 1 : 0, out msg) && userConfigServices.Save(UserConfigKeys.WebOrderStatus, statusStr, out msg))
            {
                userConfigRepository.Save(UserConfigKeys.WebOrderStatus, statusStr);
                MessageBox.Show(Window.GetWindow(StoreWebSiteStatusWindow), "保存网店状态成功！".Localize(), "系统消息".Localize());
                if (StoreWebSiteStatusWindow != null)
                {
                    StoreWebSiteStatusWindow.DialogResult = true;
                    StoreWebSiteStatusWindow.Close();
                }
            }
            else
            {
                // A generic failure text is used when no service returned a message; the window
                // stays open for another try.
                if (string.IsNullOrEmpty(msg))
                {
                    msg = "保存网店状态失败！".Localize();
                }
                MessageBox.Show(Window.GetWindow(StoreWebSiteStatusWindow), msg, "系统消息".Localize());
                return;
            }
        }
    }
}
