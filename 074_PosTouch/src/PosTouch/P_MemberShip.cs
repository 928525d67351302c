/*
 * Holds the serializable data shapes a touch point-of-sale client uses for its web API calls.
 * Request models take an `Owner` and copy its account and password into their own credential
 * fields. Response models derive from `NewJsonResult` or `StoreJsonResult` and expose the payload
 * as `data`, `Result` or `result`. A few plain DTOs and the integer status codes for logistics
 * orders complete the set.
 */
namespace PosTouch
{
    using PeltaLin.Domain.Objects;
    using PeltaLin.Infrastructure.Data;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Pairs an entity key with a timestamp; nothing here ties the two together beyond this class.
    /// </summary>
    [Serializable]
    internal class SyncEntityKey
    {
        public string key { get; set; }
        public DateTime datetime { get; set; }
    }

    [Serializable]
    internal class DepositHistoryResult : NewJsonResult
    {
        public List<DepositHistory> data { get; set; }
    }

    [Serializable]
    internal class AddByProductOrderRequestResult : NewJsonResult
    {
        public LogisticsOrder data { get; set; }
    }

    [Serializable]
    internal class QueryCancelReasonsRequestResult : NewJsonResult
    {
        public List<CancelReason> data { get; set; }
    }

    [Serializable]
    internal class QueryLogisticsOrderDistributionInfoRequestModel : BaseApiModel
    {
        /// <summary>
        /// Parameterless constructor leaves `account` and `password` at their defaults, so callers
        /// must fill them before sending.
        /// </summary>
        public QueryLogisticsOrderDistributionInfoRequestModel()
        {
        }

        /// <summary>
        /// Copies the credentials from `vUser`; a null `vUser` throws `NullReferenceException` on
        /// the first dereference.
        /// </summary>
        public QueryLogisticsOrderDistributionInfoRequestModel(Owner vUser)
        {
            base.account = vUser.Account;
            base.password = vUser.Password;
        }

        public long logisticsOrderUid { get; set; }
    }

    [Serializable]
    internal class QueryLogisticsOrderDistributionInfoResult : NewJsonResult
    {
        public LogisticsOrderDto data { get; set; }
    }

    /// <summary>
    /// Integer constants rather than an enum, so status fields compare directly against plain ints;
    /// the values are not contiguous.
    /// </summary>
    [Serializable]
    public class LogisticsOrderStatus
    {
        public const int cancel = -1;
        public const int newOrder = 1;
        public const int rideCancel = 2;
        public const int pendingReceipt = 5;
        public const int distribution = 10;
        public const int deliveredBack = 70;
        public const int complete = 100;
        /// <summary>
        /// Written in hex: 0x65 is 101, one above `complete` at 100.
        /// </summary>
        public const int deliveredBackComplete = 0x65;
    }
    [Serializable]
    internal class CustomerProductDepositResult : NewJsonResult
    {
        public List<CustomerProductDeposit> data { get; set; }
    }

    /// <summary>
    /// Unlike most responses here, this one derives from `StoreJsonResult` and names its payload
    /// `Result` instead of `data`.
    /// </summary>
    [Serializable]
    internal class RechargeOnlineResponeModel : StoreJsonResult
    {
        public ResultData Result { get; set; }
    }

    [Serializable]
    internal class QueryCustomerResponseModel : NewJsonResult
    {
        public CustomerPageData data { get; set; }
    }

    [Serializable]
    internal class QueryCustomerByUidResponseModel : NewJsonResult
    {
        public Customer data { get; set; }
    }

    [Serializable]
    internal class QueryProductsRequestModel : BaseApiModel
    {
        public QueryProductsRequestModel()
        {
        }

        /// <summary>
        /// Same credential copy as the other request models; `categoryUid` stays 0 until set.
        /// </summary>
        public QueryProductsRequestModel(Owner user)
        {
            base.account = user.Account;
            base.password = user.Password;
        }

        public long categoryUid { get; set; }
    }

    [Serializable]
    internal class QueryProductsResponseModel : NewJsonResult
    {
        public List<Product> data { get; set; }
    }

    /// <summary>
    /// Inherits `Owner` itself rather than `BaseApiModel`, so the credentials go into `Owner`'s
    /// `Account` and `Password` properties instead of lowercase base fields.
    /// </summary>
    [Serializable]
    internal class QueryStockInBrotherStoreRequestModel : Owner
    {
        public QueryStockInBrotherStoreRequestModel(Owner user)
        {
            this.Account = user.Account;
            this.Password = user.Password;
        }

        public QueryStockInBrotherStoreRequestModel()
        {
        }

        public long productUid { get; set; }

        /// <summary>
        /// A `List`, so nothing stops the same user id from appearing twice.
        /// </summary>
        public List<int> queryProductStockUserIdSet { get; set; }
    }

    [Serializable]
    internal class StockInBrotherStoreResponseModel : NewJsonResult
    {
        public List<StockInBrotherStore> data { get; set; }
    }

    [Serializable]
    internal class SemiFinishedProductResponeModel : NewJsonResult
    {
        public List<SemiFinishedProduct> data { get; set; }
    }

    [Serializable]
    internal class ShoppingCardRequestModel : BaseApiModel
    {
        public ShoppingCardRequestModel()
        {
        }

        public ShoppingCardRequestModel(Owner user)
        {
            base.account = user.Account;
            base.password = user.Password;
        }

        public long customerUid { get; set; }

        /// <summary>
        /// Returns the JSON form of the whole model through `JsonHelper.ToJson`, with `null` as the
        /// second argument. That output includes the copied credentials alongside `customerUid`.
        /// </summary>
        public override string ToString()
        {
            return JsonHelper.ToJson<ShoppingCardRequestModel>(this, null);
        }
    }

    [Serializable]
    internal class ShoppingCardResponeModel : NewJsonResult
    {
        public List<ShoppingCard> data { get; set; }
    }

    /// <summary>
    /// Stands alone with its own lowercase credential properties instead of inheriting them from
    /// `BaseApiModel`.
    /// </summary>
    [Serializable]
    internal class SoftSourcesChannelRequestModel
    {
        public string account { get; set; }

        public string password { get; set; }

        public string channel { get; set; }
    }

    [Serializable]
    internal class QueryStockTakingGroupResponseModel : NewJsonResult
    {
        public StockTakingGroup data { get; set; }
    }

    [Serializable]
    internal class SyncResponseModel : NewJsonResult
    {
        public SyncResponseItemModel data { get; set; }
    }
    [Serializable]
    public class SpecifyCppItemTimesDto
    {
        public long productUid { get; set; }

        public int times { get; set; }
    }

    [Serializable]
    internal class UnPackCaseProductResponeModel : NewJsonResult
    {
        public List<ProductStock> data { get; set; }
    }

    /// <summary>
    /// One row of stock per product: the quantity and the buy price are both decimal, so fractional
    /// amounts are kept.
    /// </summary>
    [Serializable]
    internal class ProductStock
    {
        public long productUid { get; set; }

        public decimal stock { get; set; }

        public decimal buyPrice { get; set; }
    }

    public class CustomerExt
    {
        public int userId { get; set; }

        public long customerUid { get; set; }

        public int pregnancyType { get; set; }

        /// <summary>
        /// Nullable, so a customer with no expected date carries `null` rather than
        /// `DateTime.MinValue`.
        /// </summary>
        public DateTime? childbirthExceptedDate { get; set; }
    }

    /// <summary>
    /// Adds no fields of its own; only the inherited credentials are sent.
    /// </summary>
    [Serializable]
    internal class UserLocationRequestModel : BaseApiModel
    {
        public UserLocationRequestModel()
        {
        }

        public UserLocationRequestModel(Owner user)
        {
            base.account = user.Account;
            base.password = user.Password;
        }
    }

    /// <summary>
    /// Payload property is `result`, not `data` as in the other `NewJsonResult` responses.
    /// </summary>
    [Serializable]
    internal class UserLocationResponeModel : NewJsonResult
    {
        public UserLocation result { get; set; }
    }

    /// <summary>
    /// Also exposes its payload as `result`, typed as `OnlinePaymentCompleted`.
    /// </summary>
    [Serializable]
    internal class ValidateOnlinePaymentStatusResponeModel : NewJsonResult
    {
        public OnlinePaymentCompleted result { get; set; }
    }
}
