/*
 * Decides whether a self-service order's seat fee line must be rebuilt, and at what unit price and
 * quantity. BuildPlan returns an empty plan (ShouldResetSeatFee false, zeros) whenever nothing
 * should change.
 */
namespace PeltaLin.Domain.Objects
{
    public class SelfServiceOrderSeatFeeAppendPlan
    {
        public bool ShouldResetSeatFee { get; set; }

        public decimal SeatFeeUnitPrice { get; set; }

        public decimal SeatFeeQuantity { get; set; }
    }

    public static class SelfServiceOrderSeatFeeAppendHelper
    {
        public static SelfServiceOrderSeatFeeAppendPlan BuildPlan(decimal? tableSeatFee, int peopleNum, int oldPeopleCount, bool hasExistingSeatFeeItem)
        {
            // A missing or non-positive table seat fee, or no diners, means there is no seat fee
            // to charge.
            if (!tableSeatFee.HasValue || tableSeatFee.Value <= 0)
            {
                return new SelfServiceOrderSeatFeeAppendPlan();
            }

            if (peopleNum <= 0)
            {
                return new SelfServiceOrderSeatFeeAppendPlan();
            }

            // A seat fee is rebuilt when the head count changed or when no seat fee line exists
            // yet, even if the count is unchanged.
            if (peopleNum == oldPeopleCount && hasExistingSeatFeeItem)
            {
                return new SelfServiceOrderSeatFeeAppendPlan();
            }

            // Example: a fee of 5 with peopleNum 4 and oldPeopleCount 3 gives a reset at unit
            // price 5 and quantity 4.
            return new SelfServiceOrderSeatFeeAppendPlan
            {
                ShouldResetSeatFee = true,
                SeatFeeUnitPrice = tableSeatFee.Value,
                SeatFeeQuantity = peopleNum
            };
        }
    }
}
