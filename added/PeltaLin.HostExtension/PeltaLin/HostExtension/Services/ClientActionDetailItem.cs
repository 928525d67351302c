using System;

namespace PeltaLin.HostExtension.Services
{
    /// <summary>
    /// A detail line of a client action's description.
    /// </summary>
    [Serializable]
    public partial class ClientActionDetailItem
    {
    }
}
