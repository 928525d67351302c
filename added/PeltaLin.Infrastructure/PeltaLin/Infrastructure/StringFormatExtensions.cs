namespace PeltaLin.Infrastructure
{
    public static class StringFormatExtensions
    {
        /// <summary>
        /// string.Format with the text as the format: "调用{0}支付方式时出错！".FormatWith(name).
        /// </summary>
        public static string FormatWith(this string format, params object[] args)
        {
            return string.Format(format, args);
        }
    }
}
