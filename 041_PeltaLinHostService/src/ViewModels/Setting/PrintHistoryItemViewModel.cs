/*
 * Wraps one PrintTask as a row of the print history list: the constructor copies display strings
 * from the task once, and the retry and ignore commands open the detail dialog for the same task
 * in the matching mode. When the dialog closes with Yes, the row calls ReLoad on the owning
 * PrintHistoryViewModel, so changed tasks show up through a reload of the page rather than by
 * updating this row. The failed-message command shows the stored result text over the main window.
 */
using PeltaLin.Core;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.UIKit.Controls;
using PosTouch.Printer.PrintDataReader.KitchenTicket;
using System;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Formatters;
using PosTouch.Printer;
using PeltaLin.HostService.Views;
using System.Windows;
using MessageBox = PeltaLin.UIKit.Controls.MessageBox;
using MessageBoxResult = PeltaLin.UIKit.Controls.MessageBoxResult;

namespace PeltaLin.HostService.ViewModels.Setting
{
    /// <summary>
    /// 打印记录--ViewModel
    /// </summary>
    public class PrintHistoryItemViewModel : Bindable
    {
        /// <summary>
        /// The same task object is handed to the detail dialog, which may change it during a retry
        /// or an ignore.
        /// </summary>
        private PrintTask task;
        /// <summary>
        /// Owning list view model, used here only to reload the page after a successful dialog.
        /// </summary>
        private PrintHistoryViewModel tempViewModel;
        public PrintHistoryItemViewModel(PrintTask task, PrintHistoryViewModel tempViewModel)
        {
            this.task = task;
            this.tempViewModel = tempViewModel;
            // Description and DeviceName stay null when the document or its common property is
            // missing.
            if (task.PrintDocument != null && task.PrintDocument.CommonProperty != null)
            {
                Description = task.PrintDocument.CommonProperty.Description;
                DeviceName = task.PrintDocument.CommonProperty.DeviceName;
                // A second line in parentheses holds the address, or the driver name if there is
                // no address; when both are set the address is used, so "Bar" with an address
                // shows as "Bar" and then "(address)".
                if (!string.IsNullOrEmpty(task.PrintDocument.CommonProperty.Address))
                    DeviceName += Environment.NewLine + "(" + task.PrintDocument.CommonProperty.Address + ")";
                else if (!string.IsNullOrEmpty(task.PrintDocument.CommonProperty.DriverName))
                    DeviceName += Environment.NewLine + "(" + task.PrintDocument.CommonProperty.DriverName + ")";
            }

            Id = task.Id;
            // Date and time go on two lines, formatted yyyy/MM/dd above HH:mm:ss.
            PrintDateTime = task.AddQueueTime.ToString("yyyy/MM/dd") + Environment.NewLine + task.AddQueueTime.ToString("HH:mm:ss");
            // UnStarted gets its own localized label; every other state shows its enum
            // description.
            PrintStatus = task.State == PrintState.UnStarted ? "待打印".Localize() : task.State.GetDescription();
            PrintType = task.PrintAction.GetDescription();
            PrintResultMsg = task.PrintResultMsg;
            if (task.PrintDocument != null)
                PrintContent = task.PrintDocument.CurrentTemplate;
            // Copied once, so it and IsShowRetryTime reflect the task as it was when the row was
            // built.
            RetryTimes = task.RetryTimes;
        }
        /// <summary>
        /// 打印机描述
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// 打印设备
        /// </summary>
        public string DeviceName { get; set; }
        /// <summary>
        /// 打印id
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 打印时间
        /// </summary>
        public string PrintDateTime { get; set; }
        /// <summary>
        /// 打印状态
        /// </summary>
        public string PrintStatus { get; set; }
        /// <summary>
        /// 打印类型
        /// </summary>
        public string PrintType { get; set; }
        /// <summary>
        /// 打印结果
        /// </summary>
        public string PrintResultMsg { get; set; }
        /// <summary>
        /// 打印重试次数
        /// </summary>
        public int RetryTimes { get; set; }
        /// <summary>
        /// 打印内容
        /// </summary>
        public string PrintContent { get; set; }

        /// <summary>
        /// 重试
        /// </summary>
        public IViewCommand RetryCommand
        {
            get
            {
                return new ActionCommand(
                     obj =>
                     {
                         PrintHistoryDetailViewModel detailViewModel = new PrintHistoryDetailViewModel(PrintHistoryOperateType.Retry, task);
                         WindowEx window = new PrintHistoryDetailWindow(detailViewModel);
                         window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                         window.SizeToContent = SizeToContent.WidthAndHeight;
                         window.ShowDialog();
                         // Only a Yes result reloads the list; any other close leaves it as it
                         // was.
                         if (window.DialogResultEx == MessageBoxResult.Yes)
                         {
                             //重新绑定数据
                             tempViewModel.ReLoad();
                         }
                     });
            }
        }
        /// <summary>
        /// 忽略
        /// </summary>
        public IViewCommand IgnoreCommand
        {
            get
            {
                return new ActionCommand(
                     obj =>
                     {
                         // Same flow as retry, but in ignore mode, so the dialog shows only the
                         // ignore button.
                         PrintHistoryDetailViewModel detailViewModel = new PrintHistoryDetailViewModel(PrintHistoryOperateType.Ignore, task);
                         WindowEx window = new PrintHistoryDetailWindow(detailViewModel);
                         window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                         window.SizeToContent = SizeToContent.WidthAndHeight;
                         window.ShowDialog();
                         if (window.DialogResultEx == MessageBoxResult.Yes)
                         {
                             //重新绑定数据
                             tempViewModel.ReLoad();
                         }
                     });
            }
        }

        /// <summary>
        /// 显示失败原因
        /// </summary>
        public IViewCommand ShowFailedMsgCommand
        {
            get
            {
                return new ActionCommand(
                     obj =>
                     {
                         //打印结果描述为空不显示
                         if (!string.IsNullOrEmpty(PrintResultMsg))
                             MessageBox.OKShow(MainWindowViewModel.Current.Window, PrintResultMsg, "提示".Localize(), "确认".Localize());
                     });
            }
        }

        /// <summary>
        /// 是否显示重试次数
        /// </summary>
        public bool IsShowRetryTime
        {
            get 
            {
                // The retry count is shown only for failed tasks that have been retried at least
                // once.
                return task.State == PrintState.Fail && RetryTimes > 0;
            }
        }
    }
}
