/*
 * Request body that carries a single int status, on top of BaseApiModel.
 */
namespace PeltaLin.Domain.Objects
{
	using System;
	using System.Linq;

#region Codegeneration coming from MDF

	/// <summary>
	/// 设置订单状态
	/// </summary>
	[Serializable]
    public class SetProductOrderStatusRequest:BaseApiModel
	{
		public int status { get; set; }
    }

#endregion



}
