using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// HUD node for one fighter in battle: portrait, level, health bar and status icons, kept in step
/// with BattleEvents for as long as this object lives.
/// </summary>
public class BattleCharacterNode : MonoBehaviour
{
    #region Members
    public GameObject StatusEffectGrid;
    public GameObject StatusEffectTemplate;
    public RawImage Icon;
    public Image Skull;
    public LocalizedText LevelText;
    public LocalizedText HealthText;
    public Slider HealthBar;
    public Image HealthBarForeground;

    [HideInInspector]
    public CharacterManager Source;

    private bool updateStatusEffects = false;
    private bool hasInitialized = false;
    private bool isShaking = false;

    // This is used to properly hide the Health Text when hitting another character node.
    private static BattleCharacterNode currentSelection = null;
    #endregion

    #region Methods
    /// <summary>
    /// Init runs again on every load, defeat and revive. Events are hooked only on the first call,
    /// so handlers never stack. A null argument leaves the node unchanged.
    /// </summary>
    public void Init(CharacterManager c)
    {
        if (c == null) return;

        // We need to cache a reference to the CharacterManager for easy access.
        Source = c;

        // If we haven't already hooked into our Events, let's do that now!
        if (!hasInitialized)
        {
            // Every handler added below must have a matching removal in OnDestroy.
            hasInitialized = true;

            BattleEvents.OnCharacterLoaded += OnCharacterLoaded;
            BattleEvents.OnClientCharacterDefeated += OnClientCharacterDefeated;
            BattleEvents.OnCharacterRevived += OnCharacterRevived;

            BattleEvents.OnCharacterSelected += OnCharacterSelected;
            BattleEvents.OnCasterSelected += OnCasterSelected;
            BattleEvents.OnAbilitySelected += OnAbilitySelected;

            BattleEvents.OnStatusEffectApplied += OnStatusEffectApplied;
            BattleEvents.OnStatusEffectRemoved += OnStatusEffectRemoved;
            BattleEvents.OnStatusEffectUpdated += OnStatusEffectUpdated;

            BattleEvents.OnVisualHealthModified += OnVisualHealthModified;

            BattleEvents.OnVisualImpact += OnVisualImpact;

            BattleEvents.OnBattleStartIn += OnBattleStartIn;
            BattleEvents.OnBattleEndIn += OnBattleEndIn;
        }

        // Set the Level Text
        LevelText.SetText((Source.CachedCharacter.Level <= 100) ? Source.CachedCharacter.Level.ToString() : "?");

        // Turn off the death skull icon so it doesn't show lingering information.
        Skull.enabled = false;

        // Make sure the Status Effect Template is hidden
        StatusEffectTemplate.SetActive(false);

        // Check block effect removal, set Mummy icon if not blockable, otherwise set normal character icon.
        if (Source.CachedCharacter.HasStatusEffect(EffectTypes.SilenceBlockRemoval))
        {
            DisplayUtils.SetCharacterIcon(-1, -1, Icon);
            // Don't change skull icon.
        }
        else
        {
            // Set the icon
            DisplayUtils.SetCharacterIcon(Source.CachedCharacter.CharacterID, Source.CachedCharacter.Evolution, Icon, c.CachedCharacter.IsDead);

            // Turn on the Skull if currently dead!
            Skull.enabled = c.CachedCharacter.IsDead;
        }

        // Set the Health Text and Health Bar, but hide the text.
        HealthText.enabled = false;
        // Values of 10000 or more show whole thousands with a K, cut down by integer division. For
        // example, 12345 of 20000 shows as "12K/20K".
        HealthText.SetText(string.Format("{0}/{1}",
			(Source.CachedCharacter.CurrentHealth >= 10000) ? string.Format("{0}K", Source.CachedCharacter.CurrentHealth / 1000) : Source.CachedCharacter.CurrentHealth.ToString(),
			(Source.CachedCharacter.Health >= 10000) ? string.Format("{0}K", Source.CachedCharacter.Health / 1000) : Source.CachedCharacter.Health.ToString()));
        // Zero maximum health gives an empty bar instead of a division by zero.
        HealthBar.value = (Source.CachedCharacter.Health > 0) ? (float)Source.CachedCharacter.CurrentHealth / (float)Source.CachedCharacter.Health : 0.0f;
        SetHealthBarColor();

        // Now we need to Update any Status Effects, but this can come later for performance.
        updateStatusEffects = true;
    }

    // This Node is the Current Selection, showing its Health Text.
    public void SetAsCurrentSelection()
    {
        // Only one node shows its health text at a time, so the previous selection hides its own.
        if ((currentSelection != null) && (currentSelection != this))
        {
            if (currentSelection.HealthText != null) currentSelection.HealthText.enabled = false;
        }

        currentSelection = this;
        HealthText.enabled = true;
    }
    #endregion

	#region Run-time
    private void ClearStatusEffects()
    {
        // The effects list is cleared before Destroy, because Destroy only takes effect at the end
        // of the frame. Until then these nodes are still children and would be found by the search
        // in UpdateStatusEffects.
        foreach (Transform t in StatusEffectGrid.GetImmediateChildren())
        {
            if (t == null) continue;

            var node = t.gameObject.GetComponent<BattleStatusEffectNode>();
            if (node != null) node.effects.Clear();
            Destroy(t.gameObject);
        }
    }

    private void UpdateStatusEffects()
    {
        // This should be true so nodes get destroyed at the end.
        if (BattleSystem.CurrentBattle.BattleEnded) return;

        // Guard against destroyed Source character.
        if (Source == null) return;

        // Turn off the Update
        updateStatusEffects = false;

        ClearStatusEffects();

        // Each type gets one icon per rebuild. Later effects of the same type re-run Init on that
        // icon instead of adding another.
        List<EffectTypes> availableTypes = new List<EffectTypes>();

        // Loop through and instantiate nodes for each Status Effect.
        foreach (StatusEffect se in Source.ActiveEffects)
        {
            // Hide hidden statuses
            if (!se.Data.IsVisible) continue;

            // Only add 1 node and readjust info for buffs of the same kind.
            if (availableTypes.Contains(se.Data.Type))
            {
                // We need to search all of our children to find the matching buff.
                // This sucks to do, but is an ok tradeoff as it is really rare for someone to have multiple buffs in battle.
                // Most buffs are also persistent for the entire match, and can't really be removed to run this loop more often.
                foreach (var node in GetComponentsInChildren<BattleStatusEffectNode>())
                {
                    // Skips nodes just emptied by ClearStatusEffects, which are still present in
                    // this frame.
                    if (node == null || node.effects == null || node.effects.Count == 0) continue;

                    if (node.effects[0].Data.Type == se.Data.Type)
                    {
                        node.Init(this, se);
                    }
                }

                continue;
            }

            // Optimization since we don't know if a Buffs list is sorted in some way.
            availableTypes.Add(se.Data.Type);

            // Copies are made from the inactive template and switched on only after Init has
            // filled them.
            GameObject go = Instantiate(StatusEffectTemplate);
            go.GetComponent<BattleStatusEffectNode>().Init(this, se);
            go.gameObject.SetActive(true);

            Transform trans = go.transform;
            trans.SetParent(StatusEffectGrid.gameObject.transform);
            trans.localPosition = StatusEffectTemplate.transform.position;

            trans.localScale = StatusEffectTemplate.transform.localScale;
        }
    }

    /// <summary>
    /// A full bar gives r 0, g 1 (green). At 0.5 it gives r 1, g 1 (yellow). At 0.25 it gives r 1,
    /// g 0.5. An empty bar gives r 1, g 0 (red).
    /// </summary>
    private void SetHealthBarColor()
    {
        // Color from red-to-yellow then yellow-to-green based on slider.
        float r = 1.0f - (Mathf.Max(0.0f, HealthBar.value - 0.5f) * 2.0f);
        float g = Mathf.Min(1.0f, HealthBar.value * 2.0f);
        HealthBarForeground.color = new Color(r, g, 0.0f, 1.0f);
    }
    #endregion

    #region Events
    /// <summary>
    /// Reload, defeat and revive each redraw the whole node through Init.
    /// </summary>
    private void OnCharacterLoaded(CharacterManager character)
    {
        if (character != Source) return;
        Init(Source);
    }

    private void OnClientCharacterDefeated(CharacterManager character)
    {
        if (character != Source) return;
        Init(Source);
    }

    private void OnCharacterRevived(CharacterManager character)
    {
        if (character != Source) return;
        Init(Source);
    }

    private void OnCharacterSelected(CharacterManager selected)
    {
        if (Source == null) return;
        if (Source != selected) return;

        SetAsCurrentSelection();
    }

    private void OnCasterSelected(CharacterManager caster)
    {
        // A null caster hides the health text on every node.
        if ((Source == null) || (caster == null))
        {
            HealthText.enabled = false;
            return;
        }

        HealthText.enabled = (Source == caster);
    }

    private void OnAbilitySelected(BattleAbility ability)
    {
        if ((Source == null) || (ability == null))
        {
            HealthText.enabled = false;
            return;
        }

        // Health text shows only on nodes that the AI of the ability's account can target. If that
        // account has no AI, the text stays hidden.
        var ai = AI.GetAIForAccount(ability.CachedAccount.ID);
        HealthText.enabled = ((ai != null) && ai.CanTargetCharacter(ability, Source));
    }

    private void OnStatusEffectApplied(StatusEffect effect)
    {
        if (Source == null) return;
        if (effect == null) return;
        if (effect.TargetCharacter != Source) return;

        // The icon rebuild waits for the next Update, so several changes in one frame cost a
        // single rebuild.
        updateStatusEffects = true;

        // --- Handle a special case for "Silence Remove Block Effect"
        if (effect.Data.Type == EffectTypes.SilenceBlockRemoval)
        {
            // While this effect holds, the portrait shows the -1/-1 icon in place of the fighter.
            // Removing the effect restores the real icon.
            DisplayUtils.SetCharacterIcon(-1, -1, Icon);
            // Don't change skull icon.
        }
    }

    private void OnStatusEffectRemoved(StatusEffect effect)
    {
        if (Source == null) return;
        if (effect == null) return;
        if (effect.TargetCharacter != Source) return;

        updateStatusEffects = true;

        // --- Handle a special case for "Silence Remove Block Effect"
        if (effect.Data.Type == EffectTypes.SilenceBlockRemoval)
        {
            DisplayUtils.SetCharacterIcon(Source.CachedCharacter.CharacterID, Source.CachedCharacter.Evolution, Icon);
            // Don't change skull icon.
        }
    }

    private void OnStatusEffectUpdated(StatusEffect effect)
    {
        if (Source == null) return;
        if (effect == null) return;
        if (effect.TargetCharacter != Source) return;

        updateStatusEffects = true;
    }

    private void OnVisualHealthModified(CharacterManager character)
    {
        if (Source == null) return;
        if (character != Source) return;

        // Temporary Measure: Set Health Text
        HealthText.SetText(string.Format("{0}/{1}",
			(Source.CachedCharacter.CurrentHealth >= 10000) ? string.Format("{0}K", Source.CachedCharacter.CurrentHealth / 1000) : Source.CachedCharacter.CurrentHealth.ToString(),
			(Source.CachedCharacter.Health >= 10000) ? string.Format("{0}K", Source.CachedCharacter.Health / 1000) : Source.CachedCharacter.Health.ToString()));

        // --- Tween the new HealthBar Percentage ---

        float fromValue = HealthBar.value;
        float toValue = (float)Source.CachedCharacter.CurrentHealth / (float)Source.CachedCharacter.Health;

        // The bar moves over 0.75 s on estimated real time, so a changed Time.timeScale does not
        // stretch it. Afterwards TweenOnComplete hides the health text again.
        LeanTween.value(gameObject, TweenOnUpdate, fromValue, toValue, 0.75f)
            .setOnComplete(TweenOnComplete)
            .setEase(LeanTweenType.linear)
            .setUseEstimatedTime(true);
    }

    private void OnVisualImpact(BattleAbility ability, CharacterManager target)
    {
        if (Source == null) return;
        if (target != Source) return;

        // Impacts that arrive during a shake are dropped. Otherwise a second shake would record
        // the already displaced position as the one to restore.
        if (isShaking) return;

        // Shake the Icon!
        StartCoroutine(Shake());
    }

    /// <summary>
    /// The refresh flag is set before the Source check, so it is set even on a node without a
    /// fighter.
    /// </summary>
    private void OnBattleStartIn()
    {
        // Make sure the Node updates once the animation started.
        updateStatusEffects = true;

        if (Source == null) return;

        // Show the Skull only if this Character is dead.
        if (!Source.CachedCharacter.IsDead) return;

        Skull.enabled = true;
        Icon.color = Color.gray;
    }

    private void OnBattleEndIn()
    {
        // Nodes hide when the battle ends. UpdateStatusEffects also stops rebuilding once
        // BattleEnded is set.
        gameObject.SetActive(false);
    }

    private IEnumerator Shake()
    {
        isShaking = true;

        RectTransform t = Icon.rectTransform;
        // The position is taken before the shake so it can be put back exactly. The 0.3 s wait
        // outlasts the 0.25 s shake.
        Vector2 cachedPosition = new Vector2(t.anchoredPosition.x, t.anchoredPosition.y);
        LeanTween.shakePosition(Icon.gameObject, 15.0f, 0.25f, true);

        // This uses a custom function to wait based on Real Time instead of Game Time (Time.timeScale).
        yield return StartCoroutine(DisplayUtils.WaitForRealSeconds(0.3f));

        // Just in case the battle closes early (Testing).
        if (Icon != null) Icon.rectTransform.anchoredPosition = cachedPosition;

        isShaking = false;
    }
    #endregion

    #region Callback Methods
    private void TweenOnUpdate(float progress)
    {
        HealthBar.value = progress;
        SetHealthBarColor();
    }

    private void TweenOnComplete()
    {
        HealthText.enabled = false;
    }

    /// <summary>
    /// Both branches below come to the same rule: the account's own fighters always show the
    /// tooltip, and other fighters show it only without SilenceBlockRemoval.
    /// </summary>
    public void OnPress()
    {
        if (Source == null) return;

        SoundManager.ExecuteSoundEvent("BattleMenuClick");
        SetAsCurrentSelection();

        // Display Clicked Tooltip here
        bool displayTooltip = false;

        // The active Player is controlling an AI, first check if they own this Character.
        if (BattleManager.Instance.ActiveTeamId == Account.AccountID)
        {
            // If this is the AI's Character, allow the info to show.
            if (Source.TeamId == Account.AccountID)
            {
                displayTooltip = true;
            }
            // If it's the User's character, only show if not blocked.
            else
            {
                if (!Source.CachedCharacter.HasStatusEffect(EffectTypes.SilenceBlockRemoval))
                {
                    displayTooltip = true;
                }
            }
        }
        // Otherwise check if the Owner is clicking their own Character, OR the status not present.
        else
        {
            if ((Source.TeamId == Account.AccountID) || (!Source.CachedCharacter.HasStatusEffect(EffectTypes.SilenceBlockRemoval)))
            {
                displayTooltip = true;
            }
        }

        // Finally show tooltip
        if (displayTooltip)
        {
            BattleCharacterTooltip.Show(Source);
        }
        // Or dismiss incase open
        else
        {
            BattleCharacterTooltip.Hide();
        }
    }
    #endregion

    #region Unity Methods
    // Handle Status Updates at a different time, optimization.
    private void Update()
    {
        // The status icon rebuild runs at most once per frame, however many events set the flag.
        if (updateStatusEffects) UpdateStatusEffects();
    }

    /// <summary>
    /// Removing a handler that was never added does nothing in C#, so this also holds when Init
    /// never ran.
    /// </summary>
    private void OnDestroy()
    {
        BattleEvents.OnCharacterLoaded -= OnCharacterLoaded;
        BattleEvents.OnClientCharacterDefeated -= OnClientCharacterDefeated;
        BattleEvents.OnCharacterRevived -= OnCharacterRevived;

        BattleEvents.OnCharacterSelected -= OnCharacterSelected;
        BattleEvents.OnCasterSelected -= OnCasterSelected;
        BattleEvents.OnAbilitySelected -= OnAbilitySelected;

        BattleEvents.OnStatusEffectApplied -= OnStatusEffectApplied;
        BattleEvents.OnStatusEffectRemoved -= OnStatusEffectRemoved;
        BattleEvents.OnStatusEffectUpdated -= OnStatusEffectUpdated;

        BattleEvents.OnVisualHealthModified -= OnVisualHealthModified;

        BattleEvents.OnVisualImpact -= OnVisualImpact;

        BattleEvents.OnBattleStartIn -= OnBattleStartIn;
        BattleEvents.OnBattleEndIn -= OnBattleEndIn;
    }
    #endregion
}
