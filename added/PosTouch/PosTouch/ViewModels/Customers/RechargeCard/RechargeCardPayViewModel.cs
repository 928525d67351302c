namespace PosTouch.ViewModels.Customers.RechargeCard
{
    /// <summary>
    /// Paying a member-card recharge; RechargePayTypeTemplateSelector picks the recharge-payment template for it (and for its subclasses).
    /// </summary>
    public class RechargeCardPayViewModel : BaseWinFormViewModel<RechargeCardPayViewModel>
    {
    }
}
