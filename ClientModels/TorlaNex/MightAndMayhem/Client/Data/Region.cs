/*
 * Describes a region for protobuf-net serialization: scalar ids, display text and two lists of
 * zone and character ids. The constructor creates both lists, and AddZone and AddCharacter append
 * an id only when it is not already present, so a list filled only through them holds no
 * duplicates.
 */
#region

using System;
using System.Collections.Generic;

#endregion

namespace TorlaNex.MightAndMayhem.Client.Data
{
  [ProtoBuf.ProtoContract]
  public class Region
  {
    private int regionID;
    private string description;
    private string name;
    private List<int> zoneIDs;
    private List<int> characterIDs;
    private int bannerAtlasID;
    private int bannerID;
    private int assetBundleID;
    private int version;

    [ProtoBuf.ProtoMember(1)]
    public int RegionID
    {
      get { return regionID; }
      set { regionID = value; }
    }

    [ProtoBuf.ProtoMember(2)]
    public string Description
    {
      get { return description; }
      set { description = value; }
    }

    [ProtoBuf.ProtoMember(3)]
    public string Name
    {
      get { return name; }
      set { name = value; }
    }

    [ProtoBuf.ProtoMember(4)]
    public List<int> ZoneIDs
    {
      get { return zoneIDs; }
      set { zoneIDs = value; }
    }

    [ProtoBuf.ProtoMember(5)]
    public List<int> CharacterIDs
    {
      get { return characterIDs; }
      set { characterIDs = value; }
    }

    [ProtoBuf.ProtoMember(6)]
    public int BannerAtlasID
    {
      get { return bannerAtlasID; }
      set { bannerAtlasID = value; }
    }

    [ProtoBuf.ProtoMember(7)]
    public int BannerID
    {
      get { return bannerID; }
      set { bannerID = value; }
    }

    [ProtoBuf.ProtoMember(8)]
    public int AssetBundleID
    {
      get { return assetBundleID; }
      set { assetBundleID = value; }
    }

    [ProtoBuf.ProtoMember(9)]
    public int Version
    {
      get
      {
        return version;
      }
      set
      {
        version = value;
      }
    }

    public void AddCharacter(int id)
    {
      // Contains scans the whole list, so each add costs time linear in its length; adding 5 and
      // then 5 again leaves the list as [5].
      if (!this.CharacterIDs.Contains(id))
      {
        this.CharacterIDs.Add(id);
      }
    }

    public void AddZone(int id)
    {
      if (!this.ZoneIDs.Contains(id))
      {
        this.ZoneIDs.Add(id);
      }
    }

    /// <summary>
    /// Both lists start empty so the Add methods can call Contains right away; assigning ZoneIDs or
    /// CharacterIDs through the setters replaces these instances.
    /// </summary>
    public Region()
    {
      this.ZoneIDs = new List<int>();
      this.CharacterIDs = new List<int>();
    }
  }
}
