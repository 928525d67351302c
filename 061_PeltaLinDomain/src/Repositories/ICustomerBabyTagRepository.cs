/*
 * Loads customer baby tags, either filtered by an int tag type or all at once.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface ICustomerBabyTagRepository
    {
        List<CustomerBabyTag> GetCustomerBabyTags(int tagType);

         List<CustomerBabyTag> GetAllCustomerBabyTags();
    }
}
