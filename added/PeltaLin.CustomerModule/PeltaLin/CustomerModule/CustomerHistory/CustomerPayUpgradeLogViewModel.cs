/*
 * Loads a member's paid upgrade logs, newest first, into `Logs`, and builds an item view model for
 * each that can refund it. Every item gets `InitData` as its refresh action, so a successful
 * refund reloads the whole list, replacing the item that made the refund. A refund is sent as a
 * validate call and then a refund call, each with the same request.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.CustomerModule.CustomerHistory
{
    /// <summary>
    /// A member's paid level upgrades (held in no part; written from CustomerPayUpgradeLogPage, which gives it its window
    /// and calls InitData, and CustomerRechargeRefundPage, whose item refunds one): the logs come from
    /// ICustomerServices.QueryPayUpgradeCategoryLogs.
    /// </summary>
    public class CustomerPayUpgradeLogViewModel : Bindable
    {
        /// <summary>
        /// May be null; `InitData` then leaves the list empty.
        /// </summary>
        private readonly Customer _customer;

        public CustomerPayUpgradeLogViewModel(Customer customer)
        {
            _customer = customer;
        }

        /// <summary>
        /// Used only as the owner of the failure alert in `InitData`.
        /// </summary>
        public Window window { get; set; }

        public ObservableCollection<CustomerPayUpgradeLogItemViewModel> Logs { get; } = new ObservableCollection<CustomerPayUpgradeLogItemViewModel>();

        public void InitData()
        {
            // Clears first, so a reload replaces the rows and an early return leaves the list
            // empty.
            Logs.Clear();
            if (_customer == null)
            {
                return;
            }
            var request = new QueryPayUpgradeCategoryLogRequestModel { customerUid = _customer.UId };
            var logs = ObjectsContainer.GetObject<ICustomerServices>().QueryPayUpgradeCategoryLogs(request, out string msg);
            // Null means the query failed; its message is shown only when it is not empty. An
            // empty result just gives no rows.
            if (logs == null)
            {
                if (!string.IsNullOrEmpty(msg))
                {
                    var messageController = InstanceFactory.Current.GetInstance<IMessageController>(null, false, null);
                    messageController?.SetOwner(window);
                    messageController?.Alert(msg);
                }
                return;
            }
            foreach (var log in logs.OrderByDescending(l => l.dateTime))
            {
                // The refresh action is `InitData` itself, which clears and rebuilds `Logs` after
                // a refund.
                Logs.Add(new CustomerPayUpgradeLogItemViewModel(log) { RefreshAction = InitData });
            }
        }
    }

    /// <summary>
    /// One paid upgrade and its refund (CustomerRechargeRefundPage): index 0 of RefundTypes refunds the whole amount paid,
    /// the other a part the cashier types; the store validates the refund before it is sent.
    /// </summary>
    public class CustomerPayUpgradeLogItemViewModel : Bindable
    {
        private decimal _refundAmount;
        private int _selectedIndex;
        private string _remark;

        public CustomerPayUpgradeLogItemViewModel(PayUpgradeCategoryLog logDetail)
        {
            LogDetail = logDetail;
            // Starts at the full paid amount, or 0 when there is no log.
            _refundAmount = logDetail?.upgradePayAmount ?? 0m;
            // Index 0 is the full refund and index 1 the partial one; `SelectedIndex` starts at 0.
            RefundTypes = new List<string> { "全额退款".Localize(), "部分退款".Localize() };
        }

        public PayUpgradeCategoryLog LogDetail { get; private set; }

        public System.Action RefreshAction { get; set; }

        public List<string> RefundTypes { get; private set; }

        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set { RaiseNotifyPropertyChanged(ref _selectedIndex, value, "SelectedIndex"); }
        }

        public decimal RefundAmount
        {
            get { return _refundAmount; }
            set { RaiseNotifyPropertyChanged(ref _refundAmount, value, "RefundAmount"); }
        }

        public string Remark
        {
            get { return _remark; }
            set { RaiseNotifyPropertyChanged(ref _remark, value, "Remark"); }
        }

        /// <summary>
        /// Refunds the amount (more than 0, at most what was paid); a refusal is shown to the cashier.
        /// </summary>
        public bool Refund(decimal refundAmount)
        {
            // May be null, and then every alert in this method is skipped.
            var messageController = InstanceFactory.Current.GetInstance<IMessageController>(null, false, null);
            if (LogDetail == null)
            {
                // Fails without a message when there is no log.
                return false;
            }
            if (refundAmount <= 0 || refundAmount > LogDetail.upgradePayAmount)
            {
                messageController?.Alert("退款金额不正确".Localize());
                return false;
            }
            // The request restores the member's category and expiry date from before the upgrade.
            var model = new RefundPayUpgradeValidateRequestModel
            {
                refundPayUpgradeDto = new RefundPayUpgradeDto
                {
                    cashierUid = SecurityContext.Cashier?.UId ?? 0,
                    customerUid = LogDetail.customerUid,
                    customerCategoryUidBackTo = LogDetail.customerCategoryUidBeforeUpGrade,
                    expiryDate = LogDetail.customerExpiryDateBeforeUpGrade,
                    guiderType = LogDetail.guiderType,
                    guiderUid = LogDetail.guiderUid,
                    paymethodCode = LogDetail.payMethodCode,
                    payUpgradeCategoryLogUid = LogDetail.uid,
                    refundAmount = refundAmount,
                    remark = Remark,
                    uid = PeltaLin.Infrastructure.Data.UIdGenerator.CreateNew(),
                }
            };
            var services = ObjectsContainer.GetObject<ICustomerServices>();
            // The refund is sent only when validation passes; `msg` holds the message from
            // whichever call failed.
            if (!services.RefundPayUpgradeValidate(model, out string msg) || !services.RefundPayUpgrade(model, out msg))
            {
                messageController?.Alert(msg);
                return false;
            }
            // Reloads only after success.
            RefreshAction?.Invoke();
            return true;
        }
    }
}
