/*
 * Recognizes a customer from camera frames in two steps: ProcessStepFrameDetectFace cuts a face
 * out of a full frame, and ProcessStepFrame turns that face into a customer uid and loads the
 * customer record. Init stores the camera control, message controller and search service,
 * subscribes to system-setting changes, and either starts the camera with the configured name and
 * resolution or hides it when face lookup is switched off in settings. The setting-change handler
 * reinitializes the camera only when the cached name or resolution differs from the stored values.
 * A matched customer is kept in _customer and this input is handed to the search service, and
 * OnClosePage unsubscribes and clears every reference.
 */
using PeltaLin.Core;
using PeltaLin.CustomerModule.CustomerSelector.Views;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.TraceLog.Services;
using PeltaLin.UIKit.Controls;
using PosTouch;
using System;

namespace PeltaLin.CustomerModule.CustomerSelector.Models
{
    public class AiFaceCustomerInput:ICustomerInput
    {
        private CustomerSearchService _customerSearchService;
        private IMessageController _messageController;
        private CustomerCameraControl _customerCamera;
        /// <summary>
        /// Last customer matched by ProcessStepFrame, returned by GetUsedCustomer; null until a
        /// match and again after OnClosePage.
        /// </summary>
        private Customer _customer;
        // 会员人脸摄像头名称
        private string _faceCameraName = string.Empty;
        // 摄像头分辨率
        private string _faceCameraResolution = string.Empty;

        public AiFaceCustomerInput() {

            // The same remove-then-add pair runs again in Init; removing first keeps that later
            // subscription from stacking a second registration, given that remove drops an
            // existing one.
            var evSystemSettingChanged = new SystenSettingChangedEvent();
            evSystemSettingChanged.RemoveEventHandler(CheckCameraChange);
            evSystemSettingChanged.AddEventHandler(CheckCameraChange, ThreadOption.UIThread);

        }//收银设置页面设置更改人脸摄像头属性，重新加载

        /// <summary>
        /// Runs on the UI thread and ignores events with an empty Page. Example: cached "CamA" with
        /// an empty resolution, new "CamA" with a resolution set; the resolution differs, so the
        /// face config is reloaded, the camera is reinitialized with the parsed size and both
        /// caches are updated.
        /// </summary>
        private void CheckCameraChange(Domain.Events.SystenSettingChangedEventArgs args)
        {
            if (!string.IsNullOrEmpty(args.Page))
            {
                var setting = InstanceFactory.Current.GetInstance<ISystemSettingRepository>();
                // 会员人脸摄像头名称
                var faceCameraName = setting.GetValue(SystemSettingKey.FaceCameraName, "");
                //摄像头分辨率
                var faceCameraResolution = setting.GetValue(SystemSettingKey.FaceCameraResolution, "");
                // The cached fields start as string.Empty and are only ever assigned setting
                // values, so Equals is called on a non-null string.
                if (!_faceCameraName.Equals(faceCameraName) || !_faceCameraResolution.Equals(faceCameraResolution))
                {
                    // An empty resolution setting leaves the size null, so InitCamera receives no
                    // size.
                    System.Drawing.Size? resolution = null;
                    if (!string.IsNullOrEmpty(faceCameraResolution))
                        resolution = (System.Drawing.Size)new System.Drawing.SizeConverter().ConvertFromString(faceCameraResolution);
                    ObjectsContainer.GetObject<IMemberFaceServices>().LoadConfig();
                    _customerCamera.InitCamera(faceCameraName, resolution);
                    // The cache is updated only after the camera is reinitialized, so the next
                    // event compares against the values actually applied.
                    _faceCameraName = faceCameraName;
                    _faceCameraResolution = faceCameraResolution;
                }
            }
            
        }

        public Customer GetUsedCustomer()
        {
            return _customer;
        }

        /// <summary>
        /// Unsubscribes the setting handler and then drops the references taken in Init, along with
        /// any matched customer.
        /// </summary>
        public void OnClosePage()
        {
            new SystenSettingChangedEvent().RemoveEventHandler(CheckCameraChange);
            _customerSearchService = null;
            _messageController = null;
            _customerCamera = null;
            _customer = null;
        }

        /// <summary>
        /// Init must run before a frame is matched, because ProcessStepFrame reports a match
        /// through _customerSearchService.
        /// </summary>
        internal void Init(CustomerCameraControl customerCamera, IMessageController messageController, CustomerSearchService customerSearchService)
        {
            this._customerCamera = customerCamera;
            this._customerSearchService = customerSearchService;
            this._messageController = messageController;
            var evSystemSettingChanged = new SystenSettingChangedEvent();
            evSystemSettingChanged.RemoveEventHandler(CheckCameraChange);
            evSystemSettingChanged.AddEventHandler(CheckCameraChange, ThreadOption.UIThread);
            var setting = InstanceFactory.Current.GetInstance<ISystemSettingRepository>();
            // Only the value "1" enables face lookup; any other value, including the "0" default
            // for a missing key, hides and stops the camera and leaves the name and resolution
            // caches empty.
            if (setting.GetValue(SystemSettingKey.CustomerFaceEnable, "0") == "1")
            {
                // 会员人脸摄像头名称
                _faceCameraName = setting.GetValue(SystemSettingKey.FaceCameraName, "");
                //摄像头分辨率
                _faceCameraResolution = setting.GetValue(SystemSettingKey.FaceCameraResolution, "");
                System.Drawing.Size? resolution = null;
                if (!string.IsNullOrEmpty(_faceCameraResolution))
                    resolution = (System.Drawing.Size)new System.Drawing.SizeConverter().ConvertFromString(_faceCameraResolution);
                _customerCamera.InitCamera(_faceCameraName, resolution);
            }
            else
            {
                _customerCamera.HideAndStopCamera();
            }
        }
 
        /// <summary>
        /// 是否开启人脸查询
        /// </summary>
        public bool IsFaceOpen
        {
            get
            {

                // Evaluated afresh on each read. It is true only when the face service allows
                // member search, a face API config exists with IsOpen equal to 1, and the
                // CustomerFaceEnable setting is "1".
                var faceService = InstanceFactory.Current.GetInstance<IMemberFaceServices>();
                if (faceService.EnableShowMemberSearch())
                {
                    var configRepo = InstanceFactory.Current.GetInstance<IApiConfigRepository>();
                    var setting = InstanceFactory.Current.GetInstance<ISystemSettingRepository>();
                    var faceConfig = configRepo.GetFaceConfig();
                    var enableFaceSearchMember = setting.GetValue(SystemSettingKey.CustomerFaceEnable, "0");
                    if (faceConfig != null && faceConfig.IsOpen == 1 && enableFaceSearchMember == "1")
                    {
                        return true;
                    }   
                }
                return false;
            }
        }
        /// <summary>
        /// 单步处理图片搜索会员
        /// /// </summary>
        /// <param name="faceImage">图片</param>
        /// <param name="msg">失败信息</param>
        /// <returns>查询结果 true的时候点击搜寻会员按钮查询会员</returns>
        public bool ProcessStepFrame(System.Drawing.Image faceImage,  out string msg)
        {
            // Outcomes: a null image gives false with an empty msg; an error message from the face
            // service gives false with that message; a uid of 0 or less gives false with a
            // localized "not recognized" message; a positive uid with no matching customer gives
            // false with an empty msg; a found customer is stored, reported and gives true.
            bool result = false;
            msg = string.Empty;
            if (faceImage == null)
            {
                return result;
            }
            var faceService = InstanceFactory.Current.GetInstance<IMemberFaceServices>();
            var uid = faceService.GetCustomerUidFromFace(faceImage, out msg);
            if (!string.IsNullOrEmpty(msg)) {
                return result;
            }
            if (uid > 0)
            {
                Customer customer = null;
                // Begin and end trace entries bracket the uid lookup; the end entry records the
                // customer, which may be null.
                TraceLogger.Current.TouchAppLayerBegin(this, "QueryCustomerByUuid",
                    new { AccountId = SecurityContext.Account.UserId, uid });

                // The lookup assigns the customer through the captured local, which is read after
                // Invoke returns.
                POSInvokeExtensions.Invoke(() =>
                {
                    Traceable.TrackSQL(SecurityContext.Account);
                    CustomerManagerEx.QueryCustomerByUid(SecurityContext.Account, uid, out customer);
                });
                TraceLogger.Current.TouchAppLayerEnd(this, "QueryCustomerByUuid", customer);
                if (customer != null)
                {
                    _customer = customer;
                    // The input passes itself to the service, which can then read the match
                    // through GetUsedCustomer.
                    _customerSearchService.SetCustomer(this);
                    result = true;
                }
            }
            else
            {
                msg  = "未识别到会员".Localize();
            }
            return result;
        }
        /// <summary>
        /// 分步调用 抠图
        /// </summary>
        /// <param name="image">搜索的整帧图</param>
        /// <param name="faceImage">返回识别到的图片</param>
        /// <returns>对应的笑话人脸图片</returns>
        /// <param name="msg">失败信息</param>
        public bool ProcessStepFrameDetectFace(System.Drawing.Image image,out System.Drawing.Image faceImage, out string msg)
        {
            // The out values are set before the null check, so a null frame still yields a null
            // face and an empty message.
            faceImage = null;
            msg = "";
            if(image == null)
            {
                return false;
            }
            var service = ObjectsContainer.GetObject<IMemberFaceServices>();
            return service.DetectFace(image, out faceImage, out msg);
        }
    }
}
