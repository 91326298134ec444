/*
 * Runs a scripted main-menu tutorial as a chain of callbacks, each step starting the next when its
 * modal finishes: intro dialogue, a free chest, an overlay that leads to a castle upgrade, a
 * character unlock, a display-name prompt and finally a battle-button overlay that opens game mode
 * selection. Awake loads an extra scene additively and subscribes to two static HomeSceneManager
 * events. The chain starts only when OnSceneLoaded fires, and it resumes after the upgrade only
 * when OnTutorialUpgradeCompleted fires. The handler passed to Show is kept in a static field and
 * runs from OnDestroy, after the scene is unloaded and the events are released.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using TorlaNex.MightAndMayhem.Client.Data;
using ChestTypes = TorlaNex.MightAndMayhem.Client.Models.ChestTypes;

public class MainMenu_Tutorial : UI_Menu
{
    #region Public Fields
    public GameObject Content;
    public iLabel Gold;
    public iLabel Gems;
    public LocalizedText CastleLevel;
    public LocalizedText DisplayName;

    public static MainMenu_Tutorial ActiveInstance;
    #endregion

    #region Private Fields
    static System.Action CompletionHandler;
    #endregion

    #region Public Methods
    /// <summary>
    /// Returns without touching CompletionHandler while an instance is up, so the first caller's
    /// handler is the one run on destroy; Display creates the menu by name and Awake does the rest.
    /// </summary>
    public static void Show(System.Action completionHandler)
    {
        if (ActiveInstance != null)
            return;
        
        CompletionHandler = completionHandler;
        UI_Menu.Display("MainMenu_Tutorial");
    }
    public static void Hide()
    {
        if (ActiveInstance == null)
            return;

        ActiveInstance.Close();
    }
    #endregion

    #region Protected Methods
    protected override void Awake()
    {
        base.Awake();

        ActiveInstance = this;
        DisplayName.gameObject.SetActive(false);
        // Handlers are attached before LoadScene is called so the loaded scene's notification
        // reaches OnSceneLoaded.
        HomeSceneManager.OnSceneLoaded += OnSceneLoaded;
        HomeSceneManager.OnTutorialUpgradeCompleted += OnUpgradeAllCompleted;
        HomeSceneCamera.IgnorePresets = true;
        HomeSceneManager.TutorialOverride = true;
        UnityEngine.SceneManagement.SceneManager.LoadScene("e0_3", UnityEngine.SceneManagement.LoadSceneMode.Additive);
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Static events hold references to their subscribers, so removing both handlers stops a
        // destroyed menu from receiving later scene or upgrade events.
        HomeSceneManager.OnSceneLoaded -= OnSceneLoaded;
        HomeSceneManager.OnTutorialUpgradeCompleted -= OnUpgradeAllCompleted;
        UnityEngine.SceneManagement.SceneManager.UnloadScene("e0_3");
        // The completion handler runs last, after the tutorial scene has been unloaded.
        if (CompletionHandler != null)
            CompletionHandler();
    }
    #endregion

    #region Private Methodss
    void OnSceneLoaded()
    {
        // Content stays hidden until the scene is ready; the camera is then put into a fixed orbit
        // pose for the intro.
        Content.SetActive(true);
        var orbit = HomeSceneManager.ActiveSceneCamera.GetComponent<HomeSceneCamera_Orbit>();
        orbit.Distance = 700;
        orbit.Yaw = 192;
        orbit.Pitch = 10;
        ModalCharacterDialogue.Show(new[] { new CharacterDialogue(DialogueCharacters.Sorcerer, new[] {
            Localization.GetString(3828),
            Localization.GetString(3829)
        }, Alignment.RIGHT) }, DropChest, false);

        Analytics.LogEvent("Tutorial", "Completed", "10. Main Menu Tutorial Intro Dialogue", 0);
    }
    void DropChest()
    {
        // When the chest modal closes, RebuildCastle continues the chain.
        ModalChest.Show(new TreasureChest() { ChestType = ChestTypes.Silver, Gold = 1000, Gems = 100 }, true, RebuildCastle);

        Analytics.LogEvent("Tutorial", "Completed", "11. Main Menu Tutorial Opening Chest", 0);
    }
    void RebuildCastle()
    {
        // Each label is reset to zero and then animated up to the chest contents, so the counters
        // visibly rise from 0 to 1000 gold and 100 gems.
        Gold.SetValue((int)0);
        Gold.AnimateValue((int)1000);
        Gems.SetValue((int)0);
        Gems.AnimateValue((int)100);

        // Account balances are changed separately from the labels: +500 gold and +100 gems.
        Account.Gold += 500;
        Account.Gems += 100;

        // The overlay shows a centred textbox, a 300x300 hitbox 333 units above the bottom anchor
        // and an arrow at 350. Its completion leads to UpgradeButtonPressed.
        var input = new ModalTutorialOverlay.TutorialOverlayInput();

        var compiledText = new ModalTutorialOverlay.TutorialTextbox();
        compiledText.Anchor = Anchor.Center;
        compiledText.Position = new Vector2(100, 120);
        compiledText.Title = Localization.GetString(3831);
        compiledText.Info = Localization.GetString(3832);

        var compiledHitbox = new ModalTutorialOverlay.TutorialHitbox();
        compiledHitbox.Anchor = Anchor.Bottom;
        compiledHitbox.Position = new Vector2(0, 333);
        compiledHitbox.Size = new Vector2(300, 300);

        var compiledArrow = new ModalTutorialOverlay.TutorialArrow();
        compiledArrow.Anchor = Anchor.Bottom;
        compiledArrow.Position = new Vector2(0, 350);

        input.Textboxes = new[] { compiledText };
        input.Hitboxes = new[] { compiledHitbox };
        input.Arrows = new[] { compiledArrow };
        input.OnCompletedCallback = UpgradeButtonPressed;
        ModalTutorialOverlay.Show(input);
    }
    void UpgradeButtonPressed(ModalTutorialOverlay.TutorialOverlayOutput output)
    {
        // The overlay output is not used; the upgrade modal's purchase callback is the next step.
        ModalUpgradeCastle_Tutorial.Show(OnCastleUpgradePurchased);
    }
    void OnCastleUpgradePurchased()
    {
        // The gold label animates from its current value to 500.
        Gold.AnimateValue((int)500);
        CastleLevel.SetText("1");
        // No callback is passed here. The chain resumes in OnUpgradeAllCompleted when
        // HomeSceneManager raises OnTutorialUpgradeCompleted.
        HomeSceneManager.ActiveInstance.TutorialUpgrade();

        Analytics.LogEvent("Tutorial", "Completed", "12. Main Menu Tutorial Castle Upgrade", 0);
    }
    void OnUpgradeAllCompleted()
    {
        ModalUnlockedCharacters.Show(new List<int>() { 27 }, OnCharactersUnlocked);
    }
    void OnCharactersUnlocked()
    {
        ModalCharacterDialogue.Show(new[] { new CharacterDialogue(DialogueCharacters.Bandit_Girl, new[] {
            Localization.GetString(3834),
            Localization.GetString(3835)
        }, Alignment.RIGHT) }, RequestDisplayName);
    }
    void RequestDisplayName()
    {
        // The analytics event is logged as soon as the prompt opens, before a name has been
        // entered.
        ModalSetDisplayName.Show(OnDisplayNameSet);

        Analytics.LogEvent("Tutorial", "Completed", "13. Main Menu Tutorial Display Name Set", 0);
    }
    void OnDisplayNameSet()
    {
        // The name label has been hidden since Awake and is revealed only once the account's name
        // is set.
        DisplayName.gameObject.SetActive(true);
        DisplayName.SetText(Account.DisplayName, Account.DisplayNameLanguageId);
        ModalCharacterDialogue.Show(new[] { new CharacterDialogue(DialogueCharacters.Sorcerer, new[] {
            Localization.GetString(3837),
            Localization.GetString(3838)
        }, Alignment.LEFT) }, TapBattleButton);
    }
    void TapBattleButton()
    {
        // No textbox this time: only a hitbox named "battle" of 240x180, 96 units above the
        // bottom, and an arrow at 175.
        var input = new ModalTutorialOverlay.TutorialOverlayInput();

        var button = new ModalTutorialOverlay.TutorialHitbox();
        button.Anchor = Anchor.Bottom;
        button.Position = new Vector2(0, 96);
        button.Size = new Vector2(240, 180);
        button.Name = "battle";

        var arrow = new ModalTutorialOverlay.TutorialArrow();
        arrow.Anchor = Anchor.Bottom;
        arrow.Position = new Vector2(0, 175);

        input.Hitboxes = new[] { button };
        input.Arrows = new[] { arrow };
        input.OnCompletedCallback = BattleButtonPressed;
        ModalTutorialOverlay.Show(input);
    }
    void BattleButtonPressed(ModalTutorialOverlay.TutorialOverlayOutput output)
    {
        SoundManager.ExecuteSoundEvent("MainMenuClick");

        Analytics.LogEvent("Tutorial", "Completed", "14. Main Menu Tutorial Completed", 0);
        // Map mode and zone are set before the game mode selector is shown.
        Account.CurrentMapMode = Account.MapModes.ZONE;
        Account.CurrentZone = 1;
        ModalSelectGameMode.Show();
    }
    #endregion
}
