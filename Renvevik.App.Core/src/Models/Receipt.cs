/*
 * Purchase receipt types: a base with shared IDs, an Apple subtype that carries raw receipt bytes,
 * and a Google subtype with a payload, purchase token, raw JSON and signature.
 */
namespace Renvevik.App.Core.Models
{
    public class Receipt
    {
        public string Id { get; set; }
        public string BundleId { get; set; }
        public string TransactionId { get; set; }
    }

    public class AppleReceipt : Receipt
    {
        public byte[] Data { get; set; }
    }

    public class GoogleReceipt : Receipt
    {
        public string DeveloperPayload { get; set; }
        public string PurchaseToken { get; set; }
        public string RawJson { get; set; }
        public string Signature { get; set; }
    }
}
