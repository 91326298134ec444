/*
 * Runs one battle character on the client: it holds the character's live Offense and Defense, its
 * abilities and its status effect components, and it answers BattleManager events for defeat,
 * selection, ability completion and return to place. Init (or InitBattleBoostCharacter) must run
 * after the Cached models are set, since it reads them and subscribes to the manager's events;
 * Clean, OnCleanup and Unload undo that. Damage and heals change Defense at once but are queued as
 * QueuedDamage entries, and the text, health bars and visual death appear only when
 * ShowHealthChange is called with an entry's id. Status effects arrive through two ApplyEffect
 * families, one driven by ability effects and one by BattleStatusEffectModel values, and both add
 * a component to the GameObject.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client;
using TorlaNex.AppUtilities;
using Ability = TorlaNex.MightAndMayhem.Client.Data.Ability;

public class CharacterManager : MonoBehaviour {
    #region Delegates & Events
    /// <summary>
    /// Listeners get the effect by reference, so they may swap it for another before it is applied.
    /// </summary>
    public delegate void RefStatusEffectAction(CharacterManager target, ref StatusEffect se);

    public event Action<CharacterManager> OnHealthModified;
    public event Action<CharacterManager> OnPowerModified;
    public event Action<CharacterManager> OnClientHealthModified;
    public event Action<CharacterManager, StatusEffect> OnStatusEffectApplied;
    public event Action<CharacterManager, StatusEffect> OnStatusEffectRemoved;
    public event Action<CharacterManager, StatusEffect> OnStatusEffectUpdate;
    #endregion

    #region Public Variables
    /// <summary>
    /// Models the character was built from; Init, the position properties and the effect code read
    /// them, so they must be set before Init runs.
    /// </summary>
    public BattleAccountModel CachedAccount;
    public BattleTeamModel CachedTeam;
    public BattleCharacterModel CachedCharacter;

    public GameObject WorldObject;
    public iAPBattleCharacterNode UIBattleCharacterNode;

    /// <summary>
    /// Every BattleAbility component this character owns: its own abilities first, then one for
    /// each usable equipped item.
    /// </summary>
    public List<BattleAbility> AllAbilities = new List<BattleAbility>();
    /// <summary>
    /// The abilities usable this battle, chosen by SetActiveAbilities; CanCastAbility looks only at
    /// this list.
    /// </summary>
    public List<BattleAbility> ActiveAbilities = new List<BattleAbility>();

    /// <summary>
    /// StatusEffect components currently on this character; an effect is on the character exactly
    /// while it is in this list.
    /// </summary>
    public List<StatusEffect> ActiveEffects = new List<StatusEffect>();

    public BattleAbility AbilityPlaying;

    public bool Loser;
    /// <summary>
    /// isDead follows the game logic and is set the moment Defense reaches 0; isVisuallyDead
    /// follows the display and is set only when the fatal queued health change is shown.
    /// </summary>
    public bool isDead;
    public bool isVisuallyDead;

    /// <summary>
    /// A forced target; OnCharacterDefeated clears it on every character whose override is the one
    /// that fell.
    /// </summary>
    public CharacterManager _TargetOverride;
    public CharacterManager _LastTarget;

    
    /// <summary>
    /// Defense is the current health. Every set fires OnHealthModified, even with no change; a
    /// value of 0 or less is clamped to 0 and, only the first time, flags the character dead and
    /// reports it to the battle manager.
    /// </summary>
    public float Defense {
        get { return _defense; }
        set
        {
            _defense = value;
            // Keeps the model's HealthMod in step with the new value so the model and this manager
            // agree on health.
            SyncModelHealth();

            if( _defense <= 0f ) {
                _defense = 0f;
                if( !isDead ) {
                    isDead = true;
                    bm.CharacterDefeated( this );
                }
            }

            if( OnHealthModified != null ) {
                OnHealthModified( this );
            }
        }
    }
    /// <summary>
    /// Offense is clamped at 0 and every set fires OnPowerModified.
    /// </summary>
    public float Offense {
        get { return _offense; }
        set {
            _offense = value;
            if( _offense <= 0f ) {
                _offense = 0f;
            }

            if( OnPowerModified != null ) {
                OnPowerModified( this );
            }
        }
    }
    private float _offense, _defense;

    public ClickableCharacter _Clickable;
    public CharacterSelector _Selector;
    public bool receivingDamage;
    public bool receivingHeal;

    public bool isBattleBoostCharacter = false;

    public bool guardianed;

    public bool Evaded;
    public bool Evading;
    public int Stacks;
    public float PoisonDamage;
    public float HealOverTimeAmount;
    /// <summary>
    /// Setting this also updates the clickable so enemies cannot click an untargettable character.
    /// </summary>
    public bool Untargettable {
        get { return untargettable; }
        set {
            untargettable = value;
            _Clickable.EnemyCanClick = !untargettable;
        }
    }
    public static CharacterManager lastSelected = null;
    /// <summary>
    /// Cached on first read: with a base offense of 20 and Defense 50 the score is 20 * 10 - 50 =
    /// 150, and later Defense changes do not alter it. A result of exactly 0 counts as not cached,
    /// so it is worked out again on the next read.
    /// </summary>
    public float DangerScore {
        get {
            if( dangerScore == 0f ) {
                float ofs = CachedCharacter.GetBaseCharacter().GetOffense( CachedCharacter.Level, CachedCharacter.Evolution );
                dangerScore = ofs * 10f - Defense;
            }
            return dangerScore;
        }
    }

    public Vector3 StartingPosition;
    public Vector3 StartingRotation;

    public BattleManager bm;

    public BattleAbility killingAbility;

    #endregion

    #region Private Variables
    private float dangerScore;
    private bool untargettable;
    public BlobShadow blobShadow;
    public bool isSwapping;
    #endregion

    /// <summary>
    /// Copies the model's stats, subscribes to the battle manager events and builds the ability
    /// components. Each call subscribes again, so it should run once per character; Clean or
    /// OnCleanup removes the subscriptions.
    /// </summary>
    public void Init() {
        bm = BattleManager.Instance;
        _offense = CachedCharacter.Offense;
        _defense = CachedCharacter.Defense;
        // Sets HealthMod from the starting Defense before any change happens.
        SyncModelHealth();
        bm.OnCharacterDefeated += OnCharacterDefeated;
        bm.OnClientCharacterDefeated += OnClientCharacterDefeated;
        bm.OnAbilityComplete += OnAbilityComplete;
        bm.OnCharacterSelected += OnCharacterSelected;
        bm.OnCharacterArriveBack += OnCharacterArriveBack;
        OnStatusEffectRemoved += CMOnStatusEffectRemoved;
        bm.OnVisualImpact += OnVisualImpact;

        // One BattleAbility component per base ability, each pointing back at this character as
        // its source.
        Ability[] abilities = CachedCharacter.GetAbilities();
        foreach( Ability bsa in abilities ) {
            BattleAbility ab = gameObject.AddComponent<BattleAbility>();
            ab.Source = this;
            ab.AbilityRef = bsa;
            ab.Init();
            AllAbilities.Add( ab );
        }

        // Equipped items add abilities too; an unknown item id is skipped silently, while an item
        // whose ability is missing is logged and skipped.
        if( CachedCharacter.EquippedItems != null ) {
            foreach( int itemId in CachedCharacter.EquippedItems ) {
                if( !GameMetadata.Items.ContainsKey( itemId ) ) {
                    continue;
                }

                Item item = GameMetadata.Items[itemId];

                if( !GameMetadata.Abilities.ContainsKey( item.AbilityId ) ) {
                    SystemLogger.LogWarning( "Item Ability Missing For: " + item.CustomName, LogColors.purple );
                    continue;
                }

                Ability ability = GameMetadata.Abilities[item.AbilityId];


                BattleAbility bAbility = gameObject.AddComponent<BattleAbility>();
                bAbility.Source = this;
                bAbility.AbilityRef = ability;
                // ItemId tells item abilities apart, and the effect refresh check in ApplyEffect
                // compares it.
                bAbility.ItemId = itemId;
                bAbility.Init();
                AllAbilities.Add( bAbility );
            }
        }
    }

    /// <summary>
    /// Does nothing when there is no world object. Otherwise it unsubscribes from the manager
    /// events, removes sound sources and destroys the effect components of every ability before
    /// emptying both ability lists.
    /// </summary>
    public void Clean() {
        if( WorldObject != null ) {
            bm.OnCharacterDefeated -= OnCharacterDefeated;
            bm.OnClientCharacterDefeated -= OnClientCharacterDefeated;
            bm.OnAbilityComplete -= OnAbilityComplete;
            bm.OnCharacterSelected -= OnCharacterSelected;
            bm.OnCharacterArriveBack -= OnCharacterArriveBack;
            OnStatusEffectRemoved -= CMOnStatusEffectRemoved;
            bm.OnVisualImpact -= OnVisualImpact;

            foreach( SoundSource sc in WorldObject.GetComponents<SoundSource>() ) {
                Destroy( sc );
            }

            foreach( BattleAbility ability in ActiveAbilities ) {
                if( ability != null ) {
                    foreach( BattleAbilityEffect be in ability.BattleAbilityEffects ) {
                        Destroy( be );
                    }
                }
            }
            ActiveAbilities.Clear();

            foreach( BattleAbility ability in AllAbilities ) {
                if( ability != null ) {
                    foreach( BattleAbilityEffect be in ability.BattleAbilityEffects ) {
                        Destroy( be );
                    }
                }
            }
            AllAbilities.Clear();
        }
    }

    /// <summary>
    /// A lighter setup for the battle boost character: it takes stats and a few event
    /// subscriptions, but builds no abilities, does not sync model health and does not listen for
    /// client defeat or visual impact.
    /// </summary>
    public void InitBattleBoostCharacter() {
        if( bm == null ) {
            bm = BattleManager.Instance;
        }
        _offense = CachedCharacter.Offense;
        _defense = CachedCharacter.Defense;
        bm.OnCharacterDefeated += OnCharacterDefeated;
        bm.OnAbilityComplete += OnAbilityComplete;
        bm.OnCharacterSelected += OnCharacterSelected;
        bm.OnCharacterArriveBack += OnCharacterArriveBack;
        OnStatusEffectRemoved += CMOnStatusEffectRemoved;
    }

    public enum Positions { FRONT, CENTER, BACK, DEAD } //Allowing to set back layer as layer 2

    /// <summary>
    /// Gets the regular position of this character.
    /// </summary>
    public Positions Position
    {
        // Based only on the slot in the team list: in a team of three, slot 1 is CENTER; in a team
        // of two, slot 1 is BACK. Any other team size, or a character not in the list, gives
        // FRONT.
        get
        {
            var count = CachedTeam.Characters.Count;

            if (count == 2)
            {
                if (CachedCharacter == CachedTeam.Characters[0])
                {
                    return Positions.FRONT;
                }
                else if (CachedCharacter == CachedTeam.Characters[1])
                {
                    return Positions.BACK;
                }
            }

            if (count == 3)
            {
                if (CachedCharacter == CachedTeam.Characters[0])
                {
                    return Positions.FRONT;
                }
                else if (CachedCharacter == CachedTeam.Characters[1])
                {
                    return Positions.CENTER;
                }
                else if (CachedCharacter == CachedTeam.Characters[2])
                {
                    return Positions.BACK;
                }
            }

            return Positions.FRONT;
        }
    }

    /// <summary>
    /// Gets the position of the character, but it has taken deads in account, so it shouldn't go to a dead character if there is another active one
    /// </summary>
    public Positions ActivePosition
    {
        // Like Position, but only living members count and a character that is not alive gives
        // DEAD.
        get
        {
            //First we need the number of acive characters, and the number of all characters (they could match if none of the characters are dead)
            List<CharacterManager> ActiveChars = GetActiveTeamMembers();
            if (!ActiveChars.Contains(this))
            {
                return Positions.DEAD;
            }

            int acount = ActiveChars.Count;     //active count
            int ccount = CachedTeam.Characters.Count;   //characters count, shouldn't change usually, the total number of characters

            if (acount == 2 && ccount == 2)
            {
                if (CachedCharacter == CachedTeam.Characters[0])
                {
                    return Positions.FRONT;
                }
                else if (CachedCharacter == CachedTeam.Characters[1])
                {
                    return Positions.BACK;
                }
            }

            // Two of three alive: slot 0 is FRONT and slot 2 is BACK. Slot 1 is BACK when the
            // model in slot 2 has Offense 0 or less, and FRONT otherwise.
            if (acount == 2 && ccount == 3)
            {
                if (CachedCharacter == CachedTeam.Characters[0])
                {
                    return Positions.FRONT;
                }
                else if (CachedCharacter == CachedTeam.Characters[1] && CachedTeam.Characters[2].Offense <= 0)
                {
                    return Positions.BACK;
                }
                else if (CachedCharacter == CachedTeam.Characters[2])
                {
                    return Positions.BACK;
                }
                else
                {
                    return Positions.FRONT;
                }
            }

            if (acount == 3)
            {
                if (CachedCharacter == CachedTeam.Characters[0])
                {
                    return Positions.FRONT;
                }
                else if (CachedCharacter == CachedTeam.Characters[1])
                {
                    return Positions.CENTER;
                }
                else if (CachedCharacter == CachedTeam.Characters[2])
                {
                    return Positions.BACK;
                }
            }

            return Positions.FRONT;
        }
    }

    /// <summary>
    /// Selection and return to place go through the battle manager so every subscribed character
    /// hears about them.
    /// </summary>
    public void Select() {
        bm.CharacterSelected( this );
    }

    public void ArrivedBack( BattleAbility ability ) {
        bm.CharacterArriveBack( this, ability );
    }

    /// <summary>
    /// 1-based slot number: slot 0 gives 1, slot 1 gives 2, anything else, including a character
    /// not in the team list, gives 3.
    /// </summary>
    public int PosValue {
        get {
            if( CachedCharacter == CachedTeam.Characters[0] ) {
                return 1;
            } else if( CachedCharacter == CachedTeam.Characters[1] ) {
                return 2;
            } else {
                return 3;
            }
        }
    }

    /// <summary>
    /// Collects the CharacterManager components on this same GameObject that share this team and
    /// have Defense above 0.
    /// </summary>
    public List<CharacterManager> GetActiveTeamMembers() {
        List<CharacterManager> members = new List<CharacterManager>();
        foreach( CharacterManager cm in GetComponents<CharacterManager>() ) {
            if( cm.CachedTeam == CachedTeam ) {
                if( cm.Defense > 0 ) {
                    members.Add( cm );
                }
            }
        }
        return members;
    }

    /// <summary>
    /// Applies damage at once and queues it for display. It does nothing when the battle is not in
    /// progress or the character is already at 0.
    /// </summary>
    public void ApplyDamage( CharacterManager source, BattleAbility ability, float amount, bool skipAllocation = false ) {

        if( !bm.InProgress ) {
            return;
        }

        if( Defense <= 0 ) {
            return;
        }

        // The amount is rounded up before any change: 12.2 becomes 13, then 26 in sudden death.
        amount = Mathf.CeilToInt( amount );
        if( bm.SuddenDeath ) {
            amount *= 2f;
        }

        if( !skipAllocation ) {
            // Allocation listeners may change the amount through the ref, so the value queued and
            // subtracted is the one after allocation.
            bm.TargetedDamageAllocation( this, source, ability, ref amount );
        }

        // Queued as a negative change; this happens before Defense is lowered, so the entry exists
        // when the setter may report the defeat.
        QueueHealthChange( source, ability, -amount, false );

        Defense -= amount;

        bm.TargetedDamageApplied( this, source, ability, amount );
    }

    /// <summary>
    /// Rounds up, lets allocation listeners change the amount, queues it and adds it. There is no
    /// dead check here, which lets Revive heal a dead character.
    /// </summary>
    public void ApplyHeal( CharacterManager source, BattleAbility ability, float amount ) {
        amount = Mathf.CeilToInt( amount );
        bm.TargetedHealAllocation( this, source, ability, ref amount );

        QueueHealthChange( source, ability, amount, true );

        Defense += amount;
        // Health above the model's maximum is set back to it, so the setter and OnHealthModified
        // run a second time in that case.
        if( Defense > CachedCharacter.Defense ) {
            Defense = CachedCharacter.Defense;
        }

        bm.TargetedHealApplied( this, source, ability, amount );
    }

    /// <summary>
    /// Only a dead character is revived: it is healed, its effect components are destroyed without
    /// single removal events, and one update with a null effect tells listeners to refresh. A
    /// revive effect prefab is spawned on the world object and destroyed after four seconds.
    /// </summary>
    public void Revive( CharacterManager reviver, BattleAbility ability, float amount ) {
        if( isDead ) {
            ApplyHeal( reviver, ability, amount );
            isDead = false;
            foreach( StatusEffect item in ActiveEffects ) {
                GameObject.Destroy( item );
            }
            ActiveEffects.Clear();
            StatusEffectUpdate( this, null );


            GameObject hcprefab = (GameObject)Resources.Load( "Cinematic/Prefabs/BattleBoosts/BattleBoost_Revive", typeof( GameObject ) );
            GameObject hc = (GameObject)Instantiate( hcprefab, WorldObject.transform.position, WorldObject.transform.rotation );
            GameObject.Destroy( hc, 4.0f );

        }
    }

    /// <summary>
    /// Coroutine: after the delay it moves the target back to its starting position over one
    /// second, sets the Idle animation, clears its visual death and reports it as reanimated.
    /// </summary>
    public IEnumerator _reIdle( CharacterManager target, float delay ) {
        yield return new WaitForSeconds( delay );


        Debug.Log( "_reidling" );

        iTween.MoveTo( target.WorldObject, iTween.Hash( "time", 1f, "position", target.StartingPosition, "easetype", "linear" ) );
        target.WorldObject.GetComponent<Animator>().SetBool( "Idle", true );
        target.isVisuallyDead = false;
        bm.CharacterReanimated( target );
    }

    /// <summary>
    /// Works out the potency from the source's base offense at its level and evolution times the
    /// effect's multiplier: offense 40 with multiplier 1.5 gives 60. The effect type's name picks
    /// the component class.
    /// </summary>
    public void ApplyEffect( CharacterManager source, BattleAbilityEffect e, BattleAbility abilityRef ) {
        if( Defense <= 0 && e._EffectType != TorlaNex.MightAndMayhem.Client.Models.EffectTypes.Revive ) { // Allow revive status effects to be applied to deaded targets
            return;
        }
        ApplyEffect( source, e, abilityRef, e._EffectType.ToString(), source.CachedCharacter.GetBaseCharacter().GetOffense( source.CachedCharacter.Level, source.CachedCharacter.Evolution ) * e._Multiplier );
    }

    public void ApplyEffect( CharacterManager source, BattleAbilityEffect e, BattleAbility abilityRef, string overrideEffectName ) {
        if( Defense <= 0 ) {
            return;
        }
        ApplyEffect( source, e, abilityRef, overrideEffectName, source.CachedCharacter.GetBaseCharacter().GetOffense( source.CachedCharacter.Level, source.CachedCharacter.Evolution ) * e._Multiplier );
    }

    /// <summary>
    /// Forwards to the base overload with the effect's base value as the duration.
    /// </summary>
    public void ApplyEffect( CharacterManager source, BattleAbilityEffect e, BattleAbility abilityRef, string overrideEffectName, float potencyOverride ) {
        if( Defense <= 0 && e._EffectType != TorlaNex.MightAndMayhem.Client.Models.EffectTypes.Revive ) { // Allow revive status effects to be applied to deaded targets
            return;
        }
        ApplyEffect( source, abilityRef, overrideEffectName, (int)e._BaseValue, e._Multiplier, potencyOverride );
    }

    /// <summary>
    /// The base of the ability-driven overloads. A Mesmerized target takes no effect at all. A
    /// matching timed effect already present is refreshed instead of a new one being added.
    /// </summary>
    public void ApplyEffect( CharacterManager source, BattleAbility abilityRef, string overrideEffectName, int baseValue, float multiplier, float potencyOverride ) {
        if( HasStatusEffect( EffectTypes.Mesmerize ) ) {
            return;
        }

        if( bm == null ) {
            bm = BattleManager.Instance;
        }

        foreach( StatusEffect item in ActiveEffects ) {
            // Matching needs the same type, the same source, a timed effect and the same item id;
            // Proxy and Deathless never match, so each application of those adds a new component.
            if( item.Type == StatusEffect.GetEffectTypeFromString( overrideEffectName ) &&
                item.Type != EffectTypes.Proxy && item.Type != EffectTypes.Deathless &&
                item.Source == source && item.Timed && (item.AbilityRef.ItemId == abilityRef.ItemId)
                ) {
                // Don't refresh other statuses if this one is better
                if( item.Potency < potencyOverride ) {
                    // Refreshing only raises values: potency and display number go up to the new
                    // ones and are never lowered, and the duration is left as it is.
                    item.Potency = potencyOverride;
                }
                if( item.DisplayNumber < baseValue ) {
                    item.DisplayNumber = baseValue;
                }

                return;
            }
        }

        // The component class is found by name, so a class named StatusEffect_ followed by the
        // effect name must exist.
        var se = (StatusEffect)gameObject.AddComponent( "StatusEffect_" + overrideEffectName );

        se.Source = source;
        se.Target = this;
        se.Type = StatusEffect.GetEffectTypeFromString( overrideEffectName );
        se.Duration = baseValue;
        se.Potency = potencyOverride;
        se.Multiplier = multiplier;
        se.AbilityRef = abilityRef;

        se.Init();

        // Check any passives for adjustment
        if( se.PreApply( this ) ) {
            ActiveEffects.Add( se );
            bm.StatusEffectAdded( this, se );

            // A listener of StatusEffectAdded may already have removed the effect, so it is
            // activated only if it is still in the list.
            if( ActiveEffects.Contains( se ) ) {
                se.Activate();
            }

            StatusEffectApplied( this, se );
        }
    }

    /// <summary>
    /// Does nothing for an effect that is not on the character. Otherwise it drops the effect and
    /// its model data, raises the local and global removed events and destroys the component.
    /// </summary>
    public void RemoveEffect( StatusEffect effect ) {
        if( ActiveEffects.Contains( effect ) ) {
            ActiveEffects.Remove( effect );
            CachedCharacter.StatusEffects.Remove( effect.Data );
            StatusEffectRemoved( this, effect );
            BattleEvents.StatusEffectRemoved( effect );
            GameObject.Destroy( effect );
        }
    }

    /// <summary>
    /// If any living member of this team, this one included, is in the manager's list, this
    /// character's effects other than Revive are destroyed and the method returns. Only when no
    /// member of the team is alive are all effects, Revive included, destroyed. Components go
    /// directly rather than through RemoveEffect, so listeners get one update with a null effect.
    /// </summary>
    public void RemoveAllEffects() {
        foreach( CharacterManager cm in bm.CharacterManagers ) {
            if( SameTeam( cm ) ) {
                if( !cm.isDead ) {
                    List<StatusEffect> statusEffectsToRemove = new List<StatusEffect>();
                    foreach( StatusEffect item in ActiveEffects ) {
                        if( item.Type != EffectTypes.Revive ) //Cant destroy death status effects, except thru other abilities
                            statusEffectsToRemove.Add( item );



                    }
                    foreach( StatusEffect item in statusEffectsToRemove ) {
                        if( ActiveEffects.Contains( item ) ) {
                            ActiveEffects.Remove( item );
                            GameObject.Destroy( item );
                        }
                    }
                    StatusEffectUpdate( this, null );
                    return;
                }
            }
        }

        foreach( StatusEffect item in ActiveEffects ) {
            GameObject.Destroy( item );
        }

        ActiveEffects.Clear();
        StatusEffectUpdate( this, null );
    }

    public bool SameTeam( CharacterManager other ) {
        return CachedTeam == other.CachedTeam;
    }

    public bool Disrupted() {
        foreach( StatusEffect se in ActiveEffects ) {
            if( se.Type == EffectTypes.Disruption ) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// False when at 0 health, stunned, or when no ability in ActiveAbilities can be cast; an empty
    /// list gives false.
    /// </summary>
    public bool CanCastAbility() {
        if( Defense <= 0 ) {
            return false;
        }

        if( Stunned() ) {
            return false;
        }

        foreach( BattleAbility ability in ActiveAbilities ) {
            if( ability.CanCast() ) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// True only when this account has a battle boost that can be cast, it is this account's turn
    /// and the character is alive.
    /// </summary>
    public bool CanCastBattleBoost() {
        if( bm.BattleBoosts.ContainsKey( CachedAccount.ID ) && bm.BattleBoosts[CachedAccount.ID].CanCast() && CachedAccount.ID == bm.CurrentTeamID && !isDead ) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Every character hears every defeat; only the fallen one acts here.
    /// </summary>
    public void OnCharacterDefeated( CharacterManager src ) {
        if( this == src ) {
            if( bm.CurrentAbility != null ) {
                killingAbility = bm.CurrentAbility;
            }

            // The fallen character loses its effects and its selection highlight.
            RemoveAllEffects();
            _Selector.TurnOff();

            // Counts the living members of the fallen one's team; Defense is already 0, so the
            // fallen one is not counted.
            int activeCount = 0;
            foreach( CharacterManager cm in bm.CharacterManagers ) {
                if( cm.SameTeam( src ) && cm.Defense > 0 ) {
                    activeCount++;
                }
            }

            foreach( CharacterManager cm in bm.CharacterManagers ) {
                if( cm.SameTeam( src ) && cm.CachedAccount.ID == bm.CachedBattleData.GetPlayerAccount().ID ) {
                    // Each teammate gets one Enrage charge for each missing member out of four:
                    // one fallen in a team of three leaves 2 alive, so 4 - 2 = 2 charges. Both
                    // branches do the same for the player's and the opponent's account.
                    ApplyComebackEnrage( 4 - activeCount, cm );
                } else if( cm.SameTeam( src ) && cm.CachedAccount.ID == bm.CachedBattleData.GetOpponentAccount().ID ) {
                    ApplyComebackEnrage( 4 - activeCount, cm );
                }

                if( cm._TargetOverride == src ) {
                    cm._TargetOverride = null;
                }
            }
        }
    }

    /// <summary>
    /// Played when the defeat is shown: the fallen one slows time and plays the knockout sound, and
    /// every character with a UI node refreshes its status display.
    /// </summary>
    public void OnClientCharacterDefeated( CharacterManager src ) {
        if( this == src ) {
            StartCoroutine( SlowTime( 0.5f, 0.22f ) );
            SoundManager.ExecuteSoundEvent( "Knockout" );
        }

        if( UIBattleCharacterNode != null ) {
            UIBattleCharacterNode.UpdateStatusEffect();
        }

    }

    /// <summary>
    /// Calls the base ApplyEffect once per charge with the character as its own source: duration 3,
    /// multiplier 1, potency 15, with a dead character skipped.
    /// </summary>
    void ApplyComebackEnrage( int numCharges, CharacterManager cm ) {
        for( int i = 0; i < numCharges; i++ ) {
            if( !cm.isDead ) {
                cm.ApplyEffect( cm, null, "Enrage", 3, 1, 15 );
            }
        }
    }

    /// <summary>
    /// WaitForSeconds counts scaled time, so half a second at a scale of 0.22 lasts about 2.3 real
    /// seconds before the scale goes back to 1.
    /// </summary>
    IEnumerator SlowTime( float howLong, float howMuch ) {
        Time.timeScale = howMuch;
        yield return new WaitForSeconds( howLong );
        Time.timeScale = 1.0f;
    } 

    /// <summary>
    /// Every character clears its evade flags when any ability ends.
    /// </summary>
    public void OnAbilityComplete( CharacterManager source, BattleAbility ability ) {
        Evaded = false;
        Evading = false;
        if( source != this ) {
            return;
        }
    }

    public void CMOnStatusEffectRemoved( CharacterManager target, StatusEffect se ) {

    }

    /// <summary>
    /// Runs on every character for each selection; only the selected one does the work. An enemy
    /// that cannot be targeted is ignored before anything changes.
    /// </summary>
    public void OnCharacterSelected( CharacterManager selected ) {
        if( !SameTeam( selected ) && selected.Untargettable ) {
            return;
        }

        if( this == selected ) {
            if( _Selector == null ) {
                return;
            }


            // Clears highlights and health bar text on everyone except the selected character and
            // the caster.
            foreach( CharacterManager cm in bm.CharacterManagers ) {
                if( cm != selected && cm != bm.Caster ) {
                    cm._Selector.TurnOff();
                    foreach( HealthBarUpdate hb in cm.healthBars ) {
                        hb.DisplayText( false );
                    }
                }
            }

            // If they're on your team
            if( CachedAccount.ID == Account.AccountID ) {
                // and your doing something already

                if( selected != bm.Targeted ) {
                    if( !bm.Targeting ) {
                        APBattleHUD.CancelAbility();
                    }

                } else {
                    if( bm.Targeting ) {
                        APBattleHUD.CancelAbility();
                    }
                }
                // While an ability is targeting, a new friendly choice becomes its target with a
                // friendly highlight, and the caster's friendly highlight is turned off.
                if( ( bm.Targeting && selected != bm.Targeted ) ) {
                    if( bm.Caster && selected != bm.Caster ) {
                        bm.Caster._Selector.TurnOffFriendly();
                    }

                    _Selector.TargetFriendly();
                    foreach( HealthBarUpdate hb in healthBars ) {
                        hb.DisplayText( true );
                    }
                    bm.Targeted = selected;
                }

                // Just show your stuff
                else if( bm.targetingRestriction != TargetingRestrictions.SELF ) {
                    bm.Targeting = false;

                    foreach( CharacterManager cm in bm.CharacterManagers ) {
                        if( cm == null ) {

                        } else if( SameTeam( cm ) ) {
                            if( cm._Selector != null ) {
                                cm._Selector.TurnOff();
                            }
                            foreach( HealthBarUpdate hb in cm.healthBars ) {
                                hb.DisplayText( false );
                            }
                        }
                    }
                    _Selector.TargetSelf();
                    foreach( HealthBarUpdate hb in healthBars ) {
                        hb.DisplayText( true );
                    }
                }

            } else //Not friendly
              {
                // Enemy selection cancels any ability that targets friends or self, then
                // highlights the enemy and makes it the target.
                if( bm.selectedAbilityTM == TargetingMethods.FRIENDLY ||
                    bm.selectedAbilityTM == TargetingMethods.FRIENDLY_EXCEPT_LAST ||
                    bm.selectedAbilityTM == TargetingMethods.SELF ) {
                    APBattleHUD.CancelAbility();
                }

                foreach( CharacterManager cm in bm.CharacterManagers ) {
                    if( SameTeam( cm ) ) {
                        cm._Selector.TurnOff();
                        foreach( HealthBarUpdate hb in cm.healthBars ) {
                            hb.DisplayText( false );
                        }
                    }
                }
                _Selector.TargetEnemy();
                foreach( HealthBarUpdate hb in healthBars ) {
                    hb.DisplayText( true );
                }

                if( bm.Targeted != selected ) {
                    bm.Targeted = selected;

                }
            }


        }
    }

    /// <summary>
    /// The turn ends when a character of the team whose turn it is returns to its place.
    /// </summary>
    public void OnCharacterArriveBack( CharacterManager source, BattleAbility ability ) {
        if( source == this && source.CachedAccount.ID == bm.CurrentTeamID ) {
            BattleManager.EndTurn();
        }
    }

    /// <summary>
    /// Any of these four effect types counts as stunned.
    /// </summary>
    public bool Stunned() {
        return ( HasStatusEffect( EffectTypes.Stun ) ||
                HasStatusEffect( EffectTypes.Freeze ) ||
                HasStatusEffect( EffectTypes.Paralyze ) ||
                HasStatusEffect( EffectTypes.Snooze ) );
    }

    public bool Shrouded() {
        return HasStatusEffect( EffectTypes.Shroud );
    }

    public bool Provoked() {
        return HasStatusEffect( EffectTypes.Provoked );
    }

    /// <summary>
    /// Only the four swap types count, and only once their swap has been applied; those types are
    /// expected to be StatusEffect_SwapTarg components, as the cast requires.
    /// </summary>
    public bool Polymorphed() {
        foreach( StatusEffect item in ActiveEffects ) {
            StatusEffect_SwapTarg asePI;
            if( item.Type == EffectTypes.Polymorph || item.Type == EffectTypes.Banished || item.Type == EffectTypes.Corrupted || item.Type == EffectTypes.Possession ) {
                asePI = (StatusEffect_SwapTarg)item;
            } else {
                continue;
            }

            if( asePI.alreadyApplied ) {
                return true;
            }
        }

        return false;
    }

    public bool HasStatusEffect( EffectTypes type ) {
        foreach( StatusEffect se in ActiveEffects ) {
            if( se.Type == type ) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True when an effect of the type has at least the given number of stacks.
    /// </summary>
    public bool HasStatusEffect( EffectTypes type, int minimumStacks ) {
        return ActiveEffects.Any( se => se.Type == type && se.Stacks >= minimumStacks );
    }

    /// <summary>
    /// Counts separate components of the type, not their stacks.
    /// </summary>
    public int NumStatusEffect( EffectTypes type ) {
        int i = 0;
        foreach( StatusEffect se in ActiveEffects ) {
            if( type == se.Type ) {
                i += 1;
            }
        }
        return i;
    }

    /// <summary>
    /// These raisers check for null because an event with no subscribers is null.
    /// </summary>
    public void StatusEffectApplied( CharacterManager target, StatusEffect se ) {
        if( OnStatusEffectApplied != null ) {
            OnStatusEffectApplied( target, se );
        }
    }

    public void StatusEffectRemoved( CharacterManager target, StatusEffect se ) {
        if( OnStatusEffectRemoved != null ) {
            OnStatusEffectRemoved( target, se );
        }
    }

    public void StatusEffectUpdate( CharacterManager target, StatusEffect se ) {
        if( OnStatusEffectUpdate != null ) {
            OnStatusEffectUpdate( target, se );
        }
    }

    public RefStatusEffectAction OnStatusEffectPreApply;
    /// <summary>
    /// The ref lets listeners replace the effect the caller will use.
    /// </summary>
    public void StatusEffectPreApply( CharacterManager target, ref StatusEffect se ) {
        if( OnStatusEffectPreApply != null ) {
            OnStatusEffectPreApply( target, ref se );
        }
    }



    public void OnVisualImpact( CharacterManager targ, CharacterManager src, BattleAbility ability ) {

    }

    /// <summary>
    /// Does nothing without a world object. Otherwise it unsubscribes from the manager and strips
    /// the cinematic, ability and animation components from the world object.
    /// </summary>
    public void OnCleanup() {
        if( WorldObject != null ) {

            if( bm == null ) {
                bm = BattleManager.Instance;
            }

            bm.OnCharacterDefeated -= OnCharacterDefeated;
            bm.OnClientCharacterDefeated -= OnClientCharacterDefeated;
            bm.OnAbilityComplete -= OnAbilityComplete;
            bm.OnCharacterSelected -= OnCharacterSelected;
            bm.OnCharacterArriveBack -= OnCharacterArriveBack;
            OnStatusEffectRemoved -= CMOnStatusEffectRemoved;
            bm.OnVisualImpact -= OnVisualImpact;


            var acs = WorldObject.GetComponents<CinematicAbility>();
            foreach( CinematicAbility ca in acs ) {
                Destroy( ca );
            }

            var abs = WorldObject.GetComponents<BaseAbility>();
            foreach( BaseAbility ba in abs ) {
                Destroy( ba );
            }

            Destroy( WorldObject.GetComponent<AnimController>() );
        }
    }

    /// <summary>
    /// Picks the abilities for this battle. With two or fewer active abilities the whole
    /// AllAbilities list is used, the same list object rather than a copy.
    /// </summary>
    public void SetActiveAbilities() {
        var activeAbilities = new List<BattleAbility>();
        var passiveAbilities = new List<BattleAbility>();

        // First set
        foreach( BattleAbility ability in AllAbilities ) {
            // 0 = Passive
            // 1 = Active

            if( ability.AbilityRef.AbilityType == AbilityTypes.ACTIVE ) {
                activeAbilities.Add( ability );
            } else {
                passiveAbilities.Add( ability );
            }
        }

        // Randomize if there are more than 2 actives
        if( activeAbilities.Count > 2 ) {
            ActiveAbilities.Clear();
            var availableAbilities = new List<BattleAbility>();
            foreach( var aa in activeAbilities ) {
                if( aa.APCost <= bm.RoundNumber ) {
                    availableAbilities.Add( aa );
                }
            }
            for( int i = 0; i < 2; i++ ) {

                if( availableAbilities.Count > 1 ) {
                    SystemLogger.LogWarning( "RNG Being called from SetActiveAbilities()", "BATTLE" );


                    // The draw uses the battle manager's shared Rng, so the order of draws matters
                    // to the battle's random sequence.
                    int rand = bm.Rng.Next( 0, availableAbilities.Count ); //do not make static,
                    ActiveAbilities.Add( availableAbilities[rand] );
                    availableAbilities.RemoveAt( rand );
                } else {
                    ActiveAbilities.Add( availableAbilities[0] );
                }

            }

            // Sort by AP Cost
            ActiveAbilities = ActiveAbilities.OrderBy( o => o.APCost ).ToList();

            // Add passives
            foreach( BattleAbility p in passiveAbilities ) {
                ActiveAbilities.Add( p );
            }
        } else {
            ActiveAbilities = AllAbilities;
        }
    }

    /// <summary>
    /// Queues a health change for display. A change from the same ability as a waiting entry is
    /// added to its total, so two hits of 10 make one entry of -20; changes with a null ability
    /// also merge with each other.
    /// </summary>
    public void QueueHealthChange( CharacterManager src, BattleAbility ability, float amount, bool healing ) {
        var item = healthChanges.Where( qd => qd.abilityRef == ability ).FirstOrDefault();

        if( item == null ) {
            // A new entry takes the next id from the battle manager, and the ability records that
            // id so it can ask for the entry to be shown.
            var qd = new QueuedDamage( src, ability, ++bm.healthChangeID, amount, healing );
            if( ability != null ) {
                ability.arrayPos.Add( bm.healthChangeID );
            }
            healthChanges.Add( qd );
        }
        // Add to it
        else {
            item.total += amount;
        }
    }

    /// <summary>
    /// healthChanges holds the queued changes still waiting to be shown; ShowHealthChange removes
    /// them.
    /// </summary>
    public List<HealthBarUpdate> healthBars = new List<HealthBarUpdate>();
    public List<QueuedDamage> healthChanges = new List<QueuedDamage>();
    public bool healthbarScaling;

    /// <summary>
    /// Syncs each health bar that is not null, then keeps running while healthbarScaling stays set.
    /// </summary>
    IEnumerator _checkHealthBarScaling() {
        foreach( HealthBarUpdate hbu in healthBars ) {
            if( hbu == null ) {

            } else {
                hbu.SyncBar();
            }
        }
        while( healthbarScaling ) {
            yield return null;
        }
    }

    /// <summary>
    /// floatingTexts only counts up here and sets how long each text waits: the third text waits
    /// 1.2 seconds.
    /// </summary>
    public int floatingSprites, floatingTexts;

    void _showBattleText( QueuedDamage qd, string icon ) {
        var text = string.Empty;

        floatingTexts++;

        // With an icon, the number is padded with spaces to make room for the icon sprite shown
        // next to it.
        if( icon != string.Empty ) {
            if( qd.healing ) {
                text += "        +" + BattleText.ReturnStringFromFloat( qd.total );
            } else {
                text += "        -" + BattleText.ReturnStringFromFloat( qd.total );
            }

            BattleText.FloatingSprite( this, icon, floatingTexts * 0.4f );
        } else {
            if( qd.healing ) {
                text = "+" + BattleText.ReturnStringFromFloat( qd.total );
            } else {
                text = "-" + BattleText.ReturnStringFromFloat( qd.total );
            }
        }
        BattleText.FloatingText( this, text, ( qd.healing ) ? Color.green : Color.red, floatingTexts * 0.4f );
    }

    /// <summary>
    /// Shows the queued change with the given id: its floating text, a health bar update and the
    /// client health event. Returns false if no such entry is waiting.
    /// </summary>
    public bool ShowHealthChange( int id, string icon = "" ) {
        QueuedDamage qdFound = null;
        foreach( QueuedDamage qd in healthChanges ) {
            // Found the correct health change, show it
            if( id == qd.uid ) {
                qdFound = qd;
                _showBattleText( qd, icon );
                healthbarScaling = true;
                StartCoroutine( _checkHealthBarScaling() );

                if( OnClientHealthModified != null ) {
                    OnClientHealthModified( this );
                }

                // This is a death, and we need to clean up the UI
                if( Defense + qd.total <= 0 ) {
                    foreach( HealthBarUpdate hbu in healthBars ) {

                        hbu.SyncBarToCharacter();
                        healthbarScaling = false;
                    }

                    if( isDead && !isVisuallyDead ) {
                        qd.source.killingAbility = null;
                        isVisuallyDead = true;
                        bm.ClientCharacterDefeated( this );

                    }
                }
                break;
            }
        }
        // The shown entry is removed from its ability's id list and from every character's queue,
        // so each entry is shown at most once.
        if( qdFound != null ) {
            // Remove it from the ability itself
            if( qdFound.abilityRef != null ) {
                qdFound.abilityRef.arrayPos.Remove( qdFound.uid );
            }

            // Remove it from every player
            foreach( CharacterManager cm in bm.CharacterManagers ) {
                if( cm.healthChanges.Contains( qdFound ) ) {
                    cm.healthChanges.Remove( qdFound );
                }
            }
            return true;
        }

        return false;
    }

    #region Model-based version
    // Names of the same state in code written against the model-based version of this class.
    public int TeamId { get { return CachedAccount == null ? 0 : CachedAccount.ID; } }
    public Guid BattleCharacterGuid { get { return CachedCharacter == null ? Guid.Empty : CachedCharacter.BattleCharacterGuid; } }
    public BlobShadow CharacterBlobShadow { get { return blobShadow; } }
    public int floatingObjects;

    public GameObject GetWorldObject() {
        return WorldObject;
    }

    /// <summary>
    /// The character's slot in its team.
    /// </summary>
    public int PositionalIndex {
        // -1 when the character is not in its team list.
        get { return CachedTeam.Characters.IndexOf( CachedCharacter ); }
    }

    /// <summary>
    /// The model's health follows Defense: HealthMod is the change from the model's Health.
    /// </summary>
    void SyncModelHealth() {
        // Health is rounded up first: with a model Health of 100 and Defense 72.3, HealthMod
        // becomes 73 - 100 = -27.
        if( CachedCharacter != null ) {
            CachedCharacter.HealthMod = Mathf.CeilToInt( _defense ) - CachedCharacter.Health;
        }
    }

    public bool HasAbilityWithEffect( EffectTypes type ) {
        return AllAbilities.Any( a => a != null && a.AbilityRef != null && BattleAbility.AbilityHasEffectType( a, type ) );
    }

    /// <summary>
    /// Removes every effect of the type, or only those from the given source.
    /// </summary>
    public void RemoveAllEffectsByType( EffectTypes type, CharacterManager source = null ) {
        // The matches are copied to a list before removal, since RemoveEffect changes
        // ActiveEffects while it is being walked.
        foreach( StatusEffect se in ActiveEffects.Where( e => e.Type == type && ( source == null || e.Source == source ) ).ToList() ) {
            RemoveEffect( se );
        }
    }

    public void RemoveAllEffectsExceptType( EffectTypes type ) {
        foreach( StatusEffect se in ActiveEffects.Where( e => e.Type != type ).ToList() ) {
            RemoveEffect( se );
        }
    }

    /// <summary>
    /// Removes the effect in the same way as the single-argument overload.
    /// </summary>
    public void RemoveEffect( StatusEffect effect, BattleAbilityEffect source ) {
        RemoveEffect( effect );
    }

    /// <summary>
    /// Damage from an effect. It is shown at once, whatever the trigger.
    /// </summary>
    public void ApplyDamage( BattleAbilityEffect effect, float amount, QueuedTextTriggers trigger, bool skipAllocation = false, string icon = "" ) {
        // The queue count is taken before the damage so that only an entry added by this call is
        // shown at once; damage merged into an entry already waiting adds no entry, so nothing is
        // shown here.
        int count = healthChanges.Count;
        // The effect is published on the battle manager during the call so allocation listeners
        // can see it, then cleared.
        SetEffectApplying( effect, icon );
        ApplyDamage( effect == null ? null : effect.SourceCharacter, effect == null ? null : effect.SourceAbility, amount, skipAllocation );
        SetEffectApplying( null, string.Empty );
        ShowLatestHealthChange( count, icon );
    }

    /// <summary>
    /// A heal from an effect, or from no effect (null). It is shown at once, whatever the trigger.
    /// </summary>
    public void ApplyHeal( BattleAbilityEffect effect, float amount, QueuedTextTriggers trigger = QueuedTextTriggers.Immediate, bool skipAllocation = false, string icon = "" ) {
        // A dead character is not healed by this overload; Revive goes through the other
        // ApplyHeal.
        if( isDead ) {
            return;
        }
        int count = healthChanges.Count;
        SetEffectApplying( effect, icon );
        ApplyHeal( effect == null ? null : effect.SourceCharacter, effect == null ? null : effect.SourceAbility, amount );
        SetEffectApplying( null, string.Empty );
        ShowLatestHealthChange( count, icon );
    }

    void SetEffectApplying( BattleAbilityEffect effect, string icon ) {
        if( bm == null ) {
            bm = BattleManager.Instance;
        }
        bm.EffectApplying = effect;
        bm.EffectApplyingIcon = icon ?? string.Empty;
    }

    /// <summary>
    /// Shows the newest entry when the queue grew: a count of 2 before and 3 after shows the entry
    /// at index 2.
    /// </summary>
    void ShowLatestHealthChange( int countBefore, string icon ) {
        if( healthChanges.Count > countBefore ) {
            ShowHealthChange( healthChanges[healthChanges.Count - 1].uid, icon );
        }
    }

    /// <summary>
    /// Brings a dead character back with the given health unless a listener refuses; returns
    /// whether it came back.
    /// </summary>
    public bool ApplyRevive( BattleAbilityEffect effect, float health, float fxScale, bool keepEffects ) {
        // Returns false for a living character or when a listener of the revive request sets
        // cancel; otherwise the character is revived, shown alive and announced.
        if( !isDead ) {
            return false;
        }
        bool cancel = false;
        BattleEvents.CharacterReviveRequested( this, ref cancel );
        if( cancel ) {
            return false;
        }
        Revive( effect == null ? null : effect.SourceCharacter, effect == null ? null : effect.SourceAbility, health );
        isVisuallyDead = false;
        BattleEvents.CharacterRevived( this );
        return true;
    }

    /// <summary>
    /// Counts a dead character as alive again, leaving its health as it is.
    /// </summary>
    public void Reanimate() {
        isDead = false;
        isVisuallyDead = false;
        bm.CharacterReanimated( this );
    }

    /// <summary>
    /// Applies a status effect described by its model values: stacks are its rounds (the
    /// StatusEffect_ class of the type, or one counted down at every round end when there is
    /// none). Listeners of BattleEvents.OnStatusEffectAdded may cancel it.
    /// </summary>
    public void ApplyEffect( BattleAbilityEffect effect, EffectTypes type, int nameId, int stacks, float potency = 0f, bool isNegative = false, bool isDispellable = false, bool isVisible = false, string iconOverride = "", string fxOverride = "" ) {
        // A dead character takes only Revive effects, and Mesmerize blocks only negative ones.
        if( ( isDead && type != EffectTypes.Revive ) || ( isNegative && HasStatusEffect( EffectTypes.Mesmerize ) ) ) {
            return;
        }

        CharacterManager source = effect == null ? null : effect.SourceCharacter;
        // Without an effect, the source GUID is empty and the ability and account ids are 0; null
        // overrides become empty strings.
        BattleStatusEffectModel model = new BattleStatusEffectModel {
            Id = Guid.NewGuid(),
            Type = type,
            Source = source == null ? Guid.Empty : source.BattleCharacterGuid,
            Target = BattleCharacterGuid,
            SourceAbility = effect == null || effect.SourceAbility == null || effect.SourceAbility.AbilityRef == null ? 0 : effect.SourceAbility.AbilityRef.ID,
            SourceAccount = effect == null ? 0 : effect.TeamId,
            Stacks = stacks,
            Potency = potency,
            NameId = nameId,
            IsNegative = isNegative,
            IsDispellable = isDispellable,
            IsVisible = isVisible,
            IconOverride = iconOverride ?? string.Empty,
            FXOverride = fxOverride ?? string.Empty
        };

        ApplyEffect( model, effect );
    }

    /// <summary>
    /// Applies a status effect from its model (see the overload above).
    /// </summary>
    public void ApplyEffect( BattleStatusEffectModel model ) {
        ApplyEffect( model, null );
    }

    /// <summary>
    /// The shared path for model-driven effects. The source is the effect's character or, without
    /// one, looked up by the model's source GUID; the target is always this character.
    /// </summary>
    void ApplyEffect( BattleStatusEffectModel model, BattleAbilityEffect effect ) {
        if( bm == null ) {
            bm = BattleManager.Instance;
        }
        CharacterManager source = effect != null ? effect.SourceCharacter : BattleManager.GetCharacterManager( model.Source );
        model.Target = BattleCharacterGuid;

        bool cancel = false;
        // Listeners of the global added event may cancel before any component exists.
        BattleEvents.StatusEffectAdded( model, ref cancel );
        if( cancel ) {
            return;
        }

        string className = "StatusEffect_" + model.Type;
        // With no class named for the type, a generic timed effect is used in its place.
        if( Type.GetType( className ) == null ) {
            className = "StatusEffect_Timed_EveryRound";
        }
        var se = (StatusEffect)gameObject.AddComponent( className );
        se.Source = source;
        se.Target = this;
        se.Type = model.Type;
        // The model's stacks become the effect's duration in rounds.
        se.Duration = model.Stacks;
        se.Potency = model.Potency;
        se.Multiplier = effect == null ? 0f : effect.Multiplier;
        se.Negative = model.IsNegative;
        se.AbilityRef = effect != null ? effect.SourceAbility : BattleManager.GetBattleAbility( source, model.SourceAbility );
        se.Data = model;

        se.Init();

        // A refused effect is destroyed; an accepted one is listed here and in the model, and it
        // is activated only if StatusEffectAdded listeners left it in the list.
        if( se.PreApply( this ) ) {
            ActiveEffects.Add( se );
            CachedCharacter.StatusEffects.Add( model );
            bm.StatusEffectAdded( this, se );

            if( ActiveEffects.Contains( se ) ) {
                se.Activate();
                model.HasActivated = true;
            }

            StatusEffectApplied( this, se );
            BattleEvents.StatusEffectApplied( se );
        } else {
            Destroy( se );
        }
    }

    /// <summary>
    /// Takes the character out of the battle: its abilities and world object go.
    /// </summary>
    public void Unload() {
        // OnCleanup and Clean both need the world object, so they run before it is destroyed and
        // set to null.
        OnCleanup();
        Clean();
        if( WorldObject != null ) {
            Destroy( WorldObject );
            WorldObject = null;
        }
        BattleEvents.CharacterUnloaded( this );
    }
    #endregion

}
