using System.Drawing;

namespace PeltaLin.Client.Properties
{
    /// <summary>
    /// The Client's resources. The product icon (peltalin) is held in no part; the system's
    /// application icon takes its place.
    /// </summary>
    internal static class Resource
    {
        internal static Icon peltalin
        {
            get { return SystemIcons.Application; }
        }
    }
}
