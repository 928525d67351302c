/*
 * Declares an event type and an args type that adds no members to BaseWindowOwner.
 */
using PeltaLin.UIKit.Controls;
using System.Windows;
using System.Windows.Threading;

namespace PeltaLin.Domain.Events
{
    public class ProductionProductModuleEvent : BaseEvent<ProductionProductModuleArgs>
    {

    }
    public class ProductionProductModuleArgs:BaseWindowOwner
    {
       
    }
}
