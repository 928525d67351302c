/*
 * Print instruction kinds. The values cover 0 to 8 once each, though Temporary, at 8, is listed
 * second.
 */
namespace PeltaLin.Domain.Objects
{
    public enum PrintTypeEnum
    {
        Drive = 0,//非POS方式指令打印
        Temporary = 8,//临时指令模板（收银标签）
        Instruction = 1, //POS方式指令打印
        PRINT = 2,
        PREVIEW = 3,
        LABEL_LABEL_PITN = 4,
        ONLY_SAVE_2_BMPFILE = 5,
        Inventory = 6,
        RMLabel = 7,
    }
}
