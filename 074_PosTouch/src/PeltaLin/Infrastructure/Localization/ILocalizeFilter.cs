/*
 * Narrows the language rows for a key down to those that apply.
 */
using System.Collections.Generic;
using System.Data;


namespace PeltaLin.Infrastructure.Localization
{
    public interface ILocalizeFilter
    {
        IEnumerable<DataRow> Filter(string key, IEnumerable<DataRow> languageRows);
    }
}
