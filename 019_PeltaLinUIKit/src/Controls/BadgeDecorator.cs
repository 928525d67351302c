/*
 * Declares an internal class that has only an empty public constructor.
 */
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.UIKit.Controls
{
    internal class BadgeDecorator
    {
        public BadgeDecorator()
        {
        }
    }
}
