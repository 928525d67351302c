namespace PeltaLin.Domain.Objects
{
    /// <summary>The category's mnemonic code, sent with the products of an online payment.</summary>
    public partial class Category
    {
        public string MnemonicCode { get; set; }
    }
}
