/*
 * Contract for a panel whose children can be reordered: a moving thumb plus an element-sorting
 * method.
 */
using System.Windows;

namespace PeltaLin.WPFControls
{
    public interface IMoveSortablePanel
    {
        MoveThumb MoveItem { get; set; }
        UIElement[] SortUIElementCollection();
    }
}
