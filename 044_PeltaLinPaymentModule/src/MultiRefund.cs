/*
 * Runs a list of refunds one after another and falls back to a user-chosen alternative when the
 * list ends with failures. The constructor reorders the given view models, wraps each in a
 * SingleRefund and fills two collections. StartRefund then triggers the first pending entry. Each
 * completion arrives in RefundCompletedHandler, which either starts the next pending entry or, at
 * the end, decides between success, failure and a fallback refund chosen through the controller's
 * failure window. The outcome leaves through RefundCompleted, while CurrentRefundMethodChanged and
 * RefundMethodsChanged let an owner mirror progress.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.UIKit;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.Linq;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// Carries the entry that became current, or null when no entry is in progress.
    /// </summary>
    public class CurrentRefundMethodChangedEventArgs : EventArgs
    {
        public ISingleRefund CurrentRefundMethod { get; }
        public CurrentRefundMethodChangedEventArgs(ISingleRefund currentRefundMethod)
        {
            CurrentRefundMethod = currentRefundMethod;
        }
    }

    /// <summary>
    /// Subscribes to RefundCompleted one entry at a time, on the entry being refunded; Dispose
    /// removes the handler from every working entry and empties the working list.
    /// </summary>
    class MultiRefund : Bindable, IMultiRefund, IDisposable
    {
        protected PaymentViewController Controller { get; private set; }

        private ISingleRefund _currentRefundMethod;       
        /// <summary>
        /// Total to refund, summed once at construction from the input view models' RefundAmount;
        /// fallback amounts are derived from it by subtracting what has already succeeded.
        /// </summary>
        private decimal _refundableAmount;

        /// <summary>
        /// Keeps every entry built from the input, while _refundMethods loses its failed entries
        /// when a fallback is chosen; Dispose clears only the working list.
        /// </summary>
        private ObservableCollection<ISingleRefund> _orginalRefundMethods = new ObservableCollection<ISingleRefund>();
        public IEnumerable<RefundViewModel> AlternativeRefundMethods { get; }
        public ISingleRefund CurrentRefundMethod
        {
            get { return _currentRefundMethod; }
            private set
            {
                // Skipping an unchanged value prevents repeated notifications; the typed event is
                // raised before the property-change notification.
                if (value == _currentRefundMethod) { return; }
                _currentRefundMethod = value;
                CurrentRefundMethodChanged?.Invoke(this, new CurrentRefundMethodChangedEventArgs(_currentRefundMethod));
                RaiseNotifyPropertyChanged(nameof(CurrentRefundMethod));
            }
        }
        public ReadOnlyObservableCollection<ISingleRefund> OriginalRefundMethods { get; }

        private ObservableCollection<ISingleRefund> _refundMethods = new ObservableCollection<ISingleRefund>();
        public ReadOnlyObservableCollection<ISingleRefund> RefundMethods { get; }

        internal MultiRefund(IEnumerable<RefundViewModel> refundMethods, IEnumerable<RefundViewModel> alternativeRefundMethods)
        {
            // Both lists must be non-empty; the exception's message is the parameter name.
            if (refundMethods == null || !refundMethods.Any())
            {
                throw new ArgumentException(nameof(refundMethods));
            }
            if (alternativeRefundMethods == null || !alternativeRefundMethods.Any())
            {
                throw new ArgumentException(nameof(alternativeRefundMethods));
            }

            // Taken from the first view model; it is needed later to show the refund failure
            // window.
            Controller = refundMethods?.FirstOrDefault()?.PaymentPageViewModel?.Controller;

            AlternativeRefundMethods = alternativeRefundMethods.ToList();

            RefundMethods = new ReadOnlyObservableCollection<ISingleRefund>(_refundMethods);
            OriginalRefundMethods = new ReadOnlyObservableCollection<ISingleRefund>(_orginalRefundMethods);

            // The chain is built before the CollectionChanged subscription, so the initial fill
            // raises no RefundMethodsChanged; owners read RefundMethods directly after
            // construction.
            BuildRefundMethodChain(refundMethods);

            _refundMethods.CollectionChanged += RefundMethodsCollectionChangedHandler;

            // The sum runs after BuildRefundMethodChain, so every view model has already gone
            // through Reset in ReorderRefundMethods.
            _refundableAmount = refundMethods.Sum(item => item.RefundAmount);
        }

        #region Event
        public event EventHandler RefundMethodsChanged;
        public event EventHandler<CurrentRefundMethodChangedEventArgs> CurrentRefundMethodChanged;
        public event EventHandler<RefundCompletedEventArgs> RefundCompleted;
        /// <summary>
        /// Refunds the first entry in list order whose IsRefundSuccessful is false, and does
        /// nothing if there is none; later steps are driven by RefundCompletedHandler.
        /// </summary>
        public void StartRefund()
        {
            _refundMethods.FirstOrDefault(item => !item.IsRefundSuccessful)?.Refund();
        }
        #endregion

        #region Private methods 
        /// <summary>
        /// Entries whose PayStatus is Refunded come first, and the rest follow in
        /// ReorderRefundMethods order. The first remaining entry that has not succeeded becomes
        /// CurrentRefundMethod. Clearing CurrentRefundMethod and calling Dispose first drops any
        /// previous chain and its subscriptions.
        /// </summary>
        private void BuildRefundMethodChain(IEnumerable<RefundViewModel> allRefundMethods)
        {
            CurrentRefundMethod = null;

            allRefundMethods = ReorderRefundMethods(allRefundMethods);

            Dispose();

            if (allRefundMethods == null || !allRefundMethods.Any())
            {
                return;
            }

            // ToList fixes the selection, so the Contains check below skips exactly these items.
            var cash = allRefundMethods.Where(item => item.PayStatus == Domain.Objects.PayStatus.Refunded).ToList();
            if (cash.Any())
            {
                var cashRefunds = cash.Select(item => new SingleRefund(item));
                _orginalRefundMethods.AddRange(cashRefunds);
                _refundMethods.AddRange(cashRefunds);
            }

            foreach (var item in allRefundMethods)
            {
                if (cash.Contains(item))
                {
                    continue;
                }
                var refund = new SingleRefund(item);
                _refundMethods.Add(refund);
                _orginalRefundMethods.Add(refund);
                // Only this first pending entry gets a completion handler; later entries are
                // subscribed one at a time as RefundCompletedHandler reaches them. The -= before
                // += keeps the handler attached once.
                if (!refund.IsRefundSuccessful && CurrentRefundMethod == null)
                {
                    CurrentRefundMethod = refund;
                    refund.RefundCompleted -= RefundCompletedHandler;
                    refund.RefundCompleted += RefundCompletedHandler;
                }
            }
        }

        /// <summary>
        /// Advances the chain when the subscribed entry finishes, whatever its result; detaching
        /// from the sender first means each completion is handled once.
        /// </summary>
        private void RefundCompletedHandler(object sender, RefundCompletedEventArgs e)
        {
            PeltalinApplication.Invoke(() =>
            {
                var refund = sender as SingleRefund;
                if (refund == null)
                {
                    return;
                }
                refund.RefundCompleted -= RefundCompletedHandler;

                var curRefundmentIndex = _refundMethods.IndexOf(refund);
                // Walks forward from the finished entry, setting CurrentRefundMethod to null for
                // each entry that already succeeded, and starts the first pending one. For
                // example, with [A ok, B just finished, C ok, D pending], B is at index 1: C is
                // skipped, and D becomes current, is subscribed and is refunded.
                if (_refundMethods.Skip(curRefundmentIndex + 1).Any(item => !item.IsRefundSuccessful))
                {
                    while (curRefundmentIndex + 1 < _refundMethods.Count)
                    {
                        var refundMethod = _refundMethods.ElementAt(curRefundmentIndex + 1);
                        CurrentRefundMethod = refundMethod;

                        if (CurrentRefundMethod.IsRefundSuccessful)
                        {
                            CurrentRefundMethod = null;
                            curRefundmentIndex++;
                            continue;
                        }

                        refundMethod.RefundCompleted -= RefundCompletedHandler;
                        refundMethod.RefundCompleted += RefundCompletedHandler;
                        refundMethod.Refund();

                        break;
                    }
                }
                else
                {
                    // No pending entry remains after the finished one, so the chain is over and
                    // the result depends on the whole list.
                    CurrentRefundMethod = null;

                    // 如果已没有退款方式了
                    if (_refundMethods.All(item => item.IsRefundSuccessful))
                    {
                        // 全部退款成功，退出当前流程
                        RefundCompleted?.Invoke(this, new RefundCompletedEventArgs(success: true));
                    }
                    else
                    {
                        // 退款失败，选择备用退款方式继续完成退款
                        var refundMethodPaymentCode = Controller.ShowRefundFailedWindow(this);

                        // The failure window returned no payment code. If no entry succeeded or
                        // timed out, the process ends as failed; otherwise declining is not
                        // accepted and an exception is thrown.
                        if (refundMethodPaymentCode == null)
                        {
                            // 放弃了当前的退款方式
                            // 没有任何成功的退款方式
                            if (RefundMethods.All(item => !item.IsRefundSuccessful && !item.IsRefundTimeout))
                            {
                                RefundCompleted?.Invoke(this, new RefundCompletedEventArgs(success: false));
                            }
                            else
                            {
                                throw new Exception(LocalizeExtensions.Localize("内部错误：未选中退款方式", "PeltaLin.PaymentModule"));
                            }
                        }
                        else
                        {
                            // Choosing a fallback abandons the chain. Handlers come off every
                            // entry, and the view models of unsuccessful entries are unselected.
                            // Those entries are then removed, leaving only successful ones. ToList
                            // in the removal loop avoids changing the collection while enumerating
                            // it, and each removal raises RefundMethodsChanged.
                            _refundMethods.ForEach(o => o.RefundCompleted -= RefundCompletedHandler);

                            _refundMethods.Where(o => !o.IsRefundSuccessful).Select(o => o.RefundViewModel).ForEach(o =>
                            {
                                o.Unselect();
                            });

                            foreach (var refundMethod in _refundMethods.Where(item => !item.IsRefundSuccessful).ToList())
                            {
                                _refundMethods.Remove(refundMethod);
                            }

                            string diagnoseMessage;
                            // RefundMethods is a read-only view over _refundMethods, so after the
                            // removals a match here is an entry that has already succeeded.
                            if (RefundMethods.Any(o => o.RefundViewModel.PaymentCode == refundMethodPaymentCode))
                            {
                                var refundMethod = RefundMethods.FirstOrDefault(o => o.RefundViewModel.PaymentCode == refundMethodPaymentCode).RefundViewModel;
                                if (refundMethod == null)
                                {
                                    throw new Exception(LocalizeExtensions.Localize("内部实现错误", "PeltaLin.PaymentModule"));
                                }
                                diagnoseMessage = "";
                                // The amount is the total minus what other succeeded entries
                                // refunded; for example, a total of 100 with 30 refunded elsewhere
                                // gives 70. A failed SetRefundAmount is only logged and the refund
                                // is still attempted, and its returned result decides the final
                                // event.
                                if (!refundMethod.SetRefundAmount(_refundableAmount - _refundMethods.Where(o => o.IsRefundSuccessful && o.RefundViewModel != refundMethod).Sum(item => item.RefundViewModel.RefundAmount), out diagnoseMessage))
                                {
                                    Logger.ErrorAsync(string.Format("内部错误：{0}", diagnoseMessage));
                                }
                                if (refundMethod.Refund(out diagnoseMessage))
                                {
                                    RefundCompleted?.Invoke(this, new RefundCompletedEventArgs(success: true));
                                }
                                else
                                {
                                    Logger.ErrorAsync(string.Format("内部错误：退款失败！PaymentCode={0}", refundMethodPaymentCode));
                                    RefundCompleted?.Invoke(this, new RefundCompletedEventArgs(success: false));
                                }
                            }
                            else
                            {
                                // The chosen code is looked up among the alternatives; the view
                                // model is reset and selected before its amount is set.
                                var btn = AlternativeRefundMethods.FirstOrDefault(item => item.PaymentCode == refundMethodPaymentCode.Value);
                                btn.Reset();
                                var diagnoseMessage2 = "";
                                btn.Select();
                                // Here every succeeded entry is subtracted; for example, a total
                                // of 100 with 30 and 20 refunded gives 50.
                                if (!btn.SetRefundAmount(_refundableAmount - _refundMethods.Where(o => o.IsRefundSuccessful).Sum(item => item.RefundViewModel.RefundAmount), out diagnoseMessage2))
                                {
                                    Logger.ErrorAsync(string.Format("内部错误：{0}", diagnoseMessage2));
                                }
                                var refundMethod = new SingleRefund(btn);
                                // The new entry joins the list only when its refund returns true;
                                // either way the outcome goes straight to RefundCompleted with no
                                // further chaining.
                                if (refundMethod.Refund())
                                {
                                    _refundMethods.Add(refundMethod);
                                    RefundCompleted?.Invoke(this, new RefundCompletedEventArgs(success: true));
                                }
                                else
                                {
                                    Logger.ErrorAsync(string.Format("内部错误：退款失败！PaymentCode={0}", refundMethodPaymentCode));
                                    RefundCompleted?.Invoke(this, new RefundCompletedEventArgs(success: false));
                                }
                            }
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Forwards any change of the working list, including Clear in Dispose, as
        /// RefundMethodsChanged.
        /// </summary>
        private void RefundMethodsCollectionChangedHandler(object sender, NotifyCollectionChangedEventArgs e)
        {
            RefundMethodsChanged?.Invoke(this, EventArgs.Empty);
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Also runs at the start of BuildRefundMethodChain; _orginalRefundMethods and
        /// CurrentRefundMethod are left untouched.
        /// </summary>
        public void Dispose()
        {
            if (_refundMethods != null)
            {
                foreach (var item in _refundMethods)
                {
                    item.RefundCompleted -= RefundCompletedHandler;
                }
                _refundMethods.Clear();
            }
        }
        #endregion

        /// <summary>
        /// Resets every view model, puts those whose IsRecordPayment is false at the front and
        /// appends the others in input order. Each front insert goes to index 0, so those items
        /// come out reversed: [R1, N1, R2, N2] becomes [N2, N1, R1, R2].
        /// </summary>
        private IEnumerable<RefundViewModel> ReorderRefundMethods(IEnumerable<RefundViewModel> refundMethods)
        {
            List<RefundViewModel> list = new List<RefundViewModel>();
            foreach (var refundMethod in refundMethods)
            {
                refundMethod.Reset();
                if (!refundMethod.IsRecordPayment)
                {
                    list.Insert(0, refundMethod);
                    continue;
                }

                list.Insert(list.Count, refundMethod);
            }
            return list;
        }
    }

    /// <summary>
    /// Reports whether a refund step or a whole refund process ended successfully.
    /// </summary>
    public class RefundCompletedEventArgs : EventArgs
    {
        public bool Success { get; }
        public RefundCompletedEventArgs(bool success)
        {
            Success = success;
        }
    }
}
