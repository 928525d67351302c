/*
 * A dialog for choosing which grid columns are visible and in what order, with static Load and
 * Save helpers that keep that choice as JSON in the system setting repository under a key the
 * caller supplies. The window works on two collections that share the same item instances.
 * Settings holds every column, while ConfigurableSettings holds only those not IsRequired and is
 * what the list edits. Every reorder, by the up and down buttons or by dragging, is applied to
 * both collections so they keep the same relative order. Visibility changes keep the count text
 * and the select-all box in step, and a flag stops the box's own event from feeding back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Newtonsoft.Json;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.CommonModule.Views
{
    /// <summary>
    /// 列表自定义列设置弹窗
    /// </summary>
    public partial class CustomGridColumnSettingWindow : WindowEx
    {
        /// <summary>
        /// Drag state shared by the three preview mouse handlers. Mouse down sets dragItem and the
        /// start point. Mouse move sets isDragging once the pointer passes the system drag
        /// distance, and tracks dragTargetItem. Mouse up applies the move and clears everything.
        /// </summary>
        private Point dragStartPoint;
        private CustomGridColumnSettingItem dragItem;
        private CustomGridColumnSettingItem dragTargetItem;
        private bool isDragging;
        /// <summary>
        /// Set while UpdateSelectionSummary assigns SelectAllCheckBox.IsChecked, so that
        /// SelectAllCheckBox_Changed ignores the change instead of rewriting every item's
        /// IsVisible.
        /// </summary>
        private bool isUpdatingSelectAll;

        /// <summary>
        /// 初始化列表自定义列设置弹窗
        /// </summary>
        /// <param name="settings">列设置集合</param>
        public CustomGridColumnSettingWindow(IEnumerable<CustomGridColumnSettingItem> settings)
        {
            // The collection is new, but its items are the caller's own instances, so IsVisible
            // edits reach those objects directly.
            Settings = new ObservableCollection<CustomGridColumnSettingItem>(settings);
            ConfigurableSettings = new ObservableCollection<CustomGridColumnSettingItem>(
                Settings.Where(item => !item.IsRequired)
            );
            InitializeComponent();
            DataContext = this;

            // Only configurable items are watched, so required columns never count toward the
            // summary.
            foreach (CustomGridColumnSettingItem settingItem in ConfigurableSettings)
            {
                settingItem.PropertyChanged += SettingItem_PropertyChanged;
            }

            // Keeps the count text current when the collection changes, including on each Move.
            ConfigurableSettings.CollectionChanged += (_, __) => UpdateSelectionSummary();
            UpdateSelectionSummary();
        }

        /// <summary>
        /// 全部列设置
        /// </summary>
        public ObservableCollection<CustomGridColumnSettingItem> Settings { get; private set; }

        /// <summary>
        /// 可配置列设置
        /// </summary>
        public ObservableCollection<CustomGridColumnSettingItem> ConfigurableSettings { get; private set; }

        /// <summary>
        /// 读取保存的列配置
        /// </summary>
        /// <param name="settingKey">配置键</param>
        /// <param name="defaults">默认列配置</param>
        /// <returns>合并后的列配置</returns>
        public static List<CustomGridColumnSettingItem> Load(string settingKey, IEnumerable<CustomGridColumnSettingItem> defaults)
        {
            // The list is copied but its items are not. IsVisible is written onto the caller's
            // default objects, and those same objects are returned.
            List<CustomGridColumnSettingItem> defaultItems = defaults.ToList();
            try
            {
                // Any failure, whether in the repository lookup or in the JSON, lands in the
                // catch, which returns the defaults.
                string value = ObjectsContainer.GetObject<ISystemSettingRepository>().GetValue(settingKey, string.Empty);
                List<CustomGridColumnSettingItem> savedItems = JsonConvert.DeserializeObject<List<CustomGridColumnSettingItem>>(value);
                if (savedItems == null || savedItems.Count == 0)
                {
                    return defaultItems;
                }

                // Saved order wins. Saved entries whose Name is not among the defaults are
                // dropped, and defaults missing from the saved list are appended in their default
                // order. Example: defaults A, B, C and saved C (hidden), X, A give C (hidden), A,
                // B.
                List<CustomGridColumnSettingItem> ordered = new List<CustomGridColumnSettingItem>();
                foreach (CustomGridColumnSettingItem savedItem in savedItems)
                {
                    CustomGridColumnSettingItem defaultItem = defaultItems.FirstOrDefault(item => item.Name == savedItem.Name);
                    if (defaultItem == null)
                    {
                        continue;
                    }

                    defaultItem.IsVisible = savedItem.IsVisible;
                    ordered.Add(defaultItem);
                }

                ordered.AddRange(defaultItems.Where(item => ordered.All(savedItem => savedItem.Name != item.Name)));
                return ordered;
            }
            catch
            {
                return defaultItems;
            }
        }

        /// <summary>
        /// 保存列配置
        /// </summary>
        /// <param name="settingKey">配置键</param>
        /// <param name="settings">列设置</param>
        public static void Save(string settingKey, IEnumerable<CustomGridColumnSettingItem> settings)
        {
            // Stores whatever sequence is given, required columns included if the caller passes
            // Settings. The third argument is the setting's description.
            ObjectsContainer.GetObject<ISystemSettingRepository>().Set(
                settingKey,
                JsonConvert.SerializeObject(settings),
                "烘焙列表自定义列配置"
            );
        }

        private void MoveUp_Click(object sender, RoutedEventArgs e)
        {
            // The clicked button's DataContext is the row's item. A context that is not an item
            // becomes null, which MoveItem rejects because IndexOf returns -1.
            MoveItem(((Button)sender).DataContext as CustomGridColumnSettingItem, -1);
        }

        private void MoveDown_Click(object sender, RoutedEventArgs e)
        {
            MoveItem(((Button)sender).DataContext as CustomGridColumnSettingItem, 1);
        }

        private void MoveItem(CustomGridColumnSettingItem item, int offset)
        {
            int index = ConfigurableSettings.IndexOf(item);
            int targetIndex = index + offset;
            // An offset of -1 moves up and 1 moves down. A move past either end of the
            // configurable list is ignored.
            if (index < 0 || targetIndex < 0 || targetIndex >= ConfigurableSettings.Count)
            {
                return;
            }

            CustomGridColumnSettingItem targetItem = ConfigurableSettings[targetIndex];
            // Settings moves the item to its neighbour's position in Settings, not by one step, so
            // required columns between the two shift. Example: in Settings A, R, B with R
            // required, moving B up targets A at index 0, and Settings becomes B, A, R.
            Settings.Move(Settings.IndexOf(item), Settings.IndexOf(targetItem));
            ConfigurableSettings.Move(index, targetIndex);
            ColumnList.SelectedItem = item;
        }

        private void SelectAllCheckBox_Changed(object sender, RoutedEventArgs e)
        {
            // A null IsChecked, the three-state middle value, is ignored, as is any change that
            // UpdateSelectionSummary makes itself.
            if (isUpdatingSelectAll || SelectAllCheckBox.IsChecked == null)
            {
                return;
            }

            bool isChecked = SelectAllCheckBox.IsChecked.Value;
            foreach (CustomGridColumnSettingItem item in ConfigurableSettings)
            {
                item.IsVisible = isChecked;
            }

            UpdateSelectionSummary();
        }

        private void SettingItem_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(CustomGridColumnSettingItem.IsVisible))
            {
                UpdateSelectionSummary();
            }
        }

        private void UpdateSelectionSummary()
        {
            // The named elements come from InitializeComponent; until they exist, the summary is
            // skipped.
            if (SelectedCountText == null || SelectAllCheckBox == null)
            {
                return;
            }

            int selectedCount = ConfigurableSettings.Count(item => item.IsVisible);
            SelectedCountText.Text = string.Format(
                LocalizeExtensions.Localize("已选择 {0} 列，共 {1} 列"),
                selectedCount,
                ConfigurableSettings.Count
            );

            isUpdatingSelectAll = true;
            // The box is checked only when every configurable column is visible, and an empty list
            // counts as all selected because 0 equals 0. Example: with 3 of 5 visible, the text
            // shows 3 and 5 and the box is unchecked.
            SelectAllCheckBox.IsChecked = selectedCount == ConfigurableSettings.Count;
            isUpdatingSelectAll = false;
        }

        private void ColumnList_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DependencyObject source = e.OriginalSource as DependencyObject;
            // A drag can start only from elements marked through
            // ListViewDrapDropOptions.GetIsDrapDropElement. A press anywhere else clears dragItem,
            // so mouse move then does nothing.
            if (source == null || !ListViewDrapDropOptions.GetIsDrapDropElement(source))
            {
                dragItem = null;
                return;
            }

            dragStartPoint = e.GetPosition(ColumnList);
            ListViewItem listViewItem = FindVisualParent<ListViewItem>(source);
            dragItem = listViewItem == null ? null : listViewItem.DataContext as CustomGridColumnSettingItem;
            // The target starts as the dragged item itself, so releasing without reaching another
            // row moves nothing.
            dragTargetItem = dragItem;
            if (dragItem != null)
            {
                // Capturing the mouse keeps move and up events coming to the list even when the
                // pointer leaves it.
                ColumnList.CaptureMouse();
            }
        }

        private void ColumnList_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (isDragging && dragItem != null && dragTargetItem != null && dragItem != dragTargetItem)
            {
                int sourceIndex = Settings.IndexOf(dragItem);
                int targetIndex = Settings.IndexOf(dragTargetItem);
                if (sourceIndex >= 0 && targetIndex >= 0)
                {
                    // Settings.Move places the dragged item at the target's index and shifts the
                    // items in between. ConfigurableSettings gets the same move computed from its
                    // own indexes.
                    Settings.Move(sourceIndex, targetIndex);
                    ConfigurableSettings.Move(
                        ConfigurableSettings.IndexOf(dragItem),
                        ConfigurableSettings.IndexOf(dragTargetItem)
                    );
                    ColumnList.SelectedItem = dragItem;
                }
            }

            // This reset runs on every left-button release, dragged or not, and releases capture
            // only if the list holds it.
            isDragging = false;
            dragItem = null;
            dragTargetItem = null;
            DragPreviewPopup.IsOpen = false;
            if (ColumnList.IsMouseCaptured)
            {
                ColumnList.ReleaseMouseCapture();
            }
        }

        private void ColumnList_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (dragItem == null || e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            Point point = e.GetPosition(ColumnList);
            // Until isDragging is set, movement below the system minimum drag distance on both
            // axes counts as a click. Once it is set, this check is skipped.
            if (!isDragging &&
                Math.Abs(point.X - dragStartPoint.X) < SystemParameters.MinimumHorizontalDragDistance &&
                Math.Abs(point.Y - dragStartPoint.Y) < SystemParameters.MinimumVerticalDragDistance)
            {
                return;
            }

            isDragging = true;
            DragPreviewText.Text = dragItem.Caption;
            // The preview follows the pointer, offset by 12 units on each axis.
            DragPreviewPopup.HorizontalOffset = point.X + 12;
            DragPreviewPopup.VerticalOffset = point.Y + 12;
            DragPreviewPopup.IsOpen = true;

            // Hit-testing at the pointer finds the row under it. Over a gap or any area that is
            // not a row, the last target is kept.
            ListViewItem targetListViewItem = FindVisualParent<ListViewItem>(ColumnList.InputHitTest(point) as DependencyObject);
            CustomGridColumnSettingItem targetItem = targetListViewItem == null ? null : targetListViewItem.DataContext as CustomGridColumnSettingItem;
            if (targetItem != null)
            {
                dragTargetItem = targetItem;
                ColumnList.SelectedItem = targetItem;
            }

            // Once past the threshold, each move is marked handled while a drag item is held.
            e.Handled = true;
        }

        private static T FindVisualParent<T>(DependencyObject source) where T : DependencyObject
        {
            // The walk starts at source itself, so a ListViewItem passed in is returned as is. A
            // null source or no match gives null.
            DependencyObject parent = source;
            while (parent != null)
            {
                T result = parent as T;
                if (result != null)
                {
                    return result;
                }

                parent = VisualTreeHelper.GetParent(parent);
            }

            return null;
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// Neither button writes to the repository; each only sets DialogResult.
        /// </summary>
        private void Save_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
