/*
 * Carries one order's state as a protobuf-net contract: order and product IDs, a status code, a
 * token and a verified purchase order.
 */
using ProtoBuf;
using TorlaNex.MightAndMayhem.Client.Models;

namespace TorlaNex.MightAndMayhem.Client.Data
{
    [ProtoContract]
    public class OrderStatus
    {
        [ProtoMember(1)]
        public int OrderID { get; set; }
        [ProtoMember(2)]
        public int ProductID { get; set; }
        [ProtoMember(3)]
        public OrderStatusCodes StatusCode { get; set; }
        [ProtoMember(4)]
        public string Token { get; set; }

        [ProtoMember(5)]
        public VerifiedPurchaseOrder PurchaseOrder { get; set; }
    }
}
