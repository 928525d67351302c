/*
 * GetAttributeByUid takes no uid argument and returns one AttributeCustom.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IAttributeCustomRepository
    {
        AttributeCustom GetAttributeByUid();
    }
}
