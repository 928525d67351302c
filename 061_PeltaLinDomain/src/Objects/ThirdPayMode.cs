namespace PeltaLin.Domain.Objects
{
    public enum ThirdPayMode
    {
        /// <summary>
        /// None = 0 means no third-party mode.
        /// </summary>
        None = 0,
        CustomerScanCode = 1,
        PosScanCode = 2,
        FacePay = 3,
        WebPay = 4,
        ImmediatePay = 5,
        CardPay = 6,
        // Member PaymentServices names (ObbeVan/MeiTuan 买单 券码 channels); next free number.
        PeltaLinObbeVanQuanCode = 7
    }
}
