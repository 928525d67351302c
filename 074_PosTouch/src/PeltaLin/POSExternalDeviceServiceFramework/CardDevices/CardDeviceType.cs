using System;

namespace PeltaLin.POSExternalDeviceServiceFramework.CardDevices
{
    /// <summary>
    /// Numbering starts at 1, so default(CardDeviceType), which is 0, names no reader. The type is
    /// marked Serializable, so renumbering changes what serialized values mean.
    /// </summary>
    [Serializable]
    public enum CardDeviceType
    {
        /// <summary>
        /// ModWinsCard型读卡器。
        /// </summary>
        ModWinsCard = 1,

        /// <summary>
        /// MW-RF32读卡器。
        /// </summary>
        MWRF_32CardDevice = 2,

        /// <summary>
        /// MW-URF(R300)/MT-RF读卡器。
        /// </summary>
        MTRF_URF_R300CardDevice = 3,

        /// <summary>
        /// MWIC-32读卡器。
        /// </summary>
        MWIC_32CardDevice = 4,

        /// <summary>
        /// MW_KRD_EB读卡器。
        /// </summary>
        MWCard_KRD_EB = 5,

        /// <summary>
        /// MW SRD U100/SCR 330
        /// </summary>
        MWCard_SRD_U100 = 6
    }
}
