using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PeltaLin.SystemModule.Settings.Config
{
    /// <summary>
    /// One row of the abnormal pending orders list (AbnormalPendingOrderViewModel): the order read
    /// from the repository and its row number (from 1, in the repository's order).
    /// </summary>
    internal class AbnormalPendingOrderItemViewModel : Bindable
    {
        public AbnormalPendingOrderItemViewModel(AbnormalPendingOrderViewModel owner, AbnormalPendingOrderInfo order, int rowNumber)
        {
            Owner = owner;
            Order = order;
            RowNumber = rowNumber;
        }

        public AbnormalPendingOrderViewModel Owner { get; private set; }

        public AbnormalPendingOrderInfo Order { get; private set; }

        public int RowNumber { get; private set; }
    }
}
