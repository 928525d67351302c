/*
 * Kinds of payment snapshot entries, implicitly numbered from Default = 0; inserting a member
 * renumbers all later ones.
 */
namespace PeltaLin.Domain.Objects
{
    public enum PaymentSnapshotType
    {
        Default,
        Discount,
        IsFreeDiscount,
        Coupon,
        Payment,
        ReductionAmount,
        RequestOrderAmount,
        Remark,
        SelectedTagUIds,
        SaleGuiders,
        UsePoint,
        LineUp,
        CustomerUid,
    }
}
