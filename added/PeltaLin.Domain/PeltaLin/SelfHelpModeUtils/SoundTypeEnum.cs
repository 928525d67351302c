namespace PeltaLin.SelfHelpModeUtils
{
    /// <summary>
    /// The voice prompts of the self-service till (SoundUtil.PlaySound), named by what they say.
    /// </summary>
    public enum SoundTypeEnum
    {
        背景音乐,
        您的订单已超时,
        请将付款码对准扫码窗,
        请确认支付,
        请扫码完成支付,
        请输入手机号后四位验证身份,
        支付完成
    }
}
