using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PosTouch.ViewModels
{
    /// <summary>
    /// How a line of the daily summaries shows: one amount (单项) or a list of amounts (多项); the content view's
    /// DailyCashiserSummariesDataTemplateSelector picks the template by it.
    /// </summary>
    public enum DailyCashiserSummariesType
    {
        单项,
        多项
    }

    /// <summary>
    /// One line of the cashier's daily summaries.
    /// </summary>
    public class DailyCashiserSummariesDetail
    {
        public DailyCashiserSummariesType Type { get; set; }

        public string Name { get; set; }

        public string Value { get; set; }

        public List<string> Values { get; set; }
    }

    /// <summary>
    /// The cashier's daily summaries (日结) of the layout, header, content and setting views: the summaries of a period
    /// read from the store server (TicketManagerBase.GetSummaries) and handed in (TicketManagerBase.SaveGetSummaries).
    /// The first load starts where the setting DailyCashiserSummariesBeginDateTime says: "1" today at 0:00, otherwise
    /// (the last summaries) the server chooses the period and sends it back.
    /// </summary>
    public class DailyCashiserSummariesPageViewModel : BaseWPFViewModel<DailyCashiserSummariesPageViewModel>
    {
        private DateTime? startDate;
        private DateTime? endDate;

        public DailyCashiserSummariesPageViewModel()
        {
            Summaries = new ObservableCollection<DailyCashiserSummariesDetail>();
        }

        public DateTime? StartDate
        {
            get { return startDate; }
            set { startDate = value; NotifyPropertyChanged(o => o.StartDate); }
        }

        public DateTime? EndDate
        {
            get { return endDate; }
            set { endDate = value; NotifyPropertyChanged(o => o.EndDate); }
        }

        /// <summary>
        /// The lines shown, rebuilt by each InitData.
        /// </summary>
        public ObservableCollection<DailyCashiserSummariesDetail> Summaries { get; private set; }

        internal CashiserSummaries Data { get; private set; }

        public IViewCommand CloseCommand
        {
            get
            {
                return new ActionCommand(o =>
                {
                    if (CurrentPage != null) CurrentPage.Back();
                });
            }
        }

        /// <summary>
        /// Reads the summaries: on the first load the start follows the setting (today at 0:00, or the server's
        /// period since the last summaries), later loads take the dates shown. False with a message when the server
        /// gives nothing.
        /// </summary>
        public bool InitData(bool isFirst)
        {
            if (isFirst)
            {
                var settings = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
                string beginType = settings == null ? null : settings.GetValue(SystemSettingKey.DailyCashiserSummariesBeginDateTime);
                if (beginType == "1")
                {
                    StartDate = DateTime.Today;
                    EndDate = DateTime.Now;
                }
                else
                {
                    StartDate = null;
                    EndDate = null;
                }
            }

            SdkDailyCashiserSummaries result = TicketManagerBase.GetSummaries(SecurityContext.Account, StartDate, EndDate);
            Summaries.Clear();
            if (result == null || result.Status != Status.success || result.data == null)
            {
                Data = null;
                AppMessageBox.Show(result == null || string.IsNullOrEmpty(result.Message) ? "获取日结信息失败".Localize() : result.Message);
                return false;
            }

            Data = result.data;
            StartDate = Data.startDate;
            EndDate = Data.endDate;
            foreach (var detail in CreateDetails(Data))
            {
                Summaries.Add(detail);
            }
            return true;
        }

        /// <summary>
        /// Hands the summaries shown in (with the period, under the signed-in account) and closes the page when the
        /// server takes them.
        /// </summary>
        public bool Confirm()
        {
            if (Data == null)
            {
                AppMessageBox.Show("没有可提交的日结信息".Localize());
                return false;
            }

            var account = SecurityContext.Account;
            var submit = new SdkSubmitDailyCashiserSummaries
            {
                data = Data,
                startDate = StartDate ?? Data.startDate,
                endDate = EndDate ?? Data.endDate,
                account = account == null ? null : account.Account,
                password = account == null ? null : account.Password
            };
            if (!TicketManagerBase.SaveGetSummaries(submit))
            {
                AppMessageBox.Show("日结提交失败".Localize());
                return false;
            }

            if (CurrentPage != null) CurrentPage.Back();
            return true;
        }

        internal static List<DailyCashiserSummariesDetail> CreateDetails(CashiserSummaries data)
        {
            var details = new List<DailyCashiserSummariesDetail>
            {
                Single("收银员", data.cashierName),
                Single("总数量", data.totalQuantity.ToString("0.##")),
                Single("总销售金额", data.totalAmount.ToString("0.00")),
                Single("现金付款合计", data.totalAmountCash.ToString("0.00")),
                Single("刷卡交易额", data.totalAmountCard.ToString("0.00")),
                Single("储蓄卡交易额", data.totalAmountSavingCard.ToString("0.00")),
                Single("网络订单交易额", data.totalAmountWebOrder.ToString("0.00")),
                Single("退款销售总额", data.refundTotalAmount.ToString("0.00")),
                Single("网络充值会员余额", data.totalRechargeMoney.ToString("0.00")),
                Single("会员赠送金额", data.totalGiftMoney.ToString("0.00"))
            };
            if (data.customPaymethodTotalAmounts != null && data.customPaymethodTotalAmounts.Count > 0)
            {
                details.Add(new DailyCashiserSummariesDetail
                {
                    Type = DailyCashiserSummariesType.多项,
                    Name = "自定义付款模式总额".Localize(),
                    Values = data.customPaymethodTotalAmounts.Select(o => o.ToString().TrimEnd('、')).ToList()
                });
            }
            return details;
        }

        private static DailyCashiserSummariesDetail Single(string name, string value)
        {
            return new DailyCashiserSummariesDetail { Type = DailyCashiserSummariesType.单项, Name = name.Localize(), Value = value };
        }
    }
}
