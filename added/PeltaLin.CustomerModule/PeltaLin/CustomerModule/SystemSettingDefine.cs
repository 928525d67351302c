using PeltaLin.Domain.Objects;

namespace PeltaLin.CustomerModule
{
    /// <summary>
    /// Setting keys of the member face search, as numbers the callers cast to SystemSettingKey (written from
    /// SelectCustomerView1): FaceDetect is the face recognition switch (FaceAIOpen), ScanTime the failed tries before
    /// the search stops (FaceRetryTimes, "3" by default).
    /// </summary>
    public static class SystemSettingDefine
    {
        public static class PeltalinFaceDetect
        {
            public const int FaceDetect = (int)SystemSettingKey.FaceAIOpen;
            public const int ScanTime = (int)SystemSettingKey.FaceRetryTimes;
        }
    }
}
