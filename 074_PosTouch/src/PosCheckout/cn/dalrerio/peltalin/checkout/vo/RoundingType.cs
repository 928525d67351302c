/*
 * Rounding options numbered 0 to 5, with NONE as the default zero value.
 */
using System;

namespace PosCheckout.cn.dalrerio.peltalin.checkout.vo
{
	[Serializable]
	public enum RoundingType
	{
		NONE,
		WIPE_ZERO_JIAO,
		WIPE_ZERO_FEN,
		ROUNDING_JIAO,
		ROUNDING_FEN,
		ROUNDING_YUAN
	}
}
