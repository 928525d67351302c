/*
 * View models for the pockets of a ticket item, each carrying an identifier, display name,
 * position and owning parent view model. Selecting an item does not change its own state; its
 * command hands the item's Uid to the parent's SelectPocketItem. A subclass serves as the "add"
 * entry, whose command asks the parent to AddPocket.
 */
using PeltaLin;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PosTouch.ViewModels;
using PeltaLin.Core;
using PosTouch.Views;
using System;
using System.Collections.ObjectModel;

namespace PosTouch.ViewModels.TicketViewModels
{
    public class TicketItemPocketItemViewModel : BaseWinFormViewModel<TicketItemPocketItemViewModel>
    {
        private ObservableCollection<TicketItemPocketItemViewModel> ticketItemPocketItemViewModels;
        private bool isSelect;
        /// <summary>
        /// With no parent, ParentViewModel stays null, so SelectCommand on such an item does
        /// nothing.
        /// </summary>
        public TicketItemPocketItemViewModel(int index)
        {
            Uid = UIdGenerator.CreateNew();
            Index = index;
            // The name is a localized template filled with index + 1, so index 2 is shown as 3.
            PocketName = string.Format("口袋 {0}".Localize(), index + 1);

        }
        /// <summary>
        /// Reuses the stored pocket's Uid and name; Index is not set here and stays 0.
        /// </summary>
        public TicketItemPocketItemViewModel(TicketItemPocketViewModel ticketItemPocketViewModel, Pocket pocket)
        {
            ParentViewModel = ticketItemPocketViewModel;
            Uid = pocket.PocketUid;
            PocketName = pocket.PocketName;
        }
        public TicketItemPocketItemViewModel(TicketItemPocketViewModel ticketItemPocketViewModel, int index)
        {
            Uid = UIdGenerator.CreateNew();
            ParentViewModel = ticketItemPocketViewModel;
            Index = index;
            PocketName = string.Format("口袋 {0}".Localize(), index + 1);

        }
        /// <summary>
        /// Copies an existing item under a new parent while keeping its Uid, so Uid-based selection
        /// still finds it.
        /// </summary>
        public TicketItemPocketItemViewModel(TicketItemPocketViewModel ticketItemPocketViewModel, TicketItemPocketItemViewModel pocketItem)
        {
            Uid = pocketItem.Uid;
            ParentViewModel = ticketItemPocketViewModel;
            Index = pocketItem.Index;
            PocketName = pocketItem.PocketName;
        }

        public string PocketName { get; set; }

        public long Uid { get; set; }

        public TicketItemPocketViewModel ParentViewModel { get; set; }

        public int Index { get; set; }


        public ObservableCollection<TicketItemPocketItemViewModel> TicketItemPocketItemViewModels
        {
            get
            {
                return ticketItemPocketItemViewModels;
            }
            set
            {
                ticketItemPocketItemViewModels = value;
                NotifyPropertyChanged(T => T.TicketItemPocketItemViewModels);
            }
        }

        public bool IsSelect
        {
            get
            {
                return isSelect;
            }
            set
            {
                isSelect = value;
                NotifyPropertyChanged(T => T.IsSelect);
            }
        }


        /// <summary>
        /// A new command is built on each read; its bool argument is ignored and only this item's
        /// Uid reaches the parent.
        /// </summary>
        public IViewCommand SelectCommand
        {
            get
            {
                return new ActionCommand<bool>(obj =>
                {
                    ParentViewModel?.SelectPocketItem(this.Uid);
                }, true);
            }
        }
    }
    /// <summary>
    /// The "add" entry gets its own fresh Uid and a numbered name through the base constructor.
    /// </summary>
    public class TicketItemPocketAddItemViewModel : TicketItemPocketItemViewModel
    {
        public TicketItemPocketAddItemViewModel(TicketItemPocketViewModel ticketItemPocketViewModel, int index = 0) : base(ticketItemPocketViewModel, index)
        {
        }

        public IViewCommand AddPocketCommand
        {
            get
            {
                return new ActionCommand<bool>(obj =>
                {
                    // Calls AddPocket on the parent passed to this item's constructor.
                    ParentViewModel.AddPocket();
                }, true);
            }
        }
    }
}
