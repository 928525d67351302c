/*
 * Adds no members of its own; column header options come from ButtonBaseOptions, its base.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;


namespace PeltaLin.UIKit.Controls
{
    public class DataGridColumnHeaderOptions : ButtonBaseOptions
    {
    }
}
