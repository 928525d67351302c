/*
 * Maps a first-level industry version and an optional second-level version to one integer industry
 * number. The first switch picks a base number from the first-level version. The second switch
 * overwrites that number whenever the second-level version is listed, so a listed second level
 * always wins. ChinaeseFood forces the ChineseFood second level, so it yields 10202 whatever
 * second level is passed.
 */
namespace PeltaLin.Domain.Objects
{
    public static class MainSiteIndustry
    {
        public static int GetIndustryNumber(IndustryVersion version, SecondIndustryVersion? secondIndustryVersion)
        {
            int industryNumber;
            // Base number from the first-level version alone.
            switch (version)
            {
                case IndustryVersion.Retail:
                    industryNumber = 101;
                    break;
                case IndustryVersion.Catering:
                    industryNumber = 102;
                    break;
                case IndustryVersion.Apparel:
                    industryNumber = 103;
                    break;
                case IndustryVersion.LifeService:
                    industryNumber = 104;
                    break;
                case IndustryVersion.MotherAndBaby:
                    industryNumber = 105;
                    break;
                case IndustryVersion.Pet:
                    industryNumber = 106;
                    break;
                case IndustryVersion.Baking:
                    industryNumber = 107;
                    break;
                case IndustryVersion.Leisure:
                    industryNumber = 108;
                    break;
                case IndustryVersion.Piano:
                    industryNumber = 109;
                    break;
                case IndustryVersion.Fresh:
                    industryNumber = 111;
                    break;
                case IndustryVersion.ChinaeseFood:
                    // 中餐一级行业会自动落到中餐二级行业。
                    secondIndustryVersion = SecondIndustryVersion.ChineseFood;
                    // Set here too, though the second switch assigns the same value through the
                    // forced second level.
                    industryNumber = 10202;
                    break;
                // Any first-level value not listed above gets the same number as Retail.
                default:
                    industryNumber = 101;
                    break;
            }

            // The override ignores the first-level version: Retail with PetHospital gives 10602,
            // while Pet with null gives 106.
            switch (secondIndustryVersion)
            {
                // Normal, null and any unlisted second-level value leave the base number
                // unchanged.
                case SecondIndustryVersion.Normal:
                    break;
                case SecondIndustryVersion.Market:
                    industryNumber = 10101;
                    break;
                case SecondIndustryVersion.PetHospital:
                    industryNumber = 10602;
                    break;
                case SecondIndustryVersion.AgriculturalTrade:
                    industryNumber = 11102;
                    break;
                case SecondIndustryVersion.FreshMarket:
                    industryNumber = 11103;
                    break;
                case SecondIndustryVersion.PostpartumRecovery:
                    industryNumber = 10502;
                    break;
                case SecondIndustryVersion.BabySwimming:
                    industryNumber = 10503;
                    break;
                case SecondIndustryVersion.DigitJuicer:
                    industryNumber = 10102;
                    break;
                case SecondIndustryVersion.HairDresser:
                    industryNumber = 10803;
                    break;
                case SecondIndustryVersion.Cosmetology:
                    industryNumber = 10802;
                    break;
                case SecondIndustryVersion.Composite:
                    industryNumber = 10804;
                    break;
                case SecondIndustryVersion.ChineseFood:
                    industryNumber = 10202;
                    break;
                case SecondIndustryVersion.BoutiqueStores:
                    industryNumber = 10104;
                    break;
                case SecondIndustryVersion.MotherAndBabyMonopoly:
                    industryNumber = 10501;
                    break;
                case SecondIndustryVersion.BabyCottonProducts:
                    industryNumber = 10504;
                    break;
                case SecondIndustryVersion.BuggiesToys:
                    industryNumber = 10505;
                    break;
                case SecondIndustryVersion.FreshMarketWisdom:
                    industryNumber = 11107;
                    break;
                case SecondIndustryVersion.CommunityFresh:
                    industryNumber = 11108;
                    break;
                case SecondIndustryVersion.HalogenCookedFood:
                    industryNumber = 11104;
                    break;
                case SecondIndustryVersion.ChineseBaking:
                    industryNumber = 10701;
                    break;
                case SecondIndustryVersion.Fruit:
                    industryNumber = 11101;
                    break;
                case SecondIndustryVersion.ScaleRetail:
                    industryNumber = 11105;
                    break;
                case SecondIndustryVersion.OldPeople:
                    industryNumber = 10506;
                    break;
            }
            // Result is either a first-level number from the first switch or a second-level number
            // from the second.
            return industryNumber;
        }
    }
}
