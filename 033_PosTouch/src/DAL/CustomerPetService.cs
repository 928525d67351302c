/*
 * Reads and writes customer pet records in the local customerPet table, and reads the petType
 * lookup list. SelectByCustomerUid and GetAllPetTypes catch only SQLiteException, log it, and
 * return whatever rows were read. Insert, Update and Delete have no handler and return true only
 * when exactly one row was affected. dbReader turns a reader row into a CustomerPet. It requires
 * the ids and the name, and it guards every other column against DBNull.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.Data.SQLite;

namespace PosTouch.DAL
{
    class CustomerPetService
    {
        /// <summary>
        /// 根据会员获取其宠物信息
        /// </summary>
        /// <param name="customerUid"></param>
        /// <returns></returns>
        public List<CustomerPet> SelectByCustomerUid(long customerUid)
        {
            List<CustomerPet> customerPets = new List<CustomerPet>();

            string sql = "SELECT * FROM customerPet WHERE customerUid = @customerUid";
            try
            {
                // The customer uid is bound as a parameter, and the reader is disposed when the
                // loop ends or throws.
                using (DBThreadDataReader reader = DBHelper.GetReader(sql, new SQLiteParameter("@customerUid", customerUid)))
                {
                    while (reader.Read())
                    {
                        // Each row becomes one CustomerPet. Errors other than SQLiteException,
                        // such as a cast failure in dbReader on a NULL id, are not caught here and
                        // reach the caller.
                        customerPets.Add(dbReader(reader));
                    }
                }
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据会员获取其宠物信息时出错：" + ex.ToString());
            }

            return customerPets;
        }

        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="customerPet"></param>
        /// <returns></returns>
        public bool Insert(CustomerPet customerPet)
        {
            // Every column the class writes is set here except enable, which is left to whatever
            // the table gives it.
            string sql = @"INSERT INTO customerPet(uid,cashierUid,customerUid,petName,petType,petSex,beSterilized,petBirthDay,remark,createDateTime,updateDateTime) VALUES(@uid,@cashierUid,@customerUid,@petName,@petType,@petSex,@beSterilized,@petBirthDay,@remark,@createDateTime,@updateDateTime)";

            SQLiteParameter[] parameters = new SQLiteParameter[] {
                new SQLiteParameter("@uid", customerPet.uid),
                new SQLiteParameter("@cashierUid", customerPet.cashierUid),
                new SQLiteParameter("@customerUid", customerPet.customerUid),
                new SQLiteParameter("@petName", customerPet.petName),
                new SQLiteParameter("@petType", customerPet.petType),
                new SQLiteParameter("@petSex", customerPet.petSex),
                new SQLiteParameter("@beSterilized", customerPet.beSterilized),
                new SQLiteParameter("@petBirthDay", customerPet.petBirthDay),
                new SQLiteParameter("@remark", customerPet.remark),
                new SQLiteParameter("@createDateTime", customerPet.createDateTime),
                new SQLiteParameter("@updateDateTime", customerPet.updateDateTime)
            };

            // Exactly one affected row counts as success. Any other count gives false, and
            // exceptions propagate.
            return (DBHelper.ExecuteCommand(sql, parameters) == 1);

        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="customerPet"></param>
        /// <returns></returns>
        public bool Update(CustomerPet customerPet)
        {
            // Only the descriptive fields and updateDateTime change. cashierUid, customerUid and
            // createDateTime keep their inserted values.
            string sql = "UPDATE customerPet SET petName=@petName,petType=@petType,petSex=@petSex,beSterilized=@beSterilized,petBirthDay=@petBirthDay,remark=@remark,updateDateTime=@updateDateTime WHERE uid = @uid";

            SQLiteParameter[] parameters = new SQLiteParameter[] {
                new SQLiteParameter("@petName", customerPet.petName),
                new SQLiteParameter("@petType", customerPet.petType),
                new SQLiteParameter("@petSex", customerPet.petSex),
                new SQLiteParameter("@beSterilized", customerPet.beSterilized),
                new SQLiteParameter("@petBirthDay", customerPet.petBirthDay),
                new SQLiteParameter("@remark", customerPet.remark),
                new SQLiteParameter("@updateDateTime", customerPet.updateDateTime),
                new SQLiteParameter("@uid", customerPet.uid)
            };

            // False when no pet has this uid. The caller must supply the new updateDateTime
            // itself.
            return (DBHelper.ExecuteCommand(sql, parameters) == 1);
        }

        /// <summary>
        /// 根据uid做删除，目前未做逻辑删除
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        public bool Delete(long uid)
        {
            // A physical delete: the row is removed and cannot be read back.
            string sql = "DELETE FROM customerPet WHERE uid = @uid";

            SQLiteParameter[] parameters = new SQLiteParameter[] {
                new SQLiteParameter("@uid", uid)
            };

            return (DBHelper.ExecuteCommand(sql, parameters) == 1);
        }

        private CustomerPet dbReader(DBThreadDataReader reader)
        {
            CustomerPet customerPet = new CustomerPet();

            // These four columns have no DBNull check. A NULL id makes Convert.ToInt64 throw,
            // while a NULL petName becomes an empty string.
            customerPet.uid = Convert.ToInt64(reader["uid"]);
            customerPet.cashierUid = Convert.ToInt64(reader["cashierUid"]);
            customerPet.customerUid = Convert.ToInt64(reader["customerUid"]);
            customerPet.petName = Convert.ToString(reader["petName"]);
            if (DBNull.Value != reader["petType"])
            {
                customerPet.petType = Convert.ToInt32(reader["petType"]);
            }
            if (DBNull.Value != reader["petSex"])
            {
                customerPet.petSex = Convert.ToInt32(reader["petSex"]);
            }
            if (DBNull.Value != reader["beSterilized"])
            {
                customerPet.beSterilized = Convert.ToInt32(reader["beSterilized"]);
            }
            if (DBNull.Value != reader["petBirthDay"])
            {
                customerPet.petBirthDay = Convert.ToDateTime(reader["petBirthDay"]);
            }
            if (DBNull.Value != reader["remark"])
            {
                customerPet.remark = Convert.ToString(reader["remark"]);
            }
            // enable is read here although Insert and Update never write it.
            if (DBNull.Value != reader["enable"])
            {
                customerPet.enable = Convert.ToInt32(reader["enable"]);
            }
            if (DBNull.Value != reader["createDateTime"])
            {
                customerPet.createDateTime = Convert.ToDateTime(reader["createDateTime"]);
            }
            if (DBNull.Value != reader["updateDateTime"])
            {
                customerPet.updateDateTime = Convert.ToDateTime(reader["updateDateTime"]);
            }

            return customerPet;

        }

        /// <summary>
        /// 获取全部宠物类型
        /// </summary>
        /// <returns></returns>
        public List<PetType> GetAllPetTypes()
        {
            List<PetType> petTypes = new List<PetType>();

            // No ORDER BY is given, so the list order is whatever SQLite returns.
            string sql ="SELECT * FROM petType";
            try
            {
                using (DBThreadDataReader reader = DBHelper.GetReader(sql))
                {
                    while (reader.Read())
                    {
                        PetType petType = new PetType();
                        // id, parentId and typeName are read without DBNull checks. A NULL id or
                        // parentId throws, and only a SQLiteException would be caught below.
                        petType.id = Convert.ToInt32(reader["id"]);
                        petType.parentId = Convert.ToInt32(reader["parentId"]);
                        petType.typeName = Convert.ToString(reader["typeName"]);
                        petTypes.Add(petType);
                    }
                }
            }
            catch (SQLiteException ex)
            {
                // Only SQLite errors are caught. The pet types read before the error are still
                // returned.
                LoggerFactory.GetLogger().ErrorAsync("根据会员获取其宠物信息时出错：" + ex.ToString());
            }
            return petTypes;
        }
    }
}
