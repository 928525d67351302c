/*
 * A message handler: CanHandle tests a message, Handle acts on it.
 */
namespace PeltaLin.MsgFramework.Core.Interfaces
{
    using PeltaLin.MsgFramework.Core.Models;

    public interface IMessageHandler
    {
        bool CanHandle(Message message);

        void Handle(Message message);
    }
}
