/*
 * Holds one image library sample with owner and collector ids, barcode, status ints, timestamps
 * and a feature string, built from a data row by Create. Newtonsoft serializes the public
 * properties except productName. Create does not set ImageBuffer, so it stays null until a caller
 * assigns it. AIProductKnowledgeModel.Build then falls back to a file named by imageId.
 */
using Newtonsoft.Json;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Data;

namespace PeltaLin.Domain.Objects {
    public class AIProductImageCloud {

        /// <summary>
        /// 图片识别库的id
        /// </summary>
        public long id {
            get;
            set;
        }
        /// <summary>
        /// 该知识图谱中的商品归属于userId（老板账号）
        /// </summary>
        public long userId {
            get;
            set;
        }
        /// <summary>
        /// 在公有云上保存，唯一的标识
        /// </summary>
        public string imageId {
            get;
            set;
        }
        /// <summary>
        /// 该图片中的商品的条码
        /// </summary>
        public string barcode {
            get;
            set;
        }

        public int approveStatus {
            get;
            set;
        }

        public int isDelete {
            get;
            set;
        }

        public byte[] ImageBuffer {
            get;
            set;
        }

        public DateTime createdDatetime {
            get;
            set;
        }

        public DateTime updatedDatetime {
            get;
            set;
        }

        public long collectUserId {
            get;
            set;
        }
        /// <summary>
        /// 深度学习算法样本特征值
        /// </summary>
        public string feature { get; set; }

        /// <summary>
        /// Ignored both when writing and when reading JSON. productName is therefore filled only
        /// from the local row and is lost in any JSON round trip.
        /// </summary>
        [JsonIgnore]
        public string productName { get; set; }

        /// <summary>
        /// productName is read here even though it never travels in JSON. ImageBuffer is the only
        /// property not filled from the row.
        /// </summary>
        internal static AIProductImageCloud Create(DataRow row) {
            return new AIProductImageCloud {
                id = row.GetValue<long>("id"),
                userId = row.GetValue<long>("userId"),
                collectUserId = row.GetValue<long>("collectUserId"),
                imageId = row.GetValue<string>("imageId"),
                barcode = row.GetValue<string>("barcode"),
                approveStatus = row.GetValue<int>("approveStatus"),
                isDelete = row.GetValue<int>("isDelete"),
                createdDatetime = row.GetValue<DateTime>("createdDatetime"),
                updatedDatetime = row.GetValue<DateTime>("updatedDatetime"),
                productName = row.GetValue<string>("productName"),
                feature = row.GetValue<string>("feature"),
            };
        }
    }
}
