/*
 * Drives a small input dialog for entering a value, either a money amount or a quantity.
 * Confirming validates the text; on success it sets the hosting window's dialog result to true and
 * closes it, while cancelling sets false and closes. The navigation service and focus callback are
 * assigned from outside after construction. With no service, confirm and close leave the window
 * open.
 */
using PeltaLin.Core;
using PeltaLin.UIKit.Controls;
using PosTouch;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace PeltaLin.ProductModule.ViewModels.CurrentPriceProduct
{
    public class CurrentPriceProductViewModel : Bindable
    {
        public INavigationWindowService navigationWindowService { get; set; }
        public Action setFocus { get; set; }
        public CurrentPriceProductViewModel()
        {
            this.SureCommand = new ActionCommand(new Action(this.Sure));
            this.CloseCommand = new ActionCommand(new Action(this.Close));
            this.ClearCommand = new ActionCommand(new Action(this.ClearInputKey));
        }

        private string title;
        public string Title
        {
            get { return this.title; }
            set
            {
                this.title = value;
                RaiseNotifyPropertyChanged("Title");
            }
        }

        private string inputKey;
        public string InputKey
        {
            get { return this.inputKey; }
            set
            {
                this.inputKey = value;
                RaiseNotifyPropertyChanged("InputKey");
            }
        }

        /// <summary>
        /// 是否为金额，还是数量
        /// </summary>
        public bool IsMoney { get; set; }

        /// <summary>
        /// Only money input is checked: empty or non-decimal text raises an alert and fails.
        /// Quantity input is accepted as it is, even when empty.
        /// </summary>
        private bool isValidate()
        {
            decimal t;
            if (this.IsMoney)
            {
                if (string.IsNullOrEmpty(this.InputKey)||!decimal.TryParse(this.InputKey, out t))
                {
                    PeltaLin.Core.InstanceFactory.Current.GetInstance<PeltaLin.UIKit.Controls.IMessageController>(null, false, null).Alert("输入的值有误！".Localize(), null, null, null);
                    return false;
                }
            }

            return true;
        }

        public IViewCommand SureCommand { get; }

        public IViewCommand CloseCommand { get; }

        public IViewCommand ClearCommand { get; }

        public void Sure()
        {
            if (!isValidate())
            {
                // Focus goes back to the input after a failed check.
                this.setFocus?.Invoke();
                return;
            }
            if (this.navigationWindowService != null)
            {
                 // DialogResult is set before CloseWindow so the outcome is already in place when
                 // the window closes.
                 this.navigationWindowService.CurrentWindow.DialogResult = new bool?(true);
                this.navigationWindowService.CloseWindow();
            }
        }

        public void Close()
        {
            if (this.navigationWindowService != null)
            {
                 this.navigationWindowService.CurrentWindow.DialogResult = new bool?(false);
                this.navigationWindowService.CloseWindow();
            }
        }

        /// <summary>
        /// Clearing also returns focus to the input.
        /// </summary>
        public void ClearInputKey()
        {
            this.InputKey = string.Empty;
            this.setFocus?.Invoke();
        }

    }
}
