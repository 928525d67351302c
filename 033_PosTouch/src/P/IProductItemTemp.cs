/*
 * The smallest contract a temporary product item can meet: exposing only its product identifier.
 */
namespace PosTouch.P
{
    public interface IProductItemTemp
    {
        long ProductId { get; }
    }
}
