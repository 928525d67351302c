using PeltaLin.HostExtension.Common;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services.Implementations
{
    public class ClientConnectionStringManager:ConnectionStringManager
    {
        public override string ProcessString(string connString)
        {
            // The connString argument is ignored; this always returns the connection string for
            // the PeltaLin client database.
            return PeltaLin.Domain.Objects.DBConnectionFactory.CreateConnectionString(Databases.PeltaLinClient);
        }
    }
}
