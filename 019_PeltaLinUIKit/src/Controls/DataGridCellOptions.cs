/*
 * Adds no members of its own; everything it offers is inherited from ControlOptions.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;


namespace PeltaLin.UIKit.Controls
{
    public class DataGridCellOptions : ControlOptions
    {
    }
}
