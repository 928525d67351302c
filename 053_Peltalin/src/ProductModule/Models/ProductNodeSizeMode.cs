/*
 * Lists three product node sizes: Small, Normal and Large, numbered 0 to 2.
 */
namespace PeltaLin.ProductModule.Models
{
    public enum ProductNodeSizeMode
    {
        Small = 0,
        Normal = 1,
        Large = 2,
    }
}
