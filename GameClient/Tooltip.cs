/*
 * Shows one popup tooltip near a screen position, with static helpers that turn items, currencies,
 * battle boosts, abilities, status effects and world event rewards into the strings it displays.
 * Each helper ends in Show, which stores the position and texts in static fields and asks UI_Menu
 * to display the menu named "Tooltip" only when no instance is active. Awake then reads those
 * statics, picks the top or bottom layout from the vertical position, mirrors it on the left half
 * of the screen and plays a short scale and fade. After a 0.15 second wait, the next touch or left
 * click closes it. The statics are read only in Awake, so Show must set them before a new instance
 * is created.
 */
using System.Linq;
using TorlaNex.MightAndMayhem.Client.Data;
using UnityEngine;
using Logging = TorlaNex.MightAndMayhem.Client.Data.LogCharacters;

public class Tooltip : UI_Menu
{
    /* Public Static Variables */

    public static Tooltip ActiveInstance;

    // References to Data Objects
    public static string _Info;
    /// <summary>
    /// Together with _Info, these statics carry the texts and position from Show to the next Awake;
    /// they keep their last values between tooltips.
    /// </summary>
    public static string _Title;
    public static string _Subtitle;
    public static string _HelperText;
    public static Vector2 _Position;

    /* Local Vars (Serializable - Inspector) */
    public RectTransform Container;
    /// <summary>
    /// The Top set is used when the position is in the upper half of the screen, the Bottom set
    /// otherwise.
    /// </summary>
    public RectTransform Top;
    public RectTransform Top_Base;
    public LocalizedText Top_Info;
    public LocalizedText Top_Title;
    public LocalizedText Top_Subtitle;
    public LocalizedText Top_HelperText;

    public RectTransform Bottom;
    public RectTransform Bottom_Base;
    public LocalizedText Bottom_Info;
    public LocalizedText Bottom_Title;
    public LocalizedText Bottom_Subtitle;
    public LocalizedText Bottom_HelperText;

    /* Local Vars (Non-Serializable) */

    // Location specific configurations
    private RectTransform Main;
    /// <summary>
    /// Main, Base and the text fields below point at either the Top or the Bottom widgets once
    /// Setup_Top or Setup_Bottom has run in Awake; until then they are null.
    /// </summary>
    private RectTransform Base;
    private LocalizedText Info;
    private LocalizedText Title;
    private LocalizedText Subtitle;
    private LocalizedText HelperText;

    /// <summary>
    /// Gates the close check in Update; it becomes true only when WaitForAnimation finishes.
    /// </summary>
    private bool isReady;

    // Convenience methods
    public static void ShowItemTooltip(int itemId, Vector2 position)
    {
        // Negative ids are not looked up in metadata. -1 to -4 are the simoleon cases, -6 is one
        // crate, and any other negative value, such as -5 or -7, falls to the generic crate in
        // default.
        if (itemId < 0)
        {
            switch (itemId)
            {
                case -1: //SilverSimoleon
                    Tooltip.Show(position, Localization.GetString(2765), Localization.GetString(2759), Localization.GetString(2747), " ");
                    break;
                case -2: //GoldSimoleon
                    Tooltip.Show(position, Localization.GetString(2765), Localization.GetString(2760), Localization.GetString(2747), " ");
                    break;
                case -3: //SapphireSimoleon
                    Tooltip.Show(position, Localization.GetString(5202), Localization.GetString(2759), Localization.GetString(5209), " ");
                    break;
                case -4: //DiamondSimoleon
                    Tooltip.Show(position, Localization.GetString(5202), Localization.GetString(2760), Localization.GetString(5209), " ");
                    break;
                case -6:
                    Tooltip.Show(position, Localization.GetString(250, Logging.Quality6), Localization.GetString(Localization.CommonStrings.Item_Crate), Localization.GetString(Localization.CommonStrings.Mythic), " ");
                    break;
                default: //generic crate
                    Tooltip.Show(position, Localization.GetString(250, Logging.Quality1), Localization.GetString(Localization.CommonStrings.Item_Crate), Localization.GetString(Localization.CommonStrings.Crafted), " ");
                    break;
            }
        }
        else
        {
            // A non-negative id with no metadata entry shows nothing and logs nothing.
            if (GameMetadata.Items.ContainsKey(itemId))
            {
                // The name and description come from this new ItemData, while the keyword for the
                // subtitle comes from the metadata entry.
                ItemData itemData = new ItemData(itemId, 0);
                Item item = GameMetadata.Items[itemId];
                Tooltip.Show(position, itemData.GetLocalizedDescription(), itemData.GetLocalizedName(), Localization.GetString(item.KeywordId), " ");
            }
        }
    }

    /// <summary>
    /// Unlike the id overload, this one logs an error for a null or unknown item before returning.
    /// </summary>
    public static void ShowItemTooltip(ItemData itemData, Vector2 position)
    {
        if (itemData == null)
        {
            Debug.LogErrorFormat("Unable to display tooltip: ItemData is null.");
            return;
        }
        else if (GameMetadata.Items.ContainsKey(itemData.ItemId) == false)
        {
            Debug.LogErrorFormat("Unable to display tooltip: Invalid ItemData. Item Id [{0}] does not exist in Metadata.", itemData.ItemId);
            return;
        }

        // The subtitle has two lines: the localized keyword, then the item level text from
        // GetHeaderDisplayItemLevel.
        Tooltip.Show(position, itemData.GetLocalizedDescription(), itemData.GetLocalizedName(),
            string.Format("{0}\n{1}",
                Localization.GetString(GameMetadata.Items[itemData.ItemId].KeywordId),
                itemData.GetHeaderDisplayItemLevel()), " ");

    }

    public static void ShowBattleBoostTooltip(int boostId, Vector2 position)
    {
        // An unknown boost id returns silently.
        if (GameMetadata.BattleBoosts.ContainsKey(boostId) == false)
            return;

        BattleBoost battleBoost = GameMetadata.BattleBoosts[boostId];
        // The subtitle is the AP cost followed by the localized AP word, for example APCost 3
        // gives "3 AP"; the helper text keeps Show's default " ".
        Tooltip.Show(position, Localization.GetString(battleBoost.DescriptionId), Localization.GetString(battleBoost.NameId), string.Format("{0} {1}", battleBoost.APCost, Localization.GetString(Localization.CommonStrings.AP)));
    }

    public static void ShowAbilityTooltip(int abilityId, float potency, Vector2 position)
    {
        if (GameMetadata.Abilities.ContainsKey(abilityId) == false)
            return;

        Ability ability = GameMetadata.Abilities[abilityId];

        // Only CurPlayerAction abilities show an AP cost as the subtitle; any other type shows
        // localized string 2754 instead. Potency is passed to GetDescription.
        Tooltip.Show(position, ability.GetDescription(potency), Localization.GetString(ability.NameId), ability.AbilityType == TorlaNex.MightAndMayhem.Client.Models.AbilityTypes.CurPlayerAction ? string.Format("{0} {1}", ability.APCost, Localization.GetString(Localization.CommonStrings.AP)) : Localization.GetString(2754));
    }

    public static void ShowBattleAbilityTooltip(BattleAbility ability, Vector2 position)
    {
        if (ability == null || ability.AbilityData == null)
            return;

        // Same layout as ShowAbilityTooltip, but the type and AP cost come from the BattleAbility
        // itself and the potency from ability.Potency.
        Tooltip.Show(position, ability.AbilityData.GetDescription(ability.Potency), Localization.GetString(ability.AbilityData.NameId), ability.Type == TorlaNex.MightAndMayhem.Client.Models.AbilityTypes.CurPlayerAction ? string.Format("{0} {1}", ability.APCost, Localization.GetString(Localization.CommonStrings.AP)) : Localization.GetString(2754));
    }

    public static void ShowStatusEffectTooltip(BattleStatusEffectNode effectIcon, Vector2 position)
    {
        // Each check guards the next access, because the title is taken from the first effect's
        // data only.
        if (effectIcon == null || effectIcon.effects == null || effectIcon.effects.Count == 0 || effectIcon.effects[0].Data == null)
            return;

        Tooltip.Show(position, TooltipData.GetStatusEffectDescription(effectIcon), Localization.GetString(effectIcon.effects[0].Data.NameId), Localization.GetString(2755));
    }

    public static void ShowWorldEventRewardTooltip(WorldEventReward reward, Vector2 position)
    {
        switch (reward)
        {
            case WorldEventReward.BattleBoost:
                // The break inside the loop stops after the first boost tied to the current event,
                // so at most one tooltip is shown; if none match, nothing is shown.
                foreach (BattleBoost boost in GameMetadata.BattleBoosts.Values.Where(bb => bb.EventId == GameMetadata.CurrentWorldEventId))
                {
                    Tooltip.ShowBattleBoostTooltip(boost.ID, position);
                    break;
                }
                break;
            case WorldEventReward.ChestRarity_Key:
                // The chest rarities use Quality 1 to 6 in order, from Key to Diamond, with the
                // same first-match rule as the boost case.
                foreach (Item eventItem in GameMetadata.Items.Values.Where(item => item.EventId == GameMetadata.CurrentWorldEventId && item.Quality == 1))
                {
                    Tooltip.ShowItemTooltip(eventItem.ID, position);
                    break;
                }
                break;
            case WorldEventReward.ChestRarity_Quartz:
                foreach (Item eventItem in GameMetadata.Items.Values.Where(item => item.EventId == GameMetadata.CurrentWorldEventId && item.Quality == 2))
                {
                    Tooltip.ShowItemTooltip(eventItem.ID, position);
                    break;
                }
                break;
            case WorldEventReward.ChestRarity_Topaz:
                foreach (Item eventItem in GameMetadata.Items.Values.Where(item => item.EventId == GameMetadata.CurrentWorldEventId && item.Quality == 3))
                {
                    Tooltip.ShowItemTooltip(eventItem.ID, position);
                    break;
                }
                break;
            case WorldEventReward.ChestRarity_Garnet:
                foreach (Item eventItem in GameMetadata.Items.Values.Where(item => item.EventId == GameMetadata.CurrentWorldEventId && item.Quality == 4))
                {
                    Tooltip.ShowItemTooltip(eventItem.ID, position);
                    break;
                }
                break;
            case WorldEventReward.ChestRarity_Amethyst:
                foreach (Item eventItem in GameMetadata.Items.Values.Where(item => item.EventId == GameMetadata.CurrentWorldEventId && item.Quality == 5))
                {
                    Tooltip.ShowItemTooltip(eventItem.ID, position);
                    break;
                }
                break;
            case WorldEventReward.ChestRarity_Diamond:
                foreach (Item eventItem in GameMetadata.Items.Values.Where(item => item.EventId == GameMetadata.CurrentWorldEventId && item.Quality == 6))
                {
                    Tooltip.ShowItemTooltip(eventItem.ID, position);
                    break;
                }
                break;
            // Fixed rewards pass " " for subtitle and helper text; Awake hides a subtitle that
            // short. Any reward value without a case here shows nothing.
            case WorldEventReward.MightyPoints:
                Tooltip.Show(position, Localization.GetString(5328), Localization.GetString(4894), " ", " ");
                break;
            case WorldEventReward.GoldSimoleon:
                Tooltip.Show(position, Localization.GetString(5202), Localization.GetString(5209), " ", " ");
                break;
            case WorldEventReward.Trophy:
                Tooltip.Show(position, Localization.GetString(5330), Localization.GetString(5329), " ", " ");
                break;
            case WorldEventReward.BossSimoleon:
                Tooltip.Show(position, Localization.GetString(5331), Localization.GetString(1028), " ", " ");
                break;
            case WorldEventReward.SapphireSimoleon:
                Tooltip.Show(position, Localization.GetString(5332), Localization.GetString(1026), " ", " ");
                break;
            case WorldEventReward.DiamondSimoleon:
                Tooltip.Show(position, Localization.GetString(5333), Localization.GetString(1027), " ", " ");
                break;
            case WorldEventReward.SilverSimoleon:
                Tooltip.Show(position, Localization.GetString(2765), Localization.GetString(2747), " ", " ");
                break;
            case WorldEventReward.Coins:
                Tooltip.Show(position, Localization.GetString(5334), Localization.GetString(4892), " ", " ");
                break;
            case WorldEventReward.Item:
                Tooltip.Show(position, Localization.GetString(5335), Localization.GetString(5318), " ", " ");
                break;
            case WorldEventReward.Crate:
                Tooltip.Show(position, Localization.GetString(5336), Localization.GetString(5317), " ", " ");
                break;
            case WorldEventReward.Resource:
                Tooltip.Show(position, Localization.GetString(5337), Localization.GetString(4890), " ", " ");
                break;
        }
    }


    /// <summary>
    /// Callers that omit title, subtitle or helper text get a single space.
    /// </summary>
    public static void Show(Vector2 position, string info, string title = " ", string subtitle = " ", string helperText = " ")
    {
        // The statics are written before the instance check, so the values are stored even when no
        // new menu is opened.
        _Position = position;
        _Info = info;
        _Title = title;
        _Subtitle = subtitle;
        _HelperText = helperText;

        if (ActiveInstance != null)
            return; // No need to open a new instance if one is already open.

        UI_Menu.Display("Tooltip", false);
    }

    public static void Hide()
    {
        // Hide does nothing when no tooltip is open.
        if (ActiveInstance == null)
            return;
        ActiveInstance.Close();
    }

    /* Unity Event Handlers */
    protected override void Awake()
    {
        base.Awake();

        ActiveInstance = this;
        isReady = false;

        // Show the tooltip where the touch occurred.
        Container.position = new Vector3(_Position.x, _Position.y, 0);

        // The tooltip uses the top layout when the position is above half the screen height. For
        // example y = 800 on a 1080 pixel screen gives 0.74, which selects Top; exactly half
        // selects Bottom.
        if (((_Position.y / Screen.height) > .50f))
        {
            Setup_Top();
        }
        else
        {
            Setup_Bottom();
        }

        // Setup Info
        Info.SetText(_Info);
        // The texts must be set after Setup_Top or Setup_Bottom, because Info, Title, Subtitle and
        // HelperText are null until one of them runs.
        Title.SetText(_Title);
        Subtitle.SetText(_Subtitle);
        HelperText.SetText(_HelperText);
        // A subtitle of one character or less, such as the " " default, is hidden so it takes no
        // space.
        if (Subtitle.text.text.Length <= 1)
        {
            Subtitle.gameObject.SetActive(false);
        }


        // Flip the image if we're on the left half of the screen
        if (((_Position.x / Screen.width) < .50f))
        {
            // On the left half the layout is mirrored. Main's x position is negated and both Main
            // and Base have their x scale negated. For example x = 300 on a 1920 pixel screen
            // gives 0.16, which is below 0.5.
            Main.anchoredPosition = new Vector3(-Main.localPosition.x, Main.localPosition.y);
            Main.localScale = new Vector3(-Main.localScale.x, Main.localScale.y, Main.localScale.z);
            Base.localScale = new Vector3(-Base.localScale.x, Base.localScale.y, Base.localScale.z);
        }

        // The tween target is Main.localScale read after any flip, so the mirrored scale is what
        // the animation ends on.
        LeanTween.scale(Main.gameObject, Main.localScale, 0.15f).setFrom(new Vector3(0.5f, 0.5f, 1f)).setEase(LeanTweenType.easeOutBack);
        DisplayUtils.FadeUIObjectOpacity(Main.gameObject, 0f, 1f, 0.1f);

        // Until this finishes, Update ignores input, so a touch or click during the 0.15 second
        // scale-in does not close the tooltip.
        StartCoroutine(WaitForAnimation());
    }

    private void Setup_Top()
    {
        // Only the chosen layout stays active, and the shared fields are pointed at its widgets so
        // the rest of Awake can work with either layout.
        Top.gameObject.SetActive(true);
        Bottom.gameObject.SetActive(false);
        Info = Top_Info;
        Title = Top_Title;
        Subtitle = Top_Subtitle;
        HelperText = Top_HelperText;
        Main = Top;
        Base = Top_Base;
    }

    private void Setup_Bottom()
    {
        Top.gameObject.SetActive(false);
        Bottom.gameObject.SetActive(true);
        Info = Bottom_Info;
        Title = Bottom_Title;
        Subtitle = Bottom_Subtitle;
        HelperText = Bottom_HelperText;
        Main = Bottom;
        Base = Bottom_Base;
    }

    protected override void Update()
    {
        base.Update();

        // No input is checked before WaitForAnimation sets isReady.
        if (isReady == false)
            return;

        // A touch that is already held counts, since touchCount stays above zero, while the mouse
        // closes the tooltip only on the frame the left button is pressed.
        if (Input.touchCount > 0 || Input.GetMouseButtonDown(0))
        {
            Close();
        }

    }

    /* Routines */
    System.Collections.IEnumerator WaitForAnimation()
    {
        // The flag is cleared again here, so each run of the routine starts from a closed gate
        // before the wait.
        isReady = false;
        yield return StartCoroutine(DisplayUtils.WaitForRealSeconds(0.15f));
        isReady = true;
    }


}
