/*
 * Builds an ApplePurchase from a text block of quoted key/value pairs; the ApplePurchase is a
 * protobuf-serializable record of one store purchase. fromJson cuts out the text between the first
 * '{' and the following '}', pairs up the quoted tokens into a dictionary, and passes that
 * dictionary to the dictionary constructor. The constructor copies each known snake_case key into
 * its matching property. purchaseState and developerPayload are never filled by that path and keep
 * their defaults unless set afterwards. ToString writes every field on its own line.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Data {
  [ProtoContract]
  public class ApplePurchase {
    // Order matters here
    public enum ApplePurchaseState {
      Purchased,
      Canceled,
      Refunded,
    }

    /// <summary>
    /// The ProtoMember numbers are the wire field tags, so renumbering breaks reading data written
    /// earlier. Every date field stays a raw string and is never parsed.
    /// </summary>
    [ProtoMember(1)] public string productId { get; set; }
    [ProtoMember(2)] public int quantity { get; set; }
    [ProtoMember(3)] public string itemId { get; set; }
    [ProtoMember(4)] public string binaryId { get; set; }
    [ProtoMember(5)] public string binaryVersion { get; set; }
    [ProtoMember(6)] public string uniqueIdentifier { get; set; }
    [ProtoMember(7)] public string uniqueVendorIdentifier { get; set; }
    [ProtoMember(8)] public string transactionId { get; set; }
    [ProtoMember(9)] public string originalTransactionId { get; set; }
    [ProtoMember(10)] public string purchaseDate { get; set; }
    [ProtoMember(11)] public string purchaseDatePST { get; set; }
    [ProtoMember(12)] public string purchaseDateMS { get; set; }
    [ProtoMember(13)] public string originalPurchaseDate { get; set; }
    [ProtoMember(14)] public string originalPurchaseDatePST { get; set; }
    [ProtoMember(15)] public string originalPurchaseDateMS { get; set; }
    [ProtoMember(16)] public ApplePurchaseState purchaseState { get; set; }
    [ProtoMember(17)] public string developerPayload { get; set; }

    /// <summary>
    /// A null json throws on the first Split. Input with no '{', with no '}' after it, or with no
    /// quote at all returns an empty ApplePurchase rather than an error.
    /// </summary>
    public static ApplePurchase fromJson(string json) {
      char[] delim = {'{'};
      string[] comps = json.Split(delim);
      if (comps.Length < 2) {
        return new ApplePurchase();
      }

      // Only the text up to the next '{' is kept, so a nested brace cuts the block short.
      string middle = comps[1];
      delim[0] = '}';
      comps = middle.Split(delim);
      if (comps.Length < 2) {
        return new ApplePurchase();
      }

      string jsonString = comps[0];
      delim[0] = '\"';
      // After splitting on quotes, a key sits at odd index i and its value at i+2, with i+1
      // holding the separator between them; the loop then steps by 4 to the next key. For
      // "quantity" = "1"; "bid" = "x"; the pieces are lead, quantity, " = ", 1, "; ", bid, " = ",
      // x, ";", which gives quantity→1 and bid→x. A value containing a quote shifts every later
      // pair.
      comps = jsonString.Split(delim);
      if (comps.Length < 2) {
        return new ApplePurchase();
      }

      Dictionary<string, string> entries = new Dictionary<string, string>();
      for (int i = 1; i + 2 < comps.Length; i+=4) {
        // A repeated key makes Dictionary.Add throw.
        entries.Add(comps[i], comps[i+2]);
      }
      return new ApplePurchase(entries);
    }

    public ApplePurchase() {
    }
    /// <summary>
    /// Keys not listed here are ignored, and a missing key leaves its property at the default.
    /// </summary>
    public ApplePurchase(Dictionary<string, string> dict) {
      if (dict.ContainsKey("product_id")) productId = dict["product_id"];
      // int.Parse throws on a non-numeric or empty quantity value.
      if (dict.ContainsKey("quantity")) quantity = int.Parse(dict["quantity"]);
      if (dict.ContainsKey("item_id")) itemId = dict["item_id"];
      if (dict.ContainsKey("bid")) binaryId = dict["bid"];
      if (dict.ContainsKey("bvrs")) binaryVersion = dict["bvrs"];
      if (dict.ContainsKey("unique_identifier")) uniqueIdentifier = dict["unique_identifier"];
      if (dict.ContainsKey("unique_vendor_identifier")) uniqueVendorIdentifier = dict["unique_vendor_identifier"];
      if (dict.ContainsKey("transaction_id")) transactionId = dict["transaction_id"];
      if (dict.ContainsKey("original_transaction_id")) originalTransactionId = dict["original_transaction_id"];
      if (dict.ContainsKey("purchase_date")) purchaseDate = dict["purchase_date"];
      if (dict.ContainsKey("purchase_date_pst")) purchaseDatePST = dict["purchase_date_pst"];
      if (dict.ContainsKey("purchase_date_ms")) purchaseDateMS = dict["purchase_date_ms"];
      if (dict.ContainsKey("original_purchase_date")) originalPurchaseDate = dict["original_purchase_date"];
      if (dict.ContainsKey("original_purchase_date_pst")) originalPurchaseDatePST = dict["original_purchase_date_pst"];
      if (dict.ContainsKey("original_purchase_date_ms")) originalPurchaseDateMS = dict["original_purchase_date_ms"];
    }

    /// <summary>
    /// Null strings print as empty text, and purchaseState prints by its enum name.
    /// </summary>
    public override string ToString() {
      return string.Format(@"<ApplePurchase> 
productId: {0}, 
quantity: {1}, 
itemId: {2}, 
binaryId: {3}, 
binaryVersion: {4}, 
uniqueIdentifier: {5}, 
uniqueVendorIdentifier: {6}, 
transactionId: {7}, 
originalTransactionId: {8}, 
purchaseDate: {9}, 
purchaseDatePST: {10}, 
purchaseDateMS: {11}, 
originalPurchaseDate: {12}, 
originalPurchaseDatePST: {13}, 
originalPurchaseDateMS: {14}, 
purchaseState: {15}, 
developerPayload: {16}",
               productId,
               quantity,
               itemId,
               binaryId,
               binaryVersion,
               uniqueIdentifier,
               uniqueVendorIdentifier,
               transactionId,
               originalTransactionId,
               purchaseDate,
               purchaseDatePST,
               purchaseDateMS,
               originalPurchaseDate,
               originalPurchaseDatePST,
               originalPurchaseDateMS,
               purchaseState,
               developerPayload);
    }
  }
}
