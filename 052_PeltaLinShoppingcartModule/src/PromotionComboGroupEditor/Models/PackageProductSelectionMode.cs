using PeltaLin.Core;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using System;

namespace PeltaLin.ShoppingcartModule.PromotionComboGroupEditor.Models
{
    /// <summary>
    /// 任选商品的选择模式
    /// </summary>
    public enum PackageProductSelectionMode
    {
        /// <summary>
        /// 条目必选
        /// </summary>
        Required = 0,
        
        /// <summary>
        /// 单选
        /// </summary>
        Single = 2,
        
        /// <summary>
        /// 多选
        /// </summary>
        Multiple = 1
    }
}
