/*
 * Returns all stored WxCardConfig records as a list.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface IWxCardConfigRepository
    {
        List<WxCardConfig> GetAll();
    }
}
