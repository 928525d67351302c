/*
 * Builds and recognizes error messages shaped as a code, a full-width colon and text, so payment
 * classes can tell timeouts and HTTP server errors apart from other failures.
 */
using System.Linq;

namespace PeltaLin.PaymentModule.Implementations
{
	public static class PredefinedErrors
	{
		private const string Separator = "：";

		public static readonly string TimeOut = string.Format("-1{0}网络超时！".Localize(), "：");

		public static string FormatHttpErrorMsg(int httpStatusCode, string msg)
		{
			return string.Format("{0}{1}{2}", httpStatusCode, "：", msg ?? string.Empty);
		}

		public static bool IsTimeOut(string msg)
		{
			// Exact comparison, so a timeout text with anything appended is not recognized.
			return msg == TimeOut;
		}

		public static bool IsWebServerError(string msg)
		{
			if (string.IsNullOrWhiteSpace(msg))
			{
				return false;
			}
			if (msg.Contains("：") == false)
			{
				return false;
			}
			string[] parts = msg.Split(new string[1]
			{
				"："
			}, System.StringSplitOptions.None);
			if (parts.Length == 0)
			{
				return false;
			}
			int result = 0;
			// Only the text before the first colon is parsed: FormatHttpErrorMsg(503, x) gives 503
			// and counts, while the timeout message parses to -1 and does not.
			if (int.TryParse(parts.First(), out result) && result >= 500)
			{
				return true;
			}
			return false;
		}
	}
}
