using System;

namespace PosTouch.ViewModels.TicketViewModels
{
    /// <summary>
    /// 提成模式
    /// </summary>
    [Serializable]
    public enum BonusMode
    {
        #region 业绩

        /// <summary>
        /// 销售业绩
        /// </summary>
        SaleAchievement = 1,

        /// <summary>
        /// 劳动力业绩
        /// </summary>
        LaborAchievement = 2,

        #endregion 业绩

        #region 提成

        /// <summary>
        /// 销售提成
        /// </summary>
        SaleBonus = 3,

        /// <summary>
        /// 劳动力提成
        /// </summary>
        LaborBonus = 4,

        #endregion 提成

        /// <summary>
        /// 客户储值提成
        /// </summary>
        CustomerRechargeAchievement=5,

        /// <summary>
        /// 员工储值提成
        /// </summary>
        CustomerRechargeBonus=6,
        
        /// <summary>
        /// 会员储值提成
        /// </summary>
        ShoppingCardRechargeAchievement=7,
        
        /// <summary>
        /// 会员佣金提成
        /// </summary>
        ShoppingCardRechargeBonus=8
    }
}
