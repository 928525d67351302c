/*
 * Declares the bonus and achievement kinds, numbered from one upward.
 */
namespace PeltaLin.GuiderModule.Models {
    using System;

    [Serializable]
    public enum BonusMode {
        SaleAchievement = 1, LaborAchievement, SaleBonus, LaborBonus, CustomerRechargeAchievement, CustomerRechargeBonus, ShoppingCardRechargeAchievement, ShoppingCardRechargeBonus
    }
}
