/*
 * Stores appointment orders in the local SQLite database and reads them back. Each order's product
 * lines live in appointmentProduct and its payment lines in appointmentPayment, both linked by
 * appointmentUid to appointment.uid. An order is first written as a draft by SaveAppointment,
 * later marked complete by UpdateAppointmentComplete, which also records its payments, and then
 * marked sent by UpdateAppointmentSent; GetFullAppointmentForDB selects orders by those two flags
 * and attaches their products and payments. Reads use a per-thread connection and, on any
 * exception, log and return null, while writes group their commands in one unit of work and return
 * the SaveChanges result, or false when an exception is caught.
 */
namespace PeltaLin.Domain.Repositories.Implementations
{
    using Newtonsoft.Json;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Infrastructure.Extensions;
    using PeltaLin.Infrastructure.Data;
    using PeltaLin.Infrastructure.Data.Log;
    using PeltaLin.Infrastructure.Data.Sqlite;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Data.SQLite;
    using System.Linq;
    using System.IO;

    /// <summary>
    /// Every method opens its own connection or unit of work, so calls share no in-memory state and
    /// the database rows are the only link between them.
    /// </summary>
    public class AppointmentRepository : IAppointmentRepository, ICacheable
    {
        private static object syncState = new object();

        /// <summary>
        /// 获取临时预约订单
        /// </summary>
        public IEnumerable<AppointmentModel> GetTempAppointmentForDB()
        {
            // Only rows with isTemp = 1 are read, which matches SaveAppointment writing isTemp as
            // an explicit 1 or 0. No product or payment rows are attached here;
            // GetAppointmentProduct loads the products of one order separately.
            string commandText = "SELECT * FROM appointment where isTemp = 1 ";
            try
            {
                DataTable dt ;
                using (var conn = DBThreadConnection.GetThreadConnection(Databases.PeltaLin, 1000))
                {
                    dt = conn.GetDataTable(commandText, null);
                }
                // Mapping runs after the using block has disposed the connection, so it works only
                // on the rows already loaded into dt.
                var appointmentModels =  dt.ToObjects<AppointmentModel>()?.ToList();

                return appointmentModels;
            }
            catch (Exception ex)
            {
                // Any failure, including one during mapping, is logged and turned into null, so
                // callers must treat null as an error and not as an empty result.
                LoggerFactory.GetLogger().ErrorAsync($"获取本地临时预约订单出错：{ex.ToString()}");
                return null;
            }
        }

        /// <summary>
        /// 来源DB
        /// </summary>
        /// <param name="isComplete">已完成的订单还是未完成订单（已完成：已经扣除库存的，未完成：没有库存的）</param>
        /// <param name="isSent">是否已发送到服务端</param>
        public IEnumerable<AppointmentModel> GetFullAppointmentForDB(bool isComplete, bool isSent)
        {
            // Both flags are bound as parameters, so one query serves every combination, such as
            // (false, false) for drafts not yet completed or (true, false) for completed orders
            // still waiting to be sent.
            var commandText = "SELECT * FROM appointment where isComplete=@isComplete and isSent=@isSent";
            try
            {
                var appointmentModels = new List<AppointmentModel>();

                DataTable dt ;
                using (var conn = DBThreadConnection.GetThreadConnection(Databases.PeltaLin, 1000))
                {
                    dt = conn.GetDataTable(commandText, new SQLiteParameter("@isComplete", isComplete), new SQLiteParameter("@isSent", isSent));
                    // The empty list created above is replaced by the mapping result, so the
                    // method returns whatever ToObjects produced for the parent rows.
                    appointmentModels =  dt.ToObjects<AppointmentModel>()?.ToList();

                    // The two child queries run only when at least one order matched; otherwise
                    // the parent list is returned without products or payments.
                    if (appointmentModels?.Count > 0)
                    {
                        // Each child query repeats the parent filter inside an EXISTS subquery, so
                        // one query fetches the child rows of all matched orders instead of one
                        // query per order. All three queries run on the same connection before it
                        // is disposed.
                        commandText = @"SELECT a.* FROM appointmentProduct a
                            WHERE EXISTS(
                            SELECT uid FROM appointment b  WHERE b.isComplete=@isComplete and b.isSent=@isSent and b.uid = a.appointmentuid) ";
                        dt = conn.GetDataTable(commandText, new SQLiteParameter("@isComplete", isComplete), new SQLiteParameter("@isSent", isSent));
                        // Products are built row by row through AppointmentProduct.Create, while
                        // payments below use the default mapping.
                        List<AppointmentProduct> appointmentProducts =  dt.ToObjects<AppointmentProduct>(row => AppointmentProduct.Create(row));

                        commandText = @"SELECT a.* FROM appointmentPayment a
                            WHERE EXISTS(
                            SELECT uid FROM appointment b  WHERE b.isComplete=@isComplete and b.isSent=@isSent and b.uid = a.appointmentuid) ";
                        dt = conn.GetDataTable(commandText, new SQLiteParameter("@isComplete", isComplete), new SQLiteParameter("@isSent", isSent));
                        var appointmentPayments =  dt.ToObjects<AppointmentPayment>()?.ToList();

                        // Child rows are grouped in memory by appointmentUid. For example, orders
                        // 10 and 11 with product rows for 10, 10 and 11 end up with two and one
                        // products, and an order with no matching rows gets an empty list because
                        // Where then yields an empty sequence.
                        foreach (var model in appointmentModels)
                        {
                            model.products = appointmentProducts.Where(t => t.appointmentUid == model.uid)?.ToList() ?? new List<AppointmentProduct>();

                            model.payments = appointmentPayments.Where(t => t.appointmentUid == model.uid)?.ToList() ?? new List<AppointmentPayment>();
                        }
                    }
                }
                return appointmentModels;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync($"获取GetFullAppointmentForDB出错：{ex.ToString()}");
                // As in the other readers, null means a logged exception, distinct from an empty
                // list for no matching orders.
                return null;
            }
        }

        /// <summary>
        /// 获取临时预约订单的产品
        /// </summary>
        public IEnumerable<AppointmentProduct> GetAppointmentProduct(long appointmentUid)
        {
            // The only filter is appointmentUid, so the products of an order are returned whatever
            // its isTemp, isComplete or isSent state.
            string commandText = "SELECT * FROM appointmentProduct where appointmentUid = @appointmentUid ";
            try
            {
                DataTable dt ;
                List<DbParameter> parameters = new List<DbParameter>
                {
                    new SQLiteParameter("@appointmentUid", appointmentUid)
                };
                using (var conn = DBThreadConnection.GetThreadConnection(Databases.PeltaLin, 1000))
                {
                    dt = conn.GetDataTable(commandText, parameters.ToArray());
                }
                // Products are mapped through AppointmentProduct.Create, the same way
                // GetFullAppointmentForDB builds them.
                return dt.ToObjects<AppointmentProduct>(row => AppointmentProduct.Create(row));
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync($"获取本地临时预约订单商品出错：{ex.ToString()}");
                return null;
            }
        }

        /// <summary>
        /// 刷新缓存
        /// </summary>
        public void RefreshCache(string syncEntityName)
        {

        }


        /// <summary>
        /// 保存草稿预约订单
        /// </summary>
        public bool SaveAppointment(AppointmentModel model, out string msg)
        {
            bool isSaveSuccess = false;
            // REPLACE INTO makes the save an upsert. In SQLite, a row that conflicts on a unique
            // key is removed and the new row inserted, so saving the same uid again overwrites
            // every column listed here with the model's current values.
            string commandText = @"
                REPLACE INTO appointment (
                    uId, 
                    beReservedorUid, 
                    beginDateTime, 
                    endDateTime, 
                    customerName, 
                    customerTel, 
                    customerUid, 
                    remarks, 
                    createdDatetime, 
                    ticketUid, 
                    prepayAount, 
                    payMethodCode, 
                    appointAmount, 
                    appointDiscount, 
                    status, 
                    cashierUid, 
                    appointmentType, 
                    areaNumber, 
                    markNumber, 
                    serviceObjectName, 
                    serviceObjectSex, 
                    serviceObjectTypeName, 
                    serviceObjectEntityKey, 
                    isTemp, 
                    appointmentNo, 
                    pickupType, 
                    pickupStoreId, 
                    endTime, 
                    customerAddress, 
                    produceStoreId, 
                    isComplete, 
                    isSent, 
                    prepaidCardCostList, 
                    shoppingCardCostList, 
                    promotionCouponCodeUseByAppointmentLogs, 
                    localOrderNo,
                    sysAppointmentNo,
                    restAmount
                ) VALUES (
                    @uId, 
                    @beReservedorUid, 
                    @beginDateTime, 
                    @endDateTime, 
                    @customerName, 
                    @customerTel, 
                    @customerUid, 
                    @remarks, 
                    @createdDatetime, 
                    @ticketUid, 
                    @prepayAount, 
                    @payMethodCode, 
                    @appointAmount, 
                    @appointDiscount, 
                    @status, 
                    @cashierUid, 
                    @appointmentType, 
                    @areaNumber, 
                    @markNumber, 
                    @serviceObjectName, 
                    @serviceObjectSex, 
                    @serviceObjectTypeName, 
                    @serviceObjectEntityKey, 
                    @isTemp, 
                    @appointmentNo, 
                    @pickupType, 
                    @pickupStoreId, 
                    @endTime, 
                    @customerAddress, 
                    @produceStoreId, 
                    @isComplete, 
                    @isSent, 
                    @prepaidCardCostList, 
                    @shoppingCardCostList, 
                    @promotionCouponCodeUseByAppointmentLogs, 
                    @localOrderNo,
                    @sysAppointmentNo,
                    @restAmount
                );";

            // Product rows use a plain INSERT. Repeat saves do not pile up duplicates because the
            // order's existing product rows are deleted first further down.
            string commandText_product = "INSERT INTO appointmentProduct (uId,productUid,quantity,sellPrice,appointAmount,crossStoreKdsSettingUid,crossStoreKdsSettingUserId,productUnitUid,remarks,groupBatchUid,promotionComboGroupUid,productType,discountDetails,attributes,appointmentUid) VALUES (@uId,@productUid,@quantity,@sellPrice,@appointAmount,@crossStoreKdsSettingUid,@crossStoreKdsSettingUserId,@productUnitUid,@remarks,@groupBatchUid,@promotionComboGroupUid,@productType,@discountDetails,@attributes,@appointmentUid);";


            try
            {
                using (ISqliteUnitOfWork unitOfWork = DBConnectionFactory.CreateUintOfWork(Databases.PeltaLin))
                {
                    // isComplete and isSent are bound as bools, while isTemp is converted to 1 or
                    // 0 explicitly. The endTime column is filled from ticketDatetime, not
                    // endDateTime. The three cost and coupon lists are stored as JSON text, or as
                    // an empty string when null.
                    unitOfWork.ExecuteCommand(commandText,
                        new SQLiteParameter("@uId", model.uid),
                        new SQLiteParameter("@beReservedorUid", model.beReservedorUid),
                        new SQLiteParameter("@beginDateTime", model.beginDateTime),
                        new SQLiteParameter("@endDateTime", model.endDateTime),
                        new SQLiteParameter("@customerName", model.customerName),
                        new SQLiteParameter("@customerTel", model.customerTel),
                        new SQLiteParameter("@customerUid", model.customerUid),
                        new SQLiteParameter("@remarks", model.remarks),
                        new SQLiteParameter("@createdDatetime", model.createdDatetime),
                        new SQLiteParameter("@ticketUid", model.ticketUid),
                        new SQLiteParameter("@prepayAount", model.prepayAount),
                        new SQLiteParameter("@payMethodCode", model.payMethodCode),
                        new SQLiteParameter("@appointAmount", model.appointAmount),
                        new SQLiteParameter("@appointDiscount", model.appointDiscount),
                        new SQLiteParameter("@status", model.status),
                        new SQLiteParameter("@cashierUid", model.cashierUid),
                        new SQLiteParameter("@appointmentType", model.appointmentType),
                        new SQLiteParameter("@areaNumber", model.areaNumber),
                        new SQLiteParameter("@markNumber", model.markNumber),
                        new SQLiteParameter("@serviceObjectName", model.serviceObjectName),
                        new SQLiteParameter("@serviceObjectSex", model.serviceObjectSex),
                        new SQLiteParameter("@serviceObjectTypeName", model.serviceObjectTypeName),
                        new SQLiteParameter("@serviceObjectEntityKey", model.serviceObjectEntityKey),
                        new SQLiteParameter("@isTemp", model.isTemp ? 1 : 0),
                        new SQLiteParameter("@appointmentNo", model.appointmentNo),
                        new SQLiteParameter("@pickupType", model.pickupType),
                        new SQLiteParameter("@pickupStoreId", model.pickupStoreId),
                        new SQLiteParameter("@endTime", model.ticketDatetime),
                        new SQLiteParameter("@customerAddress", model.customerAddress),
                        new SQLiteParameter("@produceStoreId", model.produceStoreId),
                        new SQLiteParameter("@isComplete", model.isComplete),
                        new SQLiteParameter("@isSent", model.isSent),
                        new SQLiteParameter("@prepaidCardCostList", model.prepaidCardCostList == null ? "" : JsonConvert.SerializeObject(model.prepaidCardCostList)),
                        new SQLiteParameter("@shoppingCardCostList", model.shoppingCardCostList == null ? "" : JsonConvert.SerializeObject(model.shoppingCardCostList)),
                        new SQLiteParameter("@promotionCouponCodeUseByAppointmentLogs", model.promotionCouponCodeUseByAppointmentLogs == null ? "" : JsonConvert.SerializeObject(model.promotionCouponCodeUseByAppointmentLogs)),
                        new SQLiteParameter("@localOrderNo", model.localOrderNo),
                        new SQLiteParameter("@sysAppointmentNo", model.sysAppointmentNo),
                        new SQLiteParameter("@restAmount", model.restAmount)
                    );


                    // Product rows are rewritten only when the model carries at least one product.
                    // The old rows for this uid are deleted, and then each product is inserted
                    // with model.uid as its appointmentUid. With null or empty products, the
                    // stored product rows stay as they were.
                    if (model?.products?.Count > 0)
                    {
                        unitOfWork.ExecuteCommand("delete from appointmentProduct where appointmentUid=@appointmentUid", new SQLiteParameter("@appointmentUid", model.uid));

                        foreach (AppointmentProduct product in model.products)
                        {

                            // attributes is serialized without a null check, so a null value is
                            // written as the JSON literal null rather than the empty string used
                            // for the order-level lists.
                            unitOfWork.ExecuteCommand(commandText_product,
                               new SQLiteParameter("@uId", product.uid),
                               new SQLiteParameter("@productUid", product.productUid),
                               new SQLiteParameter("@quantity", product.quantity),
                               new SQLiteParameter("@sellPrice", product.sellPrice),
                               new SQLiteParameter("@appointAmount", product.appointAmount),
                               new SQLiteParameter("@crossStoreKdsSettingUid", product.crossStoreKdsSettingUid),
                               new SQLiteParameter("@crossStoreKdsSettingUserId", product.crossStoreKdsSettingUserId),
                               new SQLiteParameter("@productUnitUid", product.productUnitUid),
                               new SQLiteParameter("@remarks", product.remarks),
                               new SQLiteParameter("@groupBatchUid", product.groupBatchUid),
                               new SQLiteParameter("@promotionComboGroupUid", product.promotionComboGroupUid),
                               new SQLiteParameter("@productType", product.productType),
                               new SQLiteParameter("@discountDetails", product.discountDetails),
                               new SQLiteParameter("@attributes", JsonConvert.SerializeObject(product.attributes)),
                               new SQLiteParameter("@appointmentUid", model.uid)
                            );
                        }

                    }
                    // msg is cleared before SaveChanges runs, so a false result from SaveChanges
                    // comes back with an empty message.
                    msg = "";
                    isSaveSuccess = unitOfWork.SaveChanges();

                }
            }
            catch (SQLiteException ex)
            {
                // isSaveSuccess keeps its initial false, and msg always receives the exception
                // message; only the logging depends on the error code.
                msg = ex.Message;
                if (ex.ErrorCode != 19)   //编号重复的 不记录
                {
                    LoggerFactory.GetLogger().ErrorAsync($"保存草稿临时预约订单出错：{ex.ToString()}");
                }
            }
            catch (Exception ex)
            {
                // Exceptions other than SQLiteException reach the caller only through msg and the
                // false result; nothing is logged on this path.
                msg = ex.Message;
                isSaveSuccess = false;
            }

            return isSaveSuccess;
        }


        /// <summary>
        /// 删除草稿预约
        /// </summary>
        public bool DeleteAppointment(long appointmentUid)
        {
            // The order row and its product rows are deleted through one unit of work, and the
            // result is the SaveChanges value, or false when an exception is caught.
            bool isSaveSuccess = false;
            string commandText = @"delete from appointment where uid=@appointmentUid;";
            string commandText2 = @"delete from appointmentProduct where appointmentUid=@appointmentUid;";


            try
            {
                using (ISqliteUnitOfWork unitOfWork = DBConnectionFactory.CreateUintOfWork(Databases.PeltaLin))
                {
                    // Both deletes key on the same uid: the first on appointment.uid, the second
                    // on appointmentProduct.appointmentUid.
                    unitOfWork.ExecuteCommand(commandText,
                        new SQLiteParameter("@appointmentUid", appointmentUid)
                    );

                    unitOfWork.ExecuteCommand(commandText2,
                     new SQLiteParameter("@appointmentUid", appointmentUid)
                 );


                    isSaveSuccess = unitOfWork.SaveChanges();

                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync($"删除草稿预约订单出错：{ex.ToString()}");
                isSaveSuccess = false;
            }

            return isSaveSuccess;
        }



        /// <summary>
        /// 删除草稿预约订单商品
        /// </summary>
        public bool DeleteAppointmentProduct(long appointmentProductUid)
        {
            bool isSaveSuccess = false;
            // A single product line is removed by its own uid, not by appointmentUid, so the order
            // and its other product lines stay in place.
            string commandText = @"delete from appointmentProduct where uid=@appointmentProductUid;";
            try
            {
                using (ISqliteUnitOfWork unitOfWork = DBConnectionFactory.CreateUintOfWork(Databases.PeltaLin))
                {
                    unitOfWork.ExecuteCommand(commandText,
                        new SQLiteParameter("@appointmentProductUid", appointmentProductUid)
                    );
                    isSaveSuccess = unitOfWork.SaveChanges();

                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync($"删除草稿预约订单产品出错：{ex.ToString()}");
                isSaveSuccess = false;
            }

            return isSaveSuccess;
        }


        /// <summary>
        /// 更新预约订单，已经扣除库存
        /// </summary>
        public bool UpdateAppointmentComplete(AppointmentModel appointmentModel)
        {
            bool isSaveSuccess = false;
            // isComplete is set to 1 as a literal in the SQL, and localOrderNo and the three list
            // columns overwrite what SaveAppointment stored. Null lists become an empty string, as
            // in SaveAppointment, but non-null lists are serialized here with JsonHelper.ToJson
            // instead of JsonConvert.
            string commandText = @"update  appointment set isComplete=1,localOrderNo=@localOrderNo,prepaidCardCostList=@prepaidCardCostList,shoppingCardCostList=@shoppingCardCostList,promotionCouponCodeUseByAppointmentLogs=@promotionCouponCodeUseByAppointmentLogs  where uid=@uid;";

            string commandText_payment = @"INSERT INTO appointmentPayment (
                                  
                                   appointmentUid,
                                   payMethodCode,
                                   amount,
                                   appointmentType,
                                   localOrderNo,
                                   externalOrderNo,
                                   paymentId
                               )
                               VALUES(
                                
                                   @appointmentUid,
                                   @payMethodCode,
                                   @amount,
                                   @appointmentType,
                                   @localOrderNo,
                                   @externalOrderNo,
                                   @paymentId
                               ); ";

            try
            {
                using (ISqliteUnitOfWork unitOfWork = DBConnectionFactory.CreateUintOfWork(Databases.PeltaLin))
                {
                    unitOfWork.ExecuteCommand(commandText,
                       new SQLiteParameter("@uid", appointmentModel.uid),
                       new SQLiteParameter("@localOrderNo", appointmentModel.localOrderNo),
                       new SQLiteParameter("@prepaidCardCostList", appointmentModel.prepaidCardCostList == null ? "" : JsonHelper.ToJson(appointmentModel.prepaidCardCostList)),
                       new SQLiteParameter("@shoppingCardCostList", appointmentModel.shoppingCardCostList == null ? "" : JsonHelper.ToJson(appointmentModel.shoppingCardCostList)),
                       new SQLiteParameter("@promotionCouponCodeUseByAppointmentLogs", appointmentModel.promotionCouponCodeUseByAppointmentLogs == null ? "" : JsonHelper.ToJson(appointmentModel.promotionCouponCodeUseByAppointmentLogs))
                    );


                    // Each payment is appended with INSERT and linked to appointmentModel.uid;
                    // existing payment rows for the order are not removed first. Without payments,
                    // only the appointment row is updated.
                    if (appointmentModel.payments?.Count > 0)
                    {
                        foreach (AppointmentPayment payment in appointmentModel.payments)
                        {

                            unitOfWork.ExecuteCommand(commandText_payment,
                               new SQLiteParameter("@appointmentUid", appointmentModel.uid),
                               new SQLiteParameter("@payMethodCode", payment.payMethodCode),
                               new SQLiteParameter("@amount", payment.amount),
                               new SQLiteParameter("@appointmentType", payment.appointmentType),
                               new SQLiteParameter("@localOrderNo", payment.localOrderNo),
                               new SQLiteParameter("@externalOrderNo", payment.externalOrderNo),
                               new SQLiteParameter("@paymentId", payment.paymentId)
                            );
                        }
                    }


                    // The flag update and all payment inserts go through this single SaveChanges
                    // call, and its result is what the method returns.
                    isSaveSuccess = unitOfWork.SaveChanges();

                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync($"预约订单更新isComplete出错：{ex.ToString()}");
                isSaveSuccess = false;
            }

            return isSaveSuccess;
        }


        /// <summary>
        /// 更新预约订单，已经发送到服务端
        /// </summary>
        public bool UpdateAppointmentSent(long appointmentUid)
        {
            bool isSaveSuccess = false;
            // Only isSent is changed. Once isComplete is also 1, the order moves from
            // GetFullAppointmentForDB(true, false) to GetFullAppointmentForDB(true, true).
            string commandText = @"update  appointment set isSent=1  where uid=@uid;";

            try
            {
                using (ISqliteUnitOfWork unitOfWork = DBConnectionFactory.CreateUintOfWork(Databases.PeltaLin))
                {
                    unitOfWork.ExecuteCommand(commandText,
                        new SQLiteParameter("@uid", appointmentUid)
                    );
                    // The SQL itself raises no error for a uid with no row, so the return value
                    // here is whatever SaveChanges reports.
                    isSaveSuccess = unitOfWork.SaveChanges();

                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync($"isSent：{ex.ToString()}");
                isSaveSuccess = false;
            }

            return isSaveSuccess;
        }
    }
}
