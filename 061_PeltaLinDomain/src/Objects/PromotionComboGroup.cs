/*
 * Describes a combo promotion group, a named bundle with a combo price that is tied to one
 * promotion rule, along with display, third-party SKU and online-ordering settings. Six properties
 * sit on private backing fields and the rest are auto-properties, with no checks in either kind.
 * Create builds an instance from a DataRow of the local table.
 */
using Newtonsoft.Json;
using System;
using System.Data.SQLite;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Extensions;
using System.Data;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 组合促销分类实体类
    /// </summary>
    [Serializable]
    public class PromotionComboGroup
    {
        private Int64 _uId;
        private Int64 _userId;
        private Int64 _promotionRuleUId;
        private String _comboName;
        private decimal _comboPrice;
        //0：在组合分类下
        //1:在产品分类下
        private Int32 _showInCategory;


        /// <summary>
        /// uid
        /// </summary>
        public Int64 uid
        {
            // The setters write straight to the backing fields, so no value is checked or
            // normalized on assignment.
            get { return _uId; }
            set { _uId = value; }
        }
        /// <summary>
        /// 用户id
        /// </summary>
        public Int64 userId
        {
            get { return _userId; }
            set { _userId = value; }
        }
        /// <summary>
        /// 对应的促销活动id
        /// </summary>
        public Int64 promotionRuleUId
        {
            // The promotion rule is referenced only by its uid, with no object reference.
            get { return _promotionRuleUId; }
            set { _promotionRuleUId = value; }
        }
        /// <summary>
        /// 组合分类名称
        /// </summary>
        public String comboName
        {
            get { return _comboName; }
            set { _comboName = value; }
        }
        /// <summary>
        /// 组合金额
        /// </summary>
        public decimal comboPrice
        {
            get { return _comboPrice; }
            set { _comboPrice = value; }
        }
        /// <summary>
        /// 显示类别。1.在产品分类下 0.在组合促销分类下
        /// </summary>
        public Int32 showInCategory
        {
            get { return _showInCategory; }
            set { _showInCategory = value; }
        }

        /// <summary>
        /// 微商城图片路径
        /// </summary>
        public String defaultImagePath { get; set; }

        /// <summary>
        /// 第三方平台SKU编码
        /// </summary>
        public String thirdPartySkuCode { get;set; }
        
        /// <summary>
        /// 在线点餐分类id
        /// </summary>
        public long? comboCategoryUid{ get;set; }
        
        /// <summary>
        /// 允许在收银系统修改组合价格
        /// </summary>
        public int? allowPosChangePrice{ get;set; }

        /// <summary>
        /// Reads the ten columns; uid comes from a column named uId, while comboCategoryUid and
        /// allowPosChangePrice go through GetNullableValue into their nullable properties.
        /// </summary>
        internal static PromotionComboGroup Create(DataRow row)
        {
            return new PromotionComboGroup()
            {
                uid = row.GetValue<long>("uId"),
                comboName = row.GetValue<string>("comboName"),
                comboPrice = row.GetValue<decimal>("comboPrice"),
                defaultImagePath = row.GetValue<string>("defaultImagePath"),
                promotionRuleUId = row.GetValue<long>("promotionRuleUId"),
                showInCategory = row.GetValue<int>("showInCategory"),
                userId = row.GetValue<long>("userId"),
                thirdPartySkuCode = row.GetValue<string>("thirdPartySkuCode"),
                comboCategoryUid = row.GetNullableValue<long>("comboCategoryUid"),
                allowPosChangePrice = row.GetNullableValue<int>("allowPosChangePrice"),
            };
        }
    }
}
