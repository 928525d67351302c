/*
 * Plain record that links a cashier uid to a promotion rule uid, alongside an id, a user id and a
 * uid.
 */
namespace PeltaLin.Domain.Objects
{
    public class PromotionAssignCashierInfo
    {
        public int Id { get; set; }

        public int UserId { get; set; }

        public long Uid { get; set; }

        public long CashierUid { get; set; }

        public long PromotionRuleUid { get; set; }
    }
}
