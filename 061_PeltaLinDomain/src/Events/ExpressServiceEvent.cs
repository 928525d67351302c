/*
 * Declares the express service event with an empty argument type.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.Domain.Events
{
    public class ExpressServiceEvent : BaseEvent<ExpressServiceEventArgs>
    {        
    }

    public class ExpressServiceEventArgs
    {
    }
}
