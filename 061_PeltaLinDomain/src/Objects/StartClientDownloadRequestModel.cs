namespace PeltaLin.Domain.Objects
{
	/// <summary>
	/// 开始下载安装包请求实体类
	/// </summary>
	public class StartClientDownloadRequestModel : BaseApiModel
    {
		/// <summary>
		/// 升级规则批次
		/// </summary>
		public long upgradeRuleUid { get; set; }
	}
}
