/*
 * Backs the ticket page. It owns one ticket selector and a set of ticket operations, and keeps
 * every operation pointed at the ticket the selector currently holds. The constructor creates a
 * shared ViewController, attaches the selector, then creates each operation with that controller;
 * all but print and change ticket also get the same selector. Each operation property setter swaps
 * the old instance for the new one in the operation set, and the selector's CurrentTicketChanged
 * event hands the new ticket to every member of that set. After a successful refund, partial
 * return, reverse, FuTai or info update, the selector is refreshed and the same ticket is selected
 * again, while a successful change ticket closes the page instead.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.UIKit.Controls;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.TicketModule.ViewModels
{
    class TicketPageViewModel3 : Bindable
    {
        private IMessageController _messageController;
        public TicketOperateEnum _currentTicketOperation;
        private ChangeTicketViewModel _changeTicketViewModel;
        private TicketInfoUpdateViewModel _ticketInfoUpdateViewModel;
        private TicketPrintViewModel _ticketPrintViewModel;
        private TicketReverseViewModel _ticketReverseViewModel;
        public TicketFuTaiViewModel _ticketFuTaiViewModel;
        private TicketReplaceProductViewModel _ticketReplaceProductViewModel;
        private TicketReturnPartialProductViewModel _ticketReturnPartialProductViewModel;
        private TicketRefundOrderViewModel _ticketRefundOrderViewModel;
        private TicketSelectorViewModel _currentTicketSelector;

        /// <summary>
        /// Operations that receive the current ticket, changed only by the property setters. Each
        /// setter removes its old instance (a no-op while that is still null) and adds the new one,
        /// so the set holds one entry per assigned operation.
        /// </summary>
        private HashSet<TicketOperationViewModel> _operatations = new HashSet<TicketOperationViewModel>();

        /// <summary>
        /// Defaults to the local history selector.
        /// </summary>
        public TicketPageViewModel3() : this(new LocalHistoricalTicketsViewModel3(false))
        {
        }

        /// <summary>
        /// The selector is assigned before the operations are created, so its current ticket is
        /// pushed again once all operations exist.
        /// </summary>
        public TicketPageViewModel3(TicketSelectorViewModel ticketSelector)
        {
            // Created before the operations so each can be given this same controller in its
            // initializer.
            Controller = new ViewController();
            MessageController = new MessageController();
            // Setting the selector hooks CurrentTicketChanged, so later ticket changes in the
            // selector reach the operations created below.
            CurrentTicketSelector = ticketSelector;

            TicketRefundOrderViewModel = new TicketRefundOrderViewModel(ticketSelector)
            {
                Controller = Controller
            };
            // After a successful refund, the ticket's UId is read before refreshing, because the
            // refresh replaces the Tickets list. The ticket with that UId is selected again, or
            // else the first ticket. Example: if UId 42 is still listed, it is selected again; if
            // it is gone, the first ticket is selected; if the list is empty, nothing is. With no
            // held ticket the UId compared is 0.
            TicketRefundOrderViewModel.OnCompletedCallback = success =>
            {
                if (success)
                {
                    var selectedTicketUid = TicketRefundOrderViewModel.TicketViewModel?.Ticket?.UId;
                    CurrentTicketSelector.RefreshAsync(() =>
                    {
                        var ticketViewModel = CurrentTicketSelector.Tickets.FirstOrDefault(o => o.Ticket.UId == (selectedTicketUid ?? 0));
                        if (ticketViewModel == null)
                        {
                            ticketViewModel = CurrentTicketSelector.Tickets.FirstOrDefault();
                        }
                        ticketViewModel?.Select();
                    });
                }
            };

            TicketReturnPartialProductViewModel = new TicketReturnPartialProductViewModel(ticketSelector)
            {
                Controller = Controller
            };
            // Same refresh and reselect as after a refund, keyed on the ticket this partial return
            // held.
            TicketReturnPartialProductViewModel.OnCompletedCallback = success =>
            {
                if (success)
                {
                    var selectedTicketUid = TicketReturnPartialProductViewModel.TicketViewModel?.Ticket?.UId;
                    CurrentTicketSelector.RefreshAsync(() =>
                    {
                        var ticketViewModel = CurrentTicketSelector.Tickets.FirstOrDefault(o => o.Ticket.UId == (selectedTicketUid ?? 0));
                        if (ticketViewModel == null)
                        {
                            ticketViewModel = CurrentTicketSelector.Tickets.FirstOrDefault();
                        }
                        ticketViewModel?.Select();
                    });
                }
            };

            TicketReverseViewModel = new TicketReverseViewModel(ticketSelector)
            {
                Controller = Controller
            };
            // Same refresh and reselect after a successful reverse, keyed on the ticket the
            // reverse operation held.
            TicketReverseViewModel.OnCompletedCallback = success =>
            {
                if (success)
                {
                    var selectedTicketUid = TicketReverseViewModel.TicketViewModel?.Ticket?.UId;
                    CurrentTicketSelector.RefreshAsync(() =>
                    {
                        var ticketViewModel = CurrentTicketSelector.Tickets.FirstOrDefault(o => o.Ticket.UId == (selectedTicketUid ?? 0));
                        if (ticketViewModel == null)
                        {
                            ticketViewModel = CurrentTicketSelector.Tickets.FirstOrDefault();
                        }
                        ticketViewModel?.Select();
                    });
                }
            };

            TicketFuTaiViewModel = new TicketFuTaiViewModel(ticketSelector)
            {
                Controller = Controller
            };
            // Same refresh and reselect after a successful FuTai, keyed on the ticket that
            // operation held.
            TicketFuTaiViewModel.OnCompletedCallback = success =>
            {
                if (success)
                {
                    var selectedTicketUid = TicketFuTaiViewModel.TicketViewModel?.Ticket?.UId;
                    CurrentTicketSelector.RefreshAsync(() =>
                    {
                        var ticketViewModel = CurrentTicketSelector.Tickets.FirstOrDefault(o => o.Ticket.UId == (selectedTicketUid ?? 0));
                        if (ticketViewModel == null)
                        {
                            ticketViewModel = CurrentTicketSelector.Tickets.FirstOrDefault();
                        }
                        ticketViewModel?.Select();
                    });
                }
            };

            // Print gets no selector and no completion callback here, so printing does not trigger
            // a refresh from this page.
            TicketPrintViewModel = new TicketPrintViewModel()
            {
                Controller = Controller
            };

            TicketInfoUpdateViewModel = new TicketInfoUpdateViewModel(ticketSelector)
            {
                Controller = Controller
            };
            // Same refresh and reselect after a successful info update, keyed on the ticket being
            // updated.
            TicketInfoUpdateViewModel.OnCompletedCallback = success =>
            {
                if (success)
                {
                    var selectedTicketUid = TicketInfoUpdateViewModel.TicketViewModel?.Ticket?.UId;
                    CurrentTicketSelector.RefreshAsync(() =>
                    {
                        var ticketViewModel = CurrentTicketSelector.Tickets.FirstOrDefault(o => o.Ticket.UId == (selectedTicketUid ?? 0));
                        if (ticketViewModel == null)
                        {
                            ticketViewModel = CurrentTicketSelector.Tickets.FirstOrDefault();
                        }
                        ticketViewModel?.Select();
                    });
                }
            };

            ChangeTicketViewModel = new ChangeTicketViewModel
            {
                Controller = Controller
            };

            // A successful change ticket closes the page through the shared controller instead of
            // refreshing. A failure leaves the page as it is.
            ChangeTicketViewModel.OnCompletedCallback = success =>
            {
                if(success)
                {
                    Controller?.CloseHistoricalTicketPage();
                }
            };

            TicketSelectorCurrentTicketChanged(CurrentTicketSelector, new CurrentTicketChangedArgs(null, CurrentTicketSelector?.CurrentTicket));
        }

        /// <summary>
        /// The same instance is given to every operation created in the constructor.
        /// </summary>
        public ViewController Controller { get; private set; }

        public IMessageController MessageController
        {
            get
            {
                return _messageController;
            }
            private set
            {
                _messageController = value;
                RaiseNotifyPropertyChanged("MessageController");
            }
        }

        /// <summary>
        /// 单据操作类型
        /// </summary>
        public TicketOperateEnum CurrentTicketOperation
        {
            get
            {
                return _currentTicketOperation;
            }
            // Settable only within the assembly. Every set raises a change notification, even when
            // the value is unchanged.
            internal set
            {
                _currentTicketOperation = value;
                RaiseNotifyPropertyChanged("CurrentTicketOperation");
            }
        }

        /// <summary>
        /// 单据购物金转账
        /// </summary>
        public ChangeTicketViewModel ChangeTicketViewModel
        {
            get
            {
                return _changeTicketViewModel;
            }
            private set
            {
                // Assigning the same instance is ignored, which leaves the operation set and
                // notifications untouched.
                if (_changeTicketViewModel == value)
                {
                    return;
                }
                // The old instance leaves the set before the new one joins, so a replaced
                // operation no longer receives tickets.
                _operatations.Remove(_changeTicketViewModel);
                _changeTicketViewModel = value;
                _operatations.Add(_changeTicketViewModel);
                RaiseNotifyPropertyChanged("ChangeTicketViewModel");
            }
        }

        /// <summary>
        /// 单据修改视图模型
        /// </summary>
        public TicketInfoUpdateViewModel TicketInfoUpdateViewModel
        {
            get
            {
                return _ticketInfoUpdateViewModel;
            }
            private set
            {
                if (_ticketInfoUpdateViewModel == value)
                {
                    return;
                }
                _operatations.Remove(_ticketInfoUpdateViewModel);
                _ticketInfoUpdateViewModel = value;
                _operatations.Add(_ticketInfoUpdateViewModel);
                RaiseNotifyPropertyChanged("TicketInfoUpdateViewModel");
            }
        }

        /// <summary>
        /// 单据打印视图模型
        /// </summary>
        public TicketPrintViewModel TicketPrintViewModel
        {
            get
            {
                return _ticketPrintViewModel;
            }
            private set
            {
                if (_ticketPrintViewModel == value)
                {
                    return;
                }
                _operatations.Remove(_ticketPrintViewModel);
                _ticketPrintViewModel = value;
                _operatations.Add(_ticketPrintViewModel);
                RaiseNotifyPropertyChanged("TicketPrintViewModel");
            }
        }

        /// <summary>
        /// 单据冲销视图模型
        /// </summary>
        public TicketReverseViewModel TicketReverseViewModel
        {
            get
            {
                return _ticketReverseViewModel;
            }
            private set
            {
                if (_ticketReverseViewModel == value)
                {
                    return;
                }
                _operatations.Remove(_ticketReverseViewModel);
                _ticketReverseViewModel = value;
                _operatations.Add(_ticketReverseViewModel);
                RaiseNotifyPropertyChanged("TicketReverseViewModel");
            }
        }

        /// <summary>
        /// 单据复台视图模型
        /// </summary>
        public TicketFuTaiViewModel TicketFuTaiViewModel
        {
            get
            {
                return _ticketFuTaiViewModel;
            }
            private set
            {
                if (_ticketFuTaiViewModel == value)
                {
                    return;
                }
                _operatations.Remove(_ticketFuTaiViewModel);
                _ticketFuTaiViewModel = value;
                _operatations.Add(_ticketFuTaiViewModel);
                RaiseNotifyPropertyChanged("TicketFuTaiViewModel");
            }
        }

        /// <summary>
        /// 无实体退货+商品换货视图模型
        /// </summary>
        public TicketReplaceProductViewModel TicketReplaceProductViewModel
        {
            get
            {
                return _ticketReplaceProductViewModel;
            }
            private set
            {
                if (_ticketReplaceProductViewModel == value)
                {
                    return;
                }
                _operatations.Remove(_ticketReplaceProductViewModel);
                _ticketReplaceProductViewModel = value;
                _operatations.Add(_ticketReplaceProductViewModel);
                RaiseNotifyPropertyChanged("TicketReplaceProductViewModel");
            }
        }

        /// <summary>
        /// 有实体退货视图模型
        /// </summary>
        public TicketReturnPartialProductViewModel TicketReturnPartialProductViewModel
        {
            get
            {
                return _ticketReturnPartialProductViewModel;
            }
            private set
            {
                if (_ticketReturnPartialProductViewModel == value)
                {
                    return;
                }
                _operatations.Remove(_ticketReturnPartialProductViewModel);
                _ticketReturnPartialProductViewModel = value;
                _operatations.Add(_ticketReturnPartialProductViewModel);
                RaiseNotifyPropertyChanged("TicketReturnPartialProductViewModel");
            }
        }

        /// <summary>
        /// 退款视图模型
        /// </summary>
        public TicketRefundOrderViewModel TicketRefundOrderViewModel
        {
            get
            {
                return _ticketRefundOrderViewModel;
            }
            private set
            {
                if (_ticketRefundOrderViewModel == value)
                {
                    return;
                }
                _operatations.Remove(_ticketRefundOrderViewModel);
                _ticketRefundOrderViewModel = value;
                _operatations.Add(_ticketRefundOrderViewModel);
                RaiseNotifyPropertyChanged("TicketRefundOrderViewModel");
            }
        }
        /// <summary>
        /// 当前单据选择器
        /// </summary>
        public TicketSelectorViewModel CurrentTicketSelector
        {
            get
            {
                return _currentTicketSelector;
            }
            // Private, and set from the constructor; changing it rewires the ticket event and
            // pushes the current ticket again.
            private set
            {
                if (_currentTicketSelector == value)
                {
                    return;
                }
                // The old selector is unhooked so its ticket changes stop reaching these
                // operations.
                if (_currentTicketSelector != null)
                {
                    _currentTicketSelector.CurrentTicketChanged -= TicketSelectorCurrentTicketChanged;
                }
                _currentTicketSelector = value;
                if (_currentTicketSelector != null)
                {
                    // Removing before adding leaves exactly one subscription even if the handler
                    // was already attached, so each change is delivered once.
                    _currentTicketSelector.CurrentTicketChanged -= TicketSelectorCurrentTicketChanged;
                    _currentTicketSelector.CurrentTicketChanged += TicketSelectorCurrentTicketChanged;
                }
                // Pushes the new selector's current ticket, with null as the previous one, so the
                // operations match the new selector at once. A null selector pushes a null ticket,
                // which clears them.
                TicketSelectorCurrentTicketChanged(_currentTicketSelector, new CurrentTicketChangedArgs(null, _currentTicketSelector?.CurrentTicket));
                RaiseNotifyPropertyChanged("CurrentTicketSelector");
            }
        }

        /// <summary>
        /// Gives each operation the selector's current ticket. If one operation throws while taking
        /// it, the error is logged with the ticket Sn, the ticket is marked with a load error, and
        /// that operation's ticket is set to null. The loop then moves on, so the remaining
        /// operations still receive the ticket.
        /// </summary>
        private void TicketSelectorCurrentTicketChanged(object sender, CurrentTicketChangedArgs e)
        {
            foreach (var item in _operatations)
            {
                try
                {
                    item.TicketViewModel = e.CurrentTicket;
                }
                catch (Exception ex)
                {
                    Logger.Error($"单据操作初始化异常，ticketSn={e.CurrentTicket?.Sn ?? string.Empty}：{ex }");
                    e.CurrentTicket?.MarkLoadDetailError(LocalizeExtensions.Localize("数据加载异常，请重新查询后再试！"));
                    item.TicketViewModel = null;
                }
            }
        }
    }
}
