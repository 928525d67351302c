/*
 * Kinds of print templates. Values from 1000 up form a separate range of notices. KitchenTicket
 * and CookingCall have no explicit value, so they follow 1004 as 1005 and 1006.
 */
namespace PeltaLin.Domain.Objects
{
    public enum PrintTemplateType
    {
        Ticket = 0,
        Ship = 1,
        Kitchen = 2,
        OrderReceived = 3,
        PreOrder = 4,
        Bill = 5,
        Invoice = 6,
        HandOver = 7,
        RefundForWebOrder = 8,
        EnterpriseTicket = 9,
        EnterpriseRefundTicket = 10,  

        LowIncomeOrderNotice = 1000,
        ThirdPartWebOrderPreparationNotice = 1001,
        ThirdPartWebOrderDeliveryTimeUpdate = 1002,
        ThirdPartWebOrderCommentUpdate = 1003,
        会员充值 = 1004,
        KitchenTicket,
        CookingCall,
        WeiDian_DeliveryStatusChange = 34001,
        InventoryTemplate = 34002,
    }
}
