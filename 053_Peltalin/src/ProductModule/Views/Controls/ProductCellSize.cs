/*
 * A grid cell size extended with a product node size Mode.
 */
namespace PeltaLin.ProductModule.Views.Controls
{
    using PeltaLin.ProductModule.Models;

    public class ProductCellSize : ItemCellSize
    {
        public ProductNodeSizeMode Mode { get; set; }
    }
}
