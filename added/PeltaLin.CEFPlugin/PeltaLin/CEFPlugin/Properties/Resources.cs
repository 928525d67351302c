using System.IO;
using System.Reflection;

namespace PeltaLin.CEFPlugin.Properties
{
    /// <summary>
    /// The assembly's resources: nativeJs is the extension script the plug-in writes to website\native.js for the pages (the same file PeltaLin.CEFNative registers), held
    /// as the embedded file native.js.
    /// </summary>
    internal static class Resources
    {
        private static string nativeJsText;

        internal static string nativeJs
        {
            get
            {
                if (nativeJsText == null)
                {
                    var assembly = typeof(Resources).Assembly;
                    using (var stream = assembly.GetManifestResourceStream("PeltaLin.CEFPlugin.native.js"))
                    using (var reader = new StreamReader(stream))
                    {
                        nativeJsText = reader.ReadToEnd();
                    }
                }
                return nativeJsText;
            }
        }
    }
}
