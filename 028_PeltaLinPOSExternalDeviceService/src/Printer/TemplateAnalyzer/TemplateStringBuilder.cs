/*
 * Gathers every string passed through ITemplateResultBuilder.Append into one buffer, which
 * ToString returns as a single result.
 */
using System.Linq;
using System.Text;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public class TemplateStringBuilder : ITemplateResultBuilder
    {
        StringBuilder builder = new StringBuilder();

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
