/*
 * Drives a UILabel whose text joins a fixed part and a changing part, in the order StaticFirst
 * picks. Setting either part rewrites the label at once. AnimateValue starts a coroutine that
 * moves the number toward a target a little each frame, while SetValue jumps straight to the
 * target.
 */
using System.Collections;
using UnityEngine;
using TorlaNex.Social.Models;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;

public class iLabel : MonoBehaviour 
{
	public bool StaticFirst = true;
	public bool IsNumber = false;
	
	UILabel _cachedLabel;
	string _staticText = string.Empty;
	string _dynamicText = string.Empty;
	float CurrentValue;
	float TargetValue;
	bool animating;
	
	public UILabel Label
	{
		get
		{
			if(_cachedLabel == null)
			{
				_cachedLabel = gameObject.GetComponent<UILabel>();
			}
			return _cachedLabel;
		}
	}
	
	public string StaticText 
	{
		get { return _staticText; }
		set
		{
			_staticText = value;
			UpdateLabel();
		}
	}
	
	public string DynamicText 
	{
		get { return _dynamicText; }
		set
		{
			// With IsNumber set, the value must parse as a float. Zero is handled apart because
			// the '#'-only pattern prints nothing for it, while 1234567 shows as 1,234,567.
			if(IsNumber)
			{
				CurrentValue = float.Parse(value);
				_dynamicText = (CurrentValue == 0)
					? "0"
					: string.Format("{0:###,###,###.#}", CurrentValue);
			}
			else
			{
				_dynamicText = value;
			}
			UpdateLabel();
		}
	}
	
	public void UpdateLabel()
	{
		if(Label != null)
		{
			if(StaticFirst)
				Label.text = StaticText + DynamicText;
			else
				Label.text = DynamicText + StaticText;
		}
	}
	
	public void AnimateValue(int targetValue)
	{
		TargetValue = targetValue;
		// Only one loop runs at a time; a new target given mid-animation is picked up by the
		// running loop on its next pass.
		if (!animating)
		{
			StartCoroutine(AnimateValueLoop());
		}
	}
	
	public void SetValue(int targetValue)
	{
		CurrentValue = targetValue;
		TargetValue = targetValue;
		
		DynamicText = Mathf.FloorToInt(CurrentValue).ToString();
		UpdateLabel();
	}
	
	 IEnumerator AnimateValueLoop()
    {
        animating = true;
        while (animating && CurrentValue != TargetValue)
        {
            float amt = TargetValue - CurrentValue;
            float abs = Mathf.Abs(amt);

            // Far from the target it closes about 3.3% of the gap each frame, so going from 0 to
            // 300 first moves by about 10. Within 30 it steps by 1, and within 3 it snaps to the
            // target.
            if (abs > 30)
            {
                CurrentValue += amt * 0.0333f;
            }
            else if (abs > 3)
            {
                CurrentValue += amt < 0 ? -1 : 1;
            }
            else
            {
                CurrentValue = TargetValue;
            }

            DynamicText = Mathf.FloorToInt(CurrentValue).ToString();
			UpdateLabel();
            yield return null;
        }
        animating = false;
    }
}
