/*
 * Describes one effect of an ability as a protobuf message: its effect type, multiplier, base
 * value, chance, affected stat, targeting method and targeting restriction. NumTargets turns the
 * targeting method into a count of characters the effect reaches.
 */
using ProtoBuf;
using TorlaNex.MightAndMayhem.Client.Models;

namespace TorlaNex.MightAndMayhem.Client.Data
{
	[ProtoContract]
    public class AbilityEffect
	{
		private int _effectId;
		private EffectTypes _effectType;
		private float _multiplier;
		private float _baseValue;
		private float _chance;
		private StatTypes _affectedStat;
		private TargetingMethods _targetingMethod;
		private TargetingRestrictions _targetingRestriction;

		[ProtoMember(1)]
		public int EffectID
		{
			get { return _effectId; }
			set { _effectId = value; }
		}

		[ProtoMember(2)]
		public EffectTypes EffectType
		{
			get { return _effectType; }
			set { _effectType = value; }
		}
		
		[ProtoMember(3)]
		public float Multiplier
		{
			get { return _multiplier; }
			set { _multiplier = value; }
		}

		[ProtoMember(4)]
		public float BaseValue
		{
			get { return _baseValue; }
			set { _baseValue = value; }
		}

		[ProtoMember(5)]
		public float Chance
		{
			get { return _chance; }
			set { _chance = value; }
		}

		[ProtoMember(6)]
		public StatTypes AffectedStat
		{
			get { return _affectedStat; }
			set { _affectedStat = value; }
		}

		[ProtoMember(7)]
		public TargetingMethods TargetingMethod
		{
			get { return _targetingMethod; }
			set { _targetingMethod = value; }
		}

		[ProtoMember(8)]
		public TargetingRestrictions TargetingRestriction
		{
			get { return _targetingRestriction; }
			set { _targetingRestriction = value; }
		}

		/// <summary>
		/// Maps the targeting method to a target count. AllCharacters gives 6, and AllEnemies or
		/// AllFriendlies give 3. SingleEnemy, SingleFriendly, Self and any unlisted value give 1.
		/// For example, an effect with TargetingMethod = AllEnemies returns 3.
		/// </summary>
		public int NumTargets()
		{
			var numTargets = 1;
			switch (this.TargetingMethod)
			{
				case TargetingMethods.AllCharacters:
					numTargets = 6;
					break;
				case TargetingMethods.AllEnemies:
					numTargets = 3;
					break;
				case TargetingMethods.AllFriendlies:
					numTargets = 3;
					break;
				case TargetingMethods.SingleEnemy:
					numTargets = 1;
					break;
				case TargetingMethods.SingleFriendly:
					numTargets = 1;
					break;
				case TargetingMethods.Self:
					numTargets = 1;
					break;
				// Catches enum values not named above, such as an integer deserialized into
				// TargetingMethods that matches no case, and treats them as one target.
				default:
					numTargets = 1;
					break;
			}
			return numTargets;
		}
	}
}
