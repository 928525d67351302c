/*
 * Code-behind that lets the view expose values from its CardReader child. UsedCustomer and
 * Customers share CardReaderBox's property identifiers, and the search service is published to
 * descendant elements. The constructor copies the clear command and search service from CardReader
 * once, and CustomersChanged copies each new list and used customer into this view's properties.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.CustomerModule.CustomerSelector.Views
{
    public partial class CardReaderBoxView : UserControl
    {
        /// <summary>
        /// UsedCustomer
        /// </summary>
        public static readonly DependencyProperty UsedCustomerProperty = CardReaderBox.UsedCustomerProperty.AddOwner(typeof(CardReaderBoxView));

        /// <summary>
        /// UsedCustomer依赖
        /// </summary>
        public Customer UsedCustomer
        {
            get { return (Customer)GetValue(UsedCustomerProperty); }
            set { SetValue(UsedCustomerProperty, value); }
        }

        /// <summary>
        /// Customers
        /// </summary>
        public static readonly DependencyProperty CustomersProperty = CardReaderBox.CustomersProperty.AddOwner(typeof(CardReaderBoxView));

        /// <summary>
        /// Customers依赖
        /// </summary>
        public IEnumerable<Customer> Customers
        {
            get { return (IEnumerable<Customer>)GetValue(CustomersProperty); }
            set { SetValue(CustomersProperty, value); }
        }

        /// <summary>
        /// CustomerSearchService
        /// </summary>
        public static readonly DependencyPropertyKey CustomerSearchServicePropertyKey
            = DependencyProperty.RegisterAttachedReadOnly("CustomerSearchService",
                typeof(ICustomerSearchService), typeof(CardReaderBoxView),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// CustomerSearchService
        /// </summary>
        internal static readonly DependencyProperty CustomerSearchServiceProperty = CustomerSearchServicePropertyKey.DependencyProperty;

        /// <summary>
        /// CustomerSearchService依赖
        /// </summary>
        public ICustomerSearchService CustomerSearchService
        {
            get { return (ICustomerSearchService)GetValue(CustomerSearchServiceProperty); }
            private set { SetValue(CustomerSearchServicePropertyKey, value); }
        }



        /// <summary>
        /// AllowUseScreenKeyboard
        /// </summary>
        public static readonly DependencyProperty AllowUseScreenKeyboardProperty =
            DependencyProperty.Register(
                "AllowUseScreenKeyboard",
                typeof(bool),
                typeof(SelectCustomerPage),
                new PropertyMetadata(false));

        /// <summary>
        /// AllowUseScreenKeyboard依赖
        /// </summary>
        public bool AllowUseScreenKeyboard
        {
            get { return (bool)GetValue(AllowUseScreenKeyboardProperty); }
            set { SetValue(AllowUseScreenKeyboardProperty, value); }
        }

        public CardReaderBoxView()
        {
            // ClearBtn and CardReader exist only after InitializeComponent. The search service is
            // copied once, so a later change on CardReader does not reach here.
            InitializeComponent();
            this.ClearBtn.Command = CardReader.ClearCommand;
            this.CustomerSearchService = CardReader.CustomerSearchService;
        }

        private void CardReader_CustomersChanged(object sender, CustomerChangedRoutedEventArgs e)
        {
            // Setting these properties updates whatever is bound to Customers and UsedCustomer on
            // this view.
            this.Customers = e.customers;
            this.UsedCustomer = e.usedCustomer;
        }
    }
}
