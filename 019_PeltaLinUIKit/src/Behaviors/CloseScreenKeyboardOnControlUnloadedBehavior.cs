/*
 * Passes ScreenKeyboard.Close to its base class, ExecuteOneTimeTaskOnUnloadedBehavior, as the task
 * to run, and adds no logic of its own.
 */
using PeltaLin.UIKit.Behaviors;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.UIKit.Behaviors
{
    class CloseScreenKeyboardOnControlUnloadedBehavior : ExecuteOneTimeTaskOnUnloadedBehavior
    {
        public CloseScreenKeyboardOnControlUnloadedBehavior() : base( ScreenKeyboard.Close )
        {
        }
    }
}
