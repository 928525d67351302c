/*
 * Supplies template values from dictionaries the caller builds. The template analyzer asks this
 * instance for a field's text or a list's items by name. A missing dictionary or an unknown key
 * yields null instead of throwing.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using System.Collections.Generic;
using System.Collections;

namespace PosTouch.Printer.Template
{
    public class CustomTemp : ITemplateInstance
    {
        private Dictionary<string, string> fields;
        private Dictionary<string, IEnumerable> lists;

        public CustomTemp(Dictionary<string, string> fields, Dictionary<string, IEnumerable> lists = null)
        {
            this.fields = fields;
            this.lists = lists;
        }

        string ITemplateInstance.GetFieldValue(TemplateBuildArgs args, string field)
        {
            string result;
            // A null field map and an unknown key both return null.
            if (fields != null && fields.TryGetValue(field, out result))
            {
                return result;
            }
            return null;
        }

        IEnumerable ITemplateInstance.GetListValue(TemplateBuildArgs args, string field)
        {
            IEnumerable result = null;
            if (lists != null)
            {
                // TryGetValue sets result to null when the key is absent, so the initial null
                // matters only when the list map itself is null.
                lists.TryGetValue(field, out result);
            }
            return result;
        }

        ITemplateElementFilter ITemplateInstance.GetListFilter(TemplateBuildArgs args, string field)
        {
            // No list filter is ever supplied.
            return null;
        }
    }
}
