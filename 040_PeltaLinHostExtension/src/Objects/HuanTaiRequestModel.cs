/*
 * Plain data holder with a table status uid and mark number, plus the same region, table and
 * cashier uids that KaiTaiRequestModel carries.
 */
namespace PeltaLin.HostExtension.Objects
{
    public partial class HuanTaiRequestModel
    {
        //桌台的id
        public long TableStatusUid { get; set; }

        public string TableMarkNo { get; set; }

        public long RegionUid { get; set; }

        public long TableUid { get; set; }

        public long CashierUid { get; set; }
    }
}
