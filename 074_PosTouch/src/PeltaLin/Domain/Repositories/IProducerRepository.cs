/*
 * Declares one read that returns all Producer records as a sequence.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface IProducerRepository
    {
        IEnumerable<Producer> GetAllProducer();
    }
}
