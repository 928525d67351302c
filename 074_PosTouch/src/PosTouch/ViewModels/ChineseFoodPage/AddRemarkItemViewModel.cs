/*
 * Wraps one ticket item as a selectable row in the add-remark dialog. The constructor copies the
 * item's name, product id and batch id, and SelectCommand flips IsSelect, whose setter raises a
 * change notification so the bound view redraws the row.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Core;
using PosTouch.Views;
using POSDomain = PeltaLin.Domain.Objects;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    public class AddRemarkItemViewModel : BaseWinFormViewModel<AddRemarkItemViewModel>
    {
        public AddRemarkItemViewModel(V_TicketItem item)
        {
            // Keeps a reference to the ticket item itself, so the caller can find the original
            // item from a selected row.
            this.CurrentItem = item;
            this.ProductName = item.Name;
            this.ProductUid = item.ProductUId;
            // A null batch id is stored as 0, so BatchAddUid always holds a number.
            this.BatchAddUid = item.BatchAddUid ?? 0;
        }
        /// <summary>
        /// 当前菜品
        /// </summary>
        public V_TicketItem CurrentItem { get; set; }
        /// <summary>
        /// 菜品Id
        /// </summary>
        public long ProductUid { get; set; }
        /// <summary>
        /// 批次Id
        /// </summary>
        public long BatchAddUid { get; set; }

        private bool isSelect;

        /// <summary>
        /// 是否选择
        /// </summary>
        public bool IsSelect
        {
            get { return isSelect; }
            set
            {
                isSelect = value;
                this.NotifyPropertyChanged(T => T.IsSelect);
            }
        }

        private string productName;

        /// <summary>
        /// 名称
        /// </summary>
        public string ProductName
        {
            get { return productName; }
            set
            {
                productName = value;
                this.NotifyPropertyChanged(T => T.ProductName);
            }
        }

        /// <summary>
        /// 选择
        /// </summary>
        public IViewCommand SelectCommand
        {
            get
            {
                // Each read of the property builds a new command. Running it twice brings the row
                // back to its first state.
                return new ActionCommand(obj =>
                {
                    this.IsSelect = !this.IsSelect;
                });
            }
        }
    }
}
