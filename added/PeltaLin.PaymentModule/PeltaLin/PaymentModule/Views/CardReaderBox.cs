using System;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Objects;
using PosTouch;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// The card number box of the pay card page (held in no part; written from SelectPayCardPage, which
    /// is in ThirdPayPageGroup.xaml.cs): a typed number is handed to OnReadCardNumber on Enter, Read reads
    /// one card from the till's card reader, TurnOn with DirectRead keeps reading cards from the device
    /// until OnReadCardNumber answers true or the box is turned off.
    /// </summary>
    public class CardReaderBox : TextBoxEx
    {
        private readonly ILocalDeviceServices _localDeviceServices = ObjectsContainer.GetObject<ILocalDeviceServices>(false);
        private bool _isRunning;

        public CardReaderBox()
        {
            PressEnter += (s, e) =>
            {
                if (!string.IsNullOrEmpty(Text))
                {
                    OnReadCardNumber?.Invoke(Text.Trim());
                }
            };
        }

        /// <summary>Called with a card number; true when the card was taken (the reading stops).</summary>
        public Func<string, bool> OnReadCardNumber { get; set; }

        /// <summary>Reads one card from the device and hands its number to OnReadCardNumber.</summary>
        public void Read()
        {
            if (!_isRunning || _localDeviceServices == null)
            {
                return;
            }
            var cardNumber = string.Empty;
            var msg = string.Empty;
            if (WaitingWorkerThread.Lock("读卡", "系统正在进行读卡，请稍后...", () =>
            {
                cardNumber = _localDeviceServices.ReadCardNumber(out msg);
                return !string.IsNullOrEmpty(cardNumber);
            }, 8, false, true))
            {
                OnReadCardNumber?.Invoke(cardNumber);
            }
        }

        public void TurnOn(CardReadMode mode)
        {
            if (_isRunning)
            {
                return;
            }
            _isRunning = true;
            if ((mode & CardReadMode.DirectRead) == CardReadMode.DirectRead && _localDeviceServices != null)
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
            if (response == null || !response.State || string.IsNullOrEmpty(response.CardNo))
            {
                return;
            }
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
