/*
 * JSON shapes for ticket search. One type is a set of boolean switches that select which optional
 * sections a query includes. The other is a next-consumption reminder record. Every reminder field
 * is nullable, so a value missing from the JSON stays null.
 */
using System;
using Newtonsoft.Json;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Each flag defaults to false, so a freshly built model asks for none of the optional
    /// sections.
    /// </summary>
    [Serializable]
    public class TicketQuerySearchRequireFieldsModel
    {
        /// <summary>
        /// 是否需要下次消费提醒
        /// </summary>
        [JsonProperty("requireNextConsumptionReminders")]
        public bool RequireNextConsumptionReminders { get; set; }

        /// <summary>
        /// 桌台区域、餐台号和就餐人数信息
        /// </summary>
        [JsonProperty("requireTicketOnTableAndMealFee")]
        public bool RequireTicketOnTableAndMealFee { get; set; }

        /// <summary>
        /// 真实产品ID、产品序号关系集合
        /// </summary>
        [JsonProperty("requireProductSnLog")]
        public bool RequireProductSnLog { get; set; }

        /// <summary>
        /// 消费券订单明细
        /// </summary>
        [JsonProperty("requireSpendDetails")]
        public bool RequireSpendDetails { get; set; }

        /// <summary>
        /// 是否获取打包产品详情，不勾选的时候打包产品子项不在单品信息列表里面显示
        /// </summary>
        [JsonProperty("requirePackageItem")]
        public bool RequirePackageItem { get; set; }

        /// <summary>
        /// 是否需要获取所在分组
        /// </summary>
        [JsonProperty("requireTicketGroup")]
        public bool RequireTicketGroup { get; set; }
    }

    [Serializable]
    public class TicketQuerySearchNextConsumptionReminderModel
    {
        /// <summary>
        /// The JsonProperty names here mix all-lowercase and camelCase spellings. Keep each one
        /// exactly as written, because renaming a C# property does not change its JSON name.
        /// </summary>
        [JsonProperty("id")]
        public long? Id { get; set; }

        [JsonProperty("userid")]
        public long? UserId { get; set; }

        [JsonProperty("ticketuid")]
        public long? TicketUid { get; set; }

        [JsonProperty("customeruid")]
        public long? CustomerUid { get; set; }

        [JsonProperty("datetime")]
        public DateTime? DateTime { get; set; }

        [JsonProperty("nextconsumptiontime")]
        public DateTime? NextConsumptionTime { get; set; }

        [JsonProperty("remark")]
        public string Remark { get; set; }

        [JsonProperty("uid")]
        public long? Uid { get; set; }

        [JsonProperty("ticketItemId")]
        public long? TicketItemId { get; set; }

        [JsonProperty("petName")]
        public string PetName { get; set; }

        [JsonProperty("productBarcode")]
        public string ProductBarcode { get; set; }

        [JsonProperty("productUid")]
        public long? ProductUid { get; set; }

        /// <summary>
        /// 0国家补贴下次打疫苗，1专属领取下次驱虫，2统一回访下次免疫
        /// </summary>
        [JsonProperty("remindType")]
        public int? RemindType { get; set; }
    }
}
