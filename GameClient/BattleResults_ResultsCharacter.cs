using TorlaNex.MightAndMayhem.Client.Data;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One fighter on the results screen. Set hides everything, Run animates it in, and IsReady tells
/// the controller this row has finished.
/// </summary>
public class BattleResults_ResultsCharacter : MonoBehaviour
{
    #region Members
    public LocalizedText Cost; // Dragon Gem Cost
    public LocalizedText Level;
    public LocalizedText LevelUp;
    public LocalizedText LevelUpText;

    public Image LevelBG;
    public Image Skull;
    public Image Gem;

    public Image EXPBar;
    public Image EXPBar_BG;

    public RawImage Icon;

    public Slider EXPBar_Slider;

    [HideInInspector]
    public bool IsReady = false; // Notify Controller

    /// <summary>
    /// The tally's name for IsReady: the node has finished its animation.
    /// </summary>
    public bool IsComplete { get { return IsReady; } }

    private TorlaNex.MightAndMayhem.Client.Data.CharacterData cachedData;
    private bool IsDead;
    private bool IsSandbox;
    private int EXPEarned;

    private float elapsedTime = 0.0f;

    private bool hasPlayedLevelUpSequence = false;

    #endregion

    #region Methods
    /// <summary>
    /// Every element starts transparent so that Intro can fade it in. Sandbox rows skip the XP bar
    /// and the revive cost.
    /// </summary>
    public void Set(TorlaNex.MightAndMayhem.Client.Data.CharacterData c, bool isDead, int xp = 0, bool isSandbox = false)
    {
        // Reset the ready state and cache the flags
        IsReady = false;
        IsDead = isDead;
        IsSandbox = isSandbox;

        // Set the Character Data
        cachedData = c;

        // Hide the Cost
        Cost.alpha = 0.0f;

        // Hide the Level
        Level.alpha = 0.0f;
        LevelUp.alpha = 0.0f;
        LevelUpText.alpha = 0.0f;

        // Hide the Level BG, Skull and Gem
        DisplayUtils.SetAlpha(LevelBG, 0.0f);
        DisplayUtils.SetAlpha(Skull, 0.0f);
        DisplayUtils.SetAlpha(Gem, 0.0f);

        // Hide the character Icon
        DisplayUtils.SetAlpha(Icon, 0.0f);

        DisplayUtils.SetAlpha(EXPBar, 0.0f);
        DisplayUtils.SetAlpha(EXPBar_BG, 0.0f);
        EXPBar_Slider.value = 0.0f;

        Level.SetText(cachedData.Level.ToString());

        if (!IsSandbox)
        {
            // Split the XP Information, and show the last interpreted result.
            if ((xp > 0) && (cachedData.Level < DataUtils.MaximumCharacterLevel))
            {
                EXPEarned = xp;
                // The bar starts at the ratio before the boost, which is applied later in Intro.
                EXPBar_Slider.value = cachedData.GetBoostRatioToNextLevel();
            }

            // Set the Cost, should only be DRAGON GEMS for now.
            if ((Cost != null) && (IsDead))
            {
                // The shown cost is FinishTrainingCost after the training timer sale adjustment.
                int updatedCost = GameMetadata.GetCostAdjustmentForSaleType(SaleTypes.ConstructionSpeedUp_TrainingTimer, cachedData.FinishTrainingCost, 0);
                Cost.SetText(updatedCost.ToString());
            }
        }
    }

    public void Run()
    {
        // A matching equipped item clears IsDead, which also drops the greyed icon, skull, cost
        // and gem.
        if (cachedData.EQuippedItems != null)
        {
            foreach (TorlaNex.MightAndMayhem.Client.Data.ItemData item in cachedData.EQuippedItems)
            {
                if (item != null)
                {
                    if (item.ItemId == 230) //Mummy
                    {
                        IsDead = false;
                    }
                }
            }
        }

        // Set the character Icon
        DisplayUtils.SetCharacterIcon(cachedData.CharacterId, cachedData.Evolution, Icon, IsDead);

        StartCoroutine(Intro());
    }

    private IEnumerator Intro()
    {
        // Animate in Icon
        LeanTween.alpha(Icon.gameObject, 1.0f, 0.25f);

        // Animate in Level
        LeanTween.alpha(Level.gameObject, 1.0f, 0.25f);
        LeanTween.alpha(LevelBG.gameObject, 1.0f, 0.25f);

        yield return new WaitForSeconds(0.35f);

        // Animate them gaining levels first.
        if (!hasPlayedLevelUpSequence && !IsSandbox && (EXPEarned > 0) && Account.HasCharacter(cachedData.CharacterGuid))
        {
            hasPlayedLevelUpSequence = true;

            // Animate in EXP Bar
            LeanTween.alpha(EXPBar_BG.gameObject, 1.0f, 0.25f);
            LeanTween.alpha(EXPBar.gameObject, 1.0f, 0.25f);

            yield return new WaitForSeconds(0.5f);

            int currentLevel = cachedData.Level;

            // The loops below rely on cachedData showing the raised level and ratio after this
            // call.
            Account.BoostCharacter_Local(cachedData.CharacterGuid, EXPEarned);

            // Process Sliders
            while (cachedData.Level > currentLevel)
            {
                // The bar fills half a bar per second, so each level takes about 2 s plus the
                // level-up sequence.
                EXPBar_Slider.value += Time.deltaTime * 0.5f;

                if (EXPBar_Slider.value >= 1.0f)
                {
                    // Reset the EXP Slider
                    EXPBar_Slider.value = 0.0f;

                    currentLevel++;

                    // Play the level up sequence (Eats one frame, so reset the slider)
                    yield return StartCoroutine(PlayLevelUpSequence(currentLevel));
                }

                yield return null;
            }

            // Otherwise we need to animate to the final destination, then complete the next sequence (Skull / Gem).
            while (EXPBar_Slider.value < cachedData.GetBoostRatioToNextLevel())
            {
                // The last partial level fills at the same speed. Any overshoot is snapped to the
                // exact ratio afterwards.
                EXPBar_Slider.value += Time.deltaTime * 0.5f;
                yield return null;
            }

            // Set the final value exactly
            EXPBar_Slider.value = cachedData.GetBoostRatioToNextLevel();

            // Sleep for a bit to show the max value!
            yield return new WaitForSeconds(0.5f);

            // Animate Out EXP Bar
            LeanTween.alpha(EXPBar_BG.gameObject, 0.0f, 0.5f);
            LeanTween.alpha(EXPBar.gameObject, 0.0f, 0.5f);

            yield return new WaitForSeconds(0.5f);
        }

        // Animate in Skulls
        if (IsDead)
        {
            if ((Cost != null) && !IsSandbox)
            {
                LeanTween.alpha(Cost.gameObject, 1.0f, 0.35f);
            }

            if ((Gem != null) && !IsSandbox)
            {
                LeanTween.alpha(Gem.gameObject, 1.0f, 0.35f);
            }

            Transform t = Skull.transform;
            LeanTween.alpha(Skull.gameObject, 1.0f, 0.25f);
            // The skull drops in from five times its size.
            LeanTween.scale(Skull.gameObject, t.localScale, 0.25f).setFrom(t.localScale * 5.0f);

            yield return new WaitForSeconds(0.35f);

            // Check tutorial to HIGHLIGHT the skull icon
            if (!IsSandbox && !Account.ContextualTutorialHasCompleted(ContextualTutorials.Tutorial_SpeedUp_3_SkullIcon))
            {
                // Complete the tutorial!
                Account.ContextualTutorialCompleted(ContextualTutorials.Tutorial_SpeedUp_3_SkullIcon);

                ModalTutorialOverlay.TutorialTextbox textbox = new ModalTutorialOverlay.TutorialTextbox();
                textbox.Anchor = Anchor.Center;
                textbox.Position = new Vector2(100, -100);

                textbox.Title = Localization.GetString(200);
                textbox.Info = Localization.GetString(3234);

                ModalTutorialOverlay.Show(new ModalTutorialOverlay.TutorialOverlayInput()
                {
                    Textboxes = new ModalTutorialOverlay.TutorialTextbox[] { textbox },
                    OnCompletedCallback = ReadyToContinue
                });
            }
            // Otherwise let em' go
            else
            {
                IsReady = true;
            }
        }
        else
        {
            IsReady = true;
        }
    }

    /// <summary>
    /// The sequence takes about 1.95 s plus two frames. The level text shows cachedData.Level, not
    /// newLevel.
    /// </summary>
    private IEnumerator PlayLevelUpSequence(int newLevel)
    {
        // First hide the Level and BG.
        LeanTween.alpha(Level.gameObject, 0.0f, 0.15f);
        LeanTween.alpha(LevelBG.gameObject, 0.0f, 0.15f);
        // Hide the EXP Bar
        LeanTween.alpha(EXPBar_BG.gameObject, 0.0f, 0.15f);
        LeanTween.alpha(EXPBar.gameObject, 0.0f, 0.15f);

        LevelUp.SetText(newLevel.ToString());

        // Animate in the Level Up Text and Number.
        Transform ltt = LevelUpText.transform;
        LeanTween.alpha(LevelUpText.gameObject, 1.0f, 0.25f);
        LeanTween.scale(LevelUpText.gameObject, ltt.localScale, 0.5f).setFrom(ltt.localScale * 0.1f).setEase(LeanTweenType.easeInBack);

        yield return new WaitForSeconds(0.4f);

        Transform lt = LevelUp.transform;
        LeanTween.alpha(LevelUp.gameObject, 1.0f, 0.25f);
        LeanTween.scale(LevelUp.gameObject, lt.localScale, 0.5f).setFrom(lt.localScale * 25.0f).setEase(LeanTweenType.easeOutBounce);

        // Small sleep to make it look nice
        yield return new WaitForSeconds(0.4f);

        // Play Level Up Particle
        Transform ct = this.transform;
        DisplayUtils.LoadUIParticle("Menu_Results_CharLevelUp", ct, 1.0f, 1.0f);

        // Preserve Original Position
        Vector3 originalPosition = new Vector3(ct.position.x, ct.position.y, ct.position.z);
        // Shakes the whole row in world space. The position saved above is restored afterwards.
        LeanTween.shakePosition(gameObject, 15.0f, 0.3f, false);

        yield return new WaitForSeconds(1.0f);

        // Skip 2 Frames First
        yield return null;
        yield return null;

        // Reset the Position back to default if interrupted
        ct.position = originalPosition;

        // Animate out the Level Up Text and Number.
        LeanTween.alpha(LevelUp.gameObject, 0.0f, 0.15f);
        LeanTween.alpha(LevelUpText.gameObject, 0.0f, 0.15f);

        // Set the actual level, the data should already have leveled up
        Level.SetText(cachedData.Level.ToString());

        // Finally restore Level and BG.
        LeanTween.alpha(Level.gameObject, 1.0f, 0.15f);
        LeanTween.alpha(LevelBG.gameObject, 1.0f, 0.15f);

        // Show back the EXP Bar
        LeanTween.alpha(EXPBar_BG.gameObject, 1.0f, 0.15f);
        LeanTween.alpha(EXPBar.gameObject, 1.0f, 0.15f);

        // Wait a moment before continuing to next section
        yield return new WaitForSeconds(0.15f);
    }

    /// <summary>
    /// The pulse starts only once the row is ready.
    /// </summary>
    void Update()
    {
        if (!IsReady) return;

        if (!IsSandbox)
        {
            // Animate the Cost for effect
            if (IsDead && (Cost != null) && Cost.enabled)
            {
                elapsedTime += (Time.deltaTime * 8.0f);
                // osc runs from 0 to 1. That gives a scale of 1.0 to 1.1 and red and blue of 0.5
                // to 1.0 at full green. elapsedTime grows by 8 per second, so one pulse takes
                // 2π/8, about 0.79 s.
                float osc = (Mathf.Sin(elapsedTime) + 1.0f) * 0.5f;
                Cost.cachedTransform.localScale = new Vector3(1.0f + (osc * 0.1f), 1.0f + (osc * 0.1f), 1.0f);
                Cost.color = new Color(0.5f + (osc * 0.5f), 1.0f, 0.5f + (osc * 0.5f), Cost.color.a);
            }
        }
    }

    private void ReadyToContinue(ModalTutorialOverlay.TutorialOverlayOutput output)
    {
        IsReady = true;
    }

    #endregion
}
