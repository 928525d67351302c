using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.ShoppingcartModule.ProductAttributeEditor.ViewModels;
using System.Runtime.Remoting.Metadata.W3cXsd2001;

namespace PeltaLin.ShoppingcartModule.Editors
{
    /// <summary>
    /// 商品附加属性接口
    /// </summary>
    public interface IPriceItem
    {
        /// <summary>
        /// 计算子项原始小计
        /// </summary>
        /// <param name="quantity">主项数量</param>
        /// <returns>子项原始小计</returns>
        decimal CalculateSubItemOriginalSubtotal(decimal quantity);
        /// <summary>
        /// 计算子项禁用折扣时的原始小计
        /// </summary>
        /// <param name="quantity">主项数量</param>
        /// <returns>子项禁用折扣原始小计</returns>
        decimal CalculateSubItemDisableDiscountOriginalSubtotal(decimal quantity);
        /// <summary>
        /// 计算子项是否支持禁用折扣
        /// </summary>
        /// <returns>返回true表示子项支持禁用折扣</returns>
        bool DisableDiscountSubItem();
        /// <summary>
        /// 是否有子项
        /// </summary>
        /// <returns>返回true表示包含子项</returns>
        bool HasSubItem();
    }
}
