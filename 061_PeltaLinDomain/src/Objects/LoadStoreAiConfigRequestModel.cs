/*
 * Requests the store AI configuration, returned as rows that pair a config type number with a
 * string value.
 */
namespace PeltaLin.Domain.Objects
{
    public class LoadStoreAiConfigRequestModel : BaseApiModel
    {
    }

    public class LoadStoreAiConfigResponseModel
    {
        public int id { get; set; }

        public int userId { get; set; }

        public int configTypeNumber { get; set; }

        public string configValue { get; set; }
    }
}
