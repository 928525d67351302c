/*
 * Maps a set of category ids to a sequence of category names.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface IProductCategoriesRepository
    {
        IEnumerable<string> GetCategoriesName(IEnumerable<long> categories);
    }
}
