namespace PeltaLin.Domain.Objects
{
	/// <summary>
	/// Asks for a sign-in SMS code for a cashier known by UID. The event UID ties a later check to
	/// this send.
	/// </summary>
	public class SendSignInSmsValidateCodeRequest : BaseApiModel
	{
		/// <summary>
		/// 收银员UID
		/// </summary>
		public long cashierUid { get; set; }

		/// <summary>
		/// 发送短息事件UID
		/// </summary>
		public long sendValidateCodeEventUid { get; set; }
	}

	/// <summary>
	/// Carries the expiry time of the code that was sent, with the event UID used later to check
	/// it.
	/// </summary>
	public class SendSignInSmsValidateCodeResponse
	{
		/// <summary>
		/// 	收银员UID
		/// </summary>
		public long cashierUid { get; set; }

		/// <summary>
		/// 过期时间
		/// </summary>
		public System.DateTime expireDate { get; set; }

		/// <summary>
		/// 发送短息事件UID
		/// </summary>
		public long sendValidateCodeEventUid { get; set; }
	}
}
