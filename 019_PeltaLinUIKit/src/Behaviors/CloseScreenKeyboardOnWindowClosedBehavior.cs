/*
 * Passes ScreenKeyboard.Close to ExecuteOneTimeTaskOnWindowClosedBehavior as its task and adds no
 * logic of its own.
 */
using PeltaLin.UIKit.Behaviors;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.UIKit.Behaviors
{
    class CloseScreenKeyboardOnWindowClosedBehavior : ExecuteOneTimeTaskOnWindowClosedBehavior
    {
        public CloseScreenKeyboardOnWindowClosedBehavior() : base( ScreenKeyboard.Close )
        {
        }
    }
}
