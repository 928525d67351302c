/*
 * Defines a published event that asks listeners to move keyboard focus to a text box, with the
 * target named by one of the two string ID constants.
 */
using PeltaLin.Core;
using System;


namespace PeltaLin.PaymentModule.Events
{
    internal class LetTextBoxFocusEventArgs
    {
        public const string FastPaymentScanCodeTextBox = "PeltaLin.PaymentModule.Events.LetTextBoxFocusEventArgs.FastPaymentScanCodeTextBox";
        public const string PaymentDetailRequestPayAmountTextBox = "PeltaLin.PaymentModule.Events.LetTextBoxFocusEventArgs.PaymentDetailRequestPayAmountTextBox";

        /// <summary>
        /// Holds one of the constants above, and subscribers compare it to decide whether their
        /// text box should take focus.
        /// </summary>
        public String TextBoxId { get; set; }
    }

    internal  class LetTextBoxFocusEvent : PubSubEvent<LetTextBoxFocusEventArgs>
    {
    }
}
