/*
 * A row size extended with a product node size Mode.
 */
namespace PeltaLin.ProductModule.Views.Controls
{
    using PeltaLin.ProductModule.Models;

    public class ProductRowSize : ItemRowSize
    {
        public ProductNodeSizeMode Mode { get; set; }
    }
}
