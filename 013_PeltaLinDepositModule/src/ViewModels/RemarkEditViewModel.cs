/*
 * Holds the remark being edited on the deposit screen. Every time it is set, it raises its own
 * change notification and then asks the parent DoDepositViewModel to refresh.
 */
using PeltaLin.Core;

namespace PeltaLin.DepositModule.ViewModels
{
    public class RemarkEditViewModel : Bindable
    {
        private string remark;
        public string Remark
        {
            get { return remark; }
            set
            {
                remark = value;
                RaiseNotifyPropertyChanged("Remark");
                // The parent is set only by the constructor, so a null parent passed in there
                // makes every remark set throw here.
                parentViewModel.Refresh();
            }
        }

        DoDepositViewModel parentViewModel { get; set; }

        public RemarkEditViewModel(DoDepositViewModel doDepositViewModel)
        {
            parentViewModel = doDepositViewModel;

        }


    }
}
