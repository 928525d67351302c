/*
 * Backs a touch-screen search over a fixed list of recharge card items passed in at construction.
 * Every change to InputKey immediately runs SearchCommand, which replaces the visible result
 * collection. Assigning that collection recomputes IsEnd, so bindings on IsEnd and on the results
 * refresh together. BackCommand closes whatever window the caller stored in the public window
 * field.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Core;
using PosTouch.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.ViewModels.Customers.RechargeCard
{
    public class RechargeCardSearchViewModel : BaseRechargeViewModel<RechargeCardSearchViewModel>
    {
        /// <summary>
        /// Assigned by the caller after construction; BackCommand does nothing while it is null.
        /// </summary>
        public Window window;
         private string inputKey;

        /// <summary>
        /// Full source list given to the constructor; searches filter it and never modify it.
        /// </summary>
        private List<RechargeCardItemViewModel> allRechargeCardItemViewModels;
        private ObservableCollection<RechargeCardItemViewModel> rechargeCardItemViewModels;
        private bool isEnd;

        /// <summary>
        /// The list is kept as given, with no copy; the visible results stay unset until the first
        /// search.
        /// </summary>
        public RechargeCardSearchViewModel(List<RechargeCardItemViewModel> rechargeCardItemViewModels)
        {
            this.AllRechargeCardItemViewModels = rechargeCardItemViewModels;
        }

        public string InputKey
        {
            get { return inputKey; }
            // The setter runs the search on every assignment, including the empty string set by
            // ClearCommand.
            set
            {
                inputKey = value;
                this.NotifyPropertyChanged(o => o.InputKey);
                ViewCommandExecutor.RunCommand(this.SearchCommand, null);
            }
        }


        public IViewCommand SearchCommand
        {
            get
            {
                // Each read of the property builds a new command instance.
                return new ActionCommand<bool>(obj =>
                {
                    // Null or empty input always yields an empty result list rather than the whole
                    // source list.
                    if (string.IsNullOrEmpty(InputKey))
                    {
                        this.RechargeCardItemViewModels = new ObservableCollection<RechargeCardItemViewModel>();
                    }
                    else
                    {
                        string keyword = InputKey.Trim();
                        // Matching is a case-sensitive substring test on the trimmed keyword, and
                        // items flagged IsSearch are always excluded; for example, "vip" matches a
                        // RuleName of "vip200" but not "VIP200".
                        var rechargeCardItemViewModels = AllRechargeCardItemViewModels?.Where(O => O.RuleName.Contains(keyword) && !O.IsSearch);
                        this.RechargeCardItemViewModels = new ObservableCollection<RechargeCardItemViewModel>(rechargeCardItemViewModels);
                    }
                }, true);
            }
        }


        public IViewCommand ClearCommand
        {
            get
            {
                return new ActionCommand<bool>(obj =>
                {
                    // Setting InputKey already triggers a search that empties the results; the
                    // next line assigns an empty list again.
                    InputKey = string.Empty;
                    this.RechargeCardItemViewModels = new ObservableCollection<RechargeCardItemViewModel>();
                }, true);
            }
        }

        public IViewCommand BackCommand
        {
            get
            {
                return new ActionCommand<bool>(obj =>
                {
                    this.window?.Close();

                }, true);
            }
        }

        public List<RechargeCardItemViewModel> AllRechargeCardItemViewModels
        {
            get { return allRechargeCardItemViewModels; }
            set
            {
                allRechargeCardItemViewModels = value;
                NotifyPropertyChanged(T => T.AllRechargeCardItemViewModels);
            }
        }

        public ObservableCollection<RechargeCardItemViewModel> RechargeCardItemViewModels
        {
            get { return rechargeCardItemViewModels; }
            set
            {
                rechargeCardItemViewModels = value;
                // IsEnd is true only when the new results contain at least one item, and false for
                // null or empty results.
                this.IsEnd = rechargeCardItemViewModels?.Any() == true;
                NotifyPropertyChanged(T => T.RechargeCardItemViewModels);
            }
        }

        public bool IsEnd
        {
            get { return isEnd;}
            set
            {
                isEnd = value;
                this.NotifyPropertyChanged(o => o.IsEnd);
            }
        }
    }
}
