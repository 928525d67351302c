/*
 * Lets a resource describe itself through one method for exception text.
 */
namespace PeltaLin.Infrastructure.Threading
{
    public interface IResourceDescriptor
    {
        /// <summary>
        /// 获取资源说明，以方便异常提示。
        /// </summary>
        /// <returns></returns>
        string GetDescription();
    }
}
