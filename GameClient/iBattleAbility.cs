/*
 * Drives one ability button on the battle HUD. Init binds it to a BattleAbility, sets the icon and
 * the AP cost label, hides the status bar and links itself back onto the ability. Child widgets
 * are looked up by name on first access and then cached. Presses are sent to BattleManager as
 * select, confirm or cancel, based on the AP available, the confirm flag, whether the ability was
 * cast this round, and whether it is melee.
 */
using UnityEngine;
using System.Collections;

using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

public class iBattleAbility : MonoBehaviour 
{
	[HideInInspector] public CharacterManager Source;
	[HideInInspector] public BattleAbility AbilityRef;
	
	private UISprite _targeting;
	[HideInInspector] public UISprite _Targeting
	{
		get 
		{
			// The search runs only while the cache is null. If no child has this name, every
			// access searches again. If several children match, the last one found is kept.
			if(_targeting == null)
			{
				UISprite[] clist = gameObject.GetComponentsInChildren<UISprite>();
				foreach(UISprite c in clist)
				{
					if(c.name == "Targeting")
					{
						_targeting = c;
					}
				}
			}

			return _targeting;
		}
	}
	
	private UISprite _type;
	[HideInInspector] public UISprite _Type
	{
		get 
		{
			if(_type == null)
			{
				UISprite[] clist = gameObject.GetComponentsInChildren<UISprite>();
				foreach(UISprite c in clist)
				{
					if(c.name == "Type")
					{
						_type = c;
					}
				}
			}

			return _type;
		}
	}
	
	private UISlider _statusBar;
	[HideInInspector] public UISlider _StatusBar
	{
		get 
		{
			if(_statusBar == null)
			{
				UISlider[] clist = gameObject.GetComponentsInChildren<UISlider>();
				foreach(UISlider c in clist)
				{
					if(c.name == "StatusBar")
					{
						_statusBar = c;
					}
				}
			}

			return _statusBar;
		}
	}
	
	private UILabel _apcost;
	[HideInInspector] public UILabel _APCost
	{
		get 
		{
			if(_apcost == null)
			{
				UILabel[] clist = gameObject.GetComponentsInChildren<UILabel>();
				foreach(UILabel c in clist)
				{
					if(c.name == "APCost")
					{
						_apcost = c;
					}
				}
			}

			return _apcost;
		}
	}

	private UISprite _apcostBG;
	[HideInInspector] public UISprite _APCostBG
	{
		get 
		{
			if(_apcostBG == null)
			{
				UISprite[] clist = gameObject.GetComponentsInChildren<UISprite>();
				foreach(UISprite c in clist)
				{
					if(c.name == "Pie")
					{
						_apcostBG = c;
					}
				}
			}

			return _apcostBG;
		}
	}
	
	public bool confirm;
	private BattleManager bm;
	
	
	public void Init(BattleAbility abilityRef)
	{
		// With a null ability the button stays unbound, and OnPress ignores presses because
		// AbilityRef stays null.
		if(abilityRef == null)
		{
			return;
		}
		
		Source = abilityRef.Source;
		AbilityRef = abilityRef;
		bm = BattleManager.Instance;
		// This back-reference lets the ability reach its own button.
		AbilityRef.iBattleAbilityRef = this;

		DisplayUtils.SetAbilityIcon(abilityRef.AbilityRef, _Type);
		
		if(_StatusBar)
		{
			_StatusBar.gameObject.SetActive(false);
		}
		
		if(_APCost != null)
		{
			_APCost.text = AbilityRef.APCost.ToString();
		}
	}
	
	private void OnDestroy()
	{
	}
	
	public void Hide()
	{
		if(_Type != null)
		{
			_Type.enabled = false;
		}
		
		if(_Targeting != null)
		{
			_Targeting.enabled = false;
		}
		
		if(_APCost != null)
		{
			_APCost.enabled = false;
		}

		if(_APCostBG != null)
		{
			_APCostBG.enabled = false;
		}
	}

	public IEnumerator Show()
	{
		if(_Targeting != null)
		{
			_Targeting.enabled = true;
		}

		// Targeting appears one frame before the other widgets. This only happens when the
		// coroutine is started with StartCoroutine.
		yield return new WaitForEndOfFrame();

		if(_Type != null)
		{
			_Type.enabled = true;
		}

		if(_APCostBG != null)
		{
			_APCostBG.enabled = true;
		}

		if(_APCost != null)
		{
			_APCost.enabled = true;
		}
	}
	
	private void OnPress(bool isPressed)
	{
		// Only press-down acts; releases are ignored.
		if(!isPressed)
		{
			return;
		}
		
		
		if(AbilityRef != null)
		{
			bm.AbilityClicked(AbilityRef.Source, AbilityRef);
			if(Account.CurrentMission==2&&!TutorialManager.Instance.SequenceTutOver){TutorialManager.Instance.BattleHUD_SecondBattle_AbilityClicked();}

			// Example with 3 AP: a 2 AP ranged ability that is not confirmed and not yet cast is
			// selected. If confirm is set, it is confirmed instead. At 4 AP cost it shakes and
			// cancels. If it is affordable but melee or already cast, it shakes, cancels and shows
			// the tooltip.
			if(AbilityRef.APCost <= BattleManager.Instance.AP &&!confirm && !AbilityRef.CastThisRound && AbilityRef.AbilityRef.AbilityType != AbilityTypes.Melee)
			{
				if(Account.CurrentMission==2&&!TutorialManager.Instance.SequenceTutOver){TutorialManager.Instance.BattleHUD_SecondBattle_AbilitySelected();}
				bm.AbilitySelected(AbilityRef.Source, AbilityRef);
				APBattleHUD.ShowToolTip(AbilityRef.Source, AbilityRef);
			}
			
			else if(AbilityRef.APCost <= BattleManager.Instance.AP && confirm)
			{
				bm.AbilityConfirmed(AbilityRef.Source, AbilityRef);
			}
			
			else if(AbilityRef.APCost > BattleManager.Instance.AP)
			{
				StartCoroutine(ShakeAP());
				bm.AbilityCanceled(AbilityRef.Source, AbilityRef);
			}
			
			else
			{
				StartCoroutine(ShakeAP());
				bm.AbilityCanceled(AbilityRef.Source, AbilityRef);
				APBattleHUD.ShowToolTip(AbilityRef.Source, AbilityRef);
			}
		}
	}

	private bool canShake = true;

	public IEnumerator ShakeAP()
	{
		if(canShake)
		{
			// This reads the backing field rather than the property, so nothing shakes unless the
			// label was already found earlier, for example by Init.
			if(_apcost == null)
			{
				yield break;
			}

			iTween.ShakePosition(_apcost.gameObject, new Vector3(0.02f, 0.02f, 0f), 0.33f);

			// Further shakes are blocked for 0.34 s, just longer than the 0.33 s shake.
			canShake = false;
			yield return new WaitForSeconds(0.34f);
			canShake = true;
		}
	}
}
