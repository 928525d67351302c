using System.Collections.Generic;
using PosTouch.DAL;

namespace PosTouch
{
    /// <summary>
    /// The till's pet data the pet screens read (CustomerPetViewModel): the pet types, from the till database
    /// (CustomerPetService).
    /// </summary>
    internal static class CustomerPetManager
    {
        internal static List<PetType> GetAllPetTypes()
        {
            return new CustomerPetService().GetAllPetTypes() ?? new List<PetType>();
        }
    }
}
