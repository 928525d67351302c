/*
 * Turns a numeric payment status code into a localized message that always quotes the code. Codes
 * 2 through 8 each have their own text, and any other code gets a generic failure text and logs a
 * warning.
 */
namespace PeltaLin.PaymentModule.Implementations
{
	internal static class PayStatusHelper
	{
		public static string GetMessageBy(int payStatusCode)
		{
			string message = string.Empty;
			switch (payStatusCode)
			{
			default:
				message = string.Format("支付失败！（支付状态码{0}）".Localize(), payStatusCode);
				Logger.WarnAsync(string.Format("支付失败！（未知支付状态码{0}）", payStatusCode));
				break;
			case 2:
				message = string.Format("等待支付！（支付状态码{0}）".Localize(), payStatusCode);
				break;
			case 3:
				message = string.Format("支付成功！（支付状态码{0}）".Localize(), payStatusCode);
				break;
			case 4:
				message = string.Format("支付关闭！（支付状态码{0}）".Localize(), payStatusCode);
				break;
			case 5:
				message = string.Format("支付已撤销！（支付状态码{0}）".Localize(), payStatusCode);
				break;
			case 6:
				message = string.Format("交易已退款！（支付状态码{0}）".Localize(), payStatusCode);
				break;
			case 7:
				// Code 7 shares the failure text with the default branch, but it is a known code,
				// so nothing is logged.
				message = string.Format("支付失败！（支付状态码{0}）".Localize(), payStatusCode);
				break;
			case 8:
				message = string.Format("撤销中！（支付状态码{0}）".Localize(), payStatusCode);
				break;
			}
			return message;
		}
	}
}
