/*
 * Requests the product pack module through a lazily created shared event whose args add nothing
 * beyond BaseWindowOwner.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using System.Windows;
namespace PeltaLin.Domain.Events
{
    public class ProductPackModuleEvent : BaseEvent<ProductPackModuleArgs>
    {
        private static ProductPackModuleEvent current;
        public static ProductPackModuleEvent Current
        {
            get
            {
                // Created on first read; every later read returns this instance.
                if (current == null)
                    current = new ProductPackModuleEvent();
                return current;
            }
        }
    }

    public class ProductPackModuleArgs : BaseWindowOwner
    {
    }
}
