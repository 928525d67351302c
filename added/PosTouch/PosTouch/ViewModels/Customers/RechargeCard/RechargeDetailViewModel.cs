using PeltaLin.Domain.Events;

namespace PosTouch.ViewModels.Customers.RechargeCard
{
    /// <summary>
    /// The detail of a recharge (RechargeDetailPage): Type is the kind of card or product recharged, which picks
    /// the detail template (RechargeDetailContentTemplateSelector).
    /// </summary>
    public class RechargeDetailViewModel : BaseWinFormViewModel<RechargeDetailViewModel>
    {
        public RechargeType Type { get; set; }
    }
}
