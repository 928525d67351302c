/*
 * Result builder that gathers every appended string into one StringBuilder and returns the whole
 * text from ToString; the string-returning Build overload of TemplateTagParser uses it.
 */
using System.Linq;
using System.Text;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public class TemplateStringBuilder : ITemplateResultBuilder
    {
        private StringBuilder builder = new StringBuilder();
        public void Append(string data)
        {
            builder.Append(data);
        }

        public override string ToString()
        {
            return builder.ToString();
        }
    }
}
