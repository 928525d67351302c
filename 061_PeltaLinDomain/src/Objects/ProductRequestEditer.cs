using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 商品管理编辑信息
    /// </summary>
    [Serializable]
    public class ProductRequestEditer : Product
    {
       /// <summary>
        /// 售价
        /// </summary>
        public decimal sellPrice { get; set; }
    }
}
