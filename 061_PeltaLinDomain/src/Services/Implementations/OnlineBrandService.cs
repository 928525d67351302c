/*
 * Supplies brand (order-table) numbers and brand settings for online mode. Numbers come from the
 * ticket service and fall back to the last four characters of the input when generation fails.
 * Settings are a fixed default object built on each call. Checking or saving settings always
 * reports success without storing anything.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;


namespace PeltaLin.Domain.Services.Implementations
{
    public class OnlineBrandService : IBrandService
    {
        public OnlineBrandService()
        { 
            IsCompatibilityMode = false;
        }

        private ISystemSettingRepository _settingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);

        public bool IsCompatibilityMode
        {
            get;
            private set;
        }

        public bool CheckBrandSettings(Domain.Objects.Payments.BrandSettings brandSettings, out string error)
        {
            // Accepts any settings and reports no error.
            error = string.Empty;
            return true;
        }

        public string GenerateBrandNumber(string ticketSn)
        {
            var ticketService = ObjectsContainer.GetObject<ITicketServices>(false);
            string orderTableNumber = string.Empty;
            string outMessage = string.Empty;

            // On success the generated number is returned as is; on failure the out message is
            // discarded.
            var result = ticketService.GenerateOrderTableNumber(ticketSn, out orderTableNumber, out outMessage);
            if (result)
                return orderTableNumber;

            // The fallback needs at least four characters, otherwise Substring throws; for example
            // "A1234567" yields "4567".
            orderTableNumber = ticketSn.Substring(ticketSn.Length - 4);
            return orderTableNumber;
        }

        public string GenerateBrandNumberForWebOrder(string webOrderNo, string orderSource)
        {
            var ticketService = ObjectsContainer.GetObject<ITicketServices>(false);
            string orderTableNumber = string.Empty;
            string outMessage = string.Empty;

            // Works the same as GenerateBrandNumber, but also passes the order source to the
            // ticket service.
            var result = ticketService.GenerateOrderTableNumber(webOrderNo, orderSource, out orderTableNumber, out outMessage);
            if (result)
                return orderTableNumber;

            orderTableNumber = webOrderNo.Substring(webOrderNo.Length - 4);
            return orderTableNumber;
        }

        public Domain.Objects.Payments.BrandSettings GetBrandSettings()
        {
            // Defaults: numbers range from 1 to 9999, there is no prefix, and the display box,
            // setting content and auto-generation are all switched off.
            var brandSettings = new Objects.Payments.BrandSettings();
            brandSettings.BrandMinValue = 1;
            brandSettings.BrandMaxValue = 9999;
            brandSettings.BrandPrefix = string.Empty;
            brandSettings.IsDisplayBrandBoxEnabled = false;
            brandSettings.IsDisplayBrandSettingContent = false;
            brandSettings.IsAutoGenerateBrandEnabled = false;

            return brandSettings;
        }

        public bool SaveBrandSettings(Domain.Objects.Payments.BrandSettings brandSettings, out string error)
        {
            error = string.Empty;
            return true;
        }
    }
}
