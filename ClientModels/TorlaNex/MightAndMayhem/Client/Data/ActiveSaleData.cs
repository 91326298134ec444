/*
 * Holds a sale's id and its start and end times, each property backed by a private field and
 * serialized by protobuf-net under tags 1 to 3.
 */
#region

using System;

#endregion

namespace TorlaNex.MightAndMayhem.Client.Data
{
  [ProtoBuf.ProtoContract]
  public class ActiveSaleData
  {
    private int _id;
    private DateTime _startDate;
    private DateTime _endDate;

    /// <summary>
    /// The tag numbers identify members in serialized data, so changing one stops earlier data from
    /// mapping back to this property.
    /// </summary>
    [ProtoBuf.ProtoMember(1)]
    public int Id
    {
      get { return _id; }
      set { _id = value; }
    }
    [ProtoBuf.ProtoMember(2)]
    public DateTime StartDate
    {
      get { return _startDate; }
      set { _startDate = value; }
    }
    [ProtoBuf.ProtoMember(3)]
    public DateTime EndDate
    {
      get { return _endDate; }
      set { _endDate = value; }
    }
  }
}
