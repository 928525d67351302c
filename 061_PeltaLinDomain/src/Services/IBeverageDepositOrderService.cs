/*
 * Declares the beverage deposit order contract: paged queries by keyword and start time, lookups
 * by uid, the latest takes, add or update, renew, take out, take back, expiry change and delete.
 * Every call returns a bool and puts failure text in msg, and the query calls put their results in
 * out sequences.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    public partial interface IBeverageDepositOrderService
    {
        bool QueryLatestTakeDepositOrder(int pageSize, out IEnumerable<LatestTakeDepositOrderResponseItem> latestTakes, out string msg);
        bool QueryBeverageDepositOrderDetails(int pageNum,int pageSize, string keyword, DateTime startTime, out IEnumerable<BeverageDepositOrder> orders, out string msg);

        bool QueryBeverageDepositOrderDetailByUids(IEnumerable<long> uids, out IEnumerable<BeverageDepositOrder> orders, out string msg);

        bool AddOrUpdateBeverageDepositOrder(BeverageDepositOrderDto order, bool isAdd, out string msg);

        bool RenewBeverageDepositOrder(BeverageDepositOrderDto order, out string msg);

        bool TakeOutBeverageDepositOrder(TakeOutBeverageDepositOrderDto order, out string msg);

        bool TakeBeverageDepositToBack(TakeBeverageDepositToBackDto order, out string msg);
        bool ChangeBeverageDepositExpiredDateTime(ChangeBeverageDepositExpiredDateDto order, out string msg);

        /// <summary>
        /// Unlike the detail query, this takes a single dateTime and no keyword.
        /// </summary>
        bool QueryItemsForBack(int pageNum, int pageSize, DateTime dateTime, out IEnumerable<BeverageDepositOrderItemForBack> orders, out string msg);

        bool DeleteBeverageDepositOrder(BeverageDepositOrderDto order, out string msg);
    }
}
