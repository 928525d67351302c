/*
 * Retries uploads that were queued in a repository. Each stored record's JSON becomes an auth
 * request, the store API returns upload credentials, and UpyunUtils sends the stored bytes to the
 * returned URL. A successful upload deletes the record. A failed one, including a deserialization
 * or network exception, has its RetryCount raised by one and is saved back, so the next call tries
 * it again. Exceptions are logged and not rethrown, so callers never see a failure.
 */
using Newtonsoft.Json;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Net.Http;
using PeltaLin.Infrastructure.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PeltaLin.Domain.Services.AI
{
    public class RetryUploadDataServices : IRetryUploadDataServices, IBaseServices
    {
        public void RetryUploadData()
        {
            try
            {
                IRetryUploadDataRepository retryUploadDataRepository = ObjectsContainer.GetObject<IRetryUploadDataRepository>();
                // The repository is read once per call, and every record in that snapshot is tried
                // in turn.
                IEnumerable<RetryUploadData> retryUploadDatas = retryUploadDataRepository.GetAllRetryUploadData();
                if (retryUploadDatas != null && retryUploadDatas.Count() > 0)
                {
                    foreach (RetryUploadData retryUploadData in retryUploadDatas)
                    {
                        // Null entries are skipped without being deleted or updated.
                        if (retryUploadData != null)
                        {
                            // Starts as false so that an exception thrown while parsing or
                            // uploading counts as a failed attempt and goes to the update branch.
                            bool uploadResult = false;
                            try
                            {
                                RenvarixAuthRequestModel RenvarixAuthRequestModel = JsonHelper.ToObject<RenvarixAuthRequestModel>(retryUploadData.JsonContent, null);
                                uploadResult = UploadUpyun(RenvarixAuthRequestModel, retryUploadData.FileBytes);
                            }
                            catch (Exception ex)
                            {
                                LoggerFactory.GetLogger().ErrorAsync("RetryUploadData出错", ex);
                            }
                            if (uploadResult)
                            {
                                // The record is removed by Uid only after the upload returns true,
                                // so it is never lost before its bytes have been accepted.
                                retryUploadDataRepository.Delete(retryUploadData.Uid);
                            }
                            else
                            {
                                // Each failed attempt adds one, so a record that fails on three
                                // calls ends with RetryCount raised by three.
                                retryUploadData.RetryCount++;
                                retryUploadDataRepository.Update(retryUploadData);
                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A repository exception stops the rest of the batch; the remaining records are
                // retried on the next call.
                LoggerFactory.GetLogger().ErrorAsync("RetryUploadData出错", ex);
            }

        }
        /// <summary>
        /// Uploads in two steps: it first gets an upload URL, an Authorization value and a GMT date
        /// from the store API, then sends the buffer with them. It returns false without uploading
        /// when the auth call does not succeed.
        /// </summary>
        private bool UploadUpyun(RenvarixAuthRequestModel renvarixAuthRequestModel, byte[] buffer)
        {
            Delegate cancel = null;
            // The auth call uses a 6000 ms timeout and a retry count of 2. The cancel delegate
            // stays local, so it cannot be cancelled from outside.
            ApiResult<RenvarixAuthSuccessResponseModel> renvarixAuthResult = this.DoStoreApiRequest<RenvarixAuthRequestModel, ApiResult<RenvarixAuthSuccessResponseModel>>("pos/v1_02/UpyunUpload/AiRestApiAuthCode", renvarixAuthRequestModel, 6000, ref cancel, 2);
            if (renvarixAuthResult.Status == ResponseStatus.Success)
            {
                // The buffer is wrapped in a stream for UploadFile, and the stream is disposed as
                // soon as the upload returns.
                using (System.IO.MemoryStream stream = new MemoryStream(buffer))
                {
                    return UpyunUtils.UploadFile(stream, renvarixAuthResult.Result.UploadUrl, renvarixAuthResult.Result.Authorization, renvarixAuthResult.Result.GmtDate);
                }
            }
            return false;
        }
    }
}
