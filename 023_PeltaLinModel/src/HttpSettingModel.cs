/*
 * Plain settable data holder pairing a port number with an automatic-start flag.
 */
namespace PeltaLin.Model
{
    public class HttpSettingModel
    {
        public int Port { get; set; }
        public bool AutoStart { get; set; }
    }
}
