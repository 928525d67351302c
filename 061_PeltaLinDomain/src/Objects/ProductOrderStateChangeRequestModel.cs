/*
 * Request body for changing a product order's state, carrying only an order number on top of
 * BaseApiModel.
 */
namespace PeltaLin.Domain.Objects
{
	using System;
	using System.Linq;

#region Codegeneration coming from MDF

	/// <summary>
	/// 产品订单状态改变请求模型
	/// </summary>
	[Serializable]
    public class ProductOrderStateChangeRequestModel: BaseApiModel
	{
		/// <summary>
		/// 构造方法
		/// </summary>
		public ProductOrderStateChangeRequestModel()
		{
		}

		/// <summary>
		/// Stores orderNo as given, whether null or empty.
		/// </summary>
		public ProductOrderStateChangeRequestModel(string orderNo)
		{
			this.orderNo = orderNo;
		}

		/// <summary>
		/// 订单no
		/// </summary>
		public string orderNo { get; set; }
	}

	

#endregion



}
