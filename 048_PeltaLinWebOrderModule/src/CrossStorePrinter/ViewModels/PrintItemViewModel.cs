/*
 * One dish row in the per-printer selection list. It keeps the display name, quantity and
 * attribute strings alongside the TicketItem it came from. Only SelectedPrinter raises a change
 * notification. The other properties are set once when the row is built.
 */
using System.Collections.ObjectModel;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PeltaLin.WebOrderModule.CrossStorePrinter.ViewModels
{
    /// <summary>
    /// 菜品打印项 ViewModel
    /// </summary>
    public class PrintItemViewModel : Bindable
    {
        /// <summary>
        /// Backing field for SelectedPrinter. It holds a UserPrinter from the parent's list,
        /// including the UId 0 and UId -1 entries.
        /// </summary>
        private UserPrinter _selectedPrinter;

        /// <summary>
        /// 菜品名称
        /// </summary>
        public string ProductName { get; set; }

        /// <summary>
        /// 菜品数量
        /// </summary>
        public decimal Quantity { get; set; }

        /// <summary>
        /// 属性/备注列表
        /// </summary>
        public ObservableCollection<string> Attributes { get; set; } = new ObservableCollection<string>();

        /// <summary>
        /// 菜品对象
        /// </summary>
        public TicketItem TicketItem { get; set; }

        /// <summary>
        /// 当前菜品对应的出品打印机
        /// </summary>
        public UserPrinter SelectedPrinter
        {
            get { return _selectedPrinter; }
            set
            {
                // Batch selection in the parent writes here, so the notification keeps each row's
                // selector in step.
                _selectedPrinter = value;
                RaiseNotifyPropertyChanged("SelectedPrinter");
            }
        }
    }
}
