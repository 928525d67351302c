/*
 * Base class for ticket operations exposed as commands. Assigning TicketViewModel recomputes
 * CanExecute and IsVisible through the overridable checks, notifies the view and asks WPF to
 * requery commands. Execute first reloads the ticket, its items and its payments from the local
 * repository, pulling the ticket from the cloud when it is missing locally. It then calls the
 * subclass's ExecuteCore and passes the result to OnCompletedCallback. Subclasses supply
 * ExecuteCore and WriteInfoLog and may refine the execute and visibility checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Core.Json;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Objects.Tickets;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.ShortcutKey;
using PeltaLin.TicketModule.Models;
using System.Windows.Input;

namespace PeltaLin.TicketModule.ViewModels
{
    /// <summary>
    /// 单据操作ViewModel
    /// </summary>
    internal abstract class TicketOperationViewModel : Bindable
    {
        private TicketViewModel3 _ticketViewModel;
        private bool _canExecute;
        private bool _isVisible = true;

        private ShortcutKey _shortcutKey;
        private string _shortcutKeyDescription;
        /// <summary>
        /// Defaults to a new MessageController; the public setter lets callers replace it, and
        /// subclasses show their alerts through this property.
        /// </summary>
        private IMessageController _messageController = new MessageController();
        public TicketOperationViewModel()
            : base()
        {
            // The command's can-execute test reads the cached CanExecute value, which is
            // recomputed only when TicketViewModel changes.
            ExecuteCommand = new ActionCommand(() => CanExecute, () => { Execute(); });
        }

        /// <summary>
        /// 单据ViewModel
        /// </summary>
        public TicketViewModel3 TicketViewModel
        {
            get
            {
                return _ticketViewModel;
            }
            internal set
            {
                // Assigning the same instance does nothing, so the checks and OnTicketChanged run
                // only on a real change.
                if (_ticketViewModel == value)
                    return;
                var oldTicket = _ticketViewModel;
                _ticketViewModel = value;
                string message = string.Empty;
                // The reason returned by the check is dropped here; callers that need it use the
                // public CanExecuteOperation(out message).
                CanExecute = CanExecuteOperation(_ticketViewModel, out message);
                IsVisible = CanVisibleOperation(_ticketViewModel);
                OnTicketChanged(oldTicket, _ticketViewModel);
                RaiseNotifyPropertyChanged("TicketViewModel");
                // Makes WPF's CommandManager raise RequerySuggested so bound commands re-query
                // their can-execute state.
                CommandManager.InvalidateRequerySuggested();
            }
        }

        //是否可见
        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            private set
            {
                if (_isVisible == value)
                    return;
                _isVisible = value;
                RaiseNotifyPropertyChanged("IsVisible");
            }
        }

        /// <summary>
        /// 单据
        /// </summary>
        public Ticket Ticket
        {
            get
            {
                // Ticket, TicketItems, TicketPayments and TicketQueryRefundInfo each return null
                // while no view model is assigned.
                return this.TicketViewModel?.Ticket;
            }
        }

        /// <summary>
        /// 单据商品
        /// </summary>
        public IEnumerable<TicketItem> TicketItems
        {
            get
            {
                return this.TicketViewModel?.TicketItems;
            }
        }

        /// <summary>
        /// 单据支付
        /// </summary>
        public IEnumerable<TicketPayment> TicketPayments
        {
            get
            {
                return this.TicketViewModel?.TicketPayments;
            }
        }

        public TicketQueryRefundInfoResultModel TicketQueryRefundInfo
        {
            get
            {
                return this.TicketViewModel?.TicketQueryRefundInfo;
            }
        }


        /// <summary>
        /// 视图控制器
        /// </summary>
        public ViewController Controller { get; set; }

        /// <summary>
        /// 操作完成回调
        /// </summary>
        public Action<bool> OnCompletedCallback { get; set; }

        public IMessageController MessageController
        {
            set
            {
                _messageController = value;
            }
            get
            {
                return _messageController;
            }
        }

        /// <summary>
        /// 是否可执行
        /// </summary>
        public bool CanExecute
        {
            get
            {
                return _canExecute;
            }
            // Set only from the TicketViewModel setter, and unlike IsVisible it notifies even when
            // the value is unchanged.
            private set
            {
                _canExecute = value;
                RaiseNotifyPropertyChanged("CanExecute");
            }
        }

        /// <summary>
        /// 执行命令
        /// </summary>
        public ICommand ExecuteCommand { get; private set; }

        /// <summary>
        /// 快捷键
        /// </summary>
        public ShortcutKey ShortcutKey
        {
            get
            {
                return _shortcutKey;
            }
            protected set
            {
                _shortcutKey = value;
                RaiseNotifyPropertyChanged("ShortcutKey");
                // ShortcutKeyDisplayString is derived from ShortcutKey, so its change is raised
                // together with it.
                RaiseNotifyPropertyChanged("ShortcutKeyDisplayString");
            }
        }

        /// <summary>
        /// 快捷键展示文字
        /// </summary>
        public string ShortcutKeyDisplayString
        {
            get
            {
                return ShortcutKey?.DisplayString;
            }
        }

        /// <summary>
        /// 快捷键描述
        /// </summary>
        public string ShortcutKeyDescription
        {
            get
            {
                return _shortcutKeyDescription;
            }
            protected set
            {
                _shortcutKeyDescription = value;
                RaiseNotifyPropertyChanged("ShortcutKeyDescription");
            }
        }

        /// <summary>
        /// 能否执行相关操作
        /// </summary>
        public bool CanExecuteOperation(out string message)
        {
            message = string.Empty;
            // With no ticket selected, this public overload returns a prompt message instead of
            // calling the virtual check.
            if (this.TicketViewModel == null)
            {
                message = "请选择单据！".Localize();
                return false;
            }
            else
            {
                return CanExecuteOperation(this.TicketViewModel, out message);
            }
        }

        /// <summary>
        /// 执行操作
        /// </summary>
        public bool Execute()
        {
            bool success = false; //默认失败
            // When CanExecute is false, nothing runs, the callback is not invoked, and false is
            // returned.
            if (CanExecute)
            {
                //验证执行前本地是否存在该单，若不存在则进行下载。此操作会影响界面打印出的单据货品结构，因执行相关操作需注意该情况。
                CheckLocalTicket();
                // ExecuteCore sees the ticket, items and payments as refreshed by
                // CheckLocalTicket.
                success = ExecuteCore();
                OnCompletedCallback?.Invoke(success);
            }

            return success;
        }

        /// <summary>
        /// 验证执行前本地是否存在该单，若不存在则进行下载
        /// </summary>
        private void CheckLocalTicket()
        {
            // The work runs in a loading window taken from the instance factory rather than from
            // the MessageController property. The lambda's return value is always true.
            InstanceFactory.Current.GetInstance<IMessageController>().LoadingWindow("正在验证单据信息", 
                () =>
                {
                    var ticketUId = this.TicketViewModel.Ticket.UId;

                    var ticketRepository = InstanceFactory.Current.GetInstance<ITicketRepository>();
                    var ticket = ticketRepository.GetByTicketUid(ticketUId);
                    IEnumerable<TicketItem> ticketItems = null;
                    IEnumerable<TicketPayment> ticketPayments = null;

                    // When the ticket is not found locally, a cloud search by Sn and the account's
                    // user id runs and the local lookup is repeated. Items and payments are read
                    // by uid in both branches.
                    if (ticket == null)
                    {
                        var tempTicketSelector = new DefaultTicketSelectorViewModel();
                        //查询云端单据
                        tempTicketSelector.SearchCloudTicket(this.TicketViewModel.Ticket.Sn, SecurityContext.Account?.UserIdInt);
                        //再查询一次本地单据信息。
                        ticket = ticketRepository.GetByTicketUid(ticketUId);
                        ticketItems = ticketRepository.GetTicketItemByTicketId(ticketUId);
                        ticketPayments = ticketRepository.GetTicketPaymentByTicketId(ticketUId);
                    }
                    else
                    {
                        ticketItems = ticketRepository.GetTicketItemByTicketId(ticketUId);
                        ticketPayments = ticketRepository.GetTicketPaymentByTicketId(ticketUId);
                    }

                    // If the ticket is still not found, the view model keeps its current ticket,
                    // but any items and payments that were found are still applied below.
                    if (ticket != null)
                    {
                        ticket.ChangeMoney = this.TicketViewModel.Ticket.ChangeMoney;//避免不需更新的字段被赋值变化。
                        // SdkCustomer is filled only when absent. It comes first from
                        // deserializing the stored Customer JSON, otherwise from the customer
                        // service by CustomerNumber, whose message is ignored.
                        if (ticket.SdkCustomer == null)
                        {
                            if (!String.IsNullOrEmpty(ticket.Customer))
                            {
                                var customer = JsonHelper.ToObject<Customer>(ticket.Customer);
                                ticket.SdkCustomer = customer;
                            }
                            else if (!String.IsNullOrEmpty(ticket.CustomerNumber))
                            {
                                string message = string.Empty;
                                var customerSvr = ObjectsContainer.GetObject<ICustomerServices>();
                                ticket.SdkCustomer = customerSvr.SyncCustomerInfo(ticket.CustomerNumber, out message);
                            }
                        }
                        this.TicketViewModel.Ticket = ticket;
                    }

                    // Null or empty results leave the view model's current payments unchanged
                    // rather than clearing them.
                    if (ticketPayments != null && ticketPayments.Any())
                    {
                        this.TicketViewModel._ticketPayments.Clear();
                        this.TicketViewModel._ticketPayments.AddRange(ticketPayments);
                    }

                    if (ticketItems != null && ticketItems.Any())
                    {
                        //刷新商品行UId值（可能原单存储的打印手动设置值，导致打印出来的UId和本地显示不一致）
                        var matchedItems = new List<TicketItem>();
                        // For example, view rows A×2, A×2, B×1 against stored items A×2 (uid 10)
                        // and A×2 (uid 11) give the first row uid 10 and the second uid 11, while
                        // the B row keeps its old item.
                        foreach (var itemVM in this.TicketViewModel.TicketItemViewModels)
                        {
                            // A row is matched on product and quantity together, each stored item
                            // to one row only; a row with no match keeps its old item.
                            var item = ticketItems.FirstOrDefault(i => !matchedItems.Contains(i)
                                && i.ProductUId == itemVM.TicketItem.ProductUId
                                && i.Quantity == itemVM.TicketItem.Quantity);
                            if (item != null)
                            {
                                matchedItems.Add(item);
                                itemVM.TicketItem = item;
                            }
                        }
                    }

                    return true;
                }, null);
        }

        /// <summary>
        /// 执行逻辑
        /// </summary>
        protected abstract bool ExecuteCore();

        /// <summary>
        /// Called from the TicketViewModel setter after CanExecute and IsVisible are updated and
        /// before the property change is raised.
        /// </summary>
        protected virtual void OnTicketChanged(TicketViewModel3 oldTicket, TicketViewModel3 newTicket) { }

        /// <summary>
        /// 能否执行相关操作 <br/>
        /// 不允许更改单据对象
        /// </summary>
        protected virtual bool CanExecuteOperation(TicketViewModel3 ticket, out string message)
        {
            // The base rule rejects only a null ticket, with an empty message; overrides call it
            // first and then add their own tests.
            message = string.Empty;
            if (ticket == null)
                return false;
            return true;
        }

        /// <summary>
        /// 能否操作相关支付逻辑
        /// </summary>
        protected bool CanOperateWithTicketPayments(TicketViewModel3 ticket, out string message)
        {
            // Helper for payment-dependent operations: a null ticket fails with no message, while
            // a null or empty payment list fails with a message.
            message = string.Empty;
            if (ticket == null)
            {
                return false;
            }
            if (ticket.TicketPayments == null || !ticket.TicketPayments.Any())
            {
                message = "单据支付信息为空，不允许操作！".Localize();
                return false;
            }
            return true;
        }

        protected virtual bool CanVisibleOperation(TicketViewModel3 ticket)
        {
            // The base rule hides the operation only when no ticket is assigned.
            if (ticket == null)
                return false;
            return true;
        }

        /// <summary>
        /// 记录日志
        /// </summary>
        protected abstract void WriteInfoLog(string message);
    }
}
