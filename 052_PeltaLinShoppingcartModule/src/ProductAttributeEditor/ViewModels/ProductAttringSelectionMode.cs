using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using PeltaLin.ShoppingcartModule.Editors;

namespace PeltaLin.ShoppingcartModule.ProductAttributeEditor.ViewModels
{
    /// <summary>
    /// 商品属性列表选择模式
    /// </summary>
    [Serializable]
    public enum ProductAttringSelectionMode
    {
        /// <summary>
        /// 可选一条
        /// </summary>
        Single = 2,

        /// <summary>
        /// 可选多条
        /// </summary>
        Multiple = 1,
        /// <summary>
        /// 必须选一条
        /// </summary>
        SingleRequired = 4,
        /// <summary>
        /// 必须选多条
        /// </summary>
        MultipleRequired = 3,
    }
}
