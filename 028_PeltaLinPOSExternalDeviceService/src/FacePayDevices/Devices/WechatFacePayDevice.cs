/*
 * Wraps a native face-payment SDK. Each public method sets a cmd string on a request model and
 * passes it to CallWxpayFaceService, which serializes it to UTF-8 JSON, exchanges unmanaged
 * buffers with the SDK and deserializes the JSON reply into the requested result type. A static
 * flag shared by all instances records whether the init command succeeded, and GetDeviceInfo,
 * GetFaceCode, UpdatePayResult and CancelFacePay refuse to call the SDK until it is set. An
 * instance flag set by GetFaceCode changes how CancelFacePay behaves. Failures come back as false
 * plus a localized message rather than as exceptions.
 */
using PeltaLin.Infrastructure.Data;
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace PeltaLin.POSExternalDeviceServiceFramework.FacePayDevices.Devices
{
    public class WechatFacePayDevice
    {
        /// <summary>
        /// wxpayCallFaceService takes a request buffer and its length and hands back an SDK-owned
        /// response buffer and its length; wxpayReleaseResponse gives that buffer back once its
        /// bytes are copied out.
        /// </summary>
        [DllImport(@"FacePayDevices\SDKResources\WxpayFaceSDK.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int wxpayCallFaceService(IntPtr reqBuf, uint reqSize, out IntPtr pRespBuf, out uint pRespSize);
        [DllImport(@"FacePayDevices\SDKResources\WxpayFaceSDK.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int wxpayReleaseResponse(out IntPtr pRespBuf);

        /// <summary>
        /// 调用SDK的交互方法
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="req"></param>
        /// <returns></returns>
        public static TResult CallWxpayFaceService<TResult>(FaceDeviceBaseRequestModel req) where TResult : WechatFacePayDeviceResult, new()
        {
            // Starts as ERROR so the non-zero SDK status path and the exception path both report
            // failure; on success this object is replaced by the deserialized reply, whose own
            // return_code then decides the outcome.
            TResult result = new TResult();
            result.return_code = ReturnCode.ERROR;
            try
            {
                var reqJson = Infrastructure.Data.JsonHelper.ToJson(req);
                var reqBytes = Encoding.UTF8.GetBytes(reqJson);
                // The JSON bytes are copied into unmanaged memory because the SDK reads a raw
                // pointer; the length is passed separately and no terminating zero is added.
                var reqPtr = Marshal.AllocHGlobal(reqBytes.Length);
                Marshal.Copy(reqBytes, 0, reqPtr, reqBytes.Length);
                IntPtr resPtr;
                uint resSize;
                var SDKResult = wxpayCallFaceService(reqPtr, (uint)reqBytes.Length, out resPtr, out resSize);

                if (SDKResult == 0)//SDK调用成功
                {
                    // The response is copied into managed memory before wxpayReleaseResponse runs,
                    // because resPtr must not be read after the SDK has taken the buffer back.
                    var respBytes = new byte[(int)resSize];
                    Marshal.Copy(resPtr, respBytes, 0, (int)resSize);
                    var respJson = Encoding.UTF8.GetString(respBytes);
                    wxpayReleaseResponse(out resPtr);

                    result = Infrastructure.Data.JsonHelper.ToObject<TResult>(respJson);
                }
                else
                {
                    result.return_msg = "Key_CallFaceDeviceERROR".Localize("Full", false, "调用刷脸支付设备失败！");
                }
                Marshal.FreeHGlobal(reqPtr);
            }
            catch (Exception ex)
            {
                // Exceptions from serialization, marshalling, the native call or deserialization
                // all end here, with the exception text appended to the localized prefix.
                result.return_msg = "Key_CallFaceDeviceThrowException".Localize("Full", false, "调用刷脸支付设备失败！错误信息：") + ex.Message;
            }
            return result;
        }

        /// <summary>
        /// 应用启动时的初始化
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool ApplicationStartInit(FaceDeviceInitRequestModel requestModel, out string msg)
        {
            // On SUCCESS the static flag shared by every instance is set; any failure clears it,
            // so a failed re-init also blocks the other device methods.
            requestModel.cmd = "initWxpayface";
            var wechatResult = CallWxpayFaceService<WechatFacePayDeviceResult>(requestModel);
            if (wechatResult.return_code == ReturnCode.SUCCESS)
            {
                wechatFacePayDeviceInit = true;
                msg = string.Empty;
                return true;
            }
            else
            {
                wechatFacePayDeviceInit = false;
                msg = wechatResult.return_msg;
                return false;
            }
        }

        /// <summary>
        /// 应用关闭时的释放
        /// </summary>
        /// <returns></returns>
        public bool ApplicationCloseRelease(out string msg)
        {
            // When init never succeeded there is nothing to release, so this reports success
            // without calling the SDK. If the release command fails the flag stays set and a later
            // call can try again.
            if (!wechatFacePayDeviceInit)
            {
                msg = string.Empty;
                return true;
            }

            var requestModel = new FaceDeviceBaseRequestModel();
            requestModel.cmd = "releaseWxpayface";
            var wechatResult = CallWxpayFaceService<WechatFacePayDeviceResult>(requestModel);
            if (wechatResult.return_code == ReturnCode.SUCCESS)
            {
                msg = string.Empty;
                wechatFacePayDeviceInit = false;
                return true;
            }
            else
            {
                msg = wechatResult.return_msg;
                return false;
            }
        }

        /// <summary>
        /// 获取人脸设备信息,可以用来判断设备是否存在
        /// </summary>
        /// <param name="facePayDeviceInfo"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool GetDeviceInfo(out FacePayDeviceInfo facePayDeviceInfo, out string msg)
        {
            // The reply is deserialized straight into FacePayDeviceInfo, so RawData and
            // return_code both come from the SDK response.
            if (!wechatFacePayDeviceInit)
            {
                facePayDeviceInfo = null;
                msg = "Key_FacePayDeviceInitError".Localize("Full", false, "刷脸支付设备尚未初始化！");
                return false;
            }

            var requestModel = new FaceDeviceBaseRequestModel();
            requestModel.cmd = "getWxpayfaceRawdata";
            facePayDeviceInfo = CallWxpayFaceService<FacePayDeviceInfo>(requestModel);
            if (facePayDeviceInfo.return_code == ReturnCode.SUCCESS)
            {
                msg = string.Empty;
                return true;
            }
            else
            {
                msg = facePayDeviceInfo.return_msg;
                return false;
            }
        }

        /// <summary>
        /// Set by GetFaceCode and read by CancelFacePay; unlike the static init flag it is per
        /// instance, so cancel must go to the instance that fetched the face code.
        /// </summary>
        private bool hasFaceCode = false;
        /// <summary>
        /// 获取人脸凭证
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="faceCodeResult"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool GetFaceCode(FaceCodeRequestModel requestModel, out FaceCodeResult faceCodeResult, out string msg)
        {
            if (!wechatFacePayDeviceInit)
            {
                faceCodeResult = null;
                msg = "Key_FacePayDeviceInitError".Localize("Full", false, "刷脸支付设备尚未初始化！");
                return false;
            }

            requestModel.cmd = "getWxpayfaceCode";
            // Cleared before the call so a failed or empty attempt leaves no earlier face code
            // marked as pending; it turns true only on SUCCESS with a non-empty face_code.
            this.hasFaceCode = false;
            faceCodeResult = CallWxpayFaceService<FaceCodeResult>(requestModel);
            if (faceCodeResult.return_code == ReturnCode.SUCCESS)
            {
                msg = string.Empty;
                this.hasFaceCode = !string.IsNullOrEmpty(faceCodeResult?.face_code);
                return true;
            }
            else
            {
                msg = faceCodeResult.return_msg;
                return false;
            }
        }

        /// <summary>
        /// 将支付结果告知SDK
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool UpdatePayResult(FaceDevicePayResultUpdateRequestModel requestModel, out string msg)
        {
            if (!wechatFacePayDeviceInit)
            {
                msg = "Key_FacePayDeviceInitError".Localize("Full", false, "刷脸支付设备尚未初始化！");
                return false;
            }

            // No state in this class changes here; hasFaceCode stays as GetFaceCode left it.
            requestModel.cmd = "updateWxpayfacePayResult";
            var wechatResult = CallWxpayFaceService<WechatFacePayDeviceResult>(requestModel);
            if (wechatResult.return_code == ReturnCode.SUCCESS)
            {
                msg = string.Empty;
                return true;
            }
            else
            {
                msg = wechatResult.return_msg;
                return false;
            }
        }

        /// <summary>
        /// 停止刷脸支付
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool CancelFacePay(CancelFacePayRequestModel requestModel, out string msg)
        {
            if (!wechatFacePayDeviceInit)
            {
                msg = "Key_FacePayDeviceInitError".Localize("Full", false, "刷脸支付设备尚未初始化！");
                return false;
            }
            // Returns true with a non-empty msg and sends no stop command, so callers must check
            // msg as well as the return value; the flag is only cleared by the next GetFaceCode.
            if (hasFaceCode)
            {
                msg = "Key_HasFaceCodeCancelError".Localize("Full", false, "已获取人脸凭证，无法停止刷脸支付！");
                //不能在获取人脸凭证后取消交易，不然会出现人脸凭证成功，而实际上设备端取消的结果
                return true;
            }

            requestModel.cmd = "stopWxpayface";
            var wechatResult = CallWxpayFaceService<WechatFacePayDeviceResult>(requestModel);
            if (wechatResult.return_code == ReturnCode.SUCCESS)
            {
                msg = string.Empty;
                return true;
            }
            else
            {
                msg = wechatResult.return_msg;
                return false;
            }
        }

        /// <summary>
        /// Static, so initialization state is shared by all instances in the process.
        /// </summary>
        static bool wechatFacePayDeviceInit = false;
    }
}
