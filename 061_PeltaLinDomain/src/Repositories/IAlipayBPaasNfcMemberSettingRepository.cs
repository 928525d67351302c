/*
 * Returns the one AlipayBPaasNfcMemberSetting; Get takes no key or filter.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IAlipayBPaasNfcMemberSettingRepository
    {
        AlipayBPaasNfcMemberSetting Get();
    }
}
