namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Drive = 0 means non-POS instruction printing; Instruction = 1 means POS instruction
    /// printing.
    /// </summary>
    public enum PrintTypeEnum
    {
        Drive = 0,//非POS方式指令打印
        Instruction = 1//POS方式指令打印
    }
}
