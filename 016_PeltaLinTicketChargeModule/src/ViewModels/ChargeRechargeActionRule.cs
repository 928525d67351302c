/*
 * Decides whether a balance-change record allows reprinting its recharge ticket.
 */
namespace PeltaLin.TicketChargeModule.ViewModels
{
    public static class ChargeRechargeActionRule
    {
        public static bool CanReprint(int type, int rechargeRefundStatus)
        {
            return type == 5 && rechargeRefundStatus != 1;
        }
    }
}
