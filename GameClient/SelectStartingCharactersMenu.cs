/*
 * Runs the starting-character pick. Init queues six fixed character IDs and starts LoadCharacters,
 * which runs LoadNextCharacters once per pair and then waits for ReadyToContinue, set only after
 * the player picks one of the pair. Each model goes through LoadCharacter and AssetManager, and
 * the static callback passes the result to the active instance. ReadyToLoad holds the next load
 * back until the callback has run, and the parity of characterToLoad picks the left or right slot.
 * With six IDs the player picks three times; then the picks are saved and the battle map opens.
 */
using UnityEngine;

//===========================================================================
//===========================================================================
using System.Collections;
using System.Collections.Generic;

//===========================================================================
//===========================================================================
using TorlaNex.MightAndMayhem.Client.Data;

//===========================================================================
//===========================================================================
public class SelectStartingCharactersMenu : iManager
{
	//-----------------------------------------------------------------------
	// Editor
	//-----------------------------------------------------------------------
    public SelectStartingCharacter_TapController Character1;
    public SelectStartingCharacter_TapController Character2;
    public UISprite TypeIcon;
    public GameObject Content;

	//-----------------------------------------------------------------------
	// Static
	//-----------------------------------------------------------------------
	public static SelectStartingCharactersMenu ActiveInstance = null;
    /// <summary>
    /// Built in LoadCharacter from the asset bundle file name, evolution prefab ID and skin
    /// package.
    /// </summary>
    private string charPrefab = string.Empty;
	
    private List<int> StartingCharacterIds = new List<int>();
    List<int> SelectedCharacterIds = new List<int>();
    private CharacterData cachedCharacter = null;
    /// <summary>
    /// Index of the next ID to load; its parity picks the slot. Only the model callback advances
    /// it, whether or not the load worked.
    /// </summary>
    private int characterToLoad = 0;

    /// <summary>
    /// False while a pair is loading and until a pick has finished animating; LoadCharacters polls
    /// it.
    /// </summary>
    private bool ReadyToContinue = false;
    /// <summary>
    /// Starts true; LoadCharacter clears it and the model callback sets it again.
    /// </summary>
    private bool ReadyToLoad = true;

	//-----------------------------------------------------------------------
	// Methods
	//-----------------------------------------------------------------------
	public static void Show()
	{
		if (ActiveInstance == null)
		{
			DisplayUI("SelectStartingCharactersMenu");
		}
	}

	public static void Hide()
	{
		if (ActiveInstance != null)
		{
			// Removal uses the UI ID of the active instance.
			RemoveUI(ActiveInstance._mID);
		}
	}
	
	public override void Init ()
	{
		base.Init();
		ActiveInstance = this;

        TutorialManager.Instance.SequenceTutOver = false;

        StartingCharacterIds.Add(44);
        StartingCharacterIds.Add(29);
        StartingCharacterIds.Add(48);
        StartingCharacterIds.Add(27);
        StartingCharacterIds.Add(50);
        StartingCharacterIds.Add(60);

        // Content waits two screen widths to the right until LoadNextCharacters slides it in.
        Content.transform.localPosition = Vector3.right * Screen.width * 2;

        StartCoroutine(LoadCharacters());
	}
	
	public override void OnClose ()
	{
		base.OnClose();
	}

	//-----------------------------------------------------------------------
	// Methods
	//-----------------------------------------------------------------------
    System.Collections.IEnumerator LoadCharacters()
    {
        yield return null;
        yield return null;

        while (characterToLoad < StartingCharacterIds.Count)
        {
            // StartCoroutine runs LoadNextCharacters right away up to its first yield, so
            // ReadyToContinue is already false when the loop below checks it.
            StartCoroutine(LoadNextCharacters());

            while (!ReadyToContinue)
            {
                yield return null;
            }

            yield return null;
        }

        yield return null;
        OnCharacterSelectionsComplete();
    }

    IEnumerator LoadNextCharacters()
    {
        ReadyToContinue = false;

        // The type icon shows the first character of the pair.
        cachedCharacter = new CharacterData(StartingCharacterIds[characterToLoad], 5, 1);

        DisplayUtils.SetCharacterTypeIcon(cachedCharacter.CharacterID, TypeIcon);
        TypeIcon.alpha = 0f;
        TweenAlpha.Begin(TypeIcon.gameObject, 0.2f, 1f);

        TweenScale tcs = TweenScale.Begin(TypeIcon.gameObject, 0.7f);
        tcs.method = UITweener.Method.BounceIn;
        tcs.to = new Vector3(200f, 200f, 1f);
        // The icon bounces in from 500 down to 200 units.
        tcs.from = new Vector3(500f, 500f, 1f);

        TypeIcon.cachedTransform.localPosition = new Vector3(0f, 0f, TypeIcon.cachedTransform.localPosition.z);

        yield return new WaitForSeconds(0.2f);

        iTween.PunchScale(Content, new Vector3(0.15f, 0.15f, 0f), 1f);
        iTween.ShakePosition(Content, new Vector3(MathUtils.GetRandomFloat(-0.1f, 0.1f), MathUtils.GetRandomFloat(-0.1f, 0.1f), 0f), 0.3f);
        iTween.ShakeRotation(Content, new Vector3(MathUtils.GetRandomFloat(-5f, 5f), 0f, MathUtils.GetRandomFloat(-5f, 5f)), 0.3f);

        yield return new WaitForSeconds(0.1f);

        LoadCharacter();

        // The model callback sets ReadyToLoad again whether the load succeeded or failed.
        while (!ReadyToLoad)
        {
            yield return null;
        }

        // The callback has already moved characterToLoad on. Example: index 0 loads ID 44 into
        // Character1 and becomes 1, so this line loads ID 29 into Character2 and the index becomes
        // 2.
        cachedCharacter = new CharacterData(StartingCharacterIds[characterToLoad], 5, 1);
        LoadCharacter();

        while (!ReadyToLoad)
        {
            yield return null;
        }

        SoundManager.ExecuteSoundEvent("MenuTransition2");

        TweenPosition tpc1 = TweenPosition.Begin(Content, 0.3f, Vector3.zero);
        tpc1.to = Vector3.zero;
        tpc1.from = Vector3.right * Screen.width * 2;
        tpc1.method = UITweener.Method.EaseOut;

        yield return new WaitForSeconds(0.3f);

        SoundManager.ExecuteSoundEvent("MenuTransition");

        TweenScale tcs2 = TweenScale.Begin(TypeIcon.gameObject, 0.2f);
        tcs2.method = UITweener.Method.EaseOut;
        tcs2.to = new Vector3(114f, 114f, 1f);
        tcs2.from = new Vector3(200f, 200f, 1f);

        TweenPosition tcp = TweenPosition.Begin(TypeIcon.gameObject, 0.7f, Vector3.zero);
        tcp.method = UITweener.Method.BounceIn;
        // After the entry animation the icon shrinks to 114 units and drops to y = -289.
        tcp.to = new Vector3(0f, -289f, TypeIcon.cachedTransform.localPosition.z);
        tcp.from = TypeIcon.cachedTransform.localPosition;

        yield return new WaitForSeconds(0.7f);

        // Taps come back only after the pair has finished animating in; CharacterSelected_Routine
        // turns them off again.
        SelectStartingCharacter_TapController.TapsEnabled = true;
    }

    void LoadCharacter()
    {
        // Both flags are cleared; ReadyToLoad returns through the model callback.
        ReadyToLoad = false;
        ReadyToContinue = false;

        var evolution = cachedCharacter.GetEvolution();
        var metadata = cachedCharacter.GetMetadata();

        // The prefab name is the lowercased bundle file name without ".selrolin", plus "e", the prefab
        // id, the skin package and "_d".
        charPrefab = AssetManager.GetBundleInfo(metadata.AssetBundleID).Filename.Replace(".selrolin", string.Empty).ToLower() +
            "e" + evolution.PrefabID + "_" + cachedCharacter.ActiveSkinPackage + "_d";

        AssetManager.LoadAsset(charPrefab, metadata.AssetBundleID, SelectStartingCharactersMenu.OnCharacterModelLoaded);

    }
	
    /// <summary>
    /// Static so it can be passed as the load callback; a result that arrives while no instance is
    /// active is dropped.
    /// </summary>
    static void OnCharacterModelLoaded (GameObject obj)
    {
        if (ActiveInstance != null)
        {
            ActiveInstance.OnCharacterModelLoaded_local(obj);
        }
    }

    void OnCharacterModelLoaded_local(GameObject obj)
    {
        // On failure the slot loses its model but keeps the character data, and the index and
        // ReadyToLoad still advance so the load sequence does not stall.
        if (obj == null)
        {
            DisplayUtils.LogError("BarracksCharacterPanel.OnCharacterModelLoaded : Failed to load Character Id [" + cachedCharacter.CharacterID + 
                "] Evolution [" + cachedCharacter.Evolution + "] from Asset Bundle ID [" + cachedCharacter.GetMetadata().AssetBundleID + "]");
            SelectStartingCharacter_TapController tile = characterToLoad % 2 == 0 ? Character1 : Character2;
            if (tile.LoadedCharacter != null) Destroy(tile.LoadedCharacter);
            tile.LoadedCharacter = null;
            tile.cachedCharacter = cachedCharacter;
            characterToLoad++;
            ReadyToLoad = true;
            return;
        }

        if (characterToLoad % 2 == 0)
        {
            Character1.Set(cachedCharacter, obj);
        }
        else
        {
            Character2.Set(cachedCharacter, obj);
        }

        characterToLoad++;

        ReadyToLoad = true;
    }

    public void OnCharacterSelected(int id)
    {
        SoundManager.ExecuteSoundEvent("OnCharacterSelected");
        StartCoroutine(CharacterSelected_Routine(id));
    }

    IEnumerator CharacterSelected_Routine(int id)
    {
        SelectStartingCharacter_TapController.TapsEnabled = false;
        SelectedCharacterIds.Add(id);

        GameObject selectedCharacter = null;

        // The pick is matched against Character1's ID; any other ID is treated as Character2's.
        if (Character1.cachedCharacter.CharacterID == id)
        {
            selectedCharacter = Character1.LoadedCharacter;
            DisplayUtils.LoadUIParticle("Char_StartupSelect", Character1.transform);
            DisplayUtils.LoadUIParticle("Char_StartupCloud", Character2.transform);
                
            if (Character2.LoadedCharacter != null)
            {
                Character2.LoadedCharacter.SetActive(false);
            }
                
        }
        else
        {
            selectedCharacter = Character2.LoadedCharacter;
            DisplayUtils.LoadUIParticle("Char_StartupSelect", Character2.transform);
            DisplayUtils.LoadUIParticle("Char_StartupCloud", Character1.transform);

            if (Character1.LoadedCharacter != null)
            {
                Character1.LoadedCharacter.SetActive(false);
            }
        }

        if (selectedCharacter != null)
        {
            Animator Anim = selectedCharacter.GetComponent<Animator>();

            if (Anim != null)
            {
                // The Victory and Idle flags are each held for 0.1 s, with a 2 s gap between them.
                yield return null;

                Anim.SetBool("Victory", true);
                yield return new WaitForSeconds(0.1f);
                Anim.SetBool("Victory", false);

                yield return new WaitForSeconds(2f);

                Anim.SetBool("Idle", true);
                yield return new WaitForSeconds(0.1f);
                Anim.SetBool("Idle", false);
            }
        }
        else
        {
            // Without a model the routine waits 1 s. A model without an Animator goes on with no
            // wait.
            yield return new WaitForSeconds(1f);
        }

        SoundManager.ExecuteSoundEvent("MenuTransition2");

        TweenPosition tpc1 = TweenPosition.Begin(Content, 0.3f, Vector3.zero);
        tpc1.from = Vector3.zero;
        // Content and the icon leave to the left; the next pair slides in from the right.
        tpc1.to = Vector3.left * Screen.width * 2;
        tpc1.method = UITweener.Method.EaseOut;

        TweenPosition tpc2 = TweenPosition.Begin(TypeIcon.gameObject, 0.3f, Vector3.zero);
        tpc2.from = TypeIcon.cachedTransform.localPosition;
        tpc2.to = new Vector3(Screen.width * -2, -289f, TypeIcon.cachedTransform.localPosition.z);
        tpc2.method = UITweener.Method.EaseOut;

        yield return new WaitForSeconds(0.3f);

        // This lets LoadCharacters move to the next pair or, after the last pick, finish.
        ReadyToContinue = true;
    }

    void OnCharacterSelectionsComplete()
    {
        // Only the second and third picks go into PlayerPrefs. Example: picks 44, 27 and 60 store
        // 27 and 60; all three go to Account.SetStartingCharacters.
        if (SelectedCharacterIds.Count > 1)
        {
            PlayerPrefs.SetInt("CMLCS2", SelectedCharacterIds[1]);
        }

        if (SelectedCharacterIds.Count > 2)
        {
            PlayerPrefs.SetInt("CMLCS3", SelectedCharacterIds[2]);
        }

        Account.SetStartingCharacters(SelectedCharacterIds);

        TutorialManager.Instance.teamSelected = true;
        StartCoroutine(LoadBattleMap());
    }

    IEnumerator LoadBattleMap()
    {
        yield return null;

 
        // The map mode is set to WORLD before BattleMapMenu opens.
        Account.CurrentMapMode = Account.MapModes.WORLD;

        BattleMapMenu.Show();
    }
}
