/*
 * Request and response shapes for querying a pre-sale order by order number. The request adds
 * orderNo to BaseApiModel. The response extends ApiResult with a result that holds the order and
 * its list of payment records. status and payStatus are plain ints whose values come from the
 * PreSaleOrderStatus and PreSaleOrderPayRecordStatus types the docs point to.
 */
namespace PeltaLin.Domain.Objects
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

#region Codegeneration coming from MDF

	[Serializable]
    public class QueryPreSaleOrderRequestModel:BaseApiModel
	{
        public string orderNo { get; set; }
    }
#endregion
	[Serializable]
    public class QueryPreSaleOrderResponseModel:ApiResult
	{
		public QueryPreSaleOrderResponseDTO result { get; set; }
	}
	[Serializable]
	public class QueryPreSaleOrderResponseDTO
    {
		public PreSaleOrder preSaleOrder { get; set; }
		public List<PreSaleOrderPayRecord> preSaleOrderPayRecordList { get; set; }
	}
	[Serializable]
	public class PreSaleOrder
	{
		public long userId { get; set; }
		public long uid { get; set; }
		public string productOrderNo { get; set; }
		/// <summary>
		/// <see cref="PreSaleOrderStatus" />
		/// </summary>
		public int status { get; set; }
	}	
	[Serializable]
	public class PreSaleOrderPayRecord
	{
		public long uid { get; set; }
		public long userId { get; set; }
		public long orderUid { get; set; }
		public long customerUid { get; set; }
		public long customerUserId { get; set; }
		/// <summary>
		/// payAmount, deductionAmount and the before and after amounts are stored independently,
		/// and nothing here checks that they add up.
		/// </summary>
		public decimal payAmount { get; set; }
		public decimal deductionAmount { get; set; }
		public decimal beforPayAmount { get; set; }
		public decimal afterPayAmount { get; set; }
		public int payMethodCode { get; set; }
		public int payType { get; set; }
		public string externalOrderNo { get; set; }
		/// <summary>
		/// <see cref="PreSaleOrderPayRecordStatus" />
		/// </summary>
		public int payStatus { get; set; }
		public DateTime payDatetime { get; set; }
		/// <summary>
		/// refundDatetime is not nullable, so a record with no refund still holds a DateTime. Its
		/// default is DateTime.MinValue when nothing sets it.
		/// </summary>
		public DateTime refundDatetime { get; set; }
		public string remark { get; set; }
		public string refundRemark { get; set; }
		public DateTime createDatetime { get; set; }
	}
}
