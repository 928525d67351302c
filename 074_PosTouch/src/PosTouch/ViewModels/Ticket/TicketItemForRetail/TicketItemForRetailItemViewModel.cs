/*
 * View model holding one settable reference to another view model; it passes itself as its base
 * class's type argument.
 */
using PeltaLin;

namespace PosTouch.ViewModels.Ticket.TicketItemForRetail
{
    public class TicketItemForRetailItemViewModel : PosTouch.ViewModels.BaseWinFormViewModel<TicketItemForRetailItemViewModel>
    {

        /// <summary>
        /// 视图模型
        /// </summary>
        public PosTouch.Views.IViewModel ViewModel { get; set; }

    }
}
