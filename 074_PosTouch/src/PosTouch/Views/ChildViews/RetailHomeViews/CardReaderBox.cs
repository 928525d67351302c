/*
 * A text box that reads card numbers from the local device service and passes each one to
 * OnReadCardNumber. TurnOn is only allowed after the control has loaded. It marks the box as
 * running, forgets the last card, starts auto-reading in loop mode and sets the scan-gun input
 * mode. TurnOff clears the running flag and stops auto-reading. Read performs one blocking read.
 * RunCardReader instead registers AutoReadCardNoCallBack so the device keeps reporting cards.
 */
using PeltaLin.Infrastructure;
using System.Windows;
using PeltaLin.Domain.Services;
using System;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.ScanGun;
using PosTouch.Views;

namespace PosTouch.Views.ChildViews.RetailHomeViews
{
    public class CardReaderBox : TextBoxEx
    {
        #region Fields and Constructors

        /// <summary>
        /// Resolved from ObjectsContainer when the box is created; every read and stop request goes
        /// through this service.
        /// </summary>
        private readonly ILocalDeviceServices _localDeviceServices = ObjectsContainer.GetObject<ILocalDeviceServices>(false);
        /// <summary>
        /// Set only by TurnOn and cleared only by TurnOff; Read does nothing while it is false.
        /// </summary>
        private bool _isRunning = false;
        /// <summary>
        /// Card number last handed on by the auto-read callback, used to drop the same card
        /// reported again in a row.
        /// </summary>
        private string _lastReadCardDeviceText = null;

        /// <summary>
        /// Cached on the first RunCardReader call, so later calls pass the same delegate instance
        /// to AutoReadCardNumber.
        /// </summary>
        private Action<ReadCardResponseModel> _readCallback = null;

        public CardReaderBox()
        {
            Loaded += CardReaderBoxLoaded;
            IsReadOnlyCaretVisible = true;
        } 

        #endregion

        #region Dependency Properties

        /// <summary>
        /// Read-only outside the class, default true; when false, Read, TurnOn, TurnOff and
        /// ResetCardReader all return immediately.
        /// </summary>
        private static readonly DependencyPropertyKey IsCardReaderEnabledPropertyKey =
            DependencyProperty.RegisterReadOnly("IsCardReaderEnabled", typeof(bool), typeof(CardReaderBox),
                new PropertyMetadata(true));
        public static readonly DependencyProperty IsCardReaderEnabledProperty = IsCardReaderEnabledPropertyKey.DependencyProperty;
        public bool IsCardReaderEnabled
        {
            get { return (bool)GetValue(IsCardReaderEnabledProperty); }
            private set { SetValue(IsCardReaderEnabledPropertyKey, value); }
        }

        


        public static readonly DependencyProperty IsLoopReadingProperty = DependencyProperty.Register(
            "IsLoopReading", typeof(bool), typeof(CardReaderBox), new PropertyMetadata(false));
        /// <summary>
        /// 副屏不捕获鼠标事件,需要手动启动读卡
        /// </summary>
        public bool IsLoopReading
        {
            get { return (bool)GetValue(IsLoopReadingProperty); }
            set { SetValue(IsLoopReadingProperty, value); }
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Receives each card number; returning true means the number was taken, and auto-reading
        /// is then stopped.
        /// </summary>
        public Func<string, bool> OnReadCardNumber { get; set; }
        #endregion

        #region Public Methods
        /// <summary>
        /// 读卡
        /// </summary>
        public void Read()
        {
            if (IsCardReaderEnabled == false)
                return;

            if (_isRunning == false)
                return;
            var errMsg = "读卡失败，请重试";
            var readCardNumber = string.Empty;
            // ReadCardNumber runs inside a wait dialog, and the lambda's result decides the
            // branch: a non-empty number counts as success.
            if (WaitingWorkerThread.Lock("读卡", "系统正在进行读卡，请稍后...",
                () =>
                {
                    readCardNumber = _localDeviceServices.ReadCardNumber(out errMsg); return !String.IsNullOrEmpty(readCardNumber);
                }, 8, false, true))
            {
                // A missing handler or a false result restarts loop reading through RunCardReader,
                // which does nothing unless IsLoopReading is set.
                if (OnReadCardNumber != null && OnReadCardNumber(readCardNumber))
                    StopAutoRead();
                else
                    RunCardReader();
            }
            else
            {
                // After a failed read, loop mode goes back to auto-reading instead of leaving the
                // reader idle.
                if (IsLoopReading)
                    RunCardReader();
            }
        }

        public void StopAutoRead()
        {
            _localDeviceServices.StopAutoReadCardNumber();
        }

        public void TurnOn(bool readOnly)
        {
            // Calling this before the Loaded event throws InvalidOperationException.
            if (!IsLoaded)
                throw new InvalidOperationException();

            if (IsCardReaderEnabled == false)
                return;

            // A second TurnOn while running is ignored, so the remembered card and the input mode
            // are not reset.
            if (_isRunning == true)
                return;

            _isRunning = true;
            ResetCardReader();

            if (readOnly)
                ScanGunManager.SetInputMode(this, ScanGunInputMode.ReadOnly);
            else
                ScanGunManager.SetInputMode(this, ScanGunInputMode.Standard);
        }

        public void TurnOff()
        {
            if (IsCardReaderEnabled == false)
                return;

            if (_isRunning == false)
                return;

            _isRunning = false;
            StopAutoRead();
        } 
        #endregion

        #region Private Methods

        private void CardReaderBoxLoaded(object sender, RoutedEventArgs e)
        {
        }

        private void ResetCardReader()
        {
            if (IsCardReaderEnabled == false)
                return;

            // Cleared so that a card read before the last TurnOff is accepted again.
            _lastReadCardDeviceText = null;

            if(IsLoopReading)
                RunCardReader();
        }

        private void RunCardReader()
        {
            if (IsLoopReading)
            {
                if (_readCallback == null)
                {
                    _readCallback = AutoReadCardNoCallBack;
                }
                _localDeviceServices.AutoReadCardNumber(_readCallback);
            }
        }

        private void AutoReadCardNoCallBack(ReadCardResponseModel response)
        {
            // Failed responses and empty card numbers are dropped without any notice.
            if (response.State)
            {
                if (String.IsNullOrEmpty(response.CardNo))
                {
                    return;
                }
                // The same card repeated in a row is skipped until another card is read; this
                // value is reset when the reader is turned on.
                if (_lastReadCardDeviceText == response.CardNo)
                {
                    return;
                }
                _lastReadCardDeviceText = response.CardNo;
                // Only a true result stops the device; on false it keeps reading, and the same
                // card is still skipped until another one arrives.
                if (OnReadCardNumber != null && OnReadCardNumber(response.CardNo))
                    StopAutoRead();
            }
        }
        #endregion
    }
}
