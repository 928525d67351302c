/*
 * Base view model for payment page components; subclasses build it through the protected
 * constructor. It takes its entrance and entrance control from the owning PaymentPageViewModel.
 * When that control raises RequestInitComponent, it calls back EntranceControl.InitComponent with
 * this instance. HotKeyInfo, IsEnabled and ShowEntrance raise property change notifications on
 * set, and ShowEntrance also calls the OnEntranceChanged hook that subclasses can override.
 */
using System;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.PaymentModule
{
    public class ComponentViewModel : Bindable
    {
        private HotKeyInfo _hotKeyInfo;
        /// <summary>
        /// Resolved from InstanceFactory when each instance is constructed, before the constructor
        /// body runs.
        /// </summary>
        private readonly IMessageController messageController = InstanceFactory.Current.GetInstance<IMessageController>();

        protected ComponentViewModel(PaymentPageViewModel paymentPageViewModel)
        {
            if (paymentPageViewModel == null)
            {
                throw new ArgumentNullException(nameof(paymentPageViewModel));
            }

            // Must be set first: PaymentEntrance and the EntranceControl getter both read through
            // it, and that getter throws ArgumentNullException when the page has no control.
            this.PaymentPageViewModel = paymentPageViewModel;
            PaymentEntrance = this.PaymentPageViewModel.Entrance;
            // Removing a handler that was never added is a no-op, so this pair leaves exactly one
            // registration of this handler for this instance.
            this.EntranceControl.RequestInitComponent -= EntranceControlRequestInitComponentHandler;
            this.EntranceControl.RequestInitComponent += EntranceControlRequestInitComponentHandler;
        }

        public IMessageController MessageController => messageController;

        public HotKeyInfo HotKeyInfo
        {
            get { return _hotKeyInfo; }
            internal set
            {
                _hotKeyInfo = value;
                RaiseNotifyPropertyChanged(nameof(HotKeyInfo));
            }
        }

        public PaymentEntrance PaymentEntrance { get; }

        private bool _isEnabled = true;

        public bool IsEnabled
        {
            get { return _isEnabled; }
            internal set
            {
                _isEnabled = value;
                RaiseNotifyPropertyChanged(nameof(IsEnabled));
            }
        }

        private bool _showEntrance = true;
        public bool ShowEntrance
        {
            get { return _showEntrance; }
            internal set
            {
                // Equal values return early, so neither OnEntranceChanged nor the notification
                // fires.
                if (_showEntrance == value) return;

                _showEntrance = value;
                OnEntranceChanged(_showEntrance);
                RaiseNotifyPropertyChanged(nameof(ShowEntrance));
            }
        }

        protected virtual void OnEntranceChanged(bool showEntrance)
        {
        }

        public PaymentPageViewModel PaymentPageViewModel { get; }

        public EntranceControl EntranceControl
        {
            get
            {
                if (this.PaymentPageViewModel.EntranceControl == null)
                {
                    throw new ArgumentNullException("EntranceControl");
                }

                return PaymentPageViewModel.EntranceControl;
            }
        }

        protected PaymentViewController Controller => PaymentPageViewModel?.Controller;

        private void EntranceControlRequestInitComponentHandler(object sender, EventArgs e)
        {
            EntranceControl.InitComponent(this);
        }
        
    }
}
