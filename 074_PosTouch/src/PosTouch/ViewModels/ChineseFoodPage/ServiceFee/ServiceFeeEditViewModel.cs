/*
 * Backs the service-fee edit window. It builds a list whose first row is a synthetic total with
 * uid 9999, followed by one row per incoming ServiceFeeInfo, and keeps the total and the rows
 * consistent as the user edits. Editing the total spreads the difference over the rows in
 * proportion to their original amounts. Editing a row resets the total to the sum of the rows.
 * Confirm turns the fee rows back into ServiceFeeInfo objects with a state code in Result and
 * closes the window with true. Close closes it with false and leaves Result untouched. Both
 * commands need ServiceFeeEditWindow to be assigned by the caller.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PosTouch.Views.ChildViews.ChineseFoodPage.ServiceFee;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PosTouch.ViewModels.ChineseFoodPage.ServiceFee
{
    public class ServiceFeeEditViewModel : Bindable
    {
        /// <summary>
        /// 服务费维护窗口类
        /// </summary>
        public ServiceFeeEditWindow ServiceFeeEditWindow;
        private ObservableCollection<ServiceFeeEditItemViewModel> _items;
        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public ServiceFeeEditViewModel(IEnumerable<PeltaLin.Domain.Objects.ServiceFeeInfo> serviceFeeInfos)
        {
            List<ServiceFeeEditItemViewModel> list = new List<ServiceFeeEditItemViewModel>();
            // The total row uses the reserved uid 9999, which the other methods check to tell it
            // apart from real fee rows.
            var uiTotalItem = new ServiceFeeEditItemViewModel(this, new PeltaLin.Domain.Objects.ServiceFeeInfo()
            {
                ServiceFeeUid = 9999,
                ServiceFeeName = PeltaLin.LocalizeExtensions.Localize("总服务费"),
            });
            list.Add(uiTotalItem);
            if (serviceFeeInfos != null && serviceFeeInfos.Any())
            {
                decimal uiTotalAmount = 0;
                decimal uiTotalAmountOri = 0;
                foreach (var serviceFeeInfo in serviceFeeInfos)
                {
                    uiTotalAmount += serviceFeeInfo.ServiceFee;
                    uiTotalAmountOri += serviceFeeInfo.OriServiceFee;
                    list.Add(new ServiceFeeEditItemViewModel(this, serviceFeeInfo));
                }
                // OriAmount is still 0 here, so the recalculation started by the Amount setter
                // returns at once instead of touching Items, which is not assigned yet. The
                // original total is set right after.
                uiTotalItem.Amount = uiTotalAmount;
                uiTotalItem.OriAmount = uiTotalAmountOri;
            }
            this.Items = new ObservableCollection<ServiceFeeEditItemViewModel>(list);
        }
        #endregion
        #region 属性
        /// <summary>
        /// 列表集合
        /// </summary>
        public ObservableCollection<ServiceFeeEditItemViewModel> Items
        {
            get
            {
                return _items;
            }
            set
            {
                _items = value;
                this.RaiseNotifyPropertyChanged("Items");
            }
        }
        #endregion

        #region 业务代码

        public void CaculateServiceFee(ServiceFeeEditItemViewModel item)
        {
            // A zero original gives nothing to distribute against, and a zero original total would
            // divide by zero below.
            if (item == null || item.OriAmount == 0)
            {
                return;
            }
            if (item.Uid == 9999)
            {
                //差额
                var tempAmount = item.Amount - item.OriAmount;
                //如果还是相同，则表示修改后没有差异
                if (tempAmount != 0)
                {
                    foreach (var tempItem in Items)
                    {
                        if (tempItem.Uid == 9999 || tempItem.OriAmount == 0)
                        {
                            continue;
                        }
                        // Each row keeps its share of the original total. For example, an original
                        // total of 100 edited to 80 gives a difference of -20, so a row with
                        // original 30 becomes 30 + (-20 × 30) / 100 = 24. The base is the row's
                        // original amount, so earlier row edits are replaced.
                        var newAmount = tempItem.OriAmount + ((tempAmount * tempItem.OriAmount) / item.OriAmount);
                        // SetAmount keeps each row update from re-entering this method.
                        tempItem.SetAmount(newAmount);
                    }
                }
            }
            else
            {
                // A row edit recomputes the total from the current amounts of all fee rows.
                // SetAmount keeps this from feeding back into the proportional branch.
                Items.FirstOrDefault(T => T.Uid == 9999).SetAmount(Items.Where(T => T.Uid != 9999).Sum(O => O.Amount));
            }
        }

        #endregion

        #region 命令

        public IViewCommand CloseCommand
        {
            get
            {
                return new ActionCommand(o =>
                {
                    if (this.ServiceFeeEditWindow != null)
                    {
                        // WPF closes a dialog whose DialogResult is set, and ShowDialog then
                        // returns false. Result is not built on this path.
                        this.ServiceFeeEditWindow.DialogResult = false;
                        this.ServiceFeeEditWindow.Close();
                    }
                });
            }
        }

        public List<PeltaLin.Domain.Objects.ServiceFeeInfo> Result { get; set; }

        /// <summary>
        /// Leaves Result as it was when there are no items. Otherwise it replaces Result with new
        /// objects built from the fee rows, skipping the total row.
        /// </summary>
        private void BuildResult()
        {
            if (Items == null || Items.Count == 0)
            {
                return;
            }
            Result = new List<PeltaLin.Domain.Objects.ServiceFeeInfo>();

            foreach (var item in Items)
            {
                if (item.Uid != 9999)
                {
                    PeltaLin.Domain.Objects.ServiceFeeInfo sfInfo = new PeltaLin.Domain.Objects.ServiceFeeInfo();
                    sfInfo.ServiceFeeUid = item.Uid;
                    sfInfo.ServiceFeeName = item.Name;
                    sfInfo.ServiceFee = item.Amount;
                    sfInfo.OriServiceFee = item.OriAmount;
                    // State is 0 when the amount is unchanged, 2 when it is cut to zero, and 1 for
                    // any other change. The unchanged test comes first, so a row whose original is
                    // 0 and stays 0 gets 0.
                    if (item.Amount == item.OriAmount)
                    {
                        sfInfo.ServiceFeeState = 0;
                    }
                    else if (item.Amount == 0)
                    {
                        sfInfo.ServiceFeeState = 2;
                    }
                    else
                    {
                        sfInfo.ServiceFeeState = 1;
                    }
                    Result.Add(sfInfo);
                }
            }
        }


        public IViewCommand ConfirmCommand
        {
            get
            {
                return new ActionCommand(o =>
                {
                    if (this.ServiceFeeEditWindow != null)
                    {
                        //将Item 进行合并
                        BuildResult();
                        // Result is built before this, so it is ready when the caller's dialog
                        // call returns true.
                        this.ServiceFeeEditWindow.DialogResult = true;
                        this.ServiceFeeEditWindow.Close();
                    }

                });
            }
        }
        #endregion
    }
}
