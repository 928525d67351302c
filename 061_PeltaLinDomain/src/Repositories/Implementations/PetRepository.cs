/*
 * Loads the whole petType table into PetType objects with a forward-only reader. It converts id
 * and parentId with Convert.ToInt32 and typeName with Convert.ToString.
 */
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using PeltaLin.Infrastructure.Data.SqlBuilder;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.Sqlite;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class PetRepository : IPetRepository
    {
        /// <summary>
        /// 获取所有宠物类型
        /// </summary>
        /// <returns></returns>
        public List<PetType> GetAllPetTypes()
        {
            var list = new List<PetType>();
            var sSql = "SELECT * FROM petType";
            try
            {
                // Only SQLiteException is caught and logged. Rows read before such an error stay
                // in the returned list. Other exceptions propagate, such as Convert.ToInt32
                // failing on a DBNull id.
                using (var reader = DataProviders.DBHelper.GetReader(sSql))
                {
                    while (reader.Read())
                    {
                        var petType = new PetType();
                        petType.id = Convert.ToInt32(reader["id"]);
                        petType.parentId = Convert.ToInt32(reader["parentId"]);
                        petType.typeName = Convert.ToString(reader["typeName"]);
                        list.Add(petType);
                    }
                }

            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据会员获取其宠物信息时出错：" + ex.ToString());
            }

            return list;
        }



    }
}
