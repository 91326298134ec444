/*
 * Shows a battle tooltip for one character: its name, rounded defense and offense, level and
 * portrait, plus a grid of ability icons where one ability at a time is described. Show stores the
 * character in a static field before requesting the UI, and Init reads that field back, so the
 * instance only fills itself when a character was set. BuildAbilities gives each icon a small
 * local number and maps it to the ability's ID in IdRefs. Button presses carry that number back to
 * select an ability, and UpdateAbilities then redraws the highlights, the text and the panel's
 * height.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

public class BattleCharacterTooltip : iManager
{
    /// <summary>
    /// Static so that Init on the newly displayed instance can read the character chosen in Show.
    /// </summary>
    private static CharacterManager targetCharacter;

    public UILabel Name;
    public UILabel Stats;
    public UILabel Level;
    public UISprite Icon;

    public UILabel AbilityName;
    public UILabel AbilityType;
    public UILabel AbilityDescription;

    public nui_AutoSizedGridOrdered Grid;
    public GameObject AbilityTemplate;
    public GameObject Container;

    private List<iButton> abilityNodes = new List<iButton>();
    private BattleAbility selectedAbility;
    /// <summary>
    /// Maps each icon's local button ID (0, 1, 2, ...) to the ability ID it shows; cleared on each
    /// rebuild.
    /// </summary>
    private Dictionary<int, int> IdRefs = new Dictionary<int, int>();

    /// <summary>
    /// -1 means no icon is highlighted.
    /// </summary>
    private int selectedId = -1;
    private int lastSelected = -1;

    public static BattleCharacterTooltip ActiveTooltip;

    private static DateTime lastActivation = DateTime.MinValue;

    public static void Show(CharacterManager character)
    {
        // Calls within 0.3 seconds of the last accepted one are ignored: a call 0.2 s later does
        // nothing, while one 0.4 s later goes through.
        if ((ServerTime.Now - lastActivation).TotalSeconds < 0.30f)
            return;

        lastActivation = ServerTime.Now;

        // Any open character or ability tooltip is closed first, even when the checks below then
        // stop a new one from opening.
        Hide();

        if (APBattleHUD.instance == null)
            return;

        if (!BattleManager.Instance.InProgress)
            return;

        targetCharacter = character;

        DisplayUI("BattleCharacterTooltip", -2.5f, false);
    }

    public static void Hide()
    {
        if (ActiveTooltip != null)
            RemoveUI(ActiveTooltip._mID);

        if (BattleAbilityTooltip.ActiveTooltip != null)
            RemoveUI(BattleAbilityTooltip.ActiveTooltip._mID); 
    }

    public override void Init()
    {
        base.Init();
        // Without a character from Show there is nothing to fill, so the tooltip stays empty.
        if (targetCharacter == null)
            return;

        StartCoroutine(Init_Sequence());
    }

    private IEnumerator Init_Sequence()
    {
        // Waits one frame before filling the labels and registering as the active tooltip.
        yield return null;

        ActiveTooltip = this;

        AbilityTemplate.SetActive(false);

        Name.text = targetCharacter.CachedCharacter.GetName();
        Stats.text = DisplayUtils.GetStatIcon(StatTypes.Defense) + Mathf.RoundToInt(targetCharacter.Defense) 
            + " " + DisplayUtils.GetStatIcon(StatTypes.Offense) + Mathf.RoundToInt(targetCharacter.Offense);
        // Levels above 100 show "?" instead of the number.
        Level.text = targetCharacter.CachedCharacter.Level <= 100 ? targetCharacter.CachedCharacter.Level.ToString() : "?";

        DisplayUtils.SetCharacterIcon(targetCharacter.CachedCharacter.CharacterID, targetCharacter.CachedCharacter.Evolution, Icon);

        BuildAbilities();
    }

    private void BuildAbilities()
    {
        IdRefs.Clear();
        
        int next = 0;

        // Old grid entries are destroyed so a rebuild does not stack icons.
        foreach (Transform t in Grid.objects)
        {
            if (t != null)
                Destroy(t.gameObject);
        }

        List<Transform> grid = new List<Transform>();

        foreach (BattleAbility ba in targetCharacter.AllAbilities)
        {
            GameObject temp = Instantiate(AbilityTemplate) as GameObject;
            temp.SetActive(true);
            Transform form = temp.transform;
            // Copies sit beside the template with its position and scale, and the grid repositions
            // them afterwards.
            form.parent = AbilityTemplate.transform.parent;
            form.localPosition = AbilityTemplate.transform.localPosition;
            form.localScale = AbilityTemplate.transform.localScale;

            grid.Add(form);
            iButton node = temp.GetComponent<iButton>();
            if (node != null)
            {
                // IDs count only nodes that have an iButton, so three abilities that all have
                // buttons get 0, 1 and 2.
                int current = next;
                IdRefs.Add(current, ba.AbilityRef.ID);
                next++;
                node._Owner = this;
                node._ID = current;
                node._TYPE = "abilityNode";

                UISprite[] sprites = node.GetComponentsInChildren<UISprite>();
                foreach (UISprite ui in sprites)
                {
                    if (ui.name == "Icon")
                    {
                        // An ability tied to a known item shows the item's icon; otherwise it
                        // shows the ability's own icon.
                        if (GameMetadata.Items.ContainsKey(ba.ItemId))
                            DisplayUtils.SetItemIcon(ba.ItemId, ui);
                        else
                            DisplayUtils.SetAbilityIcon(ba.AbilityRef, ui);
                    }
                }

                // The first ability with a button becomes the default selection while
                // selectedAbility is still null.
                if (selectedAbility == null)
                {
                    selectedAbility = ba;
                    lastSelected = selectedId = current;
                }
            }
            abilityNodes.Add(node);
        }
        Grid.objects = grid.ToArray();
        Grid.repositionNow = true;

        StartCoroutine(UpdateAbilities());
    }

    private void SetSelectedAbility(int id)
    {
        if (targetCharacter == null)
            return;

        SoundManager.ExecuteSoundEvent("MenuClick");

        lastSelected = selectedId;
        // If the id is not in IdRefs, no ability matches, selectedId stays -1 and no icon is
        // highlighted, while selectedAbility keeps the previous ability and its text.
        selectedId = -1;

        foreach (BattleAbility ba in targetCharacter.AllAbilities)
        {
            if (!IdRefs.ContainsKey(id))
                continue;
            if (ba.AbilityRef.ID == IdRefs[id])
            {
                selectedAbility = ba;
                selectedId = id;
                break;
            }
        }

        StartCoroutine(UpdateAbilities());
    }

    private IEnumerator UpdateAbilities()
    {
        foreach (iButton node in abilityNodes)
        {
            if (!IdRefs.ContainsKey(node._ID))
                continue;

            UISprite[] sprites = node.GetComponentsInChildren<UISprite>();
            for (int i = 0; i < sprites.Length; i++)
            {
                UISprite s = sprites[i];

                // The selected icon is fully opaque and bordered; the others are half transparent
                // with no border.
                if (s.name == "Icon")
                    s.alpha = node._ID == selectedId ? 1.0f : 0.5f;
                else if (s.name == "Border")
                    s.enabled = node._ID == selectedId;
            }
        }

        // Item-backed abilities show the item's name and a fixed passive label; others show their
        // own name and either their AP cost (active) or a passive label.
        if (GameMetadata.Items.ContainsKey(selectedAbility.ItemId))
        {
            Item item = GameMetadata.Items[selectedAbility.ItemId];
            AbilityName.text = item.Name;
            AbilityType.text = "Equipped Passive";
            AbilityDescription.text = selectedAbility.AbilityRef.GetDescription(targetCharacter.Offense, targetCharacter.Defense);
        }
        else
        {
            AbilityName.text = selectedAbility.AbilityRef.Name;
            AbilityType.text = selectedAbility.AbilityRef.AbilityType == AbilityTypes.Active ? "Cost: " + selectedAbility.APCost + " AP" : "Passive Trait";
            AbilityDescription.text = selectedAbility.AbilityRef.GetDescription(targetCharacter.Offense, targetCharacter.Defense);
        }

        // The description label's size is read only three frames after its new text is set.
        yield return null;
        yield return null;
        yield return null;

        // Example: a relative height of 3 at a scale of 20 gives 60 + 255 = 315, and the container
        // slides up to y = 315 over 0.1 s.
        float height = (AbilityDescription.relativeSize.y * AbilityDescription.cachedTransform.localScale.y) + 255;
        TweenPosition.Begin(Container, 0.1f, Vector3.up * height);
    }

    public override void OnEnterFrame()
    {
      // Closes the tooltip once the battle HUD is gone.
      if (APBattleHUD.instance == null)
        {
            Hide();
            return;
        }
    }

    public override void ButtonPressed(iButton button)
    {
        switch (button._TYPE)
        {
            case "abilityNode":
                SetSelectedAbility(button._ID);
                break;
        }
    }

    public override void ButtonContextPressed(iButton button)
    {
        // A context press acts like a normal press, so it also selects the ability.
        ButtonPressed(button);
    }

    /// <summary>
    /// Looks up the ability behind a local icon ID and confirms it for the tooltip's character; an
    /// unknown ID does nothing.
    /// </summary>
    public void TestCast(int id)
    {
        foreach (BattleAbility ba in targetCharacter.AllAbilities)
        {
            if (!IdRefs.ContainsKey(id))
                continue;
            if (ba.AbilityRef.ID == IdRefs[id])
            {
                BattleManager.Instance.AbilityConfirmed(targetCharacter, ba);
                break;
            }
        }
    }
}
