/*
 * Empty non-generic interface that lets code hold any UpdateFieldStep<T> without knowing its
 * entity type.
 */
namespace cn.dalrerio.peltalin.sync.query
{
	public interface UpdateFieldStep
	{
	}
}
