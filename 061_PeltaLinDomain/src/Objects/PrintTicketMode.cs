/*
 * Receipt print modes; the zero default value means no printing.
 */
namespace PeltaLin.Domain.Objects
{
    public enum PrintTicketMode
    {
        //不打印
        NoPrint = 0,

        //自动打印
        AutoPrint = 1,

        //手动打印
        ManualPrint = 2
    }
}
