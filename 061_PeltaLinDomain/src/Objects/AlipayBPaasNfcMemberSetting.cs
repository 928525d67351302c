/*
 * Holds one stored NFC member setting row, keyed by a long Id and a user id, with string merchant,
 * template and app identifiers and its creation and update times; the static Create factory builds
 * it from a DataRow.
 */
namespace PeltaLin.Domain.Objects
{
    using Newtonsoft.Json;
    using PeltaLin.Infrastructure.Data;
    using PeltaLin.Infrastructure.Extensions;
    using System;
    using System.Data;
    using PeltaLin.Domain;
    using PeltaLin.Infrastructure.Data.SqlBuilder;
    using PeltaLin.Infrastructure.Data.SqlBuilder.Select;
    using PeltaLin.Infrastructure.Data.SqlBuilder.Insert;
    using PeltaLin.Infrastructure.Data.SqlBuilder.Update;

    public class AlipayBPaasNfcMemberSetting
    {
        public long Id { get; set; }
        public int userId { get; set; }
        public string merId { get; set; }
        public string templateId { get; set; }
        public string spiAppId { get; set; }
        public string appId { get; set; }
        public DateTime createDateTime { get; set; }
        public DateTime updateDateTime { get; set; }

        /// <summary>
        /// Reads each column by name through the GetValue extension, so the row must carry id,
        /// userId, appId, merId, spiAppId, templateId, updateDateTime and createDateTime; the
        /// lower-case "id" column fills the Pascal-case Id.
        /// </summary>
        public static AlipayBPaasNfcMemberSetting Create(DataRow row) =>
            new AlipayBPaasNfcMemberSetting
            {
                Id = row.GetValue<long>("id"),
                userId = row.GetValue<int>("userId"),
                appId = row.GetValue<string>("appId"),
                merId = row.GetValue<string>("merId"),
                spiAppId = row.GetValue<string>("spiAppId"),
                templateId = row.GetValue<string>("templateId"),
                updateDateTime = row.GetValue<DateTime>("updateDateTime"),
                createDateTime = row.GetValue<DateTime>("createDateTime")
            };
    }

}
