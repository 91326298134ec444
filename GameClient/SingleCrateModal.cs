/*
 * Shows a full-screen popup that opens one treasure chest and reveals the item inside. Show stores
 * the chest in a static field and asks the display system to build the modal. Init then reads that
 * chest, spawns the matching crate prefab and starts the intro animation. Input is a small state
 * machine over isClickable and crateOpened. The first accepted tap starts an asynchronous load of
 * the item model; its static callback reaches the live modal through ActiveInstance and plays an
 * opening that depends on the item's quality. The next accepted tap slides the modal away and
 * removes it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Data;

public class SingleCrateModal : iManager
{
	public UILabel TapToCollect;

	public UILabel ItemName;
	public UILabel ItemQuality;
	public UISprite ItemType;

	public UISprite BurstInner;
	public UISprite BurstOuter;
	public UISprite Modal;

	public GameObject Content;
	public Transform CrateContainer;
	private Transform CrateObject;

	/// <summary>
	/// Set by Show before the modal is built, because Init and every later step read the chest from
	/// here rather than from a parameter.
	/// </summary>
	private static TreasureChest cachedChest;

	/// <summary>
	/// Points at the most recently initialised modal so the static asset-load callback can reach an
	/// instance.
	/// </summary>
	public static SingleCrateModal ActiveInstance;

	/// <summary>
	/// Together these two flags drive ButtonPressed: taps are ignored while isClickable is false,
	/// and crateOpened decides between opening the crate and closing the modal.
	/// </summary>
	private bool isClickable = false;
	private bool crateOpened = false;

	private GameObject itemModel;

	public static void Show(TreasureChest theCrate)
	{
		cachedChest = theCrate;
		DisplayUI("SingleCrateModal", -7.8f, false);
	}

	public override void Init()
	{
		base.Init();
		ActiveInstance = this;

		// The content starts two screen heights above its resting spot and the crate container
		// starts at 1% scale; IntroSequence tweens both back to their resting values.
		Content.transform.localPosition = (Vector3.up * Screen.height * 2.0f);
		CrateContainer.localScale = Vector3.one * 0.01f;

		// The prefab name defaults to Crate and only a Premium chest changes it, so any other
		// chest type loads UI/Prefabs/TreasureChest_Crate.
		string crateString = "Crate";
		switch (cachedChest.ChestType)
		{
			case TorlaNex.MightAndMayhem.Client.Models.ChestTypes.Premium:
				crateString = "PremiumCrate";
				break;
		}

        GameObject crateGameObject = (GameObject)Instantiate(Resources.Load("UI/Prefabs/TreasureChest_" + crateString, typeof(GameObject)) as GameObject);
		crateGameObject.layer = LayerMask.NameToLayer("UI");
		crateGameObject.name = "CrateObject";

        Transform crateTransform = crateGameObject.transform;
		crateTransform.parent = this.CrateContainer;

        //Fix the raycast since it's so far down the hierarchy.
        ScreenRaycaster raycaster = this.CrateContainer.gameObject.GetComponent<ScreenRaycaster>();
		if (raycaster != null)
		{
			raycaster.Cameras = new Camera[] { iDisplayManager.rootCamera.GetComponent< Camera >()};
		}

        crateTransform.localPosition = Vector3.zero;
        // The crate sits at the container's origin at 150x scale, and a random yaw of 0 to 360
        // degrees is added so each crate starts at a different angle.
        crateTransform.localScale = Vector3.one * 150.0f;

		DisplayUtils.SetLayerRecursively(crateTransform, "UI");

		CrateObject = crateTransform;
		CrateObject.eulerAngles += new Vector3(0, MathUtils.GetRandomFloat(0.0f, 360.0f), 0);

		// Everything revealed later starts transparent, and the bursts are reset to unit scale
		// because IntroSequence grows them from there.
		BurstInner.alpha = 0.0f;
		BurstOuter.alpha = 0.0f;
		BurstInner.cachedTransform.localScale = Vector3.one;
		BurstOuter.cachedTransform.localScale = Vector3.one;

		TapToCollect.alpha = 0.0f;

		ItemName.alpha = 0.0f;
		ItemQuality.alpha = 0.0f;
		ItemType.alpha = 0.0f;
		StartCoroutine(IntroSequence());

	}

	/// <summary>
	/// Plays a staggered intro: the modal fades in, the content drops from above, the two bursts
	/// expand, the crate spins, grows and starts floating, the tap prompt bounces in, and then the
	/// content shakes. The waits add up to 1.45 seconds (0.2+0.25+0.1+0.25+0.25+0.2+0.2), and taps
	/// are ignored until the last line sets isClickable.
	/// </summary>
	private IEnumerator IntroSequence()
	{
		isClickable = false;

		TweenAlpha.Begin(Modal.gameObject, 0.25f, 0.95f);

		yield return new WaitForSeconds(0.2f);

		TweenPosition tpc = TweenPosition.Begin(Content, 0.3f, Vector3.zero);
		tpc.to = Vector3.zero;
		tpc.from = (Vector3.up * Screen.height * 2.0f);

		yield return new WaitForSeconds(0.25f);

		TweenAlpha.Begin(BurstOuter.gameObject, 0.2f, 0.2f);
		TweenScale tcs = TweenScale.Begin(BurstOuter.gameObject, 0.5f);
		tcs.method = UITweener.Method.EaseOut;
		tcs.to = new Vector3(1257.0f, 1113.0f, 1.0f);

		yield return new WaitForSeconds(0.1f);

		TweenAlpha.Begin(BurstInner.gameObject, 0.2f, 0.5f);
		TweenScale tcs2 = TweenScale.Begin(BurstInner.gameObject, 0.5f);
		tcs2.method = UITweener.Method.EaseOut;
		tcs2.to = new Vector3(488.0f, 432.0f, 1.0f);

		yield return new WaitForSeconds(0.25f);

		// The rotation settles on a tilted pose with a yaw of -40 plus or minus 10 degrees, while
		// the container scales from 0.01 up to 1 with an elastic ease.
		iTween.RotateTo(CrateObject.gameObject, iTween.Hash("time", 1.0f, "isLocal", true, "rotation", new Vector3(-15.0f, -40.0f + MathUtils.GetRandomFloat(-10.0f, 10.0f), 14.0f), "easetype", iTween.EaseType.easeOutBounce));
		iTween.ScaleTo(CrateContainer.gameObject, iTween.Hash("time", 1.0f, "isLocal", true, "scale", Vector3.one, "easetype", iTween.EaseType.easeOutElastic));
		iTween.MoveTo(CrateContainer.gameObject, iTween.Hash("time", 0.3f, "isLocal", true, "position", new Vector3(0.0f, 0.0f, 0.0f), "easetype", iTween.EaseType.easeOutQuad));
		yield return new WaitForSeconds(0.25f);

		// The floater is added only after the scale and move tweens have run for 0.25 seconds, so
		// the bobbing starts on a container already near its resting place; the random seed gives
		// each crate a different bobbing phase.
		iFloater floater = CrateContainer.gameObject.AddComponent<iFloater>();
		floater.Range = 7f;
		floater.Frequency = 2.0f;
		floater.Seed = MathUtils.GetRandomFloat(0.0f, 1.0f);

		TweenAlpha.Begin(TapToCollect.gameObject, 0.2f, 0.7f);

		TweenScale ttcs = TweenScale.Begin(TapToCollect.gameObject, 0.7f);
		ttcs.method = UITweener.Method.BounceIn;
		ttcs.to = new Vector3(25.0f, 25.0f, 1.0f);
		ttcs.from = new Vector3(500.0f, 500.0f, 1.0f);
		
		yield return new WaitForSeconds(0.2f);

		iTween.PunchScale(Content, new Vector3(0.15f, 0.15f, 0.0f), 1.0f);
		iTween.ShakePosition(Content, new Vector3(MathUtils.GetRandomFloat(-0.1f, 0.1f), MathUtils.GetRandomFloat(-0.1f, 0.1f), 0.0f), 0.3f);
		iTween.ShakeRotation(Content, new Vector3(MathUtils.GetRandomFloat(-5.0f, 5.0f), 0.0f, MathUtils.GetRandomFloat(-5.0f, 5.0f)), 0.3f);

		yield return new WaitForSeconds(0.2f);

		isClickable = true;

	}

	/// <summary>
	/// Runs on the first accepted tap after the intro. It locks input, fills in the labels from the
	/// chest's item and requests the item's model; the crate only opens once the load callback
	/// runs.
	/// </summary>
	private void OpenCrate()
	{
		isClickable = false;


		TapToCollect.alpha = 0.0f;

		iTween.PunchScale(CrateObject.gameObject, Vector3.one * 0.5f, 1.0f);

		ItemName.alpha = 0.0f;
		ItemQuality.alpha = 0.0f;
		ItemType.alpha = 0.0f;

		TweenAlpha.Begin(BurstInner.gameObject, 0.1f, 0.0f);

		TorlaNex.MightAndMayhem.Client.Data.Item item = GameMetadata.Items [cachedChest.Item];

		ItemName.text = item.Name;
		// A rarity value R is shown as "R Item".
		ItemQuality.text = item.Rarity + " Item";
		DisplayUtils.SetItemQualityIcon(item.ID, ItemType);

		// For an item ID of 42 the asset name is Item_42; the load finishes in OnItemModelLoaded.
		AssetManager.LoadAsset( "Item_" + item.ID.ToString() , item.AssetBundleId, OnItemModelLoaded );

	}

	/// <summary>
	/// Forwards the load result to the modal stored in ActiveInstance, and drops it when there is
	/// none.
	/// </summary>
	private static void OnItemModelLoaded( GameObject obj )
	{
		if( ActiveInstance != null )
		{
			ActiveInstance.OnItemModelLoaded_local( obj );
		}
	}

	private void OnItemModelLoaded_local(GameObject obj)
	{

        // On a failed load the crate stays shut and the next tap closes the popup.
        if (obj == null)
        {
            DisplayUtils.LogError("WorkshopMenu.OnItemModelLoaded : Failed to load Item Id [" + cachedChest.Item + "] from Asset Bundle");
            crateOpened = true;
            isClickable = true;
            return;
        }

		// The loaded model is parented under the crate container so it follows the container's
		// floating motion.
		Transform objTrans = obj.transform;
		objTrans.parent = CrateContainer;

		//Fix the raycast since it's so far down the hierarchy.
		ScreenRaycaster raycaster = CrateContainer.gameObject.GetComponent<ScreenRaycaster>();
		if (raycaster != null)
		{
            raycaster.Cameras = new Camera[] { iDisplayManager.rootCamera.GetComponent<Camera>() };
		}

		// Given a fixed half-turn about Y and centred in the container.
		objTrans.localEulerAngles = new Vector3( 0.0f, 180.0f, 0.0f );
		objTrans.localPosition = Vector3.zero;
		// Particle systems on the model get half their start size, so a start size of 2 becomes 1;
		// the whole hierarchy is then moved to the UI layer.
		foreach( ParticleSystem particle in obj.GetComponentsInChildren<ParticleSystem>() )
		{
			particle.startSize *= 0.5f;
		}

		objTrans.localScale = Vector3.one * 1.0f;
		obj.layer = LayerMask.NameToLayer( "UI" );
		obj.name = "Item_" + cachedChest.Item.ToString();

		DisplayUtils.SetLayerRecursively( objTrans, "UI" );

		// itemModel must be assigned before the sequence starts, since the sequence's first step
		// hides this object.
		itemModel = obj;
		StartCoroutine( PlayCrateOpeningSequence() );
	}

	/// <summary>
	/// Plays the opening that matches the item's quality, then reveals the model and staggers in
	/// the name, type icon and quality labels. It then hides the crate and finally marks the crate
	/// opened, so the next accepted tap closes the modal.
	/// </summary>
	private IEnumerator PlayCrateOpeningSequence()
	{
		var item = GameMetadata.Items[cachedChest.Item];

		// Only quality 4 and above get the extra 1.3-second shake.
		if (item.Quality > 3)
		{
			iTween.ShakePosition(Content, new Vector3(0.05f, 0.05f, 0.0f), 1.3f);
		}

		// The model stays hidden during the crate animation, and the container's rotation is
		// zeroed before the reveal.
		itemModel.SetActive(false);
		CrateContainer.localEulerAngles = Vector3.zero;
		iTween.ScaleTo(CrateObject.gameObject, iTween.Hash("time", 0.3f, "isLocal", true, "scale", CrateObject.localScale * 1.2f, "easetype", iTween.EaseType.easeOutQuad));
		// Quality picks the animation, particle, sound and wait. Quality 2 and any unlisted value
		// use level 1 with 0.3 s, 3 uses level 2 with 0.5 s, and 4 uses level 3 with 1 s.
		// Qualities 5 and 6 share open_04 and CrateOpened_4 for 1 s but use the Lvl4 and Lvl5
		// particles respectively.
		switch (item.Quality)
		{
			case 2:
				CrateObject.animation.Play("open_01");
				DisplayUtils.LoadUIParticle("Workshop_BoxOpen_Lvl1", CrateObject.parent, new Vector3(0f, 0f, -14f));
				SoundManager.ExecuteSoundEvent("CrateOpened_1");
				yield return new WaitForSeconds(0.3f);
				break;
			case 3:
				CrateObject.animation.Play("open_02");
				DisplayUtils.LoadUIParticle("Workshop_BoxOpen_Lvl2", CrateObject.parent, new Vector3(0f, 0f, -14f));
				SoundManager.ExecuteSoundEvent("CrateOpened_2");
				yield return new WaitForSeconds(0.5f);
				break;
			case 4:
				CrateObject.animation.Play("open_03");
				DisplayUtils.LoadUIParticle("Workshop_BoxOpen_Lvl3", CrateObject.parent, new Vector3(0f, 0f, -14f));
				SoundManager.ExecuteSoundEvent("CrateOpened_3");
				yield return new WaitForSeconds(1.0f);
				break;

            case 5: 
            CrateObject.animation.Play("open_04");
                DisplayUtils.LoadUIParticle("Workshop_BoxOpen_Lvl4", CrateObject.parent, new Vector3(0f, 0f, -14f));
                SoundManager.ExecuteSoundEvent("CrateOpened_4");
				yield return new WaitForSeconds(1.0f);
				break;

            case 6:
                CrateObject.animation.Play("open_04");
                DisplayUtils.LoadUIParticle("Workshop_BoxOpen_Lvl5", CrateObject.parent, new Vector3(0f, 0f, -14f));
                SoundManager.ExecuteSoundEvent("CrateOpened_4");
                yield return new WaitForSeconds(1.0f);
                break;

            default:
				CrateObject.animation.Play("open_01");
				DisplayUtils.LoadUIParticle("Workshop_BoxOpen_Lvl1", CrateObject.parent, new Vector3(0f, 0f, -14.0f));
				SoundManager.ExecuteSoundEvent("CrateOpened_1");
				yield return new WaitForSeconds(0.3f);
				break;
		}

		yield return new WaitForSeconds(0.1f);

		itemModel.SetActive(true);

		// Each label fades in while shrinking from 500 to its final scale, and each starts 0.1
		// seconds after the previous one.
		TweenAlpha ttca = TweenAlpha.Begin(ItemName.gameObject, 0.2f);
		ttca.method = UITweener.Method.EaseIn;
		ttca.to = 1.0f;
		ttca.from = 0.0f;
		TweenScale ttcs = TweenScale.Begin(ItemName.gameObject, 0.2f);
		ttcs.method = UITweener.Method.EaseIn;
		ttcs.to = new Vector3(45.0f, 45.0f, 1.0f);
		ttcs.from = new Vector3(500.0f, 500.0f, 1.0f);
		yield return new WaitForSeconds(0.1f);

		TweenAlpha ttca1 = TweenAlpha.Begin(ItemType.gameObject, 0.3f);
		ttca1.method = UITweener.Method.EaseIn;
		ttca1.to = 1.0f;
		ttca1.from = 0.0f;
		TweenScale ttcs1 = TweenScale.Begin(ItemType.gameObject, 0.2f);
		ttcs1.method = UITweener.Method.EaseIn;
		ttcs1.to = new Vector3(61.0f, 62.0f, 1.0f);
		ttcs1.from = new Vector3(500.0f, 500.0f, 1.0f);
		yield return new WaitForSeconds(0.1f);

		TweenAlpha ttca2 = TweenAlpha.Begin(ItemQuality.gameObject, 0.2f);
		ttca2.method = UITweener.Method.EaseIn;
		ttca2.to = 1.0f;
		ttca2.from = 0.0f;
		TweenScale ttcs2 = TweenScale.Begin(ItemQuality.gameObject, 0.2f);
		ttcs2.method = UITweener.Method.EaseIn;
		ttcs2.to = new Vector3(25.0f, 25.0f, 1.0f);
		ttcs2.from = new Vector3(500.0f, 500.0f, 1.0f);
		yield return new WaitForSeconds(0.1f);

		// The crate is hidden while the labels are still tweening in, leaving only the item model
		// in view.
		CrateObject.gameObject.SetActive(false);

		yield return new WaitForSeconds(0.1f);

		// Both flags are set last, so a tap during the reveal is ignored and the next accepted tap
		// runs CloseSequence.
		isClickable = true;
		crateOpened = true;
	}

	/// <summary>
	/// Reverses the intro: the content slides two screen heights down, the modal fades out, and
	/// after 0.5 seconds in all the UI is removed by its id.
	/// </summary>
	private IEnumerator CloseSequence()
	{
		isClickable = false;
		TweenPosition tpc = TweenPosition.Begin(Content, 0.3f, Vector3.zero);
		tpc.to = (Vector3.up * Screen.height * -2.0f);
		tpc.from = Vector3.zero;

		yield return new WaitForSeconds(0.2f);

		TweenAlpha.Begin(Modal.gameObject, 0.25f, 0.0f);

		yield return new WaitForSeconds(0.3f);

		RemoveUI(_mID);
	}

	/// <summary>
	/// Every button in the modal routes here. A tap does nothing while input is locked; the first
	/// accepted tap opens the crate, and the next one, after the reveal or a failed load, closes
	/// the modal.
	/// </summary>
	public override void ButtonPressed(iButton button)
	{
		if (!isClickable)
		{
			return;
		}

		if (crateOpened)
		{
			StartCoroutine("CloseSequence");
		}
		else
		{
			OpenCrate();
		}
	}

	/// <summary>
	/// Context presses act exactly like normal presses.
	/// </summary>
	public override void ButtonContextPressed(iButton button)
	{
		ButtonPressed(button);
	}
}
