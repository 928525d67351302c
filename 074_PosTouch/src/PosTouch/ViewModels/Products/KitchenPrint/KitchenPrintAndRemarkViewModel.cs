/*
 * Holds a ticket, a kitchen-print view-model built from that same ticket, and an editable remark
 * copied from it, which raises change notification whenever it is set.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PosTouch.ViewModels.Products.KitchenPrint
{
    class KitchenPrintAndRemarkViewModel : Bindable
    {
        public KitchenPrintAndRemarkViewModel(V_Ticket v_Ticket)
        {
            this.ticket = v_Ticket;
            this.SetKitchenPrintViewModel = new SetKitchenPrintViewModel(v_Ticket);
            // A null ticket leaves Remark null, and the same null is handed to
            // SetKitchenPrintViewModel.
            this.Remark = v_Ticket?.Remark;
        }

        public V_Ticket ticket { get; private set; }
        public SetKitchenPrintViewModel SetKitchenPrintViewModel { get; set; }
        string remark;
        public string Remark
        {
            get => remark;
            set
            {
                remark = value;
                RaiseNotifyPropertyChanged(nameof(Remark));
            }
        }
    }
}
