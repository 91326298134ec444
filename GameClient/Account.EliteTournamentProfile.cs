/*
 * Holds the Account members for event battle dialogues, the elite tournament draft, the system
 * mailbox, and account identity and settings. The dialogue methods build CharacterDialogue entries
 * and pass either one randomly picked entry or a fixed sequence to ModalCharacterDialogue.Show,
 * along with CachedCallback. The draft members read and write the EliteTournamentData held on
 * `account`, creating it when first needed. Entering a tournament charges gems and sends a
 * request; when GameOperations raises OnEliteTournamentEnteredEvent, BeginDraftSelections
 * (subscribed in Init_EliteTournament) opens the character or item draft menu. Mailbox changes
 * update the local dictionary and raise SystemMailboxUpdated, and all of them except the
 * client-only delete then notify the server.
 */
using TorlaNex.Authentication.Client.Models;
using TorlaNex.MightAndMayhem.Client;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.Social.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

public partial class Account
{
	private void Init_Dialogues()
	{

	}
	private void Reset_Dialogues()
	{

	}

	/// <summary>
	/// Builds the pool of wolf-battle defeat lines and shows exactly one of them. The pool is
	/// rebuilt on every call. The index comes from MathUtils.GetRandomInt(0, Count), so adding or
	/// removing entries changes the range without any other edit.
	/// </summary>
	private static void Dialogue_WolfEvent_4_PlayerDefeatRandom()
	{
		List<CharacterDialogue> availableDialogues = new List<CharacterDialogue>()
		{
			new CharacterDialogue(DialogueCharacters.Lorcan, new string[] { "I gave you fair warning.", "We shall make your ending swift." }),
			new CharacterDialogue(DialogueCharacters.Lorcan, new string[] { "We wolves fight to survive.", "You lose because you fight for pleasure." }),
			new CharacterDialogue(DialogueCharacters.Lorcan, new string[] { "You were just a snack.", "The kingdom will be our main course!" }),
			new CharacterDialogue(DialogueCharacters.Lorcan, new string[] { "When you hear a howl in the night...", "You will know to fear the wolf." }),

			new CharacterDialogue(DialogueCharacters.QuestBot, new string[] { "These wolves are tough.", "I'm just glad they don't eat metal."}),
			new CharacterDialogue(DialogueCharacters.QuestBot, new string[] { "There must be a secret to defeating these wolves.", "When you figure it out let me know!"}),
			new CharacterDialogue(DialogueCharacters.QuestBot, new string[] { "The wolves make each other stronger.", "Take them out quickly before they take you out!"}),
		};
		// The single chosen entry is wrapped in a one-element array because Show takes a sequence
		// of dialogues. CachedCallback is passed through unchanged, as in every dialogue method
		// here.
		ModalCharacterDialogue.Show(new CharacterDialogue[] { availableDialogues[MathUtils.GetRandomInt(0, availableDialogues.Count )] }, CachedCallback);
	}
	/// <summary>
	/// Same pick-one pattern as the defeat pool, but with lines for a player victory. Seven
	/// entries, four from Lorcan and three from QuestBot, share one random index range.
	/// </summary>
	private static void Dialogue_WolfEvent_5_PlayerVictoryRandom()
	{
		List<CharacterDialogue> availableDialogues = new List<CharacterDialogue>()
		{
			new CharacterDialogue(DialogueCharacters.Lorcan, new string[] { "Flee, my brothers!", "We will fight another day." }),
			new CharacterDialogue(DialogueCharacters.Lorcan, new string[] { "My pack is shrinking, but we will endure.", "There is no other way." }),
			new CharacterDialogue(DialogueCharacters.Lorcan, new string[] { "I may no longer be all human. But you...", "You have less humanity than a pig." }),
			new CharacterDialogue(DialogueCharacters.Lorcan, new string[] { "You think you won? Ha!", "Our rage only grows stronger!" }),

			new CharacterDialogue(DialogueCharacters.QuestBot, new string[] { "You stole victory from the jaws of defeat...", "I bet you've made those wolves howling mad!"}),
			new CharacterDialogue(DialogueCharacters.QuestBot, new string[] { "You've sent the wolves slinking back to their den.", "They better think twice before testing us again!"}),
			new CharacterDialogue(DialogueCharacters.QuestBot, new string[] { "The full moon didn't help the wolves much, did it?", "Who's howling at the moon now? Hawoooooo!"}),
		};
		ModalCharacterDialogue.Show(new CharacterDialogue[] { availableDialogues[MathUtils.GetRandomInt(0, availableDialogues.Count)] }, CachedCallback);
	}

	/// <summary>
	/// Fixed, non-random dialogue: a single QuestBot entry whose three lines are shown in order.
	/// </summary>
	private static void Dialogue_OrcEvent_1_WorldMap()
	{
		ModalCharacterDialogue.Show(new CharacterDialogue[] {

			new CharacterDialogue(DialogueCharacters.QuestBot, new string[] { "The Orcs have mobilized to take over the Kingdom!", "The Order already banished these clowns once.", "Now it's our turn to drive them back to the Wastelands!" }),

		}, CachedCallback);
	}
	/// <summary>
	/// Shows two entries in a fixed order, Realmcrush first and then QuestBot. DisplayName is
	/// concatenated when the method runs, so the dialogue always shows the current name, including
	/// the auth-name fallback described at the DisplayName property.
	/// </summary>
	private static void Dialogue_OrcEvent_2_FirstWaveStart()
	{
		ModalCharacterDialogue.Show(new CharacterDialogue[] {

			new CharacterDialogue(DialogueCharacters.Realmcrush, new string[] { @"Do not be foolish and interfere, Hero " + DisplayName + @".", "These lands you defend rightfully belong to Orc-kind.", "Now we return to crush the Realm!" }),
			new CharacterDialogue(DialogueCharacters.QuestBot, new string[] { "Despite the Order's attempts to rewrite history...", "It's true the Orcs did once rule the southern highlands.", "Maybe Realmcrush wants to compromise?" }),

		}, CachedCallback);
	}
	/// <summary>
	/// Picks one of four Realmcrush battle-start lines. Every entry uses the same speaker, so only
	/// the text varies.
	/// </summary>
	private static void Dialogue_OrcEvent_3_BattleStartRandom()
	{
		List<CharacterDialogue> availableDialogues = new List<CharacterDialogue>()
		{
			new CharacterDialogue(DialogueCharacters.Realmcrush, new string[] { "We taught you humans how to be civilized.", "Now we teach you how to die!" }),
			new CharacterDialogue(DialogueCharacters.Realmcrush, new string[] { "The Order's robot army tried to destroy us.", "But revenge is sweet. The Orc army will prevail!" }),
			new CharacterDialogue(DialogueCharacters.Realmcrush, new string[] { "SOLO forced us into exile, but he is gone.", "Who defends the realm now? You?" }),
			new CharacterDialogue(DialogueCharacters.Realmcrush, new string[] { "My father may be gone, but his will endures...", "Now we avenge you, father!" }),
		};
		ModalCharacterDialogue.Show(new CharacterDialogue[] { availableDialogues[MathUtils.GetRandomInt(0, availableDialogues.Count)] }, CachedCallback);
	}
	/// <summary>
	/// Defeat pool with eight entries, four per speaker. The random bound is read from Count, so
	/// the speaker mix affects how often each speaker is chosen: with four of each, each speaker
	/// appears on about half of the picks.
	/// </summary>
	private static void Dialogue_OrcEvent_4_PlayerDefeatRandom()
	{
		List<CharacterDialogue> availableDialogues = new List<CharacterDialogue>()
		{
			new CharacterDialogue(DialogueCharacters.Realmcrush, new string[] { "Why do you bother fighting us?", "My Orc army cannot be defeated!" }),
			new CharacterDialogue(DialogueCharacters.Realmcrush, new string[] { "We have spent years training in exile.", "Our hunger for battle only grows stronger!" }),
			new CharacterDialogue(DialogueCharacters.Realmcrush, new string[] { "Take your little dollies home.", "You came here to play. We came to battle." }),
			new CharacterDialogue(DialogueCharacters.Realmcrush, new string[] { "Your puny troops cannot withstand...", "My indomitable Orc forces! Raaargh-HUH!" }),

			new CharacterDialogue(DialogueCharacters.QuestBot, new string[] { "The Orcs will try to wear you down...", "I knew we should have worked on our cardio!"}),
			new CharacterDialogue(DialogueCharacters.QuestBot, new string[] { "If you don't figure something out soon...", "They're gonna turn me into orc armor! "}),
			new CharacterDialogue(DialogueCharacters.QuestBot, new string[] { "The Orcs are a resilient bunch...", "If you take a punch, hit them right back!"}),
			new CharacterDialogue(DialogueCharacters.QuestBot, new string[] { "While I hope humanity prevails...", "I think I could get used to speaking orc."}),
		}; 
		ModalCharacterDialogue.Show(new CharacterDialogue[] { availableDialogues[MathUtils.GetRandomInt(0, availableDialogues.Count)] }, CachedCallback);
	}
	/// <summary>
	/// Victory pool built the same way as the defeat pool. One Realmcrush entry has three lines
	/// instead of two; Show receives whatever line count the picked entry holds.
	/// </summary>
	private static void Dialogue_OrcEvent_5_PlayerVictoryRandom()
	{
		List<CharacterDialogue> availableDialogues = new List<CharacterDialogue>()
		{
			new CharacterDialogue(DialogueCharacters.Realmcrush, new string[] { "We have spent years training in exile.", "This defeat only makes us stronger!" }),
			new CharacterDialogue(DialogueCharacters.Realmcrush, new string[] { "I did not build my army for one battle.", "I built this army for war!" }),
			new CharacterDialogue(DialogueCharacters.Realmcrush, new string[] { "Forgive me, father. I will not fail again.", "Next time we will crush the usurpers!" }),
			new CharacterDialogue(DialogueCharacters.Realmcrush, new string[] { "For those born to fight, there is no defeat.", "Just more axes to grind.", "And I love grinding axes." }),

			new CharacterDialogue(DialogueCharacters.QuestBot, new string[] { "The orcs are a prideful bunch.", "This isn't over. They'll be back for more!"}),
			new CharacterDialogue(DialogueCharacters.QuestBot, new string[] { "Wow, you are way stronger than I realized!", "You totally could have carried me this whole time."}),
			new CharacterDialogue(DialogueCharacters.QuestBot, new string[] { "That's three Orcs down and... only a few thousand to go.", "Get comfortable. We might be here awhile."}),
			new CharacterDialogue(DialogueCharacters.QuestBot, new string[] { "This Realmcrush guy isn't all bad.", "If he wasn't trying to kill us, I bet we could be great pals!"}),
		};
		ModalCharacterDialogue.Show(new CharacterDialogue[] { availableDialogues[MathUtils.GetRandomInt(0, availableDialogues.Count)] }, CachedCallback);
	}

	/// <summary>
	/// Single fixed QuestBot entry. Its third line is built as "" + DisplayName + ..., so the
	/// player's current display name is inserted when the method is called.
	/// </summary>
	private static void Dialogue_RobotEvent_1_WorldMap()
	{
		ModalCharacterDialogue.Show(new CharacterDialogue[] {

			new CharacterDialogue(DialogueCharacters.QuestBot, new string[] { "SOLO has issued a challenge to all would-be heroes:", "Travel to The Cog to prove yourself worthy.", "" + DisplayName + @", perhaps we'll gain a powerful new ally!" }),

		}, CachedCallback);
	}
	/// <summary>
	/// Two fixed entries shown in order, SOLO and then QuestBot, each with three lines.
	/// </summary>
	private static void Dialogue_RobotEvent_2_FirstWaveStart()
	{
		ModalCharacterDialogue.Show(new CharacterDialogue[] {

			new CharacterDialogue(DialogueCharacters.SOLO, new string[] { "Welcome, traveler. I am called SOLO.", "You honor me by accepting my challenge.", "To protect the Old Ways, now we must battle." }),
			new CharacterDialogue(DialogueCharacters.QuestBot, new string[] { "I've heard about SOLO, but never seen him until now.", "He was one of the first robots ever made. Boy, is he huge!", "Too bad I wasn't made back then. Imagine EPIC QUESTBOT!" }),

		}, CachedCallback);
	}
	/// <summary>
	/// Picks one of four SOLO battle-start entries.
	/// </summary>
	private static void Dialogue_RobotEvent_3_BattleStartRandom()
	{
		List<CharacterDialogue> availableDialogues = new List<CharacterDialogue>()
		{
			new CharacterDialogue(DialogueCharacters.SOLO, new string[] { "I do hope you are well prepared.", "I most enjoy battles that challenge me." }),
			new CharacterDialogue(DialogueCharacters.SOLO, new string[] { "With each generation the honor of your people decreases.", "But I cannot judge. It is my duty to honor you." }),
			new CharacterDialogue(DialogueCharacters.SOLO, new string[] { "I warned my masters of the impending dragon attack.", "Their failure to honor me led to their demise." }),
			new CharacterDialogue(DialogueCharacters.SOLO, new string[] { "I see you travel with a robot companion.", "Free-thinkers like you always make quality opponents." }),
		};
		ModalCharacterDialogue.Show(new CharacterDialogue[] { availableDialogues[MathUtils.GetRandomInt(0, availableDialogues.Count)] }, CachedCallback);
	}
	/// <summary>
	/// Defeat pool of six entries, three from SOLO and three from QuestBot; one is shown per call.
	/// </summary>
	private static void Dialogue_RobotEvent_4_PlayerDefeatRandom()
	{
		List<CharacterDialogue> availableDialogues = new List<CharacterDialogue>()
		{
			new CharacterDialogue(DialogueCharacters.SOLO, new string[] { "I thank you for attempting to defeat me.", "Each battle allows my allies and I to improve our skills." }),
			new CharacterDialogue(DialogueCharacters.SOLO, new string[] { "Dwarven robots are not superior in construction.", "However our innate nobility leads to many victories." }),
			new CharacterDialogue(DialogueCharacters.SOLO, new string[] { "I had hoped you would prove your worth to the realm.", "My success in this battle is a disappointment." }),
			new CharacterDialogue(DialogueCharacters.QuestBot, new string[] { "Hey, don't be too hard on yourself.", "Not everyone can be as great as a robot."}),
			new CharacterDialogue(DialogueCharacters.QuestBot, new string[] { "Now I bet you're wishing I was made by dwarves.", "Then I might sugar-coat this miserable defeat."}),
			new CharacterDialogue(DialogueCharacters.QuestBot, new string[] { "Honor is all well and good...", "When you're a giant robot with great abs."}),
		};
		ModalCharacterDialogue.Show(new CharacterDialogue[] { availableDialogues[MathUtils.GetRandomInt(0, availableDialogues.Count)] }, CachedCallback);
	}
	/// <summary>
	/// Victory pool of seven entries, three from SOLO and four from QuestBot; one is shown per
	/// call.
	/// </summary>
	private static void Dialogue_RobotEvent_5_PlayerVictoryRandom()
	{
		List<CharacterDialogue> availableDialogues = new List<CharacterDialogue>()
		{
			new CharacterDialogue(DialogueCharacters.SOLO, new string[] { "My dwarven creators imbued me with a profound sense of honor.", "Defeat allows me to better recognize your valor." }),
			new CharacterDialogue(DialogueCharacters.SOLO, new string[] { "I was created to protect the realm.", "You have shown a similar purpose." }),
			new CharacterDialogue(DialogueCharacters.SOLO, new string[] { "Your defeat of my allies allows me to confirm...", "That the crucible of battle proves you worthy." }),
			new CharacterDialogue(DialogueCharacters.QuestBot, new string[] { "To be honest, I did not see this coming.", "You're pretty awesome and all, but SOLO is awesomer!"}),
			new CharacterDialogue(DialogueCharacters.QuestBot, new string[] { "And now for my patented Quest Bot enthusiasm!", "Uh oh. Batteries low... Shutting down......"}),
			new CharacterDialogue(DialogueCharacters.QuestBot, new string[] { "Every night I'm haunted by broken robot parts.", "Your success is my nightmare. Keep it up!"}),
			new CharacterDialogue(DialogueCharacters.QuestBot, new string[] { "So you keep knocking out all these robots...", "Are you trying to tell me something?"}),
		};
		ModalCharacterDialogue.Show(new CharacterDialogue[] { availableDialogues[MathUtils.GetRandomInt(0, availableDialogues.Count)] }, CachedCallback);
	}

	/// <summary>
	/// Single fixed QuestBot entry with the display name inserted at the start of its first line.
	/// </summary>
	private static void Dialogue_DragonEvent_1_WorldMap()
	{
		ModalCharacterDialogue.Show(new CharacterDialogue[] {

			new CharacterDialogue(DialogueCharacters.QuestBot, new string[] { "" + DisplayName + ", more dragons have come to join King Dragon!", "The Realm needs your help! And I need someone to cower behind!" }),

		}, CachedCallback);
	}
	/// <summary>
	/// Four fixed entries shown in order. The Corrodus entries pass Alignment.LEFT, while the
	/// Infernus and QuestBot entries use the constructor without an alignment argument, so the two
	/// dragons alternate placement depending on that default.
	/// </summary>
	private static void Dialogue_DragonEvent_2_FirstWaveStart()
	{
		ModalCharacterDialogue.Show(new CharacterDialogue[] {

			new CharacterDialogue(DialogueCharacters.Corrodus, new string[] { "The dark future you fear has arrived, pathetic human." }, Alignment.LEFT),
			new CharacterDialogue(DialogueCharacters.Infernus, new string[] { "Must you be so grim, Corrodus? Torching humans is a blast!" }),
			new CharacterDialogue(DialogueCharacters.Corrodus, new string[] { "The return of our master is not grim, Infernus. It is inevitable." }, Alignment.LEFT),
			new CharacterDialogue(DialogueCharacters.QuestBot, new string[] { "I'm going to walk backwards very slowly...", "Don't look them in the eyes! No sudden movements!" }),

		}, CachedCallback);
	}
	/// <summary>
	/// Picks one of four battle-start entries split evenly between Infernus and Corrodus.
	/// </summary>
	private static void Dialogue_DragonEvent_3_BattleStartRandom()
	{
		List<CharacterDialogue> availableDialogues = new List<CharacterDialogue>()
		{
			new CharacterDialogue(DialogueCharacters.Infernus, new string[] { "Those are some fine looking troops you have.", "But I think they'd look better charred!" }),
			new CharacterDialogue(DialogueCharacters.Infernus, new string[] { "I don't know why Corrodus is always so serious.", "Melting the faces of your enemies is supposed to be FUN!" }),
			new CharacterDialogue(DialogueCharacters.Corrodus, new string[] { "Don't worry, after we deal with your fighters...", "I promise we'll destroy everything that you hold dear." }),
			new CharacterDialogue(DialogueCharacters.Corrodus, new string[] { "My master claims I was created by a dark sorcerer.", "I suppose humans can have a purpose after all." }),
		};
		ModalCharacterDialogue.Show(new CharacterDialogue[] { availableDialogues[MathUtils.GetRandomInt(0, availableDialogues.Count)] }, CachedCallback);
	}
	/// <summary>
	/// Defeat pool of six entries, two per speaker; one is shown per call.
	/// </summary>
	private static void Dialogue_DragonEvent_4_PlayerDefeatRandom()
	{
		List<CharacterDialogue> availableDialogues = new List<CharacterDialogue>()
		{
			new CharacterDialogue(DialogueCharacters.Infernus, new string[] { "You thought you had a chance to defeat me?", "Fools like you make life truly worthwhile!" }),
			new CharacterDialogue(DialogueCharacters.Infernus, new string[] { "Was I not clear earlier? I really only have one purpose:", "TO UNLEASH HOLY HELLFIRE UPON YOU!" }),
			new CharacterDialogue(DialogueCharacters.Corrodus, new string[] { "My only mission is to bring the darkness.", "Any pain I caused you is merely a bonus." }),
			new CharacterDialogue(DialogueCharacters.Corrodus, new string[] { "Next time I am sure you will defeat us...", "Ha. See, Infernus? I do have a sense of humor." }),

			new CharacterDialogue(DialogueCharacters.QuestBot, new string[] { "Perhaps I should join your troops in the next battle?", "I've been told that dragons find me quite intimidating."}),
			new CharacterDialogue(DialogueCharacters.QuestBot, new string[] { "I have a sure-fire plan to lead us to victory...", "Just evolve me into a SuperMecha-Colossus!"}),
		};
		ModalCharacterDialogue.Show(new CharacterDialogue[] { availableDialogues[MathUtils.GetRandomInt(0, availableDialogues.Count)] }, CachedCallback);
	}
	/// <summary>
	/// Victory pool of six entries. One QuestBot line embeds "\n", so that line breaks inside a
	/// single dialogue line rather than splitting into separate lines.
	/// </summary>
	private static void Dialogue_DragonEvent_5_PlayerVictoryRandom()
	{
		List<CharacterDialogue> availableDialogues = new List<CharacterDialogue>()
		{
			new CharacterDialogue(DialogueCharacters.Infernus, new string[] { "But you didn't give me a chance to get all fired up!", "You are the worst. Can't a dragon have a little fun?" }),
			new CharacterDialogue(DialogueCharacters.Infernus, new string[] { "Your luck won't hold. Try to defeat us again...", "I'll melt your flesh and eat your soul for dessert!" }),
			new CharacterDialogue(DialogueCharacters.Corrodus, new string[] { "This defeat does not alter the coming end.", "We trust in the darkness. We trust in our master's plan." }),
			new CharacterDialogue(DialogueCharacters.Corrodus, new string[] { "Your appetite for destruction intrigues our master.", "When the rift unleashes, he will find you." }),

			new CharacterDialogue(DialogueCharacters.QuestBot, new string[] { "You beat the dragons, and you didn't need me at all!", "*SIGH*\n I was excited about the\n SuperMecha-Colossus gig."}),
			new CharacterDialogue(DialogueCharacters.QuestBot, new string[] { "I bet dragon meat is delicious.", "It's times like this I really wish I had taste buds."}),
		};
		ModalCharacterDialogue.Show(new CharacterDialogue[] { availableDialogues[MathUtils.GetRandomInt(0, availableDialogues.Count)] }, CachedCallback);
	}

	//EliteTournament
	public static Dictionary<int, List<int>> EquippedDraftCharacters
	{
		// Reading this property creates missing state: a null EliteTournamentData or a null
		// dictionary is replaced with a new, empty one. Any null character list is also replaced
		// with an empty list. Callers can therefore index a present key and call .Count or .Add on
		// the result without null checks.
		get
		{
			if (account.EliteTournamentData == null) { account.EliteTournamentData = new EliteTournamentData(); }
			if (account.EliteTournamentData.EquippedDraftCharacters == null) { account.EliteTournamentData.EquippedDraftCharacters = new Dictionary<int, List<int>>(); }

			// Null keys are collected first and fixed in a second loop, so the dictionary is never
			// written to while its Keys are being enumerated.
			List<int> nullEntries = new List<int>();
			foreach (int id in account.EliteTournamentData.EquippedDraftCharacters.Keys) { if (account.EliteTournamentData.EquippedDraftCharacters[id] == null) { nullEntries.Add(id); } }
			foreach(int id in nullEntries) { account.EliteTournamentData.EquippedDraftCharacters[id] = new List<int>(); }

			return account.EliteTournamentData.EquippedDraftCharacters;
		}
		// Stores the given dictionary as is, including null. The next read then replaces a null
		// with an empty dictionary.
		set
		{
			if (account.EliteTournamentData == null) { account.EliteTournamentData = new EliteTournamentData(); }
			account.EliteTournamentData.EquippedDraftCharacters = value;
		}
	}
	/// <summary>
	/// The character choices currently offered. Like the other list properties, the getter creates
	/// the data object and the list when they are missing. SubmitDraftCharacterSelection clears
	/// this list once a choice is made.
	/// </summary>
	public static List<int> CharacterDraftOptions
	{
		get
		{
			if (account.EliteTournamentData == null) { account.EliteTournamentData = new EliteTournamentData(); }
			if (account.EliteTournamentData.CharacterOptions == null) { account.EliteTournamentData.CharacterOptions = new List<int>(); }
			return account.EliteTournamentData.CharacterOptions;
		}
		set
		{
			if (account.EliteTournamentData == null) { account.EliteTournamentData = new EliteTournamentData(); }
			account.EliteTournamentData.CharacterOptions = value;
		}
	}
	/// <summary>
	/// The pool of drafted item ids not yet assigned to a character. SubmitDraftItemSelection
	/// removes an item from it when that item is equipped.
	/// </summary>
	public static List<int> DraftedItems
	{
		get
		{
			if (account.EliteTournamentData == null) { account.EliteTournamentData = new EliteTournamentData(); }
			if (account.EliteTournamentData.DraftedItems == null) { account.EliteTournamentData.DraftedItems = new List<int>(); }
			return account.EliteTournamentData.DraftedItems;
		}
		set
		{
			if (account.EliteTournamentData == null) { account.EliteTournamentData = new EliteTournamentData(); }
			account.EliteTournamentData.DraftedItems = value;
		}
	}
	/// <summary>
	/// Drafted battle boost ids. This uses the same create-on-read getter and plain-assign setter
	/// as the other draft lists.
	/// </summary>
	public static List<int> DraftedBattleBoosts
	{
		get
		{
			if (account.EliteTournamentData == null) { account.EliteTournamentData = new EliteTournamentData(); }
			if (account.EliteTournamentData.DraftedBattleBoosts == null) { account.EliteTournamentData.DraftedBattleBoosts = new List<int>(); }
			return account.EliteTournamentData.DraftedBattleBoosts;
		}
		set
		{
			if (account.EliteTournamentData == null) { account.EliteTournamentData = new EliteTournamentData(); }
			account.EliteTournamentData.DraftedBattleBoosts = value;
		}
	}
	/// <summary>
	/// Goes through the EquippedDraftCharacters getter, so even this check creates the tournament
	/// data if it is missing.
	/// </summary>
	public static bool HasDraftCharacter(int id)
	{
		return EquippedDraftCharacters.ContainsKey(id);
	}
	/// <summary>
	/// Unlike the list properties, reading this flag does not create EliteTournamentData; it
	/// returns false when the data is missing. Only the setter creates it.
	/// </summary>
	public static bool DraftStarted
	{
		get
		{
			if (account.EliteTournamentData == null) { return false; }
			return account.EliteTournamentData.DraftStarted;
		}
		set
		{
			if (account.EliteTournamentData == null) { account.EliteTournamentData = new EliteTournamentData(); }
			account.EliteTournamentData.DraftStarted = value;
		}
	}
	/// <summary>
	/// Read without side effects, returning false when no data exists. SubmitDraftCompleted sets it
	/// to true, which makes ContinueDrafting return false afterward.
	/// </summary>
	public static bool DraftCompleted
	{
		get
		{
			if (account.EliteTournamentData == null) { return false; }
			return account.EliteTournamentData.DraftCompleted;
		}
		set
		{
			if (account.EliteTournamentData == null) { account.EliteTournamentData = new EliteTournamentData(); }
			account.EliteTournamentData.DraftCompleted = value;
		}
	}
	/// <summary>
	/// Always returns EliteTournament.DefaultCharacterLevel; nothing about the account changes the
	/// value.
	/// </summary>
	public static int AdjustedDraftCharacterLevel
	{
		get { return EliteTournament.DefaultCharacterLevel; }
	}
	/// <summary>
	/// Returns 0 while no tournament data exists. Setting the value creates the data first, so a
	/// value written before any draft is kept.
	/// </summary>
	public static int CurrentDraftVictories
	{
		get
		{
			if (account.EliteTournamentData == null) { return 0; }
			return account.EliteTournamentData.CurrentVictories;
		}
		set
		{
			if (account.EliteTournamentData == null) { account.EliteTournamentData = new EliteTournamentData(); }
			account.EliteTournamentData.CurrentVictories = value;
		}
	}
	/// <summary>
	/// Resumes the draft only in the window between start and completion. For example, with
	/// DraftStarted true and DraftCompleted false it opens the next draft menu and returns true; in
	/// every other combination it does nothing and returns false. The menu call goes through the
	/// instance in ins, so that instance must exist.
	/// </summary>
	public static bool ContinueDrafting()
	{
		if (DraftStarted && !DraftCompleted)
		{
			ins.BeginDraftSelections();
			return true;
		}
		return false;
	}
	/// <summary>
	/// Returns true once the fee is deducted and the entry request is sent, not when entry is
	/// confirmed. The draft menus open later through OnEliteTournamentEnteredEvent.
	/// </summary>
	public static bool EnterEliteTournament()
	{
		int entryFee = EliteTournament.EntryFee;
		if (Gems < entryFee)
		{
			// With too few gems the player is sent to the gem purchase modal with the fee amount,
			// and nothing is deducted or requested.
			PurchaseGemsModal.Show(entryFee, null, null, null);
			return false;
		}
		else
		{
			// The fee is deducted locally before the server request. For example, 50 gems with a
			// fee of 30 leaves 20, and an analytics virtual-item purchase is logged with the fee.
			Gems -= entryFee;
			ApmetrixCustom.virtualItem("Purchased", 1, "DraftEntry", "EliteTournament", EliteTournament.EntryFee, 0, 0);
			GameOperations.RequestEnterEliteTournament();
			return true;
		}
		
	}
	/// <summary>
	/// Consumes the offered options by clearing them, records the chosen character with an empty
	/// item list, and then sends the choice to the server.
	/// </summary>
	public static void SubmitDraftCharacterSelection(int id)
	{
		CharacterDraftOptions.Clear();
		// Dictionary.Add throws ArgumentException if this character id is already equipped, so a
		// character can be submitted only once per draft.
		EquippedDraftCharacters.Add(id, new List<int>());
		GameOperations.RequestSubmitDraftCharacterSelection(id);
	}
	/// <summary>
	/// Assigns one drafted item to an equipped character. An unknown character id or a character
	/// that is already full is logged and ignored, and no request is sent in either case.
	/// </summary>
	public static void SubmitDraftItemSelection(int characterId, int itemId)
	{
		if (!EquippedDraftCharacters.ContainsKey(characterId))
		{
			Debug.LogError("Invalid Draft Character Id");
			return;
		}
		// Caps each character at three items. A character holding two items accepts a third; the
		// fourth attempt is rejected here.
		if (EquippedDraftCharacters[characterId].Count >= 3)
		{
			Debug.LogError("Character already has max number of items equipped.");
			return;
		}
		// List.Remove drops the first matching id from the unassigned pool and does nothing if the
		// id is not in it. The item is still equipped in that case.
		DraftedItems.Remove(itemId);
		EquippedDraftCharacters[characterId].Add(itemId);
		GameOperations.RequestSubmitDraftItemSelection(characterId, itemId);
	}
	/// <summary>
	/// Sends the completion request first, then marks the draft complete locally and opens the
	/// battle menu. ContinueDrafting stops reopening draft menus from this point on.
	/// </summary>
	public static void SubmitDraftCompleted()
	{
		GameOperations.RequestSubmitDraftCompleted();
		DraftCompleted = true;
		DraftBattleMenu.Show();
	}
	/// <summary>
	/// The request takes the boost id first and the character list second, the reverse of this
	/// method's parameter order. Nothing is validated or stored locally.
	/// </summary>
	public static void QueueForDraftMatch(List<int> selectedCharacters, int seletedBattleBoost)
	{
		GameOperations.RequestQueueForEliteTournamentBattle(seletedBattleBoost, selectedCharacters);
	}
	/// <summary>
	/// Chooses the draft stage from how many characters are equipped. If DraftCharacterLimit were
	/// 3, two equipped characters would reopen the character menu and three would move on to the
	/// item menu.
	/// </summary>
	private void BeginDraftSelections()
	{
		if (EquippedDraftCharacters.Count < EliteTournament.DraftCharacterLimit)
		{
			CharacterDraftMenu.Show();
		}
		else
		{
			ItemDraftMenu.Show();
		}
	}
	/// <summary>
	/// Subscribes the draft menus to tournament entry. If this runs twice without
	/// Reset_EliteTournament in between, the handler fires twice per event and the menu is shown
	/// twice.
	/// </summary>
	private void Init_EliteTournament()
	{
		GameOperations.OnEliteTournamentEnteredEvent += BeginDraftSelections;
	}
	/// <summary>
	/// Removes the subscription added in Init_EliteTournament so a reset instance no longer reacts
	/// to tournament entry.
	/// </summary>
	private void Reset_EliteTournament()
	{
		GameOperations.OnEliteTournamentEnteredEvent -= BeginDraftSelections;
	}

	/// <summary>
	/// Does nothing when no instance exists; otherwise delegates the reset to the instance.
	/// </summary>
	public static void Reset()
	{
		if (ins != null) { ins.ResetAccountSingleton(); }
	}

	/// <summary>
	/// Reads straight from the instance in ins with no null check, so it requires the instance to
	/// exist.
	/// </summary>
	public static SystemAnnouncement CurrentSystemAnnouncement
	{
		get { return ins.currentSystemAnnouncement; }
	}
	/// <summary>
	/// Returns the live dictionary itself. Edits made through it change the mailbox without raising
	/// SystemMailboxUpdated or informing the server.
	/// </summary>
	public static Dictionary<string, GameMessage> SystemMailbox
	{
		get { return ins.systemMailbox; }
	}
	/// <summary>
	/// An unknown id is logged and ignored. Otherwise the message is marked viewed locally and
	/// listeners are notified before the server request, so the UI updates without waiting for the
	/// server.
	/// </summary>
	public static void MarkSystemMessageAsRead(string messageId)
	{
		if (!ins.systemMailbox.ContainsKey(messageId))
		{
			DisplayUtils.LogError("Account.MarkSystemMessageAsRead : Invalid Message Id [" + messageId + "] - No System Message exists with this Id.");
			return;
		}
		ins.systemMailbox[messageId].HasViewed = true;
		if (SystemMailboxUpdated != null) { SystemMailboxUpdated(); }
		GameOperations.RequestMarkSystemMessageAsRead(messageId);
	}
	/// <summary>
	/// Removes the message from the local mailbox and notifies listeners only; no server request is
	/// made, so the server's copy is unaffected.
	/// </summary>
	public static void DeleteSystemMessageOnClient(string messageId)
	{
		if (!ins.systemMailbox.ContainsKey(messageId))
		{
			DisplayUtils.LogError("Account.DeleteSystemMessageOnClient : Invalid Message Id [" + messageId + "] - No System Message exists with this Id.");
			return;
		}
		ins.systemMailbox.Remove(messageId);
		if (SystemMailboxUpdated != null) { SystemMailboxUpdated(); }
	}
	/// <summary>
	/// Removes the message locally and notifies listeners, then asks the server to open it. The
	/// local entry is gone before the server responds.
	/// </summary>
	public static void OpenSystemMessage(string messageId)
	{
		if (!ins.systemMailbox.ContainsKey(messageId))
		{
			DisplayUtils.LogError("Account.OpenSystemMessage : Invalid Message Id [" + messageId + "] - No System Message exists with this Id.");
			return;
		}
		ins.systemMailbox.Remove(messageId);
		if (SystemMailboxUpdated != null) { SystemMailboxUpdated(); }
		GameOperations.RequestOpenSystemMessage(messageId);
	}

	/// <summary>
	/// Prefers the account's stored name. When that is null or empty, it falls back to the auth
	/// display name cut at the first '#': for example, "Hero#1234" yields "Hero", and a name
	/// without '#' is returned whole.
	/// </summary>
	public static string DisplayName
	{ 
		get
		{
			if(string.IsNullOrEmpty(account.DisplayName))
			{
				// "#"[0] is the char '#', and the [0] after Split keeps the text before it.
				return AuthManager.displayName.Split("#"[0])[0];
			}

			return account.DisplayName;
		}
		set{ account.DisplayName = value; }
	}
	/// <summary>
	/// Language of the display name's letters (shown with that language's font).
	/// </summary>
	public static int DisplayNameLanguageId
	{
		get { return account.DisplayNameLanguageId; }
	}
	/// <summary>
	/// Returns the auth name unsplit, so "Hero#1234" stays whole here, unlike in DisplayName.
	/// </summary>
	public static string DisplayNameWithtag
	{
		get { return AuthManager.displayName; }
	}
	public static System.Guid AccountGuid
	{
		get { return AuthManager.accountGuid; }
	}
	public static int AccountID
	{
		get { return account.AccountID; }
	}

	/// <summary>
	/// Moderator/admin action: opens the chest editor for the account; it sends the chest.
	/// </summary>
	public static void SendAdminChest(int accountId)
	{
		ModalAdminChest.Show(accountId);
	}

	/// <summary>
	/// Applies three checks in order: length, letters only, and censorship. Any failure is logged
	/// and returns false with no state change. A null newName is not checked and would throw at
	/// .Length.
	/// </summary>
	public static bool ChangeDisplayname(string newName)
	{
		// The bounds are inclusive: "Bob" (3) fails, "Elaine" (6) passes, and 14 characters is the
		// maximum.
		if (newName.Length < 4 || newName.Length > 14)
		{
			DisplayUtils.LogError("Account.ChangeDisplayname : Invalid Display Name [" + newName + "] - Must contain between 4 and 14 characters (inclusively).");
			return false;
		}

		// Only ASCII letters pass. Spaces, digits and accented letters are all rejected, so "Sir
		// Bob" fails.
		if (!Regex.IsMatch(newName, "^[a-zA-Z]+$"))
		{
			DisplayUtils.LogError("Account.ChangeDisplayname : Invalid Display Name [" + newName + "] - Names can only contain letters.");
			return false;
		}

		// The name is rejected if censoring changes it in any way, meaning it contains a
		// blacklisted phrase. The censored form is included only in the log.
		var censoredName = DisplayUtils.CensorDisplayName(newName);
		if(censoredName != newName)
		{
			DisplayUtils.LogError("Account.ChangeDisplayname : Invalid Display Name [" + newName + "] - Contains blacklisted phrase. Censored name [" + censoredName + "]");
			return false;
		}

		// Local state changes before the server request: the name is set, the pending-rename flag
		// is cleared, and listeners are notified. True therefore means "sent", not "accepted by
		// the server".
		DisplayName = newName;
		account.RequiresNameUpdate = false;
		if (DisplayNameChanged != null) { DisplayNameChanged(); }

		GameOperations.RequestSetDisplayName(newName);
		return true;
	}
	/// <summary>
	/// The only check is for an empty string; any non-empty text, even without an '@', is
	/// forwarded. AccountEmailChanged is raised before the request is sent, not after it succeeds.
	/// </summary>
	public static void ChangeEmail(string newEmail)
	{
		if (newEmail.Length == 0)
		{
			DisplayUtils.LogError("Account.ChangeEmail : Invalid Email Address [" + newEmail + "]");
			return;
		}

		if (AccountEmailChanged != null) { AccountEmailChanged(); }
		GameOperations.RequestChangeEmail(newEmail);
	}
	/// <summary>
	/// Accepts 8 to 16 ASCII letters or digits and returns false silently otherwise. A 7-character
	/// string fails, and any symbol or space fails. True means the request was sent.
	/// </summary>
	public static bool ChangePassword(string newPassword)
	{
		if (newPassword.Length < 8) { return false; }
		if (newPassword.Length > 16) { return false; }
		if (!Regex.IsMatch(newPassword, "^[a-zA-Z0-9]+$")) { return false; }

		GameOperations.RequestChangePassword(newPassword);
		return true;
	}
	/// <summary>
	/// Forwards the address to the server without any local check.
	/// </summary>
	public static void ResetPassword(string email)
	{
		GameOperations.RequestResetPassword(email);
	}

	/// <summary>
	/// Returns silently without a server call when the instance or its profile is missing.
	/// Otherwise it writes the value locally, adding the key or overwriting it, and then sends the
	/// same key and value to the server.
	/// </summary>
	public static void AddOrUpdateProfileItem(string key, string value)
	{
		if (ins == null) { return; }
		if (ins.accountProfile == null) { return; }
		// For example, calling with key "title" twice stores the second value in place of the
		// first, and both calls send a server request.
		if (ins.accountProfile.ContainsKey(key)) { ins.accountProfile[key] = value; }
		else { ins.accountProfile.Add(key, value); }

		GameOperations.AddOrUpdateProfileItem(key, value);
	}
}
