namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public static partial class PrinterRetryUtils
    {
        /// <summary>
        /// The model's JSON of a stored model ("version;type;json", see SerializeModel), without
        /// the version and type; null when the content is empty or not of that form.
        /// </summary>
        public static string GetModelDataString(string content)
        {
            if (string.IsNullOrEmpty(content))
            {
                return null;
            }
            int pos = content.IndexOf(';');
            if (pos < 0)
            {
                return null;
            }
            pos = content.IndexOf(';', pos + 1);
            return pos < 0 ? null : content.Substring(pos + 1);
        }
    }
}
