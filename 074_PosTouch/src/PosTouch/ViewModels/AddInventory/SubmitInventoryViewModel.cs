/*
 * Collects the last choices before an inventory entry is submitted. The amount paid, the remark
 * and whether the amount box is enabled live only in this object. UpdateSupplier and IsPrint read
 * and write stored system settings on every access, through the repository resolved in the
 * constructor. The three commands each go back from the page and differ only in the
 * PageDialogResult they leave behind: Cancel for closing, OK for not submitting and Retry for
 * submitting.
 */
using System;
using System.Windows.Forms;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Repositories;
using PeltaLin.UIKit;
using PeltaLin.Core;
using PosTouch.Views;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Objects;

namespace PosTouch.ViewModels.AddInventory
{
    public class SubmitInventoryViewModel : BaseWinFormViewModel<SubmitInventoryViewModel>
    {
        /// <summary>
        /// Resolved once at construction; both setting-backed toggles go through it on every get
        /// and set.
        /// </summary>
        ISystemSettingRepository settingRepository;
        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public SubmitInventoryViewModel()
        {
            settingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
        }
        #endregion

        #region 属性
        /// <summary>
        /// Held as raw text; no parsing or validation of the amount happens in this class.
        /// </summary>
        private string amountPaid;
        /// <summary>
        /// 获取或设置实际支付金额
        /// </summary>
        public string AmountPaid
        {
            get
            {
                return amountPaid;
            }

            set
            {
                amountPaid = value;
                this.NotifyPropertyChanged(o=>o.AmountPaid);
            }
        }
        private string remark;

        /// <summary>
        /// 获取或设置备注
        /// </summary> 
        public string Remark
        {
            get
            {
                return remark;
            }

            set
            {
                remark = value;
                this.NotifyPropertyChanged(o => o.Remark);
            }
        }

        /// <summary>
        /// 获取是否修改供应商成本价
        /// </summary>
        public bool UpdateSupplier
        {
            get
            {
                // The setting is stored as "1" or "0". A missing key falls back to "0", and any
                // value other than exactly "1" reads as false.
                return settingRepository.GetValue(SystemSettingKey.SystemControl_OrderRecordSupplier, "0").Equals("1");
            }

            set
            {
                // Writes to the stored setting at once, so a change persists even if the page is
                // later closed with Cancel.
                settingRepository.Set(SystemSettingKey.SystemControl_OrderRecordSupplier, value ? "1" : "0", "");
                this.NotifyPropertyChanged(o => o.UpdateSupplier);
            }
        }
        /// <summary>
        /// 获取是否打印
        /// </summary>
        public bool IsPrint
        {
            get
            {
                // Uses the same "1"/"0" encoding as UpdateSupplier, with off as the default when
                // the key is missing.
                return settingRepository.GetValue(SystemSettingKey.System_OrderReceiptAutoPrintIsOpen, "0").Equals("1");
            }

            set
            {
                settingRepository.Set(SystemSettingKey.System_OrderReceiptAutoPrintIsOpen, value ? "1" : "0", "");
                this.NotifyPropertyChanged(o => o.IsPrint);
            }
        }

        /// <summary>
        /// Defaults to false until something sets it.
        /// </summary>
        private bool amountPaidEnabled;
       
        /// <summary>
        /// 获取或设置实际支付金额框是否可用
        /// </summary>
        public bool AmountPaidEnabled
        {
            get
            {
                return amountPaidEnabled;
            }

            set
            {
                amountPaidEnabled = value;
                this.NotifyPropertyChanged(o => o.AmountPaidEnabled);
            }
        }
        #endregion

        #region 绑定命令
        /// <summary>
        /// 获取关闭命令
        /// </summary>
        public IViewCommand ClosedCommand
        {
            get
            {
                ActionCommand cancelCommand = new ActionCommand(obj =>
                {
                    CurrentPage.PageDialogResult = DialogResult.Cancel;
                    ViewLocator.Back();

                });
                return cancelCommand;
            }

        }

        /// <summary>
        /// 获取不提交命令
        /// </summary>
        public IViewCommand NoSubmitCommand
        {
            get
            {
                ActionCommand confirmCommand = new ActionCommand(obj =>
                {
                    // OK marks the "don't submit" choice, even though the local variable is named
                    // confirmCommand.
                    CurrentPage.PageDialogResult = DialogResult.OK;
                    ViewLocator.Back();
                });
                return confirmCommand;
            }
        }
        /// <summary>
        /// 获取提交命令
        /// </summary>
        public IViewCommand SubmitCommand
        {
            get
            {
                ActionCommand confirmCommand = new ActionCommand(obj =>
                {
                    // Retry marks the submit choice, separating it from the OK set by
                    // NoSubmitCommand.
                    CurrentPage.PageDialogResult = DialogResult.Retry;
                    ViewLocator.Back();
                });
                return confirmCommand;
            }
        }
      
        #endregion
    }
}
