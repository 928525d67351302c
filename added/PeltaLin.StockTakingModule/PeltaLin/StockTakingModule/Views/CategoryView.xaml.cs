/*
 * Shows the top-level categories for selection and, on start, hands each chosen one with all its
 * descendant category ids to the count page. Categories are loaded once in the constructor, and
 * Descendants walks that loaded list recursively, so later changes are not seen until a new view
 * is made. CloseCallback lets the host close this view before the count page opens.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PeltaLin.StockTakingModule.Views
{
    /// <summary>
    /// Picks the top-level categories to count (each with its sub-categories) and opens the count
    /// page on them.
    /// </summary>
    public partial class CategoryView : UserControl
    {
        /// <summary>
        /// The full flat list, loaded once, which Descendants searches for children.
        /// </summary>
        private readonly List<Category> categories;
        private readonly ObservableCollection<CategoryItemViewModel> topLevel;

        public CategoryView()
        {
            InitializeComponent();
            // A missing repository or a null result gives an empty list and so an empty picker.
            categories = (ObjectsContainer.GetObject<ICategoryRepository>(false)?.GetALLCategorys() ?? Enumerable.Empty<Category>()).ToList();
            // parentId 0 marks a top-level category; TopParentUid is set to the category's own
            // uid.
            topLevel = new ObservableCollection<CategoryItemViewModel>(categories.Where(o => o.parentId == 0)
                .Select(o => new CategoryItemViewModel { Uid = o.uid, Name = o.name, TopParentUid = o.uid }));
            CategoryList.ItemsSource = topLevel;
        }

        public Action CloseCallback { get; set; }

        private void BtnStart(object sender, RoutedEventArgs e)
        {
            var chosen = topLevel.Where(o => o.Selected).Select(o => new CategoryTopLevelItem
            {
                Uid = o.Uid,
                ShowUid = o.Uid,
                Name = o.Name,
                ChildrenList = Descendants(o.Uid).ToList(),
            }).ToList();
            // With nothing selected, a message is shown and the view stays open.
            if (chosen.Count == 0)
            {
                StockTakingController.Current.AppMessageBox_Show("请选择要盘点的分类".Localize());
                return;
            }
            // Closes this view first, then opens the count page with the chosen list.
            CloseCallback?.Invoke();
            StockTakingController.Current.ShowPageStoreView(chosen, false);
        }

        /// <summary>
        /// Depth-first and lazy: with 2 under 1 and 3 under 2, Descendants(1) yields 2 then 3; a
        /// category naming itself as parent is skipped.
        /// </summary>
        private IEnumerable<long> Descendants(long parentUid)
        {
            foreach (var child in categories.Where(o => o.parentId == parentUid && o.uid != parentUid))
            {
                yield return child.uid;
                foreach (var uid in Descendants(child.uid))
                {
                    yield return uid;
                }
            }
        }

        private void BtnClose(object sender, RoutedEventArgs e)
        {
            CloseCallback?.Invoke();
        }
    }
}
