/*
 * Declares a toggle button subclass whose constructor only calls the base constructor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace PeltaLin.UIKit.Controls
{
    public class Badge : ToggleButton
    {
        public Badge() : base()
        {
        }
    }
}
