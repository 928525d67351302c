/*
 * Chooses a recognition service implementation from an AISettingsEnum scan type. Fresh produce and
 * retail map to AIRecognitionNoBorderService, while baking, dishes and plate map to
 * AIRecognitionWithBorderService. The two Create overloads use the same mapping. One reads the
 * current static setting and the other takes the value as a parameter.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services.Implementations;
using PeltaLin.Domain.Services.Implementations.AI;

namespace PeltaLin.Domain.Services
{
   /// <summary>
   /// Each call builds a new service; nothing is cached between calls.
   /// </summary>
   public  class AIRecognitionServiceFactory
    {
        /// <summary>
        /// 创建AI识别服务
        /// </summary>
        public static IAIRecognitionService Create()
        {
            IAIRecognitionService service = null;
            // Read at call time, so the result follows whatever scan type is set at that moment.
            switch (AIProductExpandServicesV4.AIScanEnumType)
            {
                //新鲜果蔬
                case AISettingsEnum.AIFreshDllV4:
                //零售识别
                case AISettingsEnum.AIRetailDllV4:
                    service = new AIRecognitionNoBorderService();
                    break;
                //烘焙
                case AISettingsEnum.AIBakingDllV4:
                //热食档（菜肴）
                case AISettingsEnum.AIDishesDllV4:
                //餐厅盘点
                case AISettingsEnum.AIPlateDllV4:
                    service = new AIRecognitionWithBorderService();
                    break;
            }
            // Stays null for any enum value not listed above, so callers receive null rather than
            // an exception.
            return service;
        }

        /// <summary>
        /// 创建AI识别服务
        /// </summary>
        public static IAIRecognitionService Create(AISettingsEnum aISettingsEnum)
        {
            // Same mapping as the parameterless overload, driven by the argument instead of the
            // global setting.
            IAIRecognitionService service = null;
            switch (aISettingsEnum)
            {
                //新鲜果蔬
                case AISettingsEnum.AIFreshDllV4:
                //零售识别
                case AISettingsEnum.AIRetailDllV4:
                    service = new AIRecognitionNoBorderService();
                    break;
                //烘焙
                case AISettingsEnum.AIBakingDllV4:
                //热食档（菜肴）
                case AISettingsEnum.AIDishesDllV4:
                //餐厅盘点
                case AISettingsEnum.AIPlateDllV4:
                    service = new AIRecognitionWithBorderService();
                    break;
            }
            return service;
        }
    }
}
