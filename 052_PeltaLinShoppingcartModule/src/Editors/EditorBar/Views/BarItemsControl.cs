/*
 * Works out how many editor-bar items fit vertically above a more button and sends the rest to an
 * overflow view. UpdateVisibleItems sets the visible view size from the control height and each
 * visible item's rectangle. UpdateOverflowItems then starts the overflow view where the visible
 * one ends. Each item container binds its visibility and enabled state to its item, so hidden
 * items stay in the sequence but collapse.
 */
using PeltaLin.ShoppingcartModule.Editors.EditorBar.ViewModels;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.Converters;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace PeltaLin.ShoppingcartModule.Editors.EditorBar.Views
{
    public class BarItemsControl : AdaptiveItemsContainerBase
    {

        /// <summary>
        /// Only height changes trigger a relayout, because the fit is measured along the vertical
        /// axis only.
        /// </summary>
        protected override void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if(e.HeightChanged)
                UpdateItemsLayout();
        }

        protected override void UpdateVisibleItems()
        {
            // With no more button there is nowhere for items to overflow to, so every item is
            // shown.
            if (!ShowMoreButton)
            {
                _visibleItems.ViewSize = -1;//-1表示充满整个控件
                return;
            }
            if (ActualHeight == 0)
            {
                //如果控件尺寸为0，则不显示任一项
                _visibleItems.ViewSize = 0;
                return;
            }
            var items = GetSourceItems();
            if (items == null || items.Count == 0)
            {
                _visibleItems.ViewSize = 0;
                return;
            }
            //这里需要计算出当前控件尺寸下最大可显示的项数（需要考虑可见性）
            double sumHeight = 0;
            double moreButtonHeight = 68;
            // The reserved height is taken off before fitting; for example, an ActualHeight of 400
            // leaves 332 for items.
            double totalHeight = ActualHeight - moreButtonHeight;
            int index = 0;
            foreach (ShoppingcartEditorBarItemViewModel item in items)
            {
                // Hidden items still advance index, so ViewSize stays a position in the full
                // source list rather than a count of shown items.
                if (!item.IsVisible)
                {
                    index++;
                    continue;
                }
                var rect = item.GetControlRect();
                // rect.Bottom is added to the running total, not the rect height. With Bottom 100
                // for each item and 332 available, 100, 200 and 300 fit, the fourth gives 400 >
                // 332, and ViewSize becomes 3.
                var sum = sumHeight + rect.Bottom;
                if (sum > totalHeight)
                    break;
                sumHeight = sum;
                index++;
            }
            _visibleItems.ViewSize = index;
        }
        protected override void UpdateOverflowItems()
        {
            // Nothing overflows when the visible view fills the control or already holds every
            // source item.
            if (_visibleItems.ViewSize == -1 || _visibleItems.ViewSize == _visibleItems.SourceCount)
            {
                _overflowItems.Offset = 0;
                _overflowItems.ViewSize = 0;
                return;
            }
            // The overflow view starts at the first item that did not fit, and -1 lets it take all
            // remaining items.
            _overflowItems.Offset = _visibleItems.ViewSize;
            _overflowItems.ViewSize = -1;//-1表示充满整个控件

        }
        protected override DependencyObject GetContainerForItemOverride()
        {
            var container = new ContentPresenter();
            container.SetBinding(Control.VisibilityProperty, new Binding("IsVisible") { Converter = new BooleanToVisibilityConverter() });
            container.SetBinding(Control.IsEnabledProperty, new Binding("IsEnabled"));
            return container;
        }
    }
}
