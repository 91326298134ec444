using UnityEngine;

// Requires Components: UILabel - mainText and subtitle
// Stores a singleton of itself for use in the battle scene for use when the battle state changes
// PRE: Objet of this class is a UI element inside the scene

public class BattleStateText : MonoBehaviour {
	public UILabel mainText;											//Text consisting of the Attacker's name and their Target
	public UILabel subtitle;											//Text consisting of whose turn it is
	Vector3 originalScale;												//Scale of the label objects
	System.Action callback;												//callback function with no parameters
	System.Action<int> callbackInt;										//callback function with integer parameters
	BattleManager bm;													//BattleManager class set as a object
	private static BattleStateText instance = null;						//Instance that represents the singleton of this class
	
	/// <summary>
	/// Built lazily from the HUD template on first use, so APBattleHUD.instance and its
	/// BattleStateTextTemplate must exist before the first call. Later calls reuse the same copy.
	/// </summary>
	public static BattleStateText Instance {							//public getter for the Instance
		get {
			if( instance == null ) {									//Checks if the instance is null
				GameObject go = (GameObject)Instantiate( APBattleHUD.instance.BattleStateTextTemplate ); //Creates an instance of the object as a gameObject
				go.transform.parent = APBattleHUD.instance.BattleStateTextTemplate.transform.parent;	//Sets the parent of the object to the parent of the template
				go.transform.position = APBattleHUD.instance.BattleStateTextTemplate.transform.position;	//Sets the position of the object to the position of the template
				go.transform.localScale = APBattleHUD.instance.BattleStateTextTemplate.transform.localScale; //Set the local scale of the object to the scale of the template
				go.transform.rotation = APBattleHUD.instance.BattleStateTextTemplate.transform.rotation;	//Sets the rotation of the object to the rotation of the template
				go.SetActive(true);															//Sets the gameobject to true and visible
				
				instance = go.GetComponent<BattleStateText>();												//Sets the instance to the component of the game object
				instance.Init();																			//Calls the Init function
			}
			
			return instance;						//Return the instance
		}
	}
	
	// Initializes the script
	// POST: Properties are initialized
	void Init(){
		// Captured here, before any Hide call shrinks the object, so it holds the template's full
		// size that every Show grows back to.
		originalScale = transform.localScale;		//Gets the Scale of the object in the scene
		// Both labels start invisible, so nothing shows until Show sets them to full alpha.
		mainText.alpha = 0;							//Sets the alpha of main text to 0
		subtitle.alpha = 0;							//Sets the alpha of the subtitle to 0
		
		// Cached once at creation. CurrentTeamID is still read only when the fade ends.
		bm = BattleManager.Instance;				//Gets the instance of Battle Manager
	}
	
	// Sets the 2 texts of the class. Called when the battlestate changes
	// POST: mainText.text is set to the stateName and subtitle.text is set to the subtitleName
	void Show(string stateName, string subtitleName){
		mainText.text = stateName;													//Sets the text for the main text
		mainText.alpha = 1;															//Sets the alpha of main text to 1
		subtitle.text = subtitleName;												//Sets the text for the subtitle
		subtitle.alpha = 1;															//Sets the alpha of the subtitle to 1
		
		// Hide runs straight after this in ShowAndFade and sets the scale to 0.1, so the banner
		// grows from 0.1 back to originalScale over a fixed 0.5 seconds.
		iTween.ScaleTo( gameObject, originalScale, 0.5f );							//Set the localScale of the object to the originalScale
	}
	
	// calls a fade out tween. Depending on the callback being sent (extra int param or not) it will call
	// the callback and allow the integer to be sent after the tween is complete
	// POST: a tween of the values is animated from 1 to 0 | place the callback method in the callback property
	void Hide(float time, System.Action _callback){
		callback = _callback;															//Set the callback equal to callback
		// The alpha goes from 1 to 0 over time seconds, while the 0.5 second scale-in runs at the
		// same time. The callback fires only when the fade completes.
		LeanTween.value( gameObject, TweenOnUpdateCallBack, 1, 0, time ).setEase(LeanTweenType.easeInOutQuad).setOnComplete( TweenCallbackComplete );		//Creates a tween of the values of the alpha from 1 to 0
		
		transform.localScale = new Vector3( .1f, .1f, 1 );						//Sets the local size of the object to .1,.1,1
	}
	
	/// <summary>
	/// Each overload stores only its own field and completes through its own handler, so a callback
	/// left in the other field is not run.
	/// </summary>
	void Hide(float time, System.Action<int> _callback){						//Hide funciton with an integer property
		callbackInt = _callback;												//Sets the callback int is equal to _callback
		LeanTween.value( gameObject, TweenOnUpdateCallBack, 1, 0, time ).setEase(LeanTweenType.easeInOutQuad).setOnComplete( TweenCallbackCompleteInt );		//Creates a tween of the values of the alpha from 1 to 0
		
		transform.localScale = new Vector3( .1f, .1f, 1 );						//Sets the local size of the object to .1,.1,1
	}
	
	// Called from the show and hide functions to change the text alpha's when animating the text objects
	// POST: The values of the alpha are changed to the val parameter
	public void TweenOnUpdateCallBack( float val ) {
		mainText.alpha = val;						//Sets the alpha of the main text to the val parameter
		subtitle.alpha = val;						//Sets the alpha of the subtile to the val parameters		
	}
	
	//Calls the show and hide functions
	//POST: Function calls are made
	public static void ShowAndFade( string stateName, string subtitleName, float time, System.Action callback ) {
		Instance.Show( stateName, subtitleName );													//Calls the show functino with the 2 properties
		Instance.Hide( time, callback );															//Calls the hide function of with and action callback
	}
	
	//Calls the show and hide functions
	//POST: Function calls are made
	public static void ShowAndFade( string stateName, string subtitleName, float time, System.Action<int> callback ) {
		Instance.Show( stateName, subtitleName );													//Calls the show functino with the 2 properties
		Instance.Hide( time, callback );															//Calls the hide function of with and action callback
	}
	
	/// <summary>
	/// A null callback just skips the follow-up after the fade.
	/// </summary>
	void TweenCallbackComplete(){
		if( callback != null ) callback();													//Checks if callback is not null then invokes it
	}
	
	void TweenCallbackCompleteInt(){		
		// The team ID is read when the fade ends, not when ShowAndFade was called.
		if( callbackInt != null ) callbackInt( bm.CurrentTeamID );							//Checks if callback is not null then invokes it with the currentTeamID
	}
}
