/*
 * Recognises one special sales edition by exact comparison of the application edition string, and
 * for that edition switches on a system setting.
 */
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;


namespace PeltaLin.Domain.Objects
{
    public static class PosClientContextWelvebex
    {
        private const string WelvebexApplicationEdition = "PC_POS_Special_welvebex";

        /// <summary>
        /// 是否特供销售版，使用者：PosTouch.exe
        /// </summary>
        public static bool Enabled
        {
            get { return IsEnabled(PosClientContext.ApplicationEdition); }
        }

        /// <summary>
        /// 是否特供销售版，使用者：PosMini.exe
        /// </summary>
        public static bool IsEnabled(string applicationEdition)
        {
            // The comparison is exact and case-sensitive, so a null or differently cased edition
            // is not enabled.
            return applicationEdition == WelvebexApplicationEdition;
        }

        /// <summary>
        /// 对特供销售版：开启小键盘自动学习
        /// </summary>
        public static void ResetAISacnAutoStudySetting()
        {
            // Does nothing in other editions. Otherwise it gets the repository from
            // ObjectsContainer and writes "1" to AISacnAutoStudy.
            if (Enabled)
            {
                var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
                systemSettingRepository.Set(SystemSettingKey.AISacnAutoStudy, "1", "");
            }
        }
    }
}
