using System;
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.POSExternalDeviceServiceFramework.CardDevices;
using PosTouch.ViewModels.Keyboards;
using PosTouch.Views;

namespace PosTouch.ViewModels.CardDevices
{
    /// <summary>
    /// Writing a card number onto a member card (WriteNumberPage, WriteNumberLayout): the number typed or scanned
    /// (CardNumber, confirmed with Enter or space, or the operate button) is written by the till's card device
    /// (ILocalDeviceServices' card device setting, CardDeviceFactory), one device operation at a time. An empty number
    /// and a number longer than 16 characters are refused before the device. Message tells the outcome.
    /// </summary>
    public class WriteNumberViewModel : BaseWinFormViewModel<WriteNumberViewModel>
    {
        private const int MaxCardNumberLength = 16;
        private string cardNumber;
        private string message;
        private bool isShowKeyboard = true;
        private bool isFocus;

        public WriteNumberViewModel()
        {
            KeybordViewModel = new NumberboardViewModel();
        }

        public NumberboardViewModel KeybordViewModel { get; private set; }

        public string CardNumber
        {
            get { return cardNumber; }
            set { cardNumber = value; NotifyPropertyChanged(o => o.CardNumber); }
        }

        public string Message
        {
            get { return message; }
            private set { message = value; NotifyPropertyChanged(o => o.Message); }
        }

        public bool IsShowKeyboard
        {
            get { return isShowKeyboard; }
            set { isShowKeyboard = value; NotifyPropertyChanged(o => o.IsShowKeyboard); }
        }

        public bool IsFocus
        {
            get { return isFocus; }
            set { isFocus = value; NotifyPropertyChanged(o => o.IsFocus); }
        }

        public IViewCommand CloseCommand
        {
            get { return new ActionCommand(o => ViewLocator?.Back()); }
        }

        public IViewCommand OperateCommand
        {
            get { return new ActionCommand(o => WriteCard(CardNumber)); }
        }

        /// <summary>The number confirmed in the number box: it is written onto the card.</summary>
        public void Confirmed(string number)
        {
            WriteCard(number);
        }

        /// <summary>Writes number onto the card on the device; returns whether it was written.</summary>
        public bool WriteCard(string number)
        {
            number = number?.Trim();
            CardNumber = number;
            if (string.IsNullOrEmpty(number))
            {
                Message = "请确认要写入的卡面号！".Localize();
                return false;
            }
            if (number.Length > MaxCardNumberLength)
            {
                Message = "卡面号长度不能超过16位！".Localize();
                return false;
            }
            var setting = ObjectsContainer.GetObject<ILocalDeviceServices>().InitCardDeviceSetting();
            if (setting == null)
            {
                Message = "未设置可写卡的读卡器".Localize();
                return false;
            }
            string msg = null;
            bool written;
            lock (CardDeviceFactory.CardDeviceAsyncState)
            {
                var device = CardDeviceFactory.CreateCardDevice(setting);
                written = device != null && device.WriteNumber(out msg, setting, number);
            }
            Message = written ? "写卡成功".Localize() : (string.IsNullOrEmpty(msg) ? "写卡失败".Localize() : msg);
            if (written)
            {
                CardNumber = string.Empty;
                IsFocus = true;
            }
            return written;
        }
    }
}
