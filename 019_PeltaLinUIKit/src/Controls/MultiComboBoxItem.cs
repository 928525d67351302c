/*
 * Container type for MultiComboBox items; it adds nothing to ComboBoxItem.
 */
using System.Windows.Controls;

namespace PeltaLin.UIKit.Controls
{
    public class MultiComboBoxItem : ComboBoxItem
    {
    }
}
