/*
 * Gathers order items into groups so that guiders can be chosen for them, then writes the choice
 * back to the items. Built from a ticket, it forms one group of the ticket items. Built from
 * pending orders, it groups items by the creation time of their order batch and labels each group
 * with the batch cashier. SelectedGuiderCommand raises the guider-selection event and copies the
 * pick onto every item's SelectedGuiders. SetGuiderForItem must then be called to store those
 * selections on the underlying order or ticket items.
 */
using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json;

using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;


namespace PosTouch.ViewModels.ChineseFoodPage
{
    public class GuiderEditorForPendingOrderItemViewModel : Bindable
    {
        /// <summary>
        /// Backing list; ItemGroupViewModels exposes it read-only, and groups are added only by the
        /// two init methods the constructors call.
        /// </summary>
        private readonly System.Collections.ObjectModel.ObservableCollection<GuiderEditorGroupViewModel> itemGroupViewModels = new System.Collections.ObjectModel.ObservableCollection<GuiderEditorGroupViewModel>();

        public GuiderEditorForPendingOrderItemViewModel(V_Ticket ticket)
        {
            this.ItemGroupViewModels = new System.Collections.ObjectModel.ReadOnlyObservableCollection<GuiderEditorGroupViewModel>(itemGroupViewModels);

            InitDataForTicket(ticket);
        }

        public GuiderEditorForPendingOrderItemViewModel(IEnumerable<PendingOrderExtend> pendingOrderExtends)
        {
            this.ItemGroupViewModels = new System.Collections.ObjectModel.ReadOnlyObservableCollection<GuiderEditorGroupViewModel>(itemGroupViewModels);

            InitDataForPendingOrderExtend(pendingOrderExtends);
        }

        /// <summary>
        /// All ticket items go into a single group with no cashier label.
        /// </summary>
        private void InitDataForTicket(V_Ticket ticket)
        {
            var groupViewModel = new GuiderEditorGroupViewModel(ticket.Items);

            itemGroupViewModels.Add(groupViewModel);
        }

        /// <summary>
        /// Fetches the cashiers for all items in one call up front; each group is matched against
        /// them afterwards.
        /// </summary>
        private void InitDataForPendingOrderExtend(IEnumerable<PendingOrderExtend> pendingOrderExtends)
        {
            // Items with no batch or no batch cashier ask for cashier uid 0.
            var cashierList = InstanceFactory.Current.GetInstance<ICashierRepository>()
                .GetCashiers(pendingOrderExtends?.SelectMany(o => o.Items).Select(i => i.OrderBatch?.CashierUid ?? 0));

            // Sorts and groups the items across all pending orders by their batch creation time,
            // so each group is one batch, oldest first. Items without a batch have a null time,
            // share one group and sort before the rest.
            var orderItemGroupViewModelList = pendingOrderExtends?.SelectMany(o => o.Items)?.OrderBy(o => o.OrderBatch?.CreatedDateTime)?.GroupBy(o => o.OrderBatch?.CreatedDateTime)?.Select(o => new GuiderEditorGroupViewModel(o.ToList()));

            // The Select is lazy: Any builds and discards the first group view model, and the
            // foreach below builds fresh ones, which are the ones added.
            if (orderItemGroupViewModelList.Any())
            {
                foreach (var item in orderItemGroupViewModelList)
                {
                    // Takes the group's cashier from its first item's batch; a group with no batch
                    // or an unmatched cashier gets no label.
                    var cashier = cashierList?.FirstOrDefault(o => o.UId == item.Items?.FirstOrDefault()?.OrderItem?.OrderBatch?.CashierUid);

                    if (cashier != null)
                    {
                        // The label is the name and the job number separated by a space.
                        item.CashierInfo = string.Format("{0} {1}", cashier.Name, cashier.JobNumber);
                    }

                    itemGroupViewModels.Add(item);
                }
            }
        }

        public System.Collections.ObjectModel.ReadOnlyObservableCollection<GuiderEditorGroupViewModel> ItemGroupViewModels { get; }

        /// <summary>
        /// Single selection only. On success the chosen guiders replace the selection on every item
        /// in every group, not just one item; nothing is stored until SetGuiderForItem runs.
        /// </summary>
        public IViewCommand SelectedGuiderCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    var guider = InstanceFactory.Current.GetInstance<IGuiderRepository>().GetGuiders();

                    var e = new SelectGuiderEventArgs();
                    e.IsMultiSelectEnabled = false;

                    SelectGuiderEvent.Current.RaiseEvent(e);

                    if (e.IsSuccess)
                    {
                        ItemGroupViewModels.ForEach(o =>
                        {
                            o.Items.ForEach(p =>
                            {
                                p.SelectedGuiders = p.BulidGuider(e.SelectedGuiders);
                            });
                        });
                    }
                });
            }
        }

        /// <summary>
        /// Copies each item's SelectedGuiders to whichever backing object it has: JSON text for an
        /// order item, the list itself for a ticket item. An empty or null selection clears them to
        /// an empty string and to null.
        /// </summary>
        public void SetGuiderForItem()
        {
            try
            {
                var guider = InstanceFactory.Current.GetInstance<IGuiderRepository>().GetGuiders();

                foreach (var itemGroup in ItemGroupViewModels)
                {
                    if (itemGroup.Items?.Any() == true)
                    {
                        foreach (var orderItemViewModel in itemGroup.Items)
                        {
                            if (orderItemViewModel.SelectedGuiders?.Any() == true)
                            {
                                if (orderItemViewModel.OrderItem != null)
                                {
                                    orderItemViewModel.OrderItem.Guiders = JsonHelper.ToJson(orderItemViewModel.SelectedGuiders);
                                }

                                if (orderItemViewModel.TicketItem != null)
                                {
                                    orderItemViewModel.TicketItem.GuiderList = orderItemViewModel.SelectedGuiders;
                                }
                            }
                            else
                            {
                                if (orderItemViewModel.OrderItem != null)
                                {
                                    orderItemViewModel.OrderItem.Guiders = "";
                                }

                                if (orderItemViewModel.TicketItem != null)
                                {
                                    orderItemViewModel.TicketItem.GuiderList = null;
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Failures are logged and swallowed; items handled before the exception keep their
                // new values.
                LoggerFactory.GetLogger().ErrorFormatAsync("设置单品导购员失败:{0}".Localize(), ex.ToString());
            }
        }
    }
}
