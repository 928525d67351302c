/*
 * Reads label printing templates from the local labelPrintingTemplate table and maps rows to
 * LabelPrintingTemplate objects through the DataTable extensions. Both methods log only the
 * exception's stack trace on failure and return an empty list or null instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Repositories.Implementations
{

    public class LabelPrintingTemplateRepository : ILabelPrintingTemplateRepository
    {
        public List<LabelPrintingTemplate> GetAllLabelPrintingTemplate()
        {
            var result = new List<LabelPrintingTemplate>();

            var sql = "SELECT * FROM labelPrintingTemplate";

            try
            {
                DataTable dt;
                using (var conn = DBConnectionFactory.Create(Databases.Local))
                {
                    dt = conn.GetDataTable(sql);
                }
                // If mapping throws, the initial empty list is what the caller gets.
                result = dt.ToObjects<LabelPrintingTemplate>().ToList();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("读取labelprintertemplate出错：" + ex.StackTrace);
            }

            return result;
        }

        public LabelPrintingTemplate GetLablePrintingTemplate(long uid)
        {
            LabelPrintingTemplate result = null;

            // uid is a long, so the inlined text is a plain number.
            var sql = "SELECT * FROM labelPrintingTemplate where uid=" + uid.ToString();

            try
            {
                DataTable dt;
                using (var conn = DBConnectionFactory.Create(Databases.Local))
                {
                    dt = conn.GetDataTable(sql);
                }
                // Gives null when no row has that uid.
                result = dt.FirstOrDefault<LabelPrintingTemplate>();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("读取labelprintertemplate出错：" + ex.StackTrace);
            }

            return result;
        }
    }
}
