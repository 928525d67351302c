/*
 * Default ICouponInput: virtual ScanCodeFormat returns the code unchanged, so subclasses can
 * override it.
 */
namespace PeltaLin.Domain.Services
{
    public class BaseCouponInput : ICouponInput
    {
        public virtual string ScanCodeFormat(string code)
        {
            return code;
        }
    }
}
