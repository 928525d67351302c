/*
 * Declares the user login event, whose arguments carry the logged-in Owner.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Events
{
    public class UserLoginEvent : BaseEvent<UserLoginEventArgs>
    {
    }

    public class UserLoginEventArgs
    {
        public Owner User { get; set; }
    }
}
