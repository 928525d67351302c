namespace PeltaLin.Domain.Objects
{
    public enum AISettingsEnum
    {

        /// <summary>
        /// Values 1 and 3 are unused; 0 turns AI off, so an unset setting reads as Close.
        /// </summary>
        Close = 0,
        AcceleratorCard = 2,//AI加速卡
        AIFreshDll = 4,//生鲜AI本地库
        AIRetailDll = 5,//零售AI本地库
        AIFreshDllV4 = 6,//生鲜AI本地库
        AIBakingDllV4 = 7,//烘焙AI本地库
        AIDishesDllV4 = 8,//中式AI本地库
        AIPlateDllV4 = 9,//搜品AI本地库
        AIRetailDllV4 = 10,//零售AI本地库
        // Members the product module's AI selectors name (053): the cloud recognition clients and the search modes.
        AliBabaClient = 11,
        HuaweiClient = 12,
        PossaPanff = 13,
        OndimensionalCode = 14,
        SuperMarketAIDVICE = 15,//商超AI识别设备 (the selling page's product buttons name it; next free number, wt-ptshop)
    
    }
}
