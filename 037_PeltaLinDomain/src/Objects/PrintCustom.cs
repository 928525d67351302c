/*
 * A static, replaceable instance whose virtual print methods are empty unless a subclass overrides
 * them.
 */
namespace PeltaLin.Domain.Objects
{
    public class PrintCustom
    {
        /// <summary>
        /// This stays null until some code assigns it.
        /// </summary>
        public static PrintCustom Current { get; set; }

        public virtual void PrintTicket(object temp)
        {
        }

        public virtual void PrintTag(object temp)
        {
        }
    }
}
