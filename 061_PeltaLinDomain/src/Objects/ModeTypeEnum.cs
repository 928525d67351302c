/*
 * Mode kinds: None is zero, then the values jump to 6–9 and then to 12.
 */
namespace PeltaLin.Domain.Objects
{
    //模式类型
    public enum ModeTypeEnum
    {
        None = 0,

        //生鲜模式
        AIFreshDllV4 = 6,
        AIDishesDllV4 = 7,
        AIPlateDllV4 = 8,
        AIBakingDllV4 = 9,

        //零售模式
        AIRetailDllV4 = 12,


    }
}
