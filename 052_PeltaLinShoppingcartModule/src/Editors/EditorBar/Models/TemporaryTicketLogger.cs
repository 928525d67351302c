/*
 * Writes temporary-ticket debug messages to Logger under the "TemporaryTicket" category.
 */
namespace PeltaLin.ShoppingcartModule.Editors.EditorBar.Models
{
    class TemporaryTicketLogger
    {
        internal static void Debug(string message)
        {
            Logger.Debug(message, "TemporaryTicket");
        }
    }
}
