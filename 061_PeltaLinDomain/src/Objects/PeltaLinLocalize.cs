/*
 * Loads localized text tables from XML resources embedded in assemblies into a caller's DataSet.
 * Read loads the base resources assembly first and then, in OEM mode, the OEM assembly.
 * ReadToDataSet merges each load into the same named table, so the later assembly wins for keys
 * both define, while columns and keys only the earlier one has are kept.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Localization;

namespace PeltaLin.Domain.Objects
{
    public class PeltaLinLocalize : ILocalizeReader, ILocalizeFilter
    {
        /// <summary>
        /// Ignores the key and returns the rows unchanged.
        /// </summary>
        public IEnumerable<DataRow> Filter(string key, IEnumerable<DataRow> languageRows)
        {
            return languageRows;
        }

        public void Read(DataSet languageKnowledge, string category, string language, string tableName)
        {
            ReadToDataSet(languageKnowledge, PosClientContext.GetPeltaLinResourcesAssembly(),
                category, language, tableName);

            // The OEM read must run second so its values replace the base values for matching
            // keys.
            if (PosClientContext.UseOemMode)
            {
                ReadToDataSet(languageKnowledge, PosClientContext.GetOemAssembly(),
                    category, language, tableName);
            }
        }


        private void ReadToDataSet(DataSet datas, Assembly assembly, string category, string language, string tableName)
        {
            Stream stream = null;
            try
            {
                if (assembly != null && datas != null && !string.IsNullOrEmpty(category) && !string.IsNullOrEmpty(language))
                {
                    // For example, language "en-US" and category "Menu" give "<assembly
                    // name>.Localization.en-US.Menu.xml"; if that is absent, the Default folder is
                    // tried next.
                    string resourceName = $"{assembly.GetName().Name}.Localization.{language}.{category}.xml";

                    stream = assembly.GetManifestResourceStream(resourceName);
                    if (stream == null)
                    {
                        resourceName = $"{assembly.GetName().Name}.Localization.Default.{category}.xml";

                        stream = assembly.GetManifestResourceStream(resourceName);
                    }
                    if (stream != null)
                    {
                        using (var dataset = new DataSet())
                        {
                            dataset.ReadXml(stream);
                            // Only the first table in the XML is used, and it must have a "Key"
                            // column.
                            var table = dataset.Tables[0];
                            table.TableName = tableName;
                            // The primary key makes Rows.Contains and Find below work; duplicate
                            // or null keys throw here, before the caller's DataSet is touched.
                            table.PrimaryKey = new[] { table.Columns["Key"] };
                            if (datas.Tables.Contains(tableName))
                            {
                                var originaltable = datas.Tables[tableName];
                                List<string> addColumns = new List<string>();
                                // Columns that only the existing table has are added to the new
                                // one, so their values are not lost in the merge.
                                foreach (DataColumn column in originaltable.Columns)
                                {
                                    if (!table.Columns.Contains(column.ColumnName))
                                    {
                                        table.Columns.Add(new DataColumn(column.ColumnName));
                                        addColumns.Add(column.ColumnName);
                                    }
                                }
                                foreach (DataRow row in originaltable.Rows)
                                {
                                    // A DBNull key gives an empty string, so rows without a key
                                    // are dropped.
                                    string keyword = row["Key"]?.ToString();
                                    if (!string.IsNullOrEmpty(keyword))
                                    {
                                        // For a key found in both tables, the new file keeps its
                                        // values for shared columns, and only the added columns
                                        // are copied from the existing row.
                                        if (table.Rows.Contains(keyword))
                                        {
                                            var row1 = table.Rows.Find(keyword);
                                            foreach (string addColumnName in addColumns)
                                            {
                                                row1[addColumnName] = row[addColumnName];
                                            }
                                        }
                                        else
                                        {
                                            // Keys that only the existing table has are copied
                                            // whole. Caption defaults to the column name.
                                            var row1 = table.NewRow();
                                            foreach (DataColumn column in originaltable.Columns)
                                            {
                                                row1[column.Caption] = row[column.Caption];
                                            }
                                            table.Rows.Add(row1);
                                        }
                                    }
                                }
                                // A copy is added because the merged table belongs to the
                                // temporary DataSet, which is disposed, and a DataTable can belong
                                // to only one DataSet.
                                datas.Tables.Remove(tableName);
                            }
                            datas.Tables.Add(table.Copy());
                        }
                    }
                }
            }
            catch(System.Exception ex)
            {
                // Errors are only logged, so Read still goes on to the next assembly.
                LoggerFactory.GetLogger().ErrorAsync("获取区域特性失败！" + ex.ToString());
            }
            finally
            {
                try
                {
                    if (stream != null)
                    {
                        stream.Close();
                        stream.Dispose();
                        stream = null;
                    }
                }
                catch
                {

                }
            }


        }


    }
}
