/*
 * Identifies the face in an image by calling Recognize on the face-detect service's shared
 * instance, and keeps the match only if its score is above the caller's confidence. The result
 * list is created before any work and is never null; it is empty unless a match passes.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Core;
using PeltaLin.Core.Json;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services.Implementations;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.Domain.Services.Implementations
{
    public class PeltaLinLocalFaceIdentify : IFaceIdentify
    {
        /// <summary>
        /// Returns true whenever recognition itself succeeded, even if the score was too low and
        /// the list is empty. It returns false for an empty image, a failed recognition or an
        /// exception.
        /// </summary>
        public bool IdentifyFace(string imageBase64, decimal confidence, out IList<IdentifyItem> identifyItemList)
        {
            bool result = false;
            identifyItemList = new List<IdentifyItem>();
            try
            {
                if (!string.IsNullOrEmpty(imageBase64))
                {
                    //识别
                    var requestModel = new AIFaceRequestModel
                    {
                        ImageBase64 = imageBase64
                    };

                    // Goes through the shared service instance, so this recognition uses the same
                    // native library and pushed features as the rest of the service.
                    var response = PeltaLinFaceDetectService.Instance.Recognize(requestModel);
                    if (response != null && response.Result)
                    {
                        result = true;
                        
                        var face = response.Face;
                        // The score must be strictly greater than the threshold, after converting
                        // it to float. For example, a confidence of 0.8 rejects a score of exactly
                        // 0.8 but accepts 0.81.
                        if (face.score > (float)confidence)
                        {
                            // The face id is used as the person id too, since the pushed features
                            // are keyed by customer uid.
                            var item = new IdentifyItem()
                            {
                                confidence = face.score,
                                face_id = face.face_id,
                                person_id = face.face_id
                            };
                            identifyItemList.Add(item);
                            LoggerFactory.GetLogger().DebugAsync($"[人脸识别]成功：设置分值{confidence}；当前识别分值{face.score}；face_id={face.face_id}");
                        }
                        else
                        {
                            LoggerFactory.GetLogger().DebugAsync($"[人脸识别]分值过低：设置分值{confidence}；当前识别分值{face.score}；face_id={face.face_id}");
                        }
                        
                    }
                    else
                        LoggerFactory.GetLogger().DebugAsync("[人脸识别]出错" + response?.Msg);
                }
                else
                {
                    LoggerFactory.GetLogger().DebugAsync("[人脸识别]：图片为空");
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and reported as false; the list keeps whatever was added
                // before the failure.
                LoggerFactory.GetLogger().ErrorAsync("[人脸识别]异常:", ex);
                result = false;
            }
            return result;
        }
    }
}
