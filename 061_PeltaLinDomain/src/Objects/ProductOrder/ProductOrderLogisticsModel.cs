/*
 * Defines the request and response shapes for logistics calls on product orders, grouped by
 * region: query logistics for several orders, get a tracking code, cancel a code, and get tracking
 * details. Each request adds order numbers to BaseApiModel, and each response adds a typed result
 * to ApiResult. The cancel region declares two request types and no response type. The remaining
 * classes are the result payloads.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects.ProductOrder
{
    #region QueryProductOrderLogistics

    [Serializable]
    public class QueryProductOrderLogisticsRequestModel : BaseApiModel
    {
        /// <summary>
        /// Several order numbers go in one request. The matching response returns one
        /// ProductOrderLogistics per entry in result.
        /// </summary>
        public IEnumerable<string> orderNoList { get; set; }
    }

    [Serializable]
    public class QueryProductOrderLogisticsResponseModel : ApiResult
    {
        public IEnumerable<ProductOrderLogistics> result { get; set; }
    }

    #endregion QueryProductOrderLogistics

    #region GetLogisticsCode

    [Serializable]
    public class GetLogisticsCodeRequestModel : BaseApiModel
    {
        public string orderNo { get; set; }
    }

    [Serializable]
    public class GetLogisticsCodeResponseModel : ApiResult
    {
        public GetLogisticsCodeResult result { get; set; }
    }

    #endregion GetLogisticsCode

    #region CancelLogisticsCode

    [Serializable]
    public class CancelLogisticsCodeRequestModel : BaseApiModel
    {
        public string orderNo { get; set; }
    }

    /// <summary>
    /// Has the same single orderNo field as CancelLogisticsCodeRequestModel; the two differ only by
    /// type name.
    /// </summary>
    [Serializable]
    public class CancelLogisticsReasonRequestModel : BaseApiModel
    {
        public string orderNo { get; set; }
    }

    #endregion CancelLogisticsCode

    #region GetLogisticsInfo

    [Serializable]
    public class GetLogisticsInfoRequestModel : BaseApiModel
    {
        public string orderNo { get; set; }
    }

    [Serializable]
    public class GetLogisticsInfoResponseModel : ApiResult
    {
        public CainiaoLogisticsInfo result { get; set; }
    }

    #endregion GetLogisticsInfo

    [Serializable]
    public class ProductOrderLogistics
    {
        public string orderNo { get; set; }
        /// <summary>
        /// Kept as a raw int with no enum mapping here.
        /// </summary>
        public int logisticsType { get; set; }
    }

    [Serializable]
    public class CainiaoLogisticsInfo
    {
        public long uid { get; set; }
        /// <summary>
        /// A sequence, so one order can carry several tracking entries, each with its own state and
        /// modification time.
        /// </summary>
        public IEnumerable<LogisticsInfo> logisticsItems { get; set; }
    }

    [Serializable]
    public class LogisticsInfo
    {
    public int state { get; set; }
    public bool hasLogistics { get; set; }
    public string logisticDetail { get; set; }
    public string logisticsStatusDesc { get; set; }
    public DateTime logisticsGmtModified { get; set; }
    }

    [Serializable]
    public class GetLogisticsCodeResult
    {
        public long uid { get; set; }
        public string carrierId { get; set; }
        /// <summary>
        /// Returned together with carrierId; the pair identifies a shipment.
        /// </summary>
        public string trackingNo { get; set; }
    }
}
