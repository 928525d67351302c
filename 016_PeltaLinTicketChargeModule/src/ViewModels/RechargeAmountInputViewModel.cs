/*
 * Drives the recharge amount dialog. It shows the charge person's balance and rejects a
 * non-positive amount on confirm. It also keeps a print-after-recharge option in system settings
 * through RechargePrintOptionHelper, whose "1"/"0" encoding is written back whenever the option is
 * assigned. Confirming sets DialogResult to true; closing does not.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.TicketChargeModule.Views;
using PeltaLin.UIKit.Controls;
using PosTouch;

namespace PeltaLin.TicketChargeModule.ViewModels
{
    public static class RechargePrintOptionHelper
    {
        public static bool Resolve(string value)
        {
            // Only the exact string "1" counts as enabled; null, empty or any other value means
            // off.
            return value == "1";
        }

        public static string ToSettingValue(bool value)
        {
            return value ? "1" : "0";
        }
    }

    /// <summary>
    /// 挂账充值金额输入窗口
    /// </summary>
    public class RechargeAmountInputViewModel : Bindable
    {
        public RechargeAmountInputWindow RechargeAmountInputWindow { get; set; }

        private readonly ISystemSettingRepository systemSettingRepository;

        private bool isPrintTicket;

        private decimal rechargeAmount;

        public RechargeAmountInputViewModel(ChargePeopleInfoViewModel chargePeopleInfo)
        {
            // The repository must be assigned before IsPrintTicket is set below, because that
            // setter writes the option back through it.
            systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
            // The balance stays 0 unless the person has a positive balance.
            if (chargePeopleInfo != null && chargePeopleInfo.AccountBalance > 0)
            {
                this.AccountBalance = chargePeopleInfo.AccountBalance;
            }
            // A missing setting reads as empty, so printing defaults to off; assigning through the
            // setter also stores the resolved value at once.
            IsPrintTicket = RechargePrintOptionHelper.Resolve(systemSettingRepository.GetValue(SystemSettingKey.ChargeRechargePrintTicket, string.Empty));
        }
        /// <summary>
        /// 挂账余额
        /// </summary>
        public decimal AccountBalance { get; set; }
        /// <summary>
        /// 充值后是否打印
        /// </summary>
        public bool IsPrintTicket
        {
            get { return isPrintTicket; }
            set
            {
                isPrintTicket = value;
                PersistPrintOption();
                RaiseNotifyPropertyChanged("IsPrintTicket");
            }
        }
        /// <summary>
        /// 入账金额
        /// </summary>
        public decimal RechargeAmount
        {
            get { return rechargeAmount; }
            set
            {
                rechargeAmount = value;
                RaiseNotifyPropertyChanged("RechargeAmount");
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
                    if (RechargeAmountInputWindow != null)
                    {
                        RechargeAmountInputWindow.Close();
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
                    // A zero or negative amount shows a message and keeps the dialog open.
                    if (RechargeAmount <= 0)
                    {
                        UIKit.Controls.MessageBox.Show(System.Windows.Window.GetWindow(RechargeAmountInputWindow), "充值金额输入异常，请确认！".Localize(),
                             "系统消息".Localize(), UIKit.Controls.MessageBoxButton.OK);
                        return;
                    }
                    if (RechargeAmountInputWindow != null)
                    {
                        // DialogResult true marks a confirmed recharge; CloseCommand closes
                        // without setting it.
                        RechargeAmountInputWindow.DialogResult = true;
                        RechargeAmountInputWindow.Close();
                    }
                });
            }
        }

        private void PersistPrintOption()
        {
            systemSettingRepository.Set(SystemSettingKey.ChargeRechargePrintTicket,
                RechargePrintOptionHelper.ToSettingValue(IsPrintTicket));
        }
    }
}
