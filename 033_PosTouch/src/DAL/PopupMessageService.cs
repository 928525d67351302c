/*
 * Keeps notification messages in the popupMessage table. It adds them, deletes them by id, by uid
 * or by age, and reads them back in full, one page at a time, or only those not yet expired. Every
 * read passes its rows through doReader, which maps columns by name and leaves NULL columns at the
 * PopupMessage defaults. Each public method catches any exception, logs it without awaiting, and
 * returns false or an empty list.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using System.Data.SQLite;
using PeltaLin.Infrastructure.Data.Log;

namespace PosTouch.DAL
{
   internal class PopupMessageService
   {

        /// <summary>
        /// 创建通知
        /// </summary>
        /// <param name="popupMessage">通知菜单数据实体</param>
        /// <returns>是否成功</returns>
        public static bool AddPopupMessage(PopupMessage popupMessage)
        {
            bool result = false;
            // createTime is stamped with the local DateTime.Now at insert, so the createTime on
            // the passed object is not used. id and uid come from the caller.
            string strSQL = "INSERT INTO popupMessage(id, uid, message, url, title, createTime, createdDatetime, endDatetime ,clientPrintNotify) VALUES(@id, @uid, @message, @url, @title, @createTime, @createdDatetime, @endDatetime, @clientPrintNotify)";
            try
            {
                SQLiteParameter[] sqlParameters ={
                                                    new SQLiteParameter("@id",popupMessage.id),
                                                    new SQLiteParameter("@uid",popupMessage.uid),
                                                    new SQLiteParameter("@message",popupMessage.message),
                                                    new SQLiteParameter("@url",popupMessage.url),
                                                    new SQLiteParameter("@title",popupMessage.title),
                                                    new SQLiteParameter("@createTime",DateTime.Now),
                                                    new SQLiteParameter("@createdDatetime",popupMessage.createdDatetime),
                                                    new SQLiteParameter("@endDatetime",popupMessage.endDatetime),
                                                    new SQLiteParameter("@clientPrintNotify",popupMessage.clientPrintNotify)
                                                 };
                result = DBHelper.ExecuteCommand(strSQL, sqlParameters) > 0;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("记录通知失败：" + ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 删除三个月前的通知
        /// </summary>
        /// <returns></returns>
        public static bool DeleteQuarterOfPopupMessage()
        {
            bool result = false;
            // The cutoff is 00:00 on the first day of the month three months before the current
            // one: a run in month 6 deletes rows created before the first of month 3. 'now' is UTC
            // here because no 'localtime' modifier is given, while createTime is written from
            // local time. Returns false when no row is old enough.
            string strSQL = "DELETE FROM popupMessage WHERE createTime < datetime('now', 'start of month', '-3 month')";

            try
            {
                result = DBHelper.ExecuteCommand(strSQL) > 0;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("删除一季度前的通知时出错：" + ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 据 Id 删除通知表
        /// </summary>
        /// <param name="id" > ID</param>
        /// <returns></returns>
        public static bool DeletePopupMessageById(long id)
        {
            bool result = false;
            // Returns false when no row has this id or when the delete fails.
            string strSQL = "DELETE FROM popupMessage WHERE id = @Id";
            try
            {
                SQLiteParameter[] sqlParameters = { new SQLiteParameter("@Id", id) };
                result = DBHelper.ExecuteCommand(strSQL, sqlParameters) > 0;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("删除指定通知时出错：" + ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 据 Uid 删除通知表
        /// </summary>
        /// <param name="uid" >Uid</param>
        /// <returns></returns>
        public static bool DeletePopupMessageByUid(long uid)
        {
            bool result = false;
            // Deletes every row carrying this uid, which may be more than one. False means none
            // matched or the delete failed.
            string strSQL = "DELETE FROM popupMessage WHERE uid = @uid";
            try
            {
                SQLiteParameter[] sqlParameters = { new SQLiteParameter("@uid", uid) };
                result = DBHelper.ExecuteCommand(strSQL, sqlParameters) > 0;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据uid删除指定通知时出错：" + ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 获取所有通知
        /// </summary>
        /// <returns></returns>
        public static List<PopupMessage> GetAllPopupMessage()
        {
            List<PopupMessage> popupMessageList = new List<PopupMessage>();
            // Newest createTime comes first.
            string strSQL = "SELECT * FROM popupMessage ORDER BY createTime DESC";
            try
            {
                using (DBThreadDataReader reader = DBHelper.GetReader(strSQL))
                {
                    while (reader.Read())
                    {
                        popupMessageList.Add(doReader(reader));
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("读取所有通知时出错：" + ex.ToString());
            }
            return popupMessageList;
        }

        /// <summary>
        /// 获取所有通知（分页）
        /// </summary>
        /// <param name="recordCount">总记录数</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="pageSize">页数</param>
        /// <returns></returns>
        public static List<PopupMessage> GetPopupMessageListPager(ref int recordCount, int pageIndex, int pageSize)
        {
            List<PopupMessage> popupMessageList = new List<PopupMessage>();
            string recordCountSQL = "SELECT COUNT(*) FROM popupMessage";
            // Rows sort by createdDatetime ascending first. createTime DESC only orders rows that
            // share the same createdDatetime.
            string strSQL = "SELECT * FROM popupMessage ORDER BY createdDatetime, createTime DESC";
            try
            {
                // recordCount is passed by ref to ExecutePager together with the count query,
                // pageIndex and pageSize. On a logged failure the returned list is empty.
                using (DBThreadDataReader reader = DBHelper.ExecutePager(ref recordCount, pageIndex, pageSize, strSQL, recordCountSQL))
                {
                    while (reader.Read())
                    {
                        popupMessageList.Add(doReader(reader));
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("读取所有通知时出错：" + ex.ToString());
            }
            return popupMessageList;
        }

        /// <summary>
        /// 获取未过期的通知
        /// </summary>
        /// <returns></returns>
        public static List<PopupMessage> GetRecentlyPopupMessage()
        {
            List<PopupMessage> popupMessageList = new List<PopupMessage>();
            // A NULL endDatetime means the message never expires. Otherwise the message is
            // returned while endDatetime is not earlier than the local current time, so one ending
            // exactly now is still included.
            string strSQL = "SELECT * FROM popupMessage WHERE (endDatetime is null OR endDatetime >= datetime('now', 'localtime')) ORDER BY createdDatetime, createTime DESC";
            try
            {
                using (DBThreadDataReader reader = DBHelper.GetReader(strSQL))
                {
                    while (reader.Read())
                    {
                        popupMessageList.Add(doReader(reader));
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("读取所有通知时出错：" + ex.ToString());
            }
            return popupMessageList;
        }

        /// <summary>
        /// Expects every popupMessage column, as SELECT * provides. Ids, dates and
        /// clientPrintNotify go through Convert, so a non-NULL value of the wrong form throws, and
        /// the calling method's catch logs it.
        /// </summary>
        private static PopupMessage doReader(DBThreadDataReader reader)
        {
            PopupMessage message = new PopupMessage();

            if (DBNull.Value != reader["id"])
            {
                message.id = Convert.ToInt64(reader["id"]);
            }
            if (DBNull.Value != reader["uid"])
            {
                message.uid = Convert.ToInt64(reader["uid"]);
            }
            if (DBNull.Value != reader["message"])
            {
                message.message = Convert.ToString(reader["message"]);
            }
            if (DBNull.Value != reader["title"])
            {
                message.title = Convert.ToString(reader["title"]);
            }
            if (DBNull.Value != reader["url"])
            {
                message.url = Convert.ToString(reader["url"]);
            }
            if (DBNull.Value != reader["createTime"])
            {
                message.createTime = Convert.ToDateTime(reader["createTime"]);
            }
            if (DBNull.Value != reader["createdDatetime"])
            {
                message.createdDatetime = Convert.ToDateTime(reader["createdDatetime"]);
            }
            if (DBNull.Value != reader["endDatetime"])
            {
                message.endDatetime = Convert.ToDateTime(reader["endDatetime"]);
            }
            if (DBNull.Value != reader["clientPrintNotify"])
            {
                message.clientPrintNotify = Convert.ToInt32(reader["clientPrintNotify"]);
            }
            return message;
        }
    }
}
