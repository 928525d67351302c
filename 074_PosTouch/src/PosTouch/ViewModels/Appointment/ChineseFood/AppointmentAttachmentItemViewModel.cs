/*
 * Holds one appointment attachment's file name, image URL and uploading flag for binding, and each
 * setter raises a property-change notification through the base view model.
 */
namespace PosTouch.ViewModels.Appointment.ChineseFood
{
    public class AppointmentAttachmentItemViewModel:BaseWinFormViewModel<AppointmentAttachmentItemViewModel>
    {
        private string fileName;
        private string imageUrl;
        private bool isUploading;

        public string FileName
        {
            get => fileName; set
            {
                fileName = value;
                NotifyPropertyChanged(o => o.FileName);
            }
        }

        public string ImageUrl
        {
            get => imageUrl; set
            {
                imageUrl = value;
                NotifyPropertyChanged(o => o.ImageUrl);
            }
        }

        public bool IsUploading
        {
            get => isUploading; set
            {
                // The setter notifies even when the new value equals the current one, so bound
                // views refresh on every assignment.
                isUploading = value;
                NotifyPropertyChanged(o => o.IsUploading);
            }
        }
    }
}
