namespace PeltaLin.ExtDeviceModule.ViewModels
{
    /// <summary>
    /// The sub views of the scale transfer screen (ScaleTransferViewModel.ShowSubView /
    /// ScreenConfirmCommand): one product, a price schedule, a promotion.
    /// </summary>
    public enum TransferSubType
    {
        SingleProduct,
        PriceSche,
        Promotion,
    }
}
