/*
 * Builds the customer display section of a system settings group and keeps the display in step
 * with setting changes. The section holds an enable switch, choices for device type, serial port
 * and baud rate, and a row of test buttons. A load callback on the group hides every dependent
 * item while the switch is off. Each test button first saves the whole group and then drives
 * CDBase.Current. A background subscription to the setting-changed event closes the current
 * display when the named page changes.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.Controls.Setting;
using PosTouch.CustomerDisplay;
using PeltaLin.Domain.Objects;

namespace PeltaLin.SystemModule.Settings.Config
{
    public class CusDisplayGroupViewModel
    {
        /// <summary>
        /// Stores the group, fills it with items, then subscribes to setting changes; the
        /// subscription handler runs on a background thread.
        /// </summary>
        public CusDisplayGroupViewModel(SystemSettingGroupViewModel groupViewModel)
        {
            // The field must be set here because test button clicks later save through it, long
            // after the constructor returns.
            this.groupViewModel = groupViewModel;
            LoadSettingItems(groupViewModel);
            new SystenSettingChangedEvent().AddEventHandler(CusDisplayDeviceChange, ThreadOption.BackgroundThread, false, null);
        }
        private SystemSettingGroupViewModel groupViewModel;
        /// <summary>
        /// 加载条目
        /// </summary>
        /// <param name="groupViewModel"></param>
        private void LoadSettingItems(SystemSettingGroupViewModel groupViewModel)
        {
            // The switch result is kept as its value so the visibility callback below can read it
            // each time the group loads.
            var isCusDisplay = groupViewModel.AddSettingItem(LocalizeExtensions.Localize("启用客显", "PeltaLin.SystemModule"), "启用客显")
                .Switch(null).DefaultResultBoolToIntHandler(SystemSettingKey.IsCusDisplay, true, "1");
            isCusDisplay.ToLoad(groupViewModel);
            // The device type list is fixed at three entries, and the stored value falls back to
            // LED.
            var name = groupViewModel.AddSettingItem(LocalizeExtensions.Localize("客显设备", "PeltaLin.SystemModule"), "客显设备").ComboBox(() =>
            {
                var datalist = new List<SettingComboBoxItemViewModel<string>.ComboBoxItem>();
                datalist.Add(new SettingComboBoxItemViewModel<string>.ComboBoxItem
                {
                    DisplayText = "LED",
                    Value = "LED"
                });
                datalist.Add(new SettingComboBoxItemViewModel<string>.ComboBoxItem
                {
                    DisplayText = "VFD",
                    Value = "VFD"
                });
                datalist.Add(new SettingComboBoxItemViewModel<string>.ComboBoxItem
                {
                    DisplayText = "DPD",
                    Value = "DPD"
                });

                return datalist;
            }).DefaultResultStringHandler(SystemSettingKey.CusDisplayType, "LED");

            var port = groupViewModel.AddSettingItem(LocalizeExtensions.Localize("客显端口", "PeltaLin.SystemModule"), "客显端口").ComboBox(() =>
            {
                var datalist = new List<SettingComboBoxItemViewModel<string>.ComboBoxItem>();
                // Ports are read each time the list is built, so a port added later appears on the
                // next build; a null result leaves the list empty.
                var ports = SerialPort.GetPortNames();
                if (ports != null)
                {
                    foreach (string _t in ports)
                    {
                        datalist.Add(new SettingComboBoxItemViewModel<string>.ComboBoxItem { DisplayText = _t, Value = _t });
                    }
                }
                return datalist;
            }).DefaultResultStringHandler(SystemSettingKey.CusDisplaySerialPort, "");

            // The baud list comes from GetBaudRates, and the default 2400 is one of its entries.
            var boudrate = groupViewModel.AddSettingItem(LocalizeExtensions.Localize("波特率", "PeltaLin.SystemModule"), "波特率").ComboBox<string>(this.GetBaudRates).DefaultResultStringHandler(SystemSettingKey.CusDisplayBaudRate, "2400");

            groupViewModel.AddSettingItem(LocalizeExtensions.Localize("测试客显", "PeltaLin.SystemModule"), "测试客显").LoadChildren(item =>
            {
                AddTestButton(item, LocalizeExtensions.Localize("清除", "PeltaLin.SystemModule"), display => display.Clear());
                AddTestButton(item, LocalizeExtensions.Localize("单价8.88", "PeltaLin.SystemModule"), display => display.Price("8.88", CustomerDisplayPriority.FEP));
                AddTestButton(item, LocalizeExtensions.Localize("总价66.66", "PeltaLin.SystemModule"), display => display.TotalAmount("66.66", CustomerDisplayPriority.FEP));
                AddTestButton(item, LocalizeExtensions.Localize("找零9.99", "PeltaLin.SystemModule"), display => display.Change("9.99", CustomerDisplayPriority.FEP));
            });

            // 设置显示条件
            groupViewModel.SetGroupLoadCallback(o =>
            {
                // Items not named in the switch stay visible, including the enable switch itself.
                bool visibility = true;
                switch (o.ItemName)
                {
                    case "客显设备":
                        visibility = isCusDisplay.Value; break;
                    case "客显端口":
                        visibility = isCusDisplay.Value; break;
                    case "波特率":
                        visibility = isCusDisplay.Value; break;
                    case "测试客显":
                        visibility = isCusDisplay.Value; break;
                }
                // Runs for each item on group load, so the four dependent items show only while
                // the switch reads true.
                o.IsVisibility = visibility;
            });
        }
        /// <summary>
        /// 按钮点击
        /// </summary>
        /// <param name="settingItemViewModel"></param>
        private bool ItemButtonClick(SystemSettingItemViewModel settingItemViewModel)
        {
            string message;
            // A test goes ahead only when the whole group saves successfully; the save message is
            // not used here.
            if (!groupViewModel.Save(out message))
                return false;

            return true;
        }
        private void AddTestButton(SystemSettingItemViewModel parent, string caption, Action<CDBase> action)
        {
            parent.Button(caption, o =>
            {
                // A failed save stops the test before the display is touched.
                if (!ItemButtonClick(o))
                    return;

                // The display is closed before the action runs, and CDBase.Current is read again
                // for the action after the close.
                CDBase.Current.Close();
                action?.Invoke(CDBase.Current);
            });
        }

        /// <summary>
        /// 获取波特率
        /// </summary>
        /// <returns>波特率清单</returns>
        private List<SettingComboBoxItemViewModel<string>.ComboBoxItem> GetBaudRates()
        {
            var datalist = new List<SettingComboBoxItemViewModel<string>.ComboBoxItem>();
            try
            {
                // The speed doubles from 600 while it stays within 38400, giving seven entries:
                // 600, 1200, 2400, 4800, 9600, 19200 and 38400.
                for (var speed = 600; speed <= 38400; speed = speed * 2)
                {
                    var baud = new SettingComboBoxItemViewModel<string>.ComboBoxItem { DisplayText = speed.ToString(), Value = speed.ToString() };
                    datalist.Add(baud);
                }
            }
            catch (Exception ex)
            {
                // Any error is logged, and the entries added before it are still returned.
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
            return datalist;
        }
        /// <summary>
        /// 客显设备启用关闭状态通知
        /// </summary>
        /// <param name="args">参数</param>
        private void CusDisplayDeviceChange(SystenSettingChangedEventArgs args)
        {
            // Null arguments or an empty page name are ignored.
            if (args == null || string.IsNullOrEmpty(args.Page))
                return;

            // Only a change on this page closes the display; the null check covers the case where
            // no display is current.
            if (args.Page.Equals("副屏与主分机"))
            {
                // 关闭客显
                CDBase.Current?.Close();
            }
        }
    }
}
