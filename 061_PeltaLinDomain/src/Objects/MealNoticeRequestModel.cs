namespace PeltaLin.Domain.Objects
{
	using System;
	using System.Linq;

#region Codegeneration coming from MDF
	/// <summary>
	/// 备餐通知
	/// </summary>
	[Serializable]
    public class MealNoticeRequestModel:BaseApiModel
	{
		/// <summary>
		/// 产品订单uid
		/// </summary>
        public long orderId { get; set; }

		/// <summary>
		/// 与外卖端订单详情
		/// </summary>
        public string orderDetail { get; set; }

		/// <summary>
		/// 备注
		/// </summary>
        public string remark { get; set; }

    }


#endregion



}
