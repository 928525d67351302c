/*
 * Keeps a single shared record of which function ids have already been seen, loaded once from the
 * user config and saved back as JSON. GetNewFunction builds the instance on first call under a
 * lock. IsNewFunction checks only the list that was loaded. AddRecord adds ids to a separate
 * pending list. UploadRecord saves that pending list if it now differs from the loaded one, so ids
 * added in this session change IsNewFunction only after a later reload.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Core;
using PeltaLin.Core.Json;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;

namespace PeltaLin
{
    public class NewFunctionRecord
    {
        public List<int> Records { get; set; }
        /// <summary>
        /// Pending ids, initially a copy of Records; only AddRecord grows it, and UploadRecord
        /// persists it.
        /// </summary>
        List<int> updateRecords = new List<int>();
        static NewFunctionRecord newFunctionRecord;
        static readonly object asyncState = new object();

        public static NewFunctionRecord GetNewFunction()
        {
            lock (asyncState)
            {
                // A missing or empty config value yields empty lists, so every id is reported as
                // new until something is uploaded.
                if (newFunctionRecord == null)
                {
                    var userConfigRepository = InstanceFactory.Current.GetInstance<IUserConfigRepository>();
                    var strNewFunctionRecord = userConfigRepository.GetValue(UserConfigKeys.NewFunctionRecord);
                    if (string.IsNullOrEmpty(strNewFunctionRecord))
                    {
                        newFunctionRecord = new NewFunctionRecord();
                        newFunctionRecord.Records = new List<int>();
                        newFunctionRecord.updateRecords = new List<int>();
                    }
                    else
                    {
                        newFunctionRecord = strNewFunctionRecord.ToObject<NewFunctionRecord>();
                        // Copies the loaded ids into a new list, so AddRecord changes only the
                        // pending list and leaves Records, which IsNewFunction reads, as it was
                        // loaded.
                        newFunctionRecord.updateRecords = newFunctionRecord.Records.ToList();
                    }
                }
                return newFunctionRecord;
            }
        }

        public bool IsNewFunction(int functionId)
        {
            // With no loaded list, every id counts as new.
            if (Records == null) return true;
            return !Records.Contains(functionId);
        }

        public void AddRecord(int functionId)
        {
            lock (asyncState)
            {
                // Duplicates are skipped, so repeated calls for one id add it only once.
                if (!updateRecords.Contains(functionId))
                    updateRecords.Add(functionId);
            }

        }

        public static void UploadRecord()
        {
            try
            {
                // Nothing to save if GetNewFunction was never called.
                if (newFunctionRecord == null)
                    return;
                // The comparison is order-sensitive: loaded [3,5] against pending [3,5] skips the
                // save, while AddRecord(7) gives [3,5,7], which differs and is saved.
                if (newFunctionRecord.updateRecords.SequenceEqual(newFunctionRecord.Records))
                    return;
                // Wraps the pending list in a new instance so the JSON has the same Records shape
                // that GetNewFunction deserializes.
                var updateNewFunects = new NewFunctionRecord { Records = newFunctionRecord.updateRecords };
                string strNewFunctions = updateNewFunects.ToJson();
                var userConfigService = ObjectsContainer.GetObject<IUserConfigServices>();
                string errorMsg;
                userConfigService.Save(UserConfigKeys.NewFunctionRecord, strNewFunctions, out errorMsg);
            }
            catch (Exception ex)
            {
                // Any failure in serializing or saving is logged and not rethrown.
                LoggerFactory.GetLogger().InfoAsync("上传新功能记录失败！", ex);
            }
        }
    }
}
