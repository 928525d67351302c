namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 菜品制作状态
    /// </summary>
    public enum DishesStatus
    {
        /// <summary>
        /// The values are stored numbers; renumbering them would change the meaning of saved data.
        /// </summary>
        Normal = 0,
        /// <summary>
        /// 等叫
        /// </summary>
        DelayedProduction = 1,
        /// <summary>
        /// 急上
        /// </summary>
        UrgentProduction = 2,
        /// <summary>
        /// 制作中
        /// </summary>
        InProduction = 3,
        /// <summary>
        /// 已上 
        /// </summary>
        ServeOfFood = 4,
        /// <summary>
        /// 重印
        /// </summary>
        RePrint = 5,
        已下单挂起,
        已取消,
        未下单,
        /// <summary>
        /// 已确认（落单已确认）
        /// </summary>
        ConfirmedFixed = 9,
        /// <summary>
        /// 已落单未确认（显示催菜）
        /// </summary>
        NotConfirmed = 10,
        /// <summary>
        /// 出菜超时
        /// </summary>
        OutOfTime = 11,
    }
}
