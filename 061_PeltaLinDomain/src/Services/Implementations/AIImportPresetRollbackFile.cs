/*
 * Keeps a JSON list on disk of images added by one-click learning, keyed by signed-in account,
 * engine type and image id, so they can be deleted from the recognition service later. Save adds
 * records that are not already listed. DeleteCurrent takes the records that match both the stored
 * list and the image ids the recognizer still reports, deletes each one remotely, then removes
 * only the successful ones from the list. Every Read/Write pair runs under syncRoot, while the
 * recognizer calls run outside the lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using Newtonsoft.Json;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// AI预置商品回退的本地账号-imageId绑定清单。
    /// </summary>
    public static class AIImportPresetRollbackFile
    {
        /// <summary>
        /// 文件读写锁对象
        /// </summary>
        private static readonly object syncRoot = new object();

        /// <summary>
        /// 保存导入数据对应的引擎类型绑定
        /// </summary>
        public static void Save(AISettingsEnum aiSettingsEnum, List<string> imageIds)
        {
            // A null or empty list returns at once without reading or rewriting the file.
            if (imageIds == null || imageIds.Count == 0)
            {
                return;
            }

            try
            {
                lock (syncRoot)
                {
                    // With no signed-in account the records are keyed to user 0.
                    int accountKey = SecurityContext.Account?.UserIdInt ?? 0;
                    int modelType = (int)aiSettingsEnum;

                    // Read and Write run under the same lock so the read-modify-write cannot
                    // interleave with another Save or DeleteCurrent. A corrupt file makes Read
                    // throw, which the catch below only logs.
                    var records = Read();
                    foreach (var imageId in imageIds)
                    {
                        if (string.IsNullOrWhiteSpace(imageId))
                        {
                            continue;
                        }

                        // Because records grows inside the loop, repeated ids in the input are
                        // also collapsed: ["a","a"] adds one record.
                        var exists = records.Any(t =>
                            t != null
                            && t.UserId == accountKey
                            && t.ModelType == modelType
                            && t.ImageId == imageId);
                        if (exists)
                        {
                            continue;
                        }

                        records.Add(new AIImportPresetImageRecord
                        {
                            UserId = accountKey,
                            ModelType = modelType,
                            ImageId = imageId,
                            CreatedAt = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
                        });
                    }

                    // The list is rewritten even when every id was skipped.
                    Write(records);
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so callers never see an exception from Save.
                LoggerFactory.GetLogger().ErrorAsync("保存一键学习回退清单失败", ex);
            }
        }

        /// <summary>
        /// 删除当前账号对应引擎下本次一键学习的数据
        /// </summary>
        public static AIProductScanResponseModel DeleteCurrent(AISettingsEnum aiSettingsEnum)
        {
            var response = new AIProductScanResponseModel();
            try
            {
                // Only images the recognizer still holds are candidates. Stored records for images
                // it no longer reports are neither deleted nor removed from the list.
                var imageIdsResponse = AIRecognitionServiceFactory.Create().AIGetImageIds();
                var currentImageIds = new HashSet<string>(
                    imageIdsResponse != null && imageIdsResponse.ScanResultNameList != null
                        ? imageIdsResponse.ScanResultNameList.Where(t => !string.IsNullOrWhiteSpace(t)).Distinct()
                        : new List<string>());

                int accountKey = SecurityContext.Account?.UserIdInt ?? 0;
                int modelType = (int)aiSettingsEnum;
                List<AIImportPresetImageRecord> records;
                // The lock covers only the read, so the slow per-image delete calls below do not
                // block Save.
                lock (syncRoot)
                {
                    records = Read()
                        .Where(t => t != null
                            && t.UserId == accountKey
                            && t.ModelType == modelType
                            && !string.IsNullOrWhiteSpace(t.ImageId)
                            && currentImageIds.Contains(t.ImageId))
                        .ToList();
                }

                // Having nothing to delete still counts as a successful result, with a message.
                if (records.Count == 0)
                {
                    response.Result = true;
                    response.Msg = "暂无可删除的一键学习商品".Localize();
                    return response;
                }

                int deleteSuccessCount = 0;
                var deleteSuccessImageIds = new List<string>();
                foreach (var rollbackImageItem in records)
                {
                    // Each image is deleted on its own. A failed delete is not retried, and its
                    // record stays in the list so a later call can try again.
                    var deleteResponse = AIRecognitionServiceFactory.Create().AIDelete(new AIProductScanRequestModel
                    {
                        IdentityId = rollbackImageItem.ImageId
                    });

                    if (deleteResponse.Result)
                    {
                        deleteSuccessImageIds.Add(rollbackImageItem.ImageId);
                        deleteSuccessCount++;
                    }
                }

                if (deleteSuccessImageIds.Count > 0)
                {
                    // The file is read again instead of reusing records, so entries that Save
                    // added during the deletes are kept. Null entries and entries for other
                    // accounts or engines are kept as well.
                    lock (syncRoot)
                    {
                        var deleteImageIdSet = new HashSet<string>(deleteSuccessImageIds);
                        var latestRecords = Read()
                            .Where(t => t == null
                                || t.UserId != accountKey
                                || t.ModelType != modelType
                                || !deleteImageIdSet.Contains(t.ImageId))
                            .ToList();
                        Write(latestRecords);
                    }
                }

                LoggerFactory.GetLogger().DebugAsync($"撤销一键学习常见商品 count= {records.Count}，delSuccessCount = {deleteSuccessCount}");
                response.Result = true;
                response.StudyImageCount = deleteSuccessCount;
            }
            catch (Exception ex)
            {
                response.Result = false;
                // An InvalidOperationException raised by Read carries a message meant for the
                // user; any other exception gets a generic message.
                response.Msg = ex is InvalidOperationException ? ex.Message.Localize() : "撤销一键学习常见商品失败".Localize();
                LoggerFactory.GetLogger().ErrorAsync("撤销一键学习常见商品失败", ex);
            }
            return response;
        }

        /// <summary>
        /// A missing file gives an empty list, and JSON that parses to null also gives an empty
        /// list. A read or parse error is logged and rethrown as InvalidOperationException.
        /// </summary>
        private static List<AIImportPresetImageRecord> Read()
        {
            var path = Path.Combine(PosClientContext.ApplicationPath, "OAIRecognizer", "import_preset_rollback.json");
            if (!File.Exists(path))
            {
                return new List<AIImportPresetImageRecord>();
            }

            try
            {
                var json = File.ReadAllText(path, System.Text.Encoding.UTF8);
                var records = json.ToObject<List<AIImportPresetImageRecord>>();
                return records ?? new List<AIImportPresetImageRecord>();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("读取一键学习回退清单失败", ex);
                throw new InvalidOperationException("读取一键学习回退清单失败，无法撤销一键学习常见商品", ex);
            }
        }

        private static void Write(List<AIImportPresetImageRecord> records)
        {
            var path = Path.Combine(PosClientContext.ApplicationPath, "OAIRecognizer", "import_preset_rollback.json");
            var directory = Path.GetDirectoryName(path);
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            // The new contents go to a .tmp file first. The old file is deleted only after that
            // write finishes, and the temp file is then renamed into place.
            var tempFile = path + ".tmp";
            File.WriteAllText(tempFile, (records ?? new List<AIImportPresetImageRecord>()).ToJson(), System.Text.Encoding.UTF8);
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            File.Move(tempFile, path);
        }

        /// <summary>
        /// One stored binding. CreatedAt holds local time as text and is never read back by this
        /// class.
        /// </summary>
        private class AIImportPresetImageRecord
        {
            public int UserId { get; set; }
            public int ModelType { get; set; }
            public string ImageId { get; set; }
            public string CreatedAt { get; set; }
        }
    }
}
