using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using PeltaLin.Core;

namespace PosTouch.ViewModels.MessageCenter
{
    /// <summary>
    /// The till's message centre: its tabs (one per message type), the tab it opens on (DefualtOpenView)
    /// and the tab selected. Current is the one of the till.
    /// </summary>
    public partial class MessageCenterViewModel : Bindable
    {
        private static MessageCenterViewModel current;

        private readonly List<MessageCenterTabItemViewModel> tabs = new List<MessageCenterTabItemViewModel>();

        private MessageCenterTabItemViewModel defualtOpenView;

        private MessageCenterTabItemViewModel selectedTab;

        public MessageCenterViewModel()
        {
            AddTab(MessageType.ProductRequestRemind, new ProductRequestRemindViewModel());
            AddTab(MessageType.AcceptanceNotice, new AcceptanceNoticeViewModel());
            AddTab(MessageType.ProductPriceSchedule, new ProductPriceScheduleViewModel());
        }

        public static MessageCenterViewModel Current
        {
            get { return current ?? (current = new MessageCenterViewModel()); }
        }

        public IEnumerable<MessageCenterTabItemViewModel> Tabs
        {
            get { return tabs; }
        }

        /// <summary>The tab the message centre opens on.</summary>
        public MessageCenterTabItemViewModel DefualtOpenView
        {
            get { return defualtOpenView; }
            private set { RaiseNotifyPropertyChanged(ref defualtOpenView, value); }
        }

        /// <summary>The tab shown.</summary>
        public MessageCenterTabItemViewModel SelectedTab
        {
            get { return selectedTab; }
            private set { RaiseNotifyPropertyChanged(ref selectedTab, value); }
        }

        /// <summary>Makes the tab of this message type the one the centre opens on (none when it has no such tab).</summary>
        public void SetDefualtOpenView(MessageType type)
        {
            DefualtOpenView = GetTabItemViewModel(type);
        }

        /// <summary>The tab of this message type; null when the centre has none.</summary>
        public MessageCenterTabItemViewModel GetTabItemViewModel(MessageType type)
        {
            return tabs.FirstOrDefault(t => t.Type == type);
        }

        private void AddTab(MessageType type, object viewModel)
        {
            var tab = new MessageCenterTabItemViewModel(type, viewModel);
            tab.Selected += () =>
            {
                foreach (var other in tabs)
                {
                    other.IsSelected = other == tab;
                }
                SelectedTab = tab;
            };
            tabs.Add(tab);
        }
    }

    /// <summary>
    /// One tab of the message centre: its message type, the view model of its page and the command that shows it.
    /// </summary>
    public class MessageCenterTabItemViewModel : Bindable
    {
        private bool isSelected;

        public MessageCenterTabItemViewModel(MessageType type, object viewModel)
        {
            Type = type;
            ViewModel = viewModel;
            SelectCommand = new ActionCommand(() => Selected?.Invoke());
        }

        internal event System.Action Selected;

        public MessageType Type { get; private set; }

        public object ViewModel { get; private set; }

        public ICommand SelectCommand { get; private set; }

        public bool IsSelected
        {
            get { return isSelected; }
            set { RaiseNotifyPropertyChanged(ref isSelected, value); }
        }
    }
}
