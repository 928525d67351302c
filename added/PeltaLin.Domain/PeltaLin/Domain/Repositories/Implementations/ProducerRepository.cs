/*
 * Reads the producer rows whose enable is null or 1, ordered by uid, through PosDbRows.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>生产商 (table producer): the enabled ones.</summary>
    public class ProducerRepository : IProducerRepository
    {
        public IEnumerable<Producer> GetAllProducer()
        {
            // Rows with any other enable value, such as 0 or -1, are left out.
            return PosDbRows.Query<Producer>("SELECT * FROM producer WHERE enable IS NULL OR enable = 1 ORDER BY uid");
        }
    }
}
