using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.Domain.Events
{
	/// <summary>
    /// 请求顾客详细::事件
	/// </summary>
	public class RequestCustomerDetailEvent : BaseEvent<RequestCustomerDetailArgs>
	{

	}

	/// <summary>
	/// 请求顾客详细参数
	/// </summary>
	public class RequestCustomerDetailArgs : BaseWindowOwner
	{
        /// <summary>
        /// 顾客实体.
        /// </summary>
        public Customer Customer { get; set; }
        /// <summary>
        /// 进入顾客详情选择方式 0 默认  1  积分兑换  2  优惠券兑换
        /// </summary>
        public CustomerDetailOperationType SelectorStyle { get; set; }
        /// <summary>
        /// Result flag written back by the handler of the request.
        /// </summary>
        public bool IsSuccess { get; set; }
    }
}
