/*
 * A connection-mode tool that adds nothing to its ClientConnModeTool base.
 */
using PeltaLin.Infrastructure.Helpers;

namespace PeltaLin.HostExtension.Communication.Common
{
    public class OfflineConnModeTool: ClientConnModeTool
    {
    }
}
