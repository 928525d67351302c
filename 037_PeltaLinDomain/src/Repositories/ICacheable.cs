/*
 * Declares a single cache-refresh operation that takes a string name.
 */
using PeltaLin.Domain.Entities;
using PeltaLin.Infrastructure;

namespace PeltaLin.Domain.Repositories
{
	public interface ICacheable
	{
		void RefreshCache(string syncEntityName);
	}
}
