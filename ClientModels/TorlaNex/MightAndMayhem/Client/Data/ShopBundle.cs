/*
 * Carries one shop bundle's type, name and description ids, image string, cost, load priority and
 * enabled flag as public fields serialized by protobuf-net under tags 1 to 7.
 */
#region


#endregion

namespace TorlaNex.MightAndMayhem.Client.Data
{
  [ProtoBuf.ProtoContract]
  public class ShopBundle
  {
    [ProtoBuf.ProtoMember(1)]
    public int BundleType;
    [ProtoBuf.ProtoMember(2)]
    public int NameId;
    [ProtoBuf.ProtoMember(3)]
    public int DescriptionId;
    [ProtoBuf.ProtoMember(4)]
    public string Image;
    [ProtoBuf.ProtoMember(5)]
    public int Cost;
    [ProtoBuf.ProtoMember(6)]
    public int LoadPriority;
    [ProtoBuf.ProtoMember(7)]
    public bool IsEnabled;
  }
}
