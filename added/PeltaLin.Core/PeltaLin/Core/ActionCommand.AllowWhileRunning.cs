using System;

namespace PeltaLin.Core {
    public partial class ActionCommand<T> {
        /// <summary>
        /// allowWhileRunning: the command stays executable while its last run has not finished
        /// (keyboard keys pressed in quick succession); CanExecute then accepts a null parameter
        /// or one of type T.
        /// </summary>
        public ActionCommand(Action<T> executeAction, bool allowWhileRunning)
            : this(null, executeAction) {
            AllowWhileRunning = allowWhileRunning;
        }

        public bool AllowWhileRunning { get; private set; }
    }
}
