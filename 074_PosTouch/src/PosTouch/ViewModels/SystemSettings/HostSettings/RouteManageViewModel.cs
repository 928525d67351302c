/*
 * Drives a window that lists host server routes and lets the user switch to one of them.
 * RouteManageViewModel wraps each ServerRoute in a ServerRouteItemViewModel that keeps a
 * back-reference to it, and Refresh fetches the routes again through BaseClientAction and replaces
 * the whole collection. Each item copies its route's fields once, so changes appear only after a
 * refresh rebuilds the items. RouteManageWindow must be assigned before any command runs, because
 * closing and every message box use it. Switching runs SetRoute under a waiting lock, then
 * refreshes the list on success, or on a failure that carries no message.
 */
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.UIKit.Controls;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using MessageBox = PeltaLin.UIKit.Controls.MessageBox;
using MessageBoxResult = PeltaLin.UIKit.Controls.MessageBoxResult;

namespace PosTouch.ViewModels.SystemSettings.HostSettings
{
    public class RouteManageViewModel : Bindable
    {
        public WindowEx RouteManageWindow;
        public RouteManageViewModel(IEnumerable<ServerRoute> serverRoutes)
        {
            // The sequence is enumerated once here, and a null sequence makes Select throw.
            this.ServerRoutes = new ObservableCollection<ServerRouteItemViewModel>(serverRoutes.Select(T =>
            {
                return new ServerRouteItemViewModel(T, this);
            }));
        }
        ObservableCollection<ServerRouteItemViewModel> serverRoutes;
        public ObservableCollection<ServerRouteItemViewModel> ServerRoutes
        {
            get { return serverRoutes; }
            set
            {
                serverRoutes = value;
                // Refresh assigns a new collection instead of editing this one, so this
                // notification is what makes bindings show the new list.
                RaiseNotifyPropertyChanged(nameof(ServerRoutes));
            }
        }

        public ActionCommand CloseCommand
        {
            get
            {
                // A new command object is created each time the property is read.
                return new ActionCommand(obj =>
                {
                    RouteManageWindow.DialogResult = false;
                    RouteManageWindow.Close();
                });
            }
        }

        /// <summary>
        /// 刷新主机连接列表
        /// </summary>
        public void Refresh()
        {
            IEnumerable<ServerRoute> copyRoutes;
            string msg = "";
            // On failure the current items are left untouched, and an empty message is replaced by
            // a generic one.
            if (!BaseClientAction.GetRoutes(out copyRoutes, out msg))
            {
                if (string.IsNullOrEmpty(msg))
                    msg = "刷新列表失败！".Localize();
                MessageBox.Show(Window.GetWindow(RouteManageWindow), msg, "系统消息".Localize(), PeltaLin.UIKit.Controls.MessageBoxButton.OK);
                return;
            }
            // Items are rebuilt from the fresh copy, and each gets a reference back to this
            // view-model.
            this.ServerRoutes = new ObservableCollection<ServerRouteItemViewModel>(copyRoutes.Select(T =>
            {
                return new ServerRouteItemViewModel(T, this);
            }));
        }
    }

    public class ServerRouteItemViewModel : Bindable
    {
        public ServerRouteItemViewModel(ServerRoute serverRoute, RouteManageViewModel routeManageViewModel)
        {
            this.ParentViewModel = routeManageViewModel;
            // A null route leaves every field at its default and CurrentServerRoute null.
            if (serverRoute != null)
            {
                this.CurrentServerRoute = serverRoute;
                this.DeviceName = serverRoute.DeviceName;
                this.Address = serverRoute.Address;
                this.IsOnline = serverRoute.IsOnline;
                this.IsConnected = serverRoute.IsConnected;
                this.Selected = serverRoute.Selected;
            }
        }

        public RouteManageViewModel ParentViewModel { get; set; }
        /// <summary>
        /// The original route object is what gets passed to SetRoute when switching.
        /// </summary>
        private ServerRoute CurrentServerRoute { get; set; }

        public string DeviceName { get; set; }
        public string Address { get; set; }
        public bool IsOnline { get; set; }
        public bool IsConnected { get; set; }
        public bool Selected { get; set; }

        /// <summary>
        /// This is computed from Selected on each read. Selected raises no notification, so the
        /// text reflects the value at binding time.
        /// </summary>
        public string SelectedInfo
        {
            get { return Selected ? "已选中".Localize() : "未选中".Localize(); }
        }
        public string ConnectedInfo
        {
            get { return IsConnected ? "已连接".Localize() : "未连接".Localize(); }
        }

        public ActionCommand SetRouteCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // Choosing the route that is already selected only shows a notice.
                    if (Selected)
                    {
                        MessageBox.Show(Window.GetWindow(ParentViewModel.RouteManageWindow), "已选中该主机连接！".Localize(), "系统消息".Localize(), PeltaLin.UIKit.Controls.MessageBoxButton.OK);
                        return;
                    }
                    var result = MessageBox.OKCancelShow(Window.GetWindow(ParentViewModel.RouteManageWindow), "确定要切换到该主机连接？".Localize(), "系统消息".Localize());
                    if (result == MessageBoxResult.Cancel)
                        return;
                    string msg = "";
                    // The branch follows the bool that LockForWPF returns. msg is filled by
                    // SetRoute inside the delegate, so it is read only after that call has run.
                    if (WaitingWorkerThread.LockForWPF("正在切换主机连接，请稍等。。。".Localize(),
                        () =>
                        {
                            return BaseClientAction.SetRoute(CurrentServerRoute, out msg);
                        }, 5))
                    {
                        ParentViewModel.Refresh();
                        MessageBox.Show(Window.GetWindow(ParentViewModel.RouteManageWindow), "主机连接切换成功".Localize(), "系统消息".Localize(), PeltaLin.UIKit.Controls.MessageBoxButton.OK);
                    }
                    else
                    {
                        // A false result with no message is treated as a switch that is still
                        // connecting: the list is refreshed and a pending notice is shown.
                        if (string.IsNullOrEmpty(msg))
                        {
                            ParentViewModel.Refresh();
                            MessageBox.Show(Window.GetWindow(ParentViewModel.RouteManageWindow), "主机连接切换完成，正在连接。。。".Localize(), "系统消息".Localize(), PeltaLin.UIKit.Controls.MessageBoxButton.OK);
                        }
                        else
                        {
                            // The failure text is concatenated before Localize is called, so the
                            // combined string is what gets localized.
                            MessageBox.Show(Window.GetWindow(ParentViewModel.RouteManageWindow), ("主机连接切换失败，" + msg).Localize(), "系统消息".Localize(), PeltaLin.UIKit.Controls.MessageBoxButton.OK);
                        }
                    }
                });
            }
        }
    }
}
