/*
 * Declares one parameterless query that returns pet hospital groups as a list.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IPetHospitalRepository
    {
        List<PetHospitalGroup> GetPetHospitalGroup();
    }
}
