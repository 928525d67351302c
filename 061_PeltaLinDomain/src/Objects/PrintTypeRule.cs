using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 打印类型 
    /// </summary>
    [Serializable]
    public class PrintTypeRule
    {
        /// <summary>
        /// 普通订单=1，扫码开台点菜单=2,扫码点餐单=3
        /// </summary>
        public int OrderType { get; set; }

        /// <summary>
        /// 形成厨打打印单=1 形成总单=2,不打印=3 形成厨打打印单+总单=5
        /// </summary>
        public int PrintType { get; set; }

        /// <summary>
        /// 是否可见
        /// </summary>
        public bool Visible { get; set; }
    }
}
