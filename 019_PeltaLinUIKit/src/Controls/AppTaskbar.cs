/*
 * Puts a custom icon in the system tray for a PeltalinApplication, driven by the application's
 * Startup and Exit events. On Startup, if ShowInTaskbar is true, OnStartup enables visual styles
 * and StartTrayApp builds a NotifyIcon with the entry assembly's icon, the application title as
 * its tooltip and whatever context menu MenuItem has built so far, then runs a WinForms message
 * loop on a background STA thread. Menu items must be added before startup to be attached, while
 * AddEventHandler needs the icon and so must run after it. ShowMessage does nothing until the icon
 * exists, and Exit disposes it.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using WinContextMenu = System.Windows.Forms.ContextMenu;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// 在任务栏通知系统托盘区显示自定义图标
    /// </summary>
    public class AppTaskbar
    {
        /// <summary>
        /// Wpf应用
        /// </summary>
        PeltalinApplication application;

        /// <summary>
        /// ShowInTaskbar is read when Startup fires, not here, so it can still be changed between
        /// construction and startup.
        /// </summary>
        public AppTaskbar(PeltalinApplication application)
        {
            this.application = application;
            application.Startup += (sender, e) =>
            {
                if (application.ShowInTaskbar)
                    OnStartup();
            };
            application.Exit+=(sender,e)=>
            {
                OnExit();
            };
        }
        /// <summary>
        /// 获取应用图标
        /// </summary>
        /// <returns></returns>
        public System.Drawing.Icon GetDefaultAppIcon()
        {
            // The entry assembly's file path is used, so the tray shows the icon associated with
            // the running executable.
            string t = System.Reflection.Assembly.GetEntryAssembly().Location;
            System.Drawing.Icon icon = System.Drawing.Icon.ExtractAssociatedIcon(t);
            return icon;
        }

        NotifyIcon _notifyIcon = null;

        private WinContextMenu _contextMenu;
        /// <summary>
        /// 启动系统托盘
        /// </summary>
        private void StartTrayApp()
        {
            _notifyIcon = new System.Windows.Forms.NotifyIcon();
            _notifyIcon.Icon = GetDefaultAppIcon();
            _notifyIcon.Text = application.Title;
            // The menu is taken by reference: items added before this point, or added later to a
            // menu that already existed here, appear, but a menu first created after this point is
            // never attached.
            _notifyIcon.ContextMenu = _contextMenu;
            _notifyIcon.Visible = true;
            System.Threading.Thread t = new Thread(() =>
            {
                // Application.Run with no form runs a WinForms message loop on this thread; as a
                // background thread it does not keep the process alive once the WPF application
                // exits.
                System.Windows.Forms.Application.Run();
            });
            t.SetApartmentState(ApartmentState.STA);//这里只能为单线程单元
            t.IsBackground = true;//这里比控制台特殊，
            t.Start();//线程开始执行
        }
        /// <summary>
        /// 添加托盘菜单
        /// </summary>
        /// <param name="itemCaption"></param>
        /// <param name="handler"></param>
        public void MenuItem(string itemCaption, EventHandler handler)
        {
            if (_contextMenu == null)
            {
                _contextMenu = new WinContextMenu();
            }
            System.Windows.Forms.MenuItem exitItem = new System.Windows.Forms.MenuItem();
            exitItem.Text = itemCaption;
            exitItem.Click += handler;
            _contextMenu.MenuItems.Add(exitItem);
        }
        /// <summary>
        /// 添加系统托盘图标事件
        /// </summary>
        public void AddEventHandler(NotifyIconEventEnum eventEnum, EventHandler handler)
        {
            switch (eventEnum)
            {
                case PeltaLin.UIKit.Controls.NotifyIconEventEnum.DoubleClick:
                    // _notifyIcon is only created in StartTrayApp, so this must be called after
                    // startup; enum values other than DoubleClick are ignored.
                    _notifyIcon.DoubleClick += handler;
                    break;
            }
        }
        /// <summary>
        /// 显示一个系统托盘消息
        /// </summary>
        /// <param name="msg"></param>
        public void ShowMessage(string msg)
        {
            if (_notifyIcon != null)
            {
                // Visible is set again so the balloon can still show if the icon was hidden in the
                // meantime.
                _notifyIcon.Visible = true;
                _notifyIcon.ShowBalloonTip(3000, application.Title, msg, System.Windows.Forms.ToolTipIcon.None);//提示显示几秒，标题，内容，图标
            }
        }
        /// <summary>
        /// 应用启动
        /// </summary>
        public void OnStartup()
        {
            System.Windows.Forms.Application.EnableVisualStyles();
            StartTrayApp();//启动系统托盘
        }

        public void OnExit()
        {
            // Disposing the NotifyIcon removes it from the tray; nothing is done if startup never
            // created it.
            if (_notifyIcon != null) _notifyIcon.Dispose();
        }
    }
}
