using System;
using System.Collections.Generic;
using System.Data;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// A command of the AI tool to this till (a 4100 message, kept in the AIToolSyncMessage table):
    /// the command (get_train_data, del_train_data, add_train_data ...) with its barcodes (param) or,
    /// for the V4 recogniser, its images by barcode, url and model type (paramV4). Both lists are
    /// stored as JSON text.
    /// </summary>
    [Serializable]
    public class AIToolSyncMessage
    {
        public long uid { get; set; }

        public string cmd { get; set; }

        public List<string> param { get; set; }

        public List<AIToolSyncMessageParamV4> paramV4 { get; set; }

        /// <summary>The fresh-food recognition mappings a "del_fresh_mapping" command names (by clickResult).</summary>
        public List<AIProductMapping> aiFreshMapping { get; set; }

        public DateTime createDateTime { get; set; }

        internal static AIToolSyncMessage Create(DataRow row)
        {
            return new AIToolSyncMessage
            {
                uid = row.GetValue<long>("uid"),
                cmd = row.GetValue<string>("cmd"),
                param = row.GetJsonValue<List<string>>("param", null),
                paramV4 = row.GetJsonValue<List<AIToolSyncMessageParamV4>>("paramV4", null),
                createDateTime = row.GetValue<DateTime>("createDateTime")
            };
        }
    }

    /// <summary>
    /// One image of a V4 command: the product's barcode, the image's url and the model type it is for.
    /// </summary>
    [Serializable]
    public class AIToolSyncMessageParamV4
    {
        public string barcode { get; set; }

        public string url { get; set; }

        public int modeltype { get; set; }
    }
}
