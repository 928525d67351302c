/*
 * Represents one editable service-fee row with its original and current amount. Setting Amount
 * through the property asks the parent edit view model to recalculate, which keeps the total row
 * and the fee rows in step. SetAmount only stores the value and notifies. The parent uses
 * SetAmount when it writes recalculated values, so its own writes do not start another
 * recalculation. IsShowOriAmount is re-notified with every amount change because it is derived
 * from Amount.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PosTouch.ViewModels.ChineseFoodPage.ServiceFee
{
    public class ServiceFeeEditItemViewModel : Bindable
    {
        private decimal _amount;
        #region 构造函数
        public ServiceFeeEditItemViewModel(ServiceFeeEditViewModel editViewModel, PeltaLin.Domain.Objects.ServiceFeeInfo serviceFeeInfo)
        {
            this.parentViewModel = editViewModel;
            if (serviceFeeInfo != null)
            {
                this.Uid = serviceFeeInfo.ServiceFeeUid;
                this.Name = serviceFeeInfo.ServiceFeeName;
                this.OriAmount = serviceFeeInfo.OriServiceFee;
                // Uses SetAmount rather than the property because the parent's Items are not
                // assigned yet while the parent constructor is still building rows.
                this.SetAmount(serviceFeeInfo.ServiceFee);
            }

        }
        #endregion
        #region 属性
        /// <summary>
        /// 上级编辑vm
        /// </summary>
        private ServiceFeeEditViewModel parentViewModel { get; set; }
        /// <summary>
        /// 唯一Uid
        /// </summary>
        public long Uid { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 服务费初始值
        /// </summary>
        public decimal OriAmount { get; set; }
        /// <summary>
        /// 服务费Amount
        /// </summary>
        public decimal Amount
        {
            get
            {
                return _amount;
            }
            set
            {
                _amount = value;
                // Recalculation runs before notifying, so the adjusted total or rows change
                // together with this value.
                parentViewModel.CaculateServiceFee(this);
                this.RaiseNotifyPropertyChanged("Amount");
                this.RaiseNotifyPropertyChanged("IsShowOriAmount");
            }
        }
        #endregion

        #region 业务代码
        public void SetAmount(decimal newAmount)
        {
            _amount = newAmount;
            this.RaiseNotifyPropertyChanged("Amount");
            this.RaiseNotifyPropertyChanged("IsShowOriAmount");
        }

        /// <summary>
        /// 是否展示服务费原始值
        /// </summary>
        public bool IsShowOriAmount
        {
            get
            {
                // Example: OriAmount 10 and Amount 8 gives true, so the original value is shown
                // beside the edited one.
                return this.OriAmount != this.Amount;
            }
        }
        #endregion
    }
}
