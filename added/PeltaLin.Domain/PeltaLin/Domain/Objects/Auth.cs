using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// A cashier authority (a row of the auth table: uId, userId, name).
    /// </summary>
    [Serializable]
    public class Auth
    {
        public long UId { get; set; }

        /// <summary>The store (account) the authority belongs to.</summary>
        public long UserId { get; set; }

        /// <summary>The authority's name.</summary>
        public string Name { get; set; }
    }
}
