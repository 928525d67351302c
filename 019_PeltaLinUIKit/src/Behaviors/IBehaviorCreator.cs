/*
 * Factory contract whose Create returns a System.Windows.Interactivity Behavior.
 */
using System.Windows.Interactivity;

namespace PeltaLin.UIKit.Behaviors
{
    public interface IBehaviorCreator
    {
        Behavior Create();
    }
}
