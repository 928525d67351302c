/*
 * Declares the product event, with a lazily created shared instance, and its argument, which takes
 * the product action in its constructor.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.Domain.Events
{
    /// <summary>
    /// 商品事件
    /// </summary>
    public class ProductModuleEvent : BaseEvent<ProductModuleArgs>
    {
        private static ProductModuleEvent current;

        public static ProductModuleEvent Current
        {
            get
            {
                // The instance is created on the first read of Current and returned on every later
                // read.
                if (current == null)
                    current = new ProductModuleEvent();
                return current;
            }
        }
    }

    /// <summary>
    /// 商品事件参数体
    /// </summary>
    public class ProductModuleArgs : BaseWindowOwner
    {
        public ProductModuleArgs(ProductEventAction eventAction)
        {
            this.EventAction = eventAction;
        }
        /// <summary>
        /// 商品操作类型
        /// </summary>
        public ProductEventAction EventAction { get; set; }
    }
}
