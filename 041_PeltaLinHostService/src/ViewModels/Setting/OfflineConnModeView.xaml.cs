/*
 * Lets the user pick an offline connection mode from two fixed options. The constructor reads the
 * account's stored mode through ConnModeTool. ConfirmCommand writes the choice back, updates
 * whether the host settings entry is shown and closes the window.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Controls;
using System;
using System.Collections.Generic;


namespace PeltaLin.HostService.ViewModels.Setting
{
    public class OfflineConnModeViewModel : Bindable
    {
        /// <summary>
        /// Set by whoever shows the window so that ConfirmCommand can close it; when it is null,
        /// confirming saves without closing.
        /// </summary>
        public WindowEx OfflineConnModeWindow;

        public OfflineConnModeViewModel()
        {
            InitData();
        }
        private void InitData()
        {
            // Keys 2 and 3 are the values stored through ConnModeTool; each text is the label
            // shown for that value.
            ConnModeDic = new Dictionary<int, string>();
            ConnModeDic.Add(2, "云主机 + 本地代理线路");
            ConnModeDic.Add(3, "本地主机 + 云主机代理线路");

            ConnModeTool connModeTool = ObjectsContainer.GetObject<ConnModeTool>();
            string strConnMode = connModeTool.GetHostConnMode(SecurityContext.Account.UserIdInt, true);
            int iConnMode = 0;
            // A stored value that is not an integer loads as 0, which matches neither key in
            // ConnModeDic.
            if (Int32.TryParse(strConnMode, out iConnMode))
                ConnMode = iConnMode;
            else
                ConnMode = 0;
        }
        public Dictionary<int, string> ConnModeDic
        {
            get
            { return connModeDic; }
            set
            {
                connModeDic = value;
                RaiseNotifyPropertyChanged("ConnModeDic");
            }
        }
        private Dictionary<int, string> connModeDic;

        public int ConnMode
        {
            get
            { return connMode; }
            set
            {
                connMode = value;
                RaiseNotifyPropertyChanged("ConnMode");
            }
        }
        private int connMode;

        public IViewCommand ConfirmCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // Returns without saving when there is no account or the user id is empty.
                    if (SecurityContext.Account == null || string.IsNullOrEmpty(SecurityContext.Account.UserId))
                        return;
                    var connModeTool = ObjectsContainer.GetObject<ConnModeTool>();
                    connModeTool.UpdateConnMode(SecurityContext.Account.UserIdInt, ConnMode.ToString());
                    // The change entry in host settings is shown only when the saved mode is 2 or
                    // 3; for example, a mode left at 0 hides it.
                    MainWindowViewModel.Current.HostSettingsViewModel.IsDisplayChangeOfflineConnModeEntry = ConnMode == 2 || ConnMode == 3;
                    OfflineConnModeWindow?.Close();

                });
            }
        }
    }
}
