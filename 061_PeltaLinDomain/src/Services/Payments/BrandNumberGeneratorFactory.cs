/*
 * Picks the brand-number service at runtime. When the user config BrandNumberRuleType equals "1",
 * it returns the container's "OnlineBrandService". Any other value gives "LocalBrandService".
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Repositories;

namespace PeltaLin.Domain.Services.Payments
{
    public class BrandNumberGeneratorFactory
    {
        public static IBrandService Create()
        {
            IUserConfigRepository ucRep = ObjectsContainer.GetObject<IUserConfigRepository>();
            if (ucRep.EqualsValue(UserConfigKeys.BrandNumberRuleType, "1"))
                return ObjectsContainer.GetObject<IBrandService>("OnlineBrandService");
            return ObjectsContainer.GetObject<IBrandService>("LocalBrandService");
        }
    }
}
