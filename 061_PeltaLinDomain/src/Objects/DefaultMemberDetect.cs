/*
 * Drives face-based member recognition from a camera feed. Init picks the configured camera and a
 * resolution, starts a video player and hooks two frame handlers. memberDetectFrame runs a timed
 * state machine (Detect, then Identify, then an end state) only after Detect() is called.
 * memberComingDetectFrame keeps spotting known members at intervals whenever arrival notices or
 * member search are on. Heavy work runs on thread-pool threads over cloned frames, so the frame
 * thread and the workers share the status fields and counters; outcomes go to the callback, and
 * when playback ends, reconnect polls for the camera and reattaches the handlers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using PeltaLin;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Utilities;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 默认会员检测
    /// </summary>
    public class DefaultMemberDetect : IMemberDetect
    {
        #region 变量声明
        /// <summary>
        /// Receives every status change and arrival notice; each call is guarded by a null and
        /// IsDisposed check, so a disposed receiver is skipped.
        /// </summary>
        private IMemberDetectCallback _callback;
        private IFaceImageCollect _faceImageCollect;
        /// <summary>
        /// Null until Init finds the named camera; Detect reports DetectFail while it is null or
        /// disposed, and Close sets it back to null.
        /// </summary>
        private AForge.Controls.VideoSourcePlayer _videoSourcePlayer;

        private IFaceDetect _faceDetect;
        private IFaceIdentify _faceIdentify;
        private SelfHelpModeContext _context;

        /// <summary>
        /// Preferred capture size, also the fallback crop size for CaptureBitmap when FaceConfig
        /// gives no detect area; Init replaces either value only with a positive context value.
        /// </summary>
        private int _faceBitmapWidth = 1920;
        private int _faceBitmapHeight = 1080;
        /// <summary>
        /// Minimum score passed to IdentifyFace; Init replaces it with FaceConfig.DefaultThreshold
        /// when that is above zero.
        /// </summary>
        private decimal _faceIdentifyConfidence = 70;
        private int _faceIdentifySameMaxCount = 3;//身份必须相同次数达到值才算识别成功
        private int _faceIdentifyMaxCount = 6;//多帧快速识别，若同一个人超过_faceIdentifyMaxCount次，就算识别成功，若之后监测人脸会员变化，会继续检测新会员。
        /// <summary>
        /// Pacing unit in milliseconds: the n-th attempt in the Detect and Identify phases waits
        /// until n times this value has passed since the phase began.
        /// </summary>
        private int _faceDetectRate = 300;//每_RATE毫秒才进行一次人脸检测
        /// <summary>
        /// Pacing starts at count 0, so attempts run at about 0, 300, ..., 1500 ms. The sixth
        /// attempt pushes the count to 6, which is above 5, and the Detect phase ends with
        /// DetectFail if no face was seen.
        /// </summary>
        private int _faceDetectMaxCount = 5;

        /// <summary>
        /// MaxValue makes elapsed time negative, so the paced checks never pass until Detect stamps
        /// the real start. Stop restores MaxValue, which also makes identify results still in
        /// flight be dropped.
        /// </summary>
        private DateTime beginFaceDetectTime = DateTime.MaxValue;//开始检测人脸的时间

        private DateTime beginFaceIdentifyTime = DateTime.MaxValue;//开始检测人脸的时间
        /// <summary>
        /// Counts how many identification rounds returned each person_id; it is locked during
        /// updates and reads because workers and calcFaceResult use it from different threads.
        /// </summary>
        private Dictionary<string, int> faceIdentifyDic = new Dictionary<string, int>();
        /// <summary>
        /// Keeps the first non-empty tag seen for a person_id, added only when that id first enters
        /// faceIdentifyDic.
        /// </summary>
        private Dictionary<string, string> personTagDic = new Dictionary<string, string>();


        //会员到店检测
        private DateTime lastMemberComingDetectTime = DateTime.MinValue;
        /// <summary>
        /// Last person reported as arriving; together with lasetDetectedTime it lets the same
        /// member be announced again only after 10 seconds.
        /// </summary>
        private string lastDetectedPersionID = string.Empty;
        private DateTime lasetDetectedTime = DateTime.MinValue;

        /// <summary>
        /// True from Detect until a final outcome or Stop; the terminal callbacks in the frame path
        /// check it and clear it, so each Detect run reports at most one such outcome.
        /// </summary>
        private bool _detecting = false;
        /// <summary>
        /// Keeps reconnect polling; cleared once a matching camera with capabilities is found.
        /// </summary>
        private bool _reconnecting = false;
        private int faceDetectCount = 0;
        private int faceIdentifyCount = 0;

        /// <summary>
        /// Current phase of the frame state machine; the frame handler branches on it, and workers
        /// recheck it after slow calls to discard results that arrive after a change.
        /// </summary>
        private StatusEnum status = StatusEnum.Close;

        /// <summary>
        /// Set inside the arrival worker while it runs, so new frames skip queuing more arrival
        /// work until it finishes.
        /// </summary>
        private bool memberComingDetecting = false;
        #endregion

        #region 接口方法
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="callback"></param>
        /// <param name="faceDetect"></param>
        /// <param name="faceIdentify"></param>
        /// <param name="context"></param>
        public void Init(IMemberDetectCallback callback, IFaceDetect faceDetect, IFaceIdentify faceIdentify, IFaceImageCollect faceImageCollect, SelfHelpModeContext context)
        {
            this._context = context;
            this._callback = callback;
            this._faceDetect = faceDetect;
            this._faceIdentify = faceIdentify;
            this._faceImageCollect = faceImageCollect;
            // A positive configured threshold wins; zero or a missing FaceConfig keeps the default
            // of 70.
            if (context != null && (context.FaceConfig?.DefaultThreshold ?? 0) > 0)
            {
                this._faceIdentifyConfidence = context?.FaceConfig?.DefaultThreshold ?? this._faceIdentifyConfidence;
            }

            if ((context?.PVideoWidthDefault ?? 0) > 0)
            {
                _faceBitmapWidth = context.PVideoWidthDefault;
            }

            if ((context?.PVideoHeightDefault ?? 0) > 0)
            {
                _faceBitmapHeight = context.PVideoHeightDefault;
            }

            // The camera is opened only for self-help mode or member search; otherwise the player
            // stays null and Detect reports DetectFail.
            if ((context?.SelfHelpMode ?? false) == true || (context?.ShowMemberSearch ?? false) == true)
            {
                FilterInfoCollection videoDevices = new FilterInfoCollection(FilterCategory.VideoInputDevice);
                for (int j = 0; j < videoDevices.Count; j++)
                {
                    // Matches the device by its display name against FaceConfig.Camera; each
                    // matching device goes through the same setup, so the last match ends up in
                    // the player.
                    if (videoDevices[j].Name == context.FaceConfig.Camera)
                    {
                        var finalSource = new VideoCaptureDevice(videoDevices[j].MonikerString);
                        if (finalSource.VideoCapabilities.Length > 0)
                        {
                            // Starts with the last listed capability and switches to any
                            // capability whose size exactly equals the preferred width and height.
                            // For example, with 1920x1080 preferred and capabilities 640x480,
                            // 1920x1080 and 1280x720, the 1920x1080 entry is chosen; with no exact
                            // match, 1280x720 (the last one) is kept.
                            var resolution = finalSource.VideoCapabilities[finalSource.VideoCapabilities.Length - 1];
                            foreach (var item in finalSource.VideoCapabilities)
                            {
                                if (item.FrameSize.Height == this._faceBitmapHeight && item.FrameSize.Width == this._faceBitmapWidth)
                                {
                                    resolution = item;
                                }
                            }
                            finalSource.VideoResolution = resolution;
                            // Any earlier player is stopped before a new one replaces it, so
                            // frames from the old source no longer reach the handlers through it.
                            _videoSourcePlayer?.Stop();
                            _videoSourcePlayer = new AForge.Controls.VideoSourcePlayer();
                            _videoSourcePlayer.SignalToStop();
                            _videoSourcePlayer.WaitForStop();
                            _videoSourcePlayer.VideoSource = finalSource;
                            _videoSourcePlayer.Start();

                            //移除事件
                            _videoSourcePlayer.NewFrame -= memberDetectFrame;
                            //添加事件
                            _videoSourcePlayer.NewFrame += memberDetectFrame;

                            // Arrival detection is hooked only when arrival notices or member
                            // search are on; it runs on every frame, whatever the Detect state is.
                            if ((context?.FaceConfig?.MemberComingNotify ?? false) == true ||
                                (context?.ShowMemberSearch ?? false) == true)
                            {
                                //移除事件
                                _videoSourcePlayer.NewFrame -= memberComingDetectFrame;
                                //添加事件
                                _videoSourcePlayer.NewFrame += memberComingDetectFrame;
                            }
                        }

                        // Hooked even when the device reports no capabilities; when playback of
                        // this device ends, reconnect runs on a pool thread.
                        finalSource.PlayingFinished += VideoCaptureDevice_PlayingFinished;
                    }
                }
            }
        }

        private void VideoCaptureDevice_PlayingFinished(object sender, ReasonToFinishPlaying reason)
        {
            // reconnect loops with sleeps until a camera is found, so it is moved off the thread
            // that raised the event.
            ThreadPool.QueueUserWorkItem(a =>
            {
                reconnect();
            });
        }

        /// <summary>
        /// 开始检测
        /// </summary>
        public void Detect()
        {
            // A second call while a run is active is ignored and does not restart the timing or
            // the counters.
            if (_detecting == false)
            {
                _detecting = true;
                faceDetectCount = 0;
                faceIdentifyCount = 0;
                // Clearing both dictionaries drops the votes from the previous run so they cannot
                // count toward this one.
                faceIdentifyDic.Clear();
                personTagDic.Clear();
                beginFaceDetectTime = DateTime.Now;
                beginFaceIdentifyTime = DateTime.MaxValue;
                // Without a live player there are no frames to process, so the run ends at once
                // with DetectFail and _detecting is reset.
                if (_videoSourcePlayer != null && ((Control)_videoSourcePlayer).IsDisposed == false)
                {
                    status = StatusEnum.Detect;
                    if (_callback != null && _callback.IsDisposed == false)
                    {
                        _callback?.HandleMemberDetect(MemberDetectStatusEnum.Detect, null, null, "会员检测...");
                    }
                }
                else
                {
                    status = StatusEnum.DetectFail;
                    _detecting = false;
                    if (_callback != null && _callback.IsDisposed == false)
                    {
                        _callback?.HandleMemberDetect(MemberDetectStatusEnum.DetectFail, null, null, string.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// 停止检测
        /// </summary>
        public void Stop()
        {
            // Resets the run state and sets status to Close, so the detect handler stops starting
            // work; arrival detection is not affected.
            faceDetectCount = 0;
            faceIdentifyCount = 0;
            faceIdentifyDic.Clear();
            personTagDic.Clear();
            beginFaceDetectTime = DateTime.MaxValue;
            beginFaceIdentifyTime = DateTime.MaxValue;

            status = StatusEnum.Close;
            _detecting = false;
            if (_callback != null && _callback.IsDisposed == false)
            {
                _callback?.HandleMemberDetect(MemberDetectStatusEnum.None, null, null, "会员检测...");
            }
        }

        /// <summary>
        /// Stops and drops the player; exceptions thrown while stopping are swallowed, so Close
        /// does not throw from that step.
        /// </summary>
        public void Close()
        {
            try
            {
                if (_videoSourcePlayer != null && ((Control)_videoSourcePlayer).IsDisposed == false)
                {
                    _videoSourcePlayer?.Stop();
                    _videoSourcePlayer = null;
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Returns the player for hosting in a form, or null before a camera was opened or after
        /// Close.
        /// </summary>
        public Control GetVideoControl()
        {
            return _videoSourcePlayer;
        }

        public bool Detecting
        {
            get
            {
                return _detecting;
            }
        }

        /// <summary>
        /// 导出图片
        /// </summary>
        /// <param name="image"></param>
        private void memberDetectFrame(object sender, ref Bitmap image)
        {
            try
            {
                if (status == StatusEnum.Detect)
                {
                    // The frame is cloned because the worker runs after this handler returns; the
                    // worker disposes the clone when done.
                    Bitmap tmpImage = image.Clone() as Bitmap;
                    ThreadPool.QueueUserWorkItem(a =>
                    {
                        //每_RATE毫秒才进行一次人脸检测
                        if (DateTime.Now.Subtract(beginFaceDetectTime).TotalMilliseconds >= _faceDetectRate * faceDetectCount)
                        {
                            faceDetectCount++;
                            // Crops to the configured detect area, or to the preferred capture
                            // size when FaceConfig has none.
                            Bitmap detectBitmap = BitmapUtil.CaptureBitmap(tmpImage, _context?.FaceConfig?.DetectAreaWidth ?? _faceBitmapWidth, _context?.FaceConfig?.DetectAreaHeight ?? _faceBitmapHeight);
                            bool detectedFace = _faceDetect?.DetectFace(ref detectBitmap) ?? false;
                            if (detectedFace == true)
                            {
                                // Rechecked because another worker may already have moved the
                                // status on while DetectFace ran, so Identify is entered and
                                // announced only once.
                                if (status == StatusEnum.Detect)
                                {
                                    status = StatusEnum.Identify;
                                    beginFaceIdentifyTime = DateTime.Now;
                                    // The circular preview is passed to the callback and is not
                                    // disposed here.
                                    Bitmap showBitmap = BitmapUtil.CircleBitmap(detectBitmap, 8);
                                    if (_detecting == true)
                                    {
                                        if (_callback != null && _callback.IsDisposed == false)
                                        {
                                            _callback?.HandleMemberDetect(MemberDetectStatusEnum.Identify, null, showBitmap, "识别中...");
                                        }
                                    }
                                }
                            }
                            detectBitmap?.Dispose();
                        }
                        tmpImage?.Dispose();

                        // Checked in every worker, including ones that skipped the paced check, so
                        // the failure is raised as soon as the count has gone past the maximum
                        // while the phase is still Detect.
                        if (faceDetectCount > _faceDetectMaxCount)
                        {
                            if (status == StatusEnum.Detect)
                            {
                                if (_detecting == true)
                                {
                                    status = StatusEnum.DetectFail;
                                    _detecting = false;
                                    if (_callback != null && _callback.IsDisposed == false)
                                    {
                                        _callback?.HandleMemberDetect(MemberDetectStatusEnum.DetectFail, null, null, "未检测到人脸");
                                    }
                                }
                            }
                        }

                    });
                }
                else if (status == StatusEnum.Identify)
                {
                    // In the Identify phase the pacing check runs on the frame thread, but the
                    // count rises inside the worker, so each check uses the count as of the last
                    // finished increment.
                    if (DateTime.Now.Subtract(beginFaceIdentifyTime).TotalMilliseconds >= this._faceDetectRate * this.faceIdentifyCount)
                    {
                        // Up to _faceIdentifyMaxCount rounds are allowed; with the defaults,
                        // rounds for counts 0 through 6 can be queued.
                        if (faceIdentifyCount <= _faceIdentifyMaxCount)
                        {
                            Bitmap tmpImage = image.Clone() as Bitmap;
                            ThreadPool.QueueUserWorkItem(a =>
                            {
                                faceIdentifyCount++;
                                Bitmap detectBitmap = BitmapUtil.CaptureBitmap(tmpImage, _context?.FaceConfig?.DetectAreaWidth ?? _faceBitmapWidth, _context?.FaceConfig?.DetectAreaHeight ?? _faceBitmapHeight);
                                // Identification uses the cropped image and the configured
                                // threshold; each result carries a person_id and an optional tag.
                                IList<IdentifyItem> resultIdentifyItemList = _faceIdentify?.IdentifyFace(detectBitmap, this._faceIdentifyConfidence);
                                if (status == StatusEnum.Identify)
                                {
                                    // After Stop the start time is MaxValue, so elapsed time is
                                    // negative and late results from a cancelled run are ignored.
                                    if (DateTime.Now.Subtract(beginFaceDetectTime).TotalMilliseconds > 0)
                                    {
                                        if (resultIdentifyItemList.Count > 0)
                                        {
                                            lock (faceIdentifyDic)
                                            {
                                                // Each round adds one vote per returned person; when
                                                // one round returns several people, each gets a
                                                // vote.
                                                foreach (IdentifyItem item in resultIdentifyItemList)
                                                {
                                                    string identifyKey = item.person_id;
                                                    if (faceIdentifyDic.ContainsKey(identifyKey) == true)
                                                    {
                                                        faceIdentifyDic[identifyKey] = faceIdentifyDic[identifyKey] + 1;
                                                    }
                                                    else
                                                    {
                                                        faceIdentifyDic.Add(identifyKey, 1);
                                                        if (string.IsNullOrEmpty(item.tag) == false && !personTagDic.ContainsKey(identifyKey))
                                                        {
                                                            personTagDic.Add(identifyKey, item.tag);
                                                        }
                                                    }
                                                }
                                            }

                                            // Checked after every round so a member can be
                                            // accepted early. With the defaults, the third round
                                            // that returns the same person_id gives three votes
                                            // and ends the run with IdentifyOk.
                                            calcFaceResult();

                                            // The face image is stored when the count reaches
                                            // exactly 3 or 6, tagged with the first returned
                                            // person_id.
                                            if (faceIdentifyCount == _faceIdentifySameMaxCount || faceIdentifyCount == _faceIdentifyMaxCount)
                                            {
                                                _faceImageCollect?.Collect(detectBitmap.Clone() as Bitmap, string.Empty, "faces", resultIdentifyItemList[0].person_id);
                                            }
                                        }
                                        // After the last allowed round the phase closes, and the
                                        // final check reports IdentifyFail if no one reached the
                                        // vote threshold.
                                        if (faceIdentifyCount > _faceIdentifyMaxCount)
                                        {
                                            status = StatusEnum.IdentifyEnd;
                                            calcFaceResult(true);
                                        }
                                    }
                                }
                                detectBitmap?.Dispose();
                                tmpImage?.Dispose();
                            });
                        }
                        else
                        {
                            // Counts paced checks once no more rounds may be queued. With the 300
                            // ms rate, reaching 61 needs at least 18 seconds since identification
                            // began, and then the phase is forced to end.
                            faceIdentifyCount++;
                            if (faceIdentifyCount > 60)
                            {
                                status = StatusEnum.IdentifyEnd;
                                calcFaceResult(true);
                            }
                        }


                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Builds the set of people with at least _faceIdentifySameMaxCount votes, each mapped to
        /// its stored tag or an empty string. Any such person ends the run with IdentifyOk and the
        /// full set; with none, only a final call (identifyEnd true) reports IdentifyFail. Both
        /// reports need _detecting to be true and clear it, so a run gets one outcome.
        /// </summary>
        private void calcFaceResult(bool identifyEnd = false)
        {
            Dictionary<string, string> identifyOkDic = new Dictionary<string, string>();
            lock (faceIdentifyDic)
            {
                // Read under the same lock as the workers' updates, so counts do not change during
                // the scan.
                foreach (var key in faceIdentifyDic.Keys)
                {
                    if (faceIdentifyDic[key] >= _faceIdentifySameMaxCount)
                    {
                        identifyOkDic.Add(key, personTagDic.ContainsKey(key) ? personTagDic[key] : string.Empty);
                    }
                }
            }

            if (identifyOkDic.Count > 0)
            {
                // Set even when _detecting is already false, which stops further identification
                // rounds.
                status = StatusEnum.IdentifyEnd;
                if (_detecting == true)
                {
                    _detecting = false;
                    if (_callback != null && _callback.IsDisposed == false)
                    {
                        _callback?.HandleMemberDetect(MemberDetectStatusEnum.IdentifyOk, identifyOkDic, null, string.Empty);
                    }
                }
            }
            else if (identifyEnd == true)
            {
                if (_detecting == true)
                {
                    _detecting = false;
                    if (_callback != null && _callback.IsDisposed == false)
                    {
                        _callback?.HandleMemberDetect(MemberDetectStatusEnum.IdentifyFail, null, null, "未注册人脸会员");
                    }
                }
            }
        }

        /// <summary>
        /// 会员到店检测
        /// </summary>
        /// <param name="image"></param>
        private void memberComingDetectFrame(object sender, ref Bitmap image)
        {
            try
            {
                if (memberComingDetecting == false)
                {
                    // Checks are at least 1800 ms apart; the first one passes at once because the
                    // last time starts at MinValue.
                    if (DateTime.Now.Subtract(lastMemberComingDetectTime).TotalMilliseconds >= 1800)
                    {
                        lastMemberComingDetectTime = DateTime.Now;
                        // When ExistCustomerFunc is set and returns true, the arrival check is
                        // skipped, though the timestamp still advances.
                        if (_context.ExistCustomerFunc == null || _context.ExistCustomerFunc.Invoke() == false)
                        {
                            Bitmap tmpImage = image.Clone() as Bitmap;
                            ThreadPool.QueueUserWorkItem(a =>
                            {
                                // The busy flag is set inside the worker, so frames that arrive
                                // before the worker starts can still queue another check once 1800
                                // ms have passed.
                                memberComingDetecting = true;
                                Bitmap detectBitmap = BitmapUtil.CaptureBitmap(tmpImage, _context?.FaceConfig?.DetectAreaWidth ?? _faceBitmapWidth, _context?.FaceConfig?.DetectAreaHeight ?? _faceBitmapHeight);
                                bool detectedFace = _faceDetect?.DetectFace(ref detectBitmap) ?? false;
                                if (detectedFace == true)
                                {
                                    IList<IdentifyItem> resultIdentifyItemList = _faceIdentify?.IdentifyFace(detectBitmap, _faceIdentifyConfidence);
                                    if (resultIdentifyItemList.Count > 0)
                                    {
                                        // Only the first result is used. The same person is
                                        // announced again only after 10 seconds, while a different
                                        // person is announced right away.
                                        if (lastDetectedPersionID != resultIdentifyItemList[0].person_id || DateTime.Now.Subtract(lasetDetectedTime).TotalSeconds >= 10)
                                        {
                                            lastDetectedPersionID = resultIdentifyItemList[0].person_id;
                                            lasetDetectedTime = DateTime.Now;

                                            if (_callback != null && _callback.IsDisposed == false)
                                            {
                                                _callback.HandleMemberComingDetect(resultIdentifyItemList[0].person_id);
                                            }
                                            _faceImageCollect?.Collect(detectBitmap.Clone() as Bitmap, string.Empty, "faces", resultIdentifyItemList[0].person_id);
                                            // Pushing the timestamp 1800 ms ahead means the next
                                            // check waits about 3600 ms after a successful notice,
                                            // instead of 1800 ms otherwise.
                                            lastMemberComingDetectTime = DateTime.Now.AddMilliseconds(1800);
                                        }
                                    }
                                }
                                detectBitmap?.Dispose();
                                tmpImage?.Dispose();
                                memberComingDetecting = false;
                            });
                        }
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Polls for the configured camera every 500 ms until one with capabilities is found,
        /// logging any exception and trying again. The new device gets the same resolution rule as
        /// Init and its own PlayingFinished hook, so later disconnects trigger reconnect again.
        /// </summary>
        private void reconnect()
        {
            _reconnecting = true;
            while (_reconnecting)
            {
                try
                {
                    FilterInfoCollection videoDevices = new FilterInfoCollection(FilterCategory.VideoInputDevice);
                    for (int j = 0; j < videoDevices.Count; j++)
                    {
                        if (videoDevices[j].Name == _context.FaceConfig.Camera)
                        {
                            var videoCaptureDevice = new VideoCaptureDevice(videoDevices[j].MonikerString);
                            if (videoCaptureDevice.VideoCapabilities.Length > 0)
                            {
                                // Cleared once a usable device is found; the loop still sleeps
                                // once more before it exits.
                                _reconnecting = false;
                                var resolution = videoCaptureDevice.VideoCapabilities[videoCaptureDevice.VideoCapabilities.Length - 1];
                                foreach (var item in videoCaptureDevice.VideoCapabilities)
                                {
                                    if (item.FrameSize.Height == _faceBitmapHeight && item.FrameSize.Width == _faceBitmapWidth)
                                    {
                                        resolution = item;
                                    }
                                }

                                // The player is a control, so the source swap is marshalled to its
                                // thread with Invoke; when the player is null or InvokeRequired is
                                // false, the device is not attached to it.
                                if (_videoSourcePlayer != null && _videoSourcePlayer.InvokeRequired)
                                {
                                    _videoSourcePlayer.Invoke(new Action(() =>
                                    {
                                        // The old source is stopped before the new one is set, and
                                        // the handlers are removed and re-added so each stays
                                        // attached exactly once.
                                        this._videoSourcePlayer.Stop();
                                        this._videoSourcePlayer.SignalToStop();
                                        this._videoSourcePlayer.WaitForStop();
                                        this._videoSourcePlayer.VideoSource = videoCaptureDevice;
                                        this._videoSourcePlayer.Start();

                                        //移除事件
                                        this._videoSourcePlayer.NewFrame -= memberDetectFrame;
                                        //添加事件
                                        this._videoSourcePlayer.NewFrame += memberDetectFrame;

                                        if ((_context?.FaceConfig?.MemberComingNotify ?? false) == true ||
                                (_context?.ShowMemberSearch ?? false) == true)
                                        {
                                            //移除事件
                                            this._videoSourcePlayer.NewFrame -= memberComingDetectFrame;
                                            //添加事件
                                            this._videoSourcePlayer.NewFrame += memberComingDetectFrame;
                                        }
                                    }));
                                }
                                videoCaptureDevice.PlayingFinished += VideoCaptureDevice_PlayingFinished;
                            }
                        }
                    }
                }
                catch(Exception ex)
                {
                    LoggerFactory.GetLogger().ErrorAsync(ex.Message);
                }
                System.Threading.Thread.Sleep(500);
            }
        }
        #endregion

        /// <summary>
        /// Phases of the frame state machine: Detect looks for any face and Identify collects
        /// identity votes. Close is the state before Detect and after Stop; in Close, DetectFail
        /// and IdentifyEnd the detect handler queues no more work.
        /// </summary>
        enum StatusEnum
        {
            Close,
            Detect,
            DetectFail,
            Identify,
            IdentifyEnd
        }
    }
}
