using System;
using System.Windows.Input;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.ReportModule.ViewModels.HandOver
{
    /// <summary>
    /// The hand-over (shift report) screen of the current cashier: ModuleMain opens it in a
    /// HandOverReportWindow for a preview, and runs the hand-over without a screen after the daily
    /// summary (HandOverReportPageViewModelAuto). The report is ReportServices.GetHandOverReport's.
    /// </summary>
    public class HandOverReportPageViewModel : Bindable, IDisposable
    {
        /// <summary>
        /// The shift's report; null when the cashier has no recorded log-in.
        /// </summary>
        private readonly HandOverReport report;

        public HandOverReportPageViewModel()
        {
            if (Cashier.Current != null)
            {
                report = ObjectsContainer.GetObject<IReportServices>().GetHandOverReport(Cashier.Current.UId);
            }
            ShowSaleProductCommand = new ActionCommand(ShowSaleProduct);
        }

        /// <summary>
        /// The window showing this view model (set by HandOverReportWindow); owner of what it opens.
        /// </summary>
        public WindowEx HandOverWindow { get; set; }

        /// <summary>
        /// Asks for the products sold in the shift (the sale product page, opened by whoever handles
        /// HandOverReportEvent), over the hand-over window.
        /// </summary>
        public ICommand ShowSaleProductCommand { get; private set; }

        private void ShowSaleProduct()
        {
            new HandOverReportEvent().RaiseEvent(new HandOverReportArgs
            {
                EventAction = HandOverReportEventAction.SaleProductPage,
                OwnerWindow = HandOverWindow,
            });
        }

        /// <summary>
        /// Hands the current cashier's shift over without showing the report: the report is stored
        /// (CashierHandOverReport) and the shift closed at the report's end time. A failure is
        /// alerted through messageController.
        /// </summary>
        public static void HandOverReportPageViewModelAuto(IMessageController messageController)
        {
            using (var viewModel = new HandOverReportPageViewModel())
            {
                if (viewModel.report == null)
                {
                    messageController.Alert("没有找到当前收银员的开班记录，无法交班。".Localize());
                    return;
                }
                if (!viewModel.SaveHandOver())
                {
                    messageController.Alert("交班失败，请重试。".Localize());
                }
            }
        }

        /// <summary>
        /// Stores the report and marks the shift (CashierResult) handed over, with its logout time
        /// and the stored report's uid.
        /// </summary>
        internal bool SaveHandOver()
        {
            try
            {
                var stored = new CashierHandOverReport
                {
                    Uid = UIdGenerator.CreateNew(),
                    CashierUId = report.CashierUId,
                    LoginTime = report.LoginTime,
                    LogoutTime = report.LogoutTime,
                    SentState = 0,
                    Number = report.Number,
                };
                stored.SetReportData(report);
                if (!ObjectsContainer.GetObject<IReportRepository>().AddCashierHandOverReport(stored))
                {
                    return false;
                }
                var cashierResult = report.CashierResult;
                cashierResult.LogoutTime = report.LogoutTime;
                cashierResult.Hashangover = true;
                cashierResult.CashierHandOverReportUid = stored.Uid;
                return ObjectsContainer.GetObject<ICashierResultRepository>().Modify(cashierResult);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("交班保存失败：" + ex);
                return false;
            }
        }

        public void Dispose()
        {
            HandOverWindow = null;
        }
    }
}
