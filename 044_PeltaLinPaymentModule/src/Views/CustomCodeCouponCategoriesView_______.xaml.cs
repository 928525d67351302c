/*
 * Shows coupon-code categories in a wrapping panel and, unless expanded, keeps only about two rows
 * visible, choosing rows that include the selected category. Once the panel has loaded, the Loaded
 * handler decides whether anything overflows and records that in CanShowMore. It then calls
 * MakeSelectedCategoryControlVisible, which groups children into rows by their bottom Y and
 * collapses or shows whole rows. The show-more toggle flips ShowMore and runs the same routine
 * again, so every visibility change goes through it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// CustomCodeCouponCategoriesView_自定义码分类.xaml 的交互逻辑
    /// </summary>
    public partial class CustomCodeCouponCategoriesView : UserControl
    {
        /// <summary>
        /// Captured in the Loaded handler and required by MakeSelectedCategoryControlVisible, which
        /// throws while this is null or not loaded.
        /// </summary>
        WrapPanelEx _wrapPanel;

        public CustomCodeCouponCategoriesView()
        {
            InitializeComponent();
        }

        public static readonly DependencyProperty CustomCodeCouponCategoriesProperty = DependencyProperty.Register(
            "CustomCodeCouponCategories", typeof(IEnumerable<CustomCodeCouponCategoryViewModel>), typeof(CustomCodeCouponCategoriesView), new PropertyMetadata(null));

        public IEnumerable<CustomCodeCouponCategoryViewModel> CustomCodeCouponCategories
        {
            get { return (IEnumerable<CustomCodeCouponCategoryViewModel>)GetValue(CustomCodeCouponCategoriesProperty); }
            set { SetValue(CustomCodeCouponCategoriesProperty, value); }
        }


        /// <summary>
        /// When true, every category is shown. When false, visibility is limited to a two-row
        /// window around the selected item.
        /// </summary>
        public static readonly DependencyProperty ShowMoreProperty = DependencyProperty.Register(
            "ShowMore", typeof(bool), typeof(CustomCodeCouponCategoriesView), new PropertyMetadata(false));

        public bool ShowMore
        {
            get { return (bool)GetValue(ShowMoreProperty); }
            set { SetValue(ShowMoreProperty, value); }
        }


        /// <summary>
        /// Read-only outside the class and set only by the Loaded handler. ShowMoreClick does
        /// nothing while this is false.
        /// </summary>
        private static readonly DependencyPropertyKey CanShowMorePropertyKey = DependencyProperty.RegisterReadOnly(
            "CanShowMore", typeof(bool), typeof(CustomCodeCouponCategoriesView), new PropertyMetadata(false));

        public static DependencyProperty CanShowMoreProperty = CanShowMorePropertyKey.DependencyProperty;

        public bool CanShowMore
        {
            get { return (bool)GetValue(CanShowMoreProperty); }
            private set { SetValue(CanShowMorePropertyKey, value); }
        }


        /// <summary>
        /// Works out whether the panel overflows. It does if some child is already collapsed, or if
        /// the bottom edge of the last child lies more than 72 units below the panel's top.
        /// </summary>
        private void WrapPanelExLoadedHandler(object sender, RoutedEventArgs e)
        {
            CanShowMore = false;

            var panel = sender as WrapPanelEx;
            _wrapPanel = panel;

            if (panel != null)
            {
                if (panel.Children.Count > 0)
                {
                    if (panel.Children.OfType<FrameworkElement>().Where(o => o.Visibility == Visibility.Collapsed).Any())
                    {
                        this.CanShowMore = true;
                    }
                    else
                    {
                        var lastChild = panel.Children[panel.Children.Count - 1] as FrameworkElement;
                        if (lastChild != null)
                        {
                            if (lastChild.TranslatePoint(new Point(0, lastChild.ActualHeight), panel).Y > 72)
                            {
                                this.CanShowMore = true;
                            }
                        }
                    }
                }

                if (!CanShowMore)
                {
                    // With no overflow, the fixed height is cleared to NaN so the control sizes to
                    // its content.
                    ItemsControl.Height = Double.NaN;
                }
            }

            // Runs after CanShowMore is settled. The panel is loaded at this point, so the
            // method's guards pass.
            MakeSelectedCategoryControlVisible();
        }

        private void ShowMoreClick(object sender, RoutedEventArgs e)
        {
            if (CanShowMore)
            {
                this.ShowMore = !this.ShowMore;
                MakeSelectedCategoryControlVisible();
            }
        }


        /// <summary>
        /// Throws InvalidOperationException if called before the panel has loaded. Rows are found
        /// by comparing each child's bottom Y with the previous child's: an equal value means the
        /// same row, any change starts a new row numbered from 1.
        /// </summary>
        private void MakeSelectedCategoryControlVisible()
        {
            if (_wrapPanel == null) throw new InvalidOperationException();
            if (!_wrapPanel.IsLoaded) throw new InvalidOperationException();

            if (ShowMore)
            {
                foreach (var item in _wrapPanel.Children.OfType<FrameworkElement>())
                {
                    item.Visibility = Visibility.Visible;
                }
            }
            else
            {
                // Maps a row number, starting at 1, to the children in that row, in panel order.
                Dictionary<int, List<FrameworkElement>> dict = new Dictionary<int, List<FrameworkElement>>();
                FrameworkElement selectedCtrl = null;
                double? prePoint = null;
                int page = 0;
                foreach (var item in _wrapPanel.Children.OfType<FrameworkElement>())
                {
                    var data = item.DataContext as CustomCodeCouponCategoryViewModel;
                    // Records the last child whose view model reports IsSelected. Children with no
                    // such view model are never chosen.
                    if (data?.IsSelected ?? false)
                    {
                        selectedCtrl = item;
                    }

                    var point = item.TranslatePoint(new Point(0, item.ActualHeight), _wrapPanel).Y;


                    if (prePoint == null)
                    {
                        page++;

                        prePoint = point;

                        if (!dict.ContainsKey(page))
                        {
                            dict.Add(page, new List<FrameworkElement>());
                        }
                        dict[page].Add(item);
                    }
                    else
                    {
                        if (point == prePoint)
                        {
                            if (!dict.ContainsKey(page))
                            {
                                dict.Add(page, new List<FrameworkElement>());
                            }
                            dict[page].Add(item);
                        }
                        else
                        {
                            page++;

                            if (!dict.ContainsKey(page))
                            {
                                dict.Add(page, new List<FrameworkElement>());
                            }
                            dict[page].Add(item);

                            prePoint = point;
                        }
                    }
                }

                // The row count. Row groups are only read when a selected child was found, so an
                // empty panel never reaches the lookup.
                var maxPage = page;

                if (selectedCtrl != null)
                {
                    // The selected item is in the last row, so the last two rows are shown and
                    // earlier rows are collapsed. Example: with 4 rows, rows 3 and 4 are visible.
                    // With only 1 row, that row alone is visible.
                    if (dict[maxPage].Contains(selectedCtrl))
                    {
                        for (int i = maxPage; i > 0; i--)
                        {
                            foreach (var item in dict[i])
                            {
                                if (i == maxPage || maxPage - 1 > 0 && i == (maxPage - 1))
                                {
                                    item.Visibility = Visibility.Visible;
                                }
                                else
                                {
                                    item.Visibility = Visibility.Collapsed;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Finds the first row that holds the selected child.
                        int selectedPage = 0;
                        for (int i = 1; i <= maxPage; i++)
                        {
                            if (dict[i].Contains(selectedCtrl))
                            {
                                selectedPage = i;
                                break;
                            }
                        }

                        for (int i = 1; i <= maxPage; i++)
                        {
                            foreach (var item in dict[i])
                            {
                                // Selection in row 3 or later shows that row and the next one.
                                // Example: selected in row 4 of 6 shows rows 4 and 5. Selection in
                                // row 1 or 2 shows rows 1 and 2.
                                if (selectedPage > 2)
                                {
                                    if (i == selectedPage || i == (selectedPage + 1))
                                    {
                                        item.Visibility = Visibility.Visible;
                                    }
                                    else
                                    {
                                        item.Visibility = Visibility.Collapsed;
                                    }
                                }
                                else
                                {
                                    if (i <= 2)
                                    {
                                        item.Visibility = Visibility.Visible;
                                    }
                                    else
                                    {
                                        item.Visibility = Visibility.Collapsed;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Forces a layout pass so the new visibility is applied and positions are up to date
            // before the next pass reads them.
            _wrapPanel.UpdateLayout();
        }
    }
}
