/*
 * Shows the kitchen printer list settings page and keeps its device rows fresh while the page is
 * visible. Init stores the group config and binds its Datas as the DataContext. A five-second
 * DispatcherTimer, started and stopped by visibility changes, asks every device item to Refresh.
 * Save pushes each item's printer settings through UpdatePrinter and then clears the user printer
 * cache so printers are reloaded per device.
 */
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.Util;
using PosTouch;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace PeltaLin.SystemModule.Settings.Config
{
    /// <summary>
    /// 厨打设置 —— 厨房打印机列表视图
    /// </summary>
    public partial class KitchenPrintListSettingView : UserControl, ISettingGroup, ISettingHandler
    {
        /// <summary>
        /// Ticks every 5 seconds, only between a visible and a hidden transition; Tick runs on the
        /// UI dispatcher, so item refreshes can touch bound properties directly.
        /// </summary>
        DispatcherTimer timer;

        /// <summary>
        /// 打印机配置分组
        /// </summary>
        private SystemSettingGroupConfig groupConfig;

        /// <summary>
        /// 构造函数
        /// </summary>
        public KitchenPrintListSettingView()
        {
            this.InitializeComponent();
            timer = new DispatcherTimer();
            timer.Tick += new EventHandler(Timer_Tick);
            timer.Interval = TimeSpan.FromSeconds(5);
            this.IsVisibleChanged += KitchenPrintListSettingView_IsVisibleChanged;
        }
        /// <summary>
        /// Visible starts the timer and returns early; any other change stops it, so no refresh
        /// runs while the page is hidden.
        /// </summary>
        private void KitchenPrintListSettingView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.IsVisible)
            {
                timer.Start();
                return;
            }
            timer.Stop();
        }
        /// <summary>
        /// Reads GroupConfig on each tick, so Init must have run before the view first becomes
        /// visible; if Datas is another type or the list is null, the tick does nothing.
        /// </summary>
        void Timer_Tick(object sender, EventArgs e)
        {
            var vm = GroupConfig.Datas as KitchenPrintListSettingViewModel;
            if (vm!=null)
            {
                if (vm.KitchenPrintDeviceItemViewModels != null)
                {
                    foreach (var item in vm.KitchenPrintDeviceItemViewModels)
                    {
                        item.Refresh();
                    }
                }
            }
            
        }
        #region ISettingHandler
        /// <summary>
        /// 获取打印机配置分组
        /// </summary>
        public SystemSettingGroupConfig GroupConfig
        {
            get
            {
                return this.groupConfig;
            }
        }

        /// <summary>
        /// 配置是否已经改变
        /// </summary>
        public bool IsValueChanged
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// 获取产品的父窗口句柄
        /// </summary>
        public nint OwnerWindowHandle
        {
            get
            {
                // Falls back to IntPtr.Zero when the control is not hosted in a window.
                return (WindowUtility.GetWindowHandle(this) ?? IntPtr.Zero);
            }
        }

        /// <summary>
        /// 初始化配置视图
        /// </summary>
        public void Init(SystemSettingGroupConfig groupConfig)
        {
            // The same Datas object is both the binding source and what Timer_Tick and Save cast
            // to KitchenPrintListSettingViewModel.
            this.groupConfig = groupConfig;
            this.DataContext = groupConfig.Datas;
        }

        /// <summary>
        /// 保存打印机的配置
        /// </summary>
        public bool Save(out string msg)
        {
            msg = string.Empty;

            if (GroupConfig.Datas is KitchenPrintListSettingViewModel)
            {
                var vm = GroupConfig.Datas as KitchenPrintListSettingViewModel;
                if (vm != null)
                {
                    ObservableCollection<KitchenPrintDeviceItemViewModel> KitchenPrintDeviceItemViewModels = vm.KitchenPrintDeviceItemViewModels;
                    if (KitchenPrintDeviceItemViewModels != null)
                    {
                        // Every device item writes its own printer settings before the cache is
                        // cleared below, so the cleared cache is rebuilt from the updated values.
                        KitchenPrintDeviceItemViewModels.ForEach(o => o.UpdatePrinter());
                    }
                }

                //按照设备刷新配置
                ProductPrinterManager.ClearUserPrinterCache(true);
            }



            // Always reports success with an empty message; failures inside UpdatePrinter are not
            // turned into a false result here.
            return true;
        }
        #endregion
    }
}
