/*
 * Generic contract for implementers that produce a T through ToObject().
 */
namespace PeltaLin.Infrastructure
{
    public interface IConvertibleObject<T>
    {
        T ToObject();
    }
}
