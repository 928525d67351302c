/*
 * Records menu clicks as trace-log entries. TryLogMenuClick passes TraceLogger.Current to
 * LogMenuClick, which builds the entry with BuildMenuClickLog and writes it. Failures at either
 * level are reported through LoggerFactory and returned as false.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.TraceLog.Models;
using PeltaLin.Infrastructure.TraceLog.Services;


namespace PeltaLin.Domain.Objects
{
    public static class TraceLoggerForMenuExtensions
    {
        public static bool TryLogMenuClick(MenuIds menuId, string menuName, string source, string action)
        {
            try
            {
                return LogMenuClick(TraceLogger.Current, menuId, menuName, source, action);
            }
            catch (Exception ex)
            {
                TryLogFailure(ex);
                return false;
            }
        }

        public static TraceLogEntry BuildMenuClickLog(
            this TraceLogger log,
            MenuIds menuId,
            string menuName,
            string source,
            string action)
        {
            // The menu is recorded both as its numeric value and as its enum name, along with the
            // current industry versions. A null menu name becomes empty, while null source or
            // action values are stored as null.
            var menuCode = menuId.ToString();
            var fields = new Dictionary<string, object>();
            fields.Add("menuId", (int)menuId);
            fields.Add("menuCode", menuCode);
            fields.Add("menuName", menuName ?? string.Empty);
            fields.Add("source", source);
            fields.Add("action", action);
            fields.Add("industryVersion", PosClientContext.IndustryVersion.ToString());
            fields.Add("secondIndustryVersion", PosClientContext.SecondIndustryVersion.ToString());

            // Each click gets a new id from UIdGenerator, and the message embeds the enum name
            // rather than the display name.
            return log.BuildLog(
                UIdGenerator.CreateNew(),
                TraceEvent.MenuClick,
                fields,
                "点击菜单：" + menuCode);
        }

        public static bool LogMenuClick(
            this TraceLogger log,
            MenuIds menuId,
            string menuName,
            string source,
            string action)
        {
            try
            {
                var entry = BuildMenuClickLog(log, menuId, menuName, source, action);
                // Returns the logger's own result. Any exception in building or writing is
                // reported and becomes false.
                return log.Log(entry);
            }
            catch (Exception ex)
            {
                TryLogFailure(ex);
                return false;
            }
        }

        /// <summary>
        /// The error report is itself guarded, so a failure here cannot escape to the click
        /// handlers.
        /// </summary>
        private static void TryLogFailure(Exception ex)
        {
            try
            {
                LoggerFactory.GetLogger().Error("菜单点击埋点记录失败。", ex);
            }
            catch
            {

            }
        }
    }
}
