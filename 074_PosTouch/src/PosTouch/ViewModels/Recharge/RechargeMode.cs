/*
 * Names the two recharge targets, customer and shopping card, valued 0 and 1.
 */
namespace PosTouch.ViewModels.Recharge
{
    public enum RechargeMode
    {
        Customer,
        ShoppingCard
    };
}
