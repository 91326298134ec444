/*
 * Protobuf record that pairs a TargetingMethods value with a display name, a multiplier and an
 * icon string. It uses the same enum that AbilityEffect.NumTargets switches on.
 */
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Data
{
	[ProtoContract]
	public class TargetingMethod
	{
		/// <summary>
		/// Qualified through Models because this file has no using directive for that namespace.
		/// </summary>
		private Models.TargetingMethods _id;
		private string _name;
		private float _multiplier;
		private string _icon;

		[ProtoMember(1)]
		public Models.TargetingMethods MethodID
		{
			get { return _id; }
			set { _id = value; }
		}

		[ProtoMember(2)]
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		[ProtoMember(3)]
		public float Multiplier
		{
			get { return _multiplier; }
			set { _multiplier = value; }
		}

		[ProtoMember(4)]
		public string Icon
		{
			get { return _icon; }
			set { _icon = value; }
		}
	}
}
