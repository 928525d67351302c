namespace PeltaLin.Domain.Objects
{
    public partial class Product
    {
        /// <summary>
        /// The serial number of a product sold by serial (the ticket module's product view); not
        /// stored in the product table.
        /// </summary>
        public string SN { get; set; }
    }
}
