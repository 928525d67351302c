/*
 * Serializable record of one debt subject: ids, name, arrears, debt, recharge and refund totals,
 * and balance, all decimals whose relations nothing here enforces.
 */
using System;

namespace PosTouch
{
    [Serializable]
    class DebtSubjectInfo
    {
        public decimal amountInArrear { get; set; }
        public string subjectName { get; set; }
        public long subjectUid { get; set; }
        public long subjectUserId { get; set; }
        public decimal totalDebtAmount { get; set; }
        public decimal totalRechargeAmount { get; set; }
        public decimal totalRefundAmount { get; set; }
        public decimal accountBalance { get; set; }
    }
}
