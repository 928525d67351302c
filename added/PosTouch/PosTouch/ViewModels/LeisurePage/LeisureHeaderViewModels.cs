using PeltaLin.Core;

namespace PosTouch.ViewModels.LeisurePage
{
    /// <summary>
    /// The header of the leisure order board in its normal mode: new order (with or without a customer),
    /// the search of held orders by tag number or customer name, and the switches to merge and delete mode.
    /// </summary>
    public class NormalHeaderViewModel : BaseWinFormViewModel<NormalHeaderViewModel>
    {
        private bool isShowCustomer;
        private string searchKey;

        public NormalHeaderViewModel(LeisureViewModel leisureViewModel)
        {
            LeisureViewModel = leisureViewModel;
        }

        public LeisureViewModel LeisureViewModel { get; private set; }

        /// <summary>Whether the customer lookup panel is shown beside the board.</summary>
        public bool IsShowCustomer
        {
            get { return isShowCustomer; }
            set
            {
                isShowCustomer = value;
                NotifyPropertyChanged(o => o.IsShowCustomer);
            }
        }

        /// <summary>The key the held orders are filtered by; each change filters again.</summary>
        public string SearchKey
        {
            get { return searchKey; }
            set
            {
                searchKey = value;
                NotifyPropertyChanged(o => o.SearchKey);
                LeisureViewModel.DoSearchOrder(value);
            }
        }

        public IViewCommand OrderCommand
        {
            get { return new ActionCommand(o => LeisureViewModel.DoOrderWithoutCustomer()); }
        }

        public IViewCommand OrderWithCustomerCommand
        {
            get { return new ActionCommand(o => LeisureViewModel.DoOrderWithCustomer()); }
        }

        public IViewCommand MergeCommand
        {
            get { return new ActionCommand(o => LeisureViewModel.DoMergeOrder()); }
        }

        public IViewCommand DeleteCommand
        {
            get { return new ActionCommand(o => LeisureViewModel.DoDeleteOrder()); }
        }

        public IViewCommand RefreshCommand
        {
            get { return new ActionCommand(o => LeisureViewModel.InitData()); }
        }
    }

    /// <summary>
    /// The header of the leisure order board in merge or delete mode: confirm (the merged checkout) and back
    /// to the normal mode.
    /// </summary>
    public class OperateHeaderViewModel : BaseWinFormViewModel<OperateHeaderViewModel>
    {
        public OperateHeaderViewModel(LeisureViewModel leisureViewModel, ActionType actionType)
        {
            LeisureViewModel = leisureViewModel;
            ActionType = actionType;
        }

        public LeisureViewModel LeisureViewModel { get; private set; }

        public ActionType ActionType { get; private set; }

        public IViewCommand ConfirmCommand
        {
            get { return LeisureViewModel.MergeConfirmCommand; }
        }

        public IViewCommand CancelCommand
        {
            get { return new ActionCommand(o => LeisureViewModel.ShowNormalOrder()); }
        }
    }

    /// <summary>
    /// One line of a held order's card on the leisure board: name and amount, with the combo batch a combo's
    /// lines share (so a combo shows once).
    /// </summary>
    public class OrderItemViemModel
    {
        public OrderItemViemModel(string name, string amount = "", string packageBatchNo = null)
        {
            Name = name;
            Amount = amount;
            PackageBatchNo = packageBatchNo;
        }

        public string Name { get; private set; }

        public string Amount { get; private set; }

        public string PackageBatchNo { get; private set; }
    }
}
