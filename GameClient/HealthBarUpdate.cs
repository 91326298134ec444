/*
 * Shows a character's current Defense as a fraction of its base Defense on a slider, with optional
 * numeric text. Init binds the character, subscribes to battle manager events, finds the child
 * widgets and snaps the bar into place. SyncBar then animates later changes through ShowAndScale,
 * whose per-frame callback moves the slider, recolours it and starts a fade once the target is
 * reached; its completion clears the character's healthbarScaling flag. Bars marked inWorld are
 * drawn at half alpha while shown. Of the battle events, only ability activation has an effect: it
 * hides the acting character's bar.
 */
using System.Linq;
using UnityEngine;

public class HealthBarUpdate : MonoBehaviour
{
	public UISlider HealthBar;
	public float From = 1.0f;
	public float To;

	public UISlicedSprite Foreground;
	public UISlicedSprite Background;

	public UILabel HealthText;

	public bool inWorld;
	private bool healing;
	private bool fading;
	
	public CharacterManager Source;
	BattleManager bm;

    public void Init(CharacterManager _source)
	{
		Source = _source;
		bm = BattleManager.Instance;

		bm.OnAbilityActivated += new BattleManager.GlobalAbilityDelegate(OnAbilityActivated);
		bm.OnTargetedAbilityActivated += new BattleManager.TargetedAbilityDelegate(OnTargetedAbilityActivated);
		bm.OnCharacterSelected += new BattleManager.GlobalAction(OnCharacterSelected);
		bm.OnDamageAllocation += new BattleManager.GlobalAbilityWithValueRefDelegate(OnDamageAllocation);
		bm.OnHealAllocation += new BattleManager.GlobalAbilityWithValueRefDelegate(OnHealAllocation);
		bm.OnTargetedDamageAllocation += new BattleManager.TargetedAbilityWithValueRefDelegate(OnTargetedDamageAllocation);
		bm.OnTargetedHealAllocation += new BattleManager.TargetedAbilityWithValueRefDelegate(OnTargetedHealAllocation);

		// These lookups replace anything assigned in the Inspector.
		HealthBar = this.GetComponent<UISlider>();
		HealthText = this.GetComponentInChildren <UILabel>();

		// Widgets are matched by exact child name; with duplicates the last one found wins.
		foreach (UISlicedSprite sprite in GetComponentsInChildren<UISlicedSprite>())
		{
			if (sprite.name == "Foreground") Foreground = sprite;
			if (sprite.name == "Background") Background = sprite;
		}

		if (HealthText != null) HealthText.enabled = false;

		SyncBarToCharacter();
	}

	public void SyncBarToCharacter()
	{
		// Snaps without animation: Defense 30 of 120 sets 0.25, and the text rounds up, so 29.2
		// shows as 30/120.
		HealthBar.sliderValue = Source.Defense / Source.CachedCharacter.Defense;
		if (HealthText != null) HealthText.text = Mathf.CeilToInt(Source.Defense).ToString() + "/" + Mathf.CeilToInt(Source.CachedCharacter.Defense).ToString();
	}

	public void SyncBar()
	{
		float val = Source.Defense / Source.CachedCharacter.Defense;
		// With no change no tween runs, so the flag its completion would clear is cleared here
		// instead.
		if (HealthBar.sliderValue != val)
		{
			ShowAndScale(HealthBar.sliderValue, val);		
		}
		else
		{
			Source.healthbarScaling = false;
		}
	}
	
	public void ShowAndFade()
	{
		// Only one fade runs at a time; AlphaTweenComplete releases the guard.
		if (fading) return;
		fading = true;
        if(inWorld) {
		// Alpha goes from 1 to 0 over 1.5 seconds, but TweenOnUpdateCallBack caps it at 0.5, so
		// the bar stays fully shown until the tween passes 0.5 and fades only in the later part.
		LeanTween.value(this.gameObject, TweenOnUpdateCallBack, 1.0f, 0f, 1.5f)
                 .setEase(LeanTweenType.easeInQuad)
                 .setUseEstimatedTime(true)
                 .setOnComplete(AlphaTweenComplete);
        }
	}

    void AlphaTweenComplete()
    {
        fading = false;
    }
	
	public void Show()
	{
		if (HealthText != null) HealthText.text = Mathf.CeilToInt(Source.Defense).ToString() + "/" + Mathf.CeilToInt(Source.CachedCharacter.Defense).ToString();
		if (inWorld)
		{
			if (Foreground) Foreground.alpha = 0.50f;
			if (Background) Background.alpha = 0.50f;
		}
		
	}
	
	public void ShowAndScale(float from, float to)
	{
		if (Source == null)
		{
			return;
		}

		if (this.gameObject == null)
		{
			return;
		}

		this.From = from;
		this.To = to;
		if (HealthText != null) HealthText.text = Mathf.CeilToInt(Source.Defense).ToString() + "/" + Mathf.CeilToInt(Source.CachedCharacter.Defense).ToString();

		// Linear 0.75-second tween of the slider from the old to the new fraction;
		// TweenOnUpdateCallBack02 runs each frame and TweenOnComplete runs at the end.
		LeanTween.value(this.gameObject, TweenOnUpdateCallBack02, From, To, 0.75f)
				 .setOnComplete(TweenOnComplete)
				 .setEase(LeanTweenType.linear)
		         .setUseEstimatedTime(true);

		if (inWorld)
		{
			if (Foreground) Foreground.alpha = 0.50f;
			if (Background) Background.alpha = 0.50f;
		}
	}

	public void TweenOnComplete()
	{
		// Below a quarter of base Defense the bar turns red, otherwise green, the same threshold
		// used during the tween.
		if (HealthBar.sliderValue < 0.25f)
		{
			Foreground.color = Color.red;	
		}
		else
		{
			Foreground.color = Color.green;	
		}
		Source.healthbarScaling = false;
	}
	
	public void TweenOnUpdateCallBack(float alpha)
	{
		if (inWorld)
		{
			if (Foreground) 
			{
				if (inWorld)
				{
					Foreground.alpha = Mathf.Min(alpha, 0.50f);
				}
				else
				{
					Foreground.alpha = alpha;
				}
			}
			if (Background)
			{
				if (inWorld)
				{
					Background.alpha = Mathf.Min(alpha, 0.50f);
				}
				else
				{
					Background.alpha = alpha;
				}
			}
		}
	}
	
	public void TweenOnUpdateCallBack02(float bar)
	{
		if (inWorld)
		{
			if (Foreground) Foreground.alpha = 0.50f;
			if (Background) Background.alpha = 0.50f;
		}
		HealthBar.sliderValue = bar;

		// When losing health the fade starts once the slider reaches To or zero; when healing,
		// once it reaches To or full.
		if (!healing)
        {
			if (HealthBar.sliderValue <= To || HealthBar.sliderValue <= 0)
			{
				ShowAndFade();
			}
		}
		else
		{ 
			if (HealthBar.sliderValue >= To || HealthBar.sliderValue >= 1)
			{
				ShowAndFade();
			}
		}
        if(HealthBar.sliderValue < 0.25f)
        {
            Foreground.color = Color.red;
        }
        else
        {
            Foreground.color = Color.green; 
        }
	}
	
	/// <summary>
	/// Hiding only affects in-world bars; other bars keep their alpha.
	/// </summary>
	public void Hide()
	{
		if (inWorld)
		{
			Foreground.alpha = 0;
			Background.alpha = 0;
		}	
	}
	
    public void OnDestroy()
	{
		// bm is set only by Init, so an uninitialised bar has nothing to unsubscribe.
		if (bm != null)
		{
			bm.OnAbilityActivated -= new BattleManager.GlobalAbilityDelegate(OnAbilityActivated);
			bm.OnTargetedAbilityActivated -= new BattleManager.TargetedAbilityDelegate(OnTargetedAbilityActivated);
			bm.OnCharacterSelected -= new BattleManager.GlobalAction(OnCharacterSelected);
			bm.OnDamageAllocation -= new BattleManager.GlobalAbilityWithValueRefDelegate(OnDamageAllocation);
			bm.OnHealAllocation -= new BattleManager.GlobalAbilityWithValueRefDelegate(OnHealAllocation);
			bm.OnTargetedDamageAllocation -= new BattleManager.TargetedAbilityWithValueRefDelegate(OnTargetedDamageAllocation);
			bm.OnTargetedHealAllocation -= new BattleManager.TargetedAbilityWithValueRefDelegate(OnTargetedHealAllocation);
		}
	}

	/// <summary>
	/// The target is ignored; only the acting character matters.
	/// </summary>
	public void OnTargetedAbilityActivated(CharacterManager target, CharacterManager source, BattleAbility ability)
	{
		OnAbilityActivated(source, ability);
	}

	public void OnAbilityActivated(CharacterManager source, BattleAbility ability)
	{	
		if (Source == source) 
			Hide();
	}

	public void OnCharacterSelected(CharacterManager _source)
	{

	}

	public void DisplayText(bool show)
	{
		// Changes text visibility only; bar alpha is untouched.
		if (HealthText != null) HealthText.enabled = show;
	}

	public void ToggleText()
	{
		if (HealthText != null) HealthText.enabled = !HealthText.enabled;
	}

	public void OnDamageAllocation(CharacterManager target, BattleAbility ability, ref float damage)
	{
	}

	public void OnTargetedDamageAllocation(CharacterManager target, CharacterManager source, BattleAbility ability, ref float damage)
	{
	}

	public void OnHealAllocation(CharacterManager target, BattleAbility ability, ref float amount)
	{
		
	}

	public void OnTargetedHealAllocation(CharacterManager target, CharacterManager source, BattleAbility ability, ref float amount)
	{
		
	}
	
}
