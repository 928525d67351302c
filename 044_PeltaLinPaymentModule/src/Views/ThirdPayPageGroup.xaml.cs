/*
 * Selects a third-party payment card by wiring the card reader control and a
 * ThirdPayMultipleCardPaymentViewModel in both directions. Card numbers that are read go to the
 * view model's search, and the view model gets callbacks to start and stop reading. The reader is
 * turned on at load and everything is detached at unload, so SetPageData must come before loading
 * for the reader to start.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.PaymentModule.ViewModels.PaymentPages;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.PaymentModule.Views
{
    public partial class SelectPayCardPage : WindowPage
    {
        private ThirdPayMultipleCardPaymentViewModel _thirdPayMultipleCardPaymentViewModel;

        public SelectPayCardPage()
        {
            InitializeComponent();
        }

        public void SetPageData(ThirdPayMultipleCardPaymentViewModel prepaidCardPayment)
        {
            DataContext = _thirdPayMultipleCardPaymentViewModel = prepaidCardPayment;
            CardReader.OnReadCardNumber = _thirdPayMultipleCardPaymentViewModel.SearchPayCardByCardReader;
            _thirdPayMultipleCardPaymentViewModel.CallCardReaderToSearchPayCardCallback = CardReader.Read;
            _thirdPayMultipleCardPaymentViewModel.StopCardReaderReadingCallback = CardReader.StopAutoRead;
        }

        protected override void OnLoaded()
        {
            if (_thirdPayMultipleCardPaymentViewModel == null)
                return;
            var readMode = CardReadMode.Normal;
            // The DirectRead flag is added only when the magnetic card read mode setting equals
            // "1"; otherwise Normal mode is used.
            if (ObjectsContainer.GetObject<Domain.Repositories.ISystemSettingRepository>().EqualsValue(Domain.Objects.SystemSettingKey.MagneticCardReadMode, "1"))
                readMode |= CardReadMode.DirectRead;
            CardReader.TurnOn(readMode);
        }

        protected override void OnUnloaded()
        {
            // The reader is turned off and its callback cleared even when page data was never set.
            CardReader.TurnOff();
            CardReader.OnReadCardNumber = null;
            if (_thirdPayMultipleCardPaymentViewModel == null)
                return;
            _thirdPayMultipleCardPaymentViewModel.CallCardReaderToSearchPayCardCallback = null;
            _thirdPayMultipleCardPaymentViewModel.StopCardReaderReadingCallback = null;
            _thirdPayMultipleCardPaymentViewModel = null;
        }

        private void ClearInputClick(object sender, RoutedEventArgs e)
        {
            CardReader.Text = "";
            Keyboard.Focus(CardReader);
        }

        private void CardReaderPressEnter(object sender, EventArgs e)
        {
            // Clearing the text after Enter makes each new card number start from an empty box.
            CardReader.Text = string.Empty;
        }
    }
}
