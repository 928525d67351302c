using System;
using PeltaLin.Core;

namespace PosTouch.ViewModels
{
    /// <summary>
    /// A preset number button of an input panel (e.g. the whole-order discount's 98, 95, 90 ... percent): pressing
    /// it hands its value to the panel. Written from its caller (TicketDiscountViewModel).
    /// </summary>
    public class DigitalQuickInputViewModel : BaseWinFormViewModel<DigitalQuickInputViewModel>
    {
        private readonly Action<decimal> inputAction;

        public DigitalQuickInputViewModel(decimal value, Action<decimal> inputAction)
        {
            Value = value;
            this.inputAction = inputAction;
        }

        public decimal Value { get; private set; }

        public string Caption => Value.ToString("0.##");

        public IViewCommand InputCommand => new ActionCommand(obj => inputAction?.Invoke(Value));
    }
}
