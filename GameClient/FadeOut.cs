/*
 * Fades a UILabel, a UISprite, or both on the same object from full alpha to zero over 0.75 s
 * after a 0.5 s delay, and starts again on Start and on each OnEnable. LeanTween passes each
 * step's value to TweenOnUpdateCallBack, which skips whichever component is absent.
 */
using UnityEngine;
using System.Collections;

public class FadeOut : MonoBehaviour {
	private UILabel label;
	private UISprite sprite;
	
	public void Start(){
		StartCoroutine(Init());
	}

	
	public IEnumerator Init () {
		float time = 0.75f;

		label = GetComponent<UILabel>();
		sprite = GetComponent<UISprite>();
		
		yield return new WaitForSeconds(0.5f);

		LeanTween.value(this.gameObject, TweenOnUpdateCallBack, 1, 0, time).setEase(LeanTweenType.easeInOutQuad);
	}
	
	public void OnEnable()
	{
		StartCoroutine(Init());
	}
	
	public void TweenOnUpdateCallBack(float val)
	{
		if(label != null) label.alpha = val;
		if(sprite != null) sprite.alpha = val;
	}
	
	public void TweenOnUpdateCallBackScale(float val)
	{
		label.transform.localScale -= new Vector3(val,val,0);
	}
}
