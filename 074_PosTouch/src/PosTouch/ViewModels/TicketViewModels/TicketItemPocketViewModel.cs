/*
 * Holds the list of pocket entries shown for a ticket item, built to end with one add entry, and
 * tracks the chosen pocket through each entry's IsSelect. The constructor builds the entries from
 * the given pockets, AddPocket inserts new entries ahead of the add entry, SelectPocketItem moves
 * the selection by Uid, and GetSelectPocket turns the selected entry back into a Pocket.
 */
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

namespace PosTouch.ViewModels.TicketViewModels
{
    public class TicketItemPocketViewModel : BaseWinFormViewModel<TicketItemPocketViewModel>
    {
        private ObservableCollection<TicketItemPocketItemViewModel> ticketItemPocketItemViewModels;

        public TicketItemPocketViewModel(IEnumerable<Pocket> pockets, Pocket selectedPocket)
        {
            TicketItemPocketItemViewModels = new ObservableCollection<TicketItemPocketItemViewModel>();

            // pockets is enumerated here by Count() and again by the loop below.
            if (pockets != null && pockets.Count() > 0)
            {
                List<TicketItemPocketItemViewModel> ticketPockets = new List<TicketItemPocketItemViewModel>();
                foreach (var pocket in pockets)
                {
                    ticketPockets.Add(new TicketItemPocketItemViewModel(this, pocket));
                }

                // The add entry goes last and is built with the number of real pockets before it.
                ticketPockets.Add(new TicketItemPocketAddItemViewModel(this, ticketPockets.Count));
                // With no requested pocket the first real pocket is selected; a requested pocket
                // with no matching Uid leaves nothing selected.
                if (selectedPocket == null)
                    ticketPockets.FirstOrDefault().IsSelect = true;
                else
                {
                    var pocket = ticketPockets.FirstOrDefault(T => T.Uid == selectedPocket.PocketUid);
                    if (pocket != null)
                        pocket.IsSelect = true;
                }
                TicketItemPocketItemViewModels = new ObservableCollection<TicketItemPocketItemViewModel>(ticketPockets);
            }
            else
            {
                // Without pockets, a single entry built with 0 is selected, followed by the add
                // entry built with 1.
                TicketItemPocketItemViewModels.Add(new TicketItemPocketItemViewModel(this, 0) { IsSelect = true });
                TicketItemPocketItemViewModels.Add(new TicketItemPocketAddItemViewModel(this, TicketItemPocketItemViewModels.Count));
            }
        }

        public ObservableCollection<TicketItemPocketItemViewModel> TicketItemPocketItemViewModels
        {
            get
            {
                return ticketItemPocketItemViewModels;
            }
            set
            {
                ticketItemPocketItemViewModels = value;
                // Bindings are notified only when the collection itself is replaced; items added
                // to it rely on the collection's own change events.
                this.NotifyPropertyChanged<TicketItemPocketViewModel>(T => T.TicketItemPocketItemViewModels);
            }
        }

        /// <summary>
        /// 获取当前选中的锅
        /// </summary>
        public Pocket GetSelectPocket()
        {
            // Never returns null: with no entries or no selected entry the caller gets a new,
            // unfilled Pocket.
            Pocket pocket = new Pocket();
            if (TicketItemPocketItemViewModels == null || TicketItemPocketItemViewModels.Count == 0)
                return pocket;

            var vm = TicketItemPocketItemViewModels.FirstOrDefault(T => T.IsSelect);
            if (vm != null)
            {
                pocket.PocketUid = vm.Uid;
                pocket.PocketName = vm.PocketName;
            }
            return pocket;
        }

        /// <summary>
        /// 添加锅
        /// </summary>
        public void AddPocket()
        {
            if (TicketItemPocketItemViewModels == null)
            {
                TicketItemPocketItemViewModels = new ObservableCollection<TicketItemPocketItemViewModel>();
                TicketItemPocketItemViewModels.Add(new TicketItemPocketAddItemViewModel(this, TicketItemPocketItemViewModels.Count));
            }
            // Counting the entries that are not add entries gives the index just ahead of the add
            // entry: with two pockets plus the add entry, the new entry is built with 2 and
            // inserted at index 2. It is not selected.
            var count = TicketItemPocketItemViewModels.Where(T => !(T is TicketItemPocketAddItemViewModel)).Count();
            TicketItemPocketItemViewModels.Insert(count, new TicketItemPocketItemViewModel(this, count));
        }

        /// <summary>
        /// 选择锅
        /// </summary>
        public void SelectPocketItem(long uid)
        {
            if (TicketItemPocketItemViewModels == null || TicketItemPocketItemViewModels.Count == 0)
                return;
            foreach (var model in TicketItemPocketItemViewModels)
            {
                // Every entry whose Uid equals uid is selected and all others are cleared, so an
                // unknown uid leaves nothing selected.
                model.IsSelect = model.Uid == uid;
            }
        }
    }
}
