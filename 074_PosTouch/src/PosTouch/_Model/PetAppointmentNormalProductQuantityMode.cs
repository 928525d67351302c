/*
 * Lists two quantity modes, AppointmentQuantity and Single, for normal products on pet
 * appointments.
 */
namespace PosTouch._Model
{
    public enum PetAppointmentNormalProductQuantityMode
    {
        AppointmentQuantity,
        Single
    }
}
