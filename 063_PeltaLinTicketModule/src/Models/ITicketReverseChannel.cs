/*
 * Declares a ticket reverse channel that tests a context, then executes and returns a message.
 */
namespace PeltaLin.TicketModule.Models
{
    /// <summary>
    /// 小票撤销通道
    /// </summary>
    public interface ITicketReverseChannel
    {
        bool CanExecute(TicketReverseContext context);
        bool Execute(TicketReverseContext context, out string message);
    }
}
