using System.Windows;
using PeltaLin.Domain.Events;

namespace PosTouch.ViewModels.Customers.RechargeCard
{
    /// <summary>
    /// Base of the recharge screen's view models (the card and pass product searches and their items).
    /// </summary>
    public abstract class BaseRechargeViewModel<TViewModel> : BaseWinFormViewModel<TViewModel>
        where TViewModel : class
    {
    }

    /// <summary>
    /// The member recharge screen (RechargeCardPage, RechargeCardView); the page and view use no member of it.
    /// </summary>
    public class RechargeCardViewModel : BaseRechargeViewModel<RechargeCardViewModel>
    {
    }

    /// <summary>
    /// One card a member can recharge (a member card, a shopping card or a prepaid card): RechargeTypeTemplateSelector
    /// picks its template by Type (a prepaid card found by a search, IsSearch, has its own), and
    /// RechargeCardSearchViewModel finds it by RuleName among the cards not already found.
    /// </summary>
    public class RechargeCardItemViewModel : BaseRechargeViewModel<RechargeCardItemViewModel>
    {
        public string RuleName { get; set; }

        public RechargeType Type { get; set; }

        public bool IsSearch { get; set; }
    }

    /// <summary>
    /// One pass product a member can buy: RechargeTypeTemplateSelector picks its template by Type and IsSearch, and
    /// PassProductSearchViewModel finds it by Name among the ones not already found.
    /// </summary>
    public class PassProductItemViewModel : BaseRechargeViewModel<PassProductItemViewModel>
    {
        public string Name { get; set; }

        public RechargeType Type { get; set; }

        public bool IsSearch { get; set; }
    }

    /// <summary>
    /// One gift package of the recharge screen (RechargeTypeTemplateSelector's GiftPackage template).
    /// </summary>
    public class GiftPackageItemViewModel : BaseRechargeViewModel<GiftPackageItemViewModel>
    {
    }

    /// <summary>
    /// One privilege card rule of the recharge screen (RechargeTypeTemplateSelector's PrivilegeCard template).
    /// </summary>
    public class PrivilegeCardRuleViewModel : BaseRechargeViewModel<PrivilegeCardRuleViewModel>
    {
    }

    /// <summary>
    /// Moving a balance from one card to another (RechargeCardToCardWindow, which gives it its window while open).
    /// </summary>
    public class RechargeCardToCardViewModel : BaseRechargeViewModel<RechargeCardToCardViewModel>
    {
        public Window window;
    }
}
