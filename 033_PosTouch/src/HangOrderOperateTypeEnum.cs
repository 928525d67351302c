/*
 * Three hang-order operations, numbered 0 to 2 in declaration order.
 */
namespace PosTouch
{
    public enum HangOrderOperateTypeEnum
    {
        HangOrder,
        TakeOrder,
        StartUsingTable
    }
}
