/*
 * Gives a template's bound data: the list values for a field, an element filter for that list, and
 * formatted field text.
 */
using System.Collections;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public interface ITemplateInstance
    {
        IEnumerable GetListValue(TemplateBuildArgs args,string field);

        ITemplateElementFilter GetListFilter(TemplateBuildArgs args, string field);

        string FormatFieldValue(TemplateBuildArgs args, string field,string format);
    }
}
