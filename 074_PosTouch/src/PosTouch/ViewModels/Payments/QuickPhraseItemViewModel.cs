/*
 * View model for one order-note quick phrase. It holds the phrase and a callback, and its select
 * command sends the phrase's Content text to that callback.
 */
using PeltaLin.Domain.Objects;
using System;

namespace PosTouch.ViewModels.Payments
{
    public class QuickPhraseItemViewModel : BaseWinFormViewModel<QuickPhraseItemViewModel>
    {
        public QuickPhraseItemViewModel(OrderNoteQuickPhrases orderNoteQuickPhrases, Action<string> action)
        {
            Data = orderNoteQuickPhrases;
            selectAction = action;
        }
        public OrderNoteQuickPhrases Data { get; set; }
        private Action<string> selectAction { get; set; }
        public PeltaLin.Core.IViewCommand SelectCommand
        {
            get
            {
                // A new command object is built on every read of the property. When no callback
                // was supplied, running it does nothing.
                return new PeltaLin.Core.ActionCommand(obj =>
                {
                    selectAction?.Invoke(Data.Content);
                });
            }
        }
    }
}
