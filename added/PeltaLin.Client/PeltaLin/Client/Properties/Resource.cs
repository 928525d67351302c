using System.Drawing;

namespace PeltaLin.Client.Properties
{
    /// <summary>
    /// The Client's resources. The product icon is held in no part; peltalin.ico (embedded, also
    /// MainForm's icon) is a plain generated one that takes its place.
    /// </summary>
    internal static class Resource
    {
        internal static Icon peltalin
        {
            get
            {
                using (var stream = typeof(Resource).Assembly.GetManifestResourceStream("PeltaLin.Client.peltalin.ico"))
                {
                    return new Icon(stream);
                }
            }
        }
    }
}
