/*
 * Holds bindable display data for one guider, built from a Guider domain object. Each setter
 * stores its value and raises a change notification under the property's own name. Setting Count
 * also sets MaxWidth to 120 per counted unit, so the two stay linked unless MaxWidth is assigned
 * separately. Column and ColumnSpan are set only by outside code.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PeltaLin.AppointmentModule.ViewModels
{
    public class GuiderViewModel : Bindable
    {
        private long guiderUid;

        private string guiderName;

        private string jobNumber;

        private int maxWidth;

        private int column;

        private int count;

        private int columnSpan;

        /// <summary>
        /// The guider must be non-null. Count is assigned through its setter, so a new instance
        /// starts with MaxWidth 120 and raises both notifications.
        /// </summary>
        public GuiderViewModel(Guider guider)
        {
            this.GuiderName = guider.Name;
            this.JobNumber = guider.JobNumber;
            this.GuiderUid = guider.UId;
            this.Count = 1;
        }

        public long GuiderUid
        {
            get { return this.guiderUid; }

            set
            {
                this.guiderUid = value;
                // The string must match the property name, or bindings to it stop updating.
                this.RaiseNotifyPropertyChanged("GuiderUid");
            }
        }

        public string GuiderName
        {
            get { return this.guiderName; }

            set
            {
                this.guiderName = value;
                this.RaiseNotifyPropertyChanged("GuiderName");
            }
        }

        public string JobNumber
        {
            get { return this.jobNumber; }

            set
            {
                this.jobNumber = value;
                this.RaiseNotifyPropertyChanged("JobNumber");
            }
        }

        public int MaxWidth
        {
            get { return this.maxWidth; }

            set
            {
                this.maxWidth = value;
                this.RaiseNotifyPropertyChanged("MaxWidth");
            }
        }

        public int Column
        {
            get { return this.column; }

            set
            {
                this.column = value;
                this.RaiseNotifyPropertyChanged("Column");
            }
        }

        public int Count
        {
            get { return this.count; }

            set
            {
                this.count = value;
                // For example, Count 3 gives MaxWidth 360, and the MaxWidth notification is raised
                // before the Count one.
                this.MaxWidth = value * 120;
                this.RaiseNotifyPropertyChanged("Count");
            }
        }

        public int ColumnSpan
        {
            get { return this.columnSpan; }

            set
            {
                this.columnSpan = value;
                this.RaiseNotifyPropertyChanged("ColumnSpan");
            }
        }
    }
}
