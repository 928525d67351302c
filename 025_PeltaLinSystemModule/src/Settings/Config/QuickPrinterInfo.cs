/*
 * Holds a printer's network endpoint and display titles. ToString formats only the endpoint, as
 * "Ip:Port".
 */
namespace PeltaLin.SystemModule.Settings.Config
{
    public class QuickPrinterInfo
    {
        public string Ip { get; set; }
        public int Port { get; set; }
        public string Title { get; set; }
        public string SubTitle { get; set; }

        public override string ToString()
        {
            return string.Format("{0}:{1}", Ip, Port);
        }
    }
}
