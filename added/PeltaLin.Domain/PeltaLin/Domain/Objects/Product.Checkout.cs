namespace PeltaLin.Domain.Objects
{
    /// <summary>The category object a sold product carries when the caller has loaded it (the checkout reads its mnemonic code).</summary>
    public partial class Product
    {
        public Category sdkCategory { get; set; }
    }
}
