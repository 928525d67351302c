/*
 * Backs the repay amount dialog: the suggested repayment starts at the amount due and is capped by
 * a positive account balance, and Confirm closes with DialogResult true without checking the
 * amount.
 */
using PeltaLin.Core;
using PeltaLin.TicketChargeModule.Views;

namespace PeltaLin.TicketChargeModule.ViewModels
{
    /// <summary>
    /// 挂账还款金额输入窗口
    /// </summary>
    public class RepayAmountInputViewModel : Bindable
    {
        public RepayAmountInputWindow RepayAmountInputWindow { get; set; }

        private decimal repayAmount;

        public RepayAmountInputViewModel(ChargePeopleInfoViewModel chargePeopleInfo, decimal needRefundAmount)
        {
            this.RepayAmount = needRefundAmount;
            this.NeedRefundAmount = needRefundAmount;
            if (chargePeopleInfo != null && chargePeopleInfo.AccountBalance > 0)
            {
                this.AccountBalance = chargePeopleInfo.AccountBalance;
                // Suggests the smaller of balance and amount due, e.g. 300 due with a balance of
                // 120 gives 120, and with a balance of 500 gives 300.
                this.RepayAmount = this.AccountBalance > needRefundAmount ? needRefundAmount : this.AccountBalance;
            }
        }
        /// <summary>
        /// 本次需还金额
        /// </summary>
        public decimal NeedRefundAmount { get; set; }
        /// <summary>
        /// 挂账余额
        /// </summary>
        public decimal AccountBalance { get; set; }
        /// <summary>
        /// 本次还款金额
        /// </summary>
        public decimal RepayAmount
        {
            get { return repayAmount; }
            set
            {
                repayAmount = value;
                RaiseNotifyPropertyChanged("RepayAmount");
            }
        }
        /// <summary>
        /// 关闭窗口
        /// </summary>
        public IViewCommand CloseCommand
        {
            get
            {
                return new ActionCommand((obj) =>
                {
                    if (RepayAmountInputWindow != null)
                    {
                        RepayAmountInputWindow.Close();
                    }
                });
            }
        }
        /// <summary>
        /// 确认
        /// </summary>
        public IViewCommand ConfirmCommand
        {
            get
            {
                return new ActionCommand((obj) =>
                {
                    // Nothing happens if no window is attached.
                    if (RepayAmountInputWindow != null)
                    {
                        RepayAmountInputWindow.DialogResult = true;
                        RepayAmountInputWindow.Close();
                    }
                });
            }
        }
    }
}
