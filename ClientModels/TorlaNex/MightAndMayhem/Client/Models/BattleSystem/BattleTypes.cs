/*
 * Enumerates the battle modes and gives extra names for the horde and boss modes, so that several
 * spellings map onto one value.
 */
using ProtoBuf;
using System.ComponentModel;
using System.Linq;
namespace TorlaNex.MightAndMayhem.Client.Models.BattleSystem
{
    public enum BattleTypes
    {
        None, [Description("Pit yourself against your opponent in 1v1 match")]Arena, Duel, WorldEvent, Sandbox, Custom, [Description("Construct your team from predefined party roles")]Draft, HordeEncounter,Tutorial,
		BossEncounter, SoloEncounter,Campaign,
		Practice,
		Private,
		Tournament,
		RaceRelic,
		StoryMission,
		StoryBosses,
		PlayerBattle,
		Raid,
		Tower,
		SetPieceSurvival,
		Multiplayer,
		PVP,
		DraftTournament,
		EliteTournament,
		Annihilate,
		RaidBoss,
		RaidWave,
		ArenaAlliance,
		NoTierAlliance,
		MultiRealtime,
		Internal_ArenaRandom_3v3,
		Internal_ArenaDuel_1v1,
		Internal_ArenaDraftRandom_3v3,
		/// <summary>
		/// Aliases add no new value. HordeEncounter is seven places after None at zero, so HORDE,
		/// horde, Horde and AllianceHorde all equal 7, and BOSS, boss and AllianceBoss all equal 9.
		/// </summary>
		HORDE = HordeEncounter,
		horde = HordeEncounter,
		Horde = HordeEncounter,
		AllianceHorde = HordeEncounter,
		BOSS = BossEncounter,
		boss = BossEncounter,
		AllianceBoss = BossEncounter
    }
}
