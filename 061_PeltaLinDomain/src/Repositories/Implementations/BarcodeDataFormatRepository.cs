/*
 * Reads the enabled barcode scale rules from the BarcodeDataFormat table and turns each row into a
 * BarcodeDataFormat. The connection is closed once the table is filled, and the mapping happens
 * after that. If the query or the mapping throws, the error is logged and null is returned rather
 * than an empty list.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class BarcodeDataFormatRepository : IBarcodeDataFormatRepository
    {
        public List<BarcodeDataFormat> GetBarcodeDataFormats()
        {
            // Stays null when anything in the try block fails, so callers must check for null as
            // well as for an empty list.
            List<BarcodeDataFormat> barcodeDataFormatGeneral = null;
            string sql = @"SELECT * FROM BarcodeDataFormat where enable=1";
            try
            {
                System.Data.DataTable dataTable;
                using (var dbcon = DBConnectionFactory.Create())
                {
                    dataTable = dbcon.GetDataTable(sql);
                }

                barcodeDataFormatGeneral = dataTable.ToObjects(o => new BarcodeDataFormat
                {
                    id = o.GetValue<long>("id"),
                    userId = o.GetValue<long>("userId"),
                    createDateTime = o.GetValue<DateTime>("createDateTime"),
                    updateDateTime = o.GetValue<DateTime>("updateDateTime"),
                    codeType = o.GetValue<int>("codeType"),
                    weightAccuracy = o.GetValue<int?>("weightAccuracy"),
                    amountAccuracy = o.GetValue<int?>("amountAccuracy"),
                    enable = o.GetValue<int>("enable"),
                    codeFormat = o.GetValue<string>("codeFormat"),
                });
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取云端条码秤规则表出错:" + ex.Message);
            }

            return barcodeDataFormatGeneral;
        }
    }
}
