/*
 * Reads the enabled pet hospital groups from SQLite and maps each row, column by column, into a
 * PetHospitalGroup.
 */
using Newtonsoft.Json;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class PetHospitalRepository : IPetHospitalRepository
    {
        /// <summary>
        /// The mapped list is returned from inside the using block. The empty list created here is
        /// returned only when an exception is caught and logged. The query excludes rows whose
        /// enable value is anything other than 1.
        /// </summary>
        public List<PetHospitalGroup> GetPetHospitalGroup()
        {
            List<PetHospitalGroup> list = new List<PetHospitalGroup>();
            string sql = "SELECT * FROM pethospitalgroup WHERE enable = 1";
            try
            {
                using (DBThreadConnection connection = DBConnectionFactory.Create(Databases.SQLite))
                {
                    DataTable dataTable = connection.GetDataTable(sql);
                    // Columns are read by name. The two timestamps use GetNullableValue, so a NULL
                    // in the database becomes a null DateTime. Because of the ?. operator, a null
                    // result from ToObjects makes the method return null instead of the empty
                    // list.
                    return dataTable.ToObjects<PetHospitalGroup>(row => new PetHospitalGroup {
                    uid = row.GetValue<long>("uid"),
                    userId = row.GetValue<long>("userId"),
                    groupName = row.GetValue<string>("groupName"),
                    productUid = row.GetValue<long>("productUid"),
                    productName = row.GetValue<string>("productName"),
                    numUnit = row.GetValue<string>("numUnit"),
                    sellPrice = row.GetValue<decimal>("sellPrice"),
                    enable = row.GetValue<int>("enable"),
                    createdDateTime = row.GetNullableValue<DateTime>("createdDateTime"),
                    updatedDateTime = row.GetNullableValue<DateTime>("updatedDateTime")
                    })?.ToList();
                }
            }
            catch (Exception ex)
            {

                LoggerFactory.GetLogger().ErrorAsync("获取获取宠物医院组合处方组时出错：" + ex.ToString());

            }
            return list;
        }
    }
}
