public partial class Account
{
	/// <summary>
	/// Sums evolution steps over owned characters. A non-elite adds Evolution - 1. An elite with a
	/// positive LinkedFighterId adds every entry in its fighter's Evolutions list plus its own
	/// steps past the first. For example, a fighter with 3 evolutions and its elite at Evolution 2
	/// give 3 + 1 = 4. Elites without a linked fighter add nothing.
	/// </summary>
	public static int Analytic_TroopsEvolved
	{
		get
		{
			int result = 0;
			foreach (TorlaNex.MightAndMayhem.Client.Data.CharacterData cData in Characters.Values)
			{
				TorlaNex.MightAndMayhem.Client.Data.Character c = cData.GetMetadata();
				if(c.IsElite && c.LinkedFighterId > 0)
				{
					// The fighter's whole evolution list is credited because AddCharacter removes
					// the owned fighter when its elite is added, so the fighter no longer appears
					// in Characters to be counted.
					result += GameMetadata.Characters[c.LinkedFighterId].Evolutions.Count + (cData.Evolution - 1);
				}
				else if(!c.IsElite)
				{
					result += cData.Evolution - 1;
				}
			}
			return result;
		}
	}
	/// <summary>
	/// Counts owned characters whose metadata marks them elite with a positive LinkedFighterId.
	/// Unlike Analytic_ElitesAcquired below, elites with no linked fighter are left out.
	/// </summary>
	public static int Analytic_TroopsEliteized
	{
		get
		{
			int result = 0;
			foreach (TorlaNex.MightAndMayhem.Client.Data.CharacterData cData in Characters.Values)
			{
				TorlaNex.MightAndMayhem.Client.Data.Character c = cData.GetMetadata();
				if(c.IsElite && c.LinkedFighterId > 0)
				{
					result += 1;
				}
			}
			return result;
		}
	}
	
	/// <summary>
	/// Uses CharacterData.IsElite() rather than the metadata flag, and counts every owned elite
	/// whether or not it is linked.
	/// </summary>
	public static int Analytic_ElitesAcquired
	{
		get
		{
			int result = 0;
			foreach (TorlaNex.MightAndMayhem.Client.Data.CharacterData cData in Characters.Values)
			{
				if (cData.IsElite())
				{
					result += 1;
				}
			}
			return result;
		}
	}
	
	/// <summary>
	/// Adds up every entry of each completed mission's StarsEarned collection. A mission with a
	/// null collection contributes zero.
	/// </summary>
	public static int Analytic_StarsEarned
	{
		get
		{
			int result = 0;
			foreach (TorlaNex.MightAndMayhem.Client.Models.CompletedMission cMission in account.CompletedMissions.Values)
			{
				if (cMission.StarsEarned != null)
				{
					foreach (int stars in cMission.StarsEarned)
					{
						result += stars;
					}
				}
			}
			return result;
		}
	}
	
	/// <summary>
	/// Applies the same star sum, but only to missions whose metadata ZoneID equals zoneId.
	/// </summary>
	public static int Analytic_StarsEarnedForZone(int zoneId)
	{
		int result = 0;
		foreach (TorlaNex.MightAndMayhem.Client.Models.CompletedMission cMission in account.CompletedMissions.Values)
		{
			// The null check below has no braces of its own and is nested under this zone check,
			// so both must pass before stars are added.
			if (GameMetadata.Missions[cMission.MissionID].ZoneID == zoneId)
			if (cMission.StarsEarned != null)
			{
				foreach (int stars in cMission.StarsEarned)
				{
					result += stars;
				}
			}
		}
		return result;
	}
	
	/// <summary>
	/// Counts NPC team members of each completed mission whose CurrentDifficulty is above zero. A
	/// qualifying mission with two NPCs on its team adds 2, and a mission still at difficulty 0
	/// adds nothing.
	/// </summary>
	public static int Analytic_BossesDefeated
	{
		get
		{
			int result = 0;
			foreach (TorlaNex.MightAndMayhem.Client.Models.CompletedMission cMission in account.CompletedMissions.Values)
			{
				if (cMission.CurrentDifficulty > 0) // If the player has unlocked Nightmare they have unlocked the preceeding bosses
				{
					foreach (TorlaNex.MightAndMayhem.Client.Data.CharacterData cData in GameMetadata.Missions[cMission.MissionID].Team)
					{
						TorlaNex.MightAndMayhem.Client.Data.Character character = GameMetadata.Characters[cData.CharacterID];
						if (character.IsNPC)
						{
							result += 1;
						}
					}
				}
			}
			return result;
		}
	}
	
	public static int Analytic_CastleLevelCap
	{
		get
		{
			return TorlaNex.MightAndMayhem.Client.Data.DataUtils.CastleLevelCap;
		}
	}
	
	/// <summary>
	/// Allows a fixed 9 stars per mission in the metadata, so 20 missions give 180.
	/// Analytic_TotalStarsForZone applies the same 9 per mission within one zone.
	/// </summary>
	public static int Analytic_TotalStars
	{
		get
		{
			return GameMetadata.Missions.Count * 9;
		}
	}
	
	/// <summary>
	/// Adds 9 for each mission in the zone, so a zone with 4 missions yields 36.
	/// </summary>
	public static int Analytic_TotalStarsForZone(int zoneId)
	{
		int result = 0;
		foreach (TorlaNex.MightAndMayhem.Client.Data.Mission mission in GameMetadata.Missions.Values)
		{
			if (mission.ZoneID == zoneId)
			{
				result += 9;
			}
		}
		return result;
	}
	
	/// <summary>
	/// Counts catalog characters that are neither NPCs nor elites with a positive LinkedFighterId.
	/// Elites without a linked fighter are counted here as their own troops.
	/// </summary>
	public static int Analytic_TotalUniqueTroops
	{
		get
		{
			int result = 0;
			foreach (TorlaNex.MightAndMayhem.Client.Data.Character c in GameMetadata.Characters.Values)
			{
				if (c.IsNPC)
				{
					continue;
				}
				else if (c.IsElite && c.LinkedFighterId > 0)
				{
					continue;
				}
				else
				{
					result+=1;
				}
			}
			return result;
		}
	}
		
		/// <summary>
		/// Counts every non-NPC elite in the catalog, linked or not.
		/// </summary>
		public static int Analytic_TotalElites
	{
		get
		{
			int result = 0;
			foreach (TorlaNex.MightAndMayhem.Client.Data.Character c in GameMetadata.Characters.Values)
			{
				if (c.IsElite && !c.IsNPC)
				{
					result += 1;
				}
			}
			return result;
		}
	}
		
		
	/// <summary>
	/// Counts NPC team members across every mission in the metadata, with no filter on completion.
	/// An NPC placed in two missions counts twice, matching how Analytic_BossesDefeated counts per
	/// mission.
	/// </summary>
	public static int Analytic_TotalBosses
	{
		get
		{
			int result = 0;
			foreach (TorlaNex.MightAndMayhem.Client.Data.Mission mission in GameMetadata.Missions.Values)
			{
				foreach (TorlaNex.MightAndMayhem.Client.Data.CharacterData cData in mission.Team)
				{
					TorlaNex.MightAndMayhem.Client.Data.Character character = GameMetadata.Characters[cData.CharacterID];
					if (character.IsNPC)
					{
						result += 1;
					}
				}
			}
			return result;
		}
	}
	
	private void Init_Analytics()
	{
	}

	private void Reset_Analytics()
	{
	}
	
	/// <summary>
	/// The getter returns 0 while account is null. The setter reads account without that guard.
	/// </summary>
	public static int CastleLevel
	{
		get
		{
			if (account == null)
			{
				return 0;
			}
			return account.CastleLevel;
		}
		set
		{
			// CastleLevelModified fires only when the level actually changes, so assigning the
			// current level raises no event.
			if (account.CastleLevel != value)
			{
				account.CastleLevel = value;
				if (CastleLevelModified != null)
				{
					CastleLevelModified();
				}
			}
		}
	}
	
	/// <summary>
	/// Starts a timed castle upgrade. It refuses if one is already running, then checks and deducts
	/// gold. Next it stamps the completion time, sets CastleUpgrading, and registers a timed
	/// callback to CastleUpgradeCompleted, which is where the level actually rises. The server
	/// request comes last.
	/// </summary>
	public static bool PurchaseCastleUpgrade()
	{
		if (account.CastleUpgrading == true)
		{
			DisplayUtils.LogError("Account.PurchaseCastleUpgrade : Castle is already upgrading.");
			return false;
		}
		// Cost and duration are both read at the current CastleLevel, because the level only
		// changes when the upgrade completes.
		int cost = CastleUpgradeCost;
		if (Gold < cost)
		{
			iPushAlert.ShowAlert("Not enough " + DisplayUtils.GetCurrencyIcon(TorlaNex.MightAndMayhem.Client.Models.CurrencyTypes.Gold) + ".");
			DisplayUtils.LogWarning("Account.PurchaseCastleUpgrade : Not enough currency to purchase upgrade.  Cost[" + cost.ToString() + "]  Owned[" + Gold.ToString() + "]");
			return false;
		}
		Gold -= cost;
		// GetCastleUpgradeCompletionTimeAsRatio divides by this same CastleUpgradeTimeCost. The
		// level stays unchanged until completion, so that denominator matches the duration set
		// here.
		account.CastleCompletionTime = TorlaNex.MightAndMayhem.Client.Data.ServerTime.Now.AddSeconds(CastleUpgradeTimeCost);
		account.CastleUpgrading = true;
		// The event id is cached so FinishCastleUpgrade can cancel this callback. If the callback
		// still ran after an early finish, CastleUpgradeCompleted would return at once, because
		// CastleUpgrading is already false.
		ins._cachedCastleUpgradeEventId = AlertManager.RegisterEvent(account.CastleCompletionTime, ins.CastleUpgradeCompleted);
		GameOperations.RequestUpgradeCastle();
		// CastleLevel is still the pre-upgrade level at this point, so the logged level is the one
		// being upgraded from.
		ApmetrixCustom.virtualItem("Castle_Upgraded", 1, "Level_" + CastleLevel.ToString(), "Main_Menu", cost, 0, 0);
		
		// The rating modal is shown when the upgrade is bought at castle level 2, since the level
		// has not yet changed.
		if (account.CastleLevel == 2)
			ModalRateGame.Show();
		return true;
	}
	
	/// <summary>
	/// Pays gems to complete a running castle upgrade at once. It refuses when no upgrade is
	/// running, or when the remaining time is already zero, in which case completion is left to the
	/// registered callback. Otherwise it cancels that callback and runs the completion directly.
	/// </summary>
	public static bool FinishCastleUpgrade()
	{
		if (account.CastleUpgrading == false)
		{
			DisplayUtils.LogWarning("Attempting to Finish Upgrade on castle when its not upgrading.");
			return false;
		}
		if (GetCastleUpgradeCompletionTimeInSeconds() <= 0)
		{
			DisplayUtils.LogWarning("Attempting to Finish Upgrade on castle when it has already completed.");
			return false;
		}
		int cost = account.FinishCastleUpgradeCost;
		if (Gems < cost)
		{
			PurchaseGemsModal.Show(account.FinishCastleUpgradeCost);
			return false;
		}
		Gems -= cost;
		if (ins._cachedCastleUpgradeEventId > 0)
		{
			AlertManager.CancelEvent(ins._cachedCastleUpgradeEventId);
		}
		// Completion runs before the server request and the analytics call, so the level logged
		// below is already the new one.
		ins.CastleUpgradeCompleted();
		GameOperations.RequestFinishCastleUpgrade(cost);
		ApmetrixCustom.virtualItem("Castle_Upgrade_Finished", 1, "Level_" + CastleLevel.ToString(), "Main_Menu", cost, 0, 0);
		return true;
	}
	
	/// <summary>
	/// Completes a castle upgrade, whether called by the timed event or by FinishCastleUpgrade. The
	/// early return makes a second call do nothing. The flag is cleared before the level rises, and
	/// the CastleLevel setter then raises CastleLevelModified.
	/// </summary>
	void CastleUpgradeCompleted(object[] args = null)
	{
		if (account.CastleUpgrading == false)
		{
			return;
		}
		account.CastleUpgrading = false;
		CastleLevel += 1;
			
		// Check for unlocked characters
		foreach(TorlaNex.MightAndMayhem.Client.Data.Character character in GameMetadata.Characters.Values)
		{
			// Grants, for free, each character whose StartingLevel equals the new castle level. It
			// skips elites, event characters, NPCs, characters already owned, and fighters whose
			// linked elite is already owned. For example, reaching level 4 adds every other
			// character with StartingLevel 4.
			if (character.IsElite || character.EventId > 0 || character.IsNPC || character.StartingLevel != CastleLevel || Characters.ContainsKey(character.CharacterID) || (character.LinkedEliteID > 0 && Characters.ContainsKey(character.LinkedEliteID)))
				continue;
			else
				AddCharacter(character.CharacterID);
		}
		
		iPushAlert.ShowAlert("Castle Upgraded to Level " + CastleLevel.ToString() + "!");
	}
	
	/// <summary>
	/// Returns the whole seconds left until CastleCompletionTime, clamped at zero, or 0 when no
	/// upgrade is running. Convert.ToInt32 rounds the double to the nearest integer rather than
	/// truncating.
	/// </summary>
	public static int GetCastleUpgradeCompletionTimeInSeconds()
	{
		if (account.CastleUpgrading == true)
		{
			return System.Convert.ToInt32(System.Math.Max(0, (account.CastleCompletionTime - TorlaNex.MightAndMayhem.Client.Data.ServerTime.Now).TotalSeconds));
		}
		return 0;
	}
	
	/// <summary>
	/// Gives upgrade progress from 0 to 1. With 300 seconds left of a 1200-second upgrade, the
	/// remaining fraction is 0.25, so the method returns 0.75. It returns 0 when nothing is
	/// upgrading.
	/// </summary>
	public static float GetCastleUpgradeCompletionTimeAsRatio()
	{
		if (account.CastleUpgrading == true)
		{
			float result = GetCastleUpgradeCompletionTimeInSeconds() / (float)CastleUpgradeTimeCost;
			if (result < 0) result = 0;
			if (result > 1) result = 1;
			return 1f - result;
		}
		return 0f;
	}
	
	/// <summary>
	/// The cost is keyed by the current CastleLevel, so it is the price of going up from that
	/// level.
	/// </summary>
	public static int CastleUpgradeCost
	{
		get
		{
			return TorlaNex.MightAndMayhem.Client.Data.DataUtils.GetCastleUpgradeCost(CastleLevel);
		}
	}
	
		public static int CastleUpgradeTimeCost
	{
		get
		{
			return TorlaNex.MightAndMayhem.Client.Data.DataUtils.GetCastleUpgradeTimeCost(CastleLevel);
		}
	}
	
	/// <summary>
	/// Adds an owned-character entry for a catalog id. Unknown ids and ids already in
	/// _characterData are ignored. A new entry starts at CharacterStartingLevel and Evolution 1,
	/// owns skin package 1, and has CompletionTime set to now.
	/// </summary>
	public static void AddCharacter(int characterId)
	{
		if (!GameMetadata.Characters.ContainsKey (characterId))
						return;
		if (account._characterData.ContainsKey(characterId))
		{
			return;
		}
		TorlaNex.MightAndMayhem.Client.Data.Character c = GameMetadata.Characters[characterId];
		TorlaNex.MightAndMayhem.Client.Data.CharacterData cData = new TorlaNex.MightAndMayhem.Client.Data.CharacterData()
		{
			CharacterID = characterId,
			Level = CharacterStartingLevel,
			Evolution = 1,
			OwnedSkinPackages = new System.Collections.Generic.List<int>() { 1 },
			CompletionTime = TorlaNex.MightAndMayhem.Client.Data.ServerTime.Now,
		};
		// If an elite's linked fighter is owned, the new entry is built from the fighter's data
		// through the CharacterData constructor that takes it. It then takes the elite's id with
		// Evolution reset to 1, and the fighter's entry is removed, so the elite replaces the
		// fighter in the roster.
		if (c.IsElite && Characters.ContainsKey(c.LinkedFighterId))
		{
			TorlaNex.MightAndMayhem.Client.Data.CharacterData origFighter = Characters[c.LinkedFighterId];
			cData = new TorlaNex.MightAndMayhem.Client.Data.CharacterData(origFighter);
			cData.CharacterID = c.CharacterID;
			cData.Evolution = 1;
			account._characterData.Remove(origFighter.CharacterID);
		}
		account._characterData.Add(characterId, cData);
	}
	
	public static int CharacterLevelCap
	{
		get
		{
			// Allows five levels per castle level plus five, so castle level 3 caps characters at
			// 20.
			return (CastleLevel * 5) + 5;
		}
	}
	
	/// <summary>
	/// Averages the three highest levels among owned, non-null characters, using integer division.
	/// Owned levels 4, 7, 9 and 10 give (7 + 9 + 10) / 3 = 8. With fewer than three characters the
	/// result is 5.
	/// </summary>
	public static int CharacterStartingLevel
	{
		get
		{
			System.Collections.Generic.List<int> list =
				System.Linq.Enumerable.ToList(
					System.Linq.Enumerable.Select(
						System.Linq.Enumerable.Where(Characters.Values,
						c => c != null),
					c => c.Level));
			list.Sort();
			if (list.Count < 3)
			{
				return 5;
			}
			list = list.GetRange(list.Count - 3, 3);
			int result = 0;
			foreach(int cInt in list)
			{
				result += cInt;
			}
			result /= 3;
			return result;
		}
	}
	
	/// <summary>
	/// Counts owned characters that are not NPCs and whose IsDeployable flag is set.
	/// </summary>
	public static int DeployableUnits
	{
		get
		{
			int result = 0;
			foreach (TorlaNex.MightAndMayhem.Client.Data.CharacterData ch in Characters.Values)
			{
				if (ch.IsNPC())
					continue;
				if (!ch.IsDeployable)
					continue;
				result ++;
			}
			return result;
		}
	}
	
	public static int BarracksLevel
	{
		get
		{
			// Rounds castle level / 3 up, so castle levels 1 to 3 give barracks level 1 and level
			// 4 gives 2.
			return (int)UnityEngine.Mathf.Ceil(((float)CastleLevel) / 3);
		}
	}
	
	public static int BarracksLevelCap
	{
		get
		{
			// Computes floor(CastleLevelCap / 3) + 1, so a castle cap of 15 gives 6.
			return (int)UnityEngine.Mathf.Floor(((float)TorlaNex.MightAndMayhem.Client.Data.DataUtils.CastleLevelCap) / 3) + 1;
		}
	}
	
	/// <summary>
	/// Takes the integer mean of all owned levels, so levels 5, 6 and 8 give 19 / 3 = 6.
	/// </summary>
	public static int GetAverageTroopLevel()
	{
		int levelCount = 0;
		int count = 0;
		foreach (TorlaNex.MightAndMayhem.Client.Data.CharacterData cd in Characters.Values)
		{
			levelCount += cd.Level;
			count ++;
		}
		return levelCount / count;
	}
	
	/// <summary>
	/// Counts owned non-NPC characters that are either non-elite or elite with a positive
	/// LinkedFighterId. Unlinked elites are not counted here.
	/// </summary>
	public static int GetTotalFightersUnlocked()
	{
		int result = 0;
		foreach (TorlaNex.MightAndMayhem.Client.Data.CharacterData cd in Characters.Values)
		{
			TorlaNex.MightAndMayhem.Client.Data.Character c = cd.GetMetadata();
			if (c.IsNPC)
				continue;
			if ((c.IsElite && c.LinkedFighterId > 0) || (!c.IsElite))
				result++;
		}
		return result;
	}
	
		/// <summary>
		/// Counts non-NPC, non-elite characters in the catalog. Linked elites are not added, since
		/// in the roster they take the place of their fighter.
		/// </summary>
		public static int GetTotalFighters()
	{
		int result = 0;
		foreach (TorlaNex.MightAndMayhem.Client.Data.Character c in GameMetadata.Characters.Values)
		{
			if (c.IsNPC)
				continue;
			if (!c.IsElite)
				result++;
		}
		return result;
	}
	
	public static int GetTotalElitesUnlocked()
	{
		int result = 0;
		foreach (TorlaNex.MightAndMayhem.Client.Data.CharacterData cd in Characters.Values)
		{
			TorlaNex.MightAndMayhem.Client.Data.Character c = cd.GetMetadata();
			if (c.IsNPC)
				continue;
			if (c.IsElite)
				result++;
		}
		return result;
	}
		public static int GetTotalElites()
	{
		int result = 0;
		foreach (TorlaNex.MightAndMayhem.Client.Data.Character c in GameMetadata.Characters.Values)
		{
			if (c.IsNPC)
				continue;
			if (c.IsElite)
				result++;
		}
		return result;
	}
	
	/// <summary>
	/// Returns the account's live dictionary, so AddCharacter and the removals in it show up here
	/// at once. Reading it requires account to be set.
	/// </summary>
	public static System.Collections.Generic.Dictionary<int, TorlaNex.MightAndMayhem.Client.Data.CharacterData> Characters
	{
		get
		{
			return account.Characters;
		}
	}
	
	public static bool HasCharacter(int characterId)
	{
		return Characters.ContainsKey(characterId);
	}
	
	/// <summary>
	/// Returns null when the id is not owned, and each caller below checks for that before going
	/// on.
	/// </summary>
	public static TorlaNex.MightAndMayhem.Client.Data.CharacterData GetCharacterInBarracks(int cid)
	{
		if (Characters.ContainsKey(cid))
		{
			return Characters[cid];
		}
		return null;
	}
	
	/// <summary>
	/// Starts timed training for an owned character. It checks and deducts gold, sets
	/// CompletionTime to now plus TrainingTimeCost, and raises the character and barracks events.
	/// It then registers a completion alert and sends the server request.
	/// </summary>
	public static bool TrainFighter(int characterId)
	{
		TorlaNex.MightAndMayhem.Client.Data.CharacterData cData = GetCharacterInBarracks(characterId);
		if (cData == null)
		{
			DisplayUtils.LogError("Account.TrainFighter : Invalid cID[" + characterId.ToString() + "] No Character exists in Barracks with that cID.");
			return false;
		}
		int cost = cData.TrainingCurrencyCost;
		if (Gold < cost)
		{
			iPushAlert.ShowAlert("Not enough " + DisplayUtils.GetCurrencyIcon(TorlaNex.MightAndMayhem.Client.Models.CurrencyTypes.Gold) + ".");
			return false;
		}
		Gold -= cost;
		cData.CompletionTime = TorlaNex.MightAndMayhem.Client.Data.ServerTime.Now.AddSeconds(cData.TrainingTimeCost);
		// SET CHARACTER UPDATED
		if (CharacterModified != null)
		{
			CharacterModified.Invoke(characterId);
		}
		if (BarracksModified != null)
		{
			BarracksModified.Invoke();
		}
		// TrainingLog keeps the alert event id per character id. FinishTraining and
		// ReviveCharacter look it up to fire the alert early, which runs TrainingCompleted with
		// this character id.
		ins.TrainingLog.Add(characterId, AlertManager.RegisterEvent(cData.TrainingTimeCost, cData.GetName() + " has completed training!", ins.TrainingCompleted, characterId));
		GameOperations.RequestTrainFighter(characterId);
		// While the tutorial sequence is not over, starting training also advances the tutorial's
		// mission briefing.
		if(!TutorialManager.Instance.SequenceTutOver)
		{
			TutorialManager.Instance.MissionBriefingBeginTraining();
		}
		return true;
	}
	
	/// <summary>
	/// Pays gems to end training at once. A CompletionTime of DataUtils.MaxValue means the
	/// character is not training, and a FinishTrainingCost of zero or less means training is
	/// already done; both are refused. On success, CompletionTime becomes now and the logged alert
	/// is triggered immediately.
	/// </summary>
	public static bool FinishTraining(int characterId)
	{
		TorlaNex.MightAndMayhem.Client.Data.CharacterData cData = GetCharacterInBarracks(characterId);
		if (cData == null)
		{
			DisplayUtils.LogError("Account.FinishTraining : Invalid cID[" + characterId.ToString() + "] No Character exists in Barracks with that cID.");
			return false;
		}
		if (cData.CompletionTime == TorlaNex.MightAndMayhem.Client.Data.DataUtils.MaxValue)
		{
			DisplayUtils.LogError("Account.FinishTraining : Character is not currently training.");
			return false;
		}
		int cost = cData.FinishTrainingCost;
		if (cost <= 0)
		{
			DisplayUtils.LogError("Account.FinishTraining : Character is already trained.");
			return false;
		}
		if (Gems < cost)
		{
			PurchaseGemsModal.Show(cData.FinishTrainingCost);
			return false;
		}
		Gems -= cost;
		cData.CompletionTime = TorlaNex.MightAndMayhem.Client.Data.ServerTime.Now;
		// SET CHARACTER UPDATED
		if (CharacterModified != null)
		{
			CharacterModified.Invoke(characterId);
		}
		if (BarracksModified != null)
		{
			BarracksModified.Invoke();
		}
		if (ins.TrainingLog.ContainsKey(characterId))
		{
			AlertManager.TriggerEvent(ins.TrainingLog[characterId]);
		}
		GameOperations.RequestFinishTraining(characterId, cost);
		return true;
	}
	
	/// <summary>
	/// Revives a character with gems. A character whose CompletionTime is DataUtils.MaxValue is
	/// first given a full training period, so the FinishTrainingCost read next is taken with that
	/// completion time in place. If gems are short, the MaxValue is restored so the character is
	/// left as it was.
	/// </summary>
	public static bool ReviveCharacter(int characterId)
	{
		TorlaNex.MightAndMayhem.Client.Data.CharacterData cData = GetCharacterInBarracks(characterId);
		if (cData == null)
		{
			DisplayUtils.LogError("Account.ReviveCharacter : Invalid cID[" + characterId.ToString() + "] No Character exists in Barracks with that cID.");
			return false;
		}
		if (cData.CompletionTime == TorlaNex.MightAndMayhem.Client.Data.DataUtils.MaxValue)
		{
			cData.CompletionTime = TorlaNex.MightAndMayhem.Client.Data.ServerTime.Now.AddSeconds(cData.TrainingTimeCost);
		}
		int cost = cData.FinishTrainingCost;
		if (Gems < cost)
		{
			PurchaseGemsModal.Show(cData.FinishTrainingCost);
			cData.CompletionTime = TorlaNex.MightAndMayhem.Client.Data.DataUtils.MaxValue;
			return false;
		}
		Gems -= cost;
		cData.CompletionTime = TorlaNex.MightAndMayhem.Client.Data.ServerTime.Now;
		// SET CHARACTER UPDATED
		if (CharacterModified != null)
		{
			CharacterModified.Invoke(characterId);
		}
		if (BarracksModified != null)
		{
			BarracksModified.Invoke();
		}
		if (ins.TrainingLog.ContainsKey(characterId))
		{
			AlertManager.TriggerEvent(ins.TrainingLog[characterId]);
		}
		ApmetrixCustom.virtualItem("Revive", 1, cData.GetName(), "Battle_Tally", cost, 0, 0);
		GameOperations.RequestFinishTraining(characterId, cost);
		return true;
	}
	
	/// <summary>
	/// Calls FinishTraining on each training character. Each call checks gems, pays and sends its
	/// own request separately, so a shortfall partway through leaves the earlier characters
	/// finished.
	/// </summary>
	public static void FinishAllTraining()
	{
		foreach(TorlaNex.MightAndMayhem.Client.Data.CharacterData cData  in Characters.Values)
		{
			if (cData.IsTraining)
			{
				FinishTraining(cData.CharacterID);
			}
		}
	}
	
	/// <summary>
	/// Buys a catalog character. It rejects unknown ids, ids already owned, and a castle level
	/// below the character's StartingLevel. A shortfall in gems opens the gem purchase modal; a
	/// shortfall in any other currency shows an alert. Payment happens before AddCharacter, which
	/// replaces an owned linked fighter when the purchase is an elite.
	/// </summary>
	public static bool PurchaseCharacter(int id)
	{
		if (!GameMetadata.Characters.ContainsKey(id))
		{
			DisplayUtils.LogError("Account.PurchaseCharacter : Invalid Character ID [" + id.ToString() + "]");
			return false;
		}
		if (Characters.ContainsKey(id))
		{
			DisplayUtils.LogError("Account.PurchaseCharacter : Character ID [" + id.ToString() +"] is already owned.");
			return false;
		}
		TorlaNex.MightAndMayhem.Client.Data.Character c = GameMetadata.Characters[id];
		if (CastleLevel < c.StartingLevel)
		{
			DisplayUtils.LogError("The Account Castle level is too low to unlock this character.");
			return false;
		}
		int cost = c.PurchaseCost;
		if (!ins.CanPurchase(c.PurchaseCurrencyType, cost))
		{
			if(c.PurchaseCurrencyType == TorlaNex.MightAndMayhem.Client.Models.CurrencyTypes.Gems)
			{
				PurchaseGemsModal.Show(cost);
			}
			else
			{
				iPushAlert.ShowAlert ("Not enough " + DisplayUtils.GetCurrencyIcon(c.PurchaseCurrencyType) + ".");
			}
			return false;
		}
		ins.Purchase(c.PurchaseCurrencyType, cost);
		AddCharacter(c.CharacterID);
		if (BarracksModified != null)
		{
			BarracksModified.Invoke();
		}
		BarracksMenu.DefaultCharacterTarget = c.CharacterID;
		ApmetrixCustom.virtualItem("Purchased", 1, Localization.GetString(c.GetName(1)), "Barracks", cost, 0, 0);
		GameOperations.RequestPurchaseCharacter(c.CharacterID);
		return true;
	}
	
	/// <summary>
	/// Works like PurchaseCharacter but uses SpecialPurchaseCost and skips the castle level check.
	/// A shortfall in a currency other than gems returns false with no alert.
	/// </summary>
	public static bool SpecialPurchaseCharacter(int id)
	{
		if (!GameMetadata.Characters.ContainsKey(id))
		{
			DisplayUtils.LogError("Account.PurchaseCharacter : Invalid Character ID [" + id.ToString() + "]");
			return false;
		}
		if (Characters.ContainsKey(id))
		{
			DisplayUtils.LogError("Account.PurchaseCharacter : Character ID [" + id.ToString() +"] is already owned.");
			return false;
		}
		TorlaNex.MightAndMayhem.Client.Data.Character c = GameMetadata.Characters[id];
		int cost = c.SpecialPurchaseCost;
		if (!ins.CanPurchase(c.PurchaseCurrencyType, cost))
		{
			if(c.PurchaseCurrencyType == TorlaNex.MightAndMayhem.Client.Models.CurrencyTypes.Gems)
			{
				PurchaseGemsModal.Show(cost);
			}
			return false;
		}
		ins.Purchase(c.PurchaseCurrencyType, cost);
		AddCharacter(c.CharacterID);
		if (BarracksModified != null)
		{
			BarracksModified.Invoke();
		}
		BarracksMenu.DefaultCharacterTarget = c.CharacterID;
		ApmetrixCustom.virtualItem("Purchased_Special", 1, Localization.GetString(c.GetName(1)), "Barracks", cost, 0, 0);
		GameOperations.RequestSpecialPurchaseCharacter(c.CharacterID);
		return true;
	}
	
	/// <summary>
	/// Always pays in gems, using EarlyPurchaseCost, and has no castle level check.
	/// </summary>
	public static bool EarlyPurchaseCharacter(int id)
	{
		if (!GameMetadata.Characters.ContainsKey(id))
		{
			DisplayUtils.LogError("Account.EarlyPurchaseCharacter : Invalid Character ID [" + id.ToString() + "]");
			return false;
		}
		if (Characters.ContainsKey(id))
		{
			DisplayUtils.LogError("Account.EarlyPurchaseCharacter : Character ID [" + id.ToString() +"] is already owned.");
			return false;
		}
		TorlaNex.MightAndMayhem.Client.Data.Character c = GameMetadata.Characters[id];
		int cost = c.EarlyPurchaseCost;
		if (Gems < cost)
		{
			PurchaseGemsModal.Show(c.EarlyPurchaseCost);
			return false;
		}
		Gems -= cost;
		AddCharacter(c.CharacterID);
		if (BarracksModified != null)
		{
			BarracksModified.Invoke();
		}
		BarracksMenu.DefaultCharacterTarget = c.CharacterID;
		ApmetrixCustom.virtualItem("Purchased_Early", 1, Localization.GetString(c.GetName(1)), "Barracks", cost, 0, 0);
		GameOperations.RequestEarlyPurchaseCharacter(c.CharacterID);
		return true;
	}
	
	/// <summary>
	/// Spends orbs on a character one call at a time and tracks the amount locally until
	/// CommitBoostCharacter sends it. The amount is clamped to the orbs held. A pending boost for a
	/// different character is committed first. The level cap is checked before BoostTrackerId
	/// switches, and nothing is spent when the amount is zero or less.
	/// </summary>
	public static bool BoostCharacter(int characterId, int amount)
	{

		TorlaNex.MightAndMayhem.Client.Data.CharacterData cData = GetCharacterInBarracks(characterId);

		if (cData == null)
		{
			DisplayUtils.LogError("Account.BoostCharacter : Invalid Barracks ID[" + characterId + "] - Barracks contains no character with this ID.");
			return false;
		}

		if(Orbs < amount)
		{
			amount = Orbs;
		}
		if (BoostTrackerId != characterId && BoostTracker > 0)
		{
			CommitBoostCharacter();
		}
		if (cData.Level >= Account.CharacterLevelCap)
		{
			iPushAlert.ShowAlert("Character Level Cap Reached!");
			return false;
		}
		BoostTrackerId = characterId;
		
		if (amount <= 0)
		{
			return false;
		}
		
		// When the amount would raise the projected level, the loop steps down to the largest
		// amount that does not, and the increment adds one back. That leaves the smallest amount
		// that reaches the next level, so surplus orbs are not spent past a level-up.
		if (cData.GetProjectedLevelForBoostAdjustment(amount) > cData.Level)
		{
			while(amount > 0 && cData.GetProjectedLevelForBoostAdjustment(amount) > cData.Level)
			{
				amount--;
			}
			amount++;
		}
		
		int startingLevel = cData.Level;
		
		// Holds the remaining training seconds, or 0 when CompletionTime is DataUtils.MaxValue.
		// After a level-up, CompletionTime is reset to now plus this value, so the remaining
		// training time carries over.
		int savedTime = cData.CompletionTime == TorlaNex.MightAndMayhem.Client.Data.DataUtils.MaxValue ? 0 : cData.TrainingTimeRemaining;
		isBoosting = true;
		Orbs -= amount;
		cData.Boost += amount;
		// BoostTracker adds up the orbs spent on BoostTrackerId, so repeated calls reach the
		// server as one request. isBoosting stays true until that commit.
		BoostTracker += amount;
		if (CharacterBoostModified != null)
		{
			CharacterBoostModified.Invoke(characterId);
		}
		int boostReqForNextLevel = TorlaNex.MightAndMayhem.Client.Data.CharacterData.GetBoostRequirementForLevel(cData.Level);
		// At most one level is gained per call, and the surplus stays in Boost. For example, Boost
		// 25 against a requirement of 20 leaves Boost 5 and the level one higher.
		if (cData.Boost >= boostReqForNextLevel)
		{
			cData.Boost = cData.Boost - boostReqForNextLevel;
			cData.Level = cData.Level + 1;
			if (savedTime != 0)
			{
				cData.CompletionTime = TorlaNex.MightAndMayhem.Client.Data.ServerTime.Now.AddSeconds(savedTime);
			}
			ApmetrixCustom.logEvent(3, new string[] { "Leveled", cData.GetName(), "Barracks" });
			if (CharacterLevelModified != null)
			{
				CharacterLevelModified.Invoke(characterId);
			}
		}
		if (CharacterModified != null)
		{
			CharacterModified.Invoke(characterId);
		}

		// Returns true only when the level stayed the same and is still below CharacterLevelCap.
		if (cData.Level != startingLevel)
		{
			return false;
		}
		if (cData.Level >= CharacterLevelCap)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Sends the accumulated boost for BoostTrackerId and clears the tracker. If that id is no
	/// longer owned, it returns with the tracker values left as they are and isBoosting unchanged.
	/// </summary>
	public static void CommitBoostCharacter()
	{
		if(BoostTracker > 0 && BoostTrackerId > 0)
		{
			if(!Characters.ContainsKey(BoostTrackerId))
				return;
			isBoosting = false;
			GameOperations.RequestBoostCharacter(BoostTrackerId, BoostTracker);
			BoostTracker = 0;
			BoostTrackerId = 0;
		}
	}
	
	/// <summary>
	/// Evolves an owned character. It checks that a next evolution exists, that the character meets
	/// its level, and that enough gems are held. After paying, it removes whichever of the
	/// evolution's materials are owned. If the evolution keeps the same character id, Evolution is
	/// incremented in place; otherwise the target character is added through AddCharacter.
	/// </summary>
	public static bool UpgradeCharacter(int characterId)
	{
		TorlaNex.MightAndMayhem.Client.Data.CharacterData cData = GetCharacterInBarracks(characterId);
		if (cData == null)
		{
			DisplayUtils.LogError("Account.UpgradeCharacter : Invalid Barracks ID[" + characterId + "] - Barracks contains no character with this ID.");
			return false;
		}
		TorlaNex.MightAndMayhem.Client.Data.Character c = cData.GetMetadata();
		if (!c.CanEvolve(cData.Evolution))
		{
			DisplayUtils.LogWarning("Account.UpgradeCharacter : This character is at Max Upgrade.");
			iPushAlert.ShowAlert("This character has reached its max upgrade.");
			return false;
		}
		TorlaNex.MightAndMayhem.Client.Data.Evolution e = c.GetNextEvolution(cData.Evolution);
		if (cData.Level < c.GetNextEvolutionLevel(cData.Evolution))
		{
			DisplayUtils.LogWarning("Account.UpgradeCharacter : Too low level [" + cData.Level + "]  Requires [" + e.EvolutionLevel + "].");
			iPushAlert.ShowAlert("Requires level " + e.EvolutionLevel + " to upgrade.");
			return false;
		}
		// The item count is read here, before the materials are removed below, and the analytics
		// switch at the end uses this earlier value.
		int itemCount = cData.GetEvolutionItemCount();
		int evolutionCost = cData.GetNextEvolutionCost();
		if (!ins.CanPurchase(TorlaNex.MightAndMayhem.Client.Models.CurrencyTypes.Gems, evolutionCost))
		{
			DisplayUtils.LogWarning("Account.UpgradeCharacter : Not enough Currency.");
			PurchaseGemsModal.Show(evolutionCost);
			return false;
		}
		if (ins.Purchase(TorlaNex.MightAndMayhem.Client.Models.CurrencyTypes.Gems, evolutionCost))
		{
			System.Collections.Generic.List<int> itemsToRemove = new System.Collections.Generic.List<int>();
			// Only materials the player owns are collected for removal, so a missing material does
			// not stop the upgrade.
			foreach (int itemId in e.EvolutionMats)
			{
			if (OwnsItem(itemId))
				{
					itemsToRemove.Add(itemId);
				}
			}
			foreach (int itemId in itemsToRemove)
			{
				RemoveItem(itemId);
			}
		}
		if (e.CharacterID == c.CharacterID)
		{
			cData.Evolution += 1;
			if (CharacterModified != null)
			{
				CharacterModified.Invoke(characterId);
			}
			if (CharacterEvolutionModified != null)
			{
				CharacterEvolutionModified.Invoke(characterId);
			}
		}
		else
		{
			// The pending boost is committed before AddCharacter, because AddCharacter may remove
			// the current entry, and CommitBoostCharacter sends nothing for an id no longer owned.
			CommitBoostCharacter();
			AddCharacter(e.CharacterID);
			BarracksMenu.DefaultCharacterTarget = e.CharacterID;
			if (CharacterEvolutionModified != null)
			{
				CharacterEvolutionModified.Invoke(e.CharacterID);
			}
			if (BarracksModified != null)
			{
				BarracksModified.Invoke();
			}
		}
		// In the branch that adds a new character, AddCharacter builds the new entry with new, so
		// cData still holds the previous character id for this request.
		GameOperations.RequestUpgradeCharacter(cData.CharacterID);
		ApmetrixCustom.logEvent(3, new string[] { "Evolved", Localization.GetString(GameMetadata.Characters[e.CharacterID].GetName(e.EvolutionNumber)), "Barracks" });
		// Only item counts from 0 to 3 produce this event; any other count logs nothing here.
		switch(itemCount)
		{
		case 0:
			ApmetrixCustom.logEvent(2, new string[] { "Evolved", cData.GetName(), "0_Item" });
			break;
		case 1:
			ApmetrixCustom.logEvent(2, new string[] { "Evolved", cData.GetName(), "1_Item" });
			break;
		case 2:
			ApmetrixCustom.logEvent(2, new string[] { "Evolved", cData.GetName(), "2_Item" });
			break;
		case 3:
			ApmetrixCustom.logEvent(2, new string[] { "Evolved", cData.GetName(), "3_Item" });
			break;
		}
		if (evolutionCost > 0)
		{
			ApmetrixCustom.virtualItem("Evolve_Now", 1, cData.GetName(), "Barracks", evolutionCost, 0, 0);
		}
		return true;
	}
	
	/// <summary>
	/// Calls Kill on the owned entry and raises CharacterModified. No server request is sent here.
	/// </summary>
	public static bool KillCharacter(int characterId)
	{
		TorlaNex.MightAndMayhem.Client.Data.CharacterData cData = GetCharacterInBarracks(characterId);
		if (cData == null)
		{
			DisplayUtils.LogError("Account.DeployCharacter : Invalid cID[" + characterId.ToString() + "] No Character exists in Barracks with that cID.");
			return false;
		}
		cData.Kill();
		// SET CHARACTER UPDATED
		if (CharacterModified != null)
		{
			CharacterModified.Invoke(characterId);
		}

		return true;
	}
	
	/// <summary>
	/// Seeds a new account. It needs exactly three ids, an empty roster, and every id in the fixed
	/// list of six. Any failed check returns without changing anything, and all ids are validated
	/// before the first one is added.
	/// </summary>
	public static void SetStartingCharacters(System.Collections.Generic.List<int> characterIds)
	{
		if (characterIds == null || characterIds.Count != 3)
			return;
		if (Characters.Count > 0)
		{
			return;
		}
		System.Collections.Generic.List<int> choices = new System.Collections.Generic.List<int>() { 44, 29, 48, 27, 50, 60 };
		foreach(int i in characterIds)
		{
			if (!choices.Contains(i))
				return;
		}
		// A duplicated id passes the checks above, but AddCharacter ignores the second copy.
		foreach(int cId in characterIds)
		{
			AddCharacter(cId);
			TorlaNex.MightAndMayhem.Client.Data.CharacterData cData = GetCharacterInBarracks(cId);
			// CharacterStartingLevel already gives 5 while fewer than three characters are owned,
			// so each starter ends at level 5 either way.
			cData.Level = 5;
			if (cId == 44 || cId == 29)
			{
				// DataUtils.MaxValue is the CompletionTime that FinishTraining treats as not
				// training and ReviveCharacter treats as needing a revive.
				cData.CompletionTime = TorlaNex.MightAndMayhem.Client.Data.DataUtils.MaxValue;
			}
		}
		GameOperations.RequestStartingCharacters(characterIds);
	}
	
	/// <summary>
	/// Checks in order that the character is owned, that it owns the package, and that the package
	/// exists in GameMetadata.SkinPackages. Only then does it activate the package, raise
	/// CharacterSkinModified and send the server request.
	/// </summary>
	public static bool SetActiveSkinPackage(int packageId, int characterId)
	{
		if (HasCharacter(characterId) == false)
		{
			UnityEngine.Debug.LogError("Unable to activate skin for unowned character [" + characterId.ToString() + "]");
			return false;
		}
		TorlaNex.MightAndMayhem.Client.Data.CharacterData cData = Account.GetCharacterInBarracks(characterId);
		if (cData.OwnedSkinPackages.Contains(packageId) == false)
		{
			UnityEngine.Debug.LogError("Character [" + cData.GetName() + "] does not own the skin package with Id [" + packageId.ToString() + "]");
			return false;
		}
		if (GameMetadata.SkinPackages.ContainsKey(packageId) == false)
		{
			UnityEngine.Debug.LogError("No skin package exist in GameMetadata with Id [" + packageId.ToString() + "]");
			return false;
		}
		cData.ActiveSkinPackage = packageId;
		if (CharacterSkinModified != null)
		{
			CharacterSkinModified.Invoke(cData.CharacterID);
		}
		GameOperations.RequestSetActiveSkinPackage(characterId, packageId);
		ApmetrixCustom.logEvent(2, new string[] { "Activated_Skin", cData.ActiveSkinPackage.ToString(), cData.GetName() });
		return true;
	}
}
