/*
 * Lets an object convert itself into an instance of type T.
 */
namespace PeltaLin.Infrastructure
{
    public interface IConvertibleObject<T>
    {
        T ToObject();
    }
}
