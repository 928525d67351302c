/*
 * Works out how many fixed-size items fit along the container's main axis and writes that count
 * into the shared visible-items view, leaving the base class to place the rest in the overflow
 * view. Changes to ItemSize, Orientation or the main-axis dimension each start the base layout
 * pass, which calls UpdateVisibleItems here first. When items overflow and the more button is
 * enabled, the button's natural size is subtracted from the space before counting again.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using PeltaLin.UIKit.Collections;
using PeltaLin.UIKit.WeakEventManagers;

namespace PeltaLin.UIKit.Controls
{
	public class AdaptiveItemsContainer : AdaptiveItemsContainerBase
	{
		#region Dependency Properties

		/// <summary>
		/// Extent of one item along the main axis, 100 by default; zero or less makes
		/// UpdateVisibleItems show no items.
		/// </summary>
		public static readonly DependencyProperty ItemSizeProperty =
			DependencyProperty.Register(nameof(ItemSize), typeof(double), typeof(AdaptiveItemsContainer),
				new PropertyMetadata(100.0, OnItemSizeChanged));

		public static readonly DependencyProperty OrientationProperty =
			DependencyProperty.Register(nameof(Orientation), typeof(Orientation), typeof(AdaptiveItemsContainer),
				new PropertyMetadata(Orientation.Horizontal, OnOrientationChanged));

		public double ItemSize
		{
			get => (double)GetValue(ItemSizeProperty);
			set => SetValue(ItemSizeProperty, value);
		}

		public Orientation Orientation
		{
			get => (Orientation)GetValue(OrientationProperty);
			set => SetValue(OrientationProperty, value);
		}

		#endregion

		/// <summary>
		/// Lays out again only when the dimension along the current orientation changed, so a
		/// horizontal container ignores height changes and a vertical one ignores width changes.
		/// </summary>
		protected override void OnSizeChanged(object sender, SizeChangedEventArgs e)
		{
			bool orientationChanged = Orientation == Orientation.Horizontal && e.WidthChanged ||
					(Orientation == Orientation.Vertical && e.HeightChanged);

			if (orientationChanged)
			{
				UpdateItemsLayout();
			}
		}

		private static void OnItemSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (d is AdaptiveItemsContainer container)
			{
				container.UpdateItemsLayout();
			}
		}

		private static void OnOrientationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (d is AdaptiveItemsContainer container)
			{
				container.UpdateItemsLayout();
			}
		}

		protected override void UpdateVisibleItems()
		{
			// Space is taken along the main axis only; the cross-axis size never limits the count.
			double availableSize = Orientation == Orientation.Horizontal ? ActualWidth : ActualHeight;
			double itemSize = ItemSize;

			// With no space or no item size, both views are emptied and the button is updated
			// right away, since nothing can be placed.
			if (availableSize <= 0 || itemSize <= 0)
			{
				_visibleItems.ViewSize = 0;
				_overflowItems.ViewSize = 0;
				_overflowItems.Offset = 0;
				UpdateMoreButtonVisibility();
				return;
			}

			var sourceItems = GetSourceItems();
			if (sourceItems == null || sourceItems.Count == 0)
			{
				_visibleItems.ViewSize = 0;
				_overflowItems.ViewSize = 0;
				_overflowItems.Offset = 0;
				UpdateMoreButtonVisibility();
				return;
			}

			// 计算可用空间能放下多少个项：availableSize / ItemSize
			int visibleItemsCount = (int)Math.Floor(availableSize / itemSize);
			int totalItemsCount = sourceItems.Count;

			double moreButtonSize = GetMoreButtonSize();
			// Without overflow, the slot count can exceed the item count, for example 5 slots for
			// 3 items, so it is capped to the total further down.
			bool hasOverflow = totalItemsCount > visibleItemsCount;

			// 检查去掉more button空间后能放下多少个项
			if (hasOverflow && ShowMoreButton && moreButtonSize > 0)
			{
				// Example: width 350, ItemSize 100 and seven items give 3 slots and overflow; a
				// 60-wide button leaves 290, which floors to 2 visible items, and Math.Max keeps a
				// button wider than the space from giving a negative count.
				double avaliableSizeWithoutMoreButton = availableSize - moreButtonSize;
				visibleItemsCount = Math.Max(0, (int)Math.Floor(avaliableSizeWithoutMoreButton / itemSize));
			}

			// 调整确保不超过总数量
			visibleItemsCount = Math.Min(visibleItemsCount, totalItemsCount);

			// 更新集合，每次都强制更新确保响应属性变化
			_visibleItems.ViewSize = visibleItemsCount;
		}

		private double GetMoreButtonSize()
		{
			if (_moreButton == null || !ShowMoreButton) return 0;

			// An infinite measure returns the button's natural size; a collapsed button is briefly
			// made hidden so that it measures, since it has no arranged size.
			Visibility visibility = _moreButton.Visibility;
			if (visibility == Visibility.Collapsed)
				_moreButton.SetCurrentValue(UIElement.VisibilityProperty, Visibility.Hidden);
			_moreButton.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
			double size = Orientation == Orientation.Horizontal
				? _moreButton.DesiredSize.Width
				: _moreButton.DesiredSize.Height;
			// The button is collapsed again only if it was changed above, so a visible or hidden
			// button keeps its state.
			if (visibility == Visibility.Collapsed)
				_moreButton.SetCurrentValue(UIElement.VisibilityProperty, visibility);
			return size;
		}
	}
}
