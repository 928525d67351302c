/*
 * Represents a payment card with a non-empty card number, a non-negative balance, a payment method
 * code and a status. It also records how much of the balance a payment will use, clamped so it
 * never exceeds the balance.
 */
using System;
using PeltaLin.Domain.Services;

namespace PeltaLin.PaymentModule.Models
{
    public class PayCard : IPayCard
    {
        /// <summary>
        /// Builds a card whose status always starts as NORMAL. It throws ArgumentException when
        /// cardNo is null or empty or when balance is below zero; InputCode is assigned before
        /// either check runs.
        /// </summary>
        public PayCard(string inputCode, string cardNo, int paymentMethodCode, decimal balance)
        {
            InputCode = inputCode;

            if (String.IsNullOrEmpty(cardNo))
            {
                throw new ArgumentException("cardNo");
            }

            if (balance < 0)
            {
                throw new ArgumentException("balance");
            }

            CardNO = cardNo;
            PaymentMethodCode = paymentMethodCode;
            Balance = balance;
            Status = CardStatus.NORMAL;
        }

        /// <summary>
        /// Runs the same checks as the other constructor, but takes the status from a code string
        /// passed through MapStatus.
        /// </summary>
        public PayCard(string inputCode, string cardNo, int paymentMethodCode, decimal balance, string status)
        {
            InputCode = inputCode;

            if (String.IsNullOrEmpty(cardNo))
            {
                throw new ArgumentException("cardNo");
            }

            if (balance < 0)
            {
                throw new ArgumentException("balance");
            }

            CardNO = cardNo;
            PaymentMethodCode = paymentMethodCode;
            Balance = balance;
            Status = MapStatus(status);
        }

        public String InputCode { get; private set; }

        public string CardNO { get; private set; }

        public int PaymentMethodCode { get; }

        public decimal Balance { get; private set; }

        public CardStatus Status { get; private set; }

        /// <summary>
        /// Stays at zero until SetUseAmount is called.
        /// </summary>
        public decimal UseAmount { get; private set; }

        /// <summary>
        /// A negative amount throws, and an amount above Balance is clamped: with Balance 50,
        /// SetUseAmount(80) stores 50 and SetUseAmount(30) stores 30.
        /// </summary>
        public void SetUseAmount(decimal useAmount)
        {
            if(useAmount < 0)
            {
                throw new ArgumentException();
            }

            if (useAmount > Balance)
            {
                UseAmount = Balance;
            }
            else
            {
                UseAmount = useAmount;
            }
        }

        /// <summary>
        /// Maps "0" to NORMAL and "1" to REPORT_LOST. "2" and "6" give INVALID, and "3" to "5" give
        /// DEACTIVATE. Every other value, including null, falls to UNKNOWN.
        /// </summary>
        private static CardStatus MapStatus(string status)
        {
            switch (status)
            {
                case "0":
                    return CardStatus.NORMAL;
                case "1":
                    return CardStatus.REPORT_LOST;
                case "2":
                    return CardStatus.INVALID;
                case "3":
                    return CardStatus.DEACTIVATE;
                case "4":
                    return CardStatus.DEACTIVATE;
                case "5":
                    return CardStatus.DEACTIVATE;
                case "6":
                    return CardStatus.INVALID;
                case "7":
                    return CardStatus.UNKNOWN;
                case "8":
                    return CardStatus.UNKNOWN;
                case "9":
                    return CardStatus.UNKNOWN;
                default:
                    return CardStatus.UNKNOWN;
            }
        }
    }
}
