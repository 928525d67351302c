/*
 * Declares one parameterless query that returns pet types as a list.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IPetRepository
    {
        List<PetType> GetAllPetTypes();
    }
}
