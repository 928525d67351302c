/*
 * Request carrying one customer pet record to be added.
 */
namespace PeltaLin.Domain.Objects
{
    public class AddPetModel : BaseApiModel
    {
        public CustomerPet petInfo { get; set; }
    }
}
