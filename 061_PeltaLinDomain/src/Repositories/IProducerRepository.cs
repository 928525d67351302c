/*
 * Declares one parameterless query that returns producers as a sequence.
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
