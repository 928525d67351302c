/*
 * Paged request for deposit history of a product and a customer, optionally narrowed to one
 * ticket, with a sort field and sort type; credentials come from the Owner.
 */
using PeltaLin.Domain.Objects;
using System;

namespace PosTouch
{
    [Serializable]
    class QureyDepositHistoryModel : BaseApiModel
    {
        public QureyDepositHistoryModel() { }

        public QureyDepositHistoryModel(Owner vUser) {
            account = vUser.Account;
            password = vUser.Password;
            // Only this constructor sets a page size of 100; the parameterless constructor leaves
            // pageSize at 0.
            pageSize = 100;
        }

        public long productUid { get; set; }
        public long customerUid { get; set; }
        public long? ticketUid { get; set; }
        public int pageStart { get; set; }
        public int pageSize { get; set; }
        /// <summary>
        /// 排序字段
        /// </summary>
        public int sortField { get; set; }
        /// <summary>
        /// 排序类型
        /// </summary>
        public string sortType { get; set; }
    }
}
