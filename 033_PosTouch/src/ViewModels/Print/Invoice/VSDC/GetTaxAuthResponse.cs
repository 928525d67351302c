/*
 * Shapes the JSON reply carrying tax authority parameters: an identifier, a backend endpoint, and
 * the current tax rate group, which nests categories that each list their own rates.
 */
using System.Collections.Generic;

namespace PosTouch.ViewModels.Print.Invoice.VSDC
{
    public class GetTaxAuthResponse
    {
        public string UID;
        public string BackendEndpoint;
        public CurrentTaxRateGroup CurrentTaxRateGroup;
    }

    public class CurrentTaxRateGroup
    {
        public string ValidFrom;
        public int GroupId;
        public List<TaxCategories> TaxCategories;
    }

    public class TaxCategories
    {
        public int CategoryId;
        public string Name;
        public int CategoryType;
        public List<TaxRates> TaxRates;
        public int OrderId;
    }

    public class TaxRates {
        public int RateId;
        public double Rate;
        public string Label;
    }
}
