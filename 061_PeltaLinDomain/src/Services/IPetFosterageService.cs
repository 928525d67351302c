/*
 * Adds pet types and customer pets; each call reports success and fills msg.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    public interface IPetFosterageService : IBaseServices
    {
        bool AddPetType(AddPetTypeModel customerAddPetTypeModel, out string msg);
        bool AddPet(CustomerPet customerPet, out string msg);
    }
}
