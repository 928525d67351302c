namespace PosTouch.ViewModels
{
    /// <summary>
    /// Choosing the guiders of a recharge (RechargeGuiderSelectorPage, RechargeGuiderSelectorView); the page and
    /// view use no member of it.
    /// </summary>
    public class RechargeGuiderSelectorViewModel : BaseWinFormViewModel<RechargeGuiderSelectorViewModel>
    {
    }
}
