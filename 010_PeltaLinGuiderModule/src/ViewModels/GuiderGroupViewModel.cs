/*
 * Bindable model for one group of guiders shown together, holding a caption, a position uid, a
 * selection flag and the guider item view models in that group. Each setter stores its value and
 * then raises a change notification for that property alone.
 */
using System.Collections.ObjectModel;
using PeltaLin.Core;

namespace PeltaLin.GuiderModule.ViewModels
{
    public class GuiderGroupViewModel : Bindable
    {
        private bool isSelected;
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                base.RaiseNotifyPropertyChanged(nameof(IsSelected));
            }
        }

        private string caption;
        public string Caption
        {
            get { return caption; }
            set
            {
                caption = value;
                base.RaiseNotifyPropertyChanged(nameof(Caption));
            }
        }

        private long positionUid;
        public long PositionUid
        {
            get { return positionUid; }
            set
            {
                positionUid = value;
                base.RaiseNotifyPropertyChanged(nameof(PositionUid));
            }
        }

        /// <summary>
        /// Replacing the collection raises Guiders here; adding or removing items relies on
        /// ObservableCollection's own notifications instead.
        /// </summary>
        private ObservableCollection<GuiderItemViewModel> guiders;
        public ObservableCollection<GuiderItemViewModel> Guiders
        {
            get { return guiders; }
            set
            {
                guiders = value;
                base.RaiseNotifyPropertyChanged(nameof(Guiders));
            }
        }
    }
}
