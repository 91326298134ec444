/*
 * Presents a list of treasure chests as crates that drop into a modal, lets the player tap each
 * one to reveal its item, and closes once every crate is open. Show stores the chest list and
 * completion callback in static fields, and Init reads them, so Show must run before the UI is
 * displayed. IntroSequence spawns one crate per chest on a timer. Each crate's button reaches
 * CrateTapped through ButtonPressed, which either opens the crate or shows its item again. Opening
 * loads the item model asynchronously, and the load callback starts the quality-specific opening
 * sequence, while the isClickable flag blocks every tap as sequences run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using ChestTypes = TorlaNex.MightAndMayhem.Client.Models.ChestTypes;

public class ModalCrateBundle : iManager
{
	public UILabel TapToOpen;	
	public UILabel ItemName;
	public UILabel ItemQuality;
	public UILabel ItemDescription;
	public UISprite ItemType;
	public UISprite BurstItem;
	public UISprite BurstOuter;
	public UISprite Modal;
	
	public GameObject Content;
	public GameObject CrateContainer;
	public GameObject StandardCrateTemplate;
	public GameObject PremiumCrateTemplate;
	
	
	#region --- [ SHOW / HIDE ] ----------------------------------------------
	
	/// <summary>
	/// Static so Show can fill them before an instance exists; each call to Show overwrites the
	/// previous list and callback.
	/// </summary>
	private static Action CompletionCallback;
	private static List<TreasureChest> cachedCrateData;
	private static List<ItemCrate> cachedCrateObjects;
	
	public static void Show( List<TreasureChest> theCrates, Action completionCallback )
	{
		CompletionCallback = completionCallback;
		cachedCrateData = theCrates;
		iManager.DisplayUI("ModalCrateBundle", -7.8f );
	}
	
	#endregion
	
	
	#region --- [ MONO ] -----------------------------------------------------
	
	/// <summary>
	/// Set by Init and read by the static asset callback, which has no instance of its own to
	/// reach.
	/// </summary>
	public static ModalCrateBundle ActiveInstance;
	
	public override void Init()
	{
		base.Init();
		ActiveInstance = this;
		
		// A fresh list on each Init, so crates from an earlier showing are never counted; the
		// chest data still comes from the last Show.
		cachedCrateObjects = new List<ItemCrate>();
		
		// Parks the content two screen heights above centre, the start point of the intro slide;
		// on a 1080-pixel-high screen that is y = 2160.
		Content.transform.localPosition = Vector3.up * Screen.height * 2;
		
		// The templates stay hidden and serve only as sources for the clones that SpawnCrate
		// activates.
		StandardCrateTemplate.SetActive(false);
		PremiumCrateTemplate.SetActive(false);

		// Every item detail starts invisible and only appears after a crate is opened or selected.
		BurstOuter.alpha = 0;
		BurstOuter.cachedTransform.localScale = Vector3.one;
		
		TapToOpen.alpha = 0;

		ItemName.alpha = 0;
		ItemQuality.alpha = 0;
		ItemDescription.alpha = 0;
		ItemType.alpha = 0;
		BurstItem.alpha = 0;
		
		StartCoroutine( IntroSequence() );
	}	
	
	private IEnumerator IntroSequence()
	{
		isClickable = false;		
		
		TweenAlpha.Begin(Modal.gameObject, 0.25f, 0.95f );
		
		yield return new WaitForSeconds( 0.2f );
		
		TweenPosition tpc		= TweenPosition.Begin( Content, 0.3f, Vector3.zero );
		// Setting from and to after Begin makes the slide start exactly at the parked position
		// rather than wherever Content currently sits.
		tpc.to					= Vector3.zero;
		tpc.from				= Vector3.up * Screen.height * 2;
		
		yield return new WaitForSeconds( 0.25f );
		
		
		// Each pass spawns the crate whose index equals the current count, and SpawnCrate adds it
		// to the list before its first yield, so the count rises by one per pass. With three
		// chests, crates 0, 1 and 2 start 0.15 seconds apart. With an empty list the loop is
		// skipped and no crate spawns.
		while( cachedCrateObjects.Count < cachedCrateData.Count )
		{			
			StartCoroutine( SpawnCrate( cachedCrateObjects.Count ) );
			yield return new WaitForSeconds( 0.15f );
		}
		
		
		TweenAlpha.Begin(BurstOuter.gameObject, 0.2f, 0.2f );
		
		TweenScale tcs		= TweenScale.Begin(BurstOuter.gameObject, 0.5f );
		tcs.method			= UITweener.Method.EaseOut;
		tcs.to				= new Vector3( 1257f, 1113f, 1f );
		
		yield return new WaitForSeconds( 0.1f );
		
		iTween.PunchScale( Content, new Vector3(0.15f,0.15f,0f) , 1f );
		iTween.ShakePosition( Content, new Vector3(MathUtils.GetRandomFloat(-0.1f,0.1f),MathUtils.GetRandomFloat(-0.1f,0.1f),0f) , 0.3f );
		iTween.ShakeRotation( Content, new Vector3(MathUtils.GetRandomFloat(-5f,5f),0f,MathUtils.GetRandomFloat(-5f,5f)) , 0.3f );
		
		yield return new WaitForSeconds( 0.2f );
		
		// Taps are enabled once every spawn has started, even though the later crates may still be
		// animating into place.
		isClickable = true;
		
		TweenAlpha.Begin(TapToOpen.gameObject, 0.2f, 1f );
		iTween.PunchScale( TapToOpen.gameObject, new Vector3(1f,1f,0f) , 0.2f );
		
	}
	
	/// <summary>
	/// Clones the premium template for Premium chests and the standard one for every other type. It
	/// tags the clone's button with type "chest" and the crate index so ButtonPressed can route
	/// taps, and registers an ItemCrate. Then it grows the clone from 1% scale and moves it to its
	/// slot.
	/// </summary>
	private IEnumerator SpawnCrate( int id )
	{
		Debug.Log("Spawning Crate "+id);
		
		var CrateTemplate = StandardCrateTemplate;
		
		if( cachedCrateData[id].ChestType == ChestTypes.Premium )
		{
			CrateTemplate = PremiumCrateTemplate;
		}
		
		var container = Instantiate( CrateTemplate ) as GameObject;
		container.SetActive(true);

		var t = container.transform;
		t.parent = CrateTemplate.transform.parent;
		t.localPosition = Vector3.zero;
		t.localScale = CrateTemplate.transform.localScale;

		// The child carrying the Animation is the part that spins, plays the open clips and is
		// hidden after opening; the container does the moving and scaling and keeps the button.
		var crateObject = container.GetComponentInChildren<Animation>().gameObject;
		
		
		
		var button 		= container.GetComponent<iButton>();
		button._TYPE	= "chest";
		button._ID	 	= id;
		
		
		var crate		= new ItemCrate();
		crate.Id		= id;
		crate.Opened	= false;
		crate.Container	= container.transform;
		crate.Object	= crateObject.transform;
		
		// Added before the first yield, which the spawning loop in IntroSequence depends on to
		// advance its count.
		cachedCrateObjects.Add( crate );
		
		
		/** Position the crate appropriately **/
		
		crate.Container.localScale		= Vector3.one * 0.01f;
		crate.Container.localPosition	= Vector3.zero;
		
		
		// A random yaw offset so the rotate tween below starts each crate from a different angle.
		crate.Object.eulerAngles 		+= new Vector3(0, MathUtils.GetRandomFloat(0,360), 0 );
		
		yield return new WaitForSeconds( 0.1f );
		
		
		iTween.RotateTo( crateObject, iTween.Hash("time",1f,"isLocal",true,"rotation",new Vector3(-15, -40+MathUtils.GetRandomFloat(-10,10), 14), "easetype",iTween.EaseType.easeOutBounce) );
		iTween.ScaleTo( container, iTween.Hash("time",1f,"isLocal",true,"scale",Vector3.one, "easetype",iTween.EaseType.easeOutElastic ) );
		// The move finishes after 0.3 seconds while the rotation and scale keep settling for a
		// full second.
		iTween.MoveTo( container, iTween.Hash("time",0.3f,"isLocal",true,"position",GetCratePosition(id), "easetype",iTween.EaseType.easeOutQuad ) );
		
		yield return new WaitForSeconds(0.25f);
		
		// Attached after the move has had most of its time; the random Seed gives each crate its
		// own value.
		var float1			= crateObject.AddComponent<iFloater>();
		float1.Range		= 7f;
		float1.Frequency	= 2f;
		float1.Seed			= MathUtils.GetRandomFloat(0f,1f);
		
	}
	
	/// <summary>
	/// Fixed slots for crate indexes 0 to 6; three crates land at (-115,40), (0,-180) and (115,40).
	/// Index 7 and above all return the origin and so share the centre.
	/// </summary>
	private Vector3 GetCratePosition( int id )
	{
		switch( id )
		{
			case 0:  return new Vector3(-115f , 40f, 0f );
			case 1:  return new Vector3(0f , -180f, 0f );
			case 2:  return new Vector3(115f , 40f, 0f );
			
			case 3:  return new Vector3(-245f , -180f, 0f );
			case 4:  return new Vector3(245f , -180f, 0f );
			
			case 5:  return new Vector3(340f , 40f, 0f );
			case 6:  return new Vector3(-340f , 40f, 0f );
			
			default: return Vector3.zero;
		}
	}
	
	#endregion
	
	
	#region --- [ CRATES ] ---------------------------------------------------
	
	private bool isClickable = false;
	
	/// <summary>
	/// Index of the crate being opened, read later by the asset callback and the opening sequence.
	/// Taps stay disabled from OpenCrate until that sequence ends or the load fails, so the index
	/// cannot change midway.
	/// </summary>
	private int targetCrate = 0;
	
	/// <summary>
	/// The loaded item model, kept hidden while the crate's open animation plays.
	/// </summary>
	private GameObject itemModel;
	
	/// <summary>
	/// An index at or past the crate count is logged and ignored; an unopened crate is opened and
	/// an opened one has its item shown again.
	/// </summary>
	private void CrateTapped( int num )
	{
		if( num >= cachedCrateObjects.Count )
		{
			Debug.LogError( string.Format("Invalid Crate Tapped [{0}]",num ) );
			return;
		}
		
		if( !cachedCrateObjects[num].Opened )
		{
			OpenCrate( num );
		}
		else
		{
			SelectCrate( num );
		}
		
	}
	
	
	/// <summary>
	/// Shows an opened crate's item at once without tweens and moves the burst behind that crate.
	/// The scales set here equal the end values of the opening tweens, such as 45 for the name and
	/// 488 by 432 for the burst.
	/// </summary>
	private void SelectCrate( int num )
	{		
		var item				= GameMetadata.Items[ cachedCrateData[num].Item ];
		
		BurstItem.cachedTransform.localPosition		= cachedCrateObjects[num].Container.localPosition;
		
		ItemName.text		 		= item.Name;
		ItemQuality.text		 	= item.Keyword;
		ItemDescription.text 		= item.Description;
		DisplayUtils.SetItemQualityIcon( item.ID, ItemType );
		
		
		
		ItemName.alpha				= 1;
		ItemQuality.alpha			= 1;
		ItemDescription.alpha 		= 1;
		ItemType.alpha		 		= 1;
		BurstItem.alpha				= 0.5f;
		
		ItemName.cachedTransform.localScale			= new Vector3(45,45,1);
		ItemQuality.cachedTransform.localScale		= new Vector3(25,25,1);
		ItemDescription.cachedTransform.localScale	= new Vector3(25,25,1);
		ItemType.cachedTransform.localScale			= new Vector3(61,62,1);
		
		BurstItem.cachedTransform.localScale		= new Vector3(488,432,1);

	}
	
	/// <summary>
	/// Set by OpenCrate so the asset callback and the opening sequence act on the crate being
	/// opened.
	/// </summary>
	private Transform CrateObject;
	private Transform CrateObjectContainer;
	
	private void OpenCrate( int num )
	{
		// TapToOpen is hidden on the first open and nothing here shows it again.
		isClickable			= false;
		TapToOpen.alpha		= 0f;
		
		targetCrate			= num;
		
		var crate			= cachedCrateObjects[num];
		crate.Opened		= true;
		
		CrateObject			= crate.Object;
		CrateObjectContainer = crate.Container;
		
		iTween.PunchScale( CrateObject.gameObject, Vector3.one * 0.5f , 1f );
		
		
		// The texts are set below while hidden; PlayCrateOpeningSequence fades them in after the
		// crate opens.
		ItemName.alpha			= 0;
		ItemQuality.alpha		= 0;
		ItemDescription.alpha	= 0;
		ItemType.alpha			= 0;
		
		var ttw				= TweenAlpha.Begin(BurstItem.gameObject, 0.2f, 0.5f );
		ttw.from			= 0f;
		ttw.method			= UITweener.Method.EaseOut;
		
		var tcs				= TweenScale.Begin( BurstItem.gameObject, 0.5f );
		tcs.method			= UITweener.Method.EaseOut;
		tcs.to				= new Vector3( 488f, 432f, 1f );
		tcs.from			= Vector3.one;
		
		// Centres the burst on the crate's slot with z forced to zero.
		BurstItem.cachedTransform.localPosition		= new Vector3( 
			CrateObjectContainer.localPosition.x,
			CrateObjectContainer.localPosition.y,
			0f
		);
		
		var item			= GameMetadata.Items[ cachedCrateData[targetCrate].Item ];
		
		ItemName.text		 		= item.Name;
		ItemQuality.text		 	= item.Keyword;
		ItemDescription.text 		= item.Description;
		DisplayUtils.SetItemQualityIcon( item.ID, ItemType );
		
		// The load is asynchronous; its result arrives through the static OnItemModelLoaded, which
		// forwards it to ActiveInstance.
		AssetManager.LoadAsset( "Item_"+item.ID, item.AssetBundleId, OnItemModelLoaded );
	}
	
	/// <summary>
	/// If no instance is registered, the loaded object is not used.
	/// </summary>
	static void OnItemModelLoaded( GameObject obj )
	{
		if( ActiveInstance != null )
		{
			ActiveInstance.OnItemModelLoaded_local( obj );
		}
	}
	
	void OnItemModelLoaded_local( GameObject obj )
	{
		// On a failed load the error is logged and taps are enabled again, since the opening
		// sequence that would restore isClickable does not run.
		if( obj == null )
		{
			DisplayUtils.LogError( "WorkshopMenu.OnItemModelLoaded : Failed to load Item Id ["+cachedCrateData[targetCrate].Item+"] from Asset Bundle");
			isClickable = true;
			return;
		}
		
		var transform		= obj.transform;
		transform.parent	= CrateObjectContainer;
		
		// Only a container that has a ScreenRaycaster gets its camera list replaced with the root
		// camera.
		var camController 	= CrateObjectContainer.gameObject.GetComponent<ScreenRaycaster>();
		if( camController != null )
		{
			camController.Cameras	= new [] { iDisplayManager.rootCamera.GetComponent<Camera>()};	
		}
		
		// The model is turned 180 degrees in the container and halved in size, and its particle
		// start sizes are halved to match.
		transform.localEulerAngles 	= new Vector3( 0, 180, 0 );
		transform.localPosition 	= Vector3.zero;
		
		foreach( var particle in obj.GetComponentsInChildren<ParticleSystem>() )
		{
			particle.startSize *= 0.5f;
		}
		
		transform.localScale = Vector3.one * 0.5f;
		
		// The object and all its children are moved onto the UI layer, and the name records the
		// item id.
		obj.layer				= LayerMask.NameToLayer("UI");
		obj.name 				= "Item_"+cachedCrateData[targetCrate].Item;
		
		DisplayUtils.SetLayerRecursively( transform, "UI");
		
		itemModel = obj;
		
		StartCoroutine( PlayCrateOpeningSequence() );
		
	}
	
	/// <summary>
	/// Shakes Content for items above Rare, then picks the open clip, particle effect, sound and
	/// wait by quality. Mythical reuses the open_04 clip, and any unlisted quality takes the Common
	/// branch. Afterwards the model appears, the name, icon, quality and description fade in 0.1
	/// seconds apart, the crate hides and taps return. A Common item takes 0.3 + 6 × 0.1 = 0.9
	/// seconds in all.
	/// </summary>
	private IEnumerator PlayCrateOpeningSequence()
	{
		var item			= GameMetadata.Items[ cachedCrateData[targetCrate].Item ];
		
		// Compares enum values, so every quality declared with a value above Rare gets the extra
		// shake.
		if( (ItemQualities)item.Quality > ItemQualities.Rare )
		{
			iTween.ShakePosition( Content, new Vector3(0.05f,0.05f,0f) , 1.3f );
		}
		
		itemModel.SetActive(false);
		
		// Clears the container's rotation before the crate scales up by 1.2 and opens.
		CrateObjectContainer.localEulerAngles = Vector3.zero;
		iTween.ScaleTo( CrateObject.gameObject, iTween.Hash("time",0.3f,"isLocal",true,"scale",CrateObject.localScale*1.2f, "easetype",iTween.EaseType.easeOutQuad ) );
		
		switch( (ItemQualities)item.Quality )
		{
			case ItemQualities.Common :
				CrateObject.animation.Play("open_01");
				DisplayUtils.LoadUIParticle( "Workshop_BoxOpen_Lvl1", CrateObject.parent, new Vector3(0,0,-14 ) );
				SoundManager.ExecuteSoundEvent("CrateOpened_1");
			yield return new WaitForSeconds(0.3f);
			break;
			case ItemQualities.Rare :
				CrateObject.animation.Play("open_02");
				DisplayUtils.LoadUIParticle( "Workshop_BoxOpen_Lvl2", CrateObject.parent, new Vector3(0,0,-14 ) );
				SoundManager.ExecuteSoundEvent("CrateOpened_2");
			yield return new WaitForSeconds(0.5f);
			break;
			case ItemQualities.Exotic :
				CrateObject.animation.Play("open_03");
				DisplayUtils.LoadUIParticle( "Workshop_BoxOpen_Lvl3", CrateObject.parent, new Vector3(0,0,-14 ) );
				SoundManager.ExecuteSoundEvent("CrateOpened_3");
			yield return new WaitForSeconds(1f);
			break;
			case ItemQualities.Legendary :
				CrateObject.animation.Play("open_04");
				DisplayUtils.LoadUIParticle( "Workshop_BoxOpen_Lvl4", CrateObject.parent, new Vector3(0,0,-14 ) );
				SoundManager.ExecuteSoundEvent("CrateOpened_4");
			yield return new WaitForSeconds(1f);
			break;
			case ItemQualities.Mythical :
				CrateObject.animation.Play("open_04");
				DisplayUtils.LoadUIParticle( "Workshop_BoxOpen_Lvl5", CrateObject.parent, new Vector3(0,0,-14 ) );
				SoundManager.ExecuteSoundEvent("CrateOpened_5");
			yield return new WaitForSeconds(1f);
			break;
			default :
				CrateObject.animation.Play("open_01");
				DisplayUtils.LoadUIParticle( "Workshop_BoxOpen_Lvl1", CrateObject.parent, new Vector3(0,0,-14 ) );
				SoundManager.ExecuteSoundEvent("CrateOpened_1");
			yield return new WaitForSeconds(0.3f);
			break;
		}
		
		yield return new WaitForSeconds(0.1f);
		
		itemModel.SetActive(true);
		
		var ItemNameAlpha		= TweenAlpha.Begin( ItemName.gameObject, 0.2f );
		ItemNameAlpha.method	= UITweener.Method.EaseOut;
		ItemNameAlpha.to		= 1f;
		ItemNameAlpha.from		= 0f;
		
		var ItemNameScale		= TweenScale.Begin( ItemName.gameObject, 0.2f );
		ItemNameScale.method	= UITweener.Method.EaseIn;
		ItemNameScale.to		= new Vector3( 45f, 45f, 1f );
		ItemNameScale.from		= new Vector3( 300f, 300f, 1f );
		
		yield return new WaitForSeconds( 0.1f );
		
		var ItemTypeAlpha		= TweenAlpha.Begin( ItemType.gameObject, 0.3f );
		ItemTypeAlpha.method	= UITweener.Method.EaseOut;
		ItemTypeAlpha.to		= 1f;
		ItemTypeAlpha.from		= 0f;
		
		var ItemTypeScale		= TweenScale.Begin( ItemType.gameObject, 0.2f );
		ItemTypeScale.method	= UITweener.Method.EaseIn;
		ItemTypeScale.to		= new Vector3( 61f, 62f, 1f );
		ItemTypeScale.from		= new Vector3( 300f, 300f, 1f );
		
		yield return new WaitForSeconds( 0.1f );
		
		var ItemQualityAlpha	= TweenAlpha.Begin( ItemQuality.gameObject, 0.2f );
		ItemQualityAlpha.method	= UITweener.Method.EaseOut;
		ItemQualityAlpha.to		= 1f;
		ItemQualityAlpha.from	= 0f;
		
		yield return new WaitForSeconds( 0.1f );
		
		var ItemDescriptionAlpha		= TweenAlpha.Begin( ItemDescription.gameObject, 0.2f );
		ItemDescriptionAlpha.method		= UITweener.Method.EaseOut;
		ItemDescriptionAlpha.to			= 1f;
		ItemDescriptionAlpha.from		= 0f;
		
		yield return new WaitForSeconds( 0.1f );
		
		// Only the crate model hides; its container and button stay, so tapping the slot again
		// goes to SelectCrate.
		CrateObject.gameObject.SetActive(false);
		
		yield return new WaitForSeconds( 0.1f );
		
		isClickable 			= true;
	}
	
	#endregion
	
	#region --- [ BUTTON HANDLERS ] ------------------------------------------
	
	/// <summary>
	/// Slides Content two screen heights down and fades the modal, then runs the completion
	/// callback before the UI is removed.
	/// </summary>
	private IEnumerator CloseSequence()
	{
		isClickable 			= false;
		
		TweenPosition tpc		= TweenPosition.Begin( Content, 0.3f, Vector3.zero );
		tpc.to					= Vector3.up * Screen.height * -2;
		tpc.from				= Vector3.zero ;
		
		yield return new WaitForSeconds( 0.2f );
		
		TweenAlpha.Begin(Modal.gameObject, 0.25f, 0f );
		
		yield return new WaitForSeconds( 0.3f );
		
		if( CompletionCallback != null )
		{
			CompletionCallback();
		}
		
		RemoveUI( _mID );
	}
	
	/// <summary>
	/// Taps on a crate go to CrateTapped. Any other button closes the modal only when no crate is
	/// still unopened, and is otherwise ignored.
	/// </summary>
	public override void ButtonPressed( iButton button )
	{
		if( !isClickable )
		{
			return;
		}
		
		switch( button._TYPE )
		{
			case "chest"	: 
				CrateTapped( button._ID );			
			break;
			default	: 
				if( !cachedCrateObjects.Any( i => !i.Opened ) )
				{
					StartCoroutine( CloseSequence() );
				}
			break;
		}
	}
	
	public override void ButtonContextPressed( iButton button )
	{
		ButtonPressed( button );
	}
	
	#endregion
	
	/// <summary>
	/// Id equals the crate's index in both cachedCrateObjects and cachedCrateData.
	/// </summary>
	private class ItemCrate
	{
		public int Id;
		public bool Opened;
		public Transform Object;
		public Transform Container;
	}
	
}
