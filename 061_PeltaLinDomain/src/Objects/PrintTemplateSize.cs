/*
 * Ticket template widths; zero, the default, is the 58 mm size.
 */
namespace PeltaLin.Domain.Objects
{
    public enum PrintTemplateSize
    {
        Ticket58 = 0, //58mm小票
        Ticket80 = 1,//80mm小票
        Ticket110 = 2,//110mm小票
    }
}
