/*
 * Loads the abnormal pending orders from the repository and wraps each one in an item view model.
 * Each item gets a reference back to this list and a row number. ReloadItems replaces the whole
 * collection and notifies both Items and IsEmpty.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PosTouch;

namespace PeltaLin.SystemModule.Settings.Config
{
    internal class AbnormalPendingOrderViewModel : Bindable
    {
        public AbnormalPendingOrderViewModel()
        {
            ReloadItems();
        }

        public ObservableCollection<AbnormalPendingOrderItemViewModel> Items { get; private set; }

        public bool IsEmpty => Items == null || Items.Count == 0;

        internal void ReloadItems()
        {
            var repository = InstanceFactory.Current.GetInstance<IPendingOrderRepository>();
            // A null result is treated as empty, so Items is never null after a reload.
            var rows = repository.GetAbnormalPendingOrders() ?? Enumerable.Empty<AbnormalPendingOrderInfo>();
            Items = new ObservableCollection<AbnormalPendingOrderItemViewModel>(
                rows.Select((o, index) => new AbnormalPendingOrderItemViewModel(this, o, index + 1)));
            RaiseNotifyPropertyChanged("Items");
            RaiseNotifyPropertyChanged("IsEmpty");
        }
    }
}
