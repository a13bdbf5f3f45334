/*
 * Store purchase details: display price text, numeric price, currency, and an untyped NativeObject
 * reference.
 */
namespace Renvevik.App.Core.Models
{
    public class Purchase
    {
        public string Id { get; set; }
        public string Price { get; set; }
        public decimal PriceDecimal { get; set; }
        public string CurrencySymbol { get; set; }
        public string CurrencyCode { get; set; }
        public object NativeObject { get; set; }
    }
}
