/*
 * Coordinates the stock-taking UI through a single instance that is created lazily. Its window
 * service must be assigned before any navigation or child-window method runs. It navigates to the
 * store page and opens remark and submit-hint child windows, then reads each result from the
 * dialog's view model once ShowChildWindow returns. Its message-box helpers check first whether
 * the host window is closed. It also keeps a MultipleDataReportCounter that is created on demand
 * and dropped by SetMultipleDataReportDispose.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Services.Implementations;
using PeltaLin.Infrastructure;
using PeltaLin.StockTakingModule.Views;
using PeltaLin.UIKit.Controls;
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace PeltaLin.StockTakingModule
{
    /// <summary>
    /// 盘点控制器
    /// </summary>
    public class StockTakingController : Bindable
    {
        /// <summary>
        /// Created on first read of Current. The constructor is private, so Current is the only way
        /// to get an instance.
        /// </summary>
        static StockTakingController current;
        public static StockTakingController Current
        {
            get
            {
                if (current == null)
                    current = new StockTakingController();
                return current;
            }
        }
        StockTakingController() { }

        INavigationWindowService _stockTakingService;
        /// <summary>
        /// 盘点商品弹层
        /// </summary>
        protected internal INavigationWindowService StockTakingService
        {
            get { return _stockTakingService; }
            set
            {
                // Null is rejected, so once assigned the service cannot be cleared through this
                // property. A null field means it was never set.
                if (value == null)
                    throw new ArgumentNullException();

                _stockTakingService = value;
            }
        }

        private MultipleDataReportCounter _multipleDataReport;
        internal MultipleDataReportCounter MultipleDataReport
        {
            get
            {
                // A fresh counter is created after SetMultipleDataReportDispose has reset the
                // field.
                if (_multipleDataReport == null)
                {
                    _multipleDataReport = new MultipleDataReportCounter();
                }
                return _multipleDataReport;
            }
        }

        /// <summary>
        /// Reads the field directly, so it expects MultipleDataReport to have been read at least
        /// once. After this call, the next read returns a new counter.
        /// </summary>
        internal void SetMultipleDataReportDispose()
        {
            _multipleDataReport.Dispose();
            this._multipleDataReport = null;
        }

        internal bool IsWindowClosed()
        {
            // No service counts as closed, which makes the message-box helpers show their fallback
            // error.
            if (StockTakingService == null) return true;
            return StockTakingService.IsWindowClosed();
        }

        /// <summary>
        /// 显示盘点商店页面
        /// </summary>
        internal void ShowPageStoreView(List<CategoryTopLevelItem> categories = null, bool isCache = false)
        {
            var args = new PageStoreViewModel(isCache, categories);
            this.StockTakingService.Navigate(new PageStore(args));
        }

        /// <summary>
        /// 显示填写盘点备注页面
        /// </summary>
        internal string ShowTakingRemarkView()
        {
            var takingRemarkVM = new TakingRemarkViewModel();
            TakingRemarkView takingRemarkView = new TakingRemarkView(takingRemarkVM);
            _stockTakingService.ShowChildWindow(takingRemarkView, true);
            // The remark is read from the view model right after the child window call returns.
            return takingRemarkVM.ConfirmRemark;
        }

        /// <summary>
        /// 显示提交盘点弹窗
        /// </summary>
        /// <returns>1-抹零; 2-不抹零</returns>
        internal int ShowSubmitHintView(int haveTakingCount, int noneTakingCount, int submitInvalidZeroStockCount, int zeroSubmitInvalidZeroStockCount)
        {
            // The four counts are passed through for display. The choice is read from SubmitResult
            // after the child window call returns.
            var submitHint = new SubmitHintViewModel(haveTakingCount, noneTakingCount, submitInvalidZeroStockCount, zeroSubmitInvalidZeroStockCount);
            var el = new SubmitHintView(submitHint);
            _stockTakingService.ShowChildWindow(el, true);
            return submitHint.SubmitResult;
        }

        internal void ShowMaximizeWindow()
        {
            this.StockTakingService.MaximizeWindow();
        }

        internal void AppMessageBox_Show(string message)
        {
            // When the window is gone, a generic error message replaces the caller's message, and
            // the owner window may be null.
            if (IsWindowClosed())
            {
                MessageBox.OKShow(StockTakingService?.CurrentWindow, "当前界面发生错误，无法弹窗".Localize(), "● 系统消息".Localize(), "确认".Localize());
                return;
            }
            MessageBox.OKShow(this.StockTakingService.CurrentWindow, message, "● 系统消息".Localize(), "确认".Localize());
        }

        internal bool AppMessageBox_Show(string message, string caption, string okButtonCaption = null, string cancelButtonCaption = null)
        {
            if (IsWindowClosed())
            {
                MessageBox.OKShow(StockTakingService?.CurrentWindow, "当前界面发生错误，无法弹窗".Localize(), "● 系统消息".Localize(), "确认".Localize());
                return false;
            }
            // With both captions, an OK/Cancel box is shown, and the result is true only on OK.
            // With only an OK caption, an OK box is shown. With no OK caption, nothing is shown
            // and the result is false; for example, passing only a cancel caption returns false
            // without a box.
            if (okButtonCaption != null && cancelButtonCaption != null)
            {
                var result = MessageBox.OKCancelShow(this.StockTakingService.CurrentWindow, message, caption, okButtonCaption, cancelButtonCaption);
                return result == MessageBoxResult.OK;
            }
            if (okButtonCaption != null)
            {
                var result = MessageBox.OKShow(this.StockTakingService.CurrentWindow, message, caption, okButtonCaption, cancelButtonCaption);
                return result == MessageBoxResult.OK;
            }
            return false;
        }
    }

    /// <summary>
    /// A cached record of one counted entry: the product, the unit, the entered new stock and its
    /// RepeatUid. It is marked Serializable for serializers that require the attribute.
    /// </summary>
    [Serializable]
    public class StockTakingCasheItem
    {
        public long ProductUid { get; set; }
        public long UnitUid { get; set; }
        public decimal NewStock { get; set; }
        public long RepeatUid { get; set; }
    }
}
