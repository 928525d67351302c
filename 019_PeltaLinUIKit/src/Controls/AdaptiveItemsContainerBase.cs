/*
 * Splits an ItemsControl's items into a visible view and an overflow view, two wrappers over one
 * shared source list, and exposes them through the read-only VisibleItems and OverflowItems
 * properties for the template to bind. Source items come from ItemsSource or, without it, from the
 * Visible UIElements and non-element items in Items, cached until items or a child's Visibility
 * change. Every change ends in UpdateItemsLayout, which lets a derived class size the visible
 * view, starts the overflow view right after it and shows the template's more button only when
 * overflow exists; clicking the button toggles the overflow popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using PeltaLin.UIKit.Collections;
using PeltaLin.UIKit.WeakEventManagers;
using System.Collections.Specialized;
using System.Windows.Interactivity;

namespace PeltaLin.UIKit.Controls
{
	[TemplatePart(Name = PART_MoreButton, Type = typeof(ButtonBase))]
	[TemplatePart(Name = PART_OverflowPopup, Type = typeof(Popup))]
	public class AdaptiveItemsContainerBase : ItemsControl
	{
		private const string PART_MoreButton = "PART_MoreButton";
		private const string PART_OverflowPopup = "PART_OverflowPopup";

		/// <summary>
		/// Template parts, null when the template lacks them; each use checks for null first.
		/// </summary>
		protected ButtonBase _moreButton;
		protected Popup _overflowPopup;

		/// <summary>
		/// One handler instance shared by every visibility listener.
		/// </summary>
		private EventHandler _childIsVisableChangedHandler;
		private DependencyPropertyValueChangedManager _childIsVisableChangedManager;
		/// <summary>
		/// Set for the whole of UpdateItemsLayout; InitializeCollections and
		/// ForceRefreshCollections do nothing while it is set.
		/// </summary>
		private bool _isUpdatingLayout = false;

		/// <summary>
		/// Null until InitializeCollections runs, and UpdateItemsLayout does nothing while either
		/// is null.
		/// </summary>
		protected ZeroCopyCollection _visibleItems;
		protected ZeroCopyCollection _overflowItems;

		// 简单缓存：只在必要时失效
		private IList _cachedSourceItems;
		/// <summary>
		/// Only the Items path uses this cache; ItemsSource is read again on every call.
		/// </summary>
		private bool _sourceItemsCacheValid = false;

		#region Dependency Properties

		public static readonly DependencyProperty MoreButtonStyleProperty =
			DependencyProperty.Register(nameof(MoreButtonStyle), typeof(Style), typeof(AdaptiveItemsContainerBase));

		public static readonly DependencyProperty MoreButtonContentProperty =
			DependencyProperty.Register(nameof(MoreButtonContent), typeof(object), typeof(AdaptiveItemsContainerBase), new PropertyMetadata("更多"));

		public static readonly DependencyProperty OverflowItemTemplateProperty =
			DependencyProperty.Register(nameof(OverflowItemTemplate), typeof(DataTemplate), typeof(AdaptiveItemsContainerBase));

		public static readonly DependencyProperty OverflowItemTemplateSelectorProperty =
			DependencyProperty.Register(nameof(OverflowItemTemplateSelector), typeof(DataTemplateSelector), typeof(AdaptiveItemsContainerBase));

		public static readonly DependencyProperty OverflowItemContainerStyleProperty =
			DependencyProperty.Register(nameof(OverflowItemContainerStyle), typeof(Style), typeof(AdaptiveItemsContainerBase));

		public static readonly DependencyProperty ShowMoreButtonProperty =
			DependencyProperty.Register(nameof(ShowMoreButton), typeof(bool), typeof(AdaptiveItemsContainerBase), new PropertyMetadata(true));

		public static readonly DependencyPropertyKey VisibleItemsPropertyKey =
			DependencyProperty.RegisterReadOnly(
				nameof(VisibleItems),
				typeof(IEnumerable),
				typeof(AdaptiveItemsContainerBase),
				new PropertyMetadata(null));

		public static readonly DependencyProperty VisibleItemsProperty = VisibleItemsPropertyKey.DependencyProperty;

		public Style MoreButtonStyle
		{
			get => (Style)GetValue(MoreButtonStyleProperty);
			set => SetValue(MoreButtonStyleProperty, value);
		}

		public object MoreButtonContent
		{
			get => GetValue(MoreButtonContentProperty);
			set => SetValue(MoreButtonContentProperty, value);
		}

		public DataTemplate OverflowItemTemplate
		{
			get => (DataTemplate)GetValue(OverflowItemTemplateProperty);
			set => SetValue(OverflowItemTemplateProperty, value);
		}

		public DataTemplateSelector OverflowItemTemplateSelector
		{
			get => (DataTemplateSelector)GetValue(OverflowItemTemplateSelectorProperty);
			set => SetValue(OverflowItemTemplateSelectorProperty, value);
		}

		public Style OverflowItemContainerStyle
		{
			get => (Style)GetValue(OverflowItemContainerStyleProperty);
			set => SetValue(OverflowItemContainerStyleProperty, value);
		}

		public bool ShowMoreButton
		{
			get => (bool)GetValue(ShowMoreButtonProperty);
			set => SetValue(ShowMoreButtonProperty, value);
		}

		public IEnumerable VisibleItems
		{
			get => (IEnumerable)GetValue(VisibleItemsProperty);
			private set => SetValue(VisibleItemsPropertyKey, value);
		}

		public static readonly DependencyPropertyKey OverflowItemsPropertyKey =
			DependencyProperty.RegisterReadOnly(
				nameof(OverflowItems),
				typeof(IEnumerable),
				typeof(AdaptiveItemsContainerBase),
				new PropertyMetadata(null));

		public static readonly DependencyProperty OverflowItemsProperty = OverflowItemsPropertyKey.DependencyProperty;

		public IEnumerable OverflowItems
		{
			get => (IEnumerable)GetValue(OverflowItemsProperty);
			private set => SetValue(OverflowItemsPropertyKey, value);
		}

		#endregion

		static AdaptiveItemsContainerBase()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(AdaptiveItemsContainerBase),
				new FrameworkPropertyMetadata(typeof(AdaptiveItemsContainerBase)));
		}

		public AdaptiveItemsContainerBase()
		{
			_childIsVisableChangedManager = new DependencyPropertyValueChangedManager(UIElement.VisibilityProperty);
			_childIsVisableChangedHandler = OnChildVisibilityChanged;
			SizeChanged += OnSizeChanged;
			Loaded += OnLoaded;
		}

		/// <summary>
		/// The old button's Click is detached before the parts are looked up again, so reapplying a
		/// template leaves no duplicate handler; the views are built before layout because
		/// UpdateItemsLayout skips while they are null.
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			if (_moreButton != null)
			{
				_moreButton.Click -= OnMoreButtonClick;
			}

			_moreButton = GetTemplateChild(PART_MoreButton) as ButtonBase;
			_overflowPopup = GetTemplateChild(PART_OverflowPopup) as Popup;

			if (_moreButton != null)
			{
				_moreButton.Click += OnMoreButtonClick;
			}

			InitializeCollections();
			UpdateItemsLayout();
		}

		/// <summary>
		/// A new ItemsSource means a new source list, so the cache is dropped and both views are
		/// rebuilt at size zero before laying out.
		/// </summary>
		protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
		{
			base.OnItemsSourceChanged(oldValue, newValue);
			InvalidateSourceItemsCache();
			InitializeCollections();
			UpdateItemsLayout();
		}

		protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
		{
			base.OnItemsChanged(e);
			HandleItemsVisibilityListening(e);
			InvalidateSourceItemsCache();
			UpdateItemsLayout();
		}

		protected virtual void OnSizeChanged(object sender, SizeChangedEventArgs e)
		{
			UpdateItemsLayout();
		}

		/// <summary>
		/// Attaches a visibility listener to each UIElement item, then lays out once the control is
		/// loaded.
		/// </summary>
		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			foreach (var item in Items)
			{
				if (item is UIElement elem)
				{
					AddVisibilityListener(elem);
				}
			}
			UpdateItemsLayout();
		}

		private void OnMoreButtonClick(object sender, RoutedEventArgs e)
		{
			if (_overflowPopup != null)
			{
				_overflowPopup.IsOpen = !_overflowPopup.IsOpen;
			}
		}

		private void AddVisibilityListener(UIElement element)
		{
			if (element == null) return;
			_childIsVisableChangedManager.AddListener(new DependencyPropertyValueChangedListener(element, _childIsVisableChangedHandler));
		}

		/// <summary>
		/// The change arguments are ignored; listeners are rebuilt from the whole Items collection
		/// and handed to the manager in one Reset.
		/// </summary>
		private void HandleItemsVisibilityListening(NotifyCollectionChangedEventArgs e)
		{
			var newlyAddedItems = new List<DependencyPropertyValueChangedListener>();
			foreach (var item in Items)
			{
				if (item is UIElement elem)
				{
					newlyAddedItems.Add(new DependencyPropertyValueChangedListener(elem, _childIsVisableChangedHandler));
				}
			}
			_childIsVisableChangedManager.Reset(newlyAddedItems);
		}

		/// <summary>
		/// A child changing Visibility changes which items count as source items, so the cache and
		/// views are rebuilt and the layout redone.
		/// </summary>
		private void OnChildVisibilityChanged(object sender, EventArgs e)
		{
			InvalidateSourceItemsCache();
			UpdateItemsLayout();
		}

		/// <summary>
		/// Both views start at offset 0 and size 0 over the same list, so nothing shows until
		/// UpdateItemsLayout sets their sizes.
		/// </summary>
		private void InitializeCollections()
		{
			if (_isUpdatingLayout) return;

			var sourceItems = GetSourceItems();
			if (sourceItems == null)
			{
				_visibleItems = null;
				_overflowItems = null;
				VisibleItems = null;
				OverflowItems = null;
			}
			else
			{
				// 每个集合都需要单独的包装，但引用相同的只读数据源
				_visibleItems = new ZeroCopyCollection(sourceItems, 0, 0);
				_overflowItems = new ZeroCopyCollection(sourceItems, 0, 0);
				VisibleItems = _visibleItems;
				OverflowItems = _overflowItems;
			}
		}

		/// <summary>
		/// An IList ItemsSource is returned as is, and any other sequence is copied into a new list
		/// on each call. From Items, a UIElement counts only when Visible, so Hidden and Collapsed
		/// children are left out, while data objects always count.
		/// </summary>
		protected IList GetSourceItems()
		{
			if (ItemsSource is not null)
			{
				return ItemsSource as IList ?? ItemsSource.Cast<object>().ToList();
			}

			if (_sourceItemsCacheValid && _cachedSourceItems != null)
            {
                return _cachedSourceItems;
            }

			List<object> items = new List<object>();

			foreach (var item in Items)
			{
				if (item is UIElement elem)
				{
					if (elem.Visibility == Visibility.Visible)
					{
						items.Add(item);
					}
				}
				else
				{
					items.Add(item);
				}
			}

			// 缓存结果
			_cachedSourceItems = items;
			_sourceItemsCacheValid = true;

			return items;
		}

		/// <summary>
		/// Dropping the cache also rewraps both views around a freshly built list.
		/// </summary>
		private void InvalidateSourceItemsCache()
		{
			_sourceItemsCacheValid = false;
			_cachedSourceItems = null;
			ForceRefreshCollections();
		}

		/// <summary>
		/// 强制刷新集合（布局更新期间跳过）
		/// </summary>
		private void ForceRefreshCollections()
		{
			// Skipped during a layout pass; otherwise the current visible size and the overflow
			// offset and size carry over onto the new list, for example 3 visible with overflow at
			// offset 3, until the next layout pass recomputes them.
			if (_visibleItems != null && _overflowItems != null && !_isUpdatingLayout)
			{
				// 保存当前的配置
				int currentVisibleSize = _visibleItems.ViewSize;
				int currentOverflowOffset = _overflowItems.Offset;
				int currentOverflowSize = _overflowItems.ViewSize;

				// 用新的数据重新创建集合包装
				var newSourceItems = GetSourceItems();
				if (newSourceItems != null)
				{
					_visibleItems = new ZeroCopyCollection(newSourceItems, 0, currentVisibleSize);
					_overflowItems = new ZeroCopyCollection(newSourceItems, currentOverflowOffset, currentOverflowSize);
					VisibleItems = _visibleItems;
					OverflowItems = _overflowItems;
				}
			}
		}

		/// <summary>
		/// Leaves the visible size unchanged; AdaptiveItemsContainer overrides it to count the
		/// items that fit.
		/// </summary>
		protected virtual void UpdateVisibleItems()
		{
			// 由派生类设置 _visibleItems.ViewSize
		}

		/// <summary>
		/// Overflow begins right after the last visible item: with 2 visible out of 5, Offset
		/// becomes 2.
		/// </summary>
		protected virtual void UpdateOverflowItems()
		{
			// 每次都重新计算偏移量和视图大小，不管其他属性是否有变化
			_overflowItems.Offset = _visibleItems.ViewSize;
			_overflowItems.ViewSize = -1;
		}

		/// <summary>
		/// The order matters: the overflow offset reads the visible size just set, and the button
		/// reads the overflow count just set. The flag is cleared in finally, so an exception
		/// cannot leave layout blocked.
		/// </summary>
		protected void UpdateItemsLayout()
		{
			if (_isUpdatingLayout || _visibleItems == null || _overflowItems == null) return;

			_isUpdatingLayout = true;
			try
			{
				UpdateVisibleItems();
				UpdateOverflowItems();
				UpdateMoreButtonVisibility();
			}
			finally
			{
				_isUpdatingLayout = false;
			}
		}

		/// <summary>
		/// The button is shown only when ShowMoreButton is true and the overflow view holds at
		/// least one item; otherwise it is collapsed, which is why GetMoreButtonSize has to unhide
		/// it to measure.
		/// </summary>
		protected void UpdateMoreButtonVisibility()
		{
			if (_moreButton != null)
			{
				bool hasOverflow = _overflowItems != null && _overflowItems.Count > 0;
				_moreButton.Visibility = ShowMoreButton && hasOverflow ? Visibility.Visible : Visibility.Collapsed;
			}
		}
	}
}
