using PeltaLin.Core;

namespace PosTouch.ViewModels.Appointment.AppointmentForBaking
{
    /// <summary>
    /// The product lines of a cake order's detail (AppointmentDetailViewModel.AppointmentProductModel).
    /// Held in no part; written from its callers (AppointmentTempItemViewModel): only what they use.
    /// </summary>
    public partial class AppointmentProductItemsViewModel : Bindable
    {
        private bool isEanbaleQuantity;

        /// <summary>Whether the quantities of the lines may be changed.</summary>
        public bool IsEanbaleQuantity
        {
            get { return isEanbaleQuantity; }
            set
            {
                isEanbaleQuantity = value;
                RaiseNotifyPropertyChanged("IsEanbaleQuantity");
            }
        }
    }
}
