/*
 * Gives a NetServiceBase a name, so NetServer.AddService can register it and route calls by that
 * name.
 */
namespace FenlaTra.Net
{
    public abstract class NetService : NetServiceBase
    {
        private string serviceName;

        public NetService(string serviceName)
            :base()
        {
            this.serviceName = serviceName;
        }

        public string ServiceName
        {
            get { return this.serviceName; }
        }
    }

}
