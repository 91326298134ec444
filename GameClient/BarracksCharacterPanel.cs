/*
 * Shows one character in the barracks panel: its name and flavor, ability icons, equipped item
 * slots, stats and boost progress, the train, boost, upgrade and hire buttons, and its 3D model.
 * SetCharacterInfo starts SetCharacterInfo_Sequence, which fills the UI, starts the UpdateInfo
 * polling loop once, and may request a model from AssetManager. The static OnCharacterModelLoaded
 * callback forwards the result through ActiveInstance to OnCharacterModelLoaded_local. That method
 * either shows the model at once or runs PlayEvolutionSequence to cross-fade from the old model.
 * Account events subscribed in Start re-run the sequence. Passes are serialized by ReadyToLoad and
 * compared against the last shown character through activeId and activeEvolution.
 */
using UnityEngine;
using System.Collections;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

public class BarracksCharacterPanel : MonoBehaviour
{
    /// <summary>
    /// Tabs.None is stored only for characters the account does not own, and SetActiveTab shows the
    /// abilities tab for it through its default case.
    /// </summary>
    public enum Tabs
    {
        None,
        Abilities,
        Equipment
    }

    public UILabel _name;
    public UILabel _flavor;
    public UILabel _level;
    /// <summary>
    /// Set by UpdateBoost to the gold needed for the next level, or to the level-cap message.
    /// </summary>
    public UILabel _tnl;
    public UILabel _stats;

    public UISprite _characterType;

    public UISprite _ability1Icon;
    public UISprite _ability2Icon;
    public UISprite _ability3Icon;

    public UILabel _ability1APCost;
    public UILabel _ability2APCost;
    public UILabel _ability3APCost;

    public UISlider _experienceBar;
    public UISlider _trainingProgress;

    /// <summary>
    /// These four buttons are shown or hidden by the UpdateInfo loop. After an evolution they are
    /// shrunk and then scaled back in one after another.
    /// </summary>
    public BarracksCharacterPanelButton _boostCharacter;
    public BarracksCharacterPanelButton _upgradeCharacter;
    public BarracksCharacterPanelButton _trainFighter;
    public BarracksCharacterPanelButton _finishTraining;

    public UILabel _upgradeCharacterText;
    public UILabel _upgradeCharacterLevel;
    public UISprite _upgradeCharacterBG;

    public UILabel _finishTrainingCost;

    public UILabel _trainingTime;
    public UILabel _trainingBarText;
    public UILabel _trainingCurrencyCost;
    public UILabel _trainingTimeCost;

    public UISlicedSprite _boostCharacterBGEnabled;
    public UISlicedSprite _boostCharacterBGDisabled;

    public UISprite _levelUp_Burst;
    public UISprite _levelUp_Text;

    /// <summary>
    /// Exactly one of these two is active in the owned branch of UpdateInfo, chosen by the level
    /// cap. _boostEnabled is also shaken when a boost event arrives.
    /// </summary>
    public GameObject _boostEnabled;
    public GameObject _boostDisabled;

    public GameObject AbilitiesTab;
    public GameObject EquipmentTab;
    public GameObject AbilitiesTabOverlay;
    public GameObject EquipmentTabOverlay;
    public UISprite _Item1Base;
    public UISprite _Item2Base;
    public UISprite _Item3Base;
    public UISprite _Item1Icon;
    public UISprite _Item2Icon;
    public UISprite _Item3Icon;
    public UISlicedSprite AbilitiesTab_EquipmentTabHeaderBg;
    public UILabel AbilitiesTab_EquipmentTabHeaderText;

    public GameObject PurchaseButton;
    public UILabel purchaseButtonCost;
    public UILabel purchaseButtonText;
    public UILabel unlocksAtText;
    public UISprite unlocksAtBG;

    public GameObject CharacterPanelButtons_Right; // these two contain all the buttons that need to be hidden during evolution sequence
    public GameObject CharacterPanelButtons_Center;

    /// <summary>
    /// Parent of every loaded character model. Its ScreenRaycaster, if present, gets its camera
    /// list reset on each load.
    /// </summary>
    public Transform CharacterModel;

    /// <summary>
    /// Assigned by SetCharacterInfo before its null check. Every Account event handler compares its
    /// CharacterID with the incoming id.
    /// </summary>
    [HideInInspector]
    public CharacterData cachedCharacterData;
    [HideInInspector]
    public bool isEvolving;

    /// <summary>
    /// Set true when UpdateInfo starts and not cleared in this class, so later passes never start a
    /// second polling loop.
    /// </summary>
    private bool coroutineActive = false;
    /// <summary>
    /// activeId and activeEvolution hold the id and evolution of the previous pass. Both start at
    /// -1, so the first pass always takes the reload branch. For example, a first call for
    /// character 5 at evolution 0 sees -1 != 5.
    /// </summary>
    private int activeId = -1;
    private int activeEvolution = -1;
    private Tabs activeTab;

    /// <summary>
    /// Static, so it outlives the panel. OnDestroy saves the current tab into it, and the next
    /// panel's first pass restores it.
    /// </summary>
    public static Tabs cachedActiveTab = Tabs.Abilities;

    public GameObject activeCharacterModel;

    /// <summary>
    /// Set in Start. The static model-load callback forwards through it, and
    /// SetCharacterInfo_Sequence waits until it is set.
    /// </summary>
    public static BarracksCharacterPanel ActiveInstance;

	/// <summary>
	/// A positive value replaces the active skin in the next prefab name, then resets to 0 once
	/// that load has been requested.
	/// </summary>
	public int previewSkin = 0;
	
	/// <summary>
	/// Forces the reload branch even when id and evolution match the previous pass. It is cleared
	/// inside that branch.
	/// </summary>
	public bool ForceReloadModal = false;

	//this is to check if we need to fire off the trainingfinished event
	private int lastCharacterLoaded = 0;

    /// <summary>
    /// The Account and AssetManager events are static, so they keep this panel referenced until
    /// OnDestroy removes the same five handlers. The loading bar and level-up sprites start hidden
    /// and appear only during a load or LevelUp_Sequence.
    /// </summary>
    void Start()
    {
        Account.CharacterLevelModified += OnCharacterLevelModified;
        Account.CharacterBoostModified += OnCharacterBoostModified;
        Account.CharacterEvolutionModified += OnCharacterEvolutionModified;
        Account.CharacterSkinModified += OnCharacterSkinModified;
        AssetManager.AssetProgressUpdated += OnAssetProgressUpdated;
        ActiveInstance = this;

		
        LoadingBar.gameObject.SetActive(false);

        _levelUp_Burst.alpha = 0.0f;
        _levelUp_Text.alpha = 0.0f;
    }
	
    void OnDestroy()
    {
        Account.CharacterLevelModified -= OnCharacterLevelModified;
        Account.CharacterBoostModified -= OnCharacterBoostModified;
        Account.CharacterEvolutionModified -= OnCharacterEvolutionModified;
        Account.CharacterSkinModified -= OnCharacterSkinModified;
        AssetManager.AssetProgressUpdated -= OnAssetProgressUpdated;
        // Saves the tab so the next panel instance reopens on it.
        cachedActiveTab = activeTab;
    }

    /// <summary>
    /// Refreshes with loadModel true. Because activeEvolution still holds the old evolution, the
    /// sequence sets isEvolving and the loaded model goes through PlayEvolutionSequence.
    /// </summary>
    private void OnCharacterEvolutionModified(int id)
    {
        if (id == cachedCharacterData.CharacterID)
        {
            SetCharacterInfo(cachedCharacterData, true);
        }
    }

    /// <summary>
    /// Only the stats and level text change here. No sequence runs and no model is reloaded.
    /// </summary>
    private void OnCharacterBoostModified(int id)
    {
        if (id == cachedCharacterData.CharacterID)
        {
            UpdateBoost();
            iTween.ShakeScale(_boostEnabled, Vector3.one * 0.15f, 0.1f);
        }
    }

    /// <summary>
    /// The refresh pass may wait on ReadyToLoad, while the level-up animation starts at once. The
    /// two run side by side.
    /// </summary>
    private void OnCharacterLevelModified(int id)
    {
        if (id == cachedCharacterData.CharacterID)
        {
            SetCharacterInfo(cachedCharacterData);
            StartCoroutine(LevelUp_Sequence());
        }
    }

    /// <summary>
    /// Refreshes with loadModel true and spawns the skin-change particle at a fixed local offset
    /// under the model's parent. Whether a new model is actually loaded is decided by the id,
    /// evolution and ForceReloadModal check in SetCharacterInfo_Sequence.
    /// </summary>
    public void OnCharacterSkinModified(int id)
    {
        if(id == cachedCharacterData.CharacterID)
        {
            SetCharacterInfo(cachedCharacterData, true);
            GameObject ps;
            ps = DisplayUtils.LoadUIParticle("Char_SkinChange", CharacterModel.transform.parent, new Vector3(-406, -252, 828)).gameObject;
        }	
    }

    public void SetCharacterInfo(CharacterData theCharacter)
    {
        SetCharacterInfo(theCharacter, false);
    }

    /// <summary>
    /// The argument is cached before the null check, so a null call also leaves cachedCharacterData
    /// null.
    /// </summary>
    public void SetCharacterInfo(CharacterData theCharacter, bool loadModel)
    {
        cachedCharacterData = theCharacter;

        if (cachedCharacterData == null)
        {
            DisplayUtils.LogError("BarracksCharacterPanel.SetCharacterInfo : Character is null.");
            return;
        }

        // Each call starts its own coroutine, and queued ones wait on ReadyToLoad. A queued pass
        // reads cachedCharacterData after waiting, so it uses whatever character was cached last,
        // not necessarily the one passed to its own call.
        StartCoroutine(SetCharacterInfo_Sequence(loadModel));
    }

	
	/// <summary>
	/// Starts true so the first pass runs without waiting.
	/// </summary>
	public bool ReadyToLoad = true;
    /// <summary>
    /// Loads are serialized through ReadyToLoad: each pass clears it and only a finished load, a
    /// skipped load or the end of an evolution sequence sets it back, so a pass whose asset load
    /// never calls back leaves every later call waiting here.
    /// </summary>
    IEnumerator SetCharacterInfo_Sequence(bool loadModel)
    {
        // SetCharacterInfo can be called before Start has run, so the pass waits for a registered
        // panel.
        while (ActiveInstance == null)
        {
            yield return new WaitForSeconds(0.1f);
        }

        while (!ReadyToLoad)
        {
            yield return new WaitForSeconds(0.1f);
        }

        // Claims the single load slot. Every path below either releases it or hands it to the
        // model-load callback.
        ReadyToLoad = false;
		
		//if this is a new character, update the flag
		if(lastCharacterLoaded != cachedCharacterData.CharacterID){
			isTraining = cachedCharacterData.IsTraining;
		}

		//update the cached Character
		
		lastCharacterLoaded = cachedCharacterData.CharacterID;

        // cache metadata information
        Character character = cachedCharacterData.GetMetadata();
        Evolution evolution = cachedCharacterData.GetEvolution();
        TorlaNex.MightAndMayhem.Client.Data.Ability[] abilities = cachedCharacterData.GetAbilities();

        // populate common character panel info
        _name.text = evolution.Name;
        _flavor.text = evolution.Flavor;

        DisplayUtils.SetCharacterTypeIcon(cachedCharacterData.CharacterID, _characterType);
        // Up to three abilities are shown. A FighterAbility with APCost 3 shows "3 AP", and any
        // other type shows "Trait". Icons and labels past the array length are not touched here.
        if (abilities.Length > 0)
        {
            TorlaNex.MightAndMayhem.Client.Data.Ability ability = abilities[0];
            DisplayUtils.SetAbilityIcon(ability, _ability1Icon);
            if (ability.AbilityType == AbilityTypes.FighterAbility)
            {
                _ability1APCost.text = ability.APCost.ToString() + " AP";
            }
            else
            {
                _ability1APCost.text = "Trait";
            }
        }

        if (abilities.Length > 1)
        {
            TorlaNex.MightAndMayhem.Client.Data.Ability ability = abilities[1];
            DisplayUtils.SetAbilityIcon(ability, _ability2Icon);
            if (ability.AbilityType == AbilityTypes.FighterAbility)
            {
                _ability2APCost.text = ability.APCost.ToString() + " AP";
            }
            else
            {
                _ability2APCost.text = "Trait";
            }
        }
        if (abilities.Length > 2)
        {
            TorlaNex.MightAndMayhem.Client.Data.Ability ability = abilities[2];
            DisplayUtils.SetAbilityIcon(ability, _ability3Icon);
            if (ability.AbilityType == AbilityTypes.FighterAbility)
            {
                _ability3APCost.text = ability.APCost.ToString() + " AP";
            }
            else
            {
                _ability3APCost.text = "Trait";
            }
        }

        // EquippedItem slots populate
        if (cachedCharacterData.EquippedItems == null)
            cachedCharacterData.EquippedItems = new System.Collections.Generic.List<int>();

        // 1st Slot
        if (cachedCharacterData.EquippedItems.Count > 0 && GameMetadata.Items.ContainsKey(cachedCharacterData.EquippedItems[0]))
        {
            Item item = GameMetadata.Items[cachedCharacterData.EquippedItems[0]];
            _Item1Icon.enabled = true;
            DisplayUtils.SetItemIcon(item.ID, _Item1Icon);
        }
        else
        {
            _Item1Icon.enabled = false;
            if (cachedCharacterData.ItemSlots() > 0)
            {
                _Item1Base.spriteName = "UnknownIcon";
            }
            else
            {
                _Item1Base.spriteName = "CraftingItem_Locked";
            }
        }

        // 2nd Slot
        if (cachedCharacterData.EquippedItems.Count > 1 && GameMetadata.Items.ContainsKey(cachedCharacterData.EquippedItems[1]))
        {
            Item item = GameMetadata.Items[cachedCharacterData.EquippedItems[1]];
            _Item2Icon.enabled = true;
            DisplayUtils.SetItemIcon(item.ID, _Item2Icon);
        }
        else
        {
            _Item2Icon.enabled = false;
            if (cachedCharacterData.ItemSlots() > 1)
            {
                _Item2Base.spriteName = "UnknownIcon";
            }
            else
            {
                _Item2Base.spriteName = "CraftingItem_Locked";
            }
        }

        // 3rd Slot
        if (cachedCharacterData.EquippedItems.Count > 2 && GameMetadata.Items.ContainsKey(cachedCharacterData.EquippedItems[2]))
        {
            Item item = GameMetadata.Items[cachedCharacterData.EquippedItems[2]];
            _Item3Icon.enabled = true;
            DisplayUtils.SetItemIcon(item.ID, _Item3Icon);
        }
        else
        {
            _Item3Icon.enabled = false;
            if (cachedCharacterData.ItemSlots() > 2)
            {
                _Item3Base.spriteName = "UnknownIcon";
            }
            else
            {
                _Item3Base.spriteName = "CraftingItem_Locked";
            }
        }

        UpdateBoost();


        if(cachedCharacterData == null || !Account.HasCharacter(cachedCharacterData.CharacterID))
        {
            activeTab = Tabs.None;
        }
        
        // Restores the shared tab. SetActiveTab turns Equipment into Abilities for a character the
        // account does not own.
        SetActiveTab(cachedActiveTab);

        // UpdateInfo loops for the panel's lifetime and reads cachedCharacterData on every pass,
        // so it starts only once.
        if (coroutineActive == false)
        {
            StartCoroutine(UpdateInfo());
        }

        yield return new WaitForSeconds(0.1f); // this allows the info to popoulate before we exit the coroutine

        // Evolving means either the same character came back with a different evolution (id 5
        // going from evolution 0 to 1), or the previously shown id equals this character's
        // positive LinkedFighterId.
        isEvolving = false;

        if (activeId == cachedCharacterData.CharacterID && activeEvolution != cachedCharacterData.Evolution)
        {
            isEvolving = true;
        }
        if (activeId == character.LinkedFighterId && activeId > 0)
        {
            isEvolving = true;
        }

        // activeId and activeEvolution still hold the previous pass's values here, since they are
        // updated only at the end of the pass.
        if (activeId != cachedCharacterData.CharacterID || activeEvolution != cachedCharacterData.Evolution || ForceReloadModal)
        {
            // During an evolution the old model is kept, so PlayEvolutionSequence can fade from it
            // and destroy it afterwards.
            if (isEvolving == false)
            {
                if (activeCharacterModel != null || loadModel == false)
                {
                    Destroy(activeCharacterModel);
                }
            }
			
            if(loadModel || ForceReloadModal)
            {
				// Clearing isTraining stops the next UpdateInfo poll from treating a freshly
				// loaded deployable character as having just finished training, which would play
				// the training particle.
				isTraining = false;
                // The bar appears only if the load takes longer than one second.
                StartCoroutine(EnableLoadingBar());
                // The prefab name is the bundle filename without ".selrolin", lowercased, then "e", the
                // evolution PrefabID, "_", the skin, and "_d". For example a bundle "Knight.selrolin"
                // with PrefabID 2 and skin 1 gives "knighte2_1_d". A positive previewSkin takes
                // the place of the active skin for this one load.
                string charPrefab = AssetManager.GetBundleInfo(character.AssetBundleID).Filename.Replace(".selrolin", string.Empty).ToLower() + "e" + (evolution.PrefabID).ToString() + "_" + ((previewSkin > 0) ? previewSkin : cachedCharacterData.ActiveSkinPackage) + "_d";

				// ReadyToLoad stays false until OnCharacterModelLoaded_local or the evolution
				// sequence releases it.
				AssetManager.LoadAsset(charPrefab, character.AssetBundleID, OnCharacterModelLoaded);
                
				if(previewSkin > 0)
                {
                    Debug.Log("loading Preview Skin");
                    previewSkin = 0;
                }
            }
            else
            {
                // No load was requested, so the slot is released at once.
                ReadyToLoad = true;
            }
            ForceReloadModal = false;
        }
        else
        {
            // Same character and evolution with no forced reload: the current model stays.
            ReadyToLoad = true;
        }
        
        // Re-applied on every pass, because ownership or deployability may have changed without a
        // model reload.
        UpdateActiveModelMaterial();

        activeId = cachedCharacterData.CharacterID;
        activeEvolution = cachedCharacterData.Evolution;
    }

    /// <summary>
    /// Equipment is allowed only for an owned character. Otherwise the method recurses with
    /// Abilities and returns early, so activeTab and cachedActiveTab record Abilities. None is
    /// stored as passed, while the abilities tab is shown.
    /// </summary>
    public void SetActiveTab(Tabs tab)
    {
        switch (tab)
        {
            case Tabs.Abilities:
                ActivateAbilitiesTab();
                break;

            case Tabs.Equipment:
                if(cachedCharacterData == null || !Account.HasCharacter(cachedCharacterData.CharacterID))
                {
                    SetActiveTab(Tabs.Abilities);
                    return;
                }
                else
                {
                    ActivateEquipmentTab();
                }
                break;

            default:
                ActivateAbilitiesTab();
                break;
        }
        activeTab = tab;
        cachedActiveTab = tab;
    }

    private void ActivateAbilitiesTab()
    {
        AbilitiesTab.SetActive(true);
        EquipmentTab.SetActive(false);

        AbilitiesTabOverlay.SetActive(true);
        EquipmentTabOverlay.SetActive(false);

        // The equipment header on the abilities tab is shown only for an owned character.
        if (cachedCharacterData == null || !Account.HasCharacter(cachedCharacterData.CharacterID))
        {
            AbilitiesTab_EquipmentTabHeaderBg.enabled = false;
            AbilitiesTab_EquipmentTabHeaderText.enabled = false;
        }
        else
        {
            AbilitiesTab_EquipmentTabHeaderBg.enabled = true;
            AbilitiesTab_EquipmentTabHeaderText.enabled = true;
        }
    }

    private void ActivateEquipmentTab()
    {
        AbilitiesTab.SetActive(false);
        EquipmentTab.SetActive(true);

        AbilitiesTabOverlay.SetActive(false);
        EquipmentTabOverlay.SetActive(true);
    }

    /// <summary>
    /// Stats are floored before display, so a Defense of 12.7 shows as 12. At or above
    /// Account.CharacterLevelCap the progress bar is set to 0 and the cap text is shown.
    /// </summary>
    private void UpdateBoost()
    {
        if (cachedCharacterData == null)
        {
            DisplayUtils.LogError("BarracksCharacterPanel.SetCharacterInfo : Character is null.");
            return;
        }

        _stats.text = DisplayUtils.GetStatIcon(StatTypes.Defense) + " " + Mathf.Floor(cachedCharacterData.GetDefense()).ToString() + " " + DisplayUtils.GetStatIcon(StatTypes.Offense) + " " + Mathf.Floor(cachedCharacterData.GetOffense()).ToString();
        _level.text = "level " + cachedCharacterData.Level.ToString();

        if (cachedCharacterData.Level < Account.CharacterLevelCap)
        {
            _tnl.text = cachedCharacterData.GetBoostToNextLevel() + DisplayUtils.GetCurrencyIcon(CurrencyTypes.Gold) + " to Level " + (cachedCharacterData.Level + 1).ToString();
            _experienceBar.sliderValue = cachedCharacterData.GetBoostRatioToNextLevel();
        }
        else
        {
            _tnl.text = "Level Cap Reached";
            _experienceBar.sliderValue = 0;
        }
    }
    
	/// <summary>
	/// Cleared by the load callback. A load that finishes within the one-second delay never shows
	/// the bar.
	/// </summary>
	bool needsLoadingBar = false;
    IEnumerator EnableLoadingBar()
    {
		needsLoadingBar = true;

        yield return new WaitForSeconds(1.0f);

        if(needsLoadingBar){
			LoadingBar.gameObject.SetActive(true);
		}
    }
    
    public UISlider LoadingBar;
    /// <summary>
    /// Progress is applied only while the bar is visible in the hierarchy.
    /// </summary>
    void OnAssetProgressUpdated(AssetDownloadProgressInfo info)
    {
        if (LoadingBar != null && LoadingBar.gameObject.activeInHierarchy)
        {
            LoadingBar.sliderValue = info.Progress;
        }
    }

    /// <summary>
    /// Static so the asset request does not hold this instance. The result goes to whichever panel
    /// is currently ActiveInstance and is dropped when none is registered.
    /// </summary>
    static void OnCharacterModelLoaded(GameObject obj)
    {
        if (ActiveInstance != null)
        {
            ActiveInstance.OnCharacterModelLoaded_local(obj);
        }
    }

    void OnCharacterModelLoaded_local(GameObject obj)
    {
        // On a failed load the loading bar is hidden and ReadyToLoad is set so later
        // SetCharacterInfo calls can run.
        if (obj == null)
        {
            DisplayUtils.LogError("BarracksCharacterPanel.OnCharacterModelLoaded : Failed to load Character Id [" + cachedCharacterData.CharacterID + "] Evolution [" + cachedCharacterData.Evolution + "] from Asset Bundle ID [" + cachedCharacterData.GetMetadata().AssetBundleID + "]");
            needsLoadingBar = false;
            LoadingBar.gameObject.SetActive(false);
            ReadyToLoad = true;
            return;
        }

		needsLoadingBar = false;
        LoadingBar.gameObject.SetActive(false);

        Transform objTransform = obj.transform;
        // Setting Transform.parent keeps the world transform, so localScale changes when the model
        // is reparented. Particle start sizes are multiplied by the old-to-new ratio, then the
        // original local scale is restored. For example, a scale of 1 that becomes 0.01 under the
        // parent multiplies startSize by 100.
        Vector3 scale = new Vector3(objTransform.localScale.x, objTransform.localScale.y, objTransform.localScale.z);

        objTransform.parent = CharacterModel;
		
		//when we load a new character, we need to 
		//ensure that the parent's screenraycaster is
		//still referncing the camera
		
		ScreenRaycaster parentScreenRaycaster = CharacterModel.gameObject.GetComponent<ScreenRaycaster>();
		if(parentScreenRaycaster != null)
		{
			parentScreenRaycaster.Cameras = new Camera[] { iDisplayManager.rootCamera.GetComponent<Camera>() };
		}
		
        // Every model sits at the parent's origin, half a unit down. The evolution sequence uses
        // the same -0.5 height.
        objTransform.localEulerAngles = Vector3.zero;
        objTransform.localPosition = Vector3.down * .5f;
        
        ParticleSystem[] particles = obj.GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < particles.Length; i++)
        {
            particles[i].startSize *= scale.x / objTransform.localScale.x;
        }

        objTransform.localScale = scale;

        // The layer is set on the root and then on all children. Character 5 at evolution 2 gets
        // the name "c5e2".
        obj.layer = LayerMask.NameToLayer("UI");
        obj.name = "c" + cachedCharacterData.CharacterID + "e" + cachedCharacterData.Evolution;
        DisplayUtils.SetLayerRecursively(objTransform, "UI");

		//everything that is an "Elite" character gets the stuff moving in the background
		if(cachedCharacterData.IsElite())
		{
			BarracksHeroGlow heroGlow = obj.GetComponent<BarracksHeroGlow>();
	
			if(heroGlow == null)
			{
				obj.AddComponent<BarracksHeroGlow>();
			}
		}

        // In the evolution path ReadyToLoad stays false until PlayEvolutionSequence or its
        // fallback swap finishes.
        if (isEvolving)
        {
            StartCoroutine(PlayEvolutionSequence(obj));
        }
        else
        {
            activeCharacterModel = obj;
            UpdateActiveModelMaterial();
            
            ReadyToLoad = true;
        }
    }

    /// <summary>
    /// An owned character is ghosted when not deployable and drawn normally when deployable. A
    /// character the account does not own is drawn locked. Reading Renderer.material gives each
    /// renderer its own material instance.
    /// </summary>
    private void UpdateActiveModelMaterial()
    {
        if (cachedCharacterData == null)
        {
            return;
        }

        if (activeCharacterModel == null)
        {
            return;
        }

        if (Account.HasCharacter(cachedCharacterData.CharacterID))
        {
            SkinnedMeshRenderer[] smrs = activeCharacterModel.GetComponentsInChildren<SkinnedMeshRenderer>();
            foreach (SkinnedMeshRenderer smr in smrs)
            {
                if (cachedCharacterData.IsDeployable == false)
                {
                    CharacterShaderFunctions.SetGhosted(smr.material);
                }
                else
                {
                    CharacterShaderFunctions.SetNormal(smr.material, cachedCharacterData.GetMetadata());
                }
            }
        }
        else
        {
            SkinnedMeshRenderer[] smrs = activeCharacterModel.GetComponentsInChildren<SkinnedMeshRenderer>();
            foreach (SkinnedMeshRenderer smr in smrs)
            {
                CharacterShaderFunctions.SetLocked(smr.material);
            }
        }
    }

    /// <summary>
    /// Resets each renderer to the normal material, then sets _Fresnel_Trans_Intensity to 1 - value
    /// where the shader has that property. A value of 1 gives 0 and -1 gives 2. The evolution
    /// sequence uses 1 for the visible model and -1 for the hidden one.
    /// </summary>
    public void SetOpacity(GameObject obj, float value, Character character)
    {
        if (obj == null)
        {
            return;
        }

        SkinnedMeshRenderer[] smrs = obj.GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach (SkinnedMeshRenderer smr in smrs)
        {
            Material m = smr.material;
            CharacterShaderFunctions.SetNormal(m, character);

            if (smr.material.HasProperty("_Fresnel_Trans_Intensity"))
            {
                smr.material.SetFloat("_Fresnel_Trans_Intensity", 1 - value);
            }
        }
    }
    /// <summary>
    /// Toggles only the skinned mesh renderers. Other renderers and particles are left as they are.
    /// </summary>
    public void SetVisiblity(GameObject obj, bool isVisible)
    {
        if (obj == null)
        {
            return;
        }
        
        SkinnedMeshRenderer[] smrs = obj.GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach (SkinnedMeshRenderer smr in smrs)
        {
            smr.enabled = isVisible;
        }
    }

    private bool isTraining;
    /// <summary>
    /// Polls every 0.1 s, indefinitely. Since it re-reads cachedCharacterData on each pass, the
    /// buttons follow whichever character was set last.
    /// </summary>
    IEnumerator UpdateInfo()
    {
        coroutineActive = true;
        while (true)
        {
            // this coroutine handles updating the display for character specific button 

            Character character = cachedCharacterData.GetMetadata();
            
            if (Account.HasCharacter(cachedCharacterData.CharacterID))
            {
                PurchaseButton.SetActive(false);
                _upgradeCharacter.gameObject.SetActive(true);
                _boostCharacter.gameObject.SetActive(true);
                if (cachedCharacterData.Level >= Account.CharacterLevelCap)
                {
                    _boostEnabled.SetActive(false);
                    _boostDisabled.SetActive(true);
                }
                else
                {
                    _boostEnabled.SetActive(true);
                    _boostDisabled.SetActive(false);
                }
                
                _trainingBarText.text = "training:";
                _trainingTimeCost.text = "training time: " + DisplayUtils.ConvertSecondsToTimeString(cachedCharacterData.TrainingTimeCost);

                _trainingCurrencyCost.text = DisplayUtils.GetCurrencyIcon(CurrencyTypes.Diamond) + cachedCharacterData.TrainingCurrencyCost.ToString();

                // Three training states. Deployable hides all training controls and, if the
                // previous poll saw training, refreshes the material and plays the finish particle
                // once. A CompletionTime of DataUtils.MaxValue means training has not started, so
                // only the train button shows. Otherwise training is in progress.
                if (cachedCharacterData.IsDeployable)
                {
                    _trainFighter.gameObject.SetActive(false);
                    _finishTraining.gameObject.SetActive(false);
                    _trainingProgress.gameObject.SetActive(false);
                    
					if(isTraining){
						isTraining = false;
						
						if(activeCharacterModel != null){
							UpdateActiveModelMaterial();
						  	DisplayUtils.LoadUIParticle("Char_Training", activeCharacterModel.transform.parent.parent.parent, new Vector3(-108.5f, -360, 828.5f));
						}
					}
                }
                else if (cachedCharacterData.CompletionTime == DataUtils.MaxValue)
                {
                    _trainFighter.gameObject.SetActive(true);
                    _finishTraining.gameObject.SetActive(false);
                    _trainingProgress.gameObject.SetActive(false);
                }
                else
                {
                    isTraining = true;
                    
					_trainFighter.gameObject.SetActive(false);
                    _trainingTime.text = DisplayUtils.ConvertSecondsToTimeString(cachedCharacterData.TrainingTimeRemaining);
                    _finishTraining.gameObject.SetActive(true);
                    _finishTrainingCost.text = cachedCharacterData.FinishTrainingCost.ToString() + DisplayUtils.GetCurrencyIcon(CurrencyTypes.Dust);
                    _trainingProgress.gameObject.SetActive(true);
                    // Progress is the elapsed fraction: a cost of 600 s with 150 s remaining gives
                    // 1 - 150/600 = 0.75.
                    _trainingProgress.sliderValue = 1 - (float)cachedCharacterData.TrainingTimeRemaining / (float)cachedCharacterData.TrainingTimeCost;
                }

                unlocksAtText.enabled = false;
                unlocksAtBG.enabled = false;

                // With an upgrade available, three buttons share the row: boost moves to x 60 and
                // its backgrounds narrow to 180. Without one, boost sits at x -30 with width 230.
                // The upgrade button looks active only once Level reaches GetNextEvolutionLevel.
                // Until then it shows the required level, and the text is raised by 10.
                if (character.CanEvolve(cachedCharacterData.Evolution))
                {
                    _upgradeCharacter.gameObject.SetActive(true);
                    Transform theTransform = _boostCharacter.transform;
                    theTransform.localPosition = new Vector3(60, theTransform.localPosition.y, theTransform.localPosition.z); // this moves 2 buttons to accommodate third button
                    theTransform = _boostCharacterBGEnabled.transform;
                    theTransform.localScale = new Vector3(180, theTransform.localScale.y, theTransform.localScale.z); // this changes button size to accommodate smaller boost button
                    theTransform = _boostCharacterBGDisabled.transform;
                    theTransform.localScale = new Vector3(180, theTransform.localScale.y, theTransform.localScale.z);

                    if (cachedCharacterData.Level >= character.GetNextEvolutionLevel(cachedCharacterData.Evolution))
                    {
                        _upgradeCharacterLevel.text = "";
                        _upgradeCharacterText.transform.localPosition = new Vector3(0, 0, 15);
                        _upgradeCharacterBG.spriteName = "9slice_button";
                    }
                    else
                    {
                        _upgradeCharacterLevel.text = "@ Level " + character.GetNextEvolutionLevel(cachedCharacterData.Evolution);
                        _upgradeCharacterText.transform.localPosition = new Vector3(0, 10, 15);
                        _upgradeCharacterBG.spriteName = "button_inactive";
                    }
                }
                else
                {
                    _upgradeCharacter.gameObject.SetActive(false);
                    Transform theTransform = _boostCharacter.transform;
                    theTransform.localPosition = new Vector3(-30, theTransform.localPosition.y, theTransform.localPosition.z); // this moves 2 buttons to accommodate third button
                    theTransform = _boostCharacterBGEnabled.transform;
                    theTransform.localScale = new Vector3(230, theTransform.localScale.y, theTransform.localScale.z); // this changes button size to accommodate smaller boost button
                    theTransform = _boostCharacterBGDisabled.transform;
                    theTransform.localScale = new Vector3(230, theTransform.localScale.y, theTransform.localScale.z);
                }
            }
            else // character is not owned
            {
                _trainFighter.gameObject.SetActive(false);
                _finishTraining.gameObject.SetActive(false);
                _trainingProgress.gameObject.SetActive(false);
                _trainingTimeCost.text = "";
                _boostCharacter.gameObject.SetActive(false);
                _upgradeCharacter.gameObject.SetActive(false);
                
                // With StartingLevel 8 and CastleLevel 6 the offset is 2, so only the unlock text
                // shows. At 7 against 6 it is 1, which adds an early purchase for Dust. At 0 or
                // below the hire button shows, costing PurchaseCost in its currency for elite
                // characters and free otherwise.
                int levelOffset = character.StartingLevel - Account.CastleLevel;

                if (levelOffset > 1)
                {
                    PurchaseButton.SetActive(false);
                    unlocksAtText.enabled = true;
                    unlocksAtBG.enabled = true;
                    unlocksAtText.text = "Unlocks at Castle Rank " + character.StartingLevel;
                }
                else if (levelOffset > 0)
                {
                    PurchaseButton.SetActive(true);
                    unlocksAtText.enabled = true;
                    unlocksAtBG.enabled = true;
                    unlocksAtText.text = "Unlocks at Castle Rank " + character.StartingLevel;
                    purchaseButtonCost.text = DisplayUtils.GetCurrencyIcon(CurrencyTypes.Dust) + character.EarlyPurchaseCost.ToString();
                    purchaseButtonText.text = "Unlock Now!";
                }
                else // meets level requirement
                {
                    PurchaseButton.SetActive(true);
                    unlocksAtText.enabled = false;
                    unlocksAtBG.enabled = false;
                    
                    if (character.IsElite)
                    {
                        purchaseButtonCost.text = DisplayUtils.GetCurrencyIcon(character.PurchaseCurrencyType) + character.PurchaseCost.ToString();
                    }
                    else
                    {
                        purchaseButtonCost.text = "Free!";
                    }
                    purchaseButtonText.text = "Hire Fighter!";
                }
            }

            // This also pins the boost button's y to -200 and z to 0, overriding the y and z kept
            // by the layout code above.
            _boostCharacter.transform.localPosition = _upgradeCharacter.gameObject.activeInHierarchy ? new Vector3(60, -200, 0) : new Vector3(-30, -200, 0); // this moves boost button based on whether we need 2 or 3 buttons. Neccessary for button size change, but only if we need third button (i.e. fighter not owned)
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Waits one frame first. Both sprites start at scale one and alpha 0, fade and grow to their
    /// saved scales over 0.1 s, are punched, and then fade out. Their saved scales are restored at
    /// the end, so repeated level-ups start from the same size.
    /// </summary>
    IEnumerator LevelUp_Sequence()
    {
        yield return null;

        Vector3 burstScale = new Vector3(_levelUp_Burst.cachedTransform.localScale.x, _levelUp_Burst.cachedTransform.localScale.y, _levelUp_Burst.cachedTransform.localScale.z);
        Vector3 textScale = new Vector3(_levelUp_Text.cachedTransform.localScale.x, _levelUp_Text.cachedTransform.localScale.y, _levelUp_Text.cachedTransform.localScale.z);

        _levelUp_Burst.cachedTransform.localScale = Vector3.one;
        _levelUp_Text.cachedTransform.localScale = Vector3.one;
        _levelUp_Burst.alpha = 0.0f;
        _levelUp_Text.alpha = 0.0f;

        TweenAlpha.Begin(_levelUp_Burst.gameObject, 0.1f, 1.0f);
        TweenAlpha.Begin(_levelUp_Text.gameObject, 0.1f, 1.0f);
        TweenScale.Begin(_levelUp_Burst.gameObject, 0.1f, burstScale);
        TweenScale.Begin(_levelUp_Text.gameObject, 0.1f, textScale);

        iTween.PunchScale(_stats.gameObject, new Vector3(1.0f, 1.0f, 0.0f), 1.0f);
        DisplayCharacterController model = activeCharacterModel.GetComponentInChildren<DisplayCharacterController>();
        if (model != null)
        {
            model.PlayVictory();
        }

        // The particle is created under the burst sprite, then moved up one level and pushed 150
        // forward on z.
        GameObject ps = DisplayUtils.LoadUIParticle("Char_LevelUp", _levelUp_Burst.transform, Vector3.zero).gameObject;
        ps.transform.parent = ps.transform.parent.parent;
        ps.transform.localPosition += new Vector3(0, 0, 150);
        
        yield return new WaitForSeconds(0.1f);

        iTween.PunchScale(_levelUp_Text.gameObject, Vector3.one * 100.0f, 0.3f);

        yield return new WaitForSeconds(0.3f);

        TweenAlpha.Begin(_levelUp_Burst.gameObject, 0.3f, 0.0f);
        TweenAlpha.Begin(_levelUp_Text.gameObject, 0.3f, 0.0f);

        yield return new WaitForSeconds(0.3f);

        _levelUp_Burst.cachedTransform.localScale = burstScale;
        _levelUp_Text.cachedTransform.localScale = textScale;
    }

    /// <summary>
    /// Fallback used when either model lacks a DisplayCharacterController. It releases ReadyToLoad
    /// and clears isEvolving, so queued passes can continue.
    /// </summary>
    private void SwapModelWithoutSequence(GameObject newModel)
    {
        Destroy(activeCharacterModel);
        activeCharacterModel = newModel;
        UpdateActiveModelMaterial();
        ReadyToLoad = true;
        isEvolving = false;
    }

    /// <summary>
    /// Timeline: hide the buttons, show the old model and park the new one 10000 units left, fully
    /// faded. After 0.1 s the burst particle spawns. After 2.5 s more the models swap position and
    /// opacity. After 1.2 s more the old model is destroyed, and the buttons pop back in 0.1 s
    /// apart. ReadyToLoad is released only at the end.
    /// </summary>
    IEnumerator PlayEvolutionSequence(GameObject newModel)
    {
        SoundManager.ExecuteSoundEvent("OnCharacterEvolved");
        
        DisplayCharacterController before = activeCharacterModel.GetComponentInChildren<DisplayCharacterController>();
        DisplayCharacterController after = newModel.GetComponentInChildren<DisplayCharacterController>();

        if (before == null)
        {
            DisplayUtils.LogError("BarracksCharacterPanel.PlayEvolutionSequence: ActiveModel DisplayCharacterController is null.");
            SwapModelWithoutSequence(newModel);
            yield break;
        };

        if (after == null)
        {
            DisplayUtils.LogError("BarracksCharacterPanel.PlayEvolutionSequence: NewModel DisplayCharacterController is null.");
            SwapModelWithoutSequence(newModel);
            yield break;
        };

        CharacterPanelButtons_Right.SetActive(false);
        CharacterPanelButtons_Center.SetActive(false);

        before.PlayEvolution();
        after.PlayEvolution();

        Character character = cachedCharacterData.GetMetadata();

        SetOpacity(activeCharacterModel, 1, character);
        SetOpacity(newModel, -1, character);

        float offset = 10000;
        newModel.transform.localPosition = new Vector3(-offset, -0.5f, 0);

        Transform newSpine = null;
        Transform newOrigin = null;
        // The search keeps the last transform with each bone name in GetComponentsInChildren
        // order. A model without that bone falls back to its root.
        foreach (Transform t in newModel.GetComponentsInChildren<Transform>())
        {
            if (t.name == "b_Spine_01")
            {
                newSpine = t;
            }

            if (t.name == "b_Origin")
            {
                newOrigin = t;
            }
        }

        if (newSpine == null)
        {
            newSpine = newModel.transform;
        }

        if (newOrigin == null)
        {
            newOrigin = newModel.transform;
        }

        Transform oldSpine = null;
        Transform oldOrigin = null;
        foreach (Transform t in activeCharacterModel.GetComponentsInChildren<Transform>())
        {
            if (t.name == "b_Spine_01")
            {
                oldSpine = t;
            }

            if (t.name == "b_Origin")
            {
                oldOrigin = t;
            }
        }

        if (oldSpine == null)
        {
            oldSpine = activeCharacterModel.transform;
        }

        if (oldOrigin == null)
        {
            oldOrigin = activeCharacterModel.transform;
        }

        yield return new WaitForSeconds(0.1f);
        // The particle is parented to the new origin's great-grandparent at a fixed local offset.
        DisplayUtils.LoadUIParticle("Char_Evo", newOrigin.parent.parent.parent ,new Vector3(-412, 90, 828.5f)); // evolution burst particle
        yield return new WaitForSeconds(2.5f);

        SetOpacity(activeCharacterModel, -1, character);
        SetOpacity(newModel, 1, character);

        newModel.transform.localPosition = new Vector3(0, -0.5f, 0);
        activeCharacterModel.transform.localPosition = new Vector3(-offset, -0.5f, 0);

        yield return new WaitForSeconds(1.2f);

        Destroy(activeCharacterModel);
        activeCharacterModel = newModel;
        UpdateActiveModelMaterial();

        CharacterPanelButtons_Right.SetActive(true);
        CharacterPanelButtons_Center.SetActive(true);
        // The buttons start at 0.01 scale, so the elastic tweens below grow them to full size.
        _boostCharacter.transform.localScale = new Vector3(.01f, .01f, 1);
        _trainFighter.transform.localScale = new Vector3(.01f, .01f, 1);
        _upgradeCharacter.transform.localScale = new Vector3(.01f, .01f, 1);
        _finishTraining.transform.localScale = new Vector3(.01f, .01f, 1);

        iTween.ScaleTo(_upgradeCharacter.gameObject, iTween.Hash("scale", Vector3.one, "easetype", iTween.EaseType.easeOutElastic, "time", 1.0f));
        yield return new WaitForSeconds(.1f);
        iTween.ScaleTo(_trainFighter.gameObject, iTween.Hash("scale", Vector3.one, "easetype", iTween.EaseType.easeOutElastic, "time", 1.0f));
        yield return new WaitForSeconds(.1f);
        iTween.ScaleTo(_boostCharacter.gameObject, iTween.Hash("scale", Vector3.one, "easetype", iTween.EaseType.easeOutElastic, "time", 1.0f));
        yield return new WaitForSeconds(.1f);
        iTween.ScaleTo(_finishTraining.gameObject, iTween.Hash("scale", Vector3.one, "easetype", iTween.EaseType.easeOutElastic, "time", 1.0f));

        ReadyToLoad = true;
        isEvolving = false;
    }
}
