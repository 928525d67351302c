using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// A pushed message with its detail rows (the 061 part's Notification/NotifyMessageDetail under
    /// the namespace its callers import: that part's folder namespace clashes with the class
    /// Notification).
    /// </summary>
    public class NotifyMessageDetail : FenlaTra.Entity.NotifyMessage
    {
        /// <summary>
        /// Detail rows sent with the notice.
        /// </summary>
        public List<NotifyData> DetailData;
    }
}
