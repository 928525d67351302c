/*
 * Builds and prints the credit recharge ticket. Callers build a RechargeTicketTemplate either from
 * a recharge just made, deriving the new balance, or from a stored balance change log, taking its
 * three amounts as logged. Both paths go through BuildTemplate, which adds the store name. Print
 * then hands the template to the app printer with a new RechargeTicketDataReader that supplies the
 * layout.
 */
using PeltaLin.Domain.Objects;
using PosTouch;
using PosTouch.P;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using System;

namespace PeltaLin.TicketChargeModule.Printer
{
    /// <summary>
    /// 挂账充值小票打印入口。
    /// 业务逻辑：
    /// 1. 根据充值结果或余额变更日志构建统一的打印模板对象。
    /// 2. 调用公共打印框架输出小票。
    /// </summary>
    public static class RechargeTicketPrinter
    {
        public static RechargeTicketTemplate BuildFromRecharge(
            string subjectName,
            decimal beforeBalance,
            decimal rechargeAmount,
            DateTime rechargeTime,
            string cashierName,
            string cashierJobNumber)
        {
            // The after balance is derived here, e.g. 200.00 before plus a 50.00 recharge gives
            // 250.00.
            var afterBalance = beforeBalance + rechargeAmount;
            return BuildTemplate(subjectName, beforeBalance, rechargeAmount, afterBalance, rechargeTime, cashierName, cashierJobNumber);
        }

        public static RechargeTicketTemplate BuildFromBalanceLog(
            string subjectName,
            DebtSubjectBalanceChangeLogBo balanceLog,
            string cashierName,
            string cashierJobNumber)
        {
            if (balanceLog == null)
            {
                throw new ArgumentNullException(nameof(balanceLog));
            }

            // Amounts and time come straight from the log and are not recomputed, so the printed
            // after balance is the logged newBalance.
            return BuildTemplate(
                subjectName,
                balanceLog.oldBalance,
                balanceLog.changeBalance,
                balanceLog.newBalance,
                balanceLog.datetime,
                cashierName,
                cashierJobNumber);
        }

        public static void Print(RechargeTicketTemplate template)
        {
            if (template == null)
            {
                throw new ArgumentNullException(nameof(template));
            }

            AppPrinter.getAppPrinter().AddTagTicketItem(PrintAction.None, template, new RechargeTicketDataReader());
        }

        private static RechargeTicketTemplate BuildTemplate(
            string subjectName,
            decimal beforeBalance,
            decimal rechargeAmount,
            decimal afterBalance,
            DateTime rechargeTime,
            string cashierName,
            string cashierJobNumber)
        {
            var ticketTemplate = new RechargeTicketTemplate();
            ticketTemplate.SetTemplate(
                subjectName,
                beforeBalance,
                rechargeAmount,
                afterBalance,
                rechargeTime,
                cashierName,
                cashierJobNumber,
                ResolveStoreName());
            return ticketTemplate;
        }

        private static string ResolveStoreName()
        {
            try
            {
                var owner = SecurityContext.Account;
                // An absent account, or any exception while reading it, yields an empty store
                // name, so the ticket still builds without store context.
                return owner == null ? string.Empty : owner.Company;
            }
            catch
            {
                return string.Empty;
            }
        }
    }
}
