/*
 * Constraint that accepts any text: every input is valid, generation returns the text unchanged,
 * and the input method stays switched on.
 */
using System.Windows.Input;

namespace PeltaLin.UIKit.Controls
{
    public sealed class InputUnconstraint : InputConstraint {
        public InputUnconstraint() : base() { }

        public override bool IsInputMethodEnabled => true;

        public override InputMethodState InputMethodState => InputMethodState.On;

        protected override bool IsInputTextValidCore(string text) => true;

        protected override bool TryIntelligentGenerateCore(string text, out string result) {
            result = text;
            return true;
        }
    }
}
