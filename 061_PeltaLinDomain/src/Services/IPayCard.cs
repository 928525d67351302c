/*
 * Payment card view whose properties are all get-only; SetUseAmount is the one mutator the
 * interface exposes.
 */
namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// 支付卡
    /// </summary>
    public interface IPayCard
    {
        string InputCode { get; }
        string CardNO { get; }
        int PaymentMethodCode { get; }

        decimal Balance { get; }
        decimal UseAmount { get; }

        CardStatus Status { get; }

        void SetUseAmount(decimal useAmount);
    }
}
