/*
 * Declares one query that takes category ids and returns category names as strings.
 */
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface IProductCategoriesRepository
    {
        IEnumerable<string> GetCategoriesName(IEnumerable<long> categories);
    }
}
