namespace PeltaLin.Domain.Objects
{
    public partial class Product
    {
        /// <summary>
        /// For a combo shown as a product (built from a promotion combo group): whether the combo
        /// is listed among the category's products (the group's showInCategory, 1 listed).
        /// </summary>
        public int ShowInCategory { get; set; }
    }
}
