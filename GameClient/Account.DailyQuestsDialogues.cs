/*
 * Connects the account's daily quests and scripted character dialogues to server operations and
 * the UI. For daily quests, Init_DailyQuests subscribes static handlers to GameOperations events,
 * and those handlers show alerts and re-raise the events to the client's own listeners;
 * Reset_DailyQuests removes the same handlers. The Request methods check the local quest list,
 * apply the local change (reset progress, spend gems, raise the slot limit), then send the
 * matching GameOperations request. For dialogues, ShowDialogue lets each dialogue play once,
 * tracked in account.CompletedDialogues, and runs the script found in DialogueIndex. Each script
 * reads its close callback from the shared static CachedCallback, which the caller must set just
 * before the script runs.
 */
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using System;
using System.Collections.Generic;
using System.Linq;

public partial class Account
{
    #region DAILY_QUESTS

    /// <summary>
    /// Handles the server's progress-change notice for one quest. It shows the progress alert
    /// first, then tells subscribers, so a listener that refreshes a list runs after the alert has
    /// been queued.
    /// </summary>
    public static void DailyQuestProgressModified(int id)
    {
        // Runs for every progress change, even when no one subscribes to OnDailyQuestUpdated.
        DailyQuestProgressAlert.Show(id);
        // The null check skips the raise when no listener is attached; without it, invoking an
        // empty event would throw.
        if (OnDailyQuestUpdated != null)
            OnDailyQuestUpdated(id);
    }

    /// <summary>
    /// Only relays the completion notice to client listeners. It shows no alert and changes no
    /// local quest state.
    /// </summary>
    public static void DailyQuestCompleted(int id)
    {
        // Raised only when at least one handler is attached.
        if (OnDailyQuestCompleted != null)
            OnDailyQuestCompleted(id);
    }

    /// <summary>
    /// Handles the server's reward notice. The alert text comes from the static quest definition,
    /// not from the account's DailyQuestData entry.
    /// </summary>
    public static void DailyQuestRewardReceived(int id)
    {
        // Reads GameMetadata.DailyQuests by id without a ContainsKey check, so the id the server
        // sends must exist in the metadata.
        DailyQuest q = GameMetadata.DailyQuests[id];
        // Builds text such as "Received " + currency icon + "50 for completing " + title. The icon
        // and value are joined with no space.
        iPushAlert.ShowAlert(string.Format("Received {0}{1} for completing {2}!",
            DisplayUtils.GetCurrencyIcon(q.RewardCurrencyType), q.RewardValue, q.Title));

        // Listeners are told after the alert has been queued.
        if (OnDailyQuestRewarded != null)
            OnDailyQuestRewarded(id);
    }

    /// <summary>
    /// Handles the server's notice that the full quest list has arrived. Listeners should read the
    /// new state through the DailyQuests property.
    /// </summary>
    public static void DailyQuestsReceived()
    {
        if (OnDailyQuestsUpdated != null)
            OnDailyQuestsUpdated();
    }

    /// <summary>
    /// Returns the account's quest list itself. The Request methods below change Progress and
    /// ActivationTime on the entries they reach through it.
    /// </summary>
    public static List<DailyQuestData> DailyQuests { get { return account.DailyQuests; } }

    /// <summary>
    /// Asks the server for a finished quest's reward. On the client it resets every matching
    /// finished, active entry so it cannot be claimed again before the server replies. Returns
    /// false, with no request sent, when the id is missing from the metadata or from the account's
    /// list.
    /// </summary>
    public static bool RequestDailyQuestReward(int id)
    {
        // Guards the GameMetadata.DailyQuests[id] lookup below. An id missing from the static
        // definitions is rejected before anything is read or changed.
        if (!GameMetadata.DailyQuests.ContainsKey(id))
        {
            // Logs the same text as the account-list check that follows, so the log line alone
            // does not tell which check failed.
            DisplayUtils.LogError("Account.RequestDailyQuestReward : Invalid DailyQuest ID[" + id + "] - Account contains no DailyQuest with this ID.");
            // Returns before any local change or server call is made.
            return false;
        }

        // The second check: the quest must be in this account's list, not just defined in the
        // metadata.
        if (!DailyQuests.Any(q => q.ID == id))
        {
            DisplayUtils.LogError("Account.RequestDailyQuestReward : Invalid DailyQuest ID[" + id + "] - Account contains no DailyQuest with this ID.");
            return false;
        }

        // The definition supplies TargetValue, the progress an entry needs before its reward can
        // be claimed.
        DailyQuest quest = GameMetadata.DailyQuests[id];
        
        // The query is lazy and runs during the foreach below. Changing Progress inside the loop
        // does not add or remove list items, so enumerating the list stays valid. Example:
        // TargetValue 10 with an active entry at Progress 12 matches; an entry at 9, or an
        // inactive one, does not.
        var q_ = DailyQuests.Cast<DailyQuestData>().Where(d => d.ID == id && d.IsActive && d.Progress >= quest.TargetValue);
        // If no entry matches (not active, or not enough progress), nothing changes locally. The
        // request below is still sent and the method still returns true.
        foreach (var d in q_)
        {
            // Progress goes back to 0, so the entry no longer meets TargetValue, and a second call
            // before the server answers finds nothing to reset.
            d.Progress = 0;
            // Pushes the next activation one day past the current server time. This uses
            // ServerTime, not the device clock, so the local schedule follows the server's.
            d.ActivationTime = ServerTime.Now.AddDays(1);
        }

        // Sent after the local reset. The reward itself arrives later through
        // DailyQuestRewardReceived.
        GameOperations.RequestDailyQuestReward(id);
        return true;
    }

    /// <summary>
    /// Starts a quest early by paying gems for each inactive entry with this id. Returns false,
    /// with no server request, when the id is not in the account's list or when the gems fall
    /// short.
    /// </summary>
    public static bool RequestStartDailyQuest(int id)
    {
        // Only the account's own list is checked here; GameMetadata is not read in this method.
        if (!DailyQuests.Any(q => q.ID == id))
        {
            DisplayUtils.LogError("Account.RequestStartDailyQuest : Invalid DailyQuest ID[" + id + "] - Account contains no DailyQuest with this ID.");
            return false;
        }

        // Matches entries with this id that are not yet active. Already-active entries are skipped
        // and cost nothing.
        var q_ = DailyQuests.Cast<DailyQuestData>().Where(d => d.ID == id && d.IsActive == false);
        // Each matching entry costs DailyQuest.EarlyActivationCost gems. With no inactive match,
        // the loop does nothing and the server request is still sent free of charge.
        foreach (var d in q_)
        {
            // The gem check comes before the spend, so Purchase is called only when CanPurchase
            // approved this exact cost.
            if (ins.CanPurchase(CurrencyTypes.GEMS, DailyQuest.EarlyActivationCost))
            {
                ins.Purchase(CurrencyTypes.GEMS, DailyQuest.EarlyActivationCost);
                // Setting ActivationTime to the current server time marks the entry as ready to
                // start now on the client, before the server confirms.
                d.ActivationTime = ServerTime.Now;
            }
            else
            {
                // The message is built from the currency icon, so it shows the gem symbol rather
                // than the word.
                iPushAlert.ShowAlert("Not enough " + DisplayUtils.GetCurrencyIcon(CurrencyTypes.GEMS) + ".");
                // Opens the gem shop, passing the missing cost as the amount needed; the three
                // remaining arguments are passed as null.
                PurchaseGemsModal.Show(DailyQuest.EarlyActivationCost, null, null, null);
                // Leaving here skips GameOperations.RequestStartDailyQuest, so the server is never
                // asked to start a quest the player did not pay for.
                return false;
            }
        }

        // Reached after every inactive entry has been paid for, or when none needed payment.
        GameOperations.RequestStartDailyQuest(id);
        return true;
    }

    /// <summary>
    /// Asks the server to swap an active quest for another. Unlike the other requests, it needs an
    /// entry that is both present and active.
    /// </summary>
    public static bool RequestCycleDailyQuest(int id)
    {
        // One condition covers both cases: a missing id and an inactive entry with this id both
        // fail here and share one log message.
        if (!DailyQuests.Any(q => q.ID == id && q.IsActive))
        {
            DisplayUtils.LogError("Account.RequestCycleDailyQuest : Invalid DailyQuest ID[" + id + "] - Account contains no DailyQuest with this ID.");
            return false;
        }

        // Records an analytics button event tagged with the quest's title. The title comes from
        // GameMetadata.DailyQuests[id], which this method does not check with ContainsKey first.
        ApmetrixCustom.logEvent(Apmetrix.Types.BUTTON_PRESSED, new string[] { "Recycled", "DailyQuest", GameMetadata.DailyQuests[id].Title });
        // No local quest state changes before this request; the replacement quest reaches the
        // client through later server events.
        GameOperations.RequestCycleDailyQuest(id);
        return true;
    }

    /// <summary>
    /// Buys one more daily quest slot with gems. The limit is raised on the client first, then the
    /// server is told.
    /// </summary>
    public static bool RequestUnlockDailyQuestSlot()
    {
        // Refuses once the limit has reached DailyQuest.MaximumDailyQuests. Example: with a
        // maximum of 5, a limit of 4 may still be raised to 5, and a limit of 5 stops here.
        if (account.DailyQuestLimit >= DailyQuest.MaximumDailyQuests)
        {
            // The log names the player by DisplayName and gives the maximum, so a rejected
            // purchase can be traced in the log.
            DisplayUtils.LogError(string.Format(
                "Account [{0}] cannot unlock another quest slot because it has already reached the maximum number of allowed Daily Quests [{1}].",
                DisplayName, DailyQuest.MaximumDailyQuests));

            // Returns before any gems are checked or spent.
            return false;
        }

        // Every slot costs the same DailyQuest.EarlyUnlockSlotCost, whatever the current limit.
        int costToUnlock = DailyQuest.EarlyUnlockSlotCost;
        // The same check-then-spend order as RequestStartDailyQuest: the spend happens only after
        // the check passes.
        if (ins.CanPurchase(CurrencyTypes.GEMS, costToUnlock))
        {
            ins.Purchase(CurrencyTypes.GEMS, costToUnlock);
            // The limit rises before the analytics call so the event records the new slot count.
            // Example: a limit of 3 becomes 4 and is logged as "4".
            account.DailyQuestLimit++;
            // The analytics record carries the item name, quantity 1, the new limit as text, the
            // menu it came from, and the gem cost; the last two numbers are passed as zero.
            ApmetrixCustom.virtualItem("PurchasedDailyQuestSlot", 1, account.DailyQuestLimit.ToString(), "DailyQuestMenu", costToUnlock, 0, 0);

            // The server is asked only after the gems have been spent and the limit raised on the
            // client.
            GameOperations.RequestUnlockDailyQuestSlot();
            return true;
        }
        else
        {
            // The message uses the gem icon from DisplayUtils instead of the currency's name.
            iPushAlert.ShowAlert(string.Format("Not enough {0}.", DisplayUtils.GetCurrencyIcon(CurrencyTypes.GEMS)));
            // Opens the gem shop with the slot cost. Nothing else changes, and the limit stays
            // where it was.
            PurchaseGemsModal.Show(costToUnlock, null, null, null);
            return false;
        }
    }

    /// <summary>
    /// Attaches the four static quest handlers to GameOperations' events. Each call adds another
    /// subscription, so a second call without Reset_DailyQuests in between would run every handler
    /// twice per event.
    /// </summary>
    private void Init_DailyQuests()
    {
        // A progress change from the server reaches DailyQuestProgressModified, which shows an
        // alert and raises OnDailyQuestUpdated.
        GameOperations.OnDailyQuestProgressModified += DailyQuestProgressModified;
        GameOperations.OnDailyQuestCompleted += DailyQuestCompleted;
        GameOperations.OnDailyQuestRewardReceived += DailyQuestRewardReceived;
        // A full list refresh reaches DailyQuestsReceived, which raises OnDailyQuestsUpdated.
        GameOperations.OnDailyQuestsReceived += DailyQuestsReceived;
    }

    /// <summary>
    /// Detaches exactly the handlers Init_DailyQuests attached. Each call removes one subscription
    /// per event, and removing a handler that is not attached does nothing.
    /// </summary>
    private void Reset_DailyQuests()
    {
        // After this, server quest events no longer reach the account's alerts or static events.
        GameOperations.OnDailyQuestProgressModified -= DailyQuestProgressModified;
        GameOperations.OnDailyQuestCompleted -= DailyQuestCompleted;
        GameOperations.OnDailyQuestRewardReceived -= DailyQuestRewardReceived;
        GameOperations.OnDailyQuestsReceived -= DailyQuestsReceived;
    }

    #endregion DAILY_QUESTS



    #region DIALOGUES

    /// <summary>
    /// Displays to the player a dialogue, if such a dialogue is available.
    /// Often it is used to prompt the player to interact with the GUI somehow,
    /// or to inform the player of certain things.
    /// </summary>
    /// <param name="id">
    /// The ID of a valid dialogue this player should see.
    /// </param>
    /// <param name="callbackFunction">
    /// Run when the dialogue is closed, or right away if it is not shown.
    /// </param>
    /// <returns>
    /// True if the dialogue was shown.
    /// False if the dialogue is suppressed or if an error occurred.
    /// </returns>
    public static bool ShowDialogue(Dialogues id, Action callbackFunction)
    {
        // Converts the enum to its underlying integer, the form stored in CompletedDialogues and
        // sent to the server.
        int id_ = Convert.ToInt32(id);

        // don't do the same dialogue twice
        if (account.CompletedDialogues.Contains(id_))
        {
            // while we don't display a given dialogue more than once,
            // its callback will always be run. If it is defined of course
            if (callbackFunction != null)
                callbackFunction();

            // An already-seen dialogue returns false after its callback has run. Callers use this
            // return value, not the callback, to tell whether anything was shown.
            return false;
        }

        #region SHOW_DIALOGUE

        // DialogueIndex must hold a script for this enum value. A value with no entry is reported
        // and treated as not shown.
        if (!DialogueIndex.ContainsKey(id))
        {
            // The message names the enum value through id.ToString().
            DisplayUtils.LogError("Account_Dialogues.ShowDialogue: Unable to display dialogue[" + id.ToString()
                + "]. No method exists for the given value.");

            // The callback still runs, so a caller waiting on it continues even when no script
            // exists.
            if (callbackFunction != null)
                callbackFunction();

            // The dialogue is not added to CompletedDialogues on this path, so a later call with a
            // registered script can still show it.
            return false;
        }

        // Must be set before the script runs, because every Dialogue_ method takes no parameters
        // and gives ModalCharacterDialogue.Show whatever CachedCallback holds at that moment.
        CachedCallback = callbackFunction;

        #endregion SHOW_DIALOGUE

        // The dialogue is recorded as seen before it is displayed. A second ShowDialogue call for
        // the same id, even while this one is still open, takes the already-completed path.
        account.CompletedDialogues.Add(id_);
        // Tells the server the integer id, so the seen state can be kept beyond this session.
        GameOperations.RegisterDialogueCompleted(id_);

        // Runs the script found for this enum value; the script then shows the modal with
        // CachedCallback.
        DialogueIndex[id]();
        // True means the script was started. It does not mean the player has closed the dialogue
        // yet.
        return true;
    }

    /// <summary>
    /// Replays a dialogue by raw integer id. It ignores CompletedDialogues, does not add to it, and
    /// sends nothing to the server.
    /// </summary>
    public static bool ForceShowDialogue(int id)
    {
        // Clearing the stored callback keeps a callback left over from an earlier ShowDialogue
        // from firing when this replay closes.
        CachedCallback = null;

        // The cast accepts any integer, even one that matches no named Dialogues value. The
        // ContainsKey check below rejects values without a script.
        Dialogues d = (Dialogues)id;

        if (!DialogueIndex.ContainsKey(d))
        {
            // The log text names ShowDialogue even though this is the forced path, so look for
            // ShowDialogue when searching logs for either one.
            DisplayUtils.LogError("Account_Dialogues.ShowDialogue: Unable to display dialogue[" + d.ToString()
                + "]. No method exists for the given value.");

            // Returns false without touching CompletedDialogues.
            return false;
        }

        // Plays the script with a null CachedCallback, so nothing runs when the modal closes.
        DialogueIndex[d]();
        return true;
    }

    /// <summary>
    /// The same forced replay as the integer overload, but it takes the enum directly, so no cast
    /// is needed.
    /// </summary>
    public static bool ForceShowDialogue(Dialogues id)
    {
        // Cleared for the same reason as in the integer overload: the modal must not inherit
        // another caller's callback.
        CachedCallback = null;

        if (!DialogueIndex.ContainsKey(id))
        {
            DisplayUtils.LogError("Account_Dialogues.ShowDialogue: Unable to display dialogue[" + id.ToString()
                + "]. No method exists for the given value.");

            return false;
        }

        // Runs the script without recording the dialogue as seen.
        DialogueIndex[id]();
        return true;
    }

    /// <summary>
    /// A forced replay that also passes a close callback to the script.
    /// </summary>
    public static bool ForceShowDialogue(Dialogues id, Action callbackFunction)
    {
        // The callback is stored before the lookup. If no script exists, it is not invoked and
        // stays in CachedCallback until the next ShowDialogue or ForceShowDialogue call replaces
        // it.
        CachedCallback = callbackFunction;

        if (!DialogueIndex.ContainsKey(id))
        {
            DisplayUtils.LogError("Account_Dialogues.ShowDialogue: Unable to display dialogue[" + id.ToString()
                + "]. No method exists for the given value.");

            // Unlike ShowDialogue, this path does not run the callback when no script is found.
            return false;
        }

        // The script reads the callback stored above and hands it to the modal.
        DialogueIndex[id]();
        return true;
    }

    #region LORD_BOT_DIALOGUES

    /// <summary>
    /// Each scripted dialogue builds an array of CharacterDialogue entries (speaker, the lines
    /// shown one after another, and side of the screen) and passes it to
    /// ModalCharacterDialogue.Show with CachedCallback. This one has two speakers, and the array
    /// order sets who speaks first.
    /// </summary>
    private static void Dialogue_LordBot_1_Midmap()
    {
        // The array length must match the number of entries listed, here 2.
        ModalCharacterDialogue.Show(
            new CharacterDialogue[2]
            {
                new CharacterDialogue(
                    DialogueCharacters.Lord_Bot,
                    new string[]
                    {
                        "QUESTBOT! I thought I told you not to interrupt my power naps!",
                        "Oh, I see.\nAnother foolish human comes to invade my Watchtower.",
                        "No matter.\nExecutioner will deal with you soon enough!"
                    },
                    Alignment.RIGHT),
                new CharacterDialogue(
                    DialogueCharacters.QuestBot
                    , new string[]
                    {
                        "Lord Bot is sending out Executioner?!?",
                        "Now might be a good time to check out some Battle Packs..."
                    },
                    Alignment.RIGHT)
            },
        CachedCallback);
    }

    /// <summary>
    /// In every character group, the battle-start and defeat scripts put the boss on the LEFT side,
    /// while the map, mid-battle and post-chest scripts use RIGHT.
    /// </summary>
    private static void Dialogue_LordBot_2_BattleStart()
    {
        // The leading "\n" in the last line pushes its text down one line inside the bubble.
        ModalCharacterDialogue.Show(
            new CharacterDialogue[1]
            {
                new CharacterDialogue(
                    DialogueCharacters.Lord_Bot,
                    new string[]
                    {
                        "People say the Old Kingdom is lost.\nBut they're wrong!",
                        "I am the Kingdom!\nMe, the great and powerful Lord Bot!",
                        "\nGo ahead and bow.\nI'll wait."
                    },
                    Alignment.LEFT)
            },
        CachedCallback);
    }

    /// <summary>
    /// Two lines of text, shown one after the other in the same modal.
    /// </summary>
    private static void Dialogue_LordBot_3_MidBattle()
    {
        ModalCharacterDialogue.Show(
            new CharacterDialogue[1]
            {
                new CharacterDialogue(
                    DialogueCharacters.Lord_Bot,
                    new string[]
                    {
                        "You're taking this quite seriously, aren't you.",
                        "Where is QUESTBOT?\nI am in need of repairs!"
                    },
                    Alignment.RIGHT)
            },
        CachedCallback);
    }

    /// <summary>
    /// Four lines of text; each entry in the string array is one step of the conversation.
    /// </summary>
    private static void Dialogue_LordBot_4_Defeated()
    {
        ModalCharacterDialogue.Show(
            new CharacterDialogue[1]
            {
                new CharacterDialogue(
                    DialogueCharacters.Lord_Bot,
                    new string[]
                    {
                        "Don't look so proud. I suffer worse indignities on a daily basis.",
                        "Just look at the dull sheen on my grill.",
                        "The shortage of gold polish is punishment enough!",
                        "At least I'll always be better looking than you!"
                    },
                    Alignment.LEFT)
            },
        CachedCallback);
    }

    /// <summary>
    /// Joins DisplayName into the first line at the moment the script runs, so it shows the
    /// player's current name.
    /// </summary>
    private static void Dialogue_LordBot_5_PostChest()
    {
        // QuestBot speaks after the chest, on the RIGHT as in the other post-chest scripts.
        ModalCharacterDialogue.Show(
            new CharacterDialogue[1]
            {
                new CharacterDialogue(
                    DialogueCharacters.QuestBot,
                    new string[]
                    {
                        "Now that Lord Bot is defeated, I proudly pledge my allegiance to you, " + DisplayName + "!",
                        "If you want to be a true hero, we'll need a lot more gold. Let's start in Goblin Gulch.",
                        "It'll be a treacherous quest, but those nasty goblins are oozing with treasure!"
                    },
                    Alignment.RIGHT)
            },
        CachedCallback);
    }

    #endregion LORD_BOT_DIALOGUES

    #region BIG_CHIEF_DIALOGUES

    /// <summary>
    /// Each boss group below follows the same six-step pattern: mid-map, battle start, mid-battle,
    /// defeat, post-chest and map entry.
    /// </summary>
    private static void Dialogue_Big_Chief_1_Midmap()
    {
        ModalCharacterDialogue.Show(
            new CharacterDialogue[1]
            {
                new CharacterDialogue(
                    DialogueCharacters.Big_Chief,
                    new string[]
                    {
                        "What are you doing here in my gulch?\nThis is MY gulch!",
                        "I am the Goblin Chief! Maybe you didn't notice all the goblins?",
                        "It's my gulch."
                    },
                    Alignment.RIGHT)
            },
        CachedCallback);
    }

    /// <summary>
    /// The boss is on the LEFT because this is a battle-start line.
    /// </summary>
    private static void Dialogue_Big_Chief_2_BattleStart()
    {
        ModalCharacterDialogue.Show(
            new CharacterDialogue[1]
            {
                new CharacterDialogue(
                    DialogueCharacters.Big_Chief,
                    new string[]
                    {
                        "I know you've come for my goblin secrets. Well here's a not-so-secret:",
                        "My belligerence knows no bounds! My fury cannot be contained!",
                        "My anger burns like the rash under my loin cloth!"
                    },
                    Alignment.LEFT)
            },
        CachedCallback);
    }

    /// <summary>
    /// Two lines, on the RIGHT side, during the battle.
    /// </summary>
    private static void Dialogue_Big_Chief_3_MidBattle()
    {
        ModalCharacterDialogue.Show(
            new CharacterDialogue[1]
            {
                new CharacterDialogue(
                    DialogueCharacters.Big_Chief,
                    new string[]
                    {
                        "HA HA HA! You are showing us goblins a good fight!",
                        "Let's see how you fight when you're inside my belly!"
                    },
                    Alignment.RIGHT)
            },
        CachedCallback);
    }

    /// <summary>
    /// The defeated boss speaks first, then QuestBot replies; the two entries sit on opposite
    /// sides.
    /// </summary>
    private static void Dialogue_Big_Chief_4_Defeated()
    {
        ModalCharacterDialogue.Show(
            new CharacterDialogue[2]
            {
                new CharacterDialogue(
                    DialogueCharacters.Big_Chief,
                    new string[]
                    {
                        "GRRAAAHH! This defeat drives me mad! Take my secret so that it may destroy you!",
                        "Urmuk the Troll has a rare power, and you can learn it by defeating him.",
                        "But good luck trying! Now leave me be. Human stink is the worst!"
                    },
                    Alignment.LEFT),
                new CharacterDialogue(
                    DialogueCharacters.QuestBot,
                    new string[]
                    {
                        "A rare power? Do you think you can really wield it?",
                        "I'm adding the Crumbling Gate to the map. We'll probably perish at the hands of the Urmuk...",
                        "But don't worry. They say the afterlife is lovely this time of year."
                    },
                    Alignment.RIGHT)
            },
        CachedCallback);
    }

    /// <summary>
    /// Shows nothing for this step and only runs the stored callback, if there is one. A flow that
    /// waits on the callback still moves on as if a dialogue had closed.
    /// </summary>
    private static void Dialogue_Big_Chief_5_PostChest()
    {
        if (CachedCallback != null)
            CachedCallback();
    }

    /// <summary>
    /// Lines with "\n\n" leave an empty line between the two parts of the text.
    /// </summary>
    private static void Dialogue_Big_Chief_6_MapEnter()
    {
        ModalCharacterDialogue.Show(
            new CharacterDialogue[1]
            {
                new CharacterDialogue(
                    DialogueCharacters.Big_Chief,
                    new string[]
                    {
                        "I smell something funky.\n\nWho let the human in?",
                        "Nope. My bad.\nIt's goat I'm smelling. \nHey! Who's cooking goat?"
                    },
                    Alignment.RIGHT)
            },
        CachedCallback);
    }

    #endregion BIG_CHIEF

    #region URMUK_DIALOGUES

    /// <summary>
    /// The first script of the Urmuk group; the boss speaks on the RIGHT side.
    /// </summary>
    private static void Dialogue_Urmuk_1_Midmap()
    {
        ModalCharacterDialogue.Show(
            new CharacterDialogue[1]
            {
                new CharacterDialogue(
                    DialogueCharacters.Urmuk,
                    new string[]
                    {
                        "You enter land of Urmuk with no permission!",
                        "Nope! Too late ask permission now. Urmuk too annoyed."
                    },
                    Alignment.RIGHT)
            },
        CachedCallback);
    }

    /// <summary>
    /// The second and third lines are written on one source line but are still separate entries,
    /// shown one after another.
    /// </summary>
    private static void Dialogue_Urmuk_2_BattleStart()
    {
        ModalCharacterDialogue.Show(
            new CharacterDialogue[1]
            {
                new CharacterDialogue(
                    DialogueCharacters.Urmuk,
                    new string[]
                    {
                        "Lay down weapons!\nGo now!\nUrmuk demand it!",
                        "No one pass Urmuk gate until prove worthy!", "You challenge Urmuk? You face certain doom!"
                    },
                    Alignment.LEFT)
            },
        CachedCallback);
    }

    private static void Dialogue_Urmuk_3_MidBattle()
    {
        ModalCharacterDialogue.Show(
            new CharacterDialogue[1]
            {
                new CharacterDialogue(
                    DialogueCharacters.Urmuk,
                    new string[]
                    {
                        "Defeat is all you find here.",
                        "Keep honor and forfeit now!"
                    },
                    Alignment.RIGHT)
            },
        CachedCallback);
    }

    /// <summary>
    /// DisplayName is read when the script runs and joined into the last line.
    /// </summary>
    private static void Dialogue_Urmuk_4_Defeated()
    {
        ModalCharacterDialogue.Show(
            new CharacterDialogue[1]
            {
                new CharacterDialogue(
                    DialogueCharacters.Urmuk,
                    new string[]
                    {
                        "Urmuk fights Battle Bot many times, many great battles. Him great hero.",
                        "He leave this land, but Urmuk promise give new hero power to defend realm.",
                        "You this hero, " + DisplayName + ". Follow path of Battle Bot. Restore realm!"
                    },
                    Alignment.LEFT)
            },
        CachedCallback);
    }

    /// <summary>
    /// QuestBot's post-chest lines are shown on the RIGHT side.
    /// </summary>
    private static void Dialogue_Urmuk_5_PostChest()
    {
        ModalCharacterDialogue.Show(
            new CharacterDialogue[1]
            {
                new CharacterDialogue(
                    DialogueCharacters.QuestBot,
                    new string[]
                    {
                        "Incredible! The Urmuk gave you a Rare Battle Boost!",
                        "King Dragon will be shaking in his crown when he hears about this.",
                        "Get ready Lost Kingdom, we're coming to quest you up!"
                    },
                    Alignment.RIGHT)
            },
        CachedCallback);
    }

    /// <summary>
    /// Three short lines; "\n" breaks the second line in two.
    /// </summary>
    private static void Dialogue_Urmuk_6_MapEnter()
    {
        ModalCharacterDialogue.Show(
            new CharacterDialogue[1]
            {
                new CharacterDialogue(
                    DialogueCharacters.Urmuk,
                    new string[]
                    {
                        "Hhrrrrmmmph...",
                        "Only fools dare\ndisturb Urmuk.",
                        "Fools!"
                    },
                    Alignment.RIGHT)
            },
        CachedCallback);
    }

    #endregion URMUK_DIALOGUES

    #region FACELESS_KNIGHT_DIALOGUES

    /// <summary>
    /// The first script of the Faceless Knight group, following the same six-step pattern.
    /// </summary>
    private static void Dialogue_Faceless_Knight_1_Midmap()
    {
        ModalCharacterDialogue.Show(
            new CharacterDialogue[1]
            {
                new CharacterDialogue(
                    DialogueCharacters.Faceless_Knight,
                    new string[]
                    {
                        "They call this place the Crossroads between life and death.",
                        "I'm supposed to turn you over to King Dragon, but I don't know...",
                        "I'd like to keep your soul for myself."
                    },
                    Alignment.RIGHT)
            },
        CachedCallback);
    }

    /// <summary>
    /// A battle-start line, so it is shown on the LEFT.
    /// </summary>
    private static void Dialogue_Faceless_Knight_2_BattleStart()
    {
        ModalCharacterDialogue.Show(
            new CharacterDialogue[1]
            {
                new CharacterDialogue(
                    DialogueCharacters.Faceless_Knight,
                    new string[]
                    {
                        "I am consumed by the soul you carry. That sweet soul to feed the darkness.",
                        "My funeral pyre burns, yet still I pulse with life.",
                        "Come feed my fire, and fuel the dark power inside me."
                    },
                    Alignment.LEFT)
            },
        CachedCallback);
    }

    private static void Dialogue_Faceless_Knight_3_MidBattle()
    {
        ModalCharacterDialogue.Show(
            new CharacterDialogue[1]
            {
                new CharacterDialogue(
                    DialogueCharacters.Faceless_Knight,
                    new string[]
                    {
                        "You can try to defeat me, but you will see no change.",
                        "The darkness creeps into everything."
                    },
                    Alignment.RIGHT)
            },
        CachedCallback);
    }

    /// <summary>
    /// A defeat line, also on the LEFT.
    /// </summary>
    private static void Dialogue_Faceless_Knight_4_Defeated()
    {
        ModalCharacterDialogue.Show(
            new CharacterDialogue[1]
            {
                new CharacterDialogue(
                    DialogueCharacters.Faceless_Knight,
                    new string[]
                    {
                        "I never suspected that you could free me from King Dragon's grasp.",
                        "We could become allies, you and I, but know my soul is lost forever.",
                        "Perhaps you can find it, if you're willing. I can show you where the darkness begins..."
                    },
                    Alignment.LEFT)
            },
        CachedCallback);
    }

    /// <summary>
    /// The "\n" in the middle line splits it into two lines of text in the bubble.
    /// </summary>
    private static void Dialogue_Faceless_Knight_5_PostChest()
    {
        ModalCharacterDialogue.Show(
            new CharacterDialogue[1]
            {
                new CharacterDialogue(
                    DialogueCharacters.QuestBot,
                    new string[]
                    {
                        "You've done it again! If I hadn't seen it with my own light meters...",
                        "Faceless Knight could be a powerful ally,\nbut what if King Dragon still controls him?",
                        "It's your choice. You're the hero, that's why they pay you the big bucks."
                    },
                    Alignment.RIGHT)
            },
        CachedCallback);
    }

    /// <summary>
    /// Two lines of text on the RIGHT as the player enters the map.
    /// </summary>
    private static void Dialogue_Faceless_Knight_6_MapEnter()
    {
        ModalCharacterDialogue.Show(
            new CharacterDialogue[1]
            {
                new CharacterDialogue(
                    DialogueCharacters.Faceless_Knight,
                    new string[]
                    {
                        "I always invite travelers to relax, make themselves at home.",
                        "Because I know they're never leaving..."
                    },
                    Alignment.RIGHT)
            },
        CachedCallback);
    }

    #endregion FACELESS_KNIGHT_DIALOGUES

    #region BANDITRON_DIALOGUES

    /// <summary>
    /// The first script of the Banditron group.
    /// </summary>
    private static void Dialogue_Banditron_1_Midmap()
    {
        ModalCharacterDialogue.Show(
            new CharacterDialogue[1]
            {
                new CharacterDialogue(
                    DialogueCharacters.Banditron,
                    new string[]
                    {
                        "Please understand, these raids aren't personal.",
                        "If we were slaves, we'd fight our captors.",
                        "But we're free, so we sharpen our blades on you instead!"
                    },
                    Alignment.RIGHT)
            },
        CachedCallback);
    }

    /// <summary>
    /// Two lines, on the LEFT because this is a battle-start line.
    /// </summary>
    private static void Dialogue_Banditron_2_BattleStart()
    {
        ModalCharacterDialogue.Show(
            new CharacterDialogue[1]
            {
                new CharacterDialogue(
                    DialogueCharacters.Banditron,
                    new string[]
                    {
                        "Survival without honor is like death, even in these dark days.",
                        "So we fight for freedom. We fight for the light inside us all!"
                    },
                    Alignment.LEFT)
            },
        CachedCallback);
    }

    private static void Dialogue_Banditron_3_MidBattle()
    {
        ModalCharacterDialogue.Show(
            new CharacterDialogue[1]
            {
                new CharacterDialogue(
                    DialogueCharacters.Banditron,
                    new string[]
                    {
                        "Ha hah! True bandits laugh in the face of danger.",
                        "When you've only got one facial expression, laughing is harder than you'd think."
                    },
                    Alignment.RIGHT)
            },
        CachedCallback);
    }

    /// <summary>
    /// Three lines of text on the LEFT.
    /// </summary>
    private static void Dialogue_Banditron_4_Defeated()
    {
        ModalCharacterDialogue.Show(
            new CharacterDialogue[1]
            {
                new CharacterDialogue(
                    DialogueCharacters.Banditron,
                    new string[]
                    {
                        "All the talk lately is about dragons and kings, but everyone knows...",
                        "It's the bandits who run the world-- especially when the dragons and kings are bandits.",
                        "But you and I, we can become great allies. Those rich bandits will never see us coming!"
                    },
                    Alignment.LEFT)
            },
        CachedCallback);
    }

    /// <summary>
    /// QuestBot speaks after the chest, as in the other groups.
    /// </summary>
    private static void Dialogue_Banditron_5_PostChest()
    {
        ModalCharacterDialogue.Show(
            new CharacterDialogue[1]
            {
                new CharacterDialogue(
                    DialogueCharacters.QuestBot,
                    new string[]
                    {
                        "I think we've earned Banditron's respect! He might be an outlaw, but...",
                        "Now that we're invading King Dragon's territory, you and I are outlaws too.",
                        "And if the rumors about Castle Ruin are true, we'll need all the help we can get!"
                    },
                    Alignment.RIGHT)
            },
        CachedCallback);
    }

    /// <summary>
    /// Two lines on the RIGHT for map entry.
    /// </summary>
    private static void Dialogue_Banditron_6_MapEnter()
    {
        ModalCharacterDialogue.Show(
            new CharacterDialogue[1]
            {
                new CharacterDialogue(
                    DialogueCharacters.Banditron,
                    new string[]
                    {
                        "My sensors report a disturbance in the Banditwood.",
                        "Quickly comrades, ready your defenses!"
                    },
                    Alignment.RIGHT)
            },
        CachedCallback);
    }

    #endregion BANDITRON_DIALOGUES

    #region KING_DRAGON_DIALOGUES

    /// <summary>
    /// The first script of the King Dragon group; both lines contain "\n" breaks.
    /// </summary>
    private static void Dialogue_KingDragon_1_Midmap()
    {
        ModalCharacterDialogue.Show(
            new CharacterDialogue[1]
            {
                new CharacterDialogue(
                    DialogueCharacters.King_Dragon,
                    new string[]
                    {
                        "I heard you were coming to steal my treasure.\nI thought it was a big joke.",
                        "Now that you've arrived,\nI see the punchline is better than I imagined!"
                    },
                    Alignment.RIGHT)
            },
        CachedCallback);
    }

    /// <summary>
    /// Three lines on the LEFT.
    /// </summary>
    private static void Dialogue_KingDragon_2_BattleStart()
    {
        ModalCharacterDialogue.Show(
            new CharacterDialogue[1]
            {
                new CharacterDialogue(
                    DialogueCharacters.King_Dragon,
                    new string[]
                    {
                        "Yes, your destiny is here: to perish under bubbly magma...",
                        "...until your bones melt and return to the earth from which they were made.",
                        "It's all rather poetic, even coming from a demonic snake like myself."
                    },
                    Alignment.LEFT)
            },
        CachedCallback);
    }

    private static void Dialogue_KingDragon_3_MidBattle()
    {
        ModalCharacterDialogue.Show(
            new CharacterDialogue[1]
            {
                new CharacterDialogue(
                    DialogueCharacters.King_Dragon,
                    new string[]
                    {
                        "I thought I felt a tiny scratch. Oh, are you still here?",
                        "Hmmm... You must be hungry for more magma!"
                    },
                    Alignment.RIGHT)
            },
        CachedCallback);
    }

    /// <summary>
    /// Four lines, the longest defeat script in the file.
    /// </summary>
    private static void Dialogue_KingDragon_4_Defeated()
    {
        ModalCharacterDialogue.Show(
            new CharacterDialogue[1]
            {
                new CharacterDialogue(
                    DialogueCharacters.King_Dragon,
                    new string[]
                    {
                        "Noooo!! How is this possible? How did my master not see this?",
                        "But your efforts are merely a gas bubble escaping the clutches of my magma moat.",
                        "Soon your bubble will pop, while my dominion over this realm will endure forever!",
                        "When I return, more powerful than before, you will feel the full weight of my fury!"
                    },
                    Alignment.LEFT)
            },
        CachedCallback);
    }

    /// <summary>
    /// QuestBot's post-chest lines, four in all.
    /// </summary>
    private static void Dialogue_KingDragon_5_PostChest()
    {
        ModalCharacterDialogue.Show(
            new CharacterDialogue[1]
            {
                new CharacterDialogue(
                    DialogueCharacters.QuestBot,
                    new string[]
                    {
                        "You defeated King Dragon! OMG! I think I'm hyperventilating...",
                        "All hail the defender of the realm! We've won the day, but new adventures and battles await!",
                        "I'll keep my eyes peeled for new challenges and quests, but remember...",
                        "We've got a reputation to maintain, so get out there and keep battling!"
                    },
                    Alignment.RIGHT)
            },
        CachedCallback);
    }

    /// <summary>
    /// Map-entry lines with "\n" breaks, shown on the RIGHT.
    /// </summary>
    private static void Dialogue_KingDragon_6_MapEnter()
    {
        ModalCharacterDialogue.Show(
            new CharacterDialogue[1]
            {
                new CharacterDialogue(
                    DialogueCharacters.King_Dragon,
                    new string[]
                    {
                        "So much gold to count...\nSo many lands to ravage...",
                        "And so many, many\ngold piles to steal and lounge upon."
                    },
                    Alignment.RIGHT)
            },
        CachedCallback);
    }

    #endregion KING_DRAGON_DIALOGUES

//TUTORIAL DIALOGUES

    private static void Dialogue_QuestBot_1_Castle1()
    {
        // The castle-upgrade scripts put the gold currency icon into the text by calling
        // DisplayUtils.GetCurrencyIcon when the script runs, instead of writing out the currency's
        // name.
        ModalCharacterDialogue.Show(
            new CharacterDialogue[1]
            {
                new CharacterDialogue(
                    DialogueCharacters.QuestBot,
                    new string[]
                    {
                        "Look at all that\n" + DisplayUtils.GetCurrencyIcon(CurrencyTypes.GOLD) + " you have!",
                        "You should upgrade your castle to gain access to new fighters!",
                        "You'll also increase your level cap so you can keep boosting your troops!",
                        "There's just no reason not to do it."
                    },
                    Alignment.RIGHT)
            },
        CachedCallback);
    }

    private static void Dialogue_QuestBot_2_Castle2()
    {
        // The gold icon sits in the middle of the first line.
        ModalCharacterDialogue.Show(
            new CharacterDialogue[1]
            {
                new CharacterDialogue(
                    DialogueCharacters.QuestBot,
                    new string[]
                    {
                        "Looks like you have enough " + DisplayUtils.GetCurrencyIcon(CurrencyTypes.GOLD) + " for a shiny new castle upgrade!",
                        "You should really consider doing that.",
                        "Your old castle is looking a wee bit rough."
                    },
                    Alignment.RIGHT)
            },
        CachedCallback);
    }

    private static void Dialogue_QuestBot_3_Castle3()
    {
        // The icon is joined into the second line.
        ModalCharacterDialogue.Show(
            new CharacterDialogue[1]
            {
                new CharacterDialogue(
                    DialogueCharacters.QuestBot,
                    new string[]
                    {
                        "Wood castles are\nso last century...",
                        "Let's use some of that " + DisplayUtils.GetCurrencyIcon(CurrencyTypes.GOLD) + " and upgrade to stone!",
                        "It will save you\na fortune on dragon-fire\ninsurance!"
                    },
                    Alignment.RIGHT)
            },
        CachedCallback);
    }

    private static void Dialogue_QuestBot_4_Castle4()
    {
        // QuestBot alone, all on the RIGHT, like every tutorial script.
        ModalCharacterDialogue.Show(
            new CharacterDialogue[1]
            {
                new CharacterDialogue(
                    DialogueCharacters.QuestBot,
                    new string[]
                    {
                        "Ahhh the sweet sound of " + DisplayUtils.GetCurrencyIcon(CurrencyTypes.GOLD) + " jingling in our pockets!",
                        "Right, of course. I mean YOUR pocket.",
                        "But go ahead and splurge. QUESTBOT needs a new closet!"
                    },
                    Alignment.RIGHT)
            },
        CachedCallback);
    }

    private static void Dialogue_QuestBot_5_Castle5()
    {
        // No currency icon here; the lines are fixed text.
        ModalCharacterDialogue.Show(
            new CharacterDialogue[1]
            {
                new CharacterDialogue(
                    DialogueCharacters.QuestBot,
                    new string[]
                    {
                        "Remodeling can be so expensive in this economy.",
                        "But I say if you've got it, flaunt it!",
                        "Let's put some spires on those walls, shall we?"
                    },
                    Alignment.RIGHT)
            },
        CachedCallback);
    }

    private static void Dialogue_QuestBot_6_Castle6()
    {
        // "\n" breaks the middle line into three short lines.
        ModalCharacterDialogue.Show(
            new CharacterDialogue[1]
            {
                new CharacterDialogue(
                    DialogueCharacters.QuestBot,
                    new string[]
                    {
                        "This old castle is great... if you're a Neanderthal.",
                        "What do you say\nwe spruce this\nplace up a bit?",
                        "And no more goblin labor. Let's hire some real craftsmen this time, ok?"
                    },
                    Alignment.RIGHT)
            },
        CachedCallback);
    }

    private static void Dialogue_QuestBot_7_Castle7()
    {
        // Six lines; the empty source lines between them do not change the array.
        ModalCharacterDialogue.Show(
            new CharacterDialogue[1]
            {
                new CharacterDialogue(
                    DialogueCharacters.QuestBot,
                    new string[]
                    {
                        "You know, sometimes I wonder if we're doing the right thing.",
                        "I realize we're helping to restore the Kingdom.",
                        "But we are literally ROLLING in wealth!",

                        "Do you think we should share with the good people of the realm?",

                        "Nope!\nMe neither!",

                        "Let's buy the biggest Castle known to man and bathe in pools of " + DisplayUtils.GetCurrencyIcon(CurrencyTypes.GOLD) + "!"
                    },
                    Alignment.RIGHT)
            },
        CachedCallback);
    }

//WOLF EVENT DIALOGUE

    private static void Dialogue_WolfEvent_1_WorldMap()
    {
        // Joining DisplayName after string.Empty forces string concatenation; a null DisplayName
        // would become empty text rather than throw.
        ModalCharacterDialogue.Show(
            new CharacterDialogue[1] {
                new CharacterDialogue(
                    DialogueCharacters.QuestBot,
                    new string[3] {
                        string.Empty + DisplayName + ", a pack of hungry wolves has invaded the Crossroads.",
                        "I've never had reports of them venturing this far into the Kingdom.",
                        "Time for a little animal control!"
                    },
                    Alignment.RIGHT)
            },
        CachedCallback);
    }

    /// <summary>
    /// Lorcan speaks first, then QuestBot replies. The inner arrays give their sizes (3 and 2),
    /// which must match the lines listed.
    /// </summary>
    private static void Dialogue_WolfEvent_2_FirstWaveStart()
    {
        // Both speakers are on the RIGHT, unlike the boss scripts, which alternate sides.
        ModalCharacterDialogue.Show(
            new CharacterDialogue[2] {
                new CharacterDialogue(
                    DialogueCharacters.Lorcan,
                    new string[3] {
                        "Rage flows through our veins.",
                        "You cannot understand the hunger.",
                        "But blood for blood... soon you will learn!"
                    },
                    Alignment.RIGHT),
                new CharacterDialogue(
                    DialogueCharacters.QuestBot,
                    new string[2] {
                        "Lucky for me, I don't have any blood to spill.",
                        "If it was oil for oil, then we'd have a problem."
                    },
                    Alignment.RIGHT)
            },
        CachedCallback);
    }

    /// <summary>
    /// Picks one of four Lorcan speeches at random each time the script runs, so replays can
    /// differ.
    /// </summary>
    private static void Dialogue_WolfEvent_3_BattleStartRandom()
    {
        // Builds the four choices fresh on every call; the list is not kept between calls.
        List<CharacterDialogue> dialogues = new List<CharacterDialogue>() {
            new CharacterDialogue(
                DialogueCharacters.Lorcan,
                new string[2] {
                    "You don't look like much of a meal.",
                    "But I'm sure we can stomach your foul taste!"
                },
                Alignment.RIGHT),
            new CharacterDialogue(
                DialogueCharacters.Lorcan,
                new string[2] {
                    "I fought it once, but the hunger is strong.",
                    "Soon all will be slaves to the howl!"
                },
                Alignment.RIGHT),
            new CharacterDialogue(
                DialogueCharacters.Lorcan,
                new string[2] {
                    "These fighters of yours are sturdy and valiant.",
                    "But have they the instincts to end us?"
                },
                Alignment.RIGHT),
            new CharacterDialogue(
                DialogueCharacters.Lorcan,
                new string[2] {
                    "They tried to hunt us down. But the pack...",
                    "The pack is greater than one wolf. The pack survives."
                },
                Alignment.RIGHT)
        };

        // Only the chosen entry is shown. The index comes from MathUtils.GetRandomInt(0,
        // dialogues.Count); with 4 entries, indexing works only if the result falls between 0 and
        // 3.
        ModalCharacterDialogue.Show(
            new CharacterDialogue[1] { dialogues[MathUtils.GetRandomInt(0, dialogues.Count)] },
        CachedCallback);
    }


    #endregion DIALOGUES
}
