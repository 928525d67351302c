/*
 * Function that exposes a single read-only parameter object.
 */
namespace cn.dalrerio.peltalin.sync.query
{
    public interface ParameterFunction
    {
        object parameter { get; }
    }
}
