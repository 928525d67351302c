namespace PeltaLin.Domain.Objects
{
	/// <summary>
	/// 客户端升级版本查询请求实体类 对应svc-peanut的URI：clientRelease://action/查询客户端升级版本
	/// </summary>
	[System.Serializable]
	public class QueryClientUpgradeVersionRequestModel : BaseApiModel
    {
		/// <summary>
		/// 账号
		/// </summary>
		public string account { get; set; }

		/// <summary>
		/// 当前版本号
		/// </summary>
		public string curVersion { get; set; } = PosClientContext.ApplicationVersion;

		/// <summary>
		/// 客户端类型
		/// </summary>
		public string clientType { get; set; } = "POS_PC";
    }

    
}
