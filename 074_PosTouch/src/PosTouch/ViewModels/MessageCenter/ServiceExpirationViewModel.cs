/*
 * Shows service expiration logs through a pager and reports their count as a message count. The
 * constructor points the pager's LoadPage at this class and turns every pager property change into
 * a MessageCount notice. LoadPage and Refresh both read every log from the repository resolved
 * through ObjectsContainer, set the pager's data count and wrap each log in an item view model.
 * Each item gets Refresh as its callback, so any item can rebuild the whole list.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace PosTouch.ViewModels.MessageCenter
{
    [Serializable]
    public class ServiceExpirationViewModel : BaseWinFormViewModel<ServiceExpirationViewModel>, PosTouch.Views.IViewModel, IMessageCounter, INotifyPropertyChanged
    {
        public ServiceExpirationViewModel()
        {
            this.Pager = new ViewPager<ServiceExpirationItemViewModel>();
            this.Pager.PropertyChanged += new PropertyChangedEventHandler(Pager_PropertyChanged);
            this.Pager.LoadPage = LoadPage;
            this.Pager.CurrentPageNum = 1;
        }

        void Pager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // MessageCount comes from Pager.DatasCount, so any pager change, such as DatasCount
            // becoming 3, is announced again.
            this.NotifyPropertyChanged(o => o.MessageCount);
        }

        public string ViewName { get; set; }

        public ViewPager<ServiceExpirationItemViewModel> Pager { get; set; }

        public IEnumerable<ServiceExpirationItemViewModel> LoadPage(ViewPager<ServiceExpirationItemViewModel> page)
        {
            IServiceExpirationLogRepository serviceExpirationLogRepository = ObjectsContainer.GetObject<IServiceExpirationLogRepository>(false);
            List<ServiceExpirationLog> logs = serviceExpirationLogRepository.ServiceExpirationLogs();
            this.Pager.DatasCount = logs.Count;
            // The page argument is ignored. Logs are wrapped lazily, so each enumeration builds
            // new item view models.
            return logs != null ? logs.Select(o => new ServiceExpirationItemViewModel(o) { LoadPage = this.Refresh }) : null;
        }

        public void ReLoad()
        {
            this.Pager.CurrentPageNum = 1;
        }

        private void Refresh()
        {
            IServiceExpirationLogRepository serviceExpirationLogRepository = ObjectsContainer.GetObject<IServiceExpirationLogRepository>(false);
            List<ServiceExpirationLog> logs = serviceExpirationLogRepository.ServiceExpirationLogs();
            this.Pager.DatasCount = logs.Count;
            // Unlike LoadPage, Refresh builds the items at once with ToList and stores them
            // straight into Pager.Items.
            this.Pager.Items = logs != null ? logs.Select(o => new ServiceExpirationItemViewModel(o) { LoadPage = this.Refresh }).ToList() : null;
        }

        public int MessageCount
        {
            get
            {
                // Gives 0 when Pager is null.
                return this.Pager?.DatasCount ?? 0;
            }
        }
    }
}
