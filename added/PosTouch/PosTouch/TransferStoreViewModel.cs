using System.Collections.Generic;
using System.Linq;
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PosTouch.ViewModels;

namespace PosTouch
{
    /// <summary>
    /// Choosing the store of a transfer order (StorePage): the stores this store may transfer to for
    /// that kind of transfer order (IBrotherUserServices.QueryTransferStore), filtered by a keyword;
    /// confirming with a store chosen closes the page with OK (SelectedStore is the store), closing
    /// with Cancel. Held in no part; written from its page and the domain's service of that meaning.
    /// </summary>
    public class TransferStoreViewModel : BaseWinFormViewModel<TransferStoreViewModel>
    {
        private readonly List<BrotherUser> allStores;
        private string keyword;

        public TransferStoreViewModel(int transferOrderType)
        {
            TransferOrderType = transferOrderType;
            allStores = (ObjectsContainer.GetObject<IBrotherUserServices>().QueryTransferStore(transferOrderType) ?? Enumerable.Empty<BrotherUser>()).ToList();
        }

        public int TransferOrderType { get; private set; }

        /// <summary>The stores shown: those whose name holds the keyword (all without one).</summary>
        public List<BrotherUser> Stores
        {
            get
            {
                return string.IsNullOrWhiteSpace(keyword)
                    ? allStores
                    : allStores.Where(o => (o.Company ?? string.Empty).Contains(keyword.Trim())).ToList();
            }
        }

        public string Keyword
        {
            get { return keyword; }
            set
            {
                keyword = value;
                NotifyPropertyChanged(nameof(Keyword));
                NotifyPropertyChanged(nameof(Stores));
            }
        }

        public BrotherUser SelectedStore { get; set; }

        public IViewCommand ConfirmCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    if (SelectedStore == null)
                    {
                        AppMessageBox.Show("请选择门店".Localize());
                        return;
                    }
                    Close(System.Windows.Forms.DialogResult.OK);
                });
            }
        }

        public IViewCommand CloseCommand
        {
            get { return new ActionCommand(obj => Close(System.Windows.Forms.DialogResult.Cancel)); }
        }

        private void Close(System.Windows.Forms.DialogResult result)
        {
            if (CurrentPage != null)
            {
                CurrentPage.PageDialogResult = result;
                CurrentPage.Back();
            }
        }
    }
}
