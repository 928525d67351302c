/*
 * Edition type numbers, each tagged with an EnumDescription that holds its Chinese display name.
 * The 800-812 range covers mini-program industry standard editions. 1400, 2001 and 2400 are the
 * baking AI, catering AI and dine-in editions.
 */
using PeltaLin.Infrastructure.Attributes;

namespace PeltaLin.Domain.Objects
{
    public enum VipTypeNumber
    {
        [EnumDescription("正餐")]
        ChineseFood = 2400, // 0x00000960
        [EnumDescription("烘焙AI半自助")]
        BakingAI = 1400, // 0x00000578
        [EnumDescription("餐饮AI半自助")]
        CateringAI = 2001, // 0x000007D1
        [EnumDescription("小程序-通用标准版")]
        All = 800, // 0x00000320
        [EnumDescription("小程序-零售行业标准版")]
        Retail = 801, // 0x00000321
        [EnumDescription("小程序-餐饮行业标准版")]
        Catering = 802, // 0x00000322
        [EnumDescription("小程序-服装鞋帽标准版")]
        Apparel = 803, // 0x00000323
        [EnumDescription("小程序-生活服务标准版")]
        LifeService = 804, // 0x00000324
        [EnumDescription("小程序-母婴行业标准版")]
        MotherAndBaby = 805, // 0x00000325
        [EnumDescription("小程序-宠物行业标准版")]
        Pet = 806, // 0x00000326
        [EnumDescription("小程序-烘焙行业标准版")]
        Baking = 807, // 0x00000327
        /// <summary>
        /// Values do not follow declaration order: Piano is 812, but Leisure (808) and Fresh (811)
        /// come after it.
        /// </summary>
        [EnumDescription("小程序-艺培行业标准版")]
        Piano = 812, // 0x0000032C
        [EnumDescription("小程序-美业休闲标准版")]
        Leisure = 808, // 0x00000328
        [EnumDescription("小程序-生鲜称重标准版")]
        Fresh = 811, // 0x0000032B
    }
}
