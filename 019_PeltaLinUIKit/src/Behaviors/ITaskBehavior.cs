/*
 * Internal contract giving task behaviors a read-only string Id.
 */
using System.Windows;

namespace PeltaLin.UIKit.Behaviors
{
    interface ITaskBehavior
    {
        string Id { get; }
    }
}
