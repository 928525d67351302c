/*
 * Base class for customer history rows. It holds the bindable display fields shared by the row
 * kinds and exposes commands that call virtual hooks. The print and QR-code hooks do nothing here,
 * and LogDetailPage only returns true, so a derived class overrides just what it needs. IsDelete
 * and IsShowPrintQRCode decide whether the delete and QR-code print buttons appear, and
 * RefreshAction and window are set by whoever creates the row.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using System;
using System.Collections.Generic;
using System.Windows;

namespace PeltaLin.CustomerModule.CustomerHistory
{
    public class LogDetailViewModel : Bindable
    {
        /// <summary>
        /// A row calls this to make its owning list reload; it stays null when no list has set it.
        /// </summary>
        public Action RefreshAction { get; set; }
        //父窗口
        public Window window { get; set; }
        /// <summary>
        /// The kind of row; IsShowPrintQRCode checks for the value 1.
        /// </summary>
        public int Type { get; set; }
        private string title;
        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
                RaiseNotifyPropertyChanged("Title");
            }
        }

        private string showRuleName;
        public string ShowRuleName
        {
            get
            {
                return showRuleName;
            }
            set
            {
                showRuleName = value;
                RaiseNotifyPropertyChanged("ShowRuleName");
            }
        }
        /// <summary>
        /// Nullable, so a row without an amount shows none rather than 0.
        /// </summary>
        private decimal? clientInputRechargeMoney;
        public decimal? ClientInputRechargeMoney
        {
            get
            {
                return clientInputRechargeMoney;
            }
            set
            {
                clientInputRechargeMoney = value;
                RaiseNotifyPropertyChanged("ClientInputRechargeMoney");
            }
        }

        private string payMethod;
        public string PayMethod
        {
            get
            {
                return payMethod;
            }
            set
            {
                payMethod = value;
                RaiseNotifyPropertyChanged("PayMethod");
            }
        }
        private string rechargeUserCompany;
        public string RechargeUserCompany
        {
            get
            {
                return rechargeUserCompany;
            }
            set
            {
                rechargeUserCompany = value;
                RaiseNotifyPropertyChanged("RechargeUserCompany");
            }
        }
        private bool isHasGift;
        public bool IsHasGift
        {
            get
            {
                return isHasGift;
            }
            set
            {
                isHasGift = value;
                RaiseNotifyPropertyChanged("IsHasGift");
            }
        }
        /// <summary>
        /// The print button shows by default until a row turns it off.
        /// </summary>
        private bool isShowPrint = true;
        /// <summary>
        /// 是否显示打印按钮.
        /// </summary>
        public bool IsShowPrint
        {
            get
            {
                return isShowPrint;
            }
            set
            {
                isShowPrint = value;
                RaiseNotifyPropertyChanged("IsShowPrint");
            }
        }
        /// <summary>
        /// 是否显示QRCode打印按钮-预付卡用.
        /// </summary>
        public virtual bool IsShowPrintQRCode
        {
            get
            {
                // The setting is looked up again from the repository for the current account's
                // user on every read. The result is true only when Type is 1 and
                // clientCustomerRechargeInvoiceSetting equals 1, and false when no setting is
                // found.
                var InvoiceUserSettingConfig = ObjectsContainer.GetObject<IInvoiceUserSettingRepository>().GetInvoiceUserSetting(SecurityContext.Account.UserId);

                // 小票设置->开单设置->充值是否打印预付卡信息;
                if (Type == 1 && InvoiceUserSettingConfig?.clientCustomerRechargeInvoiceSetting == 1)
                {
                    return true;
                }
                return false;
            }

        }
        /// <summary>
        /// 是否显示删除按钮.
        /// </summary>
        public virtual bool IsDelete
        {
            // Every row may be deleted unless a derived class overrides this.
            get
            {
                return true;
            }
        }
        private string guidersNames;
        public string GuidersNames
        {
            get
            {
                return guidersNames;
            }
            set
            {
                guidersNames = value;
                RaiseNotifyPropertyChanged("GuidersNames");
            }
        }
        private string cashierName;

        public string CashierName
        {
            get { return cashierName; }
            set
            {
                cashierName = value;
                RaiseNotifyPropertyChanged("CashierName");
            }
        }
        /// <summary>
        /// The list is replaced as a whole, because only the setter raises a change; editing the
        /// list in place does not notify.
        /// </summary>
        private List<string> orderInfos;
        public List<string> OrderInfos
        {
            get
            {
                return orderInfos;
            }
            set
            {
                orderInfos = value;
                RaiseNotifyPropertyChanged("OrderInfos");
            }
        }
        private string giftItemsNames;
        public string GiftItemsNames
        {
            get
            {
                return giftItemsNames;
            }
            set
            {
                giftItemsNames = value;
                RaiseNotifyPropertyChanged("GiftItemsNames");
            }
        }

        private string deleteTitle;
        public string DeleteTitle
        {
            get
            {
                return deleteTitle;
            }
            set
            {
                deleteTitle = value;
                RaiseNotifyPropertyChanged("DeleteTitle");
            }
        }
        /// <summary>
        /// By default it opens nothing and reports success.
        /// </summary>
        public virtual bool LogDetailPage()
        {
            return true;
        }

        public IViewCommand LogDetailCommand
        {
            get
            {
                // The command discards the result of LogDetailPage, and a new command object is
                // built on every read.
                return new ActionCommand(o =>
                {
                    LogDetailPage();
                });
            }
        }
        public IViewCommand PrintCommand
        {
            get
            {
                return new ActionCommand(o =>
                {
                    // Prints for the customer currently selected in the shared history view model,
                    // with isDelete false.
                    PrintRechargeDetails(CustomerHistoryViewModel.Current.CurrentCustomer, false);
                });
            }
        }
        /// <summary>
        /// Empty by default; rows that can print override it.
        /// </summary>
        public virtual void PrintRechargeDetails(Customer customer, bool isDelete)
        {
        }
        public IViewCommand PrintQRCodeCommand
        {
            get
            {
                return new ActionCommand(o =>
                {
                    PrintQRCode();
                });
            }
        }
        /// <summary>
        /// Empty by default; the command runs it whatever IsShowPrintQRCode says.
        /// </summary>
        public virtual void PrintQRCode()
        {
        }

    }
}
