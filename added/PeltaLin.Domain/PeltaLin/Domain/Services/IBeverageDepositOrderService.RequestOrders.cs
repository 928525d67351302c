using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// The deposit request orders (a store employee asks for a deposit or a change of one, a manager
    /// approves it) that the beverage deposit module's service (050 BeverageDepositOrderService)
    /// serves and its request list and screens call; the interface of 061 does not declare them.
    /// </summary>
    public partial interface IBeverageDepositOrderService
    {
        bool AddBeverageDepositRequestOrder(BeverageDepositRequestOrderDto requestOrder, out string msg);

        bool UpdateBeverageDepositRequestOrder(BeverageDepositRequestOrderDto requestOrder, out string msg);

        bool DeleteBeverageDepositRequestOrder(long requestOrderUid, string delReason, out string msg);

        bool QueryBeverageDepositRequestOrders(int pageNum, int pageSize, string keyword, DateTime startTime, DateTime endTime, int? status, out IEnumerable<BeverageDepositRequestOrderDto> requestOrders, out string msg);
    }
}
