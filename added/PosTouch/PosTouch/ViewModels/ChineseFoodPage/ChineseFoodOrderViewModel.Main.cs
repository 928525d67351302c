using System;
using PeltaLin.Domain.Objects;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    /// <summary>
    /// The order screen of a table (the detail window opened from a tile of the restaurant floor): one for the
    /// program, showing the table status (and its order) that is open on this till.
    /// </summary>
    public partial class ChineseFoodOrderViewModel : BaseChineseFoodViewModel
    {
        private static readonly Lazy<ChineseFoodOrderViewModel> current = new Lazy<ChineseFoodOrderViewModel>(() => new ChineseFoodOrderViewModel());
        private TableStatus tableStatus;

        public static ChineseFoodOrderViewModel Current
        {
            get { return current.Value; }
        }

        /// <summary>
        /// The table status (its order) the screen shows.
        /// </summary>
        public TableStatus TableStatus
        {
            get { return tableStatus; }
            set
            {
                tableStatus = value;
                RaiseNotifyPropertyChanged("TableStatus");
            }
        }

        /// <summary>
        /// Shows the screen busy until the host answers the action (or 10 seconds pass).
        /// </summary>
        public void SetLoading(Guid actionId)
        {
            SetLoading(actionId, 10000);
        }
    }
}
