/*
 * Plain settable data holder pairing a port number with a started flag.
 */
namespace PeltaLin.Model
{
    public class HttpStatusModel
    {
        public int Port { get; set; }
        public bool IsStarted { get; set; }
    }
}
