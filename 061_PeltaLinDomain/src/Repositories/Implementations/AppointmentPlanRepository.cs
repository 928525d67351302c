/*
 * Reads appointment plans, their periods and their product uids from SQLite, each method with its
 * own short-lived connection. On any error only the exception message is logged and the initial
 * empty list is returned. Callers therefore cannot tell a failed read from a plan with no data.
 */
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class AppointmentPlanRepository : IAppointmentPlanRepository
    {
        /// <summary>
        /// Only enabled plans are read, and only uid and planName are selected, so
        /// AppointmentPlanModel.Create receives just those two columns.
        /// </summary>
        public IEnumerable<AppointmentPlanModel> GetAllAppointmentPlan()
        {
            IEnumerable<AppointmentPlanModel> planList = new List<AppointmentPlanModel>();
            string querySql = @"select a.uid,a.planName from appointmentplan a where a.enable=1";

            System.Data.DataTable dt;

            try
            {
                using (var conn = DBConnectionFactory.Create())
                {
                    dt = conn.GetDataTable(querySql);
                }
                planList = dt.ToObjects(row => AppointmentPlanModel.Create(row));
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取预约计划时出错" + ex.Message);
            }
            return planList;
        }

        /// <summary>
        /// Period rows are mapped through the same AppointmentPlanModel.Create factory as plans, so
        /// each period comes back typed as a plan model.
        /// </summary>
        public IEnumerable<AppointmentPlanModel> GetAppointmentPlanPeriod(long planUid)
        {
            IEnumerable<AppointmentPlanModel> periodList = new List<AppointmentPlanModel>();
            string querySql = @"select * from appointmentplanperiod a where a.planUid=@planUid";

            System.Data.DataTable dt;

            try
            {
                using (var conn = DBConnectionFactory.Create())
                {
                    dt = conn.GetDataTable(querySql, new SQLiteParameter("@planUid", planUid));
                }
                periodList = dt.ToObjects(row => AppointmentPlanModel.Create(row));
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取预约计划时出错" + ex.Message);
            }
            return periodList;
        }

        /// <summary>
        /// Projects the productUid column of each linked row; a planUid with no rows gives an empty
        /// sequence.
        /// </summary>
        public IEnumerable<long> GetAppointmentPlanProduct(long planUid)
        {
            IEnumerable<long> planProductUidList = new List<long>();
            string querySql = @"select * from appointmentplanproduct a where a.planUid=@planUid";

            System.Data.DataTable dt;

            try
            {
                using (var conn = DBConnectionFactory.Create())
                {
                    dt = conn.GetDataTable(querySql, new SQLiteParameter("@planUid", planUid));
                }
                planProductUidList = dt.ToObjects(row => row.GetValue<long>("productUid"));
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取预约计划时出错" + ex.Message);
            }
            return planProductUidList;
        }
    }
}
