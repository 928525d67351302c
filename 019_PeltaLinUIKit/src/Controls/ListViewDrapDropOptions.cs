/*
 * Adds drag-to-reorder to a ListView through attached properties. Enabling EnableDragReorder
 * subscribes four handlers; a left mouse press on an element whose inherited IsDrapDropElement is
 * true records the surrounding ListViewItem and its index in static fields, and the next mouse
 * move with the button held starts a drag carrying that container under the "ListViewItem" format.
 * On drop over another item of the same ListView, the bound ItemsSource, which must be an IList,
 * has the item removed and reinserted at the target index. The drag state is static, so all
 * ListViews share it and only one drag is tracked at a time.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Media;

namespace PeltaLin.UIKit.Controls
{
    public class ListViewDrapDropOptions
    {
        public static readonly DependencyProperty EnableDragReorderProperty =
            DependencyProperty.RegisterAttached("EnableDragReorder", typeof(bool), typeof(ListViewDrapDropOptions),
                new PropertyMetadata(false, OnEnableDragReorderChanged));

        /// <summary>
        /// Because the value inherits, setting it on an item template's root marks every element
        /// inside it as a drag handle.
        /// </summary>
        public static readonly DependencyProperty IsDrapDropElementProperty =
            DependencyProperty.RegisterAttached("IsDrapDropElement", typeof(bool), typeof(ListViewDrapDropOptions), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// Set on mouse down and cleared after DoDragDrop returns or on drop, so it is non-null
        /// only between press and drag end.
        /// </summary>
        private static ListViewItem _draggedItem;
        private static int _sourceIndex;
        private static bool _isDragging;

        public static bool GetEnableDragReorder(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnableDragReorderProperty);
        }

        public static void SetEnableDragReorder(DependencyObject obj, bool value)
        {
            obj.SetValue(EnableDragReorderProperty, value);
        }

        public static bool GetIsDrapDropElement(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsDrapDropElementProperty);
        }

        public static void SetIsDrapDropElement(DependencyObject obj, bool value)
        {
            obj.SetValue(IsDrapDropElementProperty, value);
        }

        private static void OnEnableDragReorderChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var listView = d as ListView;
            if (listView == null) return;

            bool enable = (bool)e.NewValue;
            if (enable)
            {
                listView.PreviewMouseLeftButtonDown += ListView_PreviewMouseLeftButtonDown;
                listView.PreviewMouseMove += ListView_PreviewMouseMove;
                listView.DragOver += ListView_DragOver;
                listView.Drop += ListView_Drop;
                // Without AllowDrop the ListView would not receive DragOver or Drop; disabling the
                // option later leaves AllowDrop as it is.
                listView.AllowDrop = true;
            }
            else
            {
                listView.PreviewMouseLeftButtonDown -= ListView_PreviewMouseLeftButtonDown;
                listView.PreviewMouseMove -= ListView_PreviewMouseMove;
                listView.DragOver -= ListView_DragOver;
                listView.Drop -= ListView_Drop;
            }
        }

        private static void ListView_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var dependencyObject = e.OriginalSource as DependencyObject;
            if (dependencyObject == null) return;

            if (GetIsDrapDropElement(dependencyObject))
            {
                var listView = sender as ListView;
                if (listView == null) return;

                // The search starts at the clicked element itself and walks up to the first
                // ListViewItem.
                _draggedItem = FindAncestor<ListViewItem>((DependencyObject)e.OriginalSource);
                if (_draggedItem != null)
                {
                    _sourceIndex = listView.ItemContainerGenerator.IndexFromContainer(_draggedItem);
                }
            }
        }

        private static void ListView_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // There is no minimum move distance, so the first move with the button held starts the
            // drag.
            if (_draggedItem != null && e.LeftButton == MouseButtonState.Pressed)
            {
                StartDrag(sender as ListView, e);
            }
        }

        private static void ListView_DragOver(object sender, DragEventArgs e)
        {
            var listView = sender as ListView;
            if (listView == null) return;

            // The drop is refused when the data is not in the "ListViewItem" format or when the
            // event Source is the dragged container itself.
            if (!e.Data.GetDataPresent("ListViewItem") || e.Source == _draggedItem)
            {
                e.Effects = DragDropEffects.None;
            }
            else
            {
                e.Effects = DragDropEffects.Move;
            }
        }

        private static void ListView_Drop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent("ListViewItem"))
            {
                var listView = sender as ListView;
                var targetItem = FindAncestor<ListViewItem>((DependencyObject)e.OriginalSource);
                if (targetItem != null)
                {
                    int targetIndex = listView.ItemContainerGenerator.IndexFromContainer(targetItem);

                    // Moves only within the ListView that owns the dragged item; e.g. items
                    // A,B,C,D with source 0 and target 2: removing A leaves B,C,D and inserting at
                    // 2 gives B,C,A,D, so A ends at the target index.
                    if (_sourceIndex != targetIndex && ItemsControl.ItemsControlFromItemContainer(_draggedItem) == listView)
                    {
                        var items = listView.ItemsSource as IList;
                        if (items != null)
                        {
                            var itemMovingItem = items[_sourceIndex];
                            items.RemoveAt(_sourceIndex);
                            items.Insert(targetIndex, itemMovingItem);

                            // Select the moved item at its new position
                            listView.SelectedIndex = targetIndex;
                        }
                    }
                }
            }
            // Cleared whether or not a move happened.
            _draggedItem = null;
            _isDragging = false;
        }

        private static void StartDrag(ListView listView, MouseEventArgs e)
        {
            if (_draggedItem == null) return;

            // Capture an image of the dragged item
            var renderBitmap = new RenderTargetBitmap((int)_draggedItem.ActualWidth, (int)_draggedItem.ActualHeight, 96, 96, PixelFormats.Pbgra32);
            renderBitmap.Render(_draggedItem);


            _isDragging = true;
            var dataObject = new DataObject("ListViewItem", _draggedItem);

            // Get the current position of the mouse cursor relative to the ListView
            var mousePosition = e.GetPosition(listView);

            // DoDragDrop blocks until the drop completes or is cancelled, so the state is cleared
            // below even when nothing was dropped.
            DragDrop.DoDragDrop(_draggedItem, dataObject, DragDropEffects.Move);
            _draggedItem = null;
            _isDragging = false;

        }

        /// <summary>
        /// Walks visual parents from the given element, including it, and returns null on reaching
        /// the root without a match.
        /// </summary>
        private static T FindAncestor<T>(DependencyObject current) where T : DependencyObject
        {
            while (current != null)
            {
                if (current is T)
                {
                    return (T)current;
                }
                current = VisualTreeHelper.GetParent(current);
            }
            return null;
        }
    }
}
