/*
 * Holds integer function identifier constants; only one is defined here.
 */
namespace PeltaLin.Domain.Objects
{
    public class NewFunctionIds
    {
        /// <summary>
        /// 会员生日提醒
        /// </summary>
        public const int CustomerBirthdayRemind = 1;
    }
}
