/*
 * Holds the text shown in the kitchen print failure popup and exposes its two buttons as commands.
 * Update copies each field of a request into properties whose private setters raise change
 * notifications. The commands invoke the actions passed to the constructor, which the popup
 * service supplies.
 */
using System;
using PeltaLin.Core;

namespace PeltaLin.MessageCenterModule.ViewModels.PrintHistory
{
    internal class KitchenPrintFailedPopupViewModel : Bindable
    {
        /// <summary>
        /// Either action may be null; the matching Execute method then does nothing.
        /// </summary>
        private readonly Action ignoreAction;
        private readonly Action viewPrintTasksAction;
        private string printTaskId;
        private string title;
        private string deviceName;
        private string tableInfo;
        private string orderTimeText;
        private string failedProductsTitle;
        private string failedProductsText;
        private string failureReasonText;
        private int pendingFailedCount;

        public KitchenPrintFailedPopupViewModel(Action ignoreAction, Action viewPrintTasksAction)
        {
            this.ignoreAction = ignoreAction;
            this.viewPrintTasksAction = viewPrintTasksAction;
            IgnoreCommand = new ActionCommand(ExecuteIgnore);
            ViewPrintTasksCommand = new ActionCommand(ExecuteViewPrintTasks);
        }

        public string PrintTaskId
        {
            get { return printTaskId; }
            // Each setter raises PropertyChanged even when the value is unchanged, so every Update
            // refreshes all bindings.
            private set { printTaskId = value; RaiseNotifyPropertyChanged("PrintTaskId"); }
        }

        public string Title
        {
            get { return title; }
            private set { title = value; RaiseNotifyPropertyChanged("Title"); }
        }

        public string DeviceName
        {
            get { return deviceName; }
            private set { deviceName = value; RaiseNotifyPropertyChanged("DeviceName"); }
        }

        public string TableInfo
        {
            get { return tableInfo; }
            private set { tableInfo = value; RaiseNotifyPropertyChanged("TableInfo"); }
        }

        public string OrderTimeText
        {
            get { return orderTimeText; }
            private set { orderTimeText = value; RaiseNotifyPropertyChanged("OrderTimeText"); }
        }

        public string FailedProductsTitle
        {
            get { return failedProductsTitle; }
            private set { failedProductsTitle = value; RaiseNotifyPropertyChanged("FailedProductsTitle"); }
        }

        public string FailedProductsText
        {
            get { return failedProductsText; }
            private set { failedProductsText = value; RaiseNotifyPropertyChanged("FailedProductsText"); }
        }

        public string FailureReasonText
        {
            get { return failureReasonText; }
            private set { failureReasonText = value; RaiseNotifyPropertyChanged("FailureReasonText"); }
        }

        public int PendingFailedCount
        {
            get { return pendingFailedCount; }
            // PendingFailedCountText is computed from this count and has no setter of its own.
            // Raising its name here is what makes the bound text refresh when the count changes.
            private set
            {
                pendingFailedCount = value;
                RaiseNotifyPropertyChanged("PendingFailedCount");
                RaiseNotifyPropertyChanged("PendingFailedCountText");
            }
        }

        public string PendingFailedCountText
        {
            // Computed on every read. For example, a count of 3 fills {0} in the localized
            // template with 3.
            get { return string.Format(LocalizeExtensions.Localize("还有 {0} 条历史失败打印任务未处理"), PendingFailedCount); }
        }

        public IViewCommand IgnoreCommand { get; private set; }

        public IViewCommand ViewPrintTasksCommand { get; private set; }

        public void Update(KitchenPrintFailedPopupRequest request)
        {
            // A null request leaves the values from the previous request in place.
            if (request == null)
            {
                return;
            }

            // Fields are assigned one by one, so bindings receive a separate notification for each
            // property.
            PrintTaskId = request.PrintTaskId;
            Title = request.Title;
            DeviceName = request.DeviceName;
            TableInfo = request.TableInfo;
            OrderTimeText = request.OrderTimeText;
            FailedProductsTitle = request.FailedProductsTitle;
            FailedProductsText = request.FailedProductsText;
            FailureReasonText = request.FailureReasonText;
            PendingFailedCount = request.PendingFailedCount;
        }

        private void ExecuteIgnore()
        {
            if (ignoreAction != null)
            {
                ignoreAction();
            }
        }

        private void ExecuteViewPrintTasks()
        {
            if (viewPrintTasksAction != null)
            {
                viewPrintTasksAction();
            }
        }
    }
}
