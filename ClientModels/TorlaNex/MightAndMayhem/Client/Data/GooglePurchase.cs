using System;
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Data {
  /// <summary>
  /// A Google Play purchase as the store reports it, sent to the server for verification (as
  /// ApplePurchase is for the App Store).
  /// </summary>
  [ProtoContract]
  public class GooglePurchase {
    // Order matters here
    public enum GooglePurchaseState {
      Purchased,
      Canceled,
      Refunded,
    }

    [ProtoMember(1)] public string packageName { get; set; }
    [ProtoMember(2)] public string orderId { get; set; }
    [ProtoMember(3)] public string productId { get; set; }
    [ProtoMember(4)] public string developerPayload { get; set; }
    [ProtoMember(5)] public string type { get; set; }
    [ProtoMember(6)] public long purchaseTime { get; set; }
    [ProtoMember(7)] public GooglePurchaseState purchaseState { get; set; }
    [ProtoMember(8)] public string purchaseToken { get; set; }
    [ProtoMember(9)] public string signature { get; set; }
    [ProtoMember(10)] public string originalJson { get; set; }

    public override string ToString() {
      return string.Format("<GooglePurchase> packageName: {0}, orderId: {1}, productId: {2}, developerPayload: {3}, purchaseToken: {4}, purchaseState: {5}, purchaseTime: {6}",
               packageName,
               orderId,
               productId,
               developerPayload,
               purchaseToken,
               purchaseState,
               purchaseTime);
    }
  }
}
