using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.CustomerModule.CustomerSelector.Views
{
    /// <summary>
    /// The customer selector's search box (written from its callers: SelectCustomerPage, SelectCustomerPage2,
    /// SelectCustomerView1, CardReaderBoxView and the selector's inputs). It owns the page's CustomerSearchService;
    /// Enter or SearchCommand searches the typed text, a card read (device, loop reading when UseLoopReadFromDevice)
    /// goes to OnReadCardNumber, and the found members are raised as CustomersChanged and kept in Customers/UsedCustomer.
    /// </summary>
    public class CardReaderBox : TextBoxEx
    {
        private readonly ILocalDeviceServices _localDeviceServices = ObjectsContainer.GetObject<ILocalDeviceServices>(false);
        private bool _isRunning;
        private string _lastReadCardNumber;

        public static readonly RoutedEvent CustomersChangedEvent = EventManager.RegisterRoutedEvent(
            "CustomersChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(CardReaderBox));

        /// <summary>
        /// Raised (with CustomerChangedRoutedEventArgs) when a search or a read has found members.
        /// </summary>
        public event RoutedEventHandler CustomersChanged
        {
            add { AddHandler(CustomersChangedEvent, value); }
            remove { RemoveHandler(CustomersChangedEvent, value); }
        }

        public static readonly DependencyProperty UsedCustomerProperty = DependencyProperty.Register(
            "UsedCustomer", typeof(Customer), typeof(CardReaderBox), new PropertyMetadata(null));

        public Customer UsedCustomer
        {
            get { return (Customer)GetValue(UsedCustomerProperty); }
            set { SetValue(UsedCustomerProperty, value); }
        }

        public static readonly DependencyProperty CustomersProperty = DependencyProperty.Register(
            "Customers", typeof(IEnumerable<Customer>), typeof(CardReaderBox), new PropertyMetadata(null));

        public IEnumerable<Customer> Customers
        {
            get { return (IEnumerable<Customer>)GetValue(CustomersProperty); }
            set { SetValue(CustomersProperty, value); }
        }

        public static readonly DependencyProperty AllowUseScreenKeyboardProperty = DependencyProperty.Register(
            "AllowUseScreenKeyboard", typeof(bool), typeof(CardReaderBox), new PropertyMetadata(false));

        public bool AllowUseScreenKeyboard
        {
            get { return (bool)GetValue(AllowUseScreenKeyboardProperty); }
            set { SetValue(AllowUseScreenKeyboardProperty, value); }
        }

        public static readonly DependencyProperty AutoReadCardProperty = DependencyProperty.Register(
            "AutoReadCard", typeof(bool), typeof(CardReaderBox), new PropertyMetadata(false));

        /// <summary>
        /// When true the NFC input starts reading as soon as the page is set up.
        /// </summary>
        public bool AutoReadCard
        {
            get { return (bool)GetValue(AutoReadCardProperty); }
            set { SetValue(AutoReadCardProperty, value); }
        }

        public static readonly DependencyProperty UseLoopReadFromDeviceProperty = DependencyProperty.Register(
            "UseLoopReadFromDevice", typeof(bool), typeof(CardReaderBox), new PropertyMetadata(false));

        /// <summary>
        /// Reads the card device over and over while the box is loaded (the LOGIN_START_CARDREADER_LOOP_READ setting).
        /// </summary>
        public bool UseLoopReadFromDevice
        {
            get { return (bool)GetValue(UseLoopReadFromDeviceProperty); }
            set { SetValue(UseLoopReadFromDeviceProperty, value); }
        }

        public static readonly DependencyProperty PreciseSingleCustomerInTextSearchProperty = DependencyProperty.Register(
            "PreciseSingleCustomerInTextSearch", typeof(bool), typeof(CardReaderBox), new PropertyMetadata(false));

        /// <summary>
        /// When true a single found member is taken only if its number, phone or name equals the keyword.
        /// </summary>
        public bool PreciseSingleCustomerInTextSearch
        {
            get { return (bool)GetValue(PreciseSingleCustomerInTextSearchProperty); }
            set { SetValue(PreciseSingleCustomerInTextSearchProperty, value); }
        }

        public CardReaderBox()
        {
            CustomerSearchService = new CustomerSearchService(this);
            SearchCommand = new ActionCommand(() => CustomerSearchService.SearchText(Text, true));
            ClearCommand = new ActionCommand(() =>
            {
                Clear();
                CustomerSearchService.ClearLastKeyword();
            });
            PressEnter += (s, e) => SearchCommand.Execute(null);
            Loaded += (s, e) => TurnOn();
            Unloaded += (s, e) => TurnOff();
        }

        /// <summary>
        /// The page's member search (text, member uid, NFC, face).
        /// </summary>
        public CustomerSearchService CustomerSearchService { get; private set; }

        public ICommand SearchCommand { get; private set; }

        /// <summary>
        /// Called with a card number read from the device; returning true stops the loop reading.
        /// </summary>
        public Func<string, bool> OnReadCardNumber { get; set; }

        /// <summary>
        /// Shows the found members: kept on the box and raised as CustomersChanged (on the box's thread).
        /// </summary>
        internal void RaiseCustomersChanged(IEnumerable<Customer> customers, Customer usedCustomer)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(new Action(() => RaiseCustomersChanged(customers, usedCustomer)));
                return;
            }
            Customers = customers;
            UsedCustomer = usedCustomer;
            RaiseEvent(new CustomerChangedRoutedEventArgs(customers, usedCustomer, CustomersChangedEvent));
        }

        public void TurnOn()
        {
            if (_isRunning || _localDeviceServices == null)
            {
                return;
            }
            _isRunning = true;
            _lastReadCardNumber = null;
            if (UseLoopReadFromDevice)
            {
                _localDeviceServices.AutoReadCardNumber(AutoReadCardNumberCallback);
            }
        }

        public void TurnOff()
        {
            if (!_isRunning)
            {
                return;
            }
            _isRunning = false;
            StopAutoRead();
        }

        public void StopAutoRead()
        {
            _localDeviceServices?.StopAutoReadCardNumber();
        }

        private void AutoReadCardNumberCallback(ReadCardResponseModel response)
        {
            // An empty number or the same card again is skipped.
            if (response == null || !response.State || string.IsNullOrEmpty(response.CardNo) || response.CardNo == _lastReadCardNumber)
            {
                return;
            }
            _lastReadCardNumber = response.CardNo;
            var onRead = OnReadCardNumber;
            if (onRead == null)
            {
                return;
            }
            bool done = false;
            Dispatcher.Invoke(new Action(() => done = onRead(response.CardNo)));
            if (done)
            {
                StopAutoRead();
            }
        }
    }
}
