/*
 * Lets an element name the UIElement that should receive keyboard focus.
 */
using System.Windows;

namespace PeltaLin.UIKit.Behaviors
{
    interface IKeyboardFocusableElement
    {
        UIElement GetNeedFocusElement();
    }
}
