/*
 * Drives one character's portrait in the battle HUD: icon, level, health bar, dead marker and a
 * grid of status effect icons. SetCharacterInfo must run first. It binds the node to a
 * CharacterManager and to BattleManager.Instance, and it subscribes to their health, defeat and
 * reanimation events, which OnDestroy removes again. Child widgets are found lazily by name.
 * UpdateStatusEffect rebuilds the status icons, taken from a pool built from a template, out of
 * the character's active effects. Releasing a press either shows a tooltip, selects the character
 * for BattleManager, or shows this node's health text.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;

public class iAPBattleCharacterNode : iSelectableButton
{	
    public GameObject StatusEffectTemplate;
    public nui_AutoSizedGridOrdered GridOrganizer;

    private UISprite _sprite;
    [HideInInspector]
    public UISprite _Sprite
    {
        get
        {
            if (_sprite == null && this.gameObject != null)
            {
                var ss = this.gameObject.GetComponentsInChildren< UISprite >();
                foreach (var s in ss)
                {
                    if (s.name == "Sprite")
                        _sprite = s;
                }
            }
            return _sprite;
        }
    }

    private UISlider _healthBar;
    [HideInInspector]
    public UISlider _HealthBar
    {
        get
        {
            if (_healthBar == null && this.gameObject != null)
            {
                var ss = this.gameObject.GetComponentsInChildren< UISlider >();
                foreach (var s in ss)
                {
                    if (s.name == "HealthBar")
                        _healthBar = s;
                }
            }
            return _healthBar;
        }
    }

    private UISprite _dead;
    [HideInInspector]
    public UISprite _Dead
    {
        get
        {
            if (_dead == null && this.gameObject != null)
            {
                var ss = this.gameObject.GetComponentsInChildren< UISprite >();
                foreach (var s in ss)
                {
                    if (s.name == "Dead")
                        _dead = s;
                }
            }
            return _dead;
        }
    }
	
    public UILabel
		_LevelText;
	
    [HideInInspector]
    public CharacterManager
	//		Whose node are we looking at.
	character;
    BattleManager
	bm;
    ClickableCharacter
	//		Whether on not this node is clickable.
	cc;
    HealthBarUpdate
	//		The individual health bar changes.
	hbu;
    Recycler
	//		The list of status effect icons this character has.
	statusEffectIcons;
    DateTime
	characterTooltipTimer;

    /// <summary>
    /// Removes the event handlers added in SetCharacterInfo so the character and BattleManager stop
    /// calling into a destroyed node, then destroys any pooled status icons.
    /// </summary>
    void OnDestroy()
    {
        if (this.character != null)
        {
            this.character.OnHealthModified -= this.OnHealthModified;
            this.bm.OnClientCharacterDefeated -= this.OnClientCharacterDefeated;
            this.bm.OnCharacterReanimated -= this.OnCharacterReanimated;
        }

        if (this.statusEffectIcons != null)
        {
            foreach (GameObject icon in this.statusEffectIcons.objectList)
            {
                if (icon != null)
                {
                    Destroy(icon);
                }
            }
        }
    }

    /// <summary>
    /// These events are raised for every character, so each handler first checks that the source is
    /// this node's character. A health change re-enables the bar. If the character was marked dead
    /// but now has Defense above 0, the dead marker is cleared and the portrait returns to full
    /// colour.
    /// </summary>
    void OnHealthModified(CharacterManager source)
    {
        if (source == this.character)
        {
            if (this._HealthBar != null)
            this._HealthBar.enabled = true;

            if (this._Dead.enabled && source.Defense > 0)
            {
                this._Dead.enabled = false;
                this._Sprite.color = Color.white;
            }
        }
    }

    /// <summary>
    /// Defeat shows the dead marker and greys the portrait.
    /// </summary>
    void OnClientCharacterDefeated(CharacterManager src)
    {
        if (src == this.character)
        {
            this._Dead.enabled = true;
            this._Sprite.color = Color.gray;
        }
    }

    /// <summary>
    /// Reanimation reruns the full setup, which reads the level, icon and health again.
    /// </summary>
    void OnCharacterReanimated(CharacterManager source)
    {
        if (source == this.character)
        {
            this.SetCharacterInfo(this.character);
        }
    }

    /// <summary>
    /// Binds this node to a character: links the character back to this node, subscribes to the
    /// events, and fills in the level, portrait, health bar and dead marker.
    /// </summary>
    public void SetCharacterInfo(CharacterManager c)
    {
        bm = BattleManager.Instance;
        character = c;
        character.UIBattleCharacterNode = this;
        character.OnHealthModified += this.OnHealthModified;
        bm.OnClientCharacterDefeated += this.OnClientCharacterDefeated;
        bm.OnCharacterReanimated += this.OnCharacterReanimated;
        // Levels above 100 are shown as ?, so 100 shows 100 and 101 shows ?.
        _LevelText.text = character.CachedCharacter.Level <= 100 ? character.CachedCharacter.Level.ToString() : "?";
        this._Dead.enabled = false;
        this.StatusEffectTemplate.SetActive(false);
		
        if (c == null)
        {
            if (_HealthBar != null)
            {
                _HealthBar.enabled = false;
            }
            if (_Sprite != null)
            {
                DisplayUtils.SetCharacterIcon(this.character.CachedCharacter.CharacterID, this.character.CachedCharacter.Evolution, this._Sprite);
            }
            return;
        }
		
        if (_Sprite != null)
        {
            DisplayUtils.SetCharacterIcon(this.character.CachedCharacter.CharacterID, this.character.CachedCharacter.Evolution, this._Sprite);
        }
		
        if (this._HealthBar != null)
        {
            this._HealthBar.enabled = true;
            // The bar shows current Defense over the cached character's Defense.
            this._HealthBar.sliderValue = c.Defense / c.CachedCharacter.Defense;
            // The HealthBarUpdate found here is also added to the character's healthBars list, and
            // OnPress uses it to show health text.
            this.hbu = this.GetComponentInChildren<HealthBarUpdate>();
            if (this.hbu != null)
            {
                this.character.healthBars.Add(this.hbu);
            }
        }

        // The icon pool is made once per node from the hidden template, so repeated calls such as
        // reanimation reuse it.
        if (this.statusEffectIcons == null)
        {
            this.statusEffectIcons = new Recycler(this.StatusEffectTemplate, 6);
        }

        if (c.isDead)
        {
            this._Dead.enabled = true;
        }
    }

    /// <summary>
    /// Called when a status effect has been applied or removed from this character node and updates the sprite icon to display.
    /// </summary>
    public void UpdateStatusEffect()
    {
        // First, every icon in the grid goes back to the pool with its effect list emptied.
        foreach (Transform o in this.GridOrganizer.objects)
        {
            if (o != null)
            {
                this.statusEffectIcons.freeObject(o.gameObject);
                StatusEffectIcon sei = o.gameObject.GetComponent< StatusEffectIcon >();
                if (sei != null)
                {
                    sei.effects.Clear();
                }
            }
        }

        List< Transform > obj = new List<Transform>();
        List<TorlaNex.MightAndMayhem.Client.Models.EffectTypes> key = new List<TorlaNex.MightAndMayhem.Client.Models.EffectTypes>();
        // Then one icon is made per distinct effect type. The first effect of a type takes a
        // pooled icon, and later effects of that type re-initialise the icon whose first effect
        // has the same type. For example, two Poison effects and one Stun give two icons.
        foreach (StatusEffect e in character.ActiveEffects)
        {
            if (!key.Contains(e.Type))
            {
                key.Add(e.Type);
                GameObject o = statusEffectIcons.nextFree;
                o.GetComponent<StatusEffectIcon>().Init(e);
                o.gameObject.SetActive(true);
                Transform t = o.transform;
                t.parent = this.GridOrganizer.gameObject.transform;
                t.localPosition = this.StatusEffectTemplate.transform.position;
                t.localScale = this.StatusEffectTemplate.transform.localScale;
                obj.Add(t);
            }
            else
            {
                StatusEffectIcon[] icons = this.GetComponentsInChildren<StatusEffectIcon>();
                foreach (StatusEffectIcon sei in icons)
                {
                    if (sei.effects[0].Type == e.Type)
                    {
                        sei.Init(e);
                    }
                }
            }
        }

        // The grid receives only the icons now in use and is told to lay them out again.
        this.GridOrganizer.objects = obj.ToArray();
        this.GridOrganizer.repositionNow = true;

        // The status-effect tutorial step fires when effects are present, the account's current
        // mission is 3 or later, the battle's mission id is not -1, and that tutorial event has
        // not passed yet.
        if (character.ActiveEffects.Count > 0 && Account.CurrentMission >= 3)
        {
            if (bm.CachedBattleData.MissionID != -1 && !TutorialManager.Instance.TutorialEventPassed(TutorialEvent.OnBattleHUD_ThirdBattle_StatusEffectApplied))
                TutorialManager.Instance.BattleHUD_ThirdBattle_StatusEffectApplied();
        }
    }

    /// <summary>
    /// Acts on release only. Outside targeting, a release shows the character tooltip, except for
    /// an opponent's character whose EnemyCanClick is off; that case ends the press there.
    /// </summary>
    public override void OnPress(bool isPressed)
    {
        if (!isPressed)
        {
            if (!BattleManager.Instance.Targeting)
            {
                if (character.CachedAccount.ID == bm.CachedBattleData.GetOpponentAccount().ID && !character._Clickable.EnemyCanClick)
                    return;

                BattleCharacterTooltip.Show(character);
            }
            // The last pressed character is recorded, and the ClickableCharacter is looked up once
            // from the character's world object.
            CharacterManager.lastSelected = character;
            if (cc == null)
                cc = this.character.WorldObject.GetComponentInChildren<ClickableCharacter>();
            // Under the Select restriction only dead characters can be chosen; otherwise only
            // living ones can. Either case plays the click sound and hands the character to
            // BattleManager.
            if (cc.CanClick && bm.targetingRestriction != TorlaNex.MightAndMayhem.Client.Models.TargetingRestrictions.Select && !character.isDead)
            {
                SoundManager.ExecuteSoundEvent("BattleMenuClick");
                bm.CharacterSelected(character);
            }
            else if(cc.CanClick && bm.targetingRestriction == TorlaNex.MightAndMayhem.Client.Models.TargetingRestrictions.Select && character.isDead)
            {
                SoundManager.ExecuteSoundEvent("BattleMenuClick");
                bm.CharacterSelected(character);
            }
            else if (hbu != null)
            {
                // When the character can't be chosen, health text is hidden on every same-team
                // node and then shown on this one.
                foreach (CharacterManager cm in bm.CharacterManagers)
                {
                    if (cm.SameTeam (character))
                    {
                        cm.UIBattleCharacterNode.hbu.DisplayText(false);
                    }
                }
                hbu.DisplayText(true);
            }
        }
    }
}
