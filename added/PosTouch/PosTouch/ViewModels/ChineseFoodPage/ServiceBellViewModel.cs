using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.HostExtension;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Infrastructure;
using PosTouch.Views;
using PosTouch.Views.ChildViews.ChineseFoodPage;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    /// <summary>
    /// The service calls of a table (ServiceBellWindow): the guests' calls rung from the table's code, read from
    /// the till database; handling a call removes it on the host (DelServiceBell), so every till drops it.
    /// </summary>
    public class ServiceBellViewModel : BaseWinFormViewModel<ServiceBellViewModel>
    {
        private ObservableCollection<ServiceBell> serviceBells;

        public ServiceBellViewModel(long tableStatusUid, string caption = null)
        {
            this.TableStatusUid = tableStatusUid;
            this.Caption = caption;
            Load();
        }

        public long TableStatusUid { get; private set; }

        public string Caption { get; private set; }

        public ServiceBellWindow ServiceBellWindow { get; set; }

        public ObservableCollection<ServiceBell> ServiceBells
        {
            get { return serviceBells; }
            set { serviceBells = value; NotifyPropertyChanged(o => o.ServiceBells); }
        }

        /// <summary>Reads the table's open calls.</summary>
        public void Load()
        {
            var bells = ObjectsContainer.GetObject<IServiceBellRepository>().GetServiceBellsByTableStatusUid(TableStatusUid);
            ServiceBells = new ObservableCollection<ServiceBell>((bells ?? Enumerable.Empty<ServiceBell>()).OrderBy(o => o.CreatedDateTime));
        }

        /// <summary>Handles the call given as parameter.</summary>
        public IViewCommand HandleCommand
        {
            get
            {
                return new ActionCommand(o =>
                {
                    var bell = o as ServiceBell;
                    if (bell != null)
                    {
                        Handle(new[] { bell });
                    }
                });
            }
        }

        /// <summary>Handles all the table's calls.</summary>
        public IViewCommand HandleAllCommand
        {
            get { return new ActionCommand(o => Handle(ServiceBells?.ToList() ?? new List<ServiceBell>())); }
        }

        public IViewCommand CloseCommand
        {
            get { return new ActionCommand(o => ServiceBellWindow?.Close()); }
        }

        /// <summary>
        /// Asks the host to delete the calls; on success they leave the list, else the host's message is shown.
        /// </summary>
        public bool Handle(IList<ServiceBell> bells)
        {
            if (bells == null || bells.Count == 0)
            {
                return false;
            }
            var request = new ServiceBellDelRequestModel();
            request.Uids.AddRange(bells.Select(o => o.Uid));
            string msg;
            if (!BaseClientAction.Send(ActionCodes.DelServiceBell, request, out msg))
            {
                AppMessageBox.Show(string.IsNullOrEmpty(msg) ? "处理服务铃失败".Localize() : msg);
                return false;
            }
            foreach (var bell in bells)
            {
                ServiceBells?.Remove(bell);
            }
            return true;
        }
    }
}
