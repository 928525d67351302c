using PeltaLin;
using System.Collections.Generic;

namespace PosTouch.ViewModels.ProductOffice.EditDomain
{
    /// <summary>
    /// One product kind of the batch discard-reason dialog (CateringProductAttr: 0 dish, 1 combo
    /// dish, 2 packed single): the reasons allowed for that kind and the one chosen to fill in.
    /// </summary>
    public class BatchDiscardReasonTypeItemViewModel : BaseWinFormViewModel<BatchDiscardReasonTypeItemViewModel>
    {
        private DiscardReason selectedReason;

        public BatchDiscardReasonTypeItemViewModel(int? cateringProductAttr, string typeName, List<DiscardReason> reasons)
        {
            CateringProductAttr = cateringProductAttr;
            TypeName = typeName;
            Reasons = reasons ?? new List<DiscardReason>();
        }

        public int? CateringProductAttr { get; private set; }

        public string TypeName { get; private set; }

        public List<DiscardReason> Reasons { get; private set; }

        public DiscardReason SelectedReason
        {
            get { return selectedReason; }
            set
            {
                selectedReason = value;
                NotifyPropertyChanged(o => o.SelectedReason);
            }
        }
    }
}
