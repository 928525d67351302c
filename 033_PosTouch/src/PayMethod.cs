/*
 * Serializable payment kinds. Most members take implicit values counting up from 0, but several
 * are pinned to negative numbers, and Other and Meal continue from 口碑外卖 = -193 as -192 and -191.
 */
using System;

namespace PosTouch
{
	[Serializable]
	public enum PayMethod
	{
		CustomerBalance,
		储值卡,
		Cash,
		现金,
		银联卡,
		银联预付卡,
		银联预付扫码,
		Alipay,
		次卡,
		passproduct,
		积分兑换,
		自定义,
		AlipayInStore,
		JdpayInStore,
		Wxpay,
		WxpayInStore,
		GmcTK,
		JLK,
		JLK_JF,
		Allinpay,
		PosScanGyhPay,
		prepaidCard,
		预定金,
		美团外卖,
		饿了么外卖,
		百度外卖,
		收钱吧微信,
		收钱吧支付宝,
		农行POS,
		退换货,
		拉卡拉主扫,
		拉卡拉被扫,
		购物卡,
		代金券,
		快钱银联卡,
		饿百零售 = -1014,
		平台订单 = -1048,
		JLPay = -1131,
		JLPayYL = -1139,
		LD_E520POS = -1141,
		口碑外卖 = -193,
		Other,
		Meal,
	}
}
