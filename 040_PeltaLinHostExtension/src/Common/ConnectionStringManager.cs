/*
 * Replaceable singleton that rewrites each configured connection string; by default it returns the
 * string unchanged.
 */
namespace PeltaLin.HostExtension.Common
{
    public class ConnectionStringManager
    {
        public static ConnectionStringManager Instance { get; set; } = new ConnectionStringManager();


        public virtual string ProcessString(string connString)
        {
            return connString;
        }
    }
}
