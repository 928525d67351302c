/*
 * Result of a card read: success flag, message and card number.
 */
namespace PeltaLin.Domain.Objects
{
    public class ReadCardResponseModel
    {
        public bool State { get; set; }
        public string Message { get; set; }

        public string CardNo { get; set; }
    }
}
