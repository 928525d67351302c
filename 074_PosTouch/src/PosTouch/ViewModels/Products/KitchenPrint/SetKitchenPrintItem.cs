/*
 * Holds the settings of one ticket line in the kitchen-print window: whether it is delayed,
 * produced immediately or sent to the kitchen printer, plus its remark. The commands keep delayed
 * and immediate mutually exclusive and make immediate imply kitchen printing. When the
 * ShowCallAndKitchenPrintConfigButton setting reads "0", turning delayed on also turns kitchen
 * printing off.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PosTouch.ViewModels.Products.KitchenPrint
{
    /// <summary>
    /// 设置等叫和厨打窗口 - 商品项
    /// </summary>
    public class SetKitchenPrintItem : Bindable
    {
        #region Item Properties

        public long TableUId { get; set; }

        /// <summary>
        /// 商品Uid
        /// </summary>
        public long ProductUId { get; set; }

        /// <summary>
        /// This is the ticket line the entry was built from. SetKitchenPrintViewModel matches on
        /// it, together with ProductUId, to place the entry in its category group.
        /// </summary>
        public V_TicketItem TicketItem { get; set; }
        /// <summary>
        /// 商品显示名称
        /// </summary>
        private string productName;

        public string ProductName
        {
            get => productName;
            set => RaiseNotifyPropertyChanged(ref productName, value);
        }
        /// <summary>
        /// 设置成变为等叫商品选择状态
        /// </summary>
        private bool isDelayedPrint;

        public bool IsDelayedPrint
        {
            get => isDelayedPrint;
            set => RaiseNotifyPropertyChanged(ref isDelayedPrint, value);
        }

        /// <summary>
        /// 变为等叫命令
        /// </summary>
        public IViewCommand DelayedPrintCommand => new ActionCommand((obj) =>
        {
            IsDelayedPrint = !IsDelayedPrint;
            var settingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
            // The setting is checked only when delayed print has just been switched on. Switching
            // delayed off restores neither kitchen printing nor immediate.
            if (settingRepository.GetValue(SystemSettingKey.ShowCallAndKitchenPrintConfigButton, "1") == "0" && IsDelayedPrint)
            {
                IsKitchenPrint = false;
            }
            if (IsDelayedPrint)
            {
                // 这里是互斥的
                IsImmediately = false;
            }
        });

        /// <summary>
        /// This value is copied from SetKitchenPrintViewModel at construction and is not read in
        /// this class.
        /// </summary>
        public bool IsPrintDelayedProductsEnabled { get; set; }

        /// <summary>
        /// 进入厨打打印选择状态
        /// </summary>
        private bool isKitchenPrint;

        public bool IsKitchenPrint
        {
            get => isKitchenPrint;
            set => RaiseNotifyPropertyChanged(ref isKitchenPrint, value);
        }

        /// <summary>
        /// 进入厨打打印命令
        /// </summary>
        public IViewCommand KitchenPrintCommand => new ActionCommand((obj) =>
        {
            IsKitchenPrint = !IsKitchenPrint;
        });

        /// <summary>
        /// 是否立刻
        /// </summary>
        private bool isImmediately;

        public bool IsImmediately
        {
            get => isImmediately;
            set => RaiseNotifyPropertyChanged(ref isImmediately, value);
        }

        /// <summary>
        /// 立刻命令
        /// </summary>
        public IViewCommand ImmediatelyCommand => new ActionCommand((obj) =>
        {
            // Switching immediate on clears delayed and forces kitchen print on. Switching it off
            // changes nothing else.
            IsImmediately = !IsImmediately;
            if (IsImmediately)
            {
                IsDelayedPrint = false;
                IsKitchenPrint = true;
            }
        });

        /// <summary>
        /// 备注
        /// </summary>
        private string remark;

        public string Remark
        {
            get => remark;
            set
            {
                // Unlike the other properties, Remark raises the change notification even when the
                // value is unchanged.
                remark = value;
                RaiseNotifyPropertyChanged("Remark");
            }
        }

        #endregion Item Properties
    }
}
