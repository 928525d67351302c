using System;
using System.Collections.Generic;
using System.Windows;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;

namespace PeltaLin.ReportModule.ViewModels.DailySummary
{
    /// <summary>
    /// The daily summary (日结) window's view model (held in no part), from what DailySummaryWindow and the
    /// module's hand-over handler use: the business period (from the start of today to now), the summary
    /// of the tickets saved in it (DailySummaryReport), and Confirm, which saves the daily settlement of
    /// the current cashier for that period with the store (IReportServices.SaveCashierDailySettlement).
    /// </summary>
    public class DailySummaryViewModel : Bindable, IDisposable
    {
        public DailySummaryViewModel()
        {
            var now = DateTime.Now;
            StartDate = now.Date;
            EndDate = now;
            EnableChangeDate = true;
            InitData(true);
        }

        /// <summary>
        /// Set by the hand-over handler when the summary is confirmed without a hand-over report.
        /// </summary>
        public bool isUseDailySummaryNoHandOver { get; set; }

        public bool EnableChangeDate { get; set; }

        private DateTime startDate;
        public DateTime StartDate
        {
            get { return startDate; }
            set { startDate = value; RaiseNotifyPropertyChanged("StartDate"); }
        }

        private DateTime endDate;
        public DateTime EndDate
        {
            get { return endDate; }
            set { endDate = value; RaiseNotifyPropertyChanged("EndDate"); }
        }

        public DailySummaryReport Report { get; private set; }

        private List<DailySummaryDetail> summaries = new List<DailySummaryDetail>();
        public List<DailySummaryDetail> Summaries
        {
            get { return summaries; }
            set { summaries = value; RaiseNotifyPropertyChanged("Summaries"); }
        }

        /// <summary>
        /// Reads the summary of the period again (the window's search button; the first time from the constructor).
        /// </summary>
        public void InitData(bool isFirst)
        {
            Report = DailySummaryReport.Load(StartDate, EndDate);
            Summaries = Report.ToDetails();
        }

        /// <summary>
        /// Saves the daily settlement of the period; false with the reason when the store refuses it.
        /// </summary>
        public bool Confirm(Window owner, out string message)
        {
            message = null;
            if (EndDate < StartDate)
            {
                message = "结束时间不能早于开始时间".Localize();
                return false;
            }
            InitData(false);
            var request = new SaveCashierDailySettlementRequset
            {
                cashierUid = Cashier.Current?.UId ?? 0,
                beginDateTime = StartDate,
                endDateTime = EndDate,
                ExtendJson = JsonHelper.ToJson(Report),
            };
            if (!ObjectsContainer.GetObject<IReportServices>().SaveCashierDailySettlement(request))
            {
                message = "日结保存失败，请检查网络后重试".Localize();
                return false;
            }
            return true;
        }

        public void Dispose()
        {
            Summaries = new List<DailySummaryDetail>();
        }
    }
}
