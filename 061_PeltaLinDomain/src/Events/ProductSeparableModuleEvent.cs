/*
 * Requests the separable-product module through a lazily created shared event; its args add no
 * members to BaseWindowOwner.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using System.Windows;

namespace PeltaLin.Domain.Events
{
    public class ProductSeparableModuleEvent : BaseEvent<ProductSeparableModuleArgs>
    {
        private static ProductSeparableModuleEvent current;
        public static ProductSeparableModuleEvent Current
        {
            get
            {
                // Lazily created once, then shared by every caller of Current.
                if (current == null)
                    current = new ProductSeparableModuleEvent();
                return current;
            }
        }

    }

    public class ProductSeparableModuleArgs : BaseWindowOwner
    {
        #region - Constructor -
        public ProductSeparableModuleArgs()
        {
        }
        #endregion - Constructor -
    }
}
