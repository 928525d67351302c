using System.Collections.Generic;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PeltaLin.SystemModule.Settings
{
    /// <summary>
    /// The data sync choice and its progress (DataSyncProgressPage): FullChecked syncs every data
    /// group (the SyncGroupType members from Product to ScaleToolInfo); SuppressManualDataReport
    /// marks a sync the program started itself (AutoFullDataSyncService), not a manual one.
    /// </summary>
    public class DataSyncSelectorViewModel : Bindable
    {
        private string message;
        private int progressValue;
        private int progressMaximum = 100;

        public bool FullChecked { get; set; }

        public bool SuppressManualDataReport { get; set; }

        /// <summary>
        /// The groups to sync: all data groups when FullChecked, none otherwise.
        /// </summary>
        public IEnumerable<SyncGroupType> SelectedSyncGroupTypes
        {
            get
            {
                if (!FullChecked)
                {
                    return Enumerable.Empty<SyncGroupType>();
                }
                return System.Enum.GetValues(typeof(SyncGroupType)).Cast<SyncGroupType>()
                    .Where(o => o >= SyncGroupType.Product && o <= SyncGroupType.ScaleToolInfo)
                    .ToList();
            }
        }

        public string Message
        {
            get { return message; }
            set { message = value; RaiseNotifyPropertyChanged("Message"); }
        }

        public int ProgressValue
        {
            get { return progressValue; }
            set { progressValue = value; RaiseNotifyPropertyChanged("ProgressValue"); }
        }

        public int ProgressMaximum
        {
            get { return progressMaximum; }
            set { progressMaximum = value; RaiseNotifyPropertyChanged("ProgressMaximum"); }
        }

        /// <summary>
        /// Shows one step the sync service reports.
        /// </summary>
        public void ShowProgressStep(ProgressStep step)
        {
            if (step == null)
            {
                return;
            }
            if (step.Maximum > 0)
            {
                ProgressMaximum = step.Maximum;
            }
            ProgressValue = step.Value;
            if (!string.IsNullOrEmpty(step.Message))
            {
                Message = step.Message;
            }
        }
    }
}
