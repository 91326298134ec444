/*
 * Hub menu for choosing a battle mode. On creation it shows the locked or unlocked variant of each
 * mode button by castle level, runs at most one contextual tutorial for a newly reached mode, and
 * slides the drag panel toward that mode's tab. Button handlers open the matching mode menu and
 * share an isReady flag, so only one navigation happens per menu instance. Each dialogue tutorial
 * shows two localized lines from QuestBot and records its completion from the dialogue's callback.
 */
using UnityEngine;

using System;

public class BattleMenu : UI_Menu
{
    #region Public Members
    public GameObject ArenaUnlocked;
    public GameObject ArenaLocked;

    public GameObject WorldEventsUnlocked;
    public GameObject WorldEventsLocked;

    public GameObject TournamentUnlocked;
    public GameObject TournamentLocked;

    public GameObject AlliancesUnlocked;
    public GameObject AlliancesLocked;

    public Transform DragPanel;

    public static BattleMenu ActiveInstance;
    #endregion

    #region Private Members
    /// <summary>
    /// Cleared once a navigation starts and never set back in this class, so later presses are
    /// ignored for the life of this instance.
    /// </summary>
    private bool isReady = true;
    #endregion

    #region Creation Methods
    public static void Show()
    {
        if (ActiveInstance != null) { return; }

        UI_Menu.Display("BattleMenu"); 
    }
    #endregion

    #region Unity Methods
    protected override void Awake()
    {
        base.Awake();

        ActiveInstance = this;

        // Unlock thresholds are arena at castle level 1, world events at 3, tournament at 4 and
        // alliances at 5. Each pair is set to opposite states, so exactly one of the two is
        // active.
        ArenaUnlocked.SetActive(Account.account.CastleLevel >= 1);
        ArenaLocked.SetActive(Account.account.CastleLevel < 1);

        WorldEventsUnlocked.SetActive(Account.account.CastleLevel >= 3);
        WorldEventsLocked.SetActive(Account.account.CastleLevel < 3);

        TournamentUnlocked.SetActive(Account.account.CastleLevel >= 4);
        TournamentLocked.SetActive(Account.account.CastleLevel < 4);

        AlliancesUnlocked.SetActive(Account.account.CastleLevel >= 5);
        AlliancesLocked.SetActive(Account.account.CastleLevel < 5);

        // Index of the tab to scroll to. Only the first pending tutorial in the chain below runs
        // on each opening, checked in the order campaign, world events, tournament, alliances.
        int tabDisplay = 0;

        if (!Account.ContextualTutorialHasCompleted(TorlaNex.MightAndMayhem.Client.Data.ContextualTutorials.Campaign))
        {
            // Only records the campaign tutorial as done; no dialogue is shown for it here.
            Tutorial_CampaignUnlocked();
            tabDisplay = 0;
        }
        else if (Account.WorldEventsAccessible && !Account.ContextualTutorialHasCompleted(TorlaNex.MightAndMayhem.Client.Data.ContextualTutorials.WorldEvents) && Account.CastleLevel >= 3)
        {
            Tutorial_WorldEventsUnlocked();
            tabDisplay = 2;
        }
        else if (!Account.ContextualTutorialHasCompleted(TorlaNex.MightAndMayhem.Client.Data.ContextualTutorials.Tournament) && Account.CastleLevel >= 4)
        {
            Tutorial_TournamentUnlocked();
            tabDisplay = 3;
        }
        else if (!Account.ContextualTutorialHasCompleted(TorlaNex.MightAndMayhem.Client.Data.ContextualTutorials.AllianceRaids) && Account.CastleLevel >= 5)
        {
            Tutorial_AlliancesUnlocked();
            tabDisplay = 4;
        }

        // Each tab step is 300 units to the left, clamped to 0 to 2 steps. Tabs 2, 3 and 4 all
        // give x = -600, and tab 0 gives 0.
        DragPanel.localPosition = new Vector3(Mathf.Min(2, Math.Max(0, tabDisplay)) * -300, 0, 0);
        SoundManager.ExecuteSoundEvent("TallyMusicCompleted");
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
    #endregion

    #region Public Methods
    public void ChatButtonPressed()
    {
        ChatMenu.Show();
        SoundManager.ExecuteSoundEvent("ModalMenuClick");
    }

    public void HomeButtonPressed()
    {
        // Home and campaign clear isReady before navigating, so any further tap on this menu does
        // nothing.
        if (!isReady) { return; }
        isReady = false;

        MainMenu.Show();
        SoundManager.ExecuteSoundEvent("ModalMenuClick");
    }

    public void CampaignButtonPressed()
    {
        if (!isReady) { return; }
        isReady = false;
        
        BattleMapMenu.Show();
        SoundManager.ExecuteSoundEvent("ModalMenuClick");
    }

    public void CampaignLockedButtonPressed()
    {

    }

    public void ArenaButtonPressed()
    {
        if (!isReady) { return; }
        SoundManager.ExecuteSoundEvent("ModalMenuClick");
        
        // The sound plays before the attempt. isReady is cleared only when the mode menu reports
        // that it opened, so a refused open leaves the buttons usable.
        if (MultiplayerMenu.Show()) { isReady = false; }
    }

    public void ArenaLockedButtonPressed()
    {

    }

    public void WorldEventButtonPressed()
    {
        if (!isReady) { return; }
        SoundManager.ExecuteSoundEvent("ModalMenuClick");
        
        if (WorldEventMenu.Show()) { isReady = false; }
    }

    public void WorldEventLockedButtonPressed()
    {

    }

    public void EliteTournamentButtonPressed()
    {
        if (!isReady) { return; }
        SoundManager.ExecuteSoundEvent("ModalMenuClick");
        
        if (DraftBattleMenu.Show()) { isReady = false; }
    }

    public void EliteTournamentLockedButtonPressed()
    {

    }

    public void AllianceButtonPressed()
    {
        if (!isReady) { return; }
        SoundManager.ExecuteSoundEvent("ModalMenuClick");

        if (AllianceMenu.Show(false)) { isReady = false; }
    }

    public void AllianceLockedButtonPressed()
    {

    }
    #endregion

    #region Private Methods
    private void Tutorial_CampaignUnlocked()
    {
        Account.ContextualTutorialCompleted(TorlaNex.MightAndMayhem.Client.Data.ContextualTutorials.Campaign);
    }

    /// <summary>
    /// Matches the tutorial overlay callback signature; marks the campaign tutorial and then opens
    /// the campaign map.
    /// </summary>
    void Tutorial_CampaignUnlocked_2(ModalTutorialOverlay.TutorialOverlayOutput output)
    {
        Account.ContextualTutorialCompleted(TorlaNex.MightAndMayhem.Client.Data.ContextualTutorials.Campaign);
        BattleMapMenu.Show();
    }

    private void Tutorial_ArenaUnlocked()
    {
        ModalCharacterDialogue.Show(new CharacterDialogue[] {
            new CharacterDialogue(DialogueCharacters.QuestBot, new string[] {
                Localization.GetString(_.tutorial_contextual_arena_conversation_1),
                Localization.GetString(_.tutorial_contextual_arena_conversation_2)
            }, Alignment.RIGHT)
        }, Tutorial_ArenaUnlocked_2);
    }

    void Tutorial_ArenaUnlocked_2()
    {
        Account.ContextualTutorialCompleted(TorlaNex.MightAndMayhem.Client.Data.ContextualTutorials.Arena);
    }

    private void Tutorial_WorldEventsUnlocked()
    {
        // Completion is recorded in the callback rather than here, so the tutorial stays pending
        // until the dialogue calls back. Tournament and alliances follow the same pattern.
        ModalCharacterDialogue.Show(new CharacterDialogue[] {
            new CharacterDialogue(DialogueCharacters.QuestBot, new string[] {
                Localization.GetString(_.tutorial_contextual_events_conversation_1),
                Localization.GetString(_.tutorial_contextual_events_conversation_2)
            }, Alignment.RIGHT)
        }, Tutorial_WorldEventsUnlocked_2);
    }

    void Tutorial_WorldEventsUnlocked_2()
    {
        Account.ContextualTutorialCompleted(TorlaNex.MightAndMayhem.Client.Data.ContextualTutorials.WorldEvents);
    }

    private void Tutorial_TournamentUnlocked()
    {
        ModalCharacterDialogue.Show(new CharacterDialogue[] {
            new CharacterDialogue(DialogueCharacters.QuestBot, new string[] {
                Localization.GetString(_.tutorial_contextual_tournaments_conversation_1),
                Localization.GetString(_.tutorial_contextual_tournaments_conversation_2)
            }, Alignment.RIGHT)
        }, Tutorial_TournamentUnlocked_2);
    }

    void Tutorial_TournamentUnlocked_2()
    {
        Account.ContextualTutorialCompleted(TorlaNex.MightAndMayhem.Client.Data.ContextualTutorials.Tournament);
    }

    private void Tutorial_AlliancesUnlocked()
    {
        ModalCharacterDialogue.Show(new CharacterDialogue[] {
            new CharacterDialogue(DialogueCharacters.QuestBot, new string[] {
                Localization.GetString(_.tutorial_contextual_alliances_conversation_1),
                Localization.GetString(_.tutorial_contextual_alliances_conversation_2)
            }, Alignment.RIGHT)
        }, Tutorial_AlliancesUnlocked_2);
    }

    void Tutorial_AlliancesUnlocked_2()
    {
        Account.ContextualTutorialCompleted(TorlaNex.MightAndMayhem.Client.Data.ContextualTutorials.AllianceRaids);
    }
    #endregion
}
