/*
 * Pairs a content string with the appointment it belongs to.
 */
namespace PeltaLin.Domain.Objects
{
    public class SyncContentModel
    {
        public string content { get; set; }

        public AppointmentModel appointment { get; set; }
    }
}
