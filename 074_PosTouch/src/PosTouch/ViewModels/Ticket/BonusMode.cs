using System;

namespace PosTouch.ViewModels.Ticket
{
    /// <summary>
    /// Members after LaborBonus take implicit values 5 to 8, so CustomerRechargeAchievement is 5.
    /// The type is serializable, so inserting or reordering members changes stored numbers.
    /// </summary>
    [Serializable]
    public enum BonusMode
    {
        /// <summary>
        /// 销售分成
        /// </summary>
        SaleAchievement = 1,
        /// <summary>
        /// 人工分成
        /// </summary>
        LaborAchievement = 2,
        /// <summary>
        /// 销售奖金
        /// </summary>
        SaleBonus = 3,
        /// <summary>
        /// 人工奖金
        /// </summary>
        LaborBonus = 4,
        /// <summary>
        /// 充值金额分成
        /// </summary>
        CustomerRechargeAchievement,
        /// <summary>
        /// 充值金额奖金
        /// </summary>
        CustomerRechargeBonus,
        /// <summary>
        /// 储值卡分成
        /// </summary>
        ShoppingCardRechargeAchievement,
        /// <summary>
        /// 储值卡充值奖金
        /// </summary>
        ShoppingCardRechargeBonus
    }
}
