/*
 * Dialog page that edits the number of diners, or the pet count in the pet industry version, on a
 * DiningInfoViewModel. SetData must be called before the page is shown. Confirming writes the
 * entered number back and closes. Closing any other way sets the number to null.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.ShortcutKey;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// 设置就餐人数
    /// </summary>
    public partial class SetNumberOfDinersPage
    {
        bool _isConfirm;

        DiningInfoViewModel _diningInfoViewModel;



        public SetNumberOfDinersPage()
        {
            InitializeComponent();
            Title = PosClientContext.IndustryVersion == IndustryVersion.Pet ? "宠物数量".Localize() : "就餐人数".Localize();

            this.KeyboardCtrl.ConfirmCommand = new ActionCommand(this.Confirm);
            this.KeyboardCtrl.CancelCommand = new ActionCommand(() =>
            {
                this.CloseWindow();
            });
        }


        internal void SetData(DiningInfoViewModel diningInfoViewModel)
        {
            _diningInfoViewModel = diningInfoViewModel;
            DataContext = _diningInfoViewModel;
        }



        void Confirm()
        {
            _isConfirm = true;
            // An empty input keeps the current value. A negative input is stored as null, so
            // entering -1 clears the count.
            if (InputBox.Value != null)
            {
                _diningInfoViewModel.NumberOfDiners = (int)InputBox.Value.Value;

                if (_diningInfoViewModel.NumberOfDiners < 0)
                {
                    _diningInfoViewModel.NumberOfDiners = null;
                }
            }
            this.CloseWindow();
        }

        /// <summary>
        /// Enter confirms, like the keypad's confirm key.
        /// </summary>
        protected override IEnumerable<ShortcutKeyInfo> ConfigureWindowShortcutKeys()
        {
            return new List<ShortcutKeyInfo>(){
                new ShortcutKeyInfo(new KeyGesture(Key.Enter), Confirm),
            };
        }

        protected override void OnWindowClosed()
        {
            base.OnWindowClosed();

            // Cancel or any close without confirming clears an earlier value too.
            if (!_isConfirm)
            {
                _diningInfoViewModel.NumberOfDiners = null;
            }
        }
    }
}
