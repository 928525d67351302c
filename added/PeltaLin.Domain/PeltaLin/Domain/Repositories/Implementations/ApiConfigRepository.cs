using System;
using System.Data.SQLite;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>
    /// The store's service settings synced as 人脸识别配置项 (table apiConfig: typeNumber, customJson):
    /// the raw JSON of one kind, and the face recognition and product recognition settings read from
    /// it. A kind the store has not set gives null text and a closed (IsOpen 0) setting. The kind
    /// numbers are chosen here (no part holds them).
    /// </summary>
    public class ApiConfigRepository : IApiConfigRepository
    {
        /// <summary>Kind of the product recognition settings.</summary>
        public const int ProductIdentificationConfigType = 1;

        /// <summary>Kind of the face recognition settings.</summary>
        public const int FaceConfigType = 2;

        public string GetValue(int key)
        {
            return PosDbRows.Query<ApiConfig>("SELECT * FROM apiConfig WHERE typeNumber = @typeNumber", new SQLiteParameter("@typeNumber", key))
                .Select(c => c.CustomJson).FirstOrDefault();
        }

        public ProductIdentificationConfigModel GetProductConfig()
        {
            return Read<ProductIdentificationConfigModel>(ProductIdentificationConfigType);
        }

        public FaceConfigModel GetFaceConfig()
        {
            return Read<FaceConfigModel>(FaceConfigType);
        }

        private T Read<T>(int type) where T : class, new()
        {
            string json = GetValue(type);
            if (string.IsNullOrEmpty(json))
            {
                return new T();
            }
            try
            {
                return JsonHelper.ToObject<T>(json) ?? new T();
            }
            catch (Exception ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("解析接口配置失败：" + json, ex);
                return new T();
            }
        }
    }
}
