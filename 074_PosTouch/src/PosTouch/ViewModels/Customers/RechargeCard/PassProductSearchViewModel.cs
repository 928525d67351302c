/*
 * Filters a supplied list of pass product item view models by a typed keyword for a search window.
 * Setting InputKey raises change notification and at once runs SearchCommand. That command
 * rebuilds the visible collection from the full list, and the collection's setter then recomputes
 * IsEnd. Clear empties both the key and the results, and Back closes the window field when it has
 * been set.
 */
using PeltaLin.Core;
using PosTouch.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace PosTouch.ViewModels.Customers.RechargeCard
{
    public class PassProductSearchViewModel : BaseRechargeViewModel<PassProductSearchViewModel>
    {
        /// <summary>
        /// Assigned from outside after construction; while it is null, BackCommand does nothing.
        /// </summary>
        public Window window;

        private string inputKey;
        private List<PassProductItemViewModel> allPassProductItemViewModels;
        private ObservableCollection<PassProductItemViewModel> passProductItemViewModels;
        private bool isEnd;

        public PassProductSearchViewModel(List<PassProductItemViewModel> passProductItemViewModels)
        {
            AllPassProductItemViewModels = passProductItemViewModels;
        }

        /// <summary>
        /// 输入框
        /// </summary>
        public string InputKey
        {
            get { return inputKey; }
            set
            {
                inputKey = value;

                this.NotifyPropertyChanged(o => o.InputKey);
                // Every change to the key re-runs the search, so the results follow the input as
                // it is typed.
                ViewCommandExecutor.RunCommand(SearchCommand, null);
            }
        }

        /// <summary>
        /// 搜索
        /// </summary>
        public IViewCommand SearchCommand => new ActionCommand<bool>((obj) =>
        {
            // An empty key shows no items rather than all of them. A key of only spaces passes
            // this check and trims to "", which every Name contains, so every item not flagged
            // IsSearch is listed.
            if (string.IsNullOrEmpty(InputKey))
            {
                PassProductItemViewModels = new ObservableCollection<PassProductItemViewModel>();
                return;
            }
            var keyword = InputKey.Trim();
            // Matching is a case-sensitive substring test on Name with the trimmed key; items
            // already flagged IsSearch are left out, so "ab" matches "Cab pass" but not "AB pass".
            var allviewmodels = AllPassProductItemViewModels?.Where(O => O.Name.Contains(keyword) && !O.IsSearch);
            PassProductItemViewModels = new ObservableCollection<PassProductItemViewModel>(allviewmodels);
        }, true);

        /// <summary>
        /// 清空
        /// </summary>
        public IViewCommand ClearCommand => new ActionCommand<bool>((obj) =>
        {
            // This assignment already runs the search, which empties the results through the
            // empty-key branch; the next line then sets an empty collection again.
            InputKey = string.Empty;

            PassProductItemViewModels = new ObservableCollection<PassProductItemViewModel>();
        }, true);

        /// <summary>
        /// 返回
        /// </summary>
        public IViewCommand BackCommand => new ActionCommand<bool>((obj) =>
        {
            window?.Close();
        }, true);
        /// <summary>
        /// 所有计次数据
        /// </summary>
        public List<PassProductItemViewModel> AllPassProductItemViewModels
        {
            get { return allPassProductItemViewModels; }
            set
            {
                allPassProductItemViewModels = value;
                this.NotifyPropertyChanged(T => T.AllPassProductItemViewModels);
            }
        }

        public ObservableCollection<PassProductItemViewModel> PassProductItemViewModels
        {
            get { return passProductItemViewModels; }
            set
            {
                passProductItemViewModels = value;

                // IsEnd is true only when the new collection holds at least one item; an empty or
                // null collection gives false.
                IsEnd = passProductItemViewModels?.Any() ?? false;
                this.NotifyPropertyChanged(T => T.PassProductItemViewModels);
            }
        }

        public bool IsEnd
        {
            get { return isEnd; }
            set
            {
                isEnd = value;
                this.NotifyPropertyChanged(o => o.IsEnd);
            }
        }
    }
}
