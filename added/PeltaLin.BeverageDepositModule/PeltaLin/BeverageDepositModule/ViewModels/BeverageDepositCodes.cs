using PeltaLin.Domain.Objects;

namespace PeltaLin.BeverageDepositModule.ViewModels
{
    /// <summary>
    /// The state of a deposit order line (BeverageDepositOrderItem.status: 0 in the cabinet, 1
    /// taken out, 2 expired). Held in no part; written from its callers (the order lists, the
    /// order editor).
    /// </summary>
    public enum OrderItemStatus
    {
        InProgress = 0,
        TakenOut = 1,
        Expired = 2,
    }

    /// <summary>
    /// The request order states the request list filters by: submitted (waiting for a manager),
    /// completed (approved) and closed (voided); the values are those of
    /// BeverageDepositRequestOrderPolicy. Held in no part; written from its caller
    /// (RequestOrderListViewModel), which casts them to int and names them through the policy.
    /// </summary>
    public static class BeverageDepositRequestOrderStatus
    {
        public const int Submitted = BeverageDepositRequestOrderPolicy.StatusPending;
        public const int Completed = BeverageDepositRequestOrderPolicy.StatusConfirmed;
        public const int Closed = BeverageDepositRequestOrderPolicy.StatusVoid;
    }

    /// <summary>
    /// The kinds of an operate log and its lines that OperateHistoryViewModel tells apart beside
    /// the numbered ones (1 deposit, 2 renew, 3 take out, 4 edit, 5 defer; a line 0 take out, 1
    /// add): a line changed by an edit, and a return to stock (回库). Held in no part; the values
    /// of the two are inferred (they must differ from 1-5, which the log's switch lists).
    /// </summary>
    public enum BeverageDepositLogOperateType
    {
        TakeOut = 0,
        Add = 1,
        Change = 4,
        MissingReturn = 6,
    }
}

namespace PeltaLin.BeverageDepositModule
{
    /// <summary>
    /// The table picker's area filter (RequestRestaurantTableArgs.AreaType); Null asks for every
    /// area. Held in no part; written from its caller (TakeOutView).
    /// </summary>
    public static class RestaurantAreaStatus
    {
        public const int Null = 0;
    }

    /// <summary>
    /// The table picker's table filter (RequestRestaurantTableArgs.TableType); Null asks for every
    /// table, joined tables included. Held in no part; written from its caller (TakeOutView).
    /// </summary>
    public static class RestaurantTableType
    {
        public const int Null = 0;
    }
}
