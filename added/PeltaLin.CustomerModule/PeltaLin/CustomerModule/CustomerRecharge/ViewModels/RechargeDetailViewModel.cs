using PeltaLin.Core;
using PeltaLin.Domain.Events;

namespace PeltaLin.CustomerModule.CustomerRecharge.ViewModels
{
    /// <summary>
    /// What the recharge detail page shows (held in no part; written from PassProductRechargeItem and
    /// RechargeDetailContentTemplateSelector): the details of one recharge item and its kind, by which the page picks
    /// its template (a pass card's details here).
    /// </summary>
    public class RechargeDetailViewModel : Bindable
    {
        public RechargeDetailViewModel(PassProductDetailViewModel passProductDetail)
        {
            Detail = passProductDetail;
            Type = RechargeType.PassProduct;
        }

        public RechargeType Type { get; private set; }

        public object Detail { get; private set; }
    }
}
