/*
 * Base class for a refund run started from the payment page. StartRefundCommand calls RefundAsync,
 * which takes the selected refund methods and hands them to InternalRefund. That method marks the
 * process as running, registers it on the page and lets a subclass veto through Prepare, then
 * builds a MultiRefund with fallback methods and starts it. Events from the MultiRefund update
 * CurrentRefundMethod and RefundMethods and finally call RaiseProcessCompleted. That method sets
 * the state flags, notifies subclasses and listeners, and on success publishes a transaction event
 * and drops the MultiRefund.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Input;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Persistence;
using PeltaLin.UIKit;

namespace PeltaLin.PaymentModule
{
    abstract class RefundProcess : Bindable, IRefundProcess
    {
        #region Constructors 
        protected RefundProcess(PaymentPageViewModel paymentPageViewModel, IPaymentRefundCaculateContext context)
        {
            if (paymentPageViewModel == null)
            {
                throw new ArgumentNullException(nameof(paymentPageViewModel));
            }
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            Context = context;
            PaymentPageViewModel = paymentPageViewModel;
            // The command's can-execute check is false while a refund runs; InternalRefund also
            // returns early in that case.
            StartRefundCommand = new ActionCommand(() => !IsProcessing, RefundAsync);
        }
        #endregion

        #region Controller 
        protected PaymentViewController Controller
        {
            get { return PaymentPageViewModel?.Controller; }
        }
        #endregion

        #region Properties
        private ReadOnlyObservableCollection<ISingleRefund> _refundMethods;
        /// <summary>
        /// Replaced with the MultiRefund's collection when a run starts and whenever that list
        /// changes, raising a property change each time.
        /// </summary>
        public ReadOnlyObservableCollection<ISingleRefund> RefundMethods
        {
            get { return _refundMethods; }
            private set
            {
                _refundMethods = value;
                RaiseNotifyPropertyChanged(nameof(RefundMethods));
            }
        }
        private bool _isProcessing;
        public bool IsProcessing
        {
            get { return _isProcessing; }
            private set
            {
                _isProcessing = value;
                RaiseNotifyPropertyChanged(nameof(IsProcessing));
            }
        }

        private bool _isProcessCompleted;
        public bool IsProcessCompleted
        {
            get { return _isProcessCompleted; }
            private set
            {
                _isProcessCompleted = value;
                RaiseNotifyPropertyChanged(nameof(IsProcessCompleted));
            }
        }

        private bool _isRefundSuccessful;
        public bool IsRefundSuccessful
        {
            get { return _isRefundSuccessful; }
            private set
            {
                _isRefundSuccessful = value;
                RaiseNotifyPropertyChanged(nameof(IsRefundSuccessful));
            }
        }
        #endregion

        #region ProcessStarted
        public event EventHandler ProcessStarted;
        private void RaiseProcessStarted()
        {
            PaymentPageViewModel.CurrentRefundProcess = this;
            ProcessStarted?.Invoke(this, EventArgs.Empty);
        }
        #endregion

        #region ProcessCompleted
        public event EventHandler<RefundCompletedEventArgs> ProcessCompleted;
        /// <summary>
        /// Flags are set before OnProcessCompleted and ProcessCompleted, so handlers see the final
        /// state. Only a successful run raises TransactionSuccessEvent and disposes the
        /// MultiRefund; after a failure it stays until the next run replaces it.
        /// </summary>
        private void RaiseProcessCompleted(bool success)
        {
            IsProcessing = false;
            IsProcessCompleted = true;
            IsRefundSuccessful = success;

            OnProcessCompleted(success);

            ProcessCompleted?.Invoke(this, new RefundCompletedEventArgs(success));

            if (success)
            {
                TransactionSuccessEvent.Current.RaiseEvent(new TransactionSuccessEventArgs
                {
                    PaymentEntrance = PaymentPageViewModel.Entrance,
                    OriginalAmount = PaymentPageViewModel.OriginalAmount,
                    OrderAmount = PaymentPageViewModel.OrderAmount,
                    PayableAmount = PaymentPageViewModel.OrderAmount,
                    RefundAmount = PaymentPageViewModel.RefundAmount,
                });
                Dispose();
            }
        }
        #endregion

        #region Can Exit
        /// <summary>
        /// Leaving is blocked only while a refund is running; a completed or never-started process
        /// can be exited.
        /// </summary>
        public bool CanExitRefundProcess
        {
            get
            {
                if (IsProcessing) { return false; }
                return true;
            }
        }
        #endregion

        #region Refund Methods
        public abstract bool ManualPrintTicketOnRefundCompletedEnable { get; }
        public abstract void SetPrintTicketOnRefundCompleted(bool isEnabled);

        /// <summary>
        /// Hook for subclasses; returning false ends the run as failed before any MultiRefund is
        /// built.
        /// </summary>
        protected virtual bool Prepare(IEnumerable<RefundViewModel> refundMethods)
        {
            return true;
        }

        protected virtual void OnProcessCompleted(bool refundSuccess)
        {
        }

        protected PaymentPageViewModel PaymentPageViewModel { get; }

        protected IPaymentRefundCaculateContext Context { get; }

        /// <summary>
        /// Replaces any previous MultiRefund after detaching this object's handlers from it, then
        /// builds a new one over the given methods.
        /// </summary>
        private void CreateAndInitMultiRefund(IEnumerable<RefundViewModel> refundMethods)
        {
            if (refundMethods == null || !refundMethods.Any())
            {
                throw new ArgumentException();
            }

            if (_multiRefund != null)
            {
                _multiRefund.RefundCompleted -= MultiRefundRefundCompletedHandler;
                _multiRefund.CurrentRefundMethodChanged -= MultiRefundCurrentRefundMethodChangedHandler;
                _multiRefund.RefundMethodsChanged -= MultiRefundRefundMethodsChangedHandler;
                _multiRefund.Dispose();
                _multiRefund = null;
            }

            // Alternatives are the page's record payments except code 2. When there are none, a
            // view model for code 1 is built from the full payment list, since an empty list would
            // make MultiRefund's constructor throw.
            var alternativeRefundMethods = PaymentPageViewModel.RefundMethodsViewModel.RefundMethods.Where(item => item.IsRecordPayment && item.PaymentCode != 2).ToList();
            if (!alternativeRefundMethods.Any())
            {
                var cashRefund = PaymentPageViewModel.RefundMethodsViewModel.CreateRefundViewModel(1);
                if (cashRefund != null)
                {
                    alternativeRefundMethods.Add(cashRefund);
                }
                else
                {
                    // Without cash no MultiRefund is created and _multiRefund stays null.
                    Logger.ErrorAsync("未找到现金退款方式");
                    return;
                }

            }
            _multiRefund = new MultiRefund(refundMethods, alternativeRefundMethods);

            // Removing each handler before adding it keeps at most one subscription per event.
            _multiRefund.RefundCompleted -= MultiRefundRefundCompletedHandler;
            _multiRefund.RefundCompleted += MultiRefundRefundCompletedHandler;

            _multiRefund.CurrentRefundMethodChanged -= MultiRefundCurrentRefundMethodChangedHandler;
            _multiRefund.CurrentRefundMethodChanged += MultiRefundCurrentRefundMethodChangedHandler;

            _multiRefund.RefundMethodsChanged -= MultiRefundRefundMethodsChangedHandler;
            _multiRefund.RefundMethodsChanged += MultiRefundRefundMethodsChangedHandler;
            // MultiRefund picks its first current entry inside its constructor, before these
            // handlers exist, so the value is copied here.
            CurrentRefundMethod = _multiRefund.CurrentRefundMethod;
        }

        private void MultiRefundRefundMethodsChangedHandler(object sender, EventArgs e)
        {
            // Takes the collection from the sender, so the property follows whichever MultiRefund
            // raised the event.
            RefundMethods = (sender as IMultiRefund).RefundMethods;
        }

        private void MultiRefundCurrentRefundMethodChangedHandler(object sender, CurrentRefundMethodChangedEventArgs e)
        {
            CurrentRefundMethod = e.CurrentRefundMethod;
        }

        private void MultiRefundRefundCompletedHandler(object sender, RefundCompletedEventArgs e)
        {
            RaiseProcessCompleted(e.Success);
        }

        /// <summary>
        /// Detaches the completion and current-method handlers, disposes the MultiRefund and clears
        /// the field.
        /// </summary>
        private void Dispose()
        {
            if (_multiRefund != null)
            {
                _multiRefund.RefundCompleted -= MultiRefundRefundCompletedHandler;
                _multiRefund.CurrentRefundMethodChanged -= MultiRefundCurrentRefundMethodChangedHandler;
                _multiRefund.Dispose();
                _multiRefund = null;
            }
        }
        #endregion

        #region Refund 
        public ICommand StartRefundCommand { get; }

        private ISingleRefund _currentRefundMethod;
        public ISingleRefund CurrentRefundMethod
        {
            get { return _currentRefundMethod; }
            private set
            {
                // Set from the MultiRefund's change events and once after it is built; an
                // unchanged value raises nothing.
                if (_currentRefundMethod == value) { return; }
                _currentRefundMethod = value;
                RaiseCurrentRefundMethodChanged(_currentRefundMethod);
                RaiseNotifyPropertyChanged(nameof(CurrentRefundMethod));
            }
        }

        public event EventHandler<CurrentRefundMethodChangedEventArgs> CurrentRefundMethodChanged;
        private void RaiseCurrentRefundMethodChanged(ISingleRefund refundMethod)
        {
            CurrentRefundMethodChanged?.Invoke(this, new CurrentRefundMethodChangedEventArgs(refundMethod));
        }

        /// <summary>
        /// Uses the page's selected refund methods; with none selected it shows a toast and starts
        /// nothing.
        /// </summary>
        public virtual void RefundAsync()
        {
            IEnumerable<RefundViewModel> refundMethods = null;
            refundMethods = PaymentPageViewModel.SelectRefundMethodViewModel.SelectedRefundMethods.ToList();

            if (refundMethods == null || !refundMethods.Any())
            {
                Controller?.ShowErrorToast(LocalizeExtensions.Localize("请先选择退款方式", "PeltaLin.PaymentModule"));
                return;
            }

            InternalRefund(refundMethods);
        }

        private IMultiRefund _multiRefund;
        /// <summary>
        /// ToList fixes the set of methods for this run. Null or empty input, or an already running
        /// process, returns without raising any event.
        /// </summary>
        protected void InternalRefund(IEnumerable<RefundViewModel> refundMethods)
        {
            if (refundMethods == null)
            {
                return;
            }

            refundMethods = refundMethods.ToList();

            if (!refundMethods.Any())
            {
                return;
            }

            if (IsProcessing)
            {
                return;
            }
            IsProcessing = true;
            IsProcessCompleted = false;

            // ProcessStarted fires before Prepare, so a rejected run still produces a started
            // event followed by ProcessCompleted(false).
            RaiseProcessStarted();

            if (!Prepare(refundMethods))
            {
                RaiseProcessCompleted(false);
                return;
            }

            CreateAndInitMultiRefund(refundMethods);
            // Null when no fallback view model could be created; the run then ends as failed.
            if (_multiRefund == null)
            {
                RaiseProcessCompleted(false);
                return;
            }
            // The list is bound before the first refund begins, so the UI has the entries when
            // progress starts.
            RefundMethods = _multiRefund.RefundMethods;
            _multiRefund.StartRefund();
        }
        #endregion
    }
}
