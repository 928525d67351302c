/*
 * Requests the main-mode module through a lazily created shared event; MainModeModuleArgs adds
 * nothing beyond its BaseWindowOwner base.
 */
using PeltaLin.UIKit.Controls;

namespace PeltaLin.Domain.Events
{
    public class MainModeModuleEvent : BaseEvent<MainModeModuleArgs>
    {
        private static MainModeModuleEvent current;
        public static MainModeModuleEvent Current
        {
            get
            {
                // The first read creates the instance, and later reads return the same one.
                if (current == null)
                    current = new MainModeModuleEvent();
                return current;
            }
        }
    }
    public class MainModeModuleArgs : BaseWindowOwner
    {
        #region - Constructor -
        public MainModeModuleArgs()
        {
        }
        #endregion - Constructor -
    }
}
