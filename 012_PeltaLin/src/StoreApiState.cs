/*
 * Store API availability: Online is 1, Offline is -1.
 */
namespace PeltaLin
{
    /// <summary>
    /// API 返回参数
    /// </summary>
    internal enum StoreApiState
    {
        Online = 1,
        Offline = -1
    }
}
