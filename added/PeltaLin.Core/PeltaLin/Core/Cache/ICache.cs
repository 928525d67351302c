namespace PeltaLin.Core.Cache
{
    /// <summary>
    /// A cache of items of type T.
    /// </summary>
    public interface ICache<T>
    {
    }
}
