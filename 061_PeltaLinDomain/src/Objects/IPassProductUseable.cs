/*
 * Gives the pass product amount and its discount, plus a flag that switches their use on or off.
 */
namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 该接口方法，用于小票界面中含计次商品的结账金额计算。
    /// </summary>
    public interface IPassProductUseable
    {
        decimal GetPassProductAmount();
        decimal GetPassProductDiscountAmount();
        bool UsePassProduct { get; set; }
    }
}
