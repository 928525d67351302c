using PeltaLin.Domain.Events;
using PeltaLin.PaymentModule.Views;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// The abnormal tickets the ticket history asks for (063 HistoricalTicketPage's 异常单据 raises
    /// AbnormalTicketEvent): the module's abnormal-ticket manager, over the history's window.
    /// </summary>
    public partial class ModuleMain
    {
        private static void OpenAbnormalTickets(AbnormalTicketEventArgs args)
        {
            NavigationWindowService.ShowDialogWindow(new AbnormalTicketManagerPage(), args);
        }
    }
}
