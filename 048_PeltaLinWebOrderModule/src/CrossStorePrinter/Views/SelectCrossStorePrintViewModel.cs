/*
 * View model for the single-printer picker dialog. The constructor drops null entries and the UId
 * 0 placeholder, then wraps each printer in a PrinterItemViewModel. SelectPrinter keeps exactly
 * one row marked as selected and stores its printer in SelectedPrinter. SelectedPrinter stays null
 * until a row is chosen.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PeltaLin.WebOrderModule.CrossStorePrinter.Views
{
    /// <summary>
    /// 指定网单出品打印机选择弹窗 ViewModel
    /// </summary>
    public class SelectCrossStorePrintViewModel : Bindable
    {
        private ObservableCollection<PrinterItemViewModel> _printerList;
        private UserPrinter _selectedPrinter;

        /// <summary>
        /// 初始化指定网单出品打印机选择弹窗
        /// </summary>
        /// <param name="printerList">打印机列表</param>
        public SelectCrossStorePrintViewModel(IEnumerable<UserPrinter> printerList)
        {
            // 过滤掉「请选择」空数据项（uId == 0）
            var filteredList = printerList?.Where(p => p != null && p.UId != 0) ?? new List<UserPrinter>();

            // For example, input [请选择 (UId 0), A, null, B] gives rows A and B. A null input gives
            // an empty list.
            PrinterList = new ObservableCollection<PrinterItemViewModel>(
                filteredList.Select(p => new PrinterItemViewModel
                {
                    Printer = p,
                    Name = p.Name,
                    IsSelected = false
                }));
        }

        /// <summary>
        /// 选择打印机
        /// </summary>
        public void SelectPrinter(PrinterItemViewModel item)
        {
            // 取消之前选中的
            foreach (var p in PrinterList)
            {
                // Clears every row first, so at most one row shows as selected.
                p.IsSelected = false;
            }

            // 设置当前选中
            item.IsSelected = true;
            // Stores the underlying UserPrinter, not the row, so the dialog can expose the printer
            // directly.
            SelectedPrinter = item.Printer;
        }

        /// <summary>
        /// 打印机列表项
        /// </summary>
        public ObservableCollection<PrinterItemViewModel> PrinterList
        {
            get { return _printerList; }
            set
            {
                _printerList = value;
                RaiseNotifyPropertyChanged("PrinterList");
            }
        }

        /// <summary>
        /// 当前选中的打印机
        /// </summary>
        public UserPrinter SelectedPrinter
        {
            get { return _selectedPrinter; }
            set
            {
                _selectedPrinter = value;
                RaiseNotifyPropertyChanged("SelectedPrinter");
            }
        }
    }

    /// <summary>
    /// 打印机列表项 ViewModel（添加 IsSelected 属性）
    /// </summary>
    public class PrinterItemViewModel : Bindable
    {
        /// <summary>
        /// Backing field for IsSelected. Rows start unselected and change only through
        /// SelectPrinter.
        /// </summary>
        private bool _isSelected;

        /// <summary>
        /// 打印机数据
        /// </summary>
        public UserPrinter Printer { get; set; }

        /// <summary>
        /// 打印机名称（用于显示）
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                RaiseNotifyPropertyChanged("IsSelected");
            }
        }
    }
}
