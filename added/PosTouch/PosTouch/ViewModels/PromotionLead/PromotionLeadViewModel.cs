using System.Collections.Generic;
using cn.dalrerio.peltalin.checkout.vo;

namespace PosTouch.ViewModels.PromotionLead
{
    /// <summary>
    /// The promotion-lead dialog (PromotionLeadPage): the promotion rules the order could still match; the page
    /// sizes its window by their number.
    /// </summary>
    public class PromotionLeadViewModel : BaseWinFormViewModel<PromotionLeadViewModel>
    {
        public List<ExpectedMatchingRuleItem> ExpectedMatchingRuleItems { get; set; }
    }
}
