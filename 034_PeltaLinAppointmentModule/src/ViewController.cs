/*
 * Keeps the module's current AppointmentViewController in one static property shared module-wide.
 */
namespace PeltaLin.AppointmentModule
{
    internal static class ViewController
    {
        public static AppointmentViewController Current { get; set; }
    }
}
