/*
 * Reads localized text for a category and language into a named table of a DataSet.
 */
using System.Data;

namespace PeltaLin.Infrastructure.Localization
{
    public interface ILocalizeReader
    {
        void Read(DataSet languageKnowledge, string category, string language, string tableName);
    }
}
