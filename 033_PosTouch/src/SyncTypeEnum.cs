/*
 * Sync kinds with explicit codes, declared out of numeric order. Two of the codes are negative:
 * -1000 and -2000.
 */
namespace PosTouch
{
	internal enum SyncTypeEnum
	{
		商品进货 = 12,
		供应链进货单 = 25,
		商品出货 = 13,
		商品采购退回 = 14,
		普通出库 = 17,
		NewSync = 140,
		商盟任务 = 150,
		订货请求状态 = 160,
		调拨退货出库单 = 16,
		拒绝调货退货通知 = -1000,
		调拨出库单 = -2000,
		排队等位 = 161,
		KDS设备管理 = 199,
		顾客取酒通知 = 141
	}
}
