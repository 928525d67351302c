/*
 * Loads localisation tables from XML resources embedded in the main resource assembly and, in OEM
 * mode, in the OEM assembly, merging both into one DataTable inside the caller's DataSet. Read
 * runs the base load first and the OEM load second, so OEM entries win where both define a key.
 * Filter returns the rows unchanged.
 */
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Data.Common;
using System.IO;
using System.Reflection;
using PeltaLin.WinClient.Common;
using PeltaLin.Infrastructure.Localization;

namespace PeltaLin
{
    /// <summary>
    /// 简单评方式的语言获取类
    /// </summary>
    public class PeltaLinLocalize : ILocalizeReader, ILocalizeFilter
    {
        public IEnumerable<DataRow> Filter(string key, IEnumerable<DataRow> languageRows)
        {
            return languageRows;
        }

        public void Read(DataSet languageKnowledge, string category, string language, string tableName)
        {
            ReadToDataSet(languageKnowledge, ClientEnvironment.Current.GetPeltaLinResourcesAssembly(), category, language, tableName);

            // Order matters: the second ReadToDataSet merges into the table left by the first, so
            // swapping the two calls would let base texts override OEM texts.
            if (ClientEnvironment.Current.UseOemMode)
            {
                ReadToDataSet(languageKnowledge, ClientEnvironment.Current.GetOemResourcesAssembly(), category, language, tableName);
            }
        }

        private void ReadToDataSet(DataSet datas, Assembly assembly, string category, string language, string tableName)
        {
            Stream stream = null;
            try
            {
                // A null assembly or DataSet, or an empty language, skips loading without any log
                // and leaves the DataSet as it was.
                if (assembly != null && datas != null && !string.IsNullOrEmpty(language))
                {
                    if (string.IsNullOrEmpty(category))
                    {
                        category = "Full";
                    }

                    // For example, an assembly named Res with language zh-CN and an empty category
                    // gives Res.Localization.zh-CN.Full.xml; if that is absent,
                    // Res.Localization.Default.Full.xml is tried.
                    string resourceName = $"{assembly.GetName().Name}.Localization.{language}.{category}.xml";
                    stream = assembly.GetManifestResourceStream(resourceName);

                    if (stream == null)
                    {
                        resourceName = $"{assembly.GetName().Name}.Localization.Default.{category}.xml";
                        stream = assembly.GetManifestResourceStream(resourceName);
                    }

                    if (stream != null)
                    {
                        using (DataSet tmp = new DataSet())
                        {
                            tmp.ReadXml(stream);
                            DataTable languageKnowledgeTable = tmp.Tables[0];
                            languageKnowledgeTable.TableName = tableName;
                            // Keys must be unique in the XML; duplicates make this assignment
                            // throw, which is logged and leaves the DataSet unchanged.
                            languageKnowledgeTable.PrimaryKey = new DataColumn[] { languageKnowledgeTable.Columns["Key"] };
                            if (datas.Tables.Contains(tableName))
                            {
                                var tmpDt = datas.Tables[tableName];
                                var colNames = new List<string>();
                                foreach (DataColumn dc in tmpDt.Columns)
                                {
                                    // Columns present only in the earlier table are added to the
                                    // new one and remembered, so merged rows can carry them over.
                                    if (!languageKnowledgeTable.Columns.Contains(dc.ColumnName))
                                    {
                                        languageKnowledgeTable.Columns.Add(new DataColumn(dc.ColumnName));
                                        colNames.Add(dc.ColumnName);
                                    }
                                }

                                foreach (DataRow dr in tmpDt.Rows)
                                {
                                    string key = dr["Key"]?.ToString();
                                    if (!string.IsNullOrEmpty(key))
                                    {
                                        // For a key found in both tables, only the remembered
                                        // extra columns are copied, so the newly loaded resource's
                                        // values win for shared columns; earlier rows with an
                                        // empty key are dropped.
                                        if (languageKnowledgeTable.Rows.Contains(key))
                                        {
                                            DataRow r = languageKnowledgeTable.Rows.Find(key);
                                            foreach (var cn in colNames)
                                            {
                                                r[cn] = dr[cn];
                                            }
                                        }
                                        else
                                        {
                                            DataRow nr = languageKnowledgeTable.NewRow();

                                            foreach (DataColumn col in tmpDt.Columns)
                                            {
                                                // Caption equals the column name unless it was set
                                                // otherwise, so this copies every column of the
                                                // earlier row.
                                                nr[col.Caption] = dr[col.Caption];
                                            }

                                            languageKnowledgeTable.Rows.Add(nr);
                                        }
                                    }
                                }

                                datas.Tables.Remove(tableName);
                            }

                            // A copy is needed because a DataTable can belong to only one DataSet,
                            // and this one still belongs to tmp, which is disposed next.
                            datas.Tables.Add((languageKnowledgeTable.Copy()));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogError("获取区域特性失败！" + ex.ToString());
            }
            finally
            {
                // Errors while closing are swallowed so that cleanup does not replace the outcome
                // of the load.
                try
                {
                    if (stream != null)
                    {
                        stream.Close();
                        stream.Dispose();
                        stream = null;
                    }
                }
                catch { }
            }
        }
    }
}
