using System.Collections.Generic;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PosTouch.ViewModels.MessageCenter
{
    /// <summary>
    /// The message centre's product request reminders: how many goods sheets of the store's requests wait to be
    /// received (chain-store receive sheets in state "0"); ReLoad counts them again.
    /// </summary>
    public class ProductRequestRemindViewModel : Bindable
    {
        private int waitingCount;

        public int WaitingCount
        {
            get { return waitingCount; }
            set { RaiseNotifyPropertyChanged(ref waitingCount, value); }
        }

        public void ReLoad()
        {
            var repository = ObjectsContainer.GetObject<IChainStoreReceiveSheetRepository>(false);
            WaitingCount = repository?.GetChainStoreReceiveSheetCountForState("0") ?? 0;
        }
    }

    /// <summary>
    /// The message centre's acceptance notices (goods sent to the store to be accepted): opens the store's
    /// receiving of the sheets.
    /// </summary>
    public class AcceptanceNoticeViewModel : Bindable
    {
        public void ShowChainStoreReceiveSheet()
        {
            using (var form = new frmArrival())
            {
                form.ShowDialog();
            }
        }
    }

    /// <summary>
    /// The message centre's price schedules (price changes sent to the store): the first page of the schedules'
    /// lines; ReLoad reads it again.
    /// </summary>
    public class ProductPriceScheduleViewModel : Bindable
    {
        private const int PageSize = 20;

        private IEnumerable<ProductPriceScheduleDetailDto> items = Enumerable.Empty<ProductPriceScheduleDetailDto>();

        private int count;

        public IEnumerable<ProductPriceScheduleDetailDto> Items
        {
            get { return items; }
            set { RaiseNotifyPropertyChanged(ref items, value); }
        }

        /// <summary>All lines of the schedules (of all pages).</summary>
        public int Count
        {
            get { return count; }
            set { RaiseNotifyPropertyChanged(ref count, value); }
        }

        public void ReLoad()
        {
            var repository = ObjectsContainer.GetObject<IProductPriceScheduleRepository>(false);
            if (repository == null)
            {
                return;
            }
            int total;
            Items = repository.GetProductPriceScheduleDetailPage(1, PageSize, out total)?.ToList() ?? new List<ProductPriceScheduleDetailDto>();
            Count = total;
        }
    }
}
