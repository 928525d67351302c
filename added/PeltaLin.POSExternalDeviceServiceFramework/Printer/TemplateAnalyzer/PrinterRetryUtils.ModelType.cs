namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public static partial class PrinterRetryUtils
    {
        /// <summary>
        /// The type of a stored model ("version;type;json", see SerializeModel), looked up among
        /// the loaded assemblies as DeserializeModel does; null when the content has no type part
        /// or the type is not loaded.
        /// </summary>
        public static System.Type ReadModelType(string content)
        {
            if (string.IsNullOrEmpty(content))
            {
                return null;
            }
            int first = content.IndexOf(';');
            if (first < 0)
            {
                return null;
            }
            int second = content.IndexOf(';', first + 1);
            if (second < 0)
            {
                return null;
            }
            string typeName = content.Substring(first + 1, second - first - 1);
            return typeName.IndexOf(',') < 0 ? null : GetTypeFromName(typeName);
        }
    }
}
