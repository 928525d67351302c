/*
 * Supplies brand-number settings and numbers for an online setup. The settings are fixed except
 * the display flag, which is read from and saved to the system setting repository as "1" or "0".
 * Numbers come from the ticket web service. If that fails, the user can accept a fallback number
 * built from the ticket serial.
 */
using PeltaLin.Domain.Objects.Payments;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using PeltaLin.Domain.Services;

namespace PeltaLin.PaymentModule.Implementations
{
    public class OnlineBrandService : IBrandService
    {
        /// <summary>
        /// Resolved from the container once, when the instance is created; both GetBrandSettings
        /// and SaveBrandSettings use it.
        /// </summary>
        ISystemSettingRepository _settingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();

        public OnlineBrandService()
        {
            IsCompatibilityMode = false;

        }

        public bool IsCompatibilityMode
        {
            get;
            private set;
        }

        /// <summary>
        /// Accepts any settings unchecked, always returning true with an empty error.
        /// </summary>
        public bool CheckBrandSettings(BrandSettings brandSettings, out string error)
        {
            error = string.Empty;
            return true;
        }

        public string GenerateBrandNumber(string ticketSn)
        {
            ITicketServices webApi = ObjectsContainer.GetObject<ITicketServices>();
            string brandNum = string.Empty, outTableNo = string.Empty;
            if (webApi.GenerateOrderTableNumber(ticketSn, out brandNum, out outTableNo))
            {
                return brandNum;
            }
            else
            {
                if (ObjectsContainer.GetObject<IMessageController>().OKCancel("从服务端获取牌号失败，请手动确认此订单的牌号".Localize(), null, "按POS端设置的牌号规则生成牌号".Localize(),"手动填写".Localize()) == MessageBoxResult.OK)
                {
                    // Takes the serial's last four characters, e.g. "AB120017" gives "0017"; a
                    // serial shorter than four characters throws ArgumentOutOfRangeException.
                    brandNum = ticketSn.Substring(ticketSn.Length - 4);
                    return brandNum;
                }
                // Cancel yields an empty string rather than a number.
                return string.Empty;
            }
        }

        public BrandSettings GetBrandSettings()
        {
            return new BrandSettings()
            {
                BrandMinValue=1,
                BrandMaxValue=9999,
                BrandPrefix=string.Empty,
                IsDisplayBrandBoxEnabled = _settingRepository.GetValue(SystemSettingKey.BrandDisplay, "") == "1",
                IsDisplayBrandSettingContent=false,
                IsAutoGenerateBrandEnabled=true
            };
        }

        public bool SaveBrandSettings(BrandSettings brandSettings, out string error)
        {
            error = string.Empty;
            // Only the display flag is persisted; every other field of brandSettings is ignored.
            _settingRepository.Set(SystemSettingKey.BrandDisplay, brandSettings.IsDisplayBrandBoxEnabled ? "1" : "0");
            return true;
        }
    }
}
