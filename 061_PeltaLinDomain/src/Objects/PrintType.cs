/*
 * Print kinds start at 1, so the zero default matches no member.
 */
namespace PeltaLin.Domain.Objects
{
    public enum PrintType
    {
        CashierTicket = 1,
        /// <summary>
        /// 用户自定义模板打印（小票模板由用户打印模板给出）
        /// </summary>
        UserPrinter = 2
    }
}
