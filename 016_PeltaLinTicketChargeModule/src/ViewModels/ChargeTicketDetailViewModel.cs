/*
 * One display row of the charge-detail list. The constructor copies a debt order and, optionally,
 * one of its refund tickets, together with a repaid total computed by the caller. The read-only
 * Info properties turn those values into grid text, and IsRepay decides whether the repayment
 * columns show values or "--". Setting IsSelected reports the order's ticket uid and user id
 * through SelectAction.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using System;

namespace PeltaLin.TicketChargeModule.ViewModels
{
    /// <summary>
    /// 挂账历史
    /// </summary>
    public class ChargeTicketDetailViewModel : Bindable
    {
        /// <summary>
        /// refundAmount is the cumulative repaid total from ChargeDetailViewModel.BuildData, not
        /// this ticket's own amount; with a null order every property keeps its default.
        /// </summary>
        public ChargeTicketDetailViewModel(PersonDebtSubjectOrderDetail personDebtSubjectOrderDetail, DebtOrderRefundTicket debtOrderRefundTicket, decimal? refundAmount)
        {
            if (personDebtSubjectOrderDetail != null)
            {
                StoreName = personDebtSubjectOrderDetail.createOrderUserCompany;
                TicketSn = personDebtSubjectOrderDetail.sn;
                TicketUid = personDebtSubjectOrderDetail.ticketUid;
                UserId = personDebtSubjectOrderDetail.userId;
                PayTime = personDebtSubjectOrderDetail.sysCreateTime;
                TicketAmount = personDebtSubjectOrderDetail.amountInArrear;
                AfterCreditLimit = personDebtSubjectOrderDetail.afterCreditLimit;
                // The raw status is cast straight to ChargeType; values without a named case fall
                // into the default branch of ChargeTypeInfo.
                ChargeType = (ChargeType)personDebtSubjectOrderDetail.status;
                ExpiredTime = personDebtSubjectOrderDetail.expiredTime;
                if (debtOrderRefundTicket != null)
                {
                    RepayPayName = debtOrderRefundTicket.refundPayMethod;
                    RepayAmount = debtOrderRefundTicket.refundAmount;
                    RepayTime = debtOrderRefundTicket.sysCreateTime;
                    RepayStoreName = debtOrderRefundTicket.refundUserCompany;
                    Source = debtOrderRefundTicket.source;
                }
                else
                {
                    // With no ticket, RepayAmount takes the passed total only when it is positive,
                    // the payment method and store show "--", and Source stays null.
                    if (refundAmount.HasValue && refundAmount.Value > 0) RepayAmount = refundAmount.Value;
                    RepayPayName = "--";
                    RepayStoreName = "--";
                }
                // Remaining arrears subtract the running total, e.g. 200 owed with 130 repaid so
                // far gives 70; a null total subtracts nothing.
                AfterAmountInArrear = personDebtSubjectOrderDetail.amountInArrear - (refundAmount ?? 0);
                SubSubjectName = string.IsNullOrEmpty(personDebtSubjectOrderDetail.subSubjectName) ? "--" : personDebtSubjectOrderDetail.subSubjectName;
            }
        }
        /// <summary>
        /// 下单门店门店
        /// </summary>
        public string StoreName { get; set; }
        /// <summary>
        /// 订单UID
        /// </summary>
        public long TicketUid { get; set; }
        /// <summary>
        /// 挂账客户ID
        /// </summary>
        public long UserId { get; set; }

        /// <summary>
        /// 订单号
        /// </summary>
        public string TicketSn { get; set; }
        /// <summary>
        /// 挂账时间
        /// </summary>
        public DateTime PayTime { get; set; }
        /// <summary>
        /// 挂账时间-显示文本
        /// </summary>
        public string PayTimeInfo
        {
            get
            {
                // Date and time on two lines for the grid; PayTimeInfo2 puts the same text on one
                // line.
                return PayTime.ToString("yyyy/MM/dd") + Environment.NewLine + PayTime.ToString("HH:mm:ss");
            }
        }
        /// <summary>
        /// 挂账时间-显示文本2
        /// </summary>
        public string PayTimeInfo2
        {
            get
            {
                return PayTime.ToString("yyyy/MM/dd") + " " + PayTime.ToString("HH:mm:ss");
            }
        }
        /// <summary>
        /// 欠款金额
        /// </summary>
        public decimal TicketAmount { get; set; }
        /// <summary>
        /// 挂账后剩余可用额度
        /// </summary>
        public decimal AfterCreditLimit { get; set; }


        /// <summary>
        /// 挂账状态
        /// </summary>
        public ChargeType ChargeType { get; set; }
        /// <summary>
        /// 挂账状态-文本
        /// </summary>
        public string ChargeTypeInfo
        {
            get
            {
                // Any status other than the three named ones reads as unpaid.
                switch (ChargeType)
                {
                    case ChargeType.Unpaid:
                        return "未还款".Localize();
                    case ChargeType.Paid:
                        return "已还清".Localize();
                    case ChargeType.PartPaid:
                        return "部分还款".Localize();
                    default:
                        return "未还款".Localize();
                }
            }
        }
        /// <summary>
        /// 挂账状态-来源
        /// </summary>
        public string Source { get; set; }
        /// <summary>
        /// 挂账状态-文本
        /// </summary>
        public string SourceInfo
        {
            get
            {
                // Source 0 shows the order status text, and an unknown or null source reads as
                // unpaid.
                switch (Source)
                {
                    case "0":
                        return ChargeTypeInfo;
                    case "1":
                        return "云端还款".Localize();
                    case "2":
                        return "新支付退款".Localize();
                    case "3":
                        return "还款作废".Localize();
                    case "11":
                        return "云端H5还款".Localize();
                    case "19":
                        return "云端还款作废".Localize();
                    default:
                        return "未还款".Localize();
                }
            }
        }
        /// <summary>
        /// 是否还款
        /// </summary>
        private bool IsRepay
        {
            // Rows built without a ticket have no Source, so for them only a status other than
            // unpaid counts as repaid.
            get { return ChargeType != ChargeType.Unpaid || !string.IsNullOrEmpty(Source); }
        }
        /// <summary>
        /// 还款付款方式
        /// </summary>
        public string RepayPayName { get; set; }
        /// <summary>
        /// 还款金额
        /// </summary>
        public decimal RepayAmount { get; set; }
        /// <summary>
        /// 还款金额-显示文本
        /// </summary>
        public string RepayAmountInfo
        {
            get
            {
                // Sources 2 and 3 hide the amount even though IsRepay is true for them.
                if (Source == "2" || Source == "3")
                {
                    return "--";
                }
                return IsRepay ? RepayAmount.ToString("F2") : "--";
            }
        }
        /// <summary>
        /// 还款时间
        /// </summary>
        public DateTime RepayTime { get; set; }
        /// <summary>
        /// 还款时间-显示文本
        /// </summary>
        public string RepayTimeInfo
        {
            get
            {
                return IsRepay ? (RepayTime.ToString("yyyy/MM/dd") + Environment.NewLine + RepayTime.ToString("HH:mm:ss")) : "--";
            }
        }
        /// <summary>
        /// 到期时间
        /// </summary>
        public DateTime? ExpiredTime { get; set; }
        /// <summary>
        /// 到期时间-显示文本
        /// </summary>
        public string ExpiredTimeInfo
        {
            get
            {
                // DateTime.MinValue is treated the same as a missing expiry and shown as "--".
                return ExpiredTime != null && ExpiredTime != DateTime.MinValue ? (ExpiredTime.Value.ToString("yyyy/MM/dd") + Environment.NewLine + ExpiredTime.Value.ToString("HH:mm:ss")) : "--";
            }
        }

        /// <summary>
        /// 还款后剩余欠款金额
        /// </summary>
        public decimal AfterAmountInArrear { get; set; }
        /// <summary>
        /// 付款门店
        /// </summary>
        public string RepayStoreName { get; set; }
        /// <summary>
        /// 所属子账户
        /// </summary>
        public string SubSubjectName { get; set; }


        /// <summary>
        /// 挑选订单
        /// </summary>
        public Action<RefundTicketInfo, bool> SelectAction { get; set; }
        private bool isSelected = false;
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                isSelected = value;
                // The callback fires on every assignment, even when the value is unchanged, and
                // before the change notification.
                SelectAction?.Invoke(new RefundTicketInfo
                {
                    ticketUid = TicketUid,
                    userId = UserId
                }, isSelected);
                RaiseNotifyPropertyChanged("IsSelected");
            }
        }
    }
}
