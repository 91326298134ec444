/*
 * Protobuf message carrying one list of item Guids, under tag 1, named as removed.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Data
{
    [ProtoContract]
    public class CharacterUpgradeResponseModel
    {
		[ProtoMember(1)]
		public List<Guid> RemovedItems { get; set; }
    }
}
