/*
 * Builds one open-table request per chosen table from the guest count and the remark. It then
 * sends them to the host either as one linked-table request or one table at a time. CreateRequest
 * gives every table a fresh table status whose uid is also its group uid and its request uid.
 * Confirm checks the input, stamps a shared mark for linked opening and reports each failure in a
 * message box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PosTouch.ViewModels;
using TableStatus = PeltaLin.HostExtension.Objects.TableStatus;

namespace PosTouch.Views.ChildViews.ChineseFoodPage.LorroDor
{
    /// <summary>
    /// Opening several empty tables at once (OpenTableWindow): the guests per table and a remark; the window's mode
    /// tab chooses how: 0 opens each table on its own (the host's open-table action, 1001, per table), 1 opens them
    /// as linked tables sharing one mark (the host's linked-table open, LorroDorKaiTai).
    /// </summary>
    public class OpenTableViewModel : BaseWinFormViewModel<OpenTableViewModel>
    {
        /// <summary>
        /// Host action code for opening one table, sent once per request in the one-by-one mode.
        /// </summary>
        private const int KaiTaiActionCode = 1001;
        /// <summary>
        /// Starts at one guest per table.
        /// </summary>
        private int peopleCount = 1;
        private string remark;

        public OpenTableViewModel(IEnumerable<RestaurantTable> tables, string caption = null)
        {
            // A null table list becomes empty, which Confirm rejects; ToList copies the sequence,
            // so later changes to the caller's collection don't show here.
            Tables = (tables ?? Enumerable.Empty<RestaurantTable>()).ToList();
            Caption = caption;
        }

        public List<RestaurantTable> Tables { get; private set; }

        public string Caption { get; private set; }

        /// <summary>The tables' names, comma separated.</summary>
        public string TableNames
        {
            get { return string.Join(",", Tables.Select(o => o.Name)); }
        }

        /// <summary>Guests at each table.</summary>
        public int PeopleCount
        {
            get { return peopleCount; }
            set { peopleCount = value; NotifyPropertyChanged(o => o.PeopleCount); }
        }

        public string Remark
        {
            get { return remark; }
            set { remark = value; NotifyPropertyChanged(o => o.Remark); }
        }

        /// <summary>
        /// Opens the tables in the chosen mode (0: each on its own, 1: linked); false (with the host's message)
        /// when nothing was opened.
        /// </summary>
        public bool Confirm(int mode)
        {
            if (Tables.Count == 0)
            {
                AppMessageBox.Show("请选择桌台".Localize());
                return false;
            }
            // Zero guests is allowed; only negative counts are refused.
            if (PeopleCount < 0)
            {
                AppMessageBox.Show("人数不能小于0".Localize());
                return false;
            }
            var requests = Tables.Select(CreateRequest).ToList();
            string msg;
            // Any mode other than 1 takes the one-by-one path below.
            if (mode == 1)
            {
                // One new mark, shared by every table's status and by the request, ties the tables
                // together.
                var markNo = UIdGenerator.CreateNew().ToString();
                foreach (var request in requests)
                {
                    request.Status.MarkNo = markNo;
                }
                // TableStatusUids stays empty; only the newly built tables are sent.
                var lorroDor = new LorroDorRequestModel { EmptyTables = requests, TableStatusUids = new List<long>(), MarkNo = markNo };
                // A single send for all tables; on failure its message, or the fallback, is shown
                // and false is returned.
                if (!BaseClientAction.Send(ActionCode.LorroDorKaiTai, lorroDor, out msg))
                {
                    AppMessageBox.Show(string.IsNullOrEmpty(msg) ? "开台失败".Localize() : msg);
                    return false;
                }
                return true;
            }
            var opened = 0;
            foreach (var request in requests)
            {
                // A failure doesn't stop the loop: each one shows its own message and the
                // remaining tables are still sent, so with three tables and one failure the result
                // is true.
                if (BaseClientAction.Send(KaiTaiActionCode, request, out msg))
                {
                    opened++;
                }
                else
                {
                    AppMessageBox.Show(string.IsNullOrEmpty(msg) ? "开台失败".Localize() : msg);
                }
            }
            return opened > 0;
        }

        private KaiTaiRequestModel CreateRequest(RestaurantTable table)
        {
            // A missing cashier is sent as 0.
            var cashierUid = SecurityContext.Cashier?.UId ?? 0L;
            var status = new TableStatus
            {
                Uid = UIdGenerator.CreateNew(),
                UserId = Convert.ToInt32(SecurityContext.Account.UserId),
                RegionUid = table.RestaurantAreaUId,
                TableUid = table.UId,
                PeopleCount = PeopleCount,
                CashierUid = cashierUid,
                Remark = Remark,
            };
            // Each status forms its own group, and the request reuses the status uid, so both
            // carry the same id.
            status.GroupUid = status.Uid;
            return new KaiTaiRequestModel
            {
                RegionUid = table.RestaurantAreaUId,
                TableUid = table.UId,
                CashierUid = cashierUid,
                PeopleCount = PeopleCount,
                Uid = status.Uid,
                Status = status,
            };
        }
    }
}
