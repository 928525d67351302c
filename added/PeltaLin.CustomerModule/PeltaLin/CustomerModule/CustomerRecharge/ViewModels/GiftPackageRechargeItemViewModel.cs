using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;

namespace PeltaLin.CustomerModule.CustomerRecharge.ViewModels
{
    /// <summary>
    /// A gift package on sale on the recharge screen (held in no part; written from RechargeTypeTemplateSelector,
    /// which gives it the gift package template): the package, its name and price.
    /// </summary>
    public class GiftPackageRechargeItemViewModel : BaseRechargeItemViewModel
    {
        public GiftPackageRechargeItemViewModel(GiftPackage giftPackage)
        {
            GiftPackage = giftPackage;
            Name = giftPackage.Name;
            Amount = giftPackage.SellPrice;
            Type = RechargeType.GiftPackage;
        }

        public GiftPackage GiftPackage { get; private set; }
    }
}
