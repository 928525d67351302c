/*
 * Delegate that, when called, produces the initial value of type T for a cache.
 */
namespace PeltaLin.Domain.Objects {
    public delegate T CacheInitAction<T>();
}
