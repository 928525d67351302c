/*
 * Holds the inputs of a KaiTai request: region, table and cashier uids, guiders text, child and
 * people counts, a Uid and a whole TableStatus. LorroDorRequestModel nests a sequence of these
 * models together with a sequence of table status uids and one mark number.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.HostExtension.Objects
{
    public partial class KaiTaiRequestModel
    {
        /// <summary>
        /// Region_Uid
        /// </summary>
        public Int64 RegionUid { get; set; }

        /// <summary>
        /// Table_Uid
        /// </summary>
        public Int64 TableUid { get; set; }

        //营业员
        public Int64 CashierUid { get; set; }

        //服务员
        public string Guiders { get; set; }

        //小孩数
        public int ChildrenCount { get; set; }

        //人数
        public int PeopleCount { get; set; }

        public Int64 Uid { get; set; }

        public TableStatus Status { get; set; }
    }

    public class LorroDorRequestModel
    {
        /// <summary>
        /// 空桌的TableUid
        /// </summary>
        public IEnumerable<KaiTaiRequestModel> EmptyTables { get; set; }

        /// <summary>
        /// 原桌的Uid
        /// </summary>
        public IEnumerable<Int64> TableStatusUids { get; set; }

        //桌台标识码
        public string MarkNo { get; set; }

    }
}
