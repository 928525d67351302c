namespace PeltaLin.Domain.Objects
{
	/// <summary>
	/// 查询用户选项请求实体类
	/// </summary>
	public class UserOptionRequestModel : BaseApiModel
	{
		/// <summary>
		/// 用户配置
		/// </summary>
		public UserOptionDetail userOption { get; set; }
	}
}
