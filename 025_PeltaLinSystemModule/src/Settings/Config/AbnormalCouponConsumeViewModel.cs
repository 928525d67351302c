/*
 * Lists the unfinished coupon-consumption recovery records for the current device, oldest first,
 * and lets the operator ask for a refund or a hang on each one. The list view model loads the
 * records and wraps each in an item view model, which builds its display text once from the record
 * and its JSON detail. An item's commands raise a host client event carrying the record uid and
 * the operation. A handler reports back through IsHandled and Message, and the item then asks its
 * owner to rebuild the whole list. IsBusy blocks a second request while one is running.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Input;
using Newtonsoft.Json;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PosTouch;

namespace PeltaLin.SystemModule.Settings.Config
{
    internal class AbnormalCouponConsumeViewModel : Bindable
    {
        public AbnormalCouponConsumeViewModel()
        {
            ReloadItems();
        }

        public ObservableCollection<AbnormalCouponConsumeItemViewModel> Items { get; private set; }

        public bool IsEmpty => Items == null || Items.Count == 0;

        internal void ReloadItems()
        {
            var repository = InstanceFactory.Current.GetInstance<ICouponConsumeRecoveryRepository>();
            // A null result from the repository is treated as empty, so Items is never null after
            // a reload.
            var records = repository.GetUnfinished(PosClientContext.DeviceId) ?? Enumerable.Empty<CouponConsumeRecovery>();
            // The collection is replaced rather than cleared, so both Items and IsEmpty must raise
            // change notifications for bindings to pick up the new list.
            Items = new ObservableCollection<AbnormalCouponConsumeItemViewModel>(
                records.OrderBy(o => o.CreatedDateTime)
                       .Select(o => new AbnormalCouponConsumeItemViewModel(this, o)));
            RaiseNotifyPropertyChanged("Items");
            RaiseNotifyPropertyChanged("IsEmpty");
        }
    }

    internal class AbnormalCouponConsumeItemViewModel : Bindable
    {
        private readonly AbnormalCouponConsumeViewModel owner;
        private bool isBusy;

        /// <summary>
        /// Display values are computed only here and never refreshed. A changed record is shown
        /// only after the owner's reload creates new items.
        /// </summary>
        public AbnormalCouponConsumeItemViewModel(AbnormalCouponConsumeViewModel owner, CouponConsumeRecovery record)
        {
            this.owner = owner;
            RecordUid = record.Uid;
            CreatedDateTimeText = record.CreatedDateTime.ToString("yyyy-MM-dd HH:mm:ss");
            TableName = GetTableName(record.TableUid);
            LastError = string.IsNullOrWhiteSpace(record.LastError) ? "—" : record.LastError;
            StatusText = GetStatusText(record);

            CouponConsumeRecoveryDetail detail = null;
            try
            {
                // If deserialization throws, LastError is overwritten with a fixed text and detail
                // stays null. The source and code helpers below both accept a null detail.
                detail = JsonConvert.DeserializeObject<CouponConsumeRecoveryDetail>(record.Detail);
            }
            catch
            {
                LastError = "券核销明细无法读取";
            }

            CouponSource = GetCouponSource(record, detail);
            CouponCodes = GetCouponCodes(detail);
            // Both commands can execute only while no request from this item is in progress.
            RefundCommand = new ActionCommand(() => !IsBusy, () => Execute(CouponRecoveryOperationType.Refunding));
            HangCommand = new ActionCommand(() => !IsBusy, () => Execute(CouponRecoveryOperationType.Hanging));
        }

        public long RecordUid { get; private set; }

        public string CreatedDateTimeText { get; private set; }

        public string TableName { get; private set; }

        public string CouponSource { get; private set; }

        public string CouponCodes { get; private set; }

        public string StatusText { get; private set; }

        public string LastError { get; private set; }

        public IViewCommand RefundCommand { get; private set; }

        public IViewCommand HangCommand { get; private set; }

        public bool IsBusy
        {
            get { return isBusy; }
            private set
            {
                if (isBusy == value) return;
                isBusy = value;
                RaiseNotifyPropertyChanged("IsBusy");
                // Makes command bindings re-query CanExecute, so the buttons follow the new busy
                // state.
                CommandManager.InvalidateRequerySuggested();
            }
        }

        private void Execute(CouponRecoveryOperationType operationType)
        {
            // Guards against re-entry even if the command is invoked while its CanExecute is
            // stale.
            if (IsBusy) return;
            IsBusy = true;
            try
            {
                var eventArgs = new HostClientEventArgs
                {
                    AtionType = HostClientEventAtionType.ExecuteCouponRecovery,
                    CouponRecoveryRecordUid = RecordUid,
                    CouponRecoveryOperationType = operationType
                };
                new HostClientEvent().RaiseEvent(eventArgs);
                // An unhandled event means no processor responded, and a fixed notice is shown. A
                // handled event shows the handler's message only when it is not blank.
                if (!eventArgs.IsHandled)
                    AppMessageBox.Show("当前程序未加载正餐券恢复处理器", FormStartPosition.CenterScreen);
                else if (!string.IsNullOrWhiteSpace(eventArgs.Message))
                    AppMessageBox.Show(eventArgs.Message, FormStartPosition.CenterScreen);
            }
            finally
            {
                // Runs even if raising the event throws, so the item never stays busy. The reload
                // then replaces this item instance with fresh ones built from the repository.
                IsBusy = false;
                owner?.ReloadItems();
            }
        }

        private static string GetTableName(long tableUid)
        {
            var table = InstanceFactory.Current.GetInstance<IRestaurantTableRepository>().GetRestaurantTableByUId(tableUid);
            if (table == null) return "未知桌台";
            // Falls back to the table number when the name is blank.
            return string.IsNullOrWhiteSpace(table.Name) ? table.Number : table.Name;
        }

        private static string GetCouponSource(CouponConsumeRecovery record, CouponConsumeRecoveryDetail detail)
        {
            // A non-blank source in the detail wins. Otherwise the record's coupon type picks the
            // text, and any other type gets the unknown-source text.
            if (!string.IsNullOrWhiteSpace(detail?.CouponSource)) return detail.CouponSource;
            switch (record.CouponType)
            {
                case CouponConsumeType.PeltaLin:
                    return "星禾券";
                case CouponConsumeType.ThirdParty:
                    return "第三方券";
            }
            return "未知来源";
        }

        private static string GetCouponCodes(CouponConsumeRecoveryDetail detail)
        {
            // Blank codes are dropped and duplicates removed, keeping first-seen order. For
            // example, ["A", "", "A", "B"] becomes "A、B", and an empty result becomes a dash.
            var values = (detail?.CouponCodes ?? new List<string>())
                .Where(o => !string.IsNullOrWhiteSpace(o))
                .Distinct()
                .ToList();
            return values.Any() ? string.Join("、", values) : "—";
        }

        private static string GetStatusText(CouponConsumeRecovery record)
        {
            // Retry operations map to the same text as their first attempts. Only when no such
            // operation is set does the record status choose between the two remaining texts.
            if (record.OperationType == CouponRecoveryOperationType.Refunding ||
                record.OperationType == CouponRecoveryOperationType.RefundingRetry)
                return "退券待确认";
            if (record.OperationType == CouponRecoveryOperationType.Hanging ||
                record.OperationType == CouponRecoveryOperationType.HangingRetry)
                return "挂单待确认";
            return record.Status == CouponConsumeRecoveryStatus.ConsumedPendingCompletion ? "已核销待处理" : "核销结果待确认";
        }
    }
}
