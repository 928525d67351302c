/*
 * Declares the card-writing event, whose shared instance is created on the first read of Current,
 * and an argument type that adds nothing to BaseWindowOwner.
 */
using PeltaLin.UIKit.Controls;

namespace PeltaLin.Domain.Events
{
    public class WriteCardModuleEvent : BaseEvent<WriteCardModuleEventArgs>
    {
        private static WriteCardModuleEvent current;

        public static WriteCardModuleEvent Current
        {
            get
            {
                if (current == null)
                    current = new WriteCardModuleEvent();
                return current;
            }
        }
    }

    public class WriteCardModuleEventArgs : BaseWindowOwner
    {
    }
}
