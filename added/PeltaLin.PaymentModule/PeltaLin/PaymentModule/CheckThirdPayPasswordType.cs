namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// The check the third-party pay server asks for (held in no part; named by
    /// ThirdPayMultipleCardPaymentViewModel). Its value is the type PaymentViewController.CheckThirdPayPassword
    /// takes: the plain password request passes 2, as ThirdPayPosScanCodePaymentViewModel does.
    /// </summary>
    public enum CheckThirdPayPasswordType
    {
        /// <summary>输入支付密码</summary>
        InputPayPassowd = 2,
    }
}
