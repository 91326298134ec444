/*
 * Shows a short popup of the daily quest medals for the tier that holds
 * Account.account.DailyQuestCounter. Show records an adjustment, removes any popup still
 * registered as active and displays a new one. Init clones a hidden medal template once per quest
 * slot in the tier, giving completed slots the tier's sprite and later slots the previous tier's
 * sprite, and hands them to the grid. IntroSequence slides the popup up and, for a positive
 * adjustment, animates the current slot's medal being upgraded; after two seconds it closes on its
 * own. A tap closes it earlier, and isClosing keeps the close from starting twice.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ArenaQuestStatusPopup : iManager 
{
	public UILabel Title;

	public UISprite Background;

	public GameObject Content;

	public Transform Medal;

	public nui_AutoSizedGridOrdered Grid;

	/// <summary>
	/// isClosing stops a second CloseSequence from starting; introComplete tells CloseSequence
	/// whether the intro still needs stopping.
	/// </summary>
	private bool isClosing = false;
	private bool introComplete = false;

	/// <summary>
	/// Medal clones in slot order within the current tier; GetTransformByValue indexes into this
	/// list.
	/// </summary>
	List<Transform> _Nodes = new List<Transform>();

	/// <summary>
	/// Set in Init so a later Show can remove this popup before displaying a new one.
	/// </summary>
	private static ArenaQuestStatusPopup ActiveInstance;

	/// <summary>
	/// Static because Show runs before the instance exists; only IntroSequence reads it.
	/// </summary>
	private static int Adjustment = 0;
	public static void Show(int adjustment)
	{
		Adjustment = adjustment;

		if (ActiveInstance != null)
		{
			iManager.RemoveUI(ActiveInstance._mID);
		}

		iManager.DisplayUI("ArenaQuestStatusPopup", -7.8f, false);
	}

	public override void Init()
	{
		base.Init();

		ActiveInstance = this;

		Medal.gameObject.SetActive(false);

		Content.transform.localPosition = Vector3.down * Screen.height;

		// For a counter of 5: tier 2 spans slots 3 to 6, currentQuest is 4, so slots 3 and 4 get
		// CQ_2 and slots 5 and 6 get CQ_1, four medals in all.
		int startTier = GetTierForValue( Account.account.DailyQuestCounter );

		int currentQuest = Account.account.DailyQuestCounter - 1;

		for (int i = GetBaseForTier(startTier); i < GetBaseForTier(startTier+1); ++i)
		{
			if (i > currentQuest)
			{
				_Nodes.Add( CreateMedal(GetPreviousType( GetTypeForTier(startTier) ), Medal) );
			}
			else
			{
				_Nodes.Add( CreateMedal(GetTypeForTier(startTier), Medal) );
			}
		}

		Grid.objects = _Nodes.ToArray();

		Grid.repositionNow = true;

		StartCoroutine("IntroSequence");
	}

	/// <summary>
	/// Clones the reference under the same parent with its position and scale, activates it and
	/// sets the sprite of the first UISprite found on it or its children.
	/// </summary>
	private Transform CreateMedal(string type, Transform referenceObject)
	{
		GameObject obj = Instantiate (referenceObject.gameObject) as GameObject;
		obj.SetActive (true);

		Transform node = obj.transform;
		node.parent = referenceObject.parent;
		node.localPosition = referenceObject.localPosition;
		node.localScale = referenceObject.localScale;

		UISprite medal = obj.GetComponentInChildren<UISprite>();

		if (medal != null)
		{
			medal.enabled = true;
			medal.spriteName = type;
		}
		
		return node;
	}

	/// <summary>
	/// Counters 0 to 3 are tier 1, 4 to 7 tier 2, 8 to 12 tier 3, 13 to 18 tier 4, and anything
	/// higher tier 5.
	/// </summary>
	private int GetTierForValue(int val)
	{
		if (val <= 3)
		{
			return 1;
		}
		else if (val <= 7)
		{
			return 2;
		}
		else if (val <= 12)
		{
			return 3;
		}
		else if (val <= 18)
		{
			return 4;
		}
		
		return 5;
	}

	/// <summary>
	/// Returns the first slot index of a tier, so tier t covers base(t) up to base(t+1) minus 1;
	/// tier 5 ends at the fallback 25, giving it seven slots.
	/// </summary>
	private int GetBaseForTier(int tier)
	{
		switch(tier)
		{
			case 1:
				return 0;
			case 2:
				return 3;
			case 3:
				return 7;
			case 4:
				return 12;
			case 5:
				return 18;
		}

		return 25;
	}

	private string GetTypeForTier(int tier)
	{
		switch(tier)
		{
			case 0:
				return "CQ_Empty";
			case 1:
				return "CQ_1";
			case 2:
				return "CQ_2";
			case 3:
				return "CQ_3";
			case 4:
				return "CQ_4";
			case 5:
				return "CQ_5";
		}
		
		return "CQ_0";
	}

	/// <summary>
	/// CQ_5 maps to itself; an unrecognised name gives CQ_0.
	/// </summary>
	private string GetNextType(string currentType)
	{
		switch(currentType)
		{
			case "CQ_Empty":
				return "CQ_1";
			case "CQ_1":
				return "CQ_2";
			case "CQ_2":
				return "CQ_3";
			case "CQ_3":
				return "CQ_4";
			case "CQ_4":
				return "CQ_5";
			case "CQ_5":
				return "CQ_5";
		}
		
		return "CQ_0";
	}

	/// <summary>
	/// CQ_Empty and unrecognised names give CQ_0.
	/// </summary>
	private string GetPreviousType(string currentType)
	{
		switch(currentType)
		{
			case "CQ_1":
				return "CQ_Empty";
			case "CQ_2":
				return "CQ_1";
			case "CQ_3":
				return "CQ_2";
			case "CQ_4":
				return "CQ_3";
			case "CQ_5":
				return "CQ_4";
		}
		
		return "CQ_0";
	}

	/// <summary>
	/// Maps a counter to its position within its tier, matching the ranges of GetTierForValue: a
	/// counter of 5 gives index 1. Returns null for 0 or an index past the node list.
	/// </summary>
	private Transform GetTransformByValue(int val)
	{
		if (val == 0)
			return null;

		if (_Nodes == null)
			return null;

		int idx = 0;
		if ( val < 4)
		{
			idx = val - 1;
		}
		else if (val < 8)
		{
			idx = val - 4;
		}
		else if (val < 13)
		{
			idx = val - 8;
		}
		else if (val < 19)
		{
			idx = val - 13;
		}
		else
		{
			idx = val - 19;
		}

		if (_Nodes.Count <= idx)
			return null;

		return _Nodes[idx];
	}

	private IEnumerator IntroSequence()
	{
		// A destroyed Unity object compares equal to null, so these checks end the coroutine if
		// the popup was removed during a wait.
		if (this == null)
			yield break;

		this.introComplete   = false;

		TweenPosition tpc = TweenPosition.Begin(Content, 0.3f, Vector3.zero);
		tpc.to = Vector3.zero; 
		tpc.from = Vector3.down * Screen.height;

		if (Adjustment > 0)
		{
			Transform t = GetTransformByValue(Account.account.DailyQuestCounter);

			if (t != null)
			{
				UISprite target = t.GetComponent<UISprite>();
				
				target.spriteName = GetPreviousType(target.spriteName);

				int tier = GetTierForValue(Account.account.DailyQuestCounter);

				// At the first slot of tiers 2 and up the old medal is hidden instead of shown at
				// the previous type.
				if (tier > 1 && Account.account.DailyQuestCounter - 1 == GetBaseForTier(tier))
					target.enabled = false;

				yield return new WaitForSeconds(0.5f);

				if (this == null)
					yield break;

				// GetNextType undoes the step back taken above, so the new medal shows the current
				// type and bounces in from ten times its size while fading in.
				Transform newMedal = CreateMedal(GetNextType( target.spriteName ), t);
				newMedal.localScale = t.localScale * 10.0f;
				TweenScale tsc = TweenScale.Begin(newMedal.gameObject, 0.7f);
				tsc.to = t.localScale;
				tsc.from = t.localScale * 10.0f;
				tsc.method = UITweener.Method.BounceIn;

				UISprite ts = newMedal.GetComponent<UISprite>();
				
				ts.alpha = 0.0f;
				
				TweenAlpha tac = TweenAlpha.Begin(newMedal.gameObject, 0.3f);
				tac.to = 1.0f;
				tac.from = 0.0f;
				tac.method = UITweener.Method.EaseIn;


				yield return new WaitForSeconds(0.2f);

				if (this == null)
					yield break;

				target.enabled = false;
				
				DisplayUtils.LoadUIParticle("ArenaReward_MedalBurst_" + tier.ToString(), target.cachedTransform, new Vector3(0.5f, 0, 0));
				iTween.PunchScale(Content, new Vector3(0.15f, 0.15f, 0.0f), 1.0f);
				iTween.ShakePosition(Content, new Vector3(MathUtils.GetRandomFloat(-0.1f, 0.1f), MathUtils.GetRandomFloat(-0.1f, 0.1f), 0.0f), 0.3f);
				iTween.ShakeRotation(Content, new Vector3(MathUtils.GetRandomFloat(-5.0f, 5.0f), 0, MathUtils.GetRandomFloat(-5.0f, 5.0f)), 0.3f);
			}
		}
		else if (Adjustment < 0)
		{
		}

		// Two seconds after the intro the popup closes itself unless a tap already started
		// closing.
		yield return new WaitForSeconds(2.0f);

		if (this == null)
			yield break;
		
		this.introComplete = true;
		
		if (isClosing == false)
		{
			StartCoroutine(CloseSequence());
		}
	}
	
	private IEnumerator CloseSequence()
	{
		if (this == null)
			yield break;

		this.isClosing = true;
		
		// Init started IntroSequence by name, which is what lets it be stopped by name here.
		if (introComplete == false)
			StopCoroutine("IntroSequence");
		
		TweenPosition tpc = TweenPosition.Begin(Content, 0.3f, Vector3.zero);
		tpc.to = Vector3.down * Screen.height; 
		tpc.from = Vector3.zero;
		
		yield return new WaitForSeconds(0.3f);

		if (this == null)
			yield break;

		iManager.RemoveUI(_mID);
	}

	public override void ButtonPressed(iButton button)
	{
		if (isClosing == false)
		{
			StartCoroutine(CloseSequence());
		}
	}

	public override void ButtonContextPressed(iButton button)
	{
		ButtonPressed(button);
	}
}
