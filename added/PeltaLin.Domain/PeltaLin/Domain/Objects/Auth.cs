using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// A cashier authority.
    /// </summary>
    [Serializable]
    public class Auth
    {
        public long UId { get; set; }
    }
}
