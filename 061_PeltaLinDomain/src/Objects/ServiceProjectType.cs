/*
 * Service project category with a uid, an int enable flag, a type name and an int Order.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Objects
{
    public class ServiceProjectType
    {
        public long UId { get; set; }
        public int Enable { get; set; }
        public string TypeName { get; set; }
        public int Order { get; set; }
    }
}
