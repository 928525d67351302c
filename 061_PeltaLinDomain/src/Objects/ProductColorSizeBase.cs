/*
 * Serializable API model for a color or size definition with id, owner userId, name, number,
 * pinyin and an optional sort number.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class ProductColorSizeBase: BaseApiModel
    {
        public int id { get; set; }

        public int userId { get; set; }

        /// <summary>
        /// 类型 0=颜色；1=规格；
        /// </summary>
        public int type { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string name { get; set; }

        public string number { get; set; }

        public string pinyin { get; set; }

        public int? sortNo { get; set; }
    }
}
