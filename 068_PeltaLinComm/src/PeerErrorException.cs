/*
 * Carries a failure reported by the peer: SmChannel builds it from the class name, message and
 * stack trace sent in an error response.
 */
using System;


namespace PeltaLin.Comm
{
	public class PeerErrorException : System.Exception
	{
		private string errorClass;

		private string errorMessage;

		private string errorStackTrace;

		/// <summary>
		/// Returns one fixed text whatever the peer sent; the peer's own text is in ErrorMessage.
		/// </summary>
		public override string Message
		{
			get
			{
				return "对方执行异常。";
			}
		}

		public string ErrorClass
		{
			get
			{
				return this.errorClass;
			}
		}

		public string ErrorMessage
		{
			get
			{
				return this.errorMessage;
			}
		}

		public string ErrorStacktrace
		{
			get
			{
				return this.errorStackTrace;
			}
		}

		internal PeerErrorException(string errorClass, string errorMessage, string errorStackTrace)
		{
			this.errorClass = errorClass;
			this.errorMessage = errorMessage;
			this.errorStackTrace = errorStackTrace;
		}
	}
}
