/*
 * Two plain data holders serve stocktaking. InventoryItemEx pairs a product with its cart quantity
 * and its changed quantity, and InventoryResultEx carries stock figures, a message and a
 * ProductStock.
 */
using PeltaLin;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PosTouch;
using System.Collections.Concurrent;
using System.Windows;
using System.Windows.Threading;

namespace PosTouch
{
    public class InventoryItemEx
    {
        /// <summary>
        /// 产品Uid
        /// </summary>
        public long ProductUId { get; set; }
        /// <summary>
        /// 在购物车中的数量
        /// </summary>
        public decimal QuantityInCart { get; set; }
        /// <summary>
        /// 盘点时更新的数量
        /// </summary>
        public decimal ChangeQuantity { get; set; }
        /// <summary>
        /// 对应产品实体
        /// </summary>
        public Product Product { get; set; }
    }
 
    internal class InventoryResultEx
    {
        public decimal Stock { get; set; }
        public decimal CurrentStock { get; set; }
        /// <summary>
        /// Starts empty rather than null, so callers can read it without a null check.
        /// </summary>
        public string Message { get; set; } = string.Empty;
        public ProductStock CaseItemProductStock { get; set; }
    }
}
