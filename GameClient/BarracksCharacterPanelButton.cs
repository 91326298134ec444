/*
 * Drives one action button on the barracks character panel. On start it finds the panel through
 * the nearest BarracksMenu ancestor and adds any missing press feedback components. After that,
 * each press or release is routed by the button's type to an account call. While a boost button is
 * held, two kinds of coroutine run side by side: BoostTick spends boosts in accelerating steps,
 * and BoostTickColor fades each skinned mesh's rim toward a boost colour. They are linked through
 * the shared ticking flag, and releasing the button commits the boosts through
 * Account.CommitBoostCharacter.
 */
using System.Collections;
using TorlaNex.MightAndMayhem.Client.Data;
using UnityEngine;

public class BarracksCharacterPanelButton : MonoBehaviour
{
    /// <summary>
    /// Only BoostCharacter, UpgradeCharacter, TrainFighter and FinishTraining have a case in
    /// OnPress, so presses on the other types change nothing; UntrainFighter also gets no scale or
    /// offset feedback in Start.
    /// </summary>
    public enum Types
    { 
        Recycle,
        BoostCharacter,
        UpgradeCharacter,
        RecoverElite,
        TrainFighter,
        UntrainFighter, 
        FinishTraining,
    }
    
    BarracksCharacterPanel	            Owner;
    public  Types                       type;
    
    UISprite                            _background;
    /// <summary>
    /// Found lazily among all child UISprites by the name "Background". If several match, the last
    /// one found is kept, and while none match the search runs again on every access.
    /// </summary>
    [HideInInspector]
    public  UISprite                    _Background
    {
        get
        {
            if (_background == null)
            {
                foreach(var uiSprite in gameObject.GetComponentsInChildren<UISprite>())
                {
                    if (uiSprite.name == "Background")
                        _background = uiSprite;
                }
            }
            return _background;
        }
    }
    
    UIButton                            uiButton;
    /// <summary>
    /// Set by BoostTick itself and cleared on release; BoostTickColor keeps looping only while it
    /// is true.
    /// </summary>
    bool                                ticking;
    
    /// <summary>
    /// Reads false and ignores writes until Start has found or added the UIButton; after that it is
    /// the inverse of the button's enabled flag.
    /// </summary>
    public bool Disabled
    {
        get
        {
            return uiButton == null
                ? false
                : !uiButton.enabled;
        }
        set
        {
            if (uiButton != null)
            {
                uiButton.enabled = !value;
            }
        }
    }
    
    void Start()
    {
        var parent = transform.parent;
        // Climbs from the direct parent until an ancestor carries a BarracksMenu, then takes that
        // menu's CharacterInfoPanel as Owner.
        while (Owner == null)
        {
            var barracksMenu = parent.gameObject.GetComponent<BarracksMenu>();
            if (barracksMenu != null)
            {
                Owner = barracksMenu.CharacterInfoPanel;
            }
            else
            {
                parent = parent.parent;
            }
        }

        if (type != Types.UntrainFighter)
        {
            // Feedback components are added only when absent, so ones already set up on the object
            // keep their values; the 1.05 scale is the same factor the offset below is computed
            // from.
            if (gameObject.GetComponent<UIButtonScale>() == null)
            {
                UIButtonScale buttonScale	= gameObject.AddComponent<UIButtonScale>();
                buttonScale.pressed			= new Vector3(1.05f, 1.05f, 1f);
                buttonScale.hover			= new Vector3(1.05f, 1.05f, 1f);
                buttonScale.duration		= 0.2f;
            }
            
            if (gameObject.GetComponent<UIButtonOffset>() == null && _Background != null)
            {
                UIButtonOffset buttonOffset	= gameObject.AddComponent<UIButtonOffset>();
                var bgSize = new Vector2(
                     _Background.relativeSize.x * _Background.transform.localScale.x,
                     _Background.relativeSize.y * _Background.transform.localScale.y);
                // The offset is half of the 5% growth of the background, signed by the edge the
                // pivot sits on. For a Bottom pivot and a background 100 units high, offsetY = 100
                // × 0.05 × −0.5 = −2.5; a Top pivot gives +2.5, and centre pivots leave both axes
                // at 0.
                float offsetX = 0;
                float offsetY = 0;
                if (_Background.pivot == UIWidget.Pivot.Bottom 
                    || _Background.pivot == UIWidget.Pivot.BottomLeft 
                    || _Background.pivot == UIWidget.Pivot.BottomRight)
                {
                    offsetY = (bgSize.y * (1.05f - 1f)) * -0.5f;
                }
                else if (_Background.pivot == UIWidget.Pivot.Top 
                    || _Background.pivot == UIWidget.Pivot.TopLeft 
                    || _Background.pivot == UIWidget.Pivot.TopRight)
                {
                    offsetY = (bgSize.y * (1.05f - 1f)) * 0.5f;
                }
                if (_Background.pivot == UIWidget.Pivot.Left
                    || _Background.pivot == UIWidget.Pivot.BottomLeft
                    || _Background.pivot == UIWidget.Pivot.TopLeft)
                {
                    offsetX = (bgSize.x * (1.05f - 1f)) * -0.5f;
                }
                else if (_Background.pivot == UIWidget.Pivot.Right
                    || _Background.pivot == UIWidget.Pivot.BottomRight
                    || _Background.pivot == UIWidget.Pivot.TopRight)
                {
                    offsetX = (bgSize.x * (1.05f - 1f)) * 0.5f;
                }
                buttonOffset.pressed		= new Vector3(offsetX, offsetY, 0f);
                buttonOffset.hover			= new Vector3(offsetX, offsetY, 0f);
                buttonOffset.duration		= 0.2f;
            }
        }
        
        // Disabled only starts working once this lookup finds or adds a button. A newly added
        // button tints the background, when one was found, cyan on hover and grey when pressed or
        // disabled.
        uiButton = gameObject.GetComponent<UIButton>();
        if (uiButton == null)
        {
            uiButton                    = gameObject.AddComponent<UIButton>();
            uiButton.duration           = 0.2f;
            uiButton.hover              = Color.cyan;
            uiButton.pressed            = Color.grey;
            uiButton.disabledColor      = Color.grey;
            if (_Background != null)
            {
                uiButton.tweenTarget    = _Background.gameObject;
            }
        }
    }

    void OnPress(bool isPressed)
    {
        // Checked in order: disabled button, no panel, panel mid-evolution, no cached character;
        // any of these drops both the press and the release.
        if (Disabled)
        {
            return;
        }
        
        if (Owner == null)
        {
            return;
        }

        if (Owner.isEvolving)
        {
            return;
        }
        
        CharacterData data = Owner.cachedCharacterData;
        if (data == null)
        {
            return;
        }
        
        switch (type)
        {
            case Types.BoostCharacter    :
                // Whenever ticking is set, a running BoostTick is stopped first. A release then
                // clears ticking and commits the spent boosts. A new press starts BoostTick, which
                // sets ticking before StartCoroutine returns, so the colour coroutines below
                // already see it.
                if (ticking)
                {
                    StopCoroutine("BoostTick");
                }
                
                if (isPressed && !ticking)
                {
                    StartCoroutine("BoostTick");
                }
                else if (!isPressed && ticking)
                {
                    ticking = false;
                    global::Account.CommitBoostCharacter();
                }
            
                // Changing color as we boost
                if (Owner.activeCharacterModel != null
                 && Account.Orbs > 0)
                {
                    // One colour coroutine starts per skinned mesh on both press and release. On
                    // release ticking is already false, so the coroutine skips its loop and goes
                    // straight to restoring the material.
                    foreach (SkinnedMeshRenderer r in Owner.activeCharacterModel.GetComponentsInChildren<SkinnedMeshRenderer>())
                    {
                        StartCoroutine(BoostTickColor(r.material, data));
                    }
                }
                break;
            case Types.UpgradeCharacter  :
                // Upgrade, train and finish-training act on the press only and ignore the release.
                if (!isPressed)
                {
                    return;
                }
                SoundManager.ExecuteSoundEvent("MenuClick");
                ModalCharacterEvolution.Show(data);
                break;
            case Types.TrainFighter      :
                if (!isPressed)
                {
                    return;
                }
                if (Account.TrainFighter(data.CharacterID))
                {
                    SoundManager.ExecuteSoundEvent("OnTrainingStarted");
                    ApmetrixCustom.logEvent(2, new string[] {"Trained",data.GetName(),"Barracks"});
                }
                break;
            case Types.FinishTraining    :
                if (!isPressed)
                {
                    return;
                }
                // The cost is read before FinishTraining runs, so the analytics record gets the
                // value as it stood before the call; the sound, lastTrainingCompleted and the
                // record follow only on success.
                var cost = data.FinishTrainingCost;
                if (Account.FinishTraining(data.CharacterID))
                {
                    SoundManager.ExecuteSoundEvent("OnTrainingFinished");
                    iCharacterNode.lastTrainingCompleted = data.CharacterID;
                    ApmetrixCustom.virtualItem("Finished_Training",1,data.GetName(),"Barracks",cost,0,0);
                }
                break;
        }
    }
    
    void OnHover(bool isOver)
    {
    }

    /// <summary>
    /// Boosts the character captured when the hold began. The delay starts at 0.2 s and shrinks by
    /// 10% per success: 0.2, 0.18, 0.162 and so on. After the eighth wait (about 0.096 s) the delay
    /// is pinned at 0.1 s, and each further success raises inc by one up to Level × 2, which is 6
    /// at Level 3. A failed call waits 1 s and resets to 0.2 s and 1.
    /// </summary>
    IEnumerator BoostTick()
    {
        var cachedCharacterData = Owner.cachedCharacterData;
        ticking = true;
        float delay = 0.2f;
        int inc = 1;
        while (ticking && cachedCharacterData != null)
        {
            if (global::Account.BoostCharacter(cachedCharacterData.CharacterID, inc))
            {
                yield return new WaitForSeconds(delay);
                SoundManager.ExecuteSoundEvent("OnBoost");
                if (delay <= .1f)
                {
                    delay = .1f;
                    if (inc < cachedCharacterData.Level * 2)
                    {
                        ++inc;
                    }
                }
                else
                {
                    delay *= .9f;
                }
            }
            else
            {
                yield return new WaitForSeconds(1f);
                delay = .2f;
                inc = 1;
            }
        }
    }

    /// <summary>
    /// Each frame it re-reads the current _RimPower (0 if the material lacks it) and lerps toward
    /// the target with t = elapsed / 0.5 s, so the target is reached within half a second. The loop
    /// also ends when orbs run out. Afterwards, deployable characters get normal shading back from
    /// their metadata and the rest are set ghosted.
    /// </summary>
    IEnumerator BoostTickColor(Material _Mat, CharacterData _char)
    {
        float delta = 0f;
        while (ticking && Account.Orbs > 0)
        {
            delta += Time.deltaTime;
            float cPower;
            if (_Mat.HasProperty("_RimPower"))
            {
                cPower = _Mat.GetFloat("_RimPower");
            }
            else
            {
                cPower = 0f;
            }
            if (_char.IsDeployable)
            {
                cPower = Mathf.Lerp(cPower, .85f, delta / .5f);   // Gold
            }
            else
            {
                cPower = Mathf.Lerp(cPower, .5f, delta / .5f); // blue
            }
            CharacterShaderFunctions.SetBoosting(_Mat, cPower);
            yield return null;
        }

        if (_char.IsDeployable)
        {
            CharacterShaderFunctions.SetNormal(_Mat, _char.GetMetadata());
        }
        else
        {
            CharacterShaderFunctions.SetGhosted(_Mat);
        }
    }
}
